/*
 * Carries only the Guid of an address, read and written as id.
 */
using System;

namespace TorneVex.Types.Models.Requests
{
    public interface IAddressOwnership
    {
        Guid id { get; set; }
    }
}
