/*
 * Registers the add-in's commands with the host application and keeps the two auto-view flags
 * persisted through RegistryHelper. Initalize must run first. It creates five named commands plus
 * a fixed set of attachment commands, each with a caption and tooltip from the string resources
 * and bound to a dynamic menu, then loads the flags. Dispose writes the flags back, then releases
 * and clears every command reference.
 */
using Elnerex.MindManager.Interop;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Resources;

namespace MindManagerViewer
{
    public class RibbonBarManager : IDisposable
    {
        /// <summary>
        /// Number of OpenAttachmentOutsideMM commands created up front; each starts hidden in its
        /// dynamic menu.
        /// </summary>
        const int _maxOpenAttachmentCommandsNum = 16;

        Elnerex.MindManager.Interop.RibbonGroup ViewerGroup = null;
        [CLSCompliant(false)] public Command CommandAutoViewHyperLinks = null;
        [CLSCompliant(false)] public Command CommandAutoViewAttachments = null;
        [CLSCompliant(false)] public Command CommandOpenHyperlinkExternally = null;
        [CLSCompliant(false)] public Command CommandOpenHyperlinkExternallyManageDialog = null;
        [CLSCompliant(false)] public Command CommandOpenHyperlinkInBrowserManageDialog = null;
        [CLSCompliant(false)] public List<Command> CommandsOpenAttachmentExternally = new List<Command>();
        private ApplicationHelper _appHelper = null;
        
        /// <summary>
        /// Both flags default to true and keep that value if Initalize never reaches the registry
        /// read.
        /// </summary>
        private bool _viewHyperlinks = true;
        private bool _viewAttachments = true;

        public RibbonBarManager(ApplicationHelper helper)
        {
            _appHelper = helper;            
        }

        public void Initalize()
        {
            // Commands are added before the registry read, so a failure here throws
            // InitializeException and leaves both flags at their defaults.
            AddButtonsToRibbonGroup();
            RegistryHelper.GetRegistrySettings(out _viewHyperlinks, out _viewAttachments);
        }

        /// <summary>
        /// Setting these only changes the in-memory flag; the registry is written once, in Dispose.
        /// </summary>
        public bool AutoViewHyperlinks
        {
            get { return _viewHyperlinks; }
            set { _viewHyperlinks = value; }
        }

        public bool AutoViewAttachments
        {
            get { return _viewAttachments; }
            set { _viewAttachments = value; }
        }

        private void AddButtonsToRibbonGroup()
        {
            try
            {
                // Strings are looked up under the Mm8Browser.StringResources.ResStr base name in
                // this assembly, for the thread's current UI culture.
                var r = new ResourceManager("Mm8Browser.StringResources.ResStr", Assembly.GetExecutingAssembly());

                // Every command here is registered under the same add-in name,
                // "Elnerex.Mm8Browser.AddIn". Only the second argument tells the commands apart.
                CommandAutoViewHyperLinks = _appHelper.Application.Commands.Add("Elnerex.Mm8Browser.AddIn", "EnableHyperlinks");
                CommandAutoViewHyperLinks.AutomaticCallbackContext = true;
                CommandAutoViewHyperLinks.Caption = r.GetString("hyperLinksInViewer");
                // The image is referenced by path: a file under AllForms.TEMPFOLDER named after
                // the embedded resource.
                CommandAutoViewHyperLinks.LargeImagePath = Path.Combine(AllForms.TEMPFOLDER, "Mm8Browser.Resources.png.Browser_attach.png");
                CommandAutoViewHyperLinks.ToolTip = r.GetString("hyperLinksInViewer");
                CommandAutoViewHyperLinks.FeedbackName = "Use build-in browser for Links"; // DO NOT localize !
                CommandAutoViewHyperLinks.SetDynamicMenu(MmDynamicMenu.mmDynamicMenuRibbonHyperlink, true);

                CommandAutoViewAttachments = _appHelper.Application.Commands.Add("Elnerex.Mm8Browser.AddIn", "EnableAttachments");
                CommandAutoViewAttachments.AutomaticCallbackContext = true;
                CommandAutoViewAttachments.Caption = r.GetString("attachmentsInViewer");
                CommandAutoViewAttachments.LargeImagePath = Path.Combine(AllForms.TEMPFOLDER, "Mm8Browser.Resources.jpg.Browser_viewHyperlinks.png");
                CommandAutoViewAttachments.ToolTip = r.GetString("attachmentsInViewer");
                CommandAutoViewAttachments.FeedbackName = "Use build-in browser for Attachments"; // DO NOT localize !
                CommandAutoViewAttachments.SetDynamicMenu(MmDynamicMenu.mmDynamicMenuRibbonAttachment, true);

                CommandOpenHyperlinkExternally = _appHelper.Application.Commands.Add("Elnerex.Mm8Browser.AddIn", "OpenHyperlinkOutsideMM");
                CommandOpenHyperlinkExternally.AutomaticCallbackContext = true;
                CommandOpenHyperlinkExternally.Caption = r.GetString("OpenHyperlinkOutsideMM");
                CommandOpenHyperlinkExternally.ToolTip = r.GetString("OpenHyperlinkOutsideMM");
                CommandOpenHyperlinkExternally.SetDynamicMenu(MmDynamicMenu.mmDynamicMenuContextHyperlink, true);

                // The in-browser and external manage commands both attach to
                // mmDynamicMenuContextHyperlinkOpen.
                CommandOpenHyperlinkInBrowserManageDialog = _appHelper.Application.Commands.Add("Elnerex.Mm8Browser.AddIn", "ManageOpenHyperlinkInBrowser");
                CommandOpenHyperlinkInBrowserManageDialog.AutomaticCallbackContext = true;
                CommandOpenHyperlinkInBrowserManageDialog.Caption = r.GetString("ManageOpenHyperlinkInBrowser");
                CommandOpenHyperlinkInBrowserManageDialog.ToolTip = r.GetString("ManageOpenHyperlinkInBrowser");
                CommandOpenHyperlinkInBrowserManageDialog.SetDynamicMenu(MmDynamicMenu.mmDynamicMenuContextHyperlinkOpen, true);

                CommandOpenHyperlinkExternallyManageDialog = _appHelper.Application.Commands.Add("Elnerex.Mm8Browser.AddIn", "ManageOpenHyperlinkOutsideMM");
                CommandOpenHyperlinkExternallyManageDialog.AutomaticCallbackContext = true;
                CommandOpenHyperlinkExternallyManageDialog.Caption = r.GetString("ManageOpenHyperlinkOutsideMM");
                CommandOpenHyperlinkExternallyManageDialog.ToolTip = r.GetString("ManageOpenHyperlinkOutsideMM");
                CommandOpenHyperlinkExternallyManageDialog.SetDynamicMenu(MmDynamicMenu.mmDynamicMenuContextHyperlinkOpen, true);

                // Creates commands named OpenAttachmentOutsideMM0 through
                // OpenAttachmentOutsideMM15; the byte cast holds because i stays below 16. Each is
                // hidden with VisibleInDynamicMenu false and appended to
                // CommandsOpenAttachmentExternally in creation order, so list index i matches name
                // suffix i.
                for (int i = 0; i < _maxOpenAttachmentCommandsNum; i++)
                {
                    Command comm = _appHelper.Application.Commands.Add("Elnerex.Mm8Browser.AddIn", "OpenAttachmentOutsideMM" + ((Byte)i).ToString());
                    comm.AutomaticCallbackContext = true;
                    comm.Caption = r.GetString("OpenAttachmentOutsideMM");
                    comm.ToolTip = r.GetString("OpenAttachmentOutsideMM");
                    comm.SetDynamicMenu(MmDynamicMenu.mmDynamicMenuContextAttachment, true);
                    comm.VisibleInDynamicMenu = false;
                    CommandsOpenAttachmentExternally.Add(comm);
                }

                r.ReleaseAllResources();

                Log.Logger.Info("Buttons to ribbon tab added.");
            }
            catch (Exception ex)
            {
                // Any failure from the first Commands.Add onward is logged with the exception and
                // replaced by InitializeException. Commands created before the failure stay in
                // their fields, and Dispose still releases them.
                Log.Logger.Error("Error adding button to ribbon group. [AddButtonstoRibbonGroup].", ex);
                throw new InitializeException();
            }//catch
        }

        public void Dispose()
        {
            // The flags are saved before any command is released, so they are written even if a
            // release later throws.
            RegistryHelper.SaveRegistrySettings(_viewHyperlinks, _viewAttachments);

            Utility.Release(CommandAutoViewHyperLinks);
            Utility.Release(CommandAutoViewAttachments);
            Utility.Release(CommandOpenHyperlinkExternally);
            Utility.Release(CommandOpenHyperlinkExternallyManageDialog);
            Utility.Release(CommandOpenHyperlinkInBrowserManageDialog);
            foreach (Command comm in CommandsOpenAttachmentExternally)
                Utility.Release(comm);
            Utility.Release(ViewerGroup);
            CommandAutoViewHyperLinks = null;
            CommandAutoViewAttachments = null;
            CommandOpenHyperlinkExternally = null;
            CommandOpenHyperlinkExternallyManageDialog = null;
            CommandOpenHyperlinkInBrowserManageDialog = null;
            // The list keeps its length; each entry is nulled in place rather than removed.
            for (int i = 0; i < CommandsOpenAttachmentExternally.Count; i++)
                CommandsOpenAttachmentExternally[i] = null;
            ViewerGroup = null;
        }
    }
}
