/*
 * A mail record, filled either from JSON or by copying a UserApiMailItem, that also acts as a
 * bindable view model. Assigning Images selects the envelope image and can start an asynchronous
 * fetch. Reading Image with nothing loaded also starts that fetch and returns null. When the fetch
 * completes, a change notification refreshes bindings. Read-only properties derive status flags,
 * expiry text, list height and shipment eligibility from the status, tasks and requestable tasks.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;
using Newtonsoft.Json;
using System.Threading.Tasks;
using TorneVex.MobileApp.Services;
using TorneVex.MobileApp.ViewModels;
using System.Runtime.Serialization;
using TorneVex.MobileApp.Models;
using Rg.Plugins.Popup.Services;
using TorneVex.MobileApp.Views;



namespace TorneVex.Models.Api
{
    public class MailItem : BaseViewModel, IUserApiUserItem, IMail
    {
        public virtual bool LoadImageImmediately => true;
        public int ImageDelay { get; set; }

        ImageSource _Image { get; set; }
        public ImageSource Image
        {
            get
            {
                // The fetch is started without awaiting it and null is returned, so every read
                // while _Image is still null calls GetImage again.
                if (_Image == null)
                {
                    GetImage();
                    return null;
                }
                return _Image;
            }

            set { _Image = value; }
        }

        
        /// <summary>
        /// An ExpireDate of DateTime.MaxValue marks an item that never expires.
        /// </summary>
        public bool Expires => ExpireDate != DateTime.MaxValue;

        public Guid? EnvelopeImageId { get; set; }
        public Guid ID { get; set; }
        public TorneVex.Models.ItemType Type => ItemType.Mail;
        public string Barcode { get; set; }
        public Guid? FolderId { get; set; }
        public TorneVex.Models.MailStatus Status { get; set; }

        List<IUserApiImage> _Images { get; set; }
        [JsonConverter(typeof(ConcreteTypeListConverter<UserApiMailImage, IUserApiImage>))]
        public List<IUserApiImage> Images {
            get { return _Images; }
            set {
                _Images = value;
                // Only the first UserApiMailImage flagged isEnvelope is used. When none matches,
                // EnvelopeImageId keeps whatever value it already had.
                var image = _Images?.FirstOrDefault(m => m is UserApiMailImage ai && ai.isEnvelope);
                if(image != null)
                {
                    // needImage is captured before EnvelopeImageId is overwritten, so a fetch
                    // starts only if no envelope id was known before. A later Images assignment
                    // updates the id without reloading.
                    bool needImage = !EnvelopeImageId.HasValue;
                    EnvelopeImageId = image.ID;
                    if (LoadImageImmediately && needImage)
                        GetImage();
                }
            }
        }
        [JsonIgnore]
        public IEnumerable<UserApiMailImage> MailImages => Images.Cast<UserApiMailImage>();
        public DateTime CreateDate { get; set; }
        public DateTime ExpireDate { get; set; }
        
        /// <summary>
        /// Shows "N/A" when any task is ExpandMailDemographics, otherwise the expiry in the current
        /// culture's short date pattern.
        /// </summary>
        public string FormattedExpireDate => Tasks.Any(m => m.Type == TorneVex.Models.TaskNameId.ExpandMailDemographics) ? $"N/A" : $"{ExpireDate:d}";
        public bool isPackage { get; set; }
        public decimal? WeightOz { get; set; }

        [JsonIgnore]
        public bool IsOversized => Status.HasFlag(MailStatus.Oversized);
        [JsonIgnore]
        public bool IsOpened => Status.HasFlag(MailStatus.InternalsScanned);
        public bool deleted { get; set; }
        public bool HasDocument { get; set; }

        public List<UserApiMailTag> Tags { get; set; }

        public List<MailTask> Tasks { get; set; }
        [JsonConverter(typeof(MobileApp.Converters.RequestableTaskConverter))]
        public List<RequestableTask> RequestableTasks { get; set; }

        public MailItem() { }
        public MailItem(UserApiMailItem mail)
        {
            // Tasks and RequestableTasks are skipped by the copy because they need conversion.
            // Each requestable task is wrapped with this item as its owner, and each task is
            // wrapped in a MailTask.
            MobileApp.Services.Reflection.CopyProperties(mail, this, new[] { "Tasks", "RequestableTasks" });
            RequestableTasks = mail.RequestableTasks.Select(m => new RequestableTask(this, m)).ToList();
            Tasks = mail.Tasks.Select(m => new MailTask(m)).ToList();

        }
        public void OnAppearing()
        {
            if(Image == null)
                GetImage();
        }       

        /// <summary>
        /// Returns without fetching when no envelope id is known. ImageDelay counts steps of 100
        /// ms, so an ImageDelay of 3 waits 300 ms before calling ImageService.
        /// </summary>
        private async Task GetImage()
        {
            if (!EnvelopeImageId.HasValue)
                return;

            // Delay loading to allow it to run asynchronously
            await Task.Delay(ImageDelay * 100);
            Image = await ImageService.GetImage(EnvelopeImageId.Value);




            // Cause property to fire a change
            OnPropertyChanged("Image");
        }

        /// <summary>
        /// Runs after JSON deserialization to point each requestable task's IMail back at this
        /// item, matching what the copying constructor does through RequestableTask(this, m).
        /// </summary>
        [OnDeserialized]
        public void OnDeserialized(StreamingContext context)
        {

            foreach (var task in this.RequestableTasks)
            {
                task.IMail = this;
            }

        }

        public void PropertyChanges(string name) => OnPropertyChanged(name);

        /// <summary>
        /// Rows of 22 with gaps of 10 between them; 3 tasks give 3*22 + 2*10 = 86, and none 0.
        /// </summary>
        public int TaskCollectionViewHeight { get => Math.Max(0, Tasks.Count() * 22 + (Tasks.Count() - 1) * 10);
        }
        public bool HasAnyTasks => Tasks.Any(); 
        /// <summary>
        /// True only while Shipping has an open shipment and a Forward task is among the
        /// requestable tasks.
        /// </summary>
        bool _CanAddToShipment => MobileApp.Services.Shipping.OpenShipment != null && RequestableTasks.Any(m => m.TaskId == TaskNameId.Forward); 
        /// <summary>
        /// The setter ignores its value and only raises a change notification, so bindings re-read
        /// the computed result.
        /// </summary>
        public bool CanAddToShipment { get => _CanAddToShipment;
            set
            {
                OnPropertyChanged("CanAddToShipment");
            }
        }

        /// <summary>
        /// Cleared when the item leaves the open shipment.
        /// </summary>
        public bool ShipmentSelected { get; set; }
        public bool ShowPdfViewer { get; set; }

        bool _LoadingPdf { get; set; }
        public bool LoadingPdf
        {
            get
            {
                return _LoadingPdf;
            }
            set
            {
                _LoadingPdf = value;
                // Each assignment notifies bindings, so views observing LoadingPdf update as it
                // changes.
                OnPropertyChanged("LoadingPdf");
            }
        }
    }
}
