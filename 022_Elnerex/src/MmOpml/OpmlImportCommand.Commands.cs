using System;
using Elnerex.MindManager.Interop;

namespace Elnerex.MmOpml
{
    /// <summary>
    /// Registration half of the import command: the Import command, its host menu and events.
    /// </summary>
    public partial class OpmlImportCommand
    {
        public OpmlImportCommand(OpmlAddIn addIn)
        {
            _addIn = addIn;
            _application = addIn.Application;

            _command = _application.Commands.Add(_addIn.ProgramId, _internalName);
            _command.Caption = MmOpml.ImportCaption;
            _command.ToolTip = MmOpml.ImportTooltip;
            _command.ImagePath = AddInUtilities.ImagePath(_smallImageFilename);
            _command.LargeImagePath = AddInUtilities.ImagePath(_largeImageFilename);
            _command.SetDynamicMenu(MmDynamicMenu.mmDynamicMenuImport);
            _command.Click += new ICommandEvents_ClickEventHandler(OnClick);
            _command.UpdateState += new ICommandEvents_UpdateStateEventHandler(OnUpdateState);
        }

        public void Dispose()
        {
            if (_command != null)
            {
                _command.Click -= new ICommandEvents_ClickEventHandler(OnClick);
                _command.UpdateState -= new ICommandEvents_UpdateStateEventHandler(OnUpdateState);
                _command.Delete();
                ComUtilities.Release(_command);
                _command = null;
            }
            _application = null;
        }
    }
}
