/*
 * Hooks TextChanged while attached, so every edit of the Entry, whether typed or set in code,
 * passes the length check.
 */
using System;
using Xamarin.Forms;

namespace GalnoNor.NewControls.Behaviors
{
    /// <summary>
    /// Cuts the Entry's text back to MaxLength characters whenever it grows longer.
    /// </summary>
    public class EntryLengthValidatorBehavior : Behavior<Entry>
    {
        public int MaxLength { get; set; }

        protected override void OnAttachedTo(Entry entry)
        {
            entry.TextChanged += Entry_TextChanged;
            base.OnAttachedTo(entry);
        }

        protected override void OnDetachingFrom(Entry entry)
        {
            entry.TextChanged -= Entry_TextChanged;
            base.OnDetachingFrom(entry);
        }

        void Entry_TextChanged(object sender, TextChangedEventArgs e)
        {
            Entry entry = (Entry)sender;
            // With MaxLength 3, "abcd" becomes "abc", which raises TextChanged once more and then
            // passes. If MaxLength is left at 0, any text is cleared.
            if (entry.Text != null && entry.Text.Length > MaxLength)
                entry.Text = entry.Text.Substring(0, MaxLength);
        }
    }
}
