// Stands in for the Windows shell's folder dialog (shell32 SHBrowseForFolder with an edit box, its callback
// messages BFFM_INITIALIZED / BFFM_SELCHANGED / BFFM_VALIDATEFAILED and BFFM_SETOKTEXT / BFFM_ENABLEOK) as 008's
// File Explorer calls it: a Windows Forms dialog with the folder tree (the home folder and the file system root)
// and a Folder box where a path or web folder address can be typed. Compiled into 008 (namespace ...ShellLibrary).
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Elnerex.WebDAVFileExplorer.ShellLibrary
{
    public class ShellBrowseForFolderDialog
    {
        public enum RootTypeOptions
        {
            BySpecialFolder,
            ByPath,
        }

        public class InitializedEventArgs : EventArgs
        {
            public IntPtr hwnd;
        }

        public class SelChangedEventArgs : EventArgs
        {
            public IntPtr hwnd;
            public IntPtr pidl;
        }

        public class ValidateFailedEventArgs : EventArgs
        {
            public IntPtr hwnd;
            public string invalidSel;
        }

        public delegate void InitializedHandler(ShellBrowseForFolderDialog sender, InitializedEventArgs args);
        public delegate void SelChangedHandler(ShellBrowseForFolderDialog sender, SelChangedEventArgs args);
        /// <summary>Returns nonzero to keep the dialog open, zero to close it.</summary>
        public delegate int ValidateFailedHandler(ShellBrowseForFolderDialog sender, ValidateFailedEventArgs args);

        public event InitializedHandler OnInitialized;
        public event SelChangedHandler OnSelChanged;
        public event ValidateFailedHandler OnValidateFailed;

        public IntPtr hwndOwner;
        public string Title = "";
        public RootTypeOptions RootType = RootTypeOptions.BySpecialFolder;
        /// <summary>The root folder when RootType is ByPath.</summary>
        public string RootPath = "";

        /// <summary>The chosen folder's full name (path or web address); empty when the dialog was cancelled.</summary>
        public string FullName { get; private set; } = "";

        private BrowseForm m_form;

        public void SetOkText(IntPtr hwnd, string text)
        {
            if (m_form != null && m_form.Handle == hwnd)
                m_form.OkButton.Text = text;
        }

        public void EnableOk(IntPtr hwnd, bool enable)
        {
            if (m_form != null && m_form.Handle == hwnd)
                m_form.OkButton.Enabled = enable;
        }

        public DialogResult ShowDialog()
        {
            FullName = "";
            using (m_form = new BrowseForm(this))
            {
                IWin32Window owner = hwndOwner == IntPtr.Zero ? null : Control.FromHandle(hwndOwner);
                DialogResult result = m_form.ShowDialog(owner);
                if (result == DialogResult.OK)
                    FullName = m_form.Chosen;
                m_form = null;
                return result;
            }
        }

        private void RaiseSelChanged(string path)
        {
            if (OnSelChanged == null)
                return;
            IntPtr pidl = ShellFunctions.CreatePidl(path);
            try
            {
                OnSelChanged(this, new SelChangedEventArgs { hwnd = m_form.Handle, pidl = pidl });
            }
            finally
            {
                ShellFunctions.FreePidl(pidl);
            }
        }

        private class BrowseForm : Form
        {
            private readonly ShellBrowseForFolderDialog m_dialog;
            private readonly TreeView m_tree = new TreeView { Location = new Point(12, 48), Size = new Size(360, 240), HideSelection = false };
            private readonly TextBox m_folder = new TextBox { Location = new Point(70, 298), Size = new Size(302, 22) };
            internal readonly Button OkButton = new Button { Text = "OK", Location = new Point(216, 332), Size = new Size(75, 25) };
            private readonly Button m_cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(297, 332), Size = new Size(75, 25) };
            internal string Chosen = "";

            internal BrowseForm(ShellBrowseForFolderDialog dialog)
            {
                m_dialog = dialog;
                Text = "Browse For Folder";
                FormBorderStyle = FormBorderStyle.FixedDialog;
                MinimizeBox = MaximizeBox = false;
                StartPosition = FormStartPosition.CenterScreen;
                ClientSize = new Size(384, 369);
                Controls.Add(new Label { Text = dialog.Title, Location = new Point(12, 9), Size = new Size(360, 34) });
                Controls.Add(m_tree);
                Controls.Add(new Label { Text = "Folder:", Location = new Point(12, 301), Size = new Size(56, 20) });
                Controls.Add(m_folder);
                Controls.Add(OkButton);
                Controls.Add(m_cancel);
                AcceptButton = OkButton;
                CancelButton = m_cancel;
                ActiveControl = m_folder;

                if (dialog.RootType == RootTypeOptions.ByPath && Directory.Exists(dialog.RootPath))
                    AddFolderNode(m_tree.Nodes, dialog.RootPath);
                else
                {
                    AddFolderNode(m_tree.Nodes, Environment.GetFolderPath(Environment.SpecialFolder.UserProfile));
                    AddFolderNode(m_tree.Nodes, Path.GetPathRoot(Environment.SystemDirectory.Length > 0 ? Environment.SystemDirectory : "/"));
                }
                m_tree.BeforeExpand += (s, e) => LoadChildren(e.Node);
                m_tree.AfterSelect += (s, e) =>
                {
                    m_folder.Text = (string)e.Node.Tag;
                    OkButton.Enabled = true;
                    m_dialog.RaiseSelChanged((string)e.Node.Tag);
                };
                OkButton.Click += (s, e) => Accept();
                Shown += (s, e) =>
                {
                    m_dialog.OnInitialized?.Invoke(m_dialog, new InitializedEventArgs { hwnd = Handle });
                    if (m_tree.Nodes.Count > 0)
                        m_tree.SelectedNode = m_tree.Nodes[0];
                    m_folder.Focus();
                };
            }

            private static void AddFolderNode(TreeNodeCollection nodes, string path)
            {
                string name = Path.GetFileName(path.TrimEnd(Path.DirectorySeparatorChar));
                TreeNode node = nodes.Add(name.Length == 0 ? path : name);
                node.Tag = path;
                node.Nodes.Add(new TreeNode()); // expandable until its folders are read
            }

            private static void LoadChildren(TreeNode node)
            {
                if (node.Nodes.Count != 1 || node.Nodes[0].Tag != null)
                    return;
                node.Nodes.Clear();
                try
                {
                    string[] folders = Directory.GetDirectories((string)node.Tag);
                    Array.Sort(folders, StringComparer.OrdinalIgnoreCase);
                    foreach (string folder in folders)
                        AddFolderNode(node.Nodes, folder);
                }
                catch (UnauthorizedAccessException)
                {
                }
                catch (IOException)
                {
                }
            }

            /// <summary>The selected folder, or the name typed in the Folder box if the shell can parse it; a name it
            /// cannot parse goes to the validate-failed callback, which keeps the dialog open or closes it.</summary>
            private void Accept()
            {
                string text = m_folder.Text.Trim();
                if (ShellFunctions.CanParse(text))
                {
                    Chosen = text;
                    DialogResult = DialogResult.OK;
                    return;
                }
                int keepOpen = m_dialog.OnValidateFailed == null ? 0 :
                    m_dialog.OnValidateFailed(m_dialog, new ValidateFailedEventArgs { hwnd = Handle, invalidSel = text });
                if (keepOpen == 0)
                    DialogResult = DialogResult.Cancel;
            }
        }
    }
}
