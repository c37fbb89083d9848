/*
 * Pairs a shipment id with the check edit models to apply to that shipment.
 */
using System.Collections.Generic;
using TorneVex.Models;

namespace TorneVex.Types.Models.Requests
{
    public class UpdateChecksRequest : IUpdateChecksRequest
    {
        public int ShipmentId { get; set; }

        public IEnumerable<ICheckEditModel> CheckEditModels { get; set; }
    }
}
