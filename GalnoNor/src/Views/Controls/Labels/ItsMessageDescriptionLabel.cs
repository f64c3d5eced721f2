using Xamarin.Forms;

namespace GalnoNor.Views.Controls.Labels
{
    /// <summary>
    /// Small line under a message the user received (send time).
    /// </summary>
    public class ItsMessageDescriptionLabel : BaseDiavloNormalLabel
    {
        public ItsMessageDescriptionLabel()
        {
            this.SetDynamicResource(TextColorProperty, "ItsMessageSendDateTimeTextColor");
            this.FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label));
        }
    }
}
