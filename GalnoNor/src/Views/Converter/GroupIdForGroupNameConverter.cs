/*
 * Turns a bound group id into a label made of the group's name from App.vt.getAllGroup(), followed
 * by the localized word in Language.Res.Group.
 */
using GalnoNor.Core;
using System;
using System.Linq;
using Xamarin.Forms;

namespace GalnoNor.Views.Converter
{
    public class GroupIdForGroupNameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string txt = string.Empty;
            try
            {
                var groupId = System.Convert.ToInt32(value.ToString());
                // Ids of zero or below and non-numeric values give an empty string. So does an id
                // with no matching group, because reading group.Name then throws and the exception
                // is caught.
                if (groupId > 0)
                {
                    var group = App.vt.getAllGroup().FirstOrDefault(c => (c._Id == groupId));
                    txt = $"{group.Name ?? ""} {Language.Res.Group}";
                }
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
