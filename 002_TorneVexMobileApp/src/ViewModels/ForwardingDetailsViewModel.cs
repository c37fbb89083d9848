/*
 * Holds the user's choice of forwarding address and carrier option for a mail item, plus the
 * same-day shipping flags. The constructor wraps each API forwarding option as an address and
 * picks a default address. That address's setter then loads the address's carrier options into
 * CurrentOptions and chooses a carrier. SelectedAddress must be set before CurrentOptions is read,
 * because only that setter fills it. Same-day availability is fetched in the background after
 * construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using TorneVex.MobileApp.Services;
using TorneVex.Types.Models.Api;
using TorneVex.Models.Api;

namespace TorneVex.MobileApp.ViewModels
{
    public class ForwardingDetailsViewModel : BaseViewModel
    {
        public IEnumerable<ForwardingAddressViewModel> Addresses { get; set; }
        public IEnumerable<CarrierOptionViewModel> CurrentOptions { get; set; }
        ForwardingAddressViewModel _SelectedAddress { get; set; }
        public ForwardingAddressViewModel SelectedAddress
        {
            get
            {
                return _SelectedAddress;
            }
            set
            {
                _SelectedAddress = value;

                CurrentOptions = _SelectedAddress.ForwardingOptions;
                // The current carrier is kept when the new address offers an option with the same
                // id; otherwise a new one is chosen from this address's list.
                if (SelectedCarrierOption == null ||
                    !CurrentOptions.Any(m => m.id == SelectedCarrierOption.id))
                {
                    // When no option is flagged, the first one is flagged, so the pick below falls
                    // on it.
                    if (!CurrentOptions.Any(m => m.IsSelected))
                        CurrentOptions.First().IsSelected = true;

                    // Flagged options sort first (false sorts before true), then the cheapest;
                    // e.g. a flagged option costing 10 beats an unflagged one costing 5.
                    SelectedCarrierOption = CurrentOptions.OrderBy(m => !m.IsSelected).ThenBy(m => m.EstimatedCost).FirstOrDefault();
                }

                OnPropertyChanged(nameof(CurrentOptions));
                OnPropertyChanged(nameof(SelectedAddress));
            }
        }

        CarrierOptionViewModel _SelectedCarrierOption { get; set; }
        public CarrierOptionViewModel SelectedCarrierOption
        {
            get
            {
                return _SelectedCarrierOption;
            }
            set
            {
                _SelectedCarrierOption = value;
                OnPropertyChanged(nameof(SelectedCarrierOption));
            }
        }

        public bool _SameDayShippingAvailable { get; set; }
        public bool SameDayShippingAvailable
        {
            get
            {
                return _SameDayShippingAvailable;
            }
            set
            {
                _SameDayShippingAvailable = value;
                OnPropertyChanged(nameof(SameDayShippingAvailable));
            }
        }
        public bool _SameDayShipping { get; set; }
        public bool SameDayShipping
        {
            get
            {
                return _SameDayShipping;
            }
            set
            {
                _SameDayShipping = value;
                OnPropertyChanged(nameof(SameDayShipping));
            }
        }
        
        private async Task GetSameDayShippingAvailability()
        {
            var r = await ElveRo.MobileClient.GetSameDayShippingAvailability();
            // On a failed reply the flag keeps its current value, which is false by default.
            if (r.OK)
            {
                SameDayShippingAvailable = r.Content;
            }
        }

        public bool IsCheckDeposit { get; set; }

        /// <summary>
        /// Runs the defaulting constructor first, then overrides its choices with the given
        /// address, carrier and same-day flag.
        /// </summary>
        public ForwardingDetailsViewModel(ForwardingAddressViewModel selectedAddress, CarrierOptionViewModel selectedCarrierOption, List<ApiAddressForwardingOption> options, bool isCheckDeposit = false, bool sameDay = false)
            : this(options, isCheckDeposit)
        {
            SelectedAddress = selectedAddress;
            SelectedCarrierOption = selectedCarrierOption;
            SameDayShipping = sameDay;
        }


        
        public ForwardingDetailsViewModel(IEnumerable<ApiAddressForwardingOption> options, bool isCheckDeposit = false)
        {
            Addresses = options.Select(m => new ForwardingAddressViewModel(m));
            // Primary addresses sort first, then by Address; this setter call fills
            // CurrentOptions, which the next line needs.
            SelectedAddress = Addresses.OrderBy(m => !m.isPrimary).ThenBy(m => m.Address).FirstOrDefault();
            SelectedCarrierOption = CurrentOptions.OrderBy(m => !m.IsSelected).ThenBy(m => m.EstimatedCost).FirstOrDefault();

            IsCheckDeposit = isCheckDeposit;

            // Not awaited, so SameDayShippingAvailable is updated and notified whenever the reply
            // arrives.
            GetSameDayShippingAvailability();
        }
    }
}
