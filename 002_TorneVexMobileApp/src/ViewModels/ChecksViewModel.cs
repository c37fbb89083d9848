/*
 * Builds the fixed set of three navigation links for the Checks tab, each pairing a label and icon
 * glyph with the page route it opens.
 */
using System.Collections.Generic;

namespace TorneVex.MobileApp.ViewModels
{
    /// <summary>
    /// The links of the Checks tab; ListLink is the forwarding one.
    /// </summary>
    public class ChecksViewModel : ForwardingViewModel
    {
        public ChecksViewModel()
        {
            // Only the "Current shipment" link is created with IsDisabled set; the other two leave
            // it at its default.
            Links = new List<ListLink>()
            {
                new ListLink(){ Text = "Current shipment", IconGlyph = "\uF53D", IsDisabled = true, Route = "ChecksCurrentShipmentPage" },
                new ListLink(){ Text = "Accounts", IconGlyph = "\uF19C", Route = "CheckAccountsPage" },
                new ListLink(){ Text = "History", IconGlyph = "\uF1DA", Route = "CheckShipmentHistoryPage" }
            };
        }
    }
}
