/*
 * Gives labels the book-weight Diavlo font on top of BaseLabel's default size, with a separate
 * font name for iOS, Android and Windows Phone.
 */
using Xamarin.Forms;

namespace GalnoNor.Views.Controls.Labels
{
    public class BaseDiavloNormalLabel : BaseLabel
    {
        public BaseDiavloNormalLabel()
        {
            FontFamily = Device.OnPlatform<string>("DiavloBook-Regular", // iOS
                                                   "Diavlo_BOOK_II_37.ttf#Diavlo_BOOK_II_37", // Android
                                                   "Diavlo_BOOK_II_37");
        }
    }
}
