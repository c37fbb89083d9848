/*
 * Declares asynchronous operations that save named picture bytes with a MIME type and convert HEIC
 * image bytes to JPEG.
 */
using System.Threading.Tasks;

namespace TorneVex.MobileApp.Services
{
    public interface IFileService
    {
        Task SavePicture(string name, byte[] data, string mimeType, string location = "temp");

        Task<byte[]> ConvertHeicToJpg(byte[] heicData);
    }
}
