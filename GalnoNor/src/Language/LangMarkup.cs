using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalnoNor.Language
{
    /// <summary>
    /// {i18n:LangMarkup Name=X} gives the Res string X in the phone's language, or X itself when
    /// there is no such string.
    /// </summary>
    public class LangMarkup : IMarkupExtension
    {
        public string Name { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Name == null)
                return string.Empty;

            CultureInfo culture = null;
            try
            {
                ILocalize localize = DependencyService.Get<ILocalize>();
                if (localize != null)
                    culture = localize.CurrentCultureInfo();
            }
            catch
            {

            }

            return Res.ResourceManager.GetString(Name, culture) ?? Name;
        }
    }
}
