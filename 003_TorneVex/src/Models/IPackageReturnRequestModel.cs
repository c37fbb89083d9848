/*
 * Return request that adds read-only label bytes and a flag telling whether those bytes are an
 * image file.
 */
namespace TorneVex.Models
{
    public interface IPackageReturnRequestModel : IMailRequestModel
    {
        byte[] LabelData { get; }
        bool IsImageFile { get; }
    }
}
