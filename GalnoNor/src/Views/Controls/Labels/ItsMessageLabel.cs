using Xamarin.Forms;

namespace GalnoNor.Views.Controls.Labels
{
    /// <summary>
    /// Text of a message the user received.
    /// </summary>
    public class ItsMessageLabel : BaseDiavloNormalLabel
    {
        public ItsMessageLabel()
        {
            this.SetDynamicResource(TextColorProperty, "ItsMessageTextColor");
        }
    }
}
