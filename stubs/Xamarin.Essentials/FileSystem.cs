// Stand-in for Xamarin.Essentials' FileSystem (the package's portable build throws off a device): the app's
// data folder is kept under the user's profile, in a folder named after the app assembly.
using System;
using System.IO;

namespace Xamarin.Essentials
{
    public static class FileSystem
    {
        public static string AppDataDirectory
        {
            get
            {
                var path = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create),
                    AppAssembly.Get()?.GetName().Name ?? "app", "files");
                Directory.CreateDirectory(path);
                return path;
            }
        }
    }
}
