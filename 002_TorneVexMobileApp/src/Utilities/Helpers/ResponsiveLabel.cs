using Xamarin.Forms;

namespace TorneVex.MobileApp.Utilities.Helpers
{
    /// <summary>
    /// A Label whose font size follows a named size, so it scales with the device's text settings.
    /// </summary>
    public class ResponsiveLabel : Label
    {
        public static readonly BindableProperty NamedFontSizeProperty =
            BindableProperty.Create(nameof(NamedFontSize), typeof(NamedSize), typeof(ResponsiveLabel), NamedSize.Default,
                propertyChanged: (bindable, oldValue, newValue) =>
                {
                    var label = (ResponsiveLabel)bindable;
                    label.FontSize = Device.GetNamedSize((NamedSize)newValue, label);
                });

        public NamedSize NamedFontSize
        {
            get => (NamedSize)GetValue(NamedFontSizeProperty);
            set => SetValue(NamedFontSizeProperty, value);
        }
    }
}
