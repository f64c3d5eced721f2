/*
 * Gives every Simple_Message on the group page the same own-message template, built once in the
 * constructor, and returns null for any other item type.
 */
namespace GalnoNor.Views.Helper
{
    using System;
    using Xamarin.Forms;

    public class SimpleMessageDataTemplateSelectorForGroupPage : DataTemplateSelector
    {
        readonly DataTemplate MyMessageDataTemplateForGroupPage;

        public SimpleMessageDataTemplateSelectorForGroupPage()
        {
            this.MyMessageDataTemplateForGroupPage = NewControls.DataTemplates.MyMessageDataTemplateForGroupPage();
        }

        protected override DataTemplate OnSelectTemplate(Object item, BindableObject container)
        {
            if (!(item is Core.Simple_Message))
            {
                return null;
            }

            return this.MyMessageDataTemplateForGroupPage;
        }
    }
}
