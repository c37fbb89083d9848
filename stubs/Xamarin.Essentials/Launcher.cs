// Stand-in for Xamarin.Essentials' Launcher (the package's portable build throws off a device): the phone
// stand-in has no other apps, so the file that would open is printed on the console.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public class OpenFileRequest
    {
        public OpenFileRequest(string title, ReadOnlyFile file)
        {
            Title = title;
            File = file;
        }

        public string Title { get; }
        public ReadOnlyFile File { get; }
    }

    public static class Launcher
    {
        public static Task OpenAsync(OpenFileRequest request)
        {
            if (request?.File == null)
                throw new ArgumentNullException(nameof(request));
            Console.WriteLine($"[Launcher] {request.File.FullPath}");
            return Task.CompletedTask;
        }
    }
}
