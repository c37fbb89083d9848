/*
 * Carries an address as flat strings and flags for the API. ToFormattedString renders it as
 * newline-separated text, and small wrappers pair an address with suggestions, list state and
 * country choices, and carry alerts.
 */
using System.Collections.Generic;

namespace TorneVex.Models.Api
{
    public class ApiUserAddress
    {
        public System.Guid id { get; set; }
        public string Zip { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Country { get; set; }
        public string CountryDescription { get; set; }
        public string TelNumber { get; set; }
        public bool isPrimary { get; set; }
        public bool isValidated { get; set; }
        public bool RequiresCustoms { get; set; }

        /// <summary>
        /// Lines are joined with "\n". City, State and Zip are comma-separated. The
        /// CountryDescription line is always written, even when empty. The phone, when present,
        /// ends the text with no trailing newline.
        /// </summary>
        public string ToFormattedString()
        {
            string str = Address1 + "\n";

            if (!string.IsNullOrWhiteSpace(Address2))
            {
                str += Address2 + "\n";
            }

            str += City + ", " + State + ", " + Zip + "\n"
              + CountryDescription + "\n";

            if (!string.IsNullOrWhiteSpace(TelNumber))
            {
                str += TelNumber;
            }

            return str;
        }
    }

    public class AddressUpdated
    {
        public ApiUserAddress Address { get; set; }
        public List<ApiUserAddress> Suggestions { get; set; }
    }

    public class AddressOptions
    {
        /// <summary>
        /// Both dictionaries are keyed by string.
        /// </summary>
        public Dictionary<string, string> USStates;
        public Dictionary<string, string> Countries;
    }

    public class ApiAlert
    {
        public ApiAlertType AlertType { get; set; }
        public string Message { get; set; }

        /// <summary>
        /// Leaves AlertType at its enum default and Message null.
        /// </summary>
        public ApiAlert()
        {

        }
        public ApiAlert(ApiAlertType alertType, string message)
        {
            this.AlertType = alertType;
            this.Message = message;
        }
    }
}
