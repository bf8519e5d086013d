// Stands in for the Windows credential prompt (credui CredUIPromptForCredentials) as 008's File Explorer calls it:
// a Windows Forms login dialog (caption and message from CREDUI_INFO, user name, password, OK / Cancel) whose
// answer is handed back as a credential cache for the target address. Compiled into 008.
using System;
using System.Drawing;
using System.Net;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Elnerex.WebDAVFileExplorer
{
    internal static class ShellLogin
    {
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct CREDUI_INFO
        {
            public int cbSize;
            public IntPtr hwndParent;
            public string pszMessageText;
            public string pszCaptionText;
            public IntPtr hbmBanner;
        }

        [Flags]
        public enum CREDUI_FLAGS
        {
            INCORRECT_PASSWORD = 0x1,
            DO_NOT_PERSIST = 0x2,
            REQUEST_ADMINISTRATOR = 0x4,
            EXCLUDE_CERTIFICATES = 0x8,
            REQUIRE_CERTIFICATE = 0x10,
            SHOW_SAVE_CHECK_BOX = 0x40,
            ALWAYS_SHOW_UI = 0x80,
            REQUIRE_SMARTCARD = 0x100,
            PASSWORD_ONLY_OK = 0x200,
            VALIDATE_USERNAME = 0x400,
            COMPLETE_USERNAME = 0x800,
            PERSIST = 0x1000,
            SERVER_CREDENTIAL = 0x4000,
            EXPECT_CONFIRMATION = 0x20000,
            GENERIC_CREDENTIALS = 0x40000,
            USERNAME_TARGET_CREDENTIALS = 0x80000,
            KEEP_USERNAME = 0x100000,
        }

        /// <summary>
        /// Asks for the user name and password for the target address. On OK the answer is returned in a new
        /// credential cache under the target address (scheme "Digest"), and user / password hold it; on Cancel null.
        /// </summary>
        internal static CredentialCache PromptForCredentials(ref CREDUI_INFO creditUI, string targetName, int netError,
            ref string user, ref string password, ref bool save, CREDUI_FLAGS flags)
        {
            using (var form = new Form())
            {
                form.Text = creditUI.pszCaptionText;
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.MinimizeBox = form.MaximizeBox = false;
                form.StartPosition = FormStartPosition.CenterScreen;
                form.ClientSize = new Size(360, 150);
                var userBox = new TextBox { Text = user, Location = new Point(110, 44), Size = new Size(238, 22) };
                var passwordBox = new TextBox { UseSystemPasswordChar = true, Location = new Point(110, 74), Size = new Size(238, 22) };
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(192, 114), Size = new Size(75, 25) };
                var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(273, 114), Size = new Size(75, 25) };
                var saveBox = new CheckBox { Text = "Remember my password", Checked = save, Location = new Point(12, 116), Size = new Size(170, 22),
                    Visible = (flags & CREDUI_FLAGS.DO_NOT_PERSIST) == 0 || (flags & CREDUI_FLAGS.SHOW_SAVE_CHECK_BOX) != 0 };
                form.Controls.Add(new Label { Text = creditUI.pszMessageText, Location = new Point(12, 12), Size = new Size(336, 22) });
                form.Controls.Add(new Label { Text = "User name:", Location = new Point(12, 47), Size = new Size(96, 20) });
                form.Controls.Add(userBox);
                form.Controls.Add(new Label { Text = "Password:", Location = new Point(12, 77), Size = new Size(96, 20) });
                form.Controls.Add(passwordBox);
                form.Controls.Add(saveBox);
                form.Controls.Add(ok);
                form.Controls.Add(cancel);
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                form.ActiveControl = userBox;

                IWin32Window owner = creditUI.hwndParent == IntPtr.Zero ? null : Control.FromHandle(creditUI.hwndParent);
                if (form.ShowDialog(owner) != DialogResult.OK)
                    return null;
                user = userBox.Text;
                password = passwordBox.Text;
                save = saveBox.Visible && saveBox.Checked;
                var cache = new CredentialCache();
                cache.Add(new Uri(targetName), "Digest", new NetworkCredential(user, password));
                return cache;
            }
        }
    }
}
