// Stand-in for Xamarin.Essentials' DeviceDisplay (the package's portable build throws off a device): the
// phone stand-in's screen, a portrait display of 1080 x 1920 pixels.
namespace Xamarin.Essentials
{
    public readonly struct DisplayInfo
    {
        public DisplayInfo(double width, double height)
        {
            Width = width;
            Height = height;
        }

        // In physical pixels.
        public double Width { get; }
        public double Height { get; }
    }

    public static class DeviceDisplay
    {
        public static DisplayInfo MainDisplayInfo { get; } = new DisplayInfo(1080, 1920);
    }
}
