using System;
using Xamarin.Forms;

namespace GalnoNor.NewControls
{
    /// <summary>
    /// Negates a bool in both directions, e.g. to show a form while the page is not busy.
    /// </summary>
    public class ConverterBoolReverse : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return !(bool)value;
        }
    }
}
