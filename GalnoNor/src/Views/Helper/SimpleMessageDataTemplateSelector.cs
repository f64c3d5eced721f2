/*
 * Picks a chat-bubble template for each Simple_Message depending on whether the signed-in user
 * wrote it. The user's member id and level are read from App.vt.getUser() once, in the
 * constructor, so a selector keeps those values for its lifetime; a missing level counts as
 * Member. Owners and members use different tests for authorship. Any other level gets a null
 * template, as does an item that is not a Simple_Message.
 */
namespace GalnoNor.Views.Helper
{
    using System;
    using Xamarin.Forms;

    public class SimpleMessageDataTemplateSelector : DataTemplateSelector
    {
        readonly Int32 memberId;
        readonly Int32 memberLevel;

        readonly DataTemplate MyMessageDataTemplate;
        readonly DataTemplate MyMessageWithGroupDataTemplate;
        readonly DataTemplate ItsMessageDataTemplate;

        public SimpleMessageDataTemplateSelector()
        {
            this.memberId = App.vt.getUser().MemberId;
            this.memberLevel = App.vt.getUser().Level == null ? (int)Helpers.MemberLevel.Member : (int)App.vt.getUser().Level;
            this.MyMessageDataTemplate = NewControls.DataTemplates.MyMessageDataTemplate();
            this.MyMessageWithGroupDataTemplate = NewControls.DataTemplates.MyMessageWithGroupDataTemplate();
            this.ItsMessageDataTemplate = NewControls.DataTemplates.ItsMessageDataTemplate();
        }

        protected override DataTemplate OnSelectTemplate(Object item, BindableObject container)
        {
            if (!(item is Core.Simple_Message message))
            {
                return null;
            }

            DataTemplate selectedDataTemplate = null;

            // For the owner, From 0 marks their own message, and a non-zero _Group selects the
            // template variant that shows the group.
            if (this.memberLevel == (int)Helpers.MemberLevel.Owner)
            {
                if (message.From == 0)
                {
                    if (message._Group == 0)
                    {
                        selectedDataTemplate = this.MyMessageDataTemplate;
                    }
                    else
                    {
                        selectedDataTemplate = this.MyMessageWithGroupDataTemplate;
                    }
                }
                else
                { 
                    selectedDataTemplate = this.ItsMessageDataTemplate;
                }
            }
            
            // For a member, authorship is matched by id: if member 42 is signed in, a message
            // whose From is 42 uses the own-message template, which has no group variant.
            if (this.memberLevel == (int)Helpers.MemberLevel.Member)
            {
                if (message.From == this.memberId)
                {
                    selectedDataTemplate = this.MyMessageDataTemplate;
                }
                else
                {
                    selectedDataTemplate = this.ItsMessageDataTemplate;
                }
            }
            return selectedDataTemplate;
        }
    }
}
