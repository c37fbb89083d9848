/*
 * Classifies StateCode values. A fixed set lists the fifty states plus DC, while territory and
 * military-base status are read from attributes on the enum members through reflection.
 * IsUSTerritory depends on GetAlternateCountryId, which returns -1 when the lookup fails or finds
 * no territory attribute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace TorneVex.Types
{
    public static class StateCodeExtensions
    {
        public static bool IsState(this StateCode stateCode)
        {
            // DC counts as a state because it is in the set. Territories and any code not listed
            // return false.
            return DomesticStateCodes.Contains(stateCode);
        }

        public static bool IsUSTerritory(this StateCode state)
        {
            return USTerritoryAttribute.isUSTerritory(state);
        }

        /// <summary>
        /// Membership in this set alone decides IsState. It holds 51 codes: the fifty states plus
        /// DC.
        /// </summary>
        public static HashSet<StateCode> DomesticStateCodes = new HashSet<StateCode>()
        {
            StateCode.AL,
            StateCode.AK,
            StateCode.AR,
            StateCode.AZ,
            StateCode.CA,
            StateCode.CO,
            StateCode.CT,
            StateCode.DC,
            StateCode.DE,
            StateCode.FL,
            StateCode.GA,
            StateCode.HI,
            StateCode.IA,
            StateCode.ID,
            StateCode.IL,
            StateCode.IN,
            StateCode.KS,
            StateCode.KY,
            StateCode.LA,
            StateCode.MA,
            StateCode.MD,
            StateCode.ME,
            StateCode.MI,
            StateCode.MN,
            StateCode.MO,
            StateCode.MS,
            StateCode.MT,
            StateCode.NC,
            StateCode.ND,
            StateCode.NE,
            StateCode.NH,
            StateCode.NJ,
            StateCode.NM,
            StateCode.NV,
            StateCode.NY,
            StateCode.OK,
            StateCode.OH,
            StateCode.OR,
            StateCode.PA,
            StateCode.RI,
            StateCode.SC,
            StateCode.SD,
            StateCode.TN,
            StateCode.TX,
            StateCode.UT,
            StateCode.VA,
            StateCode.VT,
            StateCode.WA,
            StateCode.WI,
            StateCode.WV,
            StateCode.WY
        };
    };

    public class MilitaryBaseAttribute : Attribute
    {
        public static Boolean isMilitaryBase(StateCode state)
        {
            // The attribute carries no data, so its presence alone makes the result true. There is
            // no catch here, so a value with no named member throws at memInfo[0].
            var memInfo = typeof(StateCode).GetMember(state.ToString());
            var attributes = memInfo[0].GetCustomAttributes(typeof(MilitaryBaseAttribute), false);
            return attributes.Length > 0;
        }
    }

    public class USTerritoryAttribute : Attribute
    {
        /// <summary>
        /// The id is stored on a territory code and returned by GetAlternateCountryId.
        /// </summary>
        public int alternateCountryID { get; }

        public static Boolean isUSTerritory(StateCode state)
        {
            // Any result other than -1 counts as a territory, so an attribute created with -1
            // would read as not a territory.
            return GetAlternateCountryId(state) != -1;
        }

        /// <summary>
        /// Gets Alternate CountryId from code. Err will return -1.
        /// </summary>
        /// <param name="state">Statecode to retrieve from</param>
        public static int GetAlternateCountryId(StateCode state)
        {
            // The catch turns any failure in the reflection lookup, such as a value with no named
            // enum member, into -1.
            try
            {
                var memInfo = typeof(StateCode).GetMember(state.ToString());
                var attributes = memInfo[0].GetCustomAttributes(typeof(USTerritoryAttribute), false);
                // A member without the attribute also yields -1, the same result as a failure.
                if (attributes.Length <= 0) return -1;
                return ((USTerritoryAttribute)attributes[0]).alternateCountryID;
            }
            catch {
                return -1;
            }
        }

        public USTerritoryAttribute(int AlternateCountryID)
        {
            alternateCountryID = AlternateCountryID;
        }
    }
}
