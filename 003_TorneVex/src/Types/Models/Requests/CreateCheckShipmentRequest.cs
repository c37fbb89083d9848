/*
 * Carries the target address, the forwarding option, the checks as edit models, and SameDay and
 * CreateShipment flags that default to false.
 */
using System;
using System.Collections.Generic;
using TorneVex.Models;

namespace TorneVex.Types.Models.Requests
{
    public class CreateCheckShipmentRequest : ICreateCheckShipmentRequest
    {
        public Guid AddressId { get; set; }
        public Guid ForwardingOptionId { get; set; }
        public IEnumerable<ICheckEditModel> CheckEditModels { get; set; }

        public Boolean SameDay { get; set; }

        public Boolean CreateShipment { get; set; }
    }
}
