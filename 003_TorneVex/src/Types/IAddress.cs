/*
 * Lists the US state, district, territory and armed-forces codes, the shipping carriers, the
 * contents types for international shipments, and the read-only shape of a shipping address.
 * Attributes carry the extra data: descriptions give full names, USTerritory tags territories with
 * a number, MilitaryBase tags armed-forces codes, and CarrierTrackingFormat holds a URL template
 * with one {0} slot. IShippingAddress keeps State and Country as plain strings rather than these
 * enums.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace TorneVex.Types
{
    /// <summary>
    /// Members take 0 upward in declaration order (AL 0, AK 1, AR 2), so inserting a code mid-list
    /// renumbers every later code; the list is not alphabetical, with PW before PA and the last
    /// codes appended at the end.
    /// </summary>
    public enum StateCode
    {
        [Description("Alabama")]
        AL,
        [Description("Alaska")]
        AK,
        [Description("Arkansas")]
        AR,
        [Description("Arizona")]
        AZ,
        [Description("California")]
        CA,
        [Description("Colorado")]
        CO,
        [Description("Connecticut")]
        CT,
        [Description("D.C.")]
        DC,
        [Description("Delaware")]
        DE,
        [Description("Florida")]
        FL,
        [Description("Georgia")]
        GA,
        /// <summary>
        /// Only territories carry USTerritory, so its presence separates them from the states and
        /// DC.
        /// </summary>
        [Description("Guam")]
        [USTerritory(622)]
        GU,
        [Description("Hawaii")]
        HI,
        [Description("Iowa")]
        IA,
        [Description("Idaho")]
        ID,
        [Description("Illinois")]
        IL,
        [Description("Indiana")]
        IN,
        [Description("Kansas")]
        KS,
        [Description("Kentucky")]
        KY,
        [Description("Louisiana")]
        LA,
        [Description("Massachusetts")]
        MA,
        [Description("Maryland")]
        MD,
        [Description("Maine")]
        ME,
        [Description("Michigan")]
        MI,
        [Description("Minnesota")]
        MN,
        [Description("Missouri")]
        MO,
        [Description("Northern Mariana Islands")]
        [USTerritory(696)]
        MP,
        [Description("Mississippi")]
        MS,
        [Description("Montana")]
        MT,
        [Description("North Carolina")]
        NC,
        [Description("North Dakota")]
        ND,
        [Description("Nebraska")]
        NE,
        [Description("New Hampshire")]
        NH,
        [Description("New Jersey")]
        NJ,
        [Description("New Mexico")]
        NM,
        [Description("Nevada")]
        NV,
        [Description("New York")]
        NY,
        [Description("Oklahoma")]
        OK,
        [Description("Ohio")]
        OH,
        [Description("Oregon")]
        OR,
        [Description("Palau")]
        [USTerritory(700)]
        PW,
        [Description("Pennsylvania")]
        PA,
        [Description("Puerto Rico")]
        [USTerritory(709)]
        PR,
        [Description("Rhode Island")]
        RI,
        [Description("South Carolina")]
        SC,
        [Description("South Dakota")]
        SD,
        [Description("Tennessee")]
        TN,
        [Description("Texas")]
        TX,
        [Description("Utah")]
        UT,
        [Description("Virginia")]
        VA,
        [Description("Virgin Islands")]
        [USTerritory(769)]
        VI,
        [Description("Vermont")]
        VT,
        [Description("Washington")]
        WA,
        [Description("Wisconsin")]
        WI,
        [Description("West Virginia")]
        WV,
        [Description("Wyoming")]
        WY,
        [Description("US Minor Outlying Islands")]
        [USTerritory(757)]
        UM,
        [Description("Marshall Islands")]
        [USTerritory(669)]
        MH,
        [Description("Micronesia")]
        [USTerritory(675)]
        FM,
        [Description("American Samoa")]
        [USTerritory(536)]
        AS,
        /// <summary>
        /// MilitaryBase marks the three armed-forces codes, AE, AA and AP, which carry no territory
        /// attribute.
        /// </summary>
        [Description("AE - Armed Forces")]
        [MilitaryBase]
        AE,
        [Description("AA - Armed Forces Americas")]
        [MilitaryBase]
        AA,
        [Description("AP - Armed Forces Pacific")]
        [MilitaryBase]
        AP
    }

    /// <summary>
    /// Invalid is 0, the default for an unset value; USPS, UPS and FedEx carry a tracking template,
    /// but DHL has none, so a lookup of its attribute finds nothing.
    /// </summary>
    public enum ShippingCarrierType
    {
        Invalid,
        [CarrierTrackingFormat("https://tools.usps.com/go/TrackConfirmAction.action?tLabels={0}")]
        USPS,
        [CarrierTrackingFormat("http://wwwapps.ups.com/WebTracking/track?trackNums={0}&track.y=10")]
        UPS,
        [CarrierTrackingFormat("https://www.fedex.com/apps/fedextrack/?action=track&trackingnumber={0}&cntry_code=us&locale=en_US")]
        FedEx,
        DHL
    }

    public enum InternationalContentsType
    {
        /// <summary>
        /// Browsable(false) and an empty Display name mark Invalid, the 0 default, as not for
        /// display, while the real kinds run from Documents at 1 to DangerousGoods at 8.
        /// </summary>
        [Browsable(false)]
        [Display(Name="")]
        Invalid,
        [Display(Name = "Documents")]
        Documents,
        [Display(Name = "Gift")]
        Gift,
        [Display(Name = "Merchandise")]
        Merchandise,
        [Display(Name = "Other")]
        Other,
        [Display(Name = "Returned Goods")]
        ReturnedGoods,
        [Display(Name = "Sample")]
        Sample,
        [Display(Name = "Humanitarian Donation")]
        HumanitarianDonation,
        [Display(Name = "Dangerous Goods")]
        DangerousGoods
    }

    /// <summary>
    /// Every member is get-only, so code holding this interface can read an address but not change
    /// it through it; IsInternational is its own flag rather than derived here from Country.
    /// </summary>
    public interface IShippingAddress
    {
        bool IsInternational { get; }
        string Address1 { get; }
        string Address2 { get; }
        string Address3 { get; }
        string Address4 { get; }
        string City { get; }
        string Company { get; }
        string Name { get; }
        string PhoneNumber { get; }
        string Email { get; }
        string PostalCode { get; }
        string State { get; }
        string Country { get; }
        bool isResidentialAddress { get; }
    }
}
