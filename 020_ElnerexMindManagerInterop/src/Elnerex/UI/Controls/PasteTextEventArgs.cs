using System;

namespace Elnerex.UI.Controls
{
    /// <summary>
    /// Raised by <see cref="TextBox.BeforePasteText"/> with the text about to be pasted.
    /// </summary>
    public class PasteTextEventArgs : EventArgs
    {
        public PasteTextEventArgs(string text)
        {
            Text = text;
        }

        public string Text { get; }
    }
}
