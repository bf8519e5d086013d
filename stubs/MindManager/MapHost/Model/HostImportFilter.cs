// Stands in for the host's ImportFilter: a file type an add-in added to the host's Open. The host's Open file
// dialog offers it; opening a file of it (MapHost --open file.<extension>) raises Import.
using Elnerex.MindManager.Interop;

namespace Elnerex.MindManager.Host
{
    public class HostImportFilter : ImportFilter
    {
        private readonly HostCommands _owner;

        public HostImportFilter(HostCommands owner, string progId, string internalName, string description, string extension)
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
        /// <summary>Without the dot, e.g. "docx".</summary>
        public string Extension { get; }

        public event IImportFilterEvents_ImportEventHandler Import;

        public void Delete()
        {
            _owner.ImportFilters.Remove(this);
        }

        /// <summary>Hands the file name to the add-in, as the host does when the user opens a file of this type.</summary>
        public bool RaiseImport(string fileName)
        {
            bool succeeded = false;
            Import?.Invoke(fileName, out succeeded);
            return succeeded;
        }
    }
}
