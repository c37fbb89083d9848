// Stand-in for Xamarin.Essentials' VersionTracking (the package's portable build throws off a device):
// the installed version is the app assembly's version.
namespace Xamarin.Essentials
{
    public static class VersionTracking
    {
        public static string CurrentVersion => AppAssembly.Get()?.GetName().Version?.ToString();
    }
}
