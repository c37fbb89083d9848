// Stand-in for Xamarin.Essentials' DeviceDisplay (the package's portable build throws off a device): the
// phone stand-in's screen, a portrait 1080 x 1920 pixel display at density 3 (360 x 640 units).
namespace Xamarin.Essentials
{
    public readonly struct DisplayInfo
    {
        public DisplayInfo(double width, double height, double density)
        {
            Width = width;
            Height = height;
            Density = density;
        }

        public double Width { get; }
        public double Height { get; }
        public double Density { get; }
    }

    public static class DeviceDisplay
    {
        public static DisplayInfo MainDisplayInfo { get; } = new DisplayInfo(1080, 1920, 3);
    }
}
