/*
 * Represents a US shipping address. Country always reads as the US name and ignores writes, and
 * the state is kept as a StateCode that the State string is mapped to and from. The copy
 * constructors hand the shared fields to the base class, and Create builds an address from an
 * ordered array of lines.
 */
using System;
using System.Linq;

namespace TorneVex.Types
{
    public class DomesticShippingAddress : ShippingAddress
    {
        public override bool IsInternational => false;

        public DomesticShippingAddress()
        {

        }

        public DomesticShippingAddress(IShippingAddress toCopy):base(toCopy)
        {

        }

        public DomesticShippingAddress(ShippingAddress toCopy) : base(toCopy)
        {

        }

        /// <summary>
        /// The cast selects the ShippingAddress constructor for the shared fields, and StateCode is
        /// then copied here.
        /// </summary>
        public DomesticShippingAddress(DomesticShippingAddress toCopy):this((ShippingAddress)toCopy)
        {
            StateCode = toCopy.StateCode;
        }

        /// <summary>
        /// Index 0 is the name and index 1 the first address line, so the array needs at least two
        /// entries, and entries past index 4 are ignored. For example, three lines fill Name,
        /// Address1 and Address2, and leave Address3 and Address4 null.
        /// </summary>
        public static DomesticShippingAddress Create(string[] addressLines, string phoneNumber, string city, StateCode stateCode, string zip)
        {
            return new DomesticShippingAddress
            {
                Name = addressLines[0],
                Address1 = addressLines[1],
                Address2 = addressLines.Count() > 2 ? addressLines[2] : null,
                Address3 = addressLines.Count() > 3 ? addressLines[3] : null,
                Address4 = addressLines.Count() > 4 ? addressLines[4] : null,
                City = city,
                PostalCode = zip,
                StateCode = stateCode,
                PhoneNumber = phoneNumber,
            };
        }

        public override string Country {
            get { return TorneVex.Models.Country.US.ToName(); }
            // The setter discards any value, so the country stays fixed.
            set { }
        }

        public StateCode StateCode { get; set; }

        public override string State {
            get { return StateCode.ToName(); }
            set
            {
                // Text the helper cannot match to a StateCode throws ArgumentException and leaves
                // the current StateCode unchanged.
                if(value.TryGetEnumValueFromNameOrDescAttr(out StateCode state, true))
                {
                    StateCode = state;
                }
                else
                {
                    throw new ArgumentException("Not a valid statename (" + value + ")");
                }
            }
        }
    }
}
