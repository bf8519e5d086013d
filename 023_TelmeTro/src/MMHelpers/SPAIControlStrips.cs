/*
 * Registers a control strip type with the host, using an icon file, and gives it a two-item
 * context menu. The menu items open the selected topic's stored view or edit URL, in the embedded
 * browser when its add-in is enabled and in an external browser otherwise. Connect throws if
 * registration fails. Disconnect unregisters the type, deletes both commands, and releases and
 * nulls every held reference even when those steps fail. Registration and unregistration both
 * build the strip type URI with GetExternalSPControlStripUri, so the two always match.
 */
using System;
using Elnerex.MindManager.Interop;
using System.IO;

namespace TelmeTro.MMHelpers
{
    public class SPAIControlStrips
    {
        /// <summary>
        /// Appended to MMUtils.BaseAddInUri to form the strip type URI.
        /// </summary>
        public const string SPExternalStripQualifier = "//ControlStrips//SPExternalStrip";

        /// <summary>
        /// Assigned only when registration succeeds, so it stays null if
        /// registerExternalSPControlStrip throws.
        /// </summary>
        private ControlStripType _spControlStripType = null;
        private ControlStripTypeRegistry _controlStripRegistry = null;
        private Command _cmdGotoViewLink;
        private Command _cmdGotoEditLink;

        public void Connect(Application app)
        {
            Logging.Log("Connecting SP Control Strip");
            // Kept in a field so registerExternalSPControlStrip can use it and Disconnect can
            // release it.
            _controlStripRegistry = app.ControlStripTypeRegistry;

            // Throws on a blank or missing icon path or on a registry failure. The friendly name
            // and menu setup below are then skipped, and the exception reaches Connect's caller.
            registerExternalSPControlStrip();

            Logging.Log("Setting control strip friendly name.");
            _spControlStripType.FriendlyName = TelmeTro.ControlStripIcon_ToolTip;

            // The strip's menu: the item's view and edit links.
            _cmdGotoViewLink = app.Commands.Add(TelmeTroAddIn.AddInProgId, MMUtils.GetInternalCommandName("View item"));
            _cmdGotoViewLink.Caption = "View item";
            // Click opens the view URL. UpdateCommand rewrites the tooltip from whichever topic is
            // selected at that moment.
            _cmdGotoViewLink.Click += _cmdGotoViewLink_Click;
            _cmdGotoViewLink.UpdateState += _cmdGotoViewLink_UpdateState;
            _cmdGotoViewLink.UpdateCommand += _cmdGotoViewLink_UpdateCommand;
            _spControlStripType.ContextMenu.AddButton(_cmdGotoViewLink);

            _cmdGotoEditLink = app.Commands.Add(TelmeTroAddIn.AddInProgId, MMUtils.GetInternalCommandName("Edit item"));
            _cmdGotoEditLink.Caption = "Edit item";
            _cmdGotoEditLink.Click += _cmdGotoEditLink_Click;
            _cmdGotoEditLink.UpdateState += _cmdGotoEditLink_UpdateState;
            _cmdGotoEditLink.UpdateCommand += _cmdGotoEditLink_UpdateCommand;
            _spControlStripType.ContextMenu.AddButton(_cmdGotoEditLink);
            // A plain click on the strip shows this menu.
            _spControlStripType.ShowContextMenuOnClick = true;
        }

        public void UpdateTooltip(Topic aTopic)
        {

        }
        #region control strip commands

        private void _cmdGotoEditLink_Click()
        {
            gotoTopicLink(true);
        }

        /// <summary>
        /// The command is always enabled, whatever is selected. gotoTopicLink does nothing when no
        /// topic is selected.
        /// </summary>
        private void _cmdGotoEditLink_UpdateState(ref bool pEnabled, ref bool pChecked)
        {
            pEnabled = true;
        }


        /// <summary>
        /// The tooltip is rebuilt each time the host updates the command. The selected topic is
        /// released in finally even if reading its URL throws.
        /// </summary>
        private void _cmdGotoEditLink_UpdateCommand()
        {
            Topic topic = null;
            try
            {
                topic = MMUtils.GetSelectedTopic();
                string itemUrl = getItemUrl(topic, true);
                _cmdGotoEditLink.ToolTip = "The item's SharePoint URL:  " + itemUrl;
            }
            finally
            {
                Elnerex.ComUtilities.Release(topic);
            }
        }

        private void _cmdGotoViewLink_Click()
        {
            gotoTopicLink(false);
        }

        private void _cmdGotoViewLink_UpdateState(ref bool pEnabled, ref bool pChecked)
        {
            pEnabled = true;
        }

        private void _cmdGotoViewLink_UpdateCommand()
        {
            Topic topic = null;
            try
            {
                topic = MMUtils.GetSelectedTopic();
                string itemUrl = getItemUrl(topic, false);
                _cmdGotoViewLink.ToolTip = "The item's SharePoint URL:  " + itemUrl;
            }
            finally
            {
                Elnerex.ComUtilities.Release(topic);
            }
        }

        #endregion

        /// <summary>
        /// unregisterExternalControlStrip only logs its own errors, so the command deletes still
        /// run. The null-conditional calls skip commands that Connect never created.
        /// </summary>
        public void Disconnect(Application app)
        {
            try
            {
                unregisterExternalControlStrip(app);
                _cmdGotoViewLink?.Delete();
                _cmdGotoEditLink?.Delete();
            }
            finally
            {
                Elnerex.ComUtilities.Release(_spControlStripType);
                _spControlStripType = null;

                Elnerex.ComUtilities.Release(_cmdGotoViewLink);
                _cmdGotoViewLink = null;

                Elnerex.ComUtilities.Release(_cmdGotoEditLink);
                _cmdGotoEditLink = null;

                Elnerex.ComUtilities.Release(_controlStripRegistry);
                _controlStripRegistry = null;
            }
        }

        /// <summary>
        /// Collects one error message from three cases: a blank path, a missing file, or an
        /// exception from the registry. It throws a new exception carrying only that message, so
        /// the original exception type and stack are not kept.
        /// </summary>
        private void registerExternalSPControlStrip()
        {
            var regSuccess = true;
            var regErr = "";
            try
            {
                Logging.Log("Registering Control Strip");
                string spControlStripPath = MMUtils.GetSpaiControlStripIcon();
                Logging.Log("Icon Path is " + spControlStripPath);

                if (Utils.IsBlank(spControlStripPath))
                {
                    Logging.Log("icon path is blank!");
                    regErr = "SharePoint control strip icon path is blank.";
                    regSuccess = false;
                }
                else if (!File.Exists(spControlStripPath))
                {
                    Logging.Log("icon path not found!");
                    regErr = Utils.StringFormat(TelmeTro.ErrMsg_CantFindControlStipIcon, spControlStripPath);
                    regSuccess = false;
                }
                else
                {
                    _spControlStripType = _controlStripRegistry.RegisterControlStripType(GetExternalSPControlStripUri(), spControlStripPath, false);
                }
            }
            catch (Exception ex)
            {
                regErr = ex.Message;
                regSuccess = false;
            }

            if (!regSuccess)
            {
                throw new Exception(regErr);
            }
        }

        /// <summary>
        /// Reads the registry from the application again instead of using the cached field. A
        /// failure is only logged, so Disconnect carries on.
        /// </summary>
        private void unregisterExternalControlStrip(Application app)
        {
            try
            {
                // Uses the same URI that registration used, so the same strip type is removed.
                app.ControlStripTypeRegistry.UnRegisterControlStripType(GetExternalSPControlStripUri());
            }
            catch (Exception ex)
            {
                Logging.LogException(ex, "Unregistering SharePoint External Control strip.");
            }
        }

        public static string GetExternalSPControlStripUri()
        {
            return MMUtils.BaseAddInUri + SPExternalStripQualifier;
        }


        /// <summary>
        /// gotoEdit selects the edit URL attribute over the view URL attribute. With no selected
        /// topic nothing opens. The topic reference is released in every case.
        /// </summary>
        private void gotoTopicLink(bool gotoEdit)
        {
            Topic topic = null;
            try
            {
                topic = MMUtils.GetSelectedTopic();
                if (topic != null)
                {
                    string targetUrl = getItemUrl(topic, gotoEdit);
                    // The embedded browser is used only when its add-in was found at
                    // initialization.
                    if (MMAppContext.Instance.EmbeddedBrowser.IsBrowserAddInEnabled)
                    {
                        //invoke in MM
                        MMAppContext.Instance.EmbeddedBrowser.InvokeMMBrowser(targetUrl);
                    }
                    else
                    {
                        //invoke external browser
                        Utils.OpenInExternalBrowser(targetUrl);
                    }
                }
            }
            finally
            {
                Elnerex.ComUtilities.Release(topic);
            }
        }

        /// <summary>
        /// Returns the value stored in the topic's ItemEditUrl or ItemViewUrl attribute.
        /// </summary>
        private string getItemUrl(Topic aTopic, bool useEdit)
        {
            string targetUrl = "";
            if (useEdit)
            {
                targetUrl = MMTopic.GetTopicAttrVal(aTopic, MMTopic.TopicAttrs.ItemEditUrl);
            }
            else
            {
                targetUrl = MMTopic.GetTopicAttrVal(aTopic, MMTopic.TopicAttrs.ItemViewUrl);
            }
            return targetUrl;
        }
    }
}
