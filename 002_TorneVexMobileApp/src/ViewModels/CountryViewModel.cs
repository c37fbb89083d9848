using System.Linq;
using TorneVex.Models;

namespace TorneVex.MobileApp.ViewModels
{
    public class CountryViewModel
    {
        public Country Country { get; }
        /// <summary>
        /// The country's [Description], e.g. "United States".
        /// </summary>
        public string Name => Country.GetDescription();
        /// <summary>
        /// The flag emoji, made of the regional indicator letters of the two-letter code (US gives 🇺🇸).
        /// </summary>
        public string Glyph => string.Concat(Country.ToString().Select(c => char.ConvertFromUtf32(0x1F1E6 + c - 'A')));

        public CountryViewModel(Country country)
        {
            Country = country;
        }

        // Pickers find the selected country in their list by equality, and each list is built anew.
        public override bool Equals(object obj) => obj is CountryViewModel other && other.Country == Country;
        public override int GetHashCode() => Country.GetHashCode();
    }
}
