using System.Collections.Generic;
using System.Linq;
using TorneVex.MobileApp.Services;
using TorneVex.Models;
using TorneVex.Models.Api;
using static TorneVex.MobileApp.Services.Reflection;

namespace TorneVex.MobileApp.ViewModels
{
    public class CheckShipmentViewModel : ShipmentViewModel
    {
        public string FormattedId { get => $"#{Id}"; }
        public string ItemCount { get => $"{Items.Count} check{(Items.Count > 1 ? "s" : "")}"; }
        /// <summary>
        /// Unsubmitting is allowed only before acceptance and while no check shipment is open.
        /// </summary>
        public override bool CanUnsubmit { get => (!Accepted.HasValue) && Shipping.OpenCheckShipment == null; }

        public List<EditCheckViewModel> Items { get; set; }

        /// <summary>
        /// Given the accounts a picker offers, each check's account is one of them.
        /// </summary>
        public CheckShipmentViewModel(ApiUserCheckShipment shipment, IEnumerable<UserDepositAccountEditor> accounts = null)
        {
            CopyProperties(shipment, this, new[] { nameof(Items) });
            Items = shipment.Items.Select(m => new EditCheckViewModel(m, accounts)).ToList();
        }
    }
}
