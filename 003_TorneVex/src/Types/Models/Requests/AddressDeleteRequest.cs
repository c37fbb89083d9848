using System;

namespace TorneVex.Types.Models.Requests
{
    /// <summary>
    /// Carries only the id, used for checking that the caller owns the address.
    /// </summary>
    public class AddressDeleteRequest : IAddressOwnership
    {
        /// <summary>
        /// Unique identifier for the address to delete
        /// </summary>
        public Guid id { get; set; }
    }
}
