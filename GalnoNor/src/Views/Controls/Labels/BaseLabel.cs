/*
 * Root of the app's labels, starting each at the platform's default named font size.
 */
using Xamarin.Forms;

namespace GalnoNor.Views.Controls.Labels
{
    public class BaseLabel : Label
    {
        public BaseLabel()
        {
            FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label));
        }
    }
}
