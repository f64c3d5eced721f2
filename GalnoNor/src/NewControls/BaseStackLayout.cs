/*
 * StackLayout subclass with only an empty constructor, adding no behavior.
 */
using Xamarin.Forms;

namespace GalnoNor.NewControls
{
    public class BaseStackLayout : StackLayout
    {
        public BaseStackLayout()
        {
        }
    }
}
