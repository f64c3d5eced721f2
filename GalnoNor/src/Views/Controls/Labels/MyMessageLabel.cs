using Xamarin.Forms;

namespace GalnoNor.Views.Controls.Labels
{
    /// <summary>
    /// Text of a message the user sent.
    /// </summary>
    public class MyMessageLabel : BaseDiavloNormalLabel
    {
        public MyMessageLabel()
        {
            this.SetDynamicResource(TextColorProperty, "MyMessageTextColor");
        }
    }
}
