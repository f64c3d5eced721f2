using Xamarin.Forms;

namespace GalnoNor.Views.Controls.Labels
{
    /// <summary>
    /// Plain body text in the theme's text colour.
    /// </summary>
    public class ValvolioTextLabel : BaseDiavloNormalLabel
    {
        public ValvolioTextLabel()
        {
            this.SetDynamicResource(TextColorProperty, "TextColor");
        }
    }
}
