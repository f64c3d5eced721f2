/*
 * Converts a bound group id into a visibility flag. It is true only when the value parses as an
 * integer greater than zero, and false for zero, negatives, or anything that fails to parse.
 */
using GalnoNor.Core;
using System;
using Xamarin.Forms;

namespace GalnoNor.Views.Converter
{
    public class GroupIdForIsVisibleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool isVisible = false;
            try
            {
                // Parsing goes through ToString, so both the string "5" and the number 5 give
                // true.
                var groupId = System.Convert.ToInt32(value.ToString());
                if (groupId > 0)
                {
                    isVisible = true;
                }
            }
            catch
            {

            }
            return isVisible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
