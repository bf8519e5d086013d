using Elnerex.MindManager.Interop;

// ReSharper disable once CheckNamespace
namespace Elnerex.MmExcelExportAddIn
{
    /// <summary>
    /// Registration half of the export command: the Export menu command and the CSV file type of the host's
    /// Save As, with their events.
    /// </summary>
    internal partial class InteractiveExportToExcelCommand
    {
        public InteractiveExportToExcelCommand(ExcelExportAddIn addIn)
            : base(addIn)
        {
            string progId = ExceExportAddInUtilities.GetProgramId(true);

            _menuCommand = _application.Commands.Add(progId, _internalMenuCommandName);
            _menuCommand.Caption = MmExcelExportAddIn.ExportMenuCaption;
            _menuCommand.ToolTip = MmExcelExportAddIn.ExportTooltip;
            _menuCommand.ImagePath = ExceExportAddInUtilities.ImagePath(_smallImageFilename);
            _menuCommand.LargeImagePath = ExceExportAddInUtilities.ImagePath(_largeImageFilename);
            _menuCommand.SetDynamicMenu(MmDynamicMenu.mmDynamicMenuExport);
            _menuCommand.Click += new ICommandEvents_ClickEventHandler(OnClick);
            _menuCommand.UpdateState += new ICommandEvents_UpdateStateEventHandler(OnUpdateState);

            _exportFilter = _application.Commands.AddExportFilter(progId, _internalMenuCommandName, MmExcelExportAddIn.ExportFilterName, _fileExtension);
            _exportFilter.Export += new IExportFilterEvents_ExportEventHandler(OnExport);
        }

        public void Dispose()
        {
            if (_exportFilter != null)
            {
                _exportFilter.Export -= new IExportFilterEvents_ExportEventHandler(OnExport);
                _exportFilter.Delete();
                _exportFilter = null;
            }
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
