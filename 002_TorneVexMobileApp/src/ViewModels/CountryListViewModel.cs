/*
 * Lists the selectable countries sorted by name and filters them by the search text. Setting
 * SearchText also raises a change for CountriesSorted, so a bound list re-reads the filtered
 * result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TorneVex.Models;

namespace TorneVex.MobileApp.ViewModels
{
    /// <summary>
    /// The countries a user may pick for an address, by name, narrowed by the search text.
    /// </summary>
    public class CountryListViewModel : BaseViewModel
    {
        /// <summary>
        /// Built once for the app. It holds only Country members whose CountryAttribute has
        /// userSelectable true, so members without the attribute are left out.
        /// </summary>
        static readonly List<CountryViewModel> Countries = Enum.GetValues(typeof(Country)).Cast<Country>()
            .Where(m => typeof(Country).GetField(m.ToString()).GetCustomAttribute<CountryAttribute>()?.userSelectable == true)
            .Select(m => new CountryViewModel(m)).OrderBy(m => m.Name).ToList();

        string _SearchText { get; set; }
        public string SearchText
        {
            get
            {
                return _SearchText;
            }
            set
            {
                _SearchText = value;
                OnPropertyChanged(nameof(SearchText));
                OnPropertyChanged(nameof(CountriesSorted));
            }
        }

        /// <summary>
        /// Blank or whitespace text gives every country. Otherwise the trimmed text is matched
        /// case-insensitively anywhere in the name, so " an " finds each name containing "an".
        /// </summary>
        public IEnumerable<CountryViewModel> CountriesSorted => string.IsNullOrWhiteSpace(SearchText)
            ? Countries
            : Countries.Where(m => m.Name.IndexOf(SearchText.Trim(), StringComparison.OrdinalIgnoreCase) >= 0).ToList();
    }
}
