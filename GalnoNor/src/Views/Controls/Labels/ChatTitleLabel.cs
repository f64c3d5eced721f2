/*
 * Shows a bold title whose first character takes the FirstLetterColor resource and the rest
 * PageActionBarTextColor. Whether NewText is set in code or by a binding, the setter ends up
 * storing the string in Text and NewText and rebuilding FormattedText from Text. The string
 * constructor builds the spans once without filling Text or NewText.
 */
using Xamarin.Forms;

namespace GalnoNor.Views.Controls.Labels
{
    public class ChatTitleLabel : BaseDiavloBoldLabel
    {
        /// <summary>
        /// Until NewText is set, the getter returns "Default value", which never reaches Text or
        /// the spans because no change callback runs for a default.
        /// </summary>
        public static readonly BindableProperty NewTextProperty =
        BindableProperty.Create("NewText", typeof(string), typeof(Label), "Default value", BindingMode.OneWay,
            propertyChanged: (bindable, oldValue, newValue) =>
            {
                // The setter has already taken the text when it is the one setting the value.
                if (((ChatTitleLabel)bindable).Text != (string)newValue || newValue == null)
                    ((ChatTitleLabel)bindable).NewText = (string)newValue;
            });

        public ChatTitleLabel()
        {
            // Base constructors run first, so this 16 replaces the default size BaseLabel set.
            FontSize = 16;
        }

        /// <summary>
        /// Does not chain to the parameterless constructor, so the font size stays BaseLabel's
        /// default, not 16.
        /// </summary>
        public ChatTitleLabel(string Text)
        {
            FormattedText = getFirstLetterTextColorfulForFormattedString(Text);
        }

        /// <summary>
        /// Trims, then splits only past two characters: "Alex" gives a colored "A" and "lex"; "Al"
        /// stays one plain span and null one empty span. Exceptions, such as a resource that isn't
        /// a Color, are swallowed, returning the spans added so far.
        /// </summary>
        private FormattedString getFirstLetterTextColorfulForFormattedString(string Text)
        {
            FormattedString formattedString = new FormattedString();
            try
            {
                if (Text == null)
                {
                    formattedString.Spans.Add(new Span() { Text = "" });
                }
                else if (Text != null)
                {
                    Text = Text.Trim();
                    if (Text.Length > 2)
                    {
                        formattedString.Spans.Add(new Span() { Text = Text.Substring(0, 1), ForegroundColor = (Color)Application.Current.Resources["FirstLetterColor"] });
                        formattedString.Spans.Add(new Span() { Text = Text.Substring(1), ForegroundColor = (Color)Application.Current.Resources["PageActionBarTextColor"] });
                    }
                    else
                    {
                        formattedString.Spans.Add(new Span() { Text = Text });
                    }
                }
            }
            catch { }
            return formattedString;
        }

        private void setFirstLetterTextColorfulLabel(ref Label label, string Text)
        {
            label.FormattedText = getFirstLetterTextColorfulForFormattedString(Text);
        }
        public string NewText
        {
            get => (string)GetValue(NewTextProperty);
            // Text is set first because the spans are built from Text, and FormattedText then
            // takes over the display. A binding sets NewTextProperty directly, and its change
            // callback then runs this setter.
            set
            {
                SetValue(TextProperty, value);
                SetValue(NewTextProperty, value);
                FormattedText = getFirstLetterTextColorfulForFormattedString(Text);
            }
        }
    }
}
