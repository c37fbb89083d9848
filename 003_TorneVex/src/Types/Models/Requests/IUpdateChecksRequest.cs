/*
 * Pairs one shipment's int id with the check edits for it, as a sequence.
 */
#region Using Directives

using System.Collections.Generic;
using TorneVex.Models;

#endregion

namespace TorneVex.Types.Models.Requests
{
    public interface IUpdateChecksRequest
    {
        int ShipmentId { get; set; }
        IEnumerable<ICheckEditModel> CheckEditModels { get; set; }
    }
}
