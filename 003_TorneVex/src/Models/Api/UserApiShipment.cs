/*
 * Shipment models: a generic base carries tracking, carrier, postage, address and status dates,
 * and two subclasses fix its item type to mail items or deposited checks. The where-constraint
 * lets Items hold only IApiUserShipmentItem implementations, which the empty marker interface
 * below supplies.
 */
using System;
using System.Collections.Generic;
using TorneVex.Types;

namespace TorneVex.Models.Api
{
	public class ApiUserMailShipment : ApiUserShipment<ApiUserShipmentMailItem>
	{
		public bool ConsolidatePackages { get; set; }
	}

	/// <summary>
	/// Check shipment: Items hold deposited checks, while MailItems lists mail items separately.
	/// </summary>
	public class ApiUserCheckShipment : ApiUserShipment<ApiUserDepositedCheck>
	{
		public System.Collections.Generic.IEnumerable<UserApiMailItem> MailItems { get; set; }
	}

	/// <summary>
	/// Dates, postage and costs are nullable and stay null until set; Carrier is not nullable, so
	/// it defaults to the enum's zero value, unlike ActualCarrier.
	/// </summary>
	public abstract class ApiUserShipment<T> : IApiUserShipment where T : IApiUserShipmentItem
	{
		public int Id { get; set; }
		public string TrackingNumber { get; set; }
		public string PIC { get; set; }
		public DateTime? PostmarkDate { get; set; }
		public DateTime? EstimatedDeliveryDate { get; set; }
		public ShippingCarrierType? ActualCarrier { get; set; }
		public decimal? Postage { get; set; }
		public DateTime? Submitted { get; set; }
		public DateTime? Accepted { get; set; }
		public DateTime? Completed { get; set; }
		public ApiUserAddress Address { get; set; }
		public decimal? EstimatedCost { get; set; }
		public List<T> Items { get; set; }
		public ShippingCarrierType Carrier { get; set; }
		public string CarrierOption { get; set; }
		public Guid CarrierOptionId { get; set; }
		public bool SameDay { get; set; }
		public bool HasShippingLabels { get; set; }
        public ApiAlert Alert { get; set; }
    }

    /// <summary>
    /// An entry of a shipment's Items: a mail item or a deposited check.
    /// </summary>
    public interface IApiUserShipmentItem
    {
    }

    public class ApiUserShipmentMailItem : IApiUserShipmentItem
    {
        public decimal? Value { get; set; }

        public string Description { get; set; }

        public Country? CountryOfManufacture { get; set; }

        public InternationalContentsType CustomsType { get; set; }

        public UserApiMailItem MailItem { get; set; }
    }

    /// <summary>
    /// Serves both as a shipment item and as an ICheckEditModel; it holds the deposit account both
    /// as a Guid and as an editor object.
    /// </summary>
    public class ApiUserDepositedCheck : IApiUserShipmentItem, ICheckEditModel
    {
        public Guid CheckImageID { get; set; }

        public int CheckNumber { get; set; }

        public decimal CheckValue { get; set; }

        public Guid UserDepositAccount { get; set; }

        public UserDepositAccountEditor Account { get; set; }

        public Guid SelectedBank { get; set; }
    } 
}
