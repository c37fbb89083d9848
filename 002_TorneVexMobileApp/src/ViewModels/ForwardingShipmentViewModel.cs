/*
 * Presents one forwarding shipment with its mail items and package-consolidation rules. The
 * constructor fills itself from the API shipment and wraps each item with a zero-based position.
 * It forces consolidation when packages and non-package items are mixed, then re-announces
 * MailItems two seconds later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using TorneVex.MobileApp.Services;
using TorneVex.Models;
using TorneVex.Models.Api;
using Xamarin.CommunityToolkit.ObjectModel;
using static TorneVex.MobileApp.Services.Reflection;

namespace TorneVex.MobileApp.ViewModels
{
    public class ForwardingShipmentViewModel : ShipmentViewModel
    {

        public string FormattedId { get => $"#{Id}"; }
        /// <summary>
        /// Only counts above one add the s: 1 gives "1 item" and 3 gives "3 items".
        /// </summary>
        public string ItemCount { get => $"{MailItems.Count} item{(MailItems.Count > 1 ? "s" : "")}"; }
        /// <summary>
        /// Unsubmitting requires that Accepted has no value yet and that there is no open shipment.
        /// </summary>
        public override bool CanUnsubmit { get => (!Accepted.HasValue) && Shipping.OpenShipment == null; }

        public bool HasMultiplePackages { get => MailItems.Count(m => m.isPackage) > 1; }

        public bool ConsolidatePackages { get; set; }
        public bool MustConsolidate { get => MailItems.Any(m => m.isPackage) && MailItems.Any(m => !m.isPackage); }
        public bool ShowPackageConsolidationOption { get => MustConsolidate || HasMultiplePackages; }
        
        public ObservableRangeCollection<ShipmentMailItem> MailItems { get; set; } = new ObservableRangeCollection<ShipmentMailItem>();

        public ForwardingShipmentViewModel(ApiUserMailShipment shipment)
        {
            var i = 0;
            CopyProperties(shipment, this);

            // i counts from zero in shipment order, so three items get positions 0, 1 and 2.
            MailItems.AddRange(shipment.Items.Select(m => new ShipmentMailItem(this, m, i++)));

            if (MustConsolidate)
                ConsolidatePackages = true;

            Refresh();
        }

        private async Task Refresh()
        {
            await Task.Delay(2000);
            OnPropertyChanged(nameof(MailItems));
        }
    }
}
