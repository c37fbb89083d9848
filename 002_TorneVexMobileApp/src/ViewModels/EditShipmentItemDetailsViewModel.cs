using TorneVex.MobileApp.Services;
using TorneVex.Models.Api;
using TorneVex.Types;

namespace TorneVex.MobileApp.ViewModels
{
    /// <summary>
    /// The customs details of one item going into the open shipment.
    /// </summary>
    public class EditShipmentItemDetailsViewModel : BaseViewModel
    {
        public MailItem Mail { get; set; }
        public ItemCustomsDetailsViewModel Details { get; set; }

        public EditShipmentItemDetailsViewModel(MailItem mail)
        {
            Mail = mail;
            // As on the forwarding request, the country of origin is asked for FedEx shipments.
            Details = new ItemCustomsDetailsViewModel(mail, Shipping.OpenShipment?.Carrier == ShippingCarrierType.FedEx);
        }
    }
}
