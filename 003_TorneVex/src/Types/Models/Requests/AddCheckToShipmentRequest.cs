/*
 * Carries only the checks, as edit models, that are to be added to a shipment.
 */
using System.Collections.Generic;
using TorneVex.Models;

namespace TorneVex.Types.Models.Requests
{
    public class AddCheckToShipmentRequest : IAddCheckToShipmentRequest
    {
        public IEnumerable<ICheckEditModel> CheckEditModels { get; set; }
    }
}
