/*
 * Carries the bytes of a scanned PDF with its task id and an integer RescanCreditCards value.
 */
namespace TorneVex.Types.Models.Requests
{
    public class DocumentScanUpload
    {
        public byte[] PdfData { get; set; }
        public int TaskId { get; set; }
        public int RescanCreditCards { get; set; }
    }
}
