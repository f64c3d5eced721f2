using System.Globalization;

namespace GalnoNor.Language
{
    /// <summary>
    /// Gives the phone's language; each platform head registers an implementation in
    /// DependencyService.
    /// </summary>
    public interface ILocalize
    {
        CultureInfo CurrentCultureInfo();
    }
}
