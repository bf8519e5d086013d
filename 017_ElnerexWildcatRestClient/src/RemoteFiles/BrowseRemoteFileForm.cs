using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace Elnerex.Wildcat.RestClient.RemoteFiles
{
    /// <summary>
    /// Browses the folders of a remote file place to pick a file to open, or a folder and a name
    /// to save under. Double-click opens a folder; the path above leads back.
    /// </summary>
    public class BrowseRemoteFileForm : Form, IRemoteRequestHost
    {
        public enum EmjBrowseFormType
        {
            Open,
            Import,
            Save
        }

        private readonly IBoxRemoteFilePlace m_place;
        private readonly EmjBrowseFormType m_type;
        private readonly List<string> m_fileExtensions;
        private readonly string m_rootId;
        private readonly string m_serviceName;
        private readonly CancellationTokenSource m_cancellation = new CancellationTokenSource();
        private readonly ListView m_list = new ListView { View = View.Details, FullRowSelect = true, MultiSelect = false };
        private readonly ComboBox m_path = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly TextBox m_filename = new TextBox();

        public BrowseRemoteFileForm(IBoxRemoteFilePlace place, string serviceName, EmjBrowseFormType type,
                                    List<string> fileExtensions, string filename, string serviceUrl, string rootId)
        {
            m_place = place;
            m_type = type;
            m_fileExtensions = fileExtensions;
            m_rootId = rootId;
            m_serviceName = serviceName;
            Text = serviceName;
            ClientSize = new Size(520, 380);
            StartPosition = FormStartPosition.CenterParent;
            m_path.SetBounds(12, 12, 496, 24);
            m_list.SetBounds(12, 42, 496, 250);
            m_list.Columns.Add("Name", 300);
            m_list.Columns.Add("Modified", 180);
            m_filename.SetBounds(12, 302, 496, 24);
            m_filename.Text = filename;
            m_filename.Visible = type == EmjBrowseFormType.Save;
            var ok = new Button { Text = type == EmjBrowseFormType.Save ? "Save" : "Open", DialogResult = DialogResult.None };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var signOut = new LinkLabel { Text = "Sign out", AutoSize = true, Location = new Point(12, 345) };
            ok.SetBounds(352, 340, 75, 26);
            cancel.SetBounds(433, 340, 75, 26);
            if (!string.IsNullOrEmpty(serviceUrl))
            {
                var service = new LinkLabel { Text = serviceUrl, AutoSize = true, Location = new Point(90, 345) };
                Controls.Add(service);
            }
            Controls.AddRange(new Control[] { m_path, m_list, m_filename, ok, cancel, signOut });
            AcceptButton = ok;
            CancelButton = cancel;

            ok.Click += (s, e) => Accept();
            signOut.LinkClicked += (s, e) =>
            {
                m_place.Logout(this);
                IsSignedOut = true;
                DialogResult = DialogResult.Cancel;
            };
            m_list.DoubleClick += (s, e) =>
            {
                if (SelectedItem is RemoteFolder folder)
                {
                    CurrentPath.Add(Tuple.Create(folder.Name, (RemoteBase)folder));
                    LoadFolder(folder);
                }
                else if (SelectedItem != null)
                {
                    Accept();
                }
            };
            m_list.SelectedIndexChanged += (s, e) =>
            {
                if (m_type == EmjBrowseFormType.Save && SelectedItem is RemoteFile)
                {
                    m_filename.Text = SelectedItem.Name;
                }
            };
            m_path.SelectionChangeCommitted += (s, e) =>
            {
                int index = m_path.SelectedIndex;
                CurrentPath.RemoveRange(index + 1, CurrentPath.Count - index - 1);
                var folder = new RemoteFolder(CurrentPath[index].Item2.Id) { Name = CurrentPath[index].Item1 };
                LoadFolder(folder);
            };
            FormClosed += (s, e) => m_cancellation.Cancel();
        }

        public static EmjBrowseFormType ConvertToBrowseFormType(EmjOpenFileMode mode)
        {
            return mode == EmjOpenFileMode.Import ? EmjBrowseFormType.Import : EmjBrowseFormType.Open;
        }

        public RemoteItem CurrentFolderInfo { get; set; }
        public List<Tuple<string, RemoteBase>> CurrentPath { get; set; }
        public RemoteFile SelectedFileInfo { get; private set; }
        public bool IsSignedOut { get; private set; }
        public bool IsReplacingFile { get; private set; }
        public string Filename => m_filename.Text;

        public IWin32Window HostWindow => this;

        public CancellationToken GetCancellationToken()
        {
            return m_cancellation.Token;
        }

        private RemoteItem SelectedItem => m_list.SelectedItems.Count == 0 ? null : (RemoteItem)m_list.SelectedItems[0].Tag;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (CurrentFolderInfo == null || CurrentPath == null || CurrentPath.Count == 0)
            {
                CurrentFolderInfo = new RemoteFolder(m_rootId) { Name = m_serviceName };
                CurrentPath = new List<Tuple<string, RemoteBase>> { Tuple.Create(m_serviceName, (RemoteBase)CurrentFolderInfo) };
            }
            LoadFolder(CurrentFolderInfo);
        }

        private async void LoadFolder(RemoteItem folder)
        {
            CurrentFolderInfo = folder;
            m_path.Items.Clear();
            m_path.Items.AddRange(CurrentPath.Select(p => (object)p.Item1).ToArray());
            m_path.SelectedIndex = m_path.Items.Count - 1;
            m_list.Items.Clear();
            try
            {
                var items = await m_place.GetFolderItemsAsync(folder.Id, RemoteItem.EmjFields.None, this);
                if (folder != CurrentFolderInfo || items == null)
                {
                    return;
                }
                foreach (var item in items.OrderBy(i => i is RemoteFile).ThenBy(i => i.Name, StringComparer.CurrentCultureIgnoreCase))
                {
                    if (item is RemoteFile && m_fileExtensions != null && m_fileExtensions.Count > 0 &&
                        !m_fileExtensions.Any(x => string.Equals(Path.GetExtension(item.Name).TrimStart('.'), x.TrimStart('*', '.'), StringComparison.OrdinalIgnoreCase)))
                    {
                        continue;
                    }
                    var row = new ListViewItem(item is RemoteFolder ? "[" + item.Name + "]" : item.Name) { Tag = item };
                    row.SubItems.Add(item.ModifiedAt?.ToString() ?? string.Empty);
                    m_list.Items.Add(row);
                }
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, string.Format(Properties.Resources.BrowseError, m_serviceName, m_place.GetErrorInfo(ex).Description),
                                Properties.Resources.MessageBoxTitle);
            }
        }

        /// <summary>
        /// Open takes the selected file; Save takes the name typed, replacing the file of that
        /// name when the folder holds one.
        /// </summary>
        private void Accept()
        {
            if (m_type == EmjBrowseFormType.Save)
            {
                string name = m_filename.Text.Trim();
                if (name.Length == 0)
                {
                    return;
                }
                m_place.ValidatePathName(ref name);
                m_filename.Text = name;
                SelectedFileInfo = m_list.Items.Cast<ListViewItem>().Select(i => i.Tag).OfType<RemoteFile>()
                                         .FirstOrDefault(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));
                IsReplacingFile = SelectedFileInfo != null;
            }
            else
            {
                SelectedFileInfo = SelectedItem as RemoteFile;
                if (SelectedFileInfo == null)
                {
                    return;
                }
            }
            DialogResult = DialogResult.OK;
        }
    }
}
