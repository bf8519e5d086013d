// Stands in for the host's Commands collection: the commands add-ins registered.
using System.Collections;
using System.Collections.Generic;
using Elnerex.MindManager.Interop;

namespace Elnerex.MindManager.Host
{
    public class HostCommands : Commands
    {
        private readonly HostApplication _application;
        public List<HostCommand> Items { get; } = new List<HostCommand>();

        public HostCommands(HostApplication application)
        {
            _application = application;
        }

        public int Count => Items.Count;
        public IEnumerator GetEnumerator() => Items.GetEnumerator();

        public Command Add(string pProgId, string pInternalName)
        {
            var command = new HostCommand(this, pProgId, pInternalName);
            Items.Add(command);
            return command;
        }

        /// <summary>The file types add-ins added to the host's Save As.</summary>
        public List<HostExportFilter> ExportFilters { get; } = new List<HostExportFilter>();

        public ExportFilter AddExportFilter(string pProgId, string pInternalName, string pDescription, string pExtension)
        {
            var filter = new HostExportFilter(this, pProgId, pInternalName, pDescription, pExtension);
            ExportFilters.Add(filter);
            return filter;
        }

        /// <summary>The file types add-ins added to the host's Open.</summary>
        public List<HostImportFilter> ImportFilters { get; } = new List<HostImportFilter>();

        public ImportFilter AddImportFilter(string pProgId, string pInternalName, string pDescription, string pExtension)
        {
            var filter = new HostImportFilter(this, pProgId, pInternalName, pDescription, pExtension);
            ImportFilters.Add(filter);
            return filter;
        }
    }
}
