using System.Globalization;
using GalnoNor.Language;

[assembly: Xamarin.Forms.Dependency(typeof(GalnoNor.Droid.View.Localize))]
namespace GalnoNor.Droid.View
{
    /// <summary>
    /// The phone's language for the shared texts.
    /// </summary>
    public class Localize : ILocalize
    {
        public CultureInfo CurrentCultureInfo()
        {
            return CultureInfo.CurrentUICulture;
        }
    }
}
