using System;
using Elnerex.MindManager.Interop;

namespace MindManagerViewer
{
    internal partial class ViewerComponent
    {
        /// <summary>
        /// Connects the component to the host: document and selection events, the link manager (links the
        /// pane shows instead of the host), the ribbon and menu commands, the pane's own events and the
        /// settings page. ReleaseEvents undoes it.
        /// </summary>
        private void RegisterEvents()
        {
            Events events = _appHelper.Events;
            _documentClosedEvent = events.AddDocumentEvent((int)MmEventFlag.mmEventFlagDocumentClose, false, true, null);
            _documentClosedEvent.Fire += DocumentClosedEvent_Fire;
            _documentAddedEvent = events.AddDocumentEvent((int)MmEventFlag.mmEventFlagDocumentNew, false, true, null);
            _documentAddedEvent.Fire += DocumentAddedEvent_Fire;
            _documentOpenedEvent = events.AddDocumentEvent((int)MmEventFlag.mmEventFlagDocumentOpen, false, true, null);
            _documentOpenedEvent.Fire += DocumentOpenedEvent_Fire;
            _documentSavedEvent = events.AddDocumentEvent((int)MmEventFlag.mmEventFlagDocumentSave, false, true, null);
            _documentSavedEvent.Fire += DocumentSavedEvent_Fire;
            _documentActivatedEvent = events.AddDocumentEvent((int)MmEventFlag.mmEventFlagDocumentActivate, false, true, null);
            _documentActivatedEvent.Fire += DocumentActivatedEvent_Fire;
            _documentDeactivatedEvent = events.AddDocumentEvent((int)MmEventFlag.mmEventFlagDocumentDeactivate, false, true, null);
            _documentDeactivatedEvent.Fire += DocumentDeactivatedEvent_Fire;
            _topicSelectedEvent = events.AddDocumentEvent((int)MmEventFlag.mmEventFlagSelectionChanged, false, true, null);
            _topicSelectedEvent.Fire += TopicSelectedEvent_Fire;

            _linkManager.BeforeHyperlinkOpened += LinkManager_BeforeHyperlinkOpened;
            _linkManager.BeforeUrlOpened += LinkManager_BeforeUrlOpened;
            _linkManager.BeforeAttachmentOpened += LinkManager_BeforeAttachmentOpened;

            _ribbonBarManager.CommandAutoViewHyperLinks.Click += CommandViewHyperlinks_Click;
            _ribbonBarManager.CommandAutoViewHyperLinks.UpdateState += CommandHyperLinks_UpdateState;
            _ribbonBarManager.CommandAutoViewAttachments.Click += CommandViewAttachments_Click;
            _ribbonBarManager.CommandAutoViewAttachments.UpdateState += CommandAttachments_UpdateState;
            _ribbonBarManager.CommandOpenHyperlinkExternally.Click += CommandOpenHyperlinkExternally_Click;
            _ribbonBarManager.CommandOpenHyperlinkExternally.UpdateState += CommandOpenHyperlinkExternally_UpdateState;
            _ribbonBarManager.CommandOpenHyperlinkExternallyManageDialog.Click += CommandOpenHyperlinkExternally_Click;
            _ribbonBarManager.CommandOpenHyperlinkExternallyManageDialog.UpdateState += CommandOpenHyperlinkExternally_UpdateState;
            _ribbonBarManager.CommandOpenHyperlinkInBrowserManageDialog.Click += CommandOpenHyperlinkInBrowser_Click;
            _ribbonBarManager.CommandOpenHyperlinkInBrowserManageDialog.UpdateState += CommandOpenHyperlinkInBrowser_UpdateState;
            for (int i = 0; i < _ribbonBarManager.CommandsOpenAttachmentExternally.Count; i++)
            {
                var handler = new AttachmentSelectionHanlder(_appHelper, this);
                handler.Attach(_ribbonBarManager.CommandsOpenAttachmentExternally[i], i);
                _ribbonBarManager.CommandsOpenAttachmentExternally[i].UpdateState += CommandOpenAttachmentExternally_UpdateState;
                _attachmentSelectionHanlders.Add(handler);
            }

            if (ViewerForm != null)
            {
                ViewerForm.OnUrlLoading += ViewerForm_OnUrlLoading;
                ViewerForm.OnHideViewerPane += ViewerForm_OnHideViewerPane;
            }

            _appHelper.AddSettingsPane();
        }

        private void ReleaseEvents()
        {
            Event[] documentEvents = { _documentClosedEvent, _documentAddedEvent, _documentOpenedEvent, _documentSavedEvent,
                                       _documentActivatedEvent, _documentDeactivatedEvent, _topicSelectedEvent };
            if (_documentClosedEvent != null) _documentClosedEvent.Fire -= DocumentClosedEvent_Fire;
            if (_documentAddedEvent != null) _documentAddedEvent.Fire -= DocumentAddedEvent_Fire;
            if (_documentOpenedEvent != null) _documentOpenedEvent.Fire -= DocumentOpenedEvent_Fire;
            if (_documentSavedEvent != null) _documentSavedEvent.Fire -= DocumentSavedEvent_Fire;
            if (_documentActivatedEvent != null) _documentActivatedEvent.Fire -= DocumentActivatedEvent_Fire;
            if (_documentDeactivatedEvent != null) _documentDeactivatedEvent.Fire -= DocumentDeactivatedEvent_Fire;
            if (_topicSelectedEvent != null) _topicSelectedEvent.Fire -= TopicSelectedEvent_Fire;
            foreach (Event documentEvent in documentEvents)
            {
                if (documentEvent != null) documentEvent.Delete();
            }

            if (_linkManager != null)
            {
                _linkManager.BeforeHyperlinkOpened -= LinkManager_BeforeHyperlinkOpened;
                _linkManager.BeforeUrlOpened -= LinkManager_BeforeUrlOpened;
                _linkManager.BeforeAttachmentOpened -= LinkManager_BeforeAttachmentOpened;
            }

            if (_ribbonBarManager.CommandAutoViewHyperLinks != null)
            {
                _ribbonBarManager.CommandAutoViewHyperLinks.Click -= CommandViewHyperlinks_Click;
                _ribbonBarManager.CommandAutoViewHyperLinks.UpdateState -= CommandHyperLinks_UpdateState;
                _ribbonBarManager.CommandAutoViewAttachments.Click -= CommandViewAttachments_Click;
                _ribbonBarManager.CommandAutoViewAttachments.UpdateState -= CommandAttachments_UpdateState;
                _ribbonBarManager.CommandOpenHyperlinkExternally.Click -= CommandOpenHyperlinkExternally_Click;
                _ribbonBarManager.CommandOpenHyperlinkExternally.UpdateState -= CommandOpenHyperlinkExternally_UpdateState;
                _ribbonBarManager.CommandOpenHyperlinkExternallyManageDialog.Click -= CommandOpenHyperlinkExternally_Click;
                _ribbonBarManager.CommandOpenHyperlinkExternallyManageDialog.UpdateState -= CommandOpenHyperlinkExternally_UpdateState;
                _ribbonBarManager.CommandOpenHyperlinkInBrowserManageDialog.Click -= CommandOpenHyperlinkInBrowser_Click;
                _ribbonBarManager.CommandOpenHyperlinkInBrowserManageDialog.UpdateState -= CommandOpenHyperlinkInBrowser_UpdateState;
            }
            foreach (Command command in _ribbonBarManager.CommandsOpenAttachmentExternally)
            {
                if (command != null) command.UpdateState -= CommandOpenAttachmentExternally_UpdateState;
            }
            foreach (AttachmentSelectionHanlder handler in _attachmentSelectionHanlders)
            {
                handler.Dispose();
            }
            _attachmentSelectionHanlders.Clear();

            if (ViewerForm != null)
            {
                ViewerForm.OnUrlLoading -= ViewerForm_OnUrlLoading;
                ViewerForm.OnHideViewerPane -= ViewerForm_OnHideViewerPane;
            }
        }

        private partial class AttachmentSelectionHanlder
        {
            /// <summary>Makes the command open the topic's attachment at the 0-based index outside the host.</summary>
            public void Attach(Command cmd, int attachmentIndex)
            {
                _cmd = cmd;
                _attachmentIndex = attachmentIndex;
                _cmd.Click += cmd_Click;
            }

            public void Dispose()
            {
                if (_cmd != null)
                {
                    _cmd.Click -= cmd_Click;
                }
                _cmd = null;
                _appHelper = null;
                _viewerComponent = null;
            }
        }
    }
}
