/*
 * A mail item placed in a forwarding shipment and carrying customs details. NeedsDetails tells
 * whether the user still has to fill those details in for the shipment's address and carrier.
 */
using System;

namespace TorneVex.MobileApp.ViewModels
{
    using System.Linq;
    using TorneVex.Models;
    using TorneVex.Models.Api;
    using TorneVex.Types;

    public class ShipmentMailItem : MailItem
    {
        /// <summary>
        /// The parent shipment, which NeedsDetails reads for its address and carrier.
        /// </summary>
        ForwardingShipmentViewModel Shipment;

        public decimal? Value { get; set; }
        public string Description { get; set; }
        public Country? CountryOfManufacture { get; set; }
        public InternationalContentsType CustomsType { get; set; }

        public ShipmentMailItem(ForwardingShipmentViewModel shipment, ApiUserShipmentMailItem mail, int imageDelay = 0) : base(mail.MailItem)
        {
            Shipment = shipment;
            Value = mail.Value;
            Description = mail.Description;
            CountryOfManufacture = mail.CountryOfManufacture;
            CustomsType = mail.CustomsType;
            ImageDelay = imageDelay;
        }

        public bool NeedsDetails
        {
            get
            {
                // Only customs addresses or packages need details. For example, a Value of 10 with
                // "cotton shirt" passes for any carrier other than DHL, while "shirt" alone
                // doesn't; for DHL, CountryOfManufacture must also be set.
                if (Shipment.Address.RequiresCustoms || isPackage)
                {
                    // The description must contain at least two space-separated words, for example
                    // "cotton shirt"; extra spaces don't count as words.
                    if (Value.HasValue && !String.IsNullOrEmpty(Description)
                        && Description.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Count() >= 2)
                    {
                        if (Shipment.Carrier == ShippingCarrierType.DHL)
                        {
                            return !CountryOfManufacture.HasValue;
                        }
                        return false;
                    }
                    return true;
                }
                return false;
            }
        }
    }
}
