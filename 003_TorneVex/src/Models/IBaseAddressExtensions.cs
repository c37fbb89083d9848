/*
 * Detects PO box, general-delivery and poste-restante wording in address text by substring checks
 * on lower-cased text.
 */
using System;
using System.Linq;

namespace TorneVex.Models
{
    public static class IBaseAddressExtensions
    {
        public static bool IsPOBox(this IBaseAddress address)
        {
            // The lower-cased first two lines are joined with a space, and a null line adds
            // nothing. With both lines null only a single space is left, which the whitespace
            // check rejects.
            return StringContainsPOBox((address.Address1?.ToLower() + " " + address.Address2?.ToLower()));
        }

        public static bool StringContainsPOBox(string combined)
        {
            if (String.IsNullOrWhiteSpace(combined)) return false;
            // Dots and spaces are removed, so "P.O. Box" and "po box" both become "pobox". The "po
            // " prefix test runs on the text as passed in.
            string combinedNoSpaces = combined.Replace(".", "").Replace(" ", "").ToLower();
            return combinedNoSpaces.Contains("pobox") ||
                combinedNoSpaces.Contains("postoffice") ||
                combined.StartsWith("po ");
        }


        public static bool StringContainsGeneralDelivery(string[] lines)
        {
            // The lines are joined with no separator before the search.
            return StringContainsGeneralDelivery(String.Join("", lines));
        }

        public static bool StringContainsGeneralDelivery(string line) // General delivery or Poste Restante
        {
            return line.ToLower().Contains("general delivery") || line.ToLower().Contains("poste restante");
        }

    }
}
