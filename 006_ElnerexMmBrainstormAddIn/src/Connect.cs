/*
 * Connects the brainstorming add-in to its host application through the IDTExtensibility2
 * lifecycle. OnConnection stores the host application in shared mdlUtil and mdlMapAPI state,
 * builds a ribbon group with a two-part button and five commands, creates MainForm, hosts it in a
 * task pane, and subscribes to document events. The command properties' setters wire the Click and
 * UpdateState handlers, and most of those handlers drive the task pane and MainForm.
 * OnBeginShutdown saves the card deck if it changed. OnDisconnection tears down the pane,
 * commands, event object and ribbon group, and clears the shared references.
 */
using Extensibility;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Elnerex.MmBrainstormAddIn.My;
using System;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace Elnerex.MmBrainstormAddIn
{
    /// <summary>The object for implementing an Add-in.</summary>
    /// <seealso class='IDTExtensibility2' />
    [ProgId("Elnerex.MmBrainstormAddIn.23")]
    [Guid("FD0920C0-0867-4369-BB67-34793A62A715")]
    public class Connect : IDTExtensibility2
    {
        /// <summary>
        /// Set when the object is constructed and set again at the start of OnConnection.
        /// </summary>
        private DateTime startTime;

        /// <summary>
        /// The task pane that hosts MainForm. OnConnection creates it, the UpdateState and Click
        /// handlers read it without a null check, and OnDisconnection deletes it, so those handlers
        /// depend on OnConnection having run first.
        /// </summary>
        private Elnerex.MindManager.Interop.TaskPane m_applicationtaskpane;
        private object o_addInInstance;
        /// <summary>
        /// Backing fields for the command properties below. Assigning through the property, not the
        /// field, is what attaches and detaches the Click and UpdateState handlers.
        /// </summary>
        [AccessedThroughProperty("mmCommand")]
        private Elnerex.MindManager.Interop.Command _mmCommand;
        [AccessedThroughProperty("mmCommand2")]
        private Elnerex.MindManager.Interop.Command _mmCommand2;
        [AccessedThroughProperty("mmChallenge")]
        private Elnerex.MindManager.Interop.Command _mmChallenge;
        [AccessedThroughProperty("mmIdea")]
        private Elnerex.MindManager.Interop.Command _mmIdea;
        [AccessedThroughProperty("mmInspiration")]
        private Elnerex.MindManager.Interop.Command _mmInspiration;
        /// <summary>
        /// Backing field for eventHandler. Its setter moves the Fire subscription to whatever value
        /// is stored.
        /// </summary>
        [AccessedThroughProperty("eventHandler")]
        private Elnerex.MindManager.Interop.Event _eventHandler;
        /// <summary>
        /// Text and image resource names read in the constructor. addinimage supplies the ribbon
        /// group icon and the small command icon, and addinimagelarge supplies the large command
        /// icon.
        /// </summary>
        private string addintext;
        private string addinimage;
        private string addinimagelarge;
        private Elnerex.MindManager.Interop.CommandBar bsCommandBar;
        private Elnerex.MindManager.Interop.ribbonTab mmmenubutton;
        private Elnerex.MindManager.Interop.RibbonGroup mmribbongroup;
        /// <summary>
        /// The two-part ribbon button created in OnConnection. Its drop-down holds mmCommand2, a
        /// separator and the three sub-commands.
        /// </summary>
        private Elnerex.MindManager.Interop.Control mmribbonbutton;
        /// <summary>
        /// The single MainForm for the add-in's lifetime. OnConnection creates it only while it is
        /// still null.
        /// </summary>
        private MainForm mform;

        public Connect()
        {
            startTime = DateAndTime.Now;
            // Assigning through the property runs its setter, which has no earlier subscription to
            // remove at this point.
            eventHandler = null;
            addintext = MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.connectName;
            addinimage = MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.connectImage1;
            // The small and large images both come from the connectImage1 resource.
            addinimagelarge = MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.connectImage1;
            mform = null;
        }

        /// <summary>
        /// Each accessor is synchronized on this instance. The setter unhooks UpdateState and Click
        /// from the old command before storing the new one, then hooks them to it. Assigning null
        /// therefore detaches the handlers, and assigning the same command again still leaves
        /// exactly one subscription.
        /// </summary>
        private Elnerex.MindManager.Interop.Command mmCommand
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _mmCommand;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_mmCommand != null)
                {
                    _mmCommand.UpdateState -= mmCommand_UpdateState;
                    _mmCommand.Click -= mmCommand_Click;
                }

                _mmCommand = value;

                if (_mmCommand != null)
                {
                    _mmCommand.UpdateState += mmCommand_UpdateState;
                    _mmCommand.Click += mmCommand_Click;
                }
            }
        }

        /// <summary>
        /// Same unhook-then-hook pattern as mmCommand, wired to the mmCommand2 handlers. The three
        /// properties that follow repeat it for their own handlers.
        /// </summary>
        private Elnerex.MindManager.Interop.Command mmCommand2
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _mmCommand2;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_mmCommand2 != null)
                {
                    _mmCommand2.UpdateState -= mmCommand2_UpdateState;
                    _mmCommand2.Click -= mmCommand2_Click;
                }

                _mmCommand2 = value;

                if (_mmCommand2 != null)
                {
                    _mmCommand2.UpdateState += mmCommand2_UpdateState;
                    _mmCommand2.Click += mmCommand2_Click;
                }
            }
        }

        private Elnerex.MindManager.Interop.Command mmChallenge
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _mmChallenge;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_mmChallenge != null)
                {
                    _mmChallenge.UpdateState -= mmChallenge_UpdateState;
                    _mmChallenge.Click -= mmChallenge_Click;
                }

                _mmChallenge = value;

                if (_mmChallenge != null)
                {
                    _mmChallenge.UpdateState += mmChallenge_UpdateState;
                    _mmChallenge.Click += mmChallenge_Click;
                }
            }
        }

        private Elnerex.MindManager.Interop.Command mmIdea
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _mmIdea;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_mmIdea != null)
                {
                    _mmIdea.UpdateState -= mmIdea_UpdateState;
                    _mmIdea.Click -= mmIdea_Click;
                }

                _mmIdea = value;

                if (_mmIdea != null)
                {
                    _mmIdea.UpdateState += mmIdea_UpdateState;
                    _mmIdea.Click += mmIdea_Click;
                }
            }
        }

        private Elnerex.MindManager.Interop.Command mmInspiration
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _mmInspiration;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_mmInspiration != null)
                {
                    _mmInspiration.UpdateState -= mmInspiration_UpdateState;
                    _mmInspiration.Click -= mmInspiration_Click;
                }

                _mmInspiration = value;

                if (_mmInspiration != null)
                {
                    _mmInspiration.UpdateState += mmInspiration_UpdateState;
                    _mmInspiration.Click += mmInspiration_Click;
                }
            }
        }

        /// <summary>
        /// Protected virtual, so a subclass can override it. The setter moves the Fire subscription
        /// from the old event object to the new one.
        /// </summary>
        protected virtual Elnerex.MindManager.Interop.Event eventHandler
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _eventHandler;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_eventHandler != null)
                    _eventHandler.Fire -= eventHandler_Fire;

                _eventHandler = value;

                if (_eventHandler != null)
                    _eventHandler.Fire += eventHandler_Fire;
            }
        }

        /// <summary>Implements the OnBeginShutdown method of the IDTExtensibility2 interface. 
        /// Receives notification that the host application is being unloaded.</summary>
        /// <param name='custom'>Array of parameters that are host application specific.</param>
        /// <seealso class='IDTExtensibility2' />
        public void OnBeginShutdown(ref Array custom)
        {
            if (mdlMapAPI.deckchanged) // Saving the deck to its file currently in array deck
            {
                // The deck file name comes from the fileCards resource and is resolved through
                // MAGetLocalDataPath. DeckSave receives it by reference.
                string sfile = mdlMapAPI.MAGetLocalDataPath(MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.fileCards);
                mdlCards.DeckSave(ref sfile);
            }
        }

        /// <summary>Implements the OnAddInsUpdate method of the IDTExtensibility2 interface. 
        /// Receives notification that the collection of Add-ins has changed.</summary>
        /// <param name='custom'>Array of parameters that are host application specific.</param>
        /// <seealso class='IDTExtensibility2' />
        public void OnAddInsUpdate(ref Array custom)
        {
        }

        /// <summary>Implements the OnStartupComplete method of the IDTExtensibility2 interface. 
        /// Receives notification that the host application has completed loading.</summary>
        /// <param name='custom'>Array of parameters that are host application specific.</param>
        /// <seealso class='IDTExtensibility2' />
        public void OnStartupComplete(ref Array custom)
        {
        }

        /// <summary>Implements the OnDisconnection method of the IDTExtensibility2 interface. 
        /// Receives notification that the Add-in is being unloaded.</summary>
        /// <param name='RemoveMode'>Describes how the Add-in is being unloaded.</param>
        /// <param name='custom'>Array of parameters that are host application specific.</param>
        /// <seealso class='IDTExtensibility2' />
        public void OnDisconnection(ext_DisconnectMode RemoveMode, ref Array custom)
        {
            // The shared application and pane references in mdlMapAPI are cleared before the pane
            // they point to is deleted.
            mdlMapAPI.setMMapp(null, null);

            // Delete is called without a null check, so this requires that OnConnection created
            // the pane.
            m_applicationtaskpane.Delete();
            m_applicationtaskpane = null;

            // Each release reads through a property getter, so the backing fields keep their
            // references. mmCommand, which backs the two-part button, is released last, after the
            // event object.
            ComUtilities.Release(mmCommand2);
            ComUtilities.Release(mmChallenge);
            ComUtilities.Release(mmIdea);
            ComUtilities.Release(mmInspiration);

            ComUtilities.Release(eventHandler);

            ComUtilities.Release(mmCommand);

            // The ribbon group is deleted only after the commands are released. Its field is then
            // cleared, so a later OnConnection looks the group up by URI or adds it again.
            mmribbongroup.Delete();
            mmribbongroup = null;

            mdlUtil.m_ApplicationWindow = null;
            mdlUtil.m_ApplicationObject = null;
            o_addInInstance = null;
            GC.Collect(); // necessary to release COM objects for .NET Framework
        }

        /// <summary>
        /// Deletes a ribbon control and sets the caller's variable to null through the ref
        /// parameter. A null button is ignored. A failed Delete is only written to the trace, with
        /// the button's caption as the category.
        /// </summary>
        public void DeleteButton(ref Elnerex.MindManager.Interop.Control button)
        {
            if (button != null)
            {
                try
                {
                    button.Delete();
                }
                catch (Exception ex)
                {
                    ProjectData.SetProjectError(ex);
                    Exception ex2 = ex;
                    Trace.WriteLine("cannot delete button", button.Caption);
                    ProjectData.ClearProjectError();
                }

                button = null;
            }
        }

        /// <summary>Implements the OnConnection method of the IDTExtensibility2 interface. 
        /// Receives notification that the Add-in is being loaded.</summary>
        /// <param name='application'>Root object of the host application.</param>
        /// <param name='connectMode'>Describes how the Add-in is being loaded.</param>
        /// <param name='addInInst'>Object representing this Add-in.</param>
        /// <param name='custom'>Array of parameters that are host application specific.</param>
        /// <seealso class='IDTExtensibility2' />
        public void OnConnection(object application, ext_ConnectMode connectMode, object addInInst, ref Array custom)
        {
            // The trace timing runs from here to the end of this method.
            startTime = DateAndTime.Now;
            mdlUtil.p_Trace("Start timing " + Conversions.ToString(DateAndTime.TimeOfDay));

            // Stores the host in mdlUtil so other modules can reach it, and looks up the WinForms
            // Form for the host's window handle.
            mdlUtil.m_ApplicationObject = (Elnerex.MindManager.Interop.Application)application;
            mdlUtil.m_ApplicationWindow = (Form)Control.FromHandle((IntPtr)mdlUtil.m_ApplicationObject.hWnd);
            o_addInInstance = RuntimeHelpers.GetObjectValue(addInInst);
            // mdlMapAPI first receives the application without a pane. It is given the pane once
            // the pane exists further down.
            mdlMapAPI.setMMapp(mdlUtil.m_ApplicationObject, null);

            // READ THE CurrentCulture OF THE MINDMANAGER APP - so we get localized X/m strings
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(mdlUtil.m_ApplicationObject.MindManagerLanguage);

            // RIBBON
            int mformhwnd;
            // Reused for each icon path resolved through MAGetImagePath below.
            string imagepath;

            // The group is placed on the host's built-in advanced ribbon tab and identified by a
            // fixed custom URI.
            Elnerex.MindManager.Interop.ribbonTab advanced_tab = mdlUtil.m_ApplicationObject.Ribbon.Tabs.FindRibbonTab(Elnerex.MindManager.Interop.MmRibbonTab.mmRibbonTabAdvanced);
            string uri = @"http://www.elnerex.com/MindManager/Ribbon/2007/BrainstormGroup";
            mmribbongroup = advanced_tab.Groups.FindRibbonGroupByUri(uri); // existing? when re-loading the Add-In
            if (ReferenceEquals(mmribbongroup, null))
            {
                // Add the mm "Brainstorm" ribbon group with our custom URI and icon
                mmribbongroup = advanced_tab.Groups.Add(advanced_tab.Groups.Count, MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.connectName, uri, mdlMapAPI.MAGetImagePath(addinimage));
            }

            // Looks for a leftover control named after the add-in. Only an index above zero counts
            // as found and is deleted, so a result of zero leaves the group untouched.
            int index = mmribbongroup.GroupControls.FindByName(MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.connectName);
            if (index > 0)
            {
                // Control left over from an earlier load; delete it
                mmribbongroup.GroupControls[index].Delete();
            }

            // Create the mmCommand: "Brainstorm"
            mmCommand = mdlUtil.m_ApplicationObject.Commands.Add("Elnerex.MmBrainstormAddIn", "brainstorm");
            // The caption carries the keytip resource on a second line after a newline. The
            // tooltip likewise joins ttconnect1 and the add-in name.
            mmCommand.Caption = MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.connectName + "\n" + MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.mmBrainstormingCmdKeytip;
            mmCommand.ToolTip = MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.ttconnect1 + "\n" + MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.connectName;
            // Small and large images are resolved from separate fields, which the constructor set
            // to the same resource.
            imagepath = mdlMapAPI.MAGetImagePath(addinimage);
            mmCommand.ImagePath = imagepath;
            imagepath = mdlMapAPI.MAGetImagePath(addinimagelarge);
            mmCommand.LargeImagePath = imagepath;

            // Create the mmCommand2: "Session-planning"
            mmCommand2 = mdlUtil.m_ApplicationObject.Commands.Add("Elnerex.MmBrainstormAddIn", "brainstorm2");
            // Each sub-command uses one resolved path for both its small and large image.
            mmCommand2.Caption = MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.mmCommand2;
            imagepath = mdlMapAPI.MAGetImagePath(MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.mmCommand2Image);
            mmCommand2.ImagePath = imagepath;
            mmCommand2.LargeImagePath = imagepath;

            // Create Sub-menu Command: "Challenge this Session"
            mmChallenge = mdlUtil.m_ApplicationObject.Commands.Add("Elnerex.MmBrainstormAddIn", "challenge");
            mmChallenge.Caption = MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.mmChallenge;
            imagepath = mdlMapAPI.MAGetImagePath(MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.mmChallengeImage);
            mmChallenge.ImagePath = imagepath;
            mmChallenge.LargeImagePath = imagepath;

            // Create Sub-menu Command: "Idea"
            mmIdea = mdlUtil.m_ApplicationObject.Commands.Add("Elnerex.MmBrainstormAddIn", "idea");
            mmIdea.Caption = MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.mmIdea;
            imagepath = mdlMapAPI.MAGetImagePath(MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.mmIdeaImage);
            mmIdea.ImagePath = imagepath;
            mmIdea.LargeImagePath = imagepath;

            // Create Sub-menu Command: "Inspiration"
            mmInspiration = mdlUtil.m_ApplicationObject.Commands.Add("Elnerex.MmBrainstormAddIn", "inspiration");
            mmInspiration.Caption = MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.mmInspiration;
            imagepath = mdlMapAPI.MAGetImagePath(MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.mmInspirationImage);
            mmInspiration.ImagePath = imagepath;
            mmInspiration.LargeImagePath = imagepath;

            // mmCommand becomes the main part of a two-part button. The drop-down is filled in
            // this order: mmCommand2, a separator, then Challenge, Idea and Inspiration.
            mmribbonbutton = mmribbongroup.GroupControls.AddTwoPartButton(mmCommand);

            mmribbonbutton.Controls.AddButton(mmCommand2);
            mmribbonbutton.Controls.AddSeparator();
            mmribbonbutton.Controls.AddButton(mmChallenge);
            mmribbonbutton.Controls.AddButton(mmIdea);
            mmribbonbutton.Controls.AddButton(mmInspiration);

            // While the Add-In is loaded the first form always is needed, not only when first initialised and each time
            // the Add-In is clicked on in the ribbon bar
            if (Information.IsNothing(mform))
            {
                // Reading Handle creates the form's window, and that handle becomes the pane's
                // content. The add-in name is passed for both text arguments.
                mform = new MainForm();
                imagepath = mdlMapAPI.MAGetImagePath(MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.mmbrainstorm16Image);
                mformhwnd = mform.Handle.ToInt32();
                m_applicationtaskpane = mdlUtil.m_ApplicationObject.TaskPanes.Add(mformhwnd, imagepath, MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.connectName, MmBrainstormAddIn.My.Resources.MmBrainstormAddIn.connectName);
                bool isvalid = m_applicationtaskpane.IsValid;
                // mdlMapAPI is reset, then given the application together with the new pane,
                // replacing the pane-less registration made earlier.
                mdlMapAPI.setMMapp(null, null);
                mdlMapAPI.setMMapp((Elnerex.MindManager.Interop.Application)mdlUtil.m_ApplicationObject, m_applicationtaskpane);
            }

            // The pane tab is shown and the width set to 280 on every connection, whether or not
            // the pane was just created.
            m_applicationtaskpane.TabVisible = true;
            m_applicationtaskpane.Width = 280;

            // allows the form selection to be checked on selection changes in the Map window without the form being there
            mform.SetMode(1);

            // The flag value and the two true arguments are passed to AddDocumentEvent as they
            // stand. Assigning the result through eventHandler hooks eventHandler_Fire to it.
            int eventFlags = 526792;
            eventHandler = mdlUtil.m_ApplicationObject.Events.AddDocumentEvent(eventFlags, true, true, null);
            mdlUtil.p_Trace("End timing at " + Conversions.ToString(DateAndTime.TimeOfDay));
        }

        /// <summary>
        /// The host passes enabled and checked by reference and reads back the values set here. The
        /// command is enabled unless the trial has expired, and it is checked while the task pane
        /// is activated.
        /// </summary>
        private void mmCommand_UpdateState(ref bool enabled, ref bool @checked)
        {
            enabled = !mdlUtil.f_IsExpiredTrial();
            @checked = m_applicationtaskpane.IsActivated;
        }

        /// <summary>
        /// Same state as mmCommand, so both entries reflect the pane's activation.
        /// </summary>
        private void mmCommand2_UpdateState(ref bool enabled, ref bool @checked)
        {
            enabled = !mdlUtil.f_IsExpiredTrial();
            @checked = m_applicationtaskpane.IsActivated;
        }

        private void mmChallenge_UpdateState(ref bool enabled, ref bool @checked)
        {
            // Unlike the other commands, Challenge stays enabled after the trial expires, and it
            // is never checked.
            enabled = true;
            @checked = false;
        }

        private void mmIdea_UpdateState(ref bool enabled, ref bool @checked)
        {
            // Uses the same trial check as the main command but is never shown as checked.
            enabled = !mdlUtil.f_IsExpiredTrial();
            @checked = false;
        }

        private void mmInspiration_UpdateState(ref bool enabled, ref bool @checked)
        {
            enabled = !mdlUtil.f_IsExpiredTrial();
            @checked = false;
        }

        /// <summary>
        /// The first click activates the pane and shows the form. Later clicks toggle the pane's
        /// visibility, for example visible becomes hidden and the next click shows it again. The
        /// tab is made visible in every case.
        /// </summary>
        private void mmCommand_Click()
        {
            if (!m_applicationtaskpane.IsActivated)
            {
                m_applicationtaskpane.Activate();
                mform.Show();
            }
            else
            {
                m_applicationtaskpane.Visible = !m_applicationtaskpane.Visible;
            }

            m_applicationtaskpane.TabVisible = true;
        }

        /// <summary>
        /// Same behaviour as mmCommand_Click, so the session-planning entry also opens or toggles
        /// the pane.
        /// </summary>
        private void mmCommand2_Click()
        {
            if (!m_applicationtaskpane.IsActivated)
            {
                m_applicationtaskpane.Activate();
                mform.Show();
            }
            else
            {
                m_applicationtaskpane.Visible = !m_applicationtaskpane.Visible;
            }

            m_applicationtaskpane.TabVisible = true;
        }

        /// <summary>
        /// Does nothing until the form exists. Otherwise it asks MainForm to show its challenge
        /// dialog.
        /// </summary>
        private void mmChallenge_Click()
        {
            if (Information.IsNothing(mform))
            {
                return;
            }

            mform.dlgChallengeShow();
        }

        /// <summary>
        /// Uses the same guard as mmChallenge_Click before opening the idea entry dialog.
        /// </summary>
        private void mmIdea_Click()
        {
            if (Information.IsNothing(mform))
            {
                return;
            }

            mform.dlgEnterIdeasShow();
        }

        private void mmInspiration_Click()
        {
            // When the pane is not yet activated, its visibility is read before Activate and the
            // form is reset. If the pane was hidden, that hidden state is written back afterwards.
            if (!m_applicationtaskpane.IsActivated)
            {
                bool visible = m_applicationtaskpane.Visible;
                m_applicationtaskpane.Activate();
                mform.ResetForm();
                if (!visible)
                    m_applicationtaskpane.Visible = visible;
            }

            m_applicationtaskpane.TabVisible = true;
            if (Information.IsNothing(mform))
            {
                return;
            }

            // After the pane tab is made visible, the form is switched to mode 2 and then the card
            // dialog is opened.
            mform.SetMode(2);
            mform.dlgCardShow();
        }

        /// <summary>
        /// Receives the document events subscribed in OnConnection and passes only the flag to
        /// MainForm. Timing, source and extra are ignored, and events arriving before the form
        /// exists are dropped.
        /// </summary>
        private void eventHandler_Fire(int flag, Elnerex.MindManager.Interop.MmEventTime timing, object source, ref object extra)
        {
            if (Information.IsNothing(mform))
            {
                return;
            }

            mform.MMHandleSelectionEvent(flag);
        }
    }
}
