/*
 * Presents a mail item with its requestable tasks and, when the item has an envelope image id,
 * loads that image through ImageService in the background.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace TorneVex.MobileApp.ViewModels
{
    using Models;
    using System.Threading.Tasks;
    using TorneVex.MobileApp.Services;
    using TorneVex.Models.Api;

    public class RequestableTaskViewModel : BaseViewModel
    {
        public MailItem Mail { get; set; }
        public IEnumerable<RequestableTask> RequestableTasks { get; set; }
        ImageSource _EnvelopeImage { get; set; }
        public ImageSource EnvelopeImage
        {
            get => _EnvelopeImage;
            set
            {
                _EnvelopeImage = value;
                OnPropertyChanged(nameof(EnvelopeImage));
            }
        }
        /// <summary>
        /// Computed on each read at 54 per task, so 3 tasks give 162; no notification is raised
        /// when RequestableTasks changes.
        /// </summary>
        public int CollectionViewHeight => RequestableTasks.Count() * 54;

        public RequestableTaskViewModel(MailItem mail)
        {
            Mail = mail;
            RequestableTasks = Mail.RequestableTasks;

            if (Mail.EnvelopeImageId.HasValue)
            {
                // Not awaited; EnvelopeImage raises its notification when the image arrives, and
                // the image may be null if loading failed.
                GetImage();
            }
        }

        private async Task GetImage()
        {
            EnvelopeImage = await ImageService.GetImage(Mail.EnvelopeImageId.Value);
        }
    }
}
