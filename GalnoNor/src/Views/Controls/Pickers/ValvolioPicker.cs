/*
 * A Picker subclass that adds no members, so it behaves exactly as Picker.
 */
using Xamarin.Forms;

namespace GalnoNor.Views.Controls.Pickers
{
    public class ValvolioPicker : Picker
    {
    }
}
