using System.Linq;
using TorneVex.MobileApp.Services;
using TorneVex.Models.Api;
using Xamarin.Forms;

namespace TorneVex.MobileApp.ViewModels
{
    /// <summary>
    /// The open mail shipment, as kept in Shipping.OpenShipment.
    /// </summary>
    public class CurrentShipmentViewModel : BaseViewModel
    {
        ForwardingShipmentViewModel _OpenShipment { get; set; }
        public ForwardingShipmentViewModel OpenShipment
        {
            get
            {
                return _OpenShipment;
            }
            set
            {
                _OpenShipment = value;
                OnPropertyChanged(nameof(OpenShipment));
                OnPropertyChanged(nameof(HasOpenShipment));
            }
        }

        public bool HasOpenShipment => OpenShipment != null;

        public CurrentShipmentViewModel(ContentPage page)
        {
        }

        /// <summary>
        /// Shows the shipment as other pages left it (created, filled, edited or unsubmitted).
        /// </summary>
        public void OnAppearing()
        {
            OpenShipment = Shipping.OpenShipment == null ? null : new ForwardingShipmentViewModel(Shipping.OpenShipment);
        }

        /// <summary>
        /// Replaces the shown item with the same id.
        /// </summary>
        public void RefreshItem(ShipmentMailItem item)
        {
            var i = OpenShipment.MailItems.ToList().FindIndex(m => m.ID == item.ID);
            if (i >= 0)
                OpenShipment.MailItems[i] = item;
        }

        public void UpdateShipment(ApiUserMailShipment shipment)
        {
            Shipping.OpenShipment = shipment;
            OpenShipment = new ForwardingShipmentViewModel(shipment);
        }
    }
}
