/*
 * Label subclass with an empty constructor and no added members.
 */
using Xamarin.Forms;

namespace GalnoNor.NewControls
{
    public class BaseLabel : Label
    {

        public BaseLabel()
        {}

    }
}
