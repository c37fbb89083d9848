/*
 * These are data shapes for forwarding choices in API responses. Each address option lists its
 * carriers, and each carrier lists its shipping options with a cost estimate and delivery-time
 * bounds. The check-deposit class pairs those options with the user's deposit accounts.
 */
using System;
using System.Collections.Generic;
using TorneVex.Models;

namespace TorneVex.Types.Models.Api
{
    public class ApiCheckDepositForwardingOptions
    {
        public IEnumerable<ApiAddressForwardingOption> Options { get; set; }
        public IEnumerable<UserDepositAccountEditor> Accounts { get; set; }
    }

    public class ApiAddressForwardingOption
    {
        public String Address { get; set; }
        public Country Country { get; set; }

        public Guid id { get; set; }
        public bool isPrimary { get; set; }
        public bool isInternational { get; set; }
        public bool requiresCustoms { get; set; }

        public List<ApiCarrier> Carriers { get; set; }
    }

    public class ApiCarrier
    {
        public String Name { get; set; }
        public List<ApiCarrierOption> Options { get; set; }
    }

    public class ApiCarrierOption
    {
        public Guid id { get; set; }
        public String Description { get; set; }
        public Decimal EstimatedCost { get; set; }
        /// <summary>
        /// Both delivery-time bounds are nullable bytes, so each is either absent or a value from 0
        /// to 255.
        /// </summary>
        public Byte? MinDeliveryTime { get; set; }
        public Byte? MaxDeliveryTime { get; set; }
        public int? MaxItems { get; set; }
        /// <summary>
        /// The keys are address ids and the values are cost estimates for that address. Any value
        /// may be null.
        /// </summary>
        public Dictionary<Guid, decimal?> CostByAddressId { get; set; } //Guid,EstimateCost
    }
}
