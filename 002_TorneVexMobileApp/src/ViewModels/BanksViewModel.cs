/*
 * Holds a fixed list of forwarding addresses, called banks, for a page to bind to.
 */
using System.Collections.Generic;

namespace TorneVex.MobileApp.ViewModels
{
    public class BanksViewModel : BaseViewModel
    {
        public IEnumerable<ForwardingAddressViewModel> Banks { get; set; }

        public BanksViewModel(IEnumerable<ForwardingAddressViewModel> banks)
        {
            Banks = banks;
        }
    }
}
