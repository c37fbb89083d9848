/*
 * Bundles check edits with a destination address, forwarding option and same-day flag, plus a
 * CreateShipment flag kept apart from the rest.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using TorneVex.Models;

#endregion

namespace TorneVex.Types.Models.Requests
{

    public interface ICreateCheckShipmentRequest
    {
        IEnumerable<ICheckEditModel> CheckEditModels { get; set; }
        Guid       AddressId { get; set; }
        Guid       ForwardingOptionId { get; set; }
        bool       SameDay { get; set; }
        bool       CreateShipment { get; set; }
    }
}
