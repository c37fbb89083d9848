/*
 * Carries the fields for editing an address: its id and user id, the enabled and primary flags,
 * and the name, street, city, state, zip, country and phone, all as free-text strings.
 */
using System;

namespace TorneVex.Types.Models.Requests
{
    namespace AddressRequests
    {
        public class AddressEdit
        {
            public Guid id { get; set; }
            public Guid userid { get; set; }
            public bool Enabled { get; set; }
            public bool isPrimary { get; set; }
            public string FirstName { get; set; }
            public string LastName { get; set; }
            public string Address1 { get; set; }
            public string Address2 { get; set; }
            public string City { get; set; }
            public string State { get; set; }
            public string Zip { get; set; }
            public string Country { get; set; }
            public string TelNumber { get; set; }
        }
    }
}
