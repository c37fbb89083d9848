/*
 * Attaches an ISO string, a numeric ISO id and a user-selectable flag to members of the Country
 * enum. GetIsoLong reads the string back for one member through reflection.
 */
using System;
using System.Reflection;

namespace TorneVex.Models
{
    public class CountryAttribute : Attribute
    {
        public String isoLong { get; }
        public Int32 isoID { get;}
        public bool userSelectable { get; }

        public static String GetIsoLong(Country country)
        {
            // The enum member is found by its name. A value with no named member, or a member
            // without this attribute, makes the index at [0] throw.
            MemberInfo[] memInfo = typeof(Country).GetMember(country.ToString());
            object[] attributes = memInfo[0].GetCustomAttributes(typeof(CountryAttribute), false);
            return ((CountryAttribute)attributes[0]).isoLong;
        }

        /// <summary>
        /// userSelectable defaults to true, so a member is only excluded when the attribute passes
        /// false.
        /// </summary>
        public CountryAttribute(String isoLong, Int32 isoID, bool userSelectable = true)
        {
            this.isoLong = isoLong;
            this.isoID = isoID;
            this.userSelectable = userSelectable;
        }
    }
}
