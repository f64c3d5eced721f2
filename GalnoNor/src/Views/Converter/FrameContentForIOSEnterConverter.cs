/*
 * Passes a bound value through as text, appending a newline on every platform except Android;
 * converting back always yields null.
 */
using System;
using Xamarin.Forms;

namespace GalnoNor.Views.Converter
{
    public class FrameContentForIOSEnterConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string txt = value.ToString();
            try
            {
                // Only Android is left unchanged, so iOS and any other platform get the trailing
                // newline.
                txt = (Device.OS == TargetPlatform.Android)? txt : txt + System.Environment.NewLine;
            }
            catch
            {

            }
            return txt;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
