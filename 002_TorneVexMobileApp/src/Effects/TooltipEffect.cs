/*
 * Attached properties that let any view in markup ask for a tooltip. Only HasTooltip has a change
 * handler. It adds or removes the private routing effect on the view. The platform effect behind
 * that effect is expected to read Text, BackgroundColor and Position from the same view. So the
 * other three properties only store values and change nothing on their own.
 */
using System.Linq;
using Xamarin.Forms;

namespace TorneVex.MobileApp.Effects
{
    /// <summary>
    /// Attached properties that give a view a tooltip. Setting HasTooltip adds the routing effect
    /// through which the platform draws the tooltip from Text, BackgroundColor and Position.
    /// </summary>
    public static class TooltipEffect
    {
        /// <summary>
        /// Defaults to false, so a view gets no effect until HasTooltip is set to true.
        /// </summary>
        public static readonly BindableProperty HasTooltipProperty =
            BindableProperty.CreateAttached("HasTooltip", typeof(bool), typeof(TooltipEffect), false, propertyChanged: OnHasTooltipChanged);
        public static readonly BindableProperty TextProperty =
            BindableProperty.CreateAttached("Text", typeof(string), typeof(TooltipEffect), string.Empty);
        public static readonly BindableProperty BackgroundColorProperty =
            BindableProperty.CreateAttached("BackgroundColor", typeof(Color), typeof(TooltipEffect), Color.Default);
        public static readonly BindableProperty PositionProperty =
            BindableProperty.CreateAttached("Position", typeof(TooltipPosition), typeof(TooltipEffect), TooltipPosition.Bottom);

        public static bool GetHasTooltip(BindableObject view) => (bool)view.GetValue(HasTooltipProperty);
        public static void SetHasTooltip(BindableObject view, bool value) => view.SetValue(HasTooltipProperty, value);
        public static string GetText(BindableObject view) => (string)view.GetValue(TextProperty);
        public static void SetText(BindableObject view, string value) => view.SetValue(TextProperty, value);
        public static Color GetBackgroundColor(BindableObject view) => (Color)view.GetValue(BackgroundColorProperty);
        public static void SetBackgroundColor(BindableObject view, Color value) => view.SetValue(BackgroundColorProperty, value);
        public static TooltipPosition GetPosition(BindableObject view) => (TooltipPosition)view.GetValue(PositionProperty);
        public static void SetPosition(BindableObject view, TooltipPosition value) => view.SetValue(PositionProperty, value);

        /// <summary>
        /// Adds the effect only when none is present and removes it only when one is, so setting
        /// true twice never stacks two effects.
        /// </summary>
        static void OnHasTooltipChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Bindables that are not a View have no Effects collection, so the value is stored but
            // nothing else happens.
            if (!(bindable is View view))
                return;

            var effect = view.Effects.FirstOrDefault(e => e is ControlTooltipEffect);
            if ((bool)newValue && effect == null)
                view.Effects.Add(new ControlTooltipEffect());
            else if (!(bool)newValue && effect != null)
                view.Effects.Remove(effect);
        }

        class ControlTooltipEffect : RoutingEffect
        {
            /// <summary>
            /// Xamarin.Forms resolves a routing effect by this id,
            /// "TorneVex.MobileApp.TooltipEffect", so the platform effect has to be exported under
            /// that resolution group and name.
            /// </summary>
            public ControlTooltipEffect() : base("TorneVex.MobileApp." + nameof(TooltipEffect))
            {
            }
        }
    }
}
