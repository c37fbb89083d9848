/*
 * Fetches the user's shipment history on construction and wraps each shipment in a
 * ForwardingShipmentViewModel for the view.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TorneVex.MobileApp.ViewModels
{
    using System.Threading.Tasks;
    using ElveRo;

    public class ShipmentHistoryViewModel : BaseViewModel
    {
        public List<ForwardingShipmentViewModel> Shipments { get; set; }
        public ShipmentHistoryViewModel()
        {
            GetHistory();
        }
        public async Task GetHistory()
        {
            var response = await MobileClient.GetShipmentHistory();

            // On failure, Shipments keeps its previous value, which is null on the first load;
            // calling GetHistory again replaces the whole list.
            if (response.OK)
            {
                Shipments = response.Content.Select(m => new ForwardingShipmentViewModel(m)).ToList();
                OnPropertyChanged(nameof(Shipments));
            }
        }
    }
}
