// Written for the build: the half of MMUICommands the first commit lacks (initializeUICommands), from its callers.
using Elnerex.MindManager.Interop;

namespace TelmeTro
{
    internal partial class MMUICommands
    {
        /// <summary>
        /// Puts the main SharePoint dropdown into the Send To group (Home tab) and the Queries group
        /// (Advanced tab), each group found by its uri or added, and fills the dropdown with the commands.
        /// </summary>
        private void initializeUICommands()
        {
            Application app = MMAppContext.Instance.MMApp;
            _mainSPAICommand = app.Commands.Add(TelmeTroAddIn.AddInProgId, MMUtils.GetInternalCommandName(TelmeTro.Cmd_MainButton_Title));
            _mainSPAICommand.Caption = TelmeTro.Cmd_MainButton_Title;
            _mainSPAICommand.ToolTip = TelmeTro.Cmd_MainButton_Title;
            _mainCmdUpdateState = new ICommandEvents_UpdateStateEventHandler(_mainSPAICommand_UpdateState);
            _mainSPAICommand.UpdateState += _mainCmdUpdateState;
            _mainCmdUpdateCommand = new ICommandEvents_UpdateCommandEventHandler(_mainSPAICommand_UpdateCommand);
            _mainSPAICommand.UpdateCommand += _mainCmdUpdateCommand;

            RibbonGroup sendToGroup = findOrAddGroup(app, MmRibbonTab.mmRibbonTabHome, ribbonSendToGroupUri);
            removeSpaiRibbonCommand(sendToGroup);
            _mainSPAIDropdown = addButtonToRibbon(sendToGroup);

            RibbonGroup queriesGroup = findOrAddGroup(app, MmRibbonTab.mmRibbonTabAdvanced, ribbonQueriesGroupUri);
            removeSpaiRibbonCommand(queriesGroup);
            _taskSPAIDropdown = addButtonToRibbon(queriesGroup);
        }

        private static RibbonGroup findOrAddGroup(Application app, MmRibbonTab tab, string groupUri)
        {
            ribbonTab ribbonTab = app.Ribbon.Tabs.FindRibbonTab(tab);
            RibbonGroup group = ribbonTab.Groups.FindRibbonGroupByUri(groupUri);
            if (group == null)
            {
                group = ribbonTab.Groups.Add(ribbonTab.Groups.Count, TelmeTro.AddInName, groupUri, MMUtils.GetImagesDirectory() + "SP_AddIn_16.png");
            }
            return group;
        }
    }
}
