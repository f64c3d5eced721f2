// Stand-in for Rg.Plugins.Popup: a popup page is shown and closed as a modal page.
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public PopupPage()
        {
            BackgroundColor = Color.FromRgba(0, 0, 0, 0.5);
        }
    }
}

namespace Rg.Plugins.Popup.Services
{
    static class PopupNavigation
    {
        public static Task PushAsync(INavigation navigation, PopupPage page, bool animate)
        {
            // Uses the given navigation's modal stack; the real plugin ignores it and keeps popups
            // in its own popup stack.
            return navigation.PushModalAsync(page, animate);
        }

        public static Task PopAsync(INavigation navigation, bool animate)
        {
            return navigation.PopModalAsync(animate);
        }
    }
}

namespace Rg.Plugins.Popup.Extensions
{
    public static class NavigationExtensions
    {
        public static Task PushPopupAsync(this INavigation sender, PopupPage page, bool animate = true)
        {
            return PopupNavigation.PushAsync(sender, page, animate);
        }

        public static Task PopPopupAsync(this INavigation sender, bool animate = true)
        {
            return PopupNavigation.PopAsync(sender, animate);
        }
    }
}
