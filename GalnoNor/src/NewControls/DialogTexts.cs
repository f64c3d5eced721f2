/*
 * Holds the six strings a dialog shows: its title, a question, cancel and send button captions, an
 * insert-last-state text and an activity-indicator text. Every constructor argument is optional
 * and defaults to an empty string, and all the properties stay settable afterwards.
 */
namespace GalnoNor.NewControls
{
    public class DialogTexts
    {
        /// <summary>
        /// The parameters share their names with the properties, so the body must use "this." to
        /// assign the properties; without it, each parameter would be assigned to itself and the
        /// properties would stay null.
        /// </summary>
        public DialogTexts (string DialogTitleText = "", string DialogQuestionText = "", string DialogCancelButtonText = "", string DialogSendButtonText = "",
                            string DialogInsertLastStateText = "", string ActivityIndicatorText = "")
        {
            this.DialogTitleText = DialogTitleText;
            this.DialogQuestionText = DialogQuestionText;
            this.DialogCancelButtonText = DialogCancelButtonText;
            this.DialogSendButtonText = DialogSendButtonText;
            this.DialogInsertLastStateText = DialogInsertLastStateText;
            this.ActivityIndicatorText = ActivityIndicatorText;
        }
        public string DialogTitleText { get; set; }
        public string DialogQuestionText { get; set; }
        public string DialogCancelButtonText { get; set; }
        public string DialogSendButtonText { get; set; }
        public string DialogInsertLastStateText { get; set; }
        public string ActivityIndicatorText { get; set; }
    }
}
