/*
 * Holds a postal address with data-annotation limits and derives shipping facts from it.
 * IsValidated combines the per-carrier results. isInternational and isMilitaryBase parse State
 * into a StateCode, and requiresCustoms builds on both. toPreformattedString renders the address
 * as indented lines. The static Validate adds US-only checks on Zip and State, yielding its
 * results lazily. ValidateAddressResult carries one check's outcome.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using static TorneVex.Types.ShippingAddress;
using TorneVex.Types;

namespace TorneVex.Models
{
    public class BaseAddress : IBaseAddress
    {
        public const int MinAddrLen = 3;    // address line lengths
        public const int MinCityLen = 2;    // city

        /// <summary>
        /// MaxStrLen caps State, Zip and Address2; Address1, City and TelNumber use a literal 50 in
        /// their attributes.
        /// </summary>
        public const int MaxStrLen = 50;     // state, zip, line2
        public const int MinStateLen = 2;
        public const int MinZipLength = 3;

        public const int MinTelLen = 7;     // telephone

        public virtual Guid id { get; set; }

        [Required, DisplayName("Address"), StringLength(50, MinimumLength = MinAddrLen)]
        public virtual string Address1 { get; set; }

        [DisplayName("Address 2"), StringLength(MaxStrLen)]
        public virtual string Address2 { get; set; }

        [Required, DisplayName("City/Town"), StringLength(50, MinimumLength = MinCityLen)]
        public virtual string City { get; set; }

        [Required, StringLength(MaxStrLen, MinimumLength = MinStateLen)]
        public virtual string State { get; set; }

        [Required, DisplayName("Zip Code"), StringLength(MaxStrLen, MinimumLength = MinZipLength)]
        public virtual string Zip { get; set; }

        [Required]
        public virtual Country Country { get; set; }

        [DisplayName("Telephone"), StringLength(50, MinimumLength = MinTelLen)]
        public virtual string TelNumber { get; set; }

        /// <summary>
        /// IsValidated reads null as not yet known and never consults ValidFedEx; e.g. for a
        /// non-PO-box address, UPS true with USPS null gives null, while UPS false with USPS null
        /// gives false.
        /// </summary>
        public bool? ValidUSPS { get; set; }
        public bool? ValidUPS { get; set; }
        public bool? ValidFedEx { get; set; }

        // PO Boxes are validated by USPS alone - other addresses need both USPS and UPS
        public bool? IsValidated => isPOBox ? ValidUSPS
                                            : (ValidUPS == true && ValidUSPS == true ? true
                                                : (ValidUPS == false || ValidUSPS == false ? false
                                                    : (bool?)null));

        public bool isPOBox => this.IsPOBox();
        public bool isGeneralDelivery => AddressContainsGeneralDelivery();

        /// <summary>
        /// Both lines are lowercased and joined with a space, so matching ignores case and also
        /// catches a phrase split across the two lines; null lines leave just the space.
        /// </summary>
        private bool AddressContainsGeneralDelivery()
        {
            string fullAddress = Address1?.ToLower() + " " + Address2?.ToLower();
            return fullAddress.Contains("general delivery")
                || fullAddress.Contains("poste restante");
        }


        public bool isInternational
        {
            // Non-US countries are international, and so are US addresses whose State parses to a
            // territory code; a US State that does not parse counts as domestic.
            get
            {
                if (Country != Country.US)
                {
                    return true;
                }
                else if (EnumExtensions.TryGetEnumValueFromNameOrDescAttr(State, out StateCode stateEnum) && USTerritoryAttribute.isUSTerritory(stateEnum))
                {
                    return true;
                }
                return false;
            }
        }

        public bool isMilitaryBase
        {
            get
            {
                if (Country != Country.US)
                {
                    return false;
                }

                // The parse result is not checked; on failure stateEnum holds the StateCode
                // default, and that value is what gets tested.
                EnumExtensions.TryGetEnumValueFromNameOrDescAttr(State, out StateCode stateEnum);

                return MilitaryBaseAttribute.isMilitaryBase(stateEnum);
            }
        }

        // Returns true if /this/ address requires filling out a customs form
        public bool requiresCustoms
        {
            // A non-US country, a US territory or a military base needs customs; e.g. a US address
            // with a military state code needs customs though isInternational is false.
            get
            {
                if (!isInternational)
                {
                    EnumExtensions.TryGetEnumValueFromNameOrDescAttr(State, out StateCode stateEnum);

                    if (USTerritoryAttribute.isUSTerritory(stateEnum))
                    {
                        return true;
                    }
                }

                return isMilitaryBase || isInternational;
            }
        }

        // preformatted multiline string for addresses
        public virtual string toPreformattedString(string label = null, int indent = 0,
                                                   bool includePhone = true,
                                                   string lineSeparator = "\n")
        {
            var strBld = new System.Text.StringBuilder();

            // if a label is provided - calculated from its length
            if (label != null)
            {
                // A label overrides any indent passed in, so lines after the first line up with
                // the end of the label; the first follows the label itself.
                indent = label.Length;
            }

            string strIndent = (indent > 0) ? new string(' ', indent) : string.Empty;

            // With a label, the first line carries no indent because the label fills that space.
            strBld.Append(label == null ? strIndent : string.Empty).AppendLine(Address1);

            if (!string.IsNullOrWhiteSpace(Address2))
            {
                strBld.Append(strIndent).AppendLine(Address2);
            }

            // Only this line ends with lineSeparator; lines written by AppendLine end with
            // Environment.NewLine whatever separator is passed.
            strBld.Append(strIndent).AppendFormat("{0}, {1} {2}{3}", City, State, Zip, lineSeparator);

            if (Country != Country.US)
            {
                strBld.Append(strIndent).AppendLine(Country.GetDescription());
            }

            if (includePhone && !string.IsNullOrWhiteSpace(TelNumber))
            {
                strBld.Append(strIndent).AppendFormat(TelNumber);
            }

            return strBld.ToString();
        }

        public static System.Collections.Generic.IEnumerable<ValidationResult> Validate(BaseAddress model)
        {
            // Only domestic addresses are checked, so foreign postal codes and regions face only
            // the attributes.
            if (!model.isInternational)
            {
                // Zip code validation
                System.Text.RegularExpressions.Regex rex = new System.Text.RegularExpressions.Regex(@"^\d{5}(?:[-\s]\d{4})?$",
                                                                                                    System.Text.RegularExpressions.RegexOptions.IgnoreCase);

                // Zip is trimmed first, and the pattern takes five digits plus an optional hyphen
                // or whitespace and four more digits: "12345" and "12345-6789" pass, "1234" fails.
                if (!rex.IsMatch(model.Zip.Trim()))
                    yield return new ValidationResult("Invalid zip code", new[] { "Zip" });

                // Both errors can be yielded for one model.
                if (!(EnumExtensions.TryGetEnumValueFromNameOrDescAttr(model.State, out StateCode stateEnum)))
                    yield return new ValidationResult("Invalid USA state", new[] { "State" });
            }
        }
    }

    /// <summary>
    /// Suggestions starts as an empty list, so it reads as no suggestions rather than null until
    /// replaced.
    /// </summary>
    public class ValidateAddressResult
    {
        public bool IsValid;
        public string ErrorMessage;
        public string ExceptionMessage;
        public System.Collections.Generic.IEnumerable<TorneVex.Types.ShippingAddress> Suggestions = new System.Collections.Generic.List<TorneVex.Types.ShippingAddress>();
    }
}
