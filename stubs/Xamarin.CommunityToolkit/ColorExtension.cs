// Stand-in for Xamarin.CommunityToolkit's ColorExtension (the package is not served by any registry here).
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.Extensions
{
    public static class ColorExtension
    {
        public static Color WithAlpha(this Color baseColor, double newAlpha) =>
            new Color(baseColor.R, baseColor.G, baseColor.B, newAlpha);
    }
}
