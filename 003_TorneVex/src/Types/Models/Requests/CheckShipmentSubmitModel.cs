namespace TorneVex.Types.Models.Requests
{
    public class CheckShipmentSubmitModel : ICheckShipmentSubmitModel
    {
        /// <summary>
        /// Id Of the shipment submitted.
        /// </summary>
        public int ShipmentId { get; set; }
    }

    /// <summary>
    /// Id is the integer shipment id, exposed under the ownership model interface.
    /// </summary>
    public class UnsubmitShipmentModel : TorneVex.Models.IShipmentOwnershipModel
    {
        public int Id { get; set; }
    }
}
