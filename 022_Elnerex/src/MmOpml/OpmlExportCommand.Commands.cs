using System;
using Elnerex.MindManager.Interop;

namespace Elnerex.MmOpml
{
    /// <summary>
    /// Registration half of the export command: the Export and Send commands, their host menus and events.
    /// </summary>
    public partial class OpmlExportCommand
    {
        public OpmlExportCommand(OpmlAddIn addIn)
        {
            _addIn = addIn;
            _application = addIn.Application;

            _smallImageFilename = "OPMLCommands.ExportOPMLSmall.bmp";
            _largeImageFilename = "OPMLCommands.ExportOPMLLarge.bmp";
            _fileExtension = "opml";
            _internalNameExport = "ExportOPML";
            _internalNameSend = "SendOPML";
            // HKLM\Software\Elnerex\MindManager\23\AddIns\Elnerex.MmOpml: XslFolder (under the host's XSLT
            // folder) and XslFile (in its language folder) name the style sheet Send uses.
            _xslRegistryLocation = @"AddIns\" + addIn.ProgramId;
            _xslRegistryFileValue = "XslFile";
            _xslRegistryFolderValue = "XslFolder";

            _exportCommand = CreateCommand(_internalNameExport, MmOpml.ExportCaption, MmOpml.ExportTooltip, MmDynamicMenu.mmDynamicMenuExport);
            _exportCommand.Click += new ICommandEvents_ClickEventHandler(OnExportClick);
            _exportCommand.UpdateState += new ICommandEvents_UpdateStateEventHandler(OnUpdateState);

            _sendCommand = CreateCommand(_internalNameSend, MmOpml.SendCaption, MmOpml.SendCaption, MmDynamicMenu.mmDynamicMenuSendTo);
            _sendCommand.Click += new ICommandEvents_ClickEventHandler(OnSendClick);
            _sendCommand.UpdateState += new ICommandEvents_UpdateStateEventHandler(OnUpdateState);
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

        public void Dispose()
        {
            if (_exportCommand != null)
            {
                _exportCommand.Click -= new ICommandEvents_ClickEventHandler(OnExportClick);
                _exportCommand.UpdateState -= new ICommandEvents_UpdateStateEventHandler(OnUpdateState);
                _exportCommand.Delete();
                ComUtilities.Release(_exportCommand);
                _exportCommand = null;
            }
            if (_sendCommand != null)
            {
                _sendCommand.Click -= new ICommandEvents_ClickEventHandler(OnSendClick);
                _sendCommand.UpdateState -= new ICommandEvents_UpdateStateEventHandler(OnUpdateState);
                _sendCommand.Delete();
                ComUtilities.Release(_sendCommand);
                _sendCommand = null;
            }
            _application = null;
        }
    }
}
