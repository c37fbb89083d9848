/*
 * Pairs a mail item with a shipment to remove it from, and numbers the storage integrations from
 * 1.
 */
using System.ComponentModel.DataAnnotations;

namespace TorneVex.Models
{
    public interface IRemoveFromShipmentModel
    {
        System.Guid MailId { get; set; }
        int ShipmentId { get; set; }
    }

    public enum IntegrationType
    {
        Dropbox = 1,
        [Display(Name = "Google Drive")]
        GoogleDrive = 2,
        Evernote = 3,
        Box = 4,
        OneDrive = 5
    }
}
