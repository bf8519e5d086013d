using System.IO;
using System.Reflection;
using Elnerex.MindManager.Interop;

namespace Elnerex.MmPlayerExport
{
    /// <summary>
    /// Registration half of the player export command: the Export (PDF, SWF) and Send commands, the
    /// Send button of the ribbon's export group and the two file types of the host's Save As, with their events.
    /// </summary>
    public partial class PlayerExportCommand
    {
        private RibbonGroup _exportRibbonGroup;
        private Control _playerSendRibbonControl;

        public PlayerExportCommand(PlayerExportAddIn addIn)
        {
            _addIn = addIn;
            _application = addIn.Application;
            _showUi = true;

            // Relative hyperlinks to these are not files below the My Maps folder and stay as they are.
            _acceptedUri = new string[] { "http://", "https://", "ftp://", "mailto:" };

            string progId = _addIn.ProgramId;

            _playerPdfAppMenuCommand = CreateCommand(progId, PlayerPdfAppMenuCommandName, MmPlayerExport.ExportPdfCaption);
            _playerPdfAppMenuCommand.ToolTip = MmPlayerExport.ExportPdfTooltip;
            _playerPdfAppMenuCommand.ImagePath = ImagePath(_playerExportSmallImageFilename);
            _playerPdfAppMenuCommand.LargeImagePath = ImagePath(_playerExportLargeImageFilename);
            _playerPdfAppMenuCommand.SetDynamicMenu(MmDynamicMenu.mmDynamicMenuExport);
            _playerPdfAppMenuCommand.Click += new ICommandEvents_ClickEventHandler(OnClick);
            _playerPdfAppMenuCommand.UpdateState += new ICommandEvents_UpdateStateEventHandler(OnUpdateState);

            _playerSwfAppMenuCommand = CreateCommand(progId, PlayerSwfAppMenuCommandName, MmPlayerExport.ExportSwfCaption);
            _playerSwfAppMenuCommand.ToolTip = MmPlayerExport.ExportSwfTooltip;
            _playerSwfAppMenuCommand.ImagePath = ImagePath(_playerExportSwfSmallImageFilename);
            _playerSwfAppMenuCommand.LargeImagePath = ImagePath(_playerExportSwfLargeImageFilename);
            _playerSwfAppMenuCommand.SetDynamicMenu(MmDynamicMenu.mmDynamicMenuExport);
            _playerSwfAppMenuCommand.Click += new ICommandEvents_ClickEventHandler(OnSwfClick);
            _playerSwfAppMenuCommand.UpdateState += new ICommandEvents_UpdateStateEventHandler(OnUpdateState);

            _sendAppMenuCommand = CreateCommand(progId, SendAppMenuCommandName, MmPlayerExport.SendCaption);
            _sendAppMenuCommand.ToolTip = MmPlayerExport.SendTooltip;
            _sendAppMenuCommand.ImagePath = ImagePath(_sendSmallImageFileName);
            _sendAppMenuCommand.LargeImagePath = ImagePath(_sendLargeImageFileName);
            _sendAppMenuCommand.SetDynamicMenu(MmDynamicMenu.mmDynamicMenuSendTo);
            _sendAppMenuCommand.Click += new ICommandEvents_ClickEventHandler(OnSendClick);
            _sendAppMenuCommand.UpdateState += new ICommandEvents_UpdateStateEventHandler(OnUpdateState);

            _playerSendRibbonCommand = CreateCommand(progId, PlayerRibbonCommandName, MmPlayerExport.SendRibbonCaption);
            _playerSendRibbonCommand.ToolTip = MmPlayerExport.SendTooltip;
            _playerSendRibbonCommand.ImagePath = ImagePath(_sendSmallImageFileName);
            _playerSendRibbonCommand.LargeImagePath = ImagePath(_sendLargeImageFileName);
            _playerSendRibbonCommand.Click += new ICommandEvents_ClickEventHandler(OnSendClick);
            _playerSendRibbonCommand.UpdateState += new ICommandEvents_UpdateStateEventHandler(OnUpdateState);

            // The export group of the Export tab; added when the host does not show it yet.
            ribbonTab exportTab = _application.Ribbon.Tabs.FindRibbonTab(MmRibbonTab.mmRibbonTabExport);
            _exportRibbonGroup = exportTab.Groups.FindRibbonGroupByUri(ExportGroupUri);
            if (_exportRibbonGroup == null)
            {
                _exportRibbonGroup = exportTab.Groups.Add(exportTab.Groups.Count, MmPlayerExport.ExportGroupCaption, ExportGroupUri, ImagePath(_sendSmallImageFileName));
            }
            _playerSendRibbonControl = _exportRibbonGroup.GroupControls.AddButton(_playerSendRibbonCommand);
            ComUtilities.Release(exportTab);

            // The PDF file type first: OnExportClick takes the first remaining filter as PDF.
            _exportFilterPdf = _application.Commands.AddExportFilter(progId, PlayerExportCommandName, MmPlayerExport.ExportFilterPdfDescription, "pdf");
            _exportFilterPdf.Export += new IExportFilterEvents_ExportEventHandler(OnExportPdf);
            _exportFilterSwf = _application.Commands.AddExportFilter(progId, PlayerExportCommandName + "Swf", MmPlayerExport.ExportFilterSwfDescription, "swf");
            _exportFilterSwf.Export += new IExportFilterEvents_ExportEventHandler(OnExportSwf);
        }

        /// <summary>The command images sit in "sys" beside the add-in.</summary>
        private static string ImagePath(string fileName)
        {
            return Path.Combine(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "sys"), fileName);
        }

        private static void DeleteCommand(ref Command command, ICommandEvents_ClickEventHandler onClick, PlayerExportCommand owner)
        {
            if (command != null)
            {
                command.Click -= onClick;
                command.UpdateState -= new ICommandEvents_UpdateStateEventHandler(owner.OnUpdateState);
                command.Delete();
                ComUtilities.Release(command);
                command = null;
            }
        }

        public void Dispose()
        {
            if (_exportFilterPdf != null)
            {
                _exportFilterPdf.Export -= new IExportFilterEvents_ExportEventHandler(OnExportPdf);
                _exportFilterPdf.Delete();
                _exportFilterPdf = null;
            }
            if (_exportFilterSwf != null)
            {
                _exportFilterSwf.Export -= new IExportFilterEvents_ExportEventHandler(OnExportSwf);
                _exportFilterSwf.Delete();
                _exportFilterSwf = null;
            }
            if (_playerSendRibbonControl != null)
            {
                _playerSendRibbonControl.Delete();
                ComUtilities.Release(_playerSendRibbonControl);
                _playerSendRibbonControl = null;
            }
            ComUtilities.Release(_exportRibbonGroup);
            _exportRibbonGroup = null;

            DeleteCommand(ref _playerPdfAppMenuCommand, new ICommandEvents_ClickEventHandler(OnClick), this);
            DeleteCommand(ref _playerSwfAppMenuCommand, new ICommandEvents_ClickEventHandler(OnSwfClick), this);
            DeleteCommand(ref _sendAppMenuCommand, new ICommandEvents_ClickEventHandler(OnSendClick), this);
            DeleteCommand(ref _playerSendRibbonCommand, new ICommandEvents_ClickEventHandler(OnSendClick), this);
            _application = null;
        }
    }
}
