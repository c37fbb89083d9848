/*
 * Carries the check edits to add to a shipment as one sequence.
 */
#region Using Directives

using TorneVex.Models;
using System.Collections.Generic;

#endregion

namespace TorneVex.Types.Models.Requests
{
    public interface IAddCheckToShipmentRequest
    {
        IEnumerable<ICheckEditModel> CheckEditModels { get; set; }
    }
}
