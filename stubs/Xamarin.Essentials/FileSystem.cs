// Stand-in for Xamarin.Essentials' FileSystem (the package's portable build throws off a device): the app's
// data and cache folders are kept under the user's profile, in a folder named after the app assembly.
using System;
using System.IO;

namespace Xamarin.Essentials
{
    public static class FileSystem
    {
        public static string AppDataDirectory => Folder("files");

        public static string CacheDirectory => Folder("cache");

        static string Folder(string name)
        {
            var path = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create),
                AppAssembly.Get()?.GetName().Name ?? "app", name);
            Directory.CreateDirectory(path);
            return path;
        }
    }
}
