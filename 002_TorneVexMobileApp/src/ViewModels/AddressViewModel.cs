/*
 * Holds one user address as bindable fields. A service ApiUserAddress is copied in by property
 * name, and its country value is parsed into the Country enum. Country starts as US. Changing it
 * re-raises the four country-derived properties, because those are computed on every read.
 * FormattedString builds a fresh ApiUserAddress from these fields, with the country's display
 * name, and lets that type format the text.
 */
using System;
using TorneVex.MobileApp.Services;
using TorneVex.Models;
using TorneVex.Models.Api;

namespace TorneVex.MobileApp.ViewModels
{
    /// <summary>
    /// One of the user's addresses, as listed and edited.
    /// </summary>
    public class AddressViewModel : BaseViewModel
    {
        /// <summary>
        /// CopyProperties matches exact names and compatible types, so these are filled only where
        /// ApiUserAddress has matching properties.
        /// </summary>
        public Guid id { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
        public string TelNumber { get; set; }

        Country _Country = Country.US;
        public Country Country
        {
            get
            {
                return _Country;
            }
            // Raises change notices even when the value is unchanged, and names each computed
            // property that reads Country.
            set
            {
                _Country = value;
                OnPropertyChanged(nameof(Country));
                OnPropertyChanged(nameof(IsInternational));
                OnPropertyChanged(nameof(CountryViewModel));
                OnPropertyChanged(nameof(CountryFlag));
            }
        }

        public bool IsInternational => Country != Country.US;
        /// <summary>
        /// A new CountryViewModel is built on every read, and CountryFlag and FormattedString each
        /// build one too.
        /// </summary>
        public CountryViewModel CountryViewModel => new CountryViewModel(Country);
        public string CountryFlag => CountryViewModel.Glyph;
        public string FormattedString => new ApiUserAddress
        {
            Address1 = Address1,
            Address2 = Address2,
            City = City,
            State = State,
            Zip = Zip,
            CountryDescription = CountryViewModel.Name,
            TelNumber = TelNumber
        }.ToFormattedString();

        public AddressViewModel() { }

        /// <summary>
        /// The service names the country by its code, e.g. "US".
        /// </summary>
        public AddressViewModel(ApiUserAddress address)
        {
            Reflection.CopyProperties(address, this);
            // Writes the backing field directly, so no PropertyChanged is raised.
            address.Country.TryGetEnumValueFromNameOrDescAttr(out _Country);
        }
    }
}
