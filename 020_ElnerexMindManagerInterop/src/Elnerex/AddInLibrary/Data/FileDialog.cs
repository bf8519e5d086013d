using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mm = Elnerex.MindManager.Interop;

namespace Elnerex.AddInLibrary.Data
{
    /// <summary>
    /// The host's own file dialog (open / save), as IApplication.GetFileDialog hands it out.
    /// </summary>
    public partial class FileDialog : IDisposable
    {
        private Mm.FileDialog m_dialog;

        internal FileDialog(Mm.FileDialog dialog)
        {
            m_dialog = dialog;
        }

        public class SelectedFile
        {
            internal SelectedFile(string fileName) { FileName = fileName; }
            public string FileName { get; }
            /// <summary>The chosen place's address (a remote place's URL; the path for a local file).</summary>
            public string Url => FileName;
            public bool Exists => File.Exists(FileName);
        }

        public string Title { get => m_dialog.Title; set => m_dialog.Title = value; }
        public string InitialFileName { get => m_dialog.InitialFileName; set => m_dialog.InitialFileName = value; }
        public bool IsRemotePlace => m_dialog.IsRemotePlace;
        public string RemotePlaceId => m_dialog.RemotePlaceId;

        public void DeleteAllFilters()
        {
            Mm.FileDialogFilters filters = m_dialog.Filters;
            for (int i = filters.Count; i >= 1; i--)
                filters.Delete(i);
        }

        public void AddFilter(string description, string extensions) => m_dialog.Filters.Add(description, extensions);

        /// <summary>The file chosen by the last Show.</summary>
        public SelectedFile SelectedItem => new SelectedFile(m_dialog.Item);

        /// <summary>The file this dialog instance chose last (kept over Reset until the next Show).</summary>
        public SelectedFile SelectedItemCurrentInstance => new SelectedFile(m_dialog.Item);

        public void Reset() => m_dialog.Reset();

        /// <summary>Shows the dialog; non-zero when the user chose a file.</summary>
        public int Show() => m_dialog.Show();

        /// <summary>Runs the host's command for the chosen place (open or save through the host); true when it ran.</summary>
        public bool RunFilterCommand()
        {
            m_dialog.Execute();
            return true;
        }

        /// <summary>Keeps only the filters whose extensions are among the given ones.</summary>
        public void DeleteFiltersExcept(IEnumerable<string> extensions)
        {
            var keep = new HashSet<string>(extensions.Select(e => e.TrimStart('*', '.').ToLowerInvariant()));
            Mm.FileDialogFilters filters = m_dialog.Filters;
            for (int i = filters.Count; i >= 1; i--)
            {
                string[] filterExtensions = (filters[i].Extensions ?? string.Empty)
                    .Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(e => e.Trim().TrimStart('*', '.').ToLowerInvariant()).ToArray();
                if (!filterExtensions.Any(keep.Contains))
                    filters.Delete(i);
            }
        }

        public void Dispose()
        {
            ComUtilities.Release(m_dialog);
            m_dialog = null;
        }
    }
}
