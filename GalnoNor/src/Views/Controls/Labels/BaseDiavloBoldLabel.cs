/*
 * Gives labels the bold Diavlo font on top of BaseLabel's default size, choosing the font name by
 * platform: iOS, Android or Windows Phone.
 */
using Xamarin.Forms;

namespace GalnoNor.Views.Controls.Labels
{
    public class BaseDiavloBoldLabel : BaseLabel
    {
        public BaseDiavloBoldLabel()
        {
            FontFamily = Device.OnPlatform<string>("DiavloBold-Regular", // iOS
                                                   "Diavlo_BOLD_II_37.ttf#Diavlo_BOLD_II_37", // Android
                                                   "Diavlo_BOLD_II_37"); // Windows Phone
        }
    }
}
