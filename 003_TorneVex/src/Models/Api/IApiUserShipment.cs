/*
 * Describes a shipment as the API shows it to a user, with carrier, costs, address and lifecycle
 * times, and defines the three alert levels. Every member is read-write, so an implementation can
 * be filled field by field.
 */
using System;
using TorneVex.Types;

namespace TorneVex.Models.Api
{
    public interface IApiUserShipment
    {
        int                     Id                   { get; set; }
        string                  TrackingNumber       { get; set; }
        string                  PIC                  { get; set; }
        DateTime?               PostmarkDate         { get; set; }
        DateTime?               EstimatedDeliveryDate { get; set; }
        /// <summary>
        /// Nullable, unlike Carrier, which always holds a member and falls to Invalid (0) when
        /// never set.
        /// </summary>
        ShippingCarrierType?    ActualCarrier        { get; set; }
        Decimal?                Postage              { get; set; }
        DateTime?               Submitted            { get; set; }
        DateTime?               Accepted             { get; set; }
        DateTime?               Completed            { get; set; }
        ApiUserAddress          Address              { get; set; }
        Decimal?                EstimatedCost        { get; set; }
        ShippingCarrierType     Carrier              { get; set; }
        string                  CarrierOption        { get; set; }
        Guid                    CarrierOptionId      { get; set; }
        bool                    SameDay              { get; set; }
        bool                    HasShippingLabels    { get; set; }
        ApiAlert                Alert                { get; set; }
    }

    /// <summary>
    /// Success is 0, Warning 1 and Error 2, taken from declaration order.
    /// </summary>
    public enum ApiAlertType
    {
        Success,
        Warning,
        Error
    }
}
