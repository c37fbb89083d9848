/*
 * Adds a settable Consolidate flag to the shipment ownership contract it extends.
 */
namespace TorneVex.Models
{
    public interface IConsolidateShipmentModel : IShipmentOwnershipModel
    {
        bool Consolidate { get; set; }
    }
}
