/*
 * Abstract base for shipment view models. It holds the API shipment fields plus a derived carrier
 * image path and address view model, and subclasses decide CanUnsubmit. The fields are plain
 * auto-properties that raise no change notification.
 */
using System;
using Xamarin.Forms;

namespace TorneVex.MobileApp.ViewModels
{
    using ElveRo;
    using TorneVex.Models.Api;

    public abstract class ShipmentViewModel : BaseViewModel
    {

        /// <summary>
        /// The actual carrier takes precedence over the booked one; for example, Carrier DHL with
        /// no ActualCarrier gives "dhl_xl.png".
        /// </summary>
        public string ImagePath => (ActualCarrier ?? Carrier).ToString().ToLower() + "_" + "xl.png";

        /// <summary>
        /// A new AddressViewModel is built on every read.
        /// </summary>
        public AddressViewModel AddressViewModel => new AddressViewModel(Address);


        #region Apigen
        public int Id { get; set; }
        public string TrackingNumber { get; set; }

        public string PIC { get; set; }

        public DateTime? PostmarkDate { get; set; }
        public DateTime? EstimatedDeliveryDate { get; set; }

        public Types.ShippingCarrierType? ActualCarrier { get; set; }
        public decimal? Postage { get; set; }
        public DateTime? Submitted { get; set; }
        public DateTime? Accepted { get; set; }
        public DateTime? Completed { get; set; }
        public ApiUserAddress Address { get; set; }
        public decimal? EstimatedCost { get; set; }
        public Types.ShippingCarrierType Carrier { get; set; }
        public string CarrierOption { get; set; }
        public Guid CarrierOptionId { get; set; }
        public bool SameDay { get; set; }
        public bool HasShippingLabels { get; set; }

        public abstract bool CanUnsubmit { get; }

        public ApiAlert Alert { get; set; }
        #endregion
    }
}
