/*
 * Loads the check shipment history from MobileClient and wraps each shipment in a
 * CheckShipmentViewModel for binding.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElveRo;

namespace TorneVex.MobileApp.ViewModels
{
    public class CheckShipmentHistoryViewModel : BaseViewModel
    {
        public List<CheckShipmentViewModel> Shipments { get; set; }

        public async Task GetHistory()
        {
            var response = await MobileClient.GetCheckHistory();

            // On a failed response Shipments keeps its previous value, which is null before the
            // first success.
            if (response.OK)
            {
                Shipments = response.Content.Select(m => new CheckShipmentViewModel(m)).ToList();
                OnPropertyChanged(nameof(Shipments));
            }
        }
    }
}
