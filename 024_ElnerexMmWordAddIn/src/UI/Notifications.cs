using System.Windows.Forms;

namespace Elnerex.MmWordAddIn.UI
{
    /// <summary>
    /// Message box helpers. When title is null, it falls back to the add-in's display name.
    /// </summary>
    internal static class Notifications
    {
        public static DialogResult QuestionBox(string message, string title = null, IWin32Window parentWindow = null)
        {
            return MessageBox.Show(parentWindow, message, title ?? Properties.Resources.DisplayName, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        }
    }
}
