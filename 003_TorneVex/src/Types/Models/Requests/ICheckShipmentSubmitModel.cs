/*
 * Carries only the int id of the check shipment to submit.
 */
#region Using Directives

#endregion

namespace TorneVex.Types.Models.Requests
{
    public interface ICheckShipmentSubmitModel
    {
        int ShipmentId { get; set; }
    }
}
