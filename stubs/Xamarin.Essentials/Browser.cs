// Stand-in for Xamarin.Essentials' Browser (the package's portable build throws off a device): the phone
// stand-in has no browser, so the address that would open is printed on the console.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum BrowserLaunchMode
    {
        SystemPreferred,
        External
    }

    public static class Browser
    {
        public static Task OpenAsync(string uri) => OpenAsync(new Uri(uri), BrowserLaunchMode.SystemPreferred);

        public static Task OpenAsync(Uri uri, BrowserLaunchMode launchMode)
        {
            if (uri == null)
                throw new ArgumentNullException(nameof(uri));
            Console.WriteLine($"[Browser] {uri.AbsoluteUri}");
            return Task.CompletedTask;
        }
    }
}
