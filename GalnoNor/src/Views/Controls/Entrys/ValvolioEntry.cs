/*
 * An Entry subclass that adds no members, so it behaves exactly as Entry.
 */
using Xamarin.Forms;

namespace GalnoNor.Views.Controls.Entrys
{
    public class ValvolioEntry : Entry
    {
    }
}
