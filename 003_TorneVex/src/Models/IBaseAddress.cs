/*
 * Read-write address contract whose Country property takes the Country enum rather than free text.
 */
namespace TorneVex.Models
{
    public interface IBaseAddress
    {
        string Address1 { get; set; }
        string Address2 { get; set; }
        string City { get; set; }
        Country Country { get; set; }
        string State { get; set; }
        string TelNumber { get; set; }
        string Zip { get; set; }
    }
}
