using System;
using System.Threading;
using System.Windows.Forms;
using Elnerex.MindManager.Interop;

namespace Elnerex.MmHtmlViewer
{
    /// <summary>
    /// Registration half of the export command: the Export, Share and Send commands, the HTML file type of the
    /// host's Save As, with their events.
    /// </summary>
    public partial class HtmlViewerExportCommand
    {
        public HtmlViewerExportCommand(HtmlViewerAddIn addIn)
        {
            _addIn = addIn;
            _application = addIn.Application;
            // The host's UI thread: the template update check reports back to it.
            _context = new WindowsFormsSynchronizationContext();

            _smallImageFilename = "HtmlViewerExport_16x16.png";
            _largeImageFilename = "HtmlViewerExport_32x32.png";
            _fileExtension = "html";
            _internalNameExport = "ExportHTML5";
            _internalNameExportShareMenu = "ShareHTML5";
            _internalNameSend = "SendHTML5";

            _exportCommand = CreateCommand(_internalNameExport, MmHtmlViewer.ExportMenuCaption, MmHtmlViewer.ExportTooltip, MmDynamicMenu.mmDynamicMenuExport);
            _exportCommand.Click += new ICommandEvents_ClickEventHandler(OnExportClick);
            _exportCommand.UpdateState += new ICommandEvents_UpdateStateEventHandler(OnUpdateState);

            _shareMenuCommand = CreateCommand(_internalNameExportShareMenu, MmHtmlViewer.ExportCaption, MmHtmlViewer.ExportTooltip, MmDynamicMenu.mmDynamicMenuFileShare);
            _shareMenuCommand.Click += new ICommandEvents_ClickEventHandler(OnShareClick);
            _shareMenuCommand.UpdateState += new ICommandEvents_UpdateStateEventHandler(OnUpdateState);

            _sendCommand = CreateCommand(_internalNameSend, MmHtmlViewer.SendCaption, MmHtmlViewer.SendTooltip, MmDynamicMenu.mmDynamicMenuSendTo);
            _sendCommand.Click += new ICommandEvents_ClickEventHandler(OnSendClick);
            _sendCommand.UpdateState += new ICommandEvents_UpdateStateEventHandler(OnUpdateState);

            _exportFilter = _application.Commands.AddExportFilter(_addIn.ProgramId, _internalNameExport, MmHtmlViewer.ExportFilterName, _fileExtension);
            _exportFilter.Export += new IExportFilterEvents_ExportEventHandler(OnFilterExport);
        }

        private Command CreateCommand(string internalName, string caption, string toolTip, MmDynamicMenu menu)
        {
            Command command = _application.Commands.Add(_addIn.ProgramId, internalName);
            command.Caption = caption;
            command.ToolTip = toolTip;
            command.ImagePath = AddInUtilities.ImagePath(_smallImageFilename);
            command.LargeImagePath = AddInUtilities.ImagePath(_largeImageFilename);
            command.SetDynamicMenu(menu);
            return command;
        }

        private void DeleteCommand(Command command, ICommandEvents_ClickEventHandler onClick)
        {
            command.Click -= onClick;
            command.UpdateState -= new ICommandEvents_UpdateStateEventHandler(OnUpdateState);
            command.Delete();
            ComUtilities.Release(command);
        }

        /// <summary>
        /// The type registered under the ProgId (Type.GetTypeFromProgID): null where it is not installed, and
        /// where the runtime activates no COM (Mono throws NotImplementedException).
        /// </summary>
        private static Type GetTypeFromProgID(string progId)
        {
            try
            {
                return Type.GetTypeFromProgID(progId);
            }
            catch (NotImplementedException)
            {
                return null;
            }
        }

        public void Dispose()
        {
            if (_exportFilter != null)
            {
                _exportFilter.Export -= new IExportFilterEvents_ExportEventHandler(OnFilterExport);
                _exportFilter.Delete();
                _exportFilter = null;
            }
            if (_exportCommand != null)
            {
                DeleteCommand(_exportCommand, new ICommandEvents_ClickEventHandler(OnExportClick));
                _exportCommand = null;
            }
            if (_shareMenuCommand != null)
            {
                DeleteCommand(_shareMenuCommand, new ICommandEvents_ClickEventHandler(OnShareClick));
                _shareMenuCommand = null;
            }
            if (_sendCommand != null)
            {
                DeleteCommand(_sendCommand, new ICommandEvents_ClickEventHandler(OnSendClick));
                _sendCommand = null;
            }
            _application = null;
        }
    }
}
