// Written for the build: a class the part's files call that the first commit lacks, from its callers.
using System;
using System.Windows.Forms;

namespace TelmeTro
{
    /// <summary>The add-in's message boxes, owned by Utils.ParentWindow and titled with the app name.</summary>
    internal static class UIMessaging
    {
        public static DialogResult AskYesNo(string message)
        {
            return MessageBox.Show(Utils.ParentWindow, message, Utils.GetAppName(), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        }

        public static DialogResult ShowMsg(string message)
        {
            return ShowMsg(message, Utils.ParentWindow);
        }

        public static DialogResult ShowMsg(string message, IWin32Window owner)
        {
            return MessageBox.Show(owner, message, Utils.GetAppName(), MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public static DialogResult ShowMsg(string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show(Utils.ParentWindow, message, caption, buttons, icon);
        }

        public static DialogResult ShowErrorMsg(string message)
        {
            Logging.Log(message);
            return MessageBox.Show(Utils.ParentWindow, message, Utils.GetAppName(), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public static DialogResult ShowEx(Exception ex)
        {
            return ShowEx(ex, "");
        }

        /// <summary>Logs the exception and shows the message with the exception's text.</summary>
        public static DialogResult ShowEx(Exception ex, string message)
        {
            Logging.LogException(ex, message);
            return ShowErrorMsg(string.IsNullOrEmpty(message) ? ex.Message : message + "  " + ex.Message);
        }
    }
}
