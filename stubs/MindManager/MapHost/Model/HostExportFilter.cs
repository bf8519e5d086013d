// Stands in for the host's ExportFilter: a file type an add-in added to the host's Save As. The host's file
// dialog offers it; saving the map in it (MapHost --save file.<extension>) raises Export.
using Elnerex.MindManager.Interop;

namespace Elnerex.MindManager.Host
{
    public class HostExportFilter : ExportFilter
    {
        private readonly HostCommands _owner;

        public HostExportFilter(HostCommands owner, string progId, string internalName, string description, string extension)
        {
            _owner = owner;
            ProgId = progId;
            InternalName = internalName;
            Description = description;
            Extension = extension.TrimStart('*', '.');
        }

        public string ProgId { get; }
        public string InternalName { get; }
        public string Description { get; }
        /// <summary>Without the dot, e.g. "csv".</summary>
        public string Extension { get; }
        /// <summary>The stand-in's Save As has no "open after export" choice.</summary>
        public bool IsOpenEnabledForCurrentExport => false;

        public event IExportFilterEvents_ExportEventHandler Export;

        public void Delete()
        {
            _owner.ExportFilters.Remove(this);
        }

        /// <summary>Hands the map and the file name to the add-in, as the host does when the user saves in this type.</summary>
        public bool RaiseExport(HostDocument document, string fileName)
        {
            bool succeeded = false;
            Export?.Invoke(document, fileName, out succeeded);
            return succeeded;
        }
    }
}
