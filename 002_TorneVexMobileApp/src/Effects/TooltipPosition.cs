/*
 * Names the four sides, top, bottom, left and right, used to place a tooltip.
 */
using Xamarin.Forms;
using Xamarin.Forms.Shapes;
using View = Xamarin.Forms.View;

namespace TorneVex.MobileApp.Effects
{
    public enum TooltipPosition { Top, Bottom, Left, Right }
}
