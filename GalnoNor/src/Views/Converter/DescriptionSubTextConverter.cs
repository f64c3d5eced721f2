/*
 * Shortens a bound text to a preview of at most 255 characters plus an ellipsis, and on iOS
 * appends a newline to the result.
 */
using System;
using Xamarin.Forms;

namespace GalnoNor.Views.Converter
{
    public class DescriptionSubTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string txt = value.ToString();
            try
            {
                // A 300-character text becomes its first 255 characters followed by "...", 258 in
                // total; texts of 255 characters or fewer stay unchanged.
                txt = (txt.Length > 255) ? txt.Substring(0, 255) + "..." : txt;                
            }
            catch
            {

            }
            if (Device.OS == TargetPlatform.iOS)
            {
                txt += System.Environment.NewLine;
            }
            return txt;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
