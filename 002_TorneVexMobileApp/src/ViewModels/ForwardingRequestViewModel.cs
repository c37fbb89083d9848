/*
 * Backs the page for one mail item's forwarding request, combining its forwarding choices, customs
 * details and envelope image. The constructor builds the forwarding details with default
 * selections and seeds the customs view with whether the default carrier is FedEx. OnPageAppeared
 * later re-reads the current selections to set the customs, FedEx and multi-item flags.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TorneVex.MobileApp.Services;
using TorneVex.Models;
using TorneVex.Models.Api;
using TorneVex.Types.Models.Api;
using Xamarin.Forms;

namespace TorneVex.MobileApp.ViewModels
{
    // Mail item gets the forwarding details and customs info between their selection and shipping to alter that info
    public class ForwardingRequestViewModel : BaseViewModel
    {
        MailItem Mail;

        public ImageSource Image { get; set; }
        public ForwardingDetailsViewModel ForwardingDetails { get; set; }
        public ItemCustomsDetailsViewModel ItemCustomsDetails { get; set; }

        bool _ShowCustomsDetails { get; set; }
        public bool ShowCustomsDetails
        {
            get
            {
                return _ShowCustomsDetails;
            }
            set
            {
                _ShowCustomsDetails = value;
                OnPropertyChanged(nameof(ShowCustomsDetails));
            }
        }
        public bool CanAddMoreItems { get; set; }

        public ForwardingRequestViewModel(MailItem mail, List<ApiAddressForwardingOption> options)
        {
            Mail = mail;
            ForwardingDetails = new ForwardingDetailsViewModel(options);
            // The carrier name is lowered before the comparison, so any casing of FedEx matches.
            ItemCustomsDetails = new ItemCustomsDetailsViewModel(mail, ForwardingDetails.SelectedCarrierOption.CarrierName.ToLower() == "fedex");

            GetImage();
        }

        /// <summary>
        /// Only mail with an envelope image id loads an image; Image is an auto-property, so its
        /// change notice is raised by hand.
        /// </summary>
        private async Task GetImage()
        {
            if (Mail.EnvelopeImageId.HasValue)
            {
                Image = await ImageService.GetImage(Mail.EnvelopeImageId.Value);
                OnPropertyChanged(nameof(Image));
            }
        }

        public async void OnPageAppeared()
        {
            await Task.Delay(500);
            // Customs details show when the chosen address needs customs or the item is a package.
            ShowCustomsDetails = ForwardingDetails.SelectedAddress.requiresCustoms || Mail.isPackage;
            ItemCustomsDetails.IsFedex = ForwardingDetails.SelectedCarrierOption.CarrierName.ToLower() == "fedex";
            // CanAddMoreItems is false when the carrier allows at most one item.
            CanAddMoreItems = ForwardingDetails.SelectedCarrierOption.MaxItems > 1;
            OnPropertyChanged(nameof(CanAddMoreItems));
        }
    }
}
