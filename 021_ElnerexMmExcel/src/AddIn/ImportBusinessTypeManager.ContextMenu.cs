using Elnerex.AddInLibrary;
using Elnerex.MindManager.Interop;

namespace Elnerex.MmExcel.AddIn
{
    /// <summary>
    /// Business type implementation for Excel import: the context menu of the business topics (refresh, show
    /// configuration, disconnect) and the event subscriptions that RegisterBusinessType and UnregisterBusinessType
    /// call.
    /// </summary>
    internal partial class ImportBusinessTypeManager
    {
        /// <summary>
        /// Adds the refresh, show configuration and disconnect commands to the business type's context menu.
        /// </summary>
        private void PopulateBusinessTypeContextMenu()
        {
            Controls contextMenu = null;
            try
            {
                contextMenu = m_businessType.ContextMenu;
                AddBusinessMenuCommand(contextMenu, BusinessMenu.ReImport, c_reImportCommandInternalName,
                    Properties.Resources.ImportBusinessTopic_Refresh_Title, c_excelSmallImageFilename, c_excelLargeImageFilename,
                    OnReImport, OnReImportUpdateState);
                AddBusinessMenuCommand(contextMenu, BusinessMenu.ShowWizard, c_showWizardCommandInternalName,
                    Properties.Resources.ImportBusinessTopic_ShowConfiguration_Title, c_excelSmallImageFilename, c_excelLargeImageFilename,
                    OnShowWizard, OnShowWizardUpdateState);
                AddBusinessMenuCommand(contextMenu, BusinessMenu.Disconnect, c_disconnectCommandInternalName,
                    Properties.Resources.ImportBusinessTopic_Disconnect_Title, c_excelErrorSmallImageFilename, c_excelErrorLargeImageFilename,
                    OnDisconnect, OnDisconnectUpdateState);
            }
            finally
            {
                ComUtilities.Release(contextMenu);
                contextMenu = null;
            }
        }

        private void AddBusinessMenuCommand(Controls contextMenu, BusinessMenu id, string internalName, string caption,
            string imageFilename, string largeImageFilename,
            ICommandEvents_ClickEventHandler onClick, ICommandEvents_UpdateStateEventHandler onUpdateState)
        {
            Command command = m_application.Commands.Add(ExcelAddIn.ProgramId, internalName);
            command.Caption = caption;
            command.ToolTip = caption;
            command.ImagePath = AddInUtilities.ImagePath(imageFilename);
            command.LargeImagePath = AddInUtilities.ImagePath(largeImageFilename);
            command.Click += onClick;
            command.UpdateState += onUpdateState;
            m_contextMenu.Add(new BusinessMenuCommand(id, command, contextMenu));
        }

        /// <summary>
        /// Follows business topics being added and maps being opened, to keep the topics' tooltips up to date.
        /// </summary>
        private void SubscribeEvents()
        {
            m_businessType.BusinessTopicAdded += OnBusinessTopicAdded;
            m_newMapTrakingEvent = (Application as IMapEventsFactory)?.BuildMapEvent(MapEvents.mmEventMapLoadAfter, false, false);
            if (m_newMapTrakingEvent != null)
            {
                m_newMapTrakingEvent.Event += OnNewMap;
            }
        }

        /// <summary>
        /// Undoes SubscribeEvents; the context menu commands' handlers go with their commands.
        /// </summary>
        private void UnsubscribeEvents()
        {
            m_businessType.BusinessTopicAdded -= OnBusinessTopicAdded;
            if (m_newMapTrakingEvent != null)
            {
                m_newMapTrakingEvent.Event -= OnNewMap;
                m_newMapTrakingEvent.Dispose();
                m_newMapTrakingEvent = null;
            }
            m_contextMenu.ForEach(item =>
            {
                if (item.Command != null)
                {
                    item.Command.Click -= GetClickHandler(item.Id);
                    item.Command.UpdateState -= GetUpdateStateHandler(item.Id);
                }
            });
        }

        private ICommandEvents_ClickEventHandler GetClickHandler(BusinessMenu id)
        {
            switch (id)
            {
                case BusinessMenu.ShowWizard:
                    return OnShowWizard;
                case BusinessMenu.Disconnect:
                    return OnDisconnect;
                default:
                    return OnReImport;
            }
        }

        private ICommandEvents_UpdateStateEventHandler GetUpdateStateHandler(BusinessMenu id)
        {
            switch (id)
            {
                case BusinessMenu.ShowWizard:
                    return OnShowWizardUpdateState;
                case BusinessMenu.Disconnect:
                    return OnDisconnectUpdateState;
                default:
                    return OnReImportUpdateState;
            }
        }
    }
}
