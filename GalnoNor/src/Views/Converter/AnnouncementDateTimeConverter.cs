/*
 * Formats a bound value as a date string for display. Values that System.Convert.ToDateTime cannot
 * turn into a DateTime fall back to the current local time, and converting back always yields
 * null.
 */
using System;
using Xamarin.Forms;

namespace GalnoNor.Views.Converter
{
    public class AnnouncementDateTimeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            DateTime dateTime = DateTime.Now;
            try
            {
                dateTime = System.Convert.ToDateTime(value);
            }
            catch
            {

            }
            return dateTime.ToString("dd MMMM, dddd, HH.mm");
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
