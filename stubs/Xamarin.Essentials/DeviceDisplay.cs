// Stand-in for Xamarin.Essentials' DeviceDisplay (the package's portable build throws off a device): the
// phone stand-in's screen, a portrait display 1920 pixels high.
namespace Xamarin.Essentials
{
    public readonly struct DisplayInfo
    {
        public DisplayInfo(double height)
        {
            Height = height;
        }

        // In physical pixels.
        public double Height { get; }
    }

    public static class DeviceDisplay
    {
        public static DisplayInfo MainDisplayInfo { get; } = new DisplayInfo(1920);
    }
}
