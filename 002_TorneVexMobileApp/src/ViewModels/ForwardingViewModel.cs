/*
 * Supplies the three links of the forwarding menu, each with a label, icon glyph, route and
 * disabled flag; the current-shipment link starts disabled.
 */
using System.Collections.Generic;

namespace TorneVex.MobileApp.ViewModels
{
    public class ForwardingViewModel : BaseViewModel
    {
        public List<ListLink> Links { get; set; }

        public ForwardingViewModel()
        {
            Links = new List<ListLink>()
            {
                new ListLink(){ Text = "Current shipment", IconGlyph = "\uF48B", IsDisabled = true, Route = "CurrentShipmentPage" },
                new ListLink(){ Text = "Addresses", IconGlyph = "\uF2B9", Route = "AddressesPage" },
                new ListLink(){ Text = "History", IconGlyph = "\uF1DA", Route = "ShipmentHistoryPage" }
            };
        }

        /// <summary>
        /// Plain data holder for one menu link's label, glyph, disabled state and route.
        /// </summary>
        public class ListLink
        {
            public string Text { get; set; }
            public string IconGlyph { get; set; }
            public bool IsDisabled { get; set; }
            public string Route { get; set; }
        }
    }
}
