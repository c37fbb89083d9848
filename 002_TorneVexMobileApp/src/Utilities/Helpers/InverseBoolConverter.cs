using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorneVex.MobileApp.Utilities.Helpers
{
    /// <summary>
    /// Turns true into false and back; the pages use it inline as {Helpers:InverseBoolConverter}.
    /// </summary>
    public class InverseBoolConverter : IValueConverter, IMarkupExtension
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !(value is bool b && b);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => !(value is bool b && b);

        public object ProvideValue(IServiceProvider serviceProvider) => this;
    }
}
