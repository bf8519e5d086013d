using System.Windows.Forms;

namespace Elnerex.MmExcel.UI
{
    /// <summary>
    /// Message box helpers. When title is null, it falls back to the Excel display name.
    /// </summary>
    internal static class Notifications
    {
        /// <summary>
        /// Display a Question message.
        /// </summary>
        /// <param name="message">A Message to be displayed in the body of the message box.</param>
        /// <param name="title">A title of the message box. Default value: the Excel display name</param>
        /// <param name="parentWindow">The window that will own the the modal dialog box.</param>
        public static DialogResult QuestionBox(string message, string title = null, IWin32Window parentWindow = null)
        {
            // Zero means no special MessageBoxOptions flags are applied.
            MessageBoxOptions options = 0;
            return System.Windows.Forms.MessageBox.Show(parentWindow, message, title ?? Properties.Resources.ExcelDisplayName, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, options);
        }

        /// <summary>
        /// Display an Information message.
        /// </summary>
        /// <param name="message">A Message to be displayed in the body of the message box.</param>
        /// <param name="title">A title of the message box. Default value: the Excel display name</param>
        /// <param name="parentWindow">The window that will own the the modal dialog box.</param>
        public static DialogResult InformationBox(string message, string title = null, IWin32Window parentWindow = null)
        {
            MessageBoxOptions options = 0;
            // Shows OK and Cancel buttons, so callers can read the returned result as a choice.
            return System.Windows.Forms.MessageBox.Show(parentWindow, message, title ?? Properties.Resources.ExcelDisplayName, MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, options);
        }

        public static void ErrorBox(string message, string title = null, IWin32Window parentWindow = null)
        {
            MessageBoxOptions options = 0;

            System.Windows.Forms.MessageBox.Show(parentWindow, message, title ?? Properties.Resources.ExcelDisplayName, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, options);
        }

        /// <summary>
        /// Shows only the exception message, with no owner window and no stack trace.
        /// </summary>
        public static void ExceptionBox(System.Exception se, string title = null)
        {
            MessageBoxOptions options = 0;

            System.Windows.Forms.MessageBox.Show(null, se.Message, title ?? Properties.Resources.ExcelDisplayName, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, options);
        }
    }
}
