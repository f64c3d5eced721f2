using System;
using Xamarin.Forms;

namespace GalnoNor.NewControls.Behaviors
{
    /// <summary>
    /// Gives an Editor a placeholder: the grey PlaceHolderText is cleared when the editor gets the
    /// focus, and put back when it loses the focus empty.
    /// </summary>
    public class EditorPlaceHolderBehavior : Behavior<Editor>
    {
        public string PlaceHolderText { get; set; }

        protected override void OnAttachedTo(Editor editor)
        {
            editor.Focused += Editor_Focused;
            editor.Unfocused += Editor_Unfocused;
            base.OnAttachedTo(editor);
        }

        protected override void OnDetachingFrom(Editor editor)
        {
            editor.Focused -= Editor_Focused;
            editor.Unfocused -= Editor_Unfocused;
            base.OnDetachingFrom(editor);
        }

        void Editor_Focused(object sender, FocusEventArgs e)
        {
            Editor editor = (Editor)sender;
            if (editor.Text == PlaceHolderText)
            {
                editor.Text = string.Empty;
                editor.TextColor = Color.Black;
            }
        }

        void Editor_Unfocused(object sender, FocusEventArgs e)
        {
            Editor editor = (Editor)sender;
            if (string.IsNullOrWhiteSpace(editor.Text))
            {
                editor.Text = PlaceHolderText;
                editor.TextColor = Color.FromHex("#CCCCCC");
            }
        }
    }
}
