using System;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace TorneVex.MobileApp.Services
{
    /// <summary>
    /// Saves downloaded images and PDFs on the device, in a folder of the app's data directory.
    /// </summary>
    public class FileService : IFileService
    {
        public async Task SavePicture(string name, byte[] data, string mimeType, string location = "temp")
        {
            var folder = Path.Combine(FileSystem.AppDataDirectory, location);
            Directory.CreateDirectory(folder);
            var path = Path.Combine(folder, name);
            using (var file = File.Create(path))
            {
                await file.WriteAsync(data, 0, data.Length);
            }
            // A saved PDF is shown at once in the device's viewer.
            if (mimeType == ".pdf")
                await Launcher.OpenAsync(new OpenFileRequest(name, new ReadOnlyFile(path)));
        }

        /// <summary>
        /// This device has no image codec to re-encode with: JPEG and the other formats its pickers
        /// give are returned as they are, and HEIC, which it cannot decode, is refused.
        /// </summary>
        public Task<byte[]> ConvertHeicToJpg(byte[] heicData)
        {
            if (IsHeic(heicData))
                throw new NotSupportedException("HEIC images cannot be converted on this device.");
            return Task.FromResult(heicData);
        }

        /// <summary>
        /// HEIC files open with an ISO "ftyp" box whose brand is heic, heix or mif1.
        /// </summary>
        static bool IsHeic(byte[] data)
        {
            if (data == null || data.Length < 12 || System.Text.Encoding.ASCII.GetString(data, 4, 4) != "ftyp")
                return false;
            var brand = System.Text.Encoding.ASCII.GetString(data, 8, 4);
            return brand == "heic" || brand == "heix" || brand == "mif1";
        }
    }
}
