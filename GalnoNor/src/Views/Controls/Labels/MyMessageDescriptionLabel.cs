using Xamarin.Forms;

namespace GalnoNor.Views.Controls.Labels
{
    /// <summary>
    /// Small line under a message the user sent (send time or group).
    /// </summary>
    public class MyMessageDescriptionLabel : BaseDiavloNormalLabel
    {
        public MyMessageDescriptionLabel()
        {
            this.SetDynamicResource(TextColorProperty, "MyMessageSendDateTimeTextColor");
            this.FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label));
        }
    }
}
