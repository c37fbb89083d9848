using System;
using System.Collections.Generic;
using System.Linq;
using TorneVex.Models;
using TorneVex.Types.Models.Api;

namespace TorneVex.MobileApp.ViewModels
{
    /// <summary>
    /// A forwarding address (or a bank, for check deposits) with the carrier options it offers.
    /// </summary>
    public class ForwardingAddressViewModel : BaseViewModel
    {
        public Guid id { get; set; }
        public bool isPrimary { get; set; }
        public string Address { get; set; }
        public Country Country { get; set; }
        public bool requiresCustoms { get; set; }
        public string CountryFlag => new CountryViewModel(Country).Glyph;

        /// <summary>
        /// Every option of every carrier, built once so a flag set on an option stays on it.
        /// </summary>
        public IEnumerable<CarrierOptionViewModel> ForwardingOptions { get; set; }

        public ForwardingAddressViewModel(ApiAddressForwardingOption option)
        {
            id = option.id;
            isPrimary = option.isPrimary;
            Address = option.Address;
            Country = option.Country;
            requiresCustoms = option.requiresCustoms;
            ForwardingOptions = option.Carriers.SelectMany(c => c.Options.Select(o => new CarrierOptionViewModel(c, o))).ToList();
        }
    }
}
