/*
 * Builds a confirmation view of a submitted shipment, with an optional delivery date range derived
 * from the chosen carrier option.
 */
using System;
using Xamarin.Forms;

namespace TorneVex.MobileApp.ViewModels
{
    using Models;
    using ElveRo;
    using TorneVex.Models.Api;

    public class ShipmentSubmittedViewModel : BaseViewModel
    {
        public ForwardingShipmentViewModel Shipment { get; set; }
        public bool HasDeliveryEstimate { get; set; }
        public string DeliveryEstimate { get; set; }

        public ShipmentSubmittedViewModel(ForwardingShipmentViewModel shipment, CarrierOptionViewModel option)
        {
            Shipment = shipment;
            if (option.MinDeliveryTime.HasValue)
            {
                if (option.MinDeliveryTime.Value > 0)
                {
                    // Uses UTC shifted back four hours, and from hour 16 onward the postmark moves
                    // to the next day. For example, 17:30 on a Monday gives a Tuesday postmark, so
                    // a minimum of 2 and a maximum of 4 days yield "Thursday, ... - Saturday,
                    // ...".
                    var usa = DateTime.Now.ToUniversalTime().AddHours(-4);
                    var postmarkDate = usa.Hour > 15 ? usa.AddDays(1) : usa;
                    var deliverMin = (postmarkDate.AddDays(option.MinDeliveryTime.Value));
                    DeliveryEstimate = deliverMin.ToString("dddd, MMMM d");

                    if (option.MaxDeliveryTime.HasValue && option.MaxDeliveryTime.Value != option.MinDeliveryTime.Value)
                    {
                        var deliverMax = (postmarkDate.AddDays(option.MaxDeliveryTime.Value));
                        DeliveryEstimate += " - " + deliverMax.ToString("dddd, MMMM d");
                    }

                    // Stays false, with DeliveryEstimate null, when the minimum is missing or not
                    // positive.
                    HasDeliveryEstimate = true;
                }
            }
        }
    }

}
