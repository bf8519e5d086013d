using Elnerex.MindManager.Interop;

namespace Elnerex.MmExcelExportAddIn
{
    /// <summary>
    /// Registration half of the Send To command: the Send To menu command and its events.
    /// </summary>
    partial class InteractiveSendToExcelCommand
    {
        public InteractiveSendToExcelCommand(ExcelExportAddIn addIn)
            : base(addIn)
        {
            _menuCommand = _application.Commands.Add(ExceExportAddInUtilities.GetProgramId(true), _internalMenuCommandName);
            _menuCommand.Caption = MmExcelExportAddIn.SendToMenuCaption;
            _menuCommand.ToolTip = MmExcelExportAddIn.ExportTooltip;
            _menuCommand.ImagePath = ExceExportAddInUtilities.ImagePath(_smallImageFilename);
            _menuCommand.LargeImagePath = ExceExportAddInUtilities.ImagePath(_largeImageFilename);
            _menuCommand.SetDynamicMenu(MmDynamicMenu.mmDynamicMenuSendTo);
            _menuCommand.Click += new ICommandEvents_ClickEventHandler(OnClick);
            _menuCommand.UpdateState += new ICommandEvents_UpdateStateEventHandler(OnUpdateState);
        }

        public void Dispose()
        {
            if (_menuCommand != null)
            {
                _menuCommand.Click -= new ICommandEvents_ClickEventHandler(OnClick);
                _menuCommand.UpdateState -= new ICommandEvents_UpdateStateEventHandler(OnUpdateState);
                _menuCommand.Delete();
                _menuCommand = null;
            }
            _application = null;
        }
    }
}
