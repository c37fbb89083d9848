/*
 * Wraps a sequence of carrier options for display and holds it exactly as given.
 */
using System.Collections.Generic;

namespace TorneVex.MobileApp.ViewModels
{
    public class ForwardingOptionsViewModel : BaseViewModel
    {
        public IEnumerable<CarrierOptionViewModel> Options { get; set; }

        public ForwardingOptionsViewModel(IEnumerable<CarrierOptionViewModel> options)
        {
            Options = options;
        }
    }
}
