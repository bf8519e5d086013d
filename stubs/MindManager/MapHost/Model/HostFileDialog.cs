// Stands in for the host's own file dialog: Show answers with MapHost's --answer-file (no answer = cancel),
// Execute does the host's file work for the chosen filter (save the active map as / insert a file into it).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Elnerex.MindManager.Interop;
using FileDialog = Elnerex.MindManager.Interop.FileDialog;

namespace Elnerex.MindManager.Host
{
    public partial class HostFileDialog : FileDialog
    {
        private readonly HostApplication _application;
        private readonly MmFileDialogType _type;
        private readonly HostFileDialogFilters _filters;

        public HostFileDialog(HostApplication application, MmFileDialogType type)
        {
            _application = application;
            _type = type;
            _filters = new HostFileDialogFilters(MapFormats.Filters);
            AddAddInFilters();
        }

        private void AddAddInFilters()
        {
            if (_type == MmFileDialogType.mmFileDialogSaveAs)
            {
                // Save As also offers the file types add-ins added (Commands.AddExportFilter).
                foreach (HostExportFilter exportFilter in _application.HostCommands.ExportFilters)
                    _filters.Items.Add(new HostFileDialogFilter(exportFilter.Description, "*." + exportFilter.Extension));
            }
            else if (_type == MmFileDialogType.mmFileDialogOpen)
            {
                // Open also offers the file types add-ins added (Commands.AddImportFilter).
                foreach (HostImportFilter importFilter in _application.HostCommands.ImportFilters)
                    _filters.Items.Add(new HostFileDialogFilter(importFilter.Description, "*." + importFilter.Extension));
            }
        }

        public string Title { get; set; } = "";
        public string InitialFileName { get; set; } = "";
        /// <summary>The stand-in host's dialog offers files of this machine only (no remote places).</summary>
        public bool IsRemotePlace => false;
        public string RemotePlaceId => "";
        public int FilterIndex { get; set; } = 1;
        public bool EnablePlaces { get; set; } = true;
        public FileDialogFilters Filters => _filters;
        public string Item { get; private set; } = "";
        public bool AllowMultiSelect { get; set; }
        public string ButtonName { get; set; } = "";
        public bool PreviewPane { get; set; }
        /// <summary>The answered file, as the one selected item.</summary>
        public FileDialogSelectedItems SelectedItems => new HostSelectedItems(Item.Length == 0 ? new string[0] : new[] { Item });
        /// <summary>Back to the host's own file types and no title or file name.</summary>
        public void Reset()
        {
            _filters.Items.Clear();
            _filters.Items.AddRange(MapFormats.Filters);
            AddAddInFilters();
            Title = "";
            InitialFileName = "";
            FilterIndex = 1;
        }

        public int Show()
        {
            Console.WriteLine("host dialog '{0}' ({1}), filters [{2}]: answered {3}", Title, _type,
                string.Join(", ", _filters.Items.ConvertAll(f => f.Extensions)), _application.AnswerFile ?? "cancel");
            if (string.IsNullOrEmpty(_application.AnswerFile))
            {
                return 0;
            }
            Item = _application.AnswerFile;
            // The user picked the file type of the answered file: FilterIndex is that filter's (1-based).
            int typeIndex = _filters.Items.FindIndex(f => f.Extensions.Split(';').Contains("*" + Path.GetExtension(Item).ToLowerInvariant()));
            if (typeIndex >= 0) FilterIndex = typeIndex + 1;
            return 1;
        }

        public void Execute()
        {
            HostFileDialogFilter filter = _filters.ForFile(Item, FilterIndex);
            HostDocument document = _application.HostActiveDocument;
            HostExportFilter exportFilter = _application.HostCommands.ExportFilters.Find(f => "*." + f.Extension == filter.Extensions);
            if (_type == MmFileDialogType.mmFileDialogSaveAs && exportFilter != null)
            {
                Console.WriteLine("save as '{0}': {1}", exportFilter.Description, exportFilter.RaiseExport(document, Item) ? "succeeded" : "failed");
            }
            else if (_type == MmFileDialogType.mmFileDialogSaveAs)
            {
                MapFormats.Save(document, Item, filter.Extensions);
            }
            else if (_type == MmFileDialogType.mmFileDialogInsertFile)
            {
                HostTopic target = document.HostSelection.Items.Count > 0 ? (HostTopic)document.HostSelection.Items[0] : document.HostCentralTopic;
                MapFormats.Insert(target, Item, filter.Extensions);
            }
            else
            {
                throw new NotSupportedException("Execute of a " + _type + " dialog");
            }
        }
    }

    /// <summary>The files a dialog answered with.</summary>
    public class HostSelectedItems : FileDialogSelectedItems
    {
        private readonly string[] _items;
        public HostSelectedItems(string[] items) { _items = items; }
        public int Count => _items.Length;
        public IEnumerator GetEnumerator() => _items.GetEnumerator();
    }

    public class HostFileDialogFilters : FileDialogFilters
    {
        public List<HostFileDialogFilter> Items { get; }

        public HostFileDialogFilters(IEnumerable<HostFileDialogFilter> filters)
        {
            Items = new List<HostFileDialogFilter>(filters);
        }

        public int Count => Items.Count;
        public FileDialogFilter this[int index] => Items[index - 1];
        public void Delete(int index) => Items.RemoveAt(index - 1);
        public FileDialogFilter Add(string description, string extensions)
        {
            var filter = new HostFileDialogFilter(description, extensions.Replace(" ", ""));
            Items.Add(filter);
            return filter;
        }
        public IEnumerator GetEnumerator() => Items.GetEnumerator();

        /// <summary>The filter whose extension the answered file has, else the chosen filter.</summary>
        internal HostFileDialogFilter ForFile(string path, int filterIndex)
        {
            string extension = "*" + Path.GetExtension(path).ToLowerInvariant();
            HostFileDialogFilter match = Items.Find(f => f.Extensions.Split(';').Contains(extension));
            if (match == null && Items.Count == 0)
            {
                throw new IOException("No file type left in the dialog for " + path);
            }
            return match ?? Items[Math.Min(Math.Max(filterIndex, 1), Items.Count) - 1];
        }
    }

    public class HostFileDialogFilter : FileDialogFilter
    {
        public HostFileDialogFilter(string description, string extensions)
        {
            Description = description;
            Extensions = extensions;
        }

        public string Description { get; }
        public string Extensions { get; }
    }

    internal static class ArrayExtensions
    {
        internal static bool Contains(this string[] items, string item) => Array.IndexOf(items, item) >= 0;
    }
}
