namespace TorneVex.Types
{
    /// <summary>
    /// A shipping address as plain text fields; international unless the country is the US.
    /// </summary>
    public class ShippingAddress : IShippingAddress
    {
        public ShippingAddress()
        {

        }

        /// <summary>
        /// Copies every field but State, which subclasses may parse and check on assignment.
        /// </summary>
        public ShippingAddress(IShippingAddress toCopy)
        {
            Name = toCopy.Name;
            Company = toCopy.Company;
            Address1 = toCopy.Address1;
            Address2 = toCopy.Address2;
            Address3 = toCopy.Address3;
            Address4 = toCopy.Address4;
            City = toCopy.City;
            PostalCode = toCopy.PostalCode;
            Country = toCopy.Country;
            PhoneNumber = toCopy.PhoneNumber;
            Email = toCopy.Email;
            isResidentialAddress = toCopy.isResidentialAddress;
        }

        public virtual bool IsInternational => Country != TorneVex.Models.Country.US.ToName();
        public string Name { get; set; }
        public string Company { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string Address3 { get; set; }
        public string Address4 { get; set; }
        public string City { get; set; }
        public string PostalCode { get; set; }
        public virtual string State { get; set; }
        public virtual string Country { get; set; }
        public string PhoneNumber { get; set; }
        public string Email { get; set; }
        public bool isResidentialAddress { get; set; }
    }
}
