/*
 * A Switch subclass that adds no members, so it behaves exactly as Switch.
 */
using Xamarin.Forms;

namespace GalnoNor.Views.Controls.Switchs
{
    public class ValvolioSwitch : Switch
    {
    }
}
