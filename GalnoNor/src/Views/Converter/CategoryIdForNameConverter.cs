/*
 * Maps a bound category id to the matching category's name from App.vt.getAllCategory(). It yields
 * an empty string when the value is not an integer, no category matches, or the lookup throws.
 */
using GalnoNor.Core;
using System;
using System.Linq;
using Xamarin.Forms;

namespace GalnoNor.Views.Converter
{
    public class CategoryIdForNameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string txt = string.Empty;
            try
            {
                int categoryId = System.Convert.ToInt32(value);
                // If several categories share the id, the first match wins.
                var category = App.vt.getAllCategory().FirstOrDefault(c => (c._Id == categoryId));
                if (category != null)
                    txt = category.Name;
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
