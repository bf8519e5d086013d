/*
 * Hooks an add-in into the host through IDTExtensibility2: OnConnection registers commands, adds a
 * ribbon group to the Advanced tab and subscribes to document events, and OnDisconnection releases
 * the commands and removes the ribbon controls. The ribbon holds one main button with a "new"
 * button and two popup menus. Each menu has twenty fixed command slots plus a disabled
 * placeholder, and their captions and visibility are refilled from the saved views that
 * `views.ViewsLoad` reads from the current map. Clicking slot n opens the shared `MainForm` at
 * view index n; the View menu passes false and the Add menu passes true. Commands must exist
 * before `UpdateViewAddCommands` or `p_SubscribeCommandEvents` touch them, and both run before the
 * ribbon buttons are placed.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Elnerex.MindManager.Interop;
using Elnerex.MmAnalyticViewsAddIn.My;
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;

namespace Elnerex.MmAnalyticViewsAddIn
{
    [ProgId("Elnerex.MmAnalyticViewsAddIn.23"), Guid("B6FC5456-8602-47DD-89A7-9BF0306851E0")]
    public class Connect : Extensibility.IDTExtensibility2
    {
        /// <summary>
        /// Set to the current time by the constructor and again when OnConnection begins.
        /// </summary>
        private DateTime startTime;
        private MmEdition currentedition;
        /// <summary>
        /// Add-in instance handed over by the host in OnConnection and set back to null in
        /// OnDisconnection.
        /// </summary>
        private object o_addInInstance;
        /// <summary>
        /// Backing fields for the host commands, each created once in OnConnection or
        /// CreateViewAddCommands with an id from f_NextCommandId and released one by one in
        /// OnDisconnection.
        /// </summary>
        private Command _RibbonCommand;
        private Command _NewCommand;
        private Command _ManageTemplatesCommand;
        private Command _NoSavedViewsCommand;
        private Command _ViewCommandEmpty;
        private Command _AddCommandEmpty;
        /// <summary>
        /// View-menu slots: slot n shows the caption of saved view n and forwards n to MainForm
        /// with the add flag false.
        /// </summary>
        private Command _ViewCommand0;
        private Command _ViewCommand1;
        private Command _ViewCommand2;
        private Command _ViewCommand3;
        private Command _ViewCommand4;
        private Command _ViewCommand5;
        private Command _ViewCommand6;
        private Command _ViewCommand7;
        private Command _ViewCommand8;
        private Command _ViewCommand9;
        private Command _ViewCommand10;
        private Command _ViewCommand11;
        private Command _ViewCommand12;
        private Command _ViewCommand13;
        private Command _ViewCommand14;
        private Command _ViewCommand15;
        private Command _ViewCommand16;
        private Command _ViewCommand17;
        private Command _ViewCommand18;
        private Command _ViewCommand19;
        /// <summary>
        /// Add-menu slots: these mirror the View slots index for index, but their clicks pass the
        /// add flag as true.
        /// </summary>
        private Command _AddCommand0;
        private Command _AddCommand1;
        private Command _AddCommand2;
        private Command _AddCommand3;
        private Command _AddCommand4;
        private Command _AddCommand5;
        private Command _AddCommand6;
        private Command _AddCommand7;
        private Command _AddCommand8;
        private Command _AddCommand9;
        private Command _AddCommand10;
        private Command _AddCommand11;
        private Command _AddCommand12;
        private Command _AddCommand13;
        private Command _AddCommand14;
        private Command _AddCommand15;
        private Command _AddCommand16;
        private Command _AddCommand17;
        private Command _AddCommand18;
        private Command _AddCommand19;
        /// <summary>
        /// Number of saved views last returned by views.ViewsLoad for the current map, or 0 when
        /// there is no map. Slot n is visible only while n &lt; viewscount, so with 25 views slots
        /// 0-19 show and views 20-24 have no menu entry.
        /// </summary>
        private int viewscount;
        /// <summary>
        /// Document-event subscription created in OnConnection; its Fire event drives
        /// eventHandler_Fire.
        /// </summary>
        private Event _eventHandler;
        /// <summary>
        /// Group appended to the Advanced ribbon tab; OnDisconnection deletes it after its buttons.
        /// </summary>
        private RibbonGroup mmribbongroup;
        private Control RibbonButton;
        private Control ViewRibbonButton;
        private Control AddRibbonButton;
        /// <summary>
        /// Ribbon controls of the View popup, index 0-19 for the slots and 20 for the placeholder;
        /// the array is sized 22 by the constructor.
        /// </summary>
        private Control[] ViewCommandbutton;
        private Control[] AddCommandButton;
        /// <summary>
        /// Holds the views loaded from the current map; ViewRead(n).analyticsview supplies the
        /// caption of slot n in both menus.
        /// </summary>
        private mdlViewData views;
        /// <summary>
        /// One form shared by the "new" button and all 40 slots; created in OnConnection if absent
        /// and destroyed in OnDisconnection.
        /// </summary>
        private MainForm mform;
        /// <summary>
        /// Empty until the first p_SetLanguage call, which caches the host language name here.
        /// </summary>
        private string languageName = "";
        /// <summary>
        /// Counter behind f_NextCommandId; every command this class adds takes the next value.
        /// </summary>
        private int commandCounter = 0;

        /// <summary>
        /// Prepares the state that OnConnection relies on: both control arrays and the views
        /// container must exist before CreateViewAddCommands loads views and before buttons are
        /// stored.
        /// </summary>
        public Connect()
        {
            this.startTime = DateAndTime.Now;
            this.viewscount = 0;
            this.eventHandler = (Event)null;
            this.ViewCommandbutton = new Control[22];
            this.AddCommandButton = new Control[22];
            this.views = new mdlViewData();
            this.mform = (MainForm)null;
        }

        /// <summary>
        /// Private wrappers over the backing fields; the rest of the class reads and writes
        /// commands only through these, including OnDisconnection's release calls.
        /// </summary>
        private Command RibbonCommand
        {
            get
            {
                return this._RibbonCommand;
            }
            set
            {
                this._RibbonCommand = value;
            }
        }

        private Command NewCommand
        {
            get
            {
                return this._NewCommand;
            }
            set
            {
                this._NewCommand = value;
            }
        }

        private Command ManageTemplatesCommand
        {
            get
            {
                return this._ManageTemplatesCommand;
            }
            set
            {
                this._ManageTemplatesCommand = value;
            }
        }

        private Command NoSavedViewsCommand
        {
            get
            {
                return this._NoSavedViewsCommand;
            }
            set
            {
                this._NoSavedViewsCommand = value;
            }
        }

        /// <summary>
        /// Placeholder commands shown in each menu only when there are no saved views; their
        /// UpdateState handler keeps them disabled.
        /// </summary>
        private Command ViewCommandEmpty
        {
            get
            {
                return this._ViewCommandEmpty;
            }
            set
            {
                this._ViewCommandEmpty = value;
            }
        }

        private Command AddCommandEmpty
        {
            get
            {
                return this._AddCommandEmpty;
            }
            set
            {
                this._AddCommandEmpty = value;
            }
        }

        /// <summary>
        /// Slot properties ViewCommand0 to ViewCommand19 are listed in the same order that
        /// p_SubscribeCommandEvents pairs with the click handlers.
        /// </summary>
        private Command ViewCommand0
        {
            get
            {
                return this._ViewCommand0;
            }
            set
            {
                this._ViewCommand0 = value;
            }
        }

        private Command ViewCommand1
        {
            get
            {
                return this._ViewCommand1;
            }
            set
            {
                this._ViewCommand1 = value;
            }
        }

        private Command ViewCommand2
        {
            get
            {
                return this._ViewCommand2;
            }
            set
            {
                this._ViewCommand2 = value;
            }
        }

        private Command ViewCommand3
        {
            get
            {
                return this._ViewCommand3;
            }
            set
            {
                this._ViewCommand3 = value;
            }
        }

        private Command ViewCommand4
        {
            get
            {
                return this._ViewCommand4;
            }
            set
            {
                this._ViewCommand4 = value;
            }
        }

        private Command ViewCommand5
        {
            get
            {
                return this._ViewCommand5;
            }
            set
            {
                this._ViewCommand5 = value;
            }
        }

        private Command ViewCommand6
        {
            get
            {
                return this._ViewCommand6;
            }
            set
            {
                this._ViewCommand6 = value;
            }
        }

        private Command ViewCommand7
        {
            get
            {
                return this._ViewCommand7;
            }
            set
            {
                this._ViewCommand7 = value;
            }
        }

        private Command ViewCommand8
        {
            get
            {
                return this._ViewCommand8;
            }
            set
            {
                this._ViewCommand8 = value;
            }
        }

        private Command ViewCommand9
        {
            get
            {
                return this._ViewCommand9;
            }
            set
            {
                this._ViewCommand9 = value;
            }
        }

        private Command ViewCommand10
        {
            get
            {
                return this._ViewCommand10;
            }
            set
            {
                this._ViewCommand10 = value;
            }
        }

        private Command ViewCommand11
        {
            get
            {
                return this._ViewCommand11;
            }
            set
            {
                this._ViewCommand11 = value;
            }
        }

        private Command ViewCommand12
        {
            get
            {
                return this._ViewCommand12;
            }
            set
            {
                this._ViewCommand12 = value;
            }
        }

        private Command ViewCommand13
        {
            get
            {
                return this._ViewCommand13;
            }
            set
            {
                this._ViewCommand13 = value;
            }
        }

        private Command ViewCommand14
        {
            get
            {
                return this._ViewCommand14;
            }
            set
            {
                this._ViewCommand14 = value;
            }
        }

        private Command ViewCommand15
        {
            get
            {
                return this._ViewCommand15;
            }
            set
            {
                this._ViewCommand15 = value;
            }
        }

        private Command ViewCommand16
        {
            get
            {
                return this._ViewCommand16;
            }
            set
            {
                this._ViewCommand16 = value;
            }
        }

        private Command ViewCommand17
        {
            get
            {
                return this._ViewCommand17;
            }
            set
            {
                this._ViewCommand17 = value;
            }
        }

        private Command ViewCommand18
        {
            get
            {
                return this._ViewCommand18;
            }
            set
            {
                this._ViewCommand18 = value;
            }
        }

        private Command ViewCommand19
        {
            get
            {
                return this._ViewCommand19;
            }
            set
            {
                this._ViewCommand19 = value;
            }
        }

        /// <summary>
        /// Slot properties AddCommand0 to AddCommand19 follow the View slots in
        /// p_SubscribeCommandEvents, so their positions there are 20 to 39.
        /// </summary>
        private Command AddCommand0
        {
            get
            {
                return this._AddCommand0;
            }
            set
            {
                this._AddCommand0 = value;
            }
        }

        private Command AddCommand1
        {
            get
            {
                return this._AddCommand1;
            }
            set
            {
                this._AddCommand1 = value;
            }
        }

        private Command AddCommand2
        {
            get
            {
                return this._AddCommand2;
            }
            set
            {
                this._AddCommand2 = value;
            }
        }

        private Command AddCommand3
        {
            get
            {
                return this._AddCommand3;
            }
            set
            {
                this._AddCommand3 = value;
            }
        }

        private Command AddCommand4
        {
            get
            {
                return this._AddCommand4;
            }
            set
            {
                this._AddCommand4 = value;
            }
        }

        private Command AddCommand5
        {
            get
            {
                return this._AddCommand5;
            }
            set
            {
                this._AddCommand5 = value;
            }
        }

        private Command AddCommand6
        {
            get
            {
                return this._AddCommand6;
            }
            set
            {
                this._AddCommand6 = value;
            }
        }

        private Command AddCommand7
        {
            get
            {
                return this._AddCommand7;
            }
            set
            {
                this._AddCommand7 = value;
            }
        }

        private Command AddCommand8
        {
            get
            {
                return this._AddCommand8;
            }
            set
            {
                this._AddCommand8 = value;
            }
        }

        private Command AddCommand9
        {
            get
            {
                return this._AddCommand9;
            }
            set
            {
                this._AddCommand9 = value;
            }
        }

        private Command AddCommand10
        {
            get
            {
                return this._AddCommand10;
            }
            set
            {
                this._AddCommand10 = value;
            }
        }

        private Command AddCommand11
        {
            get
            {
                return this._AddCommand11;
            }
            set
            {
                this._AddCommand11 = value;
            }
        }

        private Command AddCommand12
        {
            get
            {
                return this._AddCommand12;
            }
            set
            {
                this._AddCommand12 = value;
            }
        }

        private Command AddCommand13
        {
            get
            {
                return this._AddCommand13;
            }
            set
            {
                this._AddCommand13 = value;
            }
        }

        private Command AddCommand14
        {
            get
            {
                return this._AddCommand14;
            }
            set
            {
                this._AddCommand14 = value;
            }
        }

        private Command AddCommand15
        {
            get
            {
                return this._AddCommand15;
            }
            set
            {
                this._AddCommand15 = value;
            }
        }

        private Command AddCommand16
        {
            get
            {
                return this._AddCommand16;
            }
            set
            {
                this._AddCommand16 = value;
            }
        }

        private Command AddCommand17
        {
            get
            {
                return this._AddCommand17;
            }
            set
            {
                this._AddCommand17 = value;
            }
        }

        private Command AddCommand18
        {
            get
            {
                return this._AddCommand18;
            }
            set
            {
                this._AddCommand18 = value;
            }
        }

        private Command AddCommand19
        {
            get
            {
                return this._AddCommand19;
            }
            set
            {
                this._AddCommand19 = value;
            }
        }

        /// <summary>
        /// Protected virtual, so a derived class can override where the event subscription is
        /// stored.
        /// </summary>
        protected virtual Event eventHandler
        {
            get
            {
                return this._eventHandler;
            }
            set
            {
                this._eventHandler = value;
            }
        }

        /// <summary>
        /// Required by IDTExtensibility2; this add-in does no work at host shutdown start.
        /// </summary>
        public void OnBeginShutdown(ref Array custom)
        {
        }

        /// <summary>
        /// Required by IDTExtensibility2; changes to the add-in list are ignored.
        /// </summary>
        public void OnAddInsUpdate(ref Array custom)
        {
        }

        /// <summary>
        /// Required by IDTExtensibility2; all setup is done in OnConnection instead.
        /// </summary>
        public void OnStartupComplete(ref Array custom)
        {
        }

        /// <summary>
        /// Tears down what OnConnection built: all 46 command references and the event subscription
        /// are released first, then the form, then the ribbon controls, and finally the host
        /// reference held by mdlMapAPI is cleared.
        /// </summary>
        public void OnDisconnection(Extensibility.ext_DisconnectMode RemoveMode, ref Array custom)
        {
            ComUtilities.Release((object)this.RibbonCommand);
            ComUtilities.Release((object)this.NewCommand);
            ComUtilities.Release((object)this.ManageTemplatesCommand);
            ComUtilities.Release((object)this.NoSavedViewsCommand);
            ComUtilities.Release((object)this.ViewCommandEmpty);
            ComUtilities.Release((object)this.AddCommandEmpty);
            ComUtilities.Release((object)this.ViewCommand0);
            ComUtilities.Release((object)this.ViewCommand1);
            ComUtilities.Release((object)this.ViewCommand2);
            ComUtilities.Release((object)this.ViewCommand3);
            ComUtilities.Release((object)this.ViewCommand4);
            ComUtilities.Release((object)this.ViewCommand5);
            ComUtilities.Release((object)this.ViewCommand6);
            ComUtilities.Release((object)this.ViewCommand7);
            ComUtilities.Release((object)this.ViewCommand8);
            ComUtilities.Release((object)this.ViewCommand9);
            ComUtilities.Release((object)this.ViewCommand10);
            ComUtilities.Release((object)this.ViewCommand11);
            ComUtilities.Release((object)this.ViewCommand12);
            ComUtilities.Release((object)this.ViewCommand13);
            ComUtilities.Release((object)this.ViewCommand14);
            ComUtilities.Release((object)this.ViewCommand15);
            ComUtilities.Release((object)this.ViewCommand16);
            ComUtilities.Release((object)this.ViewCommand17);
            ComUtilities.Release((object)this.ViewCommand18);
            ComUtilities.Release((object)this.ViewCommand19);
            ComUtilities.Release((object)this.AddCommand0);
            ComUtilities.Release((object)this.AddCommand1);
            ComUtilities.Release((object)this.AddCommand2);
            ComUtilities.Release((object)this.AddCommand3);
            ComUtilities.Release((object)this.AddCommand4);
            ComUtilities.Release((object)this.AddCommand5);
            ComUtilities.Release((object)this.AddCommand6);
            ComUtilities.Release((object)this.AddCommand7);
            ComUtilities.Release((object)this.AddCommand8);
            ComUtilities.Release((object)this.AddCommand9);
            ComUtilities.Release((object)this.AddCommand10);
            ComUtilities.Release((object)this.AddCommand11);
            ComUtilities.Release((object)this.AddCommand12);
            ComUtilities.Release((object)this.AddCommand13);
            ComUtilities.Release((object)this.AddCommand14);
            ComUtilities.Release((object)this.AddCommand15);
            ComUtilities.Release((object)this.AddCommand16);
            ComUtilities.Release((object)this.AddCommand17);
            ComUtilities.Release((object)this.AddCommand18);
            ComUtilities.Release((object)this.AddCommand19);
            ComUtilities.Release((object)this.eventHandler);
            // The form is created only in OnConnection, so it is checked before Destroy and
            // Dispose are called.
            if (this.mform != null)
            {
                this.mform.Destroy();
                this.mform.Dispose();
                this.mform = (MainForm)null;
            }
            this.o_addInInstance = (object)null;
            // Items are removed from the main button before it is deleted, which also clears the
            // two popup menus nested inside it.
            this.RibbonButton.RemoveAllItems();
            this.RibbonButton.Delete();
            this.RibbonButton = (Control)null;
            ComUtilities.Release((object)this.ViewRibbonButton);
            ComUtilities.Release((object)this.AddRibbonButton);
            // The group is deleted only after its controls are gone, then dropped so no reference
            // to it remains.
            this.mmribbongroup.Delete();
            this.mmribbongroup = (RibbonGroup)null;
            // Clears the application and task pane passed to mdlMapAPI in OnConnection, matching
            // the call made there.
            mdlMapAPI.setMMapp((Application)null, (TaskPane)null);
            // Forces a collection so wrappers that are no longer referenced can be finalized now,
            // not at some later point while the host keeps running.
            GC.Collect();
        }

        /// <summary>
        /// Builds the add-in's presence in the host. The steps run in this order: host reference,
        /// UI culture, ribbon group, fixed commands, slot commands, menu refresh, handler wiring,
        /// ribbon buttons, form, and document events. Handlers and buttons both need the commands
        /// to exist already.
        /// </summary>
        public void OnConnection(object application, Extensibility.ext_ConnectMode connectMode, object addInInst, ref Array custom)
        {
            this.startTime = DateAndTime.Now;
            mdlUtil.p_Trace("OnConnection() started");
            this.o_addInInstance = addInInst;
            // The host application is handed to mdlMapAPI before any command or ribbon work; no
            // task pane is passed here.
            mdlMapAPI.setMMapp((Application)application, (TaskPane)null);
            // Sets the UI culture before any resource string is read, so captions and tooltips
            // below come from the host's language.
            this.p_SetLanguage();
            Elnerex.MindManager.Interop.ribbonTab _Tab = mdlUtil.m_ApplicationObject.Ribbon.Tabs.FindRibbonTab(Elnerex.MindManager.Interop.MmRibbonTab.mmRibbonTabAdvanced);
            // Adding at index Count appends the group after the tab's existing groups; its caption
            // and small image come from resources.
            this.mmribbongroup = _Tab.Groups.Add(_Tab.Groups.Count, Elnerex.MmAnalyticViewsAddIn.My.Resources.MmAnalyticViewsAddIn.ribbonCommand, "http://www.vendor.example/MindManager/Ribbon/2007/AnalasysGroup", mdlMapAPI.MAGetImagePath(Elnerex.MmAnalyticViewsAddIn.My.Resources.MmAnalyticViewsAddIn.mmCommand3Image, true));
            // A control named "analytics" in the new group is looked up and deleted when the
            // returned index is greater than zero.
            int _ind = this.mmribbongroup.GroupControls.FindByName("analytics");
            if (_ind > 0)
                this.mmribbongroup.GroupControls[_ind].Delete();
            // Ids run in creation order: this command gets "AnalyticViewsCmd1", NewCommand 2,
            // ManageTemplatesCommand 3, NoSavedViewsCommand 4, then CreateViewAddCommands takes 5
            // to 46.
            this.RibbonCommand = mdlUtil.m_ApplicationObject.Commands.Add("Elnerex.MmAnalyticViewsAddIn", this.f_NextCommandId());
            // Caption and tooltip each join two resource strings with a line break.
            this.RibbonCommand.Caption = Elnerex.MmAnalyticViewsAddIn.My.Resources.MmAnalyticViewsAddIn.ribbonCommand + "\n" + Elnerex.MmAnalyticViewsAddIn.My.Resources.MmAnalyticViewsAddIn.ribbonCommandKeytip;
            this.RibbonCommand.ToolTip = Elnerex.MmAnalyticViewsAddIn.My.Resources.MmAnalyticViewsAddIn.ribbonTooltip + "\n" + Elnerex.MmAnalyticViewsAddIn.My.Resources.MmAnalyticViewsAddIn.ribbonCommand;
            this.RibbonCommand.ImagePath = mdlMapAPI.MAGetImagePath(Elnerex.MmAnalyticViewsAddIn.My.Resources.MmAnalyticViewsAddIn.mmCommand3Image, true);
            this.RibbonCommand.LargeImagePath = mdlMapAPI.MAGetImagePath(Elnerex.MmAnalyticViewsAddIn.My.Resources.MmAnalyticViewsAddIn.mmCommand3Image, false);
            this.NewCommand = mdlUtil.m_ApplicationObject.Commands.Add("Elnerex.MmAnalyticViewsAddIn", this.f_NextCommandId());
            this.NewCommand.Caption = Elnerex.MmAnalyticViewsAddIn.My.Resources.MmAnalyticViewsAddIn.mmCommand;
            this.NewCommand.ImagePath = mdlMapAPI.MAGetImagePath(Elnerex.MmAnalyticViewsAddIn.My.Resources.MmAnalyticViewsAddIn.mmCommand1Image, true);
            this.ManageTemplatesCommand = mdlUtil.m_ApplicationObject.Commands.Add("Elnerex.MmAnalyticViewsAddIn", this.f_NextCommandId());
            this.ManageTemplatesCommand.Caption = Elnerex.MmAnalyticViewsAddIn.My.Resources.MmAnalyticViewsAddIn.mmCommand11;
            this.ManageTemplatesCommand.ToolTip = Elnerex.MmAnalyticViewsAddIn.My.Resources.MmAnalyticViewsAddIn.ttconnect11;
            this.NoSavedViewsCommand = mdlUtil.m_ApplicationObject.Commands.Add("Elnerex.MmAnalyticViewsAddIn", this.f_NextCommandId());
            this.NoSavedViewsCommand.Caption = Elnerex.MmAnalyticViewsAddIn.My.Resources.MmAnalyticViewsAddIn.mmCommand21;
            this.NoSavedViewsCommand.ToolTip = Elnerex.MmAnalyticViewsAddIn.My.Resources.MmAnalyticViewsAddIn.ttconnect21;
            // Creates the 42 slot and placeholder commands and loads the first captions; must
            // precede UpdateViewAddCommands, which dereferences every slot.
            this.CreateViewAddCommands();
            // Sets each slot's VisibleInDynamicMenu from viewscount, which CreateViewAddCommands
            // does not do.
            this.UpdateViewAddCommands();
            // Handlers are attached only after every command exists, since the slot array built
            // there holds the command references as they are at this moment.
            this.p_SubscribeCommandEvents();
            // The main button and its sub-controls are all added at position 0 of their
            // containers.
            this.RibbonButton = this.mmribbongroup.GroupControls.AddButton(this.RibbonCommand, 0);
            this.RibbonButton.Controls.AddButton(this.NewCommand, 0);
            // View popup: 20 slot buttons in order, then the placeholder stored at index 20 of
            // ViewCommandbutton.
            this.ViewRibbonButton = this.RibbonButton.Controls.AddPopupMenu(Elnerex.MmAnalyticViewsAddIn.My.Resources.MmAnalyticViewsAddIn.mmCommand3, 0);
            this.ViewCommandbutton[0] = this.ViewRibbonButton.Controls.AddButton(this.ViewCommand0, 0);
            this.ViewCommandbutton[1] = this.ViewRibbonButton.Controls.AddButton(this.ViewCommand1, 0);
            this.ViewCommandbutton[2] = this.ViewRibbonButton.Controls.AddButton(this.ViewCommand2, 0);
            this.ViewCommandbutton[3] = this.ViewRibbonButton.Controls.AddButton(this.ViewCommand3, 0);
            this.ViewCommandbutton[4] = this.ViewRibbonButton.Controls.AddButton(this.ViewCommand4, 0);
            this.ViewCommandbutton[5] = this.ViewRibbonButton.Controls.AddButton(this.ViewCommand5, 0);
            this.ViewCommandbutton[6] = this.ViewRibbonButton.Controls.AddButton(this.ViewCommand6, 0);
            this.ViewCommandbutton[7] = this.ViewRibbonButton.Controls.AddButton(this.ViewCommand7, 0);
            this.ViewCommandbutton[8] = this.ViewRibbonButton.Controls.AddButton(this.ViewCommand8, 0);
            this.ViewCommandbutton[9] = this.ViewRibbonButton.Controls.AddButton(this.ViewCommand9, 0);
            this.ViewCommandbutton[10] = this.ViewRibbonButton.Controls.AddButton(this.ViewCommand10, 0);
            this.ViewCommandbutton[11] = this.ViewRibbonButton.Controls.AddButton(this.ViewCommand11, 0);
            this.ViewCommandbutton[12] = this.ViewRibbonButton.Controls.AddButton(this.ViewCommand12, 0);
            this.ViewCommandbutton[13] = this.ViewRibbonButton.Controls.AddButton(this.ViewCommand13, 0);
            this.ViewCommandbutton[14] = this.ViewRibbonButton.Controls.AddButton(this.ViewCommand14, 0);
            this.ViewCommandbutton[15] = this.ViewRibbonButton.Controls.AddButton(this.ViewCommand15, 0);
            this.ViewCommandbutton[16] = this.ViewRibbonButton.Controls.AddButton(this.ViewCommand16, 0);
            this.ViewCommandbutton[17] = this.ViewRibbonButton.Controls.AddButton(this.ViewCommand17, 0);
            this.ViewCommandbutton[18] = this.ViewRibbonButton.Controls.AddButton(this.ViewCommand18, 0);
            this.ViewCommandbutton[19] = this.ViewRibbonButton.Controls.AddButton(this.ViewCommand19, 0);
            this.ViewCommandbutton[20] = this.ViewRibbonButton.Controls.AddButton(this.ViewCommandEmpty, 0);
            // Add popup, built the same way as the View popup, with AddCommandEmpty stored at
            // index 20.
            this.AddRibbonButton = this.RibbonButton.Controls.AddPopupMenu(Elnerex.MmAnalyticViewsAddIn.My.Resources.MmAnalyticViewsAddIn.mmCommand2, 0);
            this.AddCommandButton[0] = this.AddRibbonButton.Controls.AddButton(this.AddCommand0, 0);
            this.AddCommandButton[1] = this.AddRibbonButton.Controls.AddButton(this.AddCommand1, 0);
            this.AddCommandButton[2] = this.AddRibbonButton.Controls.AddButton(this.AddCommand2, 0);
            this.AddCommandButton[3] = this.AddRibbonButton.Controls.AddButton(this.AddCommand3, 0);
            this.AddCommandButton[4] = this.AddRibbonButton.Controls.AddButton(this.AddCommand4, 0);
            this.AddCommandButton[5] = this.AddRibbonButton.Controls.AddButton(this.AddCommand5, 0);
            this.AddCommandButton[6] = this.AddRibbonButton.Controls.AddButton(this.AddCommand6, 0);
            this.AddCommandButton[7] = this.AddRibbonButton.Controls.AddButton(this.AddCommand7, 0);
            this.AddCommandButton[8] = this.AddRibbonButton.Controls.AddButton(this.AddCommand8, 0);
            this.AddCommandButton[9] = this.AddRibbonButton.Controls.AddButton(this.AddCommand9, 0);
            this.AddCommandButton[10] = this.AddRibbonButton.Controls.AddButton(this.AddCommand10, 0);
            this.AddCommandButton[11] = this.AddRibbonButton.Controls.AddButton(this.AddCommand11, 0);
            this.AddCommandButton[12] = this.AddRibbonButton.Controls.AddButton(this.AddCommand12, 0);
            this.AddCommandButton[13] = this.AddRibbonButton.Controls.AddButton(this.AddCommand13, 0);
            this.AddCommandButton[14] = this.AddRibbonButton.Controls.AddButton(this.AddCommand14, 0);
            this.AddCommandButton[15] = this.AddRibbonButton.Controls.AddButton(this.AddCommand15, 0);
            this.AddCommandButton[16] = this.AddRibbonButton.Controls.AddButton(this.AddCommand16, 0);
            this.AddCommandButton[17] = this.AddRibbonButton.Controls.AddButton(this.AddCommand17, 0);
            this.AddCommandButton[18] = this.AddRibbonButton.Controls.AddButton(this.AddCommand18, 0);
            this.AddCommandButton[19] = this.AddRibbonButton.Controls.AddButton(this.AddCommand19, 0);
            this.AddCommandButton[20] = this.AddRibbonButton.Controls.AddButton(this.AddCommandEmpty, 0);
            // Reuses an existing form if one is already set; otherwise the form shared by all
            // click handlers is created here.
            if (Information.IsNothing((object)this.mform))
                this.mform = new MainForm();
            // The mask is passed unchanged to AddDocumentEvent; eventHandler_Fire then branches on
            // single flag values.
            int _eventTypeMask = 526792;
            this.eventHandler = mdlUtil.m_ApplicationObject.Events.AddDocumentEvent(_eventTypeMask, true, true, null);
            // Every event fired by this subscription reaches eventHandler_Fire.
            this.eventHandler.Fire += this.eventHandler_Fire;
            mdlUtil.p_Trace("OnConnection() finished");
        }

        /// <summary>
        /// Subscribes the commands' handlers (the VB WithEvents wiring of the commands). Every View and Add
        /// slot is enabled, refreshes both menus on UpdateCommand and opens its view on Click.
        /// </summary>
        private void p_SubscribeCommandEvents()
        {
            this.RibbonCommand.UpdateState += this.RibbonCommand_UpdateState;
            this.NewCommand.UpdateState += this.NewCommand_UpdateState;
            this.NewCommand.Click += this.NewCommand_Click;
            this.ManageTemplatesCommand.UpdateState += this.ManageTemplatesCommand_UpdateState;
            this.NoSavedViewsCommand.UpdateState += this.NoSavedViewsCommand_UpdateState;
            this.ViewCommandEmpty.UpdateState += this.EmptyCommand_UpdateState;
            this.AddCommandEmpty.UpdateState += this.EmptyCommand_UpdateState;
            // The two arrays are paired by position: entry i of slots gets entry i of clicks, View
            // slots at 0-19 and Add slots at 20-39. Reordering one array without the other would
            // wire a slot to the wrong view index.
            Command[] slots = { this.ViewCommand0, this.ViewCommand1, this.ViewCommand2, this.ViewCommand3, this.ViewCommand4, this.ViewCommand5, this.ViewCommand6, this.ViewCommand7, this.ViewCommand8, this.ViewCommand9, this.ViewCommand10, this.ViewCommand11, this.ViewCommand12, this.ViewCommand13, this.ViewCommand14, this.ViewCommand15, this.ViewCommand16, this.ViewCommand17, this.ViewCommand18, this.ViewCommand19,
                                this.AddCommand0, this.AddCommand1, this.AddCommand2, this.AddCommand3, this.AddCommand4, this.AddCommand5, this.AddCommand6, this.AddCommand7, this.AddCommand8, this.AddCommand9, this.AddCommand10, this.AddCommand11, this.AddCommand12, this.AddCommand13, this.AddCommand14, this.AddCommand15, this.AddCommand16, this.AddCommand17, this.AddCommand18, this.AddCommand19 };
            ICommandEvents_ClickEventHandler[] clicks = { this.ViewCommand0Click, this.ViewCommand1Click, this.ViewCommand2Click, this.ViewCommand3Click, this.ViewCommand4Click, this.ViewCommand5Click, this.ViewCommand6Click, this.ViewCommand7Click, this.ViewCommand8Click, this.ViewCommand9Click, this.ViewCommand10Click, this.ViewCommand11Click, this.ViewCommand12Click, this.ViewCommand13Click, this.ViewCommand14Click, this.ViewCommand15Click, this.ViewCommand16Click, this.ViewCommand17Click, this.ViewCommand18Click, this.ViewCommand19Click,
                                                          this.AddCommand0Click, this.AddCommand1Click, this.AddCommand2Click, this.AddCommand3Click, this.AddCommand4Click, this.AddCommand5Click, this.AddCommand6Click, this.AddCommand7Click, this.AddCommand8Click, this.AddCommand9Click, this.AddCommand10Click, this.AddCommand11Click, this.AddCommand12Click, this.AddCommand13Click, this.AddCommand14Click, this.AddCommand15Click, this.AddCommand16Click, this.AddCommand17Click, this.AddCommand18Click, this.AddCommand19Click };
            for (int i = 0; i < slots.Length; i++)
            {
                // All 40 slots share the same UpdateState and UpdateCommand handlers; only Click
                // differs per slot.
                slots[i].UpdateState += this.ViewCommandX_UpdateState;
                slots[i].UpdateCommand += this.ViewAddCommandX_UpdateState;
                slots[i].Click += clicks[i];
            }
        }

        /// <summary>
        /// Runs the current-map lookup, then enables the main button when at least one document is
        /// open and MAIsEditable returns true. The non-short-circuit &amp; calls MAIsEditable even
        /// when no document is open.
        /// </summary>
        private void RibbonCommand_UpdateState(ref bool enabled, ref bool @checked)
        {
            mdlMapAPI.MAGetCurrentMap();
            enabled = mdlUtil.m_ApplicationObject.Documents.Count > 0 & mdlMapAPI.MAIsEditable();
        }

        /// <summary>
        /// Same rule as the main button: at least one open document and an editable current map.
        /// </summary>
        private void NewCommand_UpdateState(ref bool enabled, ref bool @checked)
        {
            mdlMapAPI.MAGetCurrentMap();
            enabled = mdlUtil.m_ApplicationObject.Documents.Count > 0 & mdlMapAPI.MAIsEditable();
        }

        /// <summary>
        /// Keeps both placeholders disabled so the "no views" caption shows but cannot be chosen;
        /// they have no Click handler.
        /// </summary>
        private void EmptyCommand_UpdateState(ref bool enabled, ref bool @checked)
        {
            enabled = false;
        }

        /// <summary>
        /// Slots are enabled whatever the map state; whether a slot shows at all is controlled by
        /// VisibleInDynamicMenu.
        /// </summary>
        private void ViewCommandX_UpdateState(ref bool enabled, ref bool @checked)
        {
            enabled = true;
        }

        /// <summary>
        /// Always enabled; no Click handler is attached to this command.
        /// </summary>
        private void ManageTemplatesCommand_UpdateState(ref bool enabled, ref bool @checked)
        {
            enabled = true;
        }

        /// <summary>
        /// Always enabled; no Click handler is attached to this command.
        /// </summary>
        private void NoSavedViewsCommand_UpdateState(ref bool enabled, ref bool @checked)
        {
            enabled = true;
        }

        /// <summary>
        /// Attached to every slot's UpdateCommand, so any slot refresh reloads views from the
        /// current map and rewrites captions and visibility of both menus.
        /// </summary>
        private void ViewAddCommandX_UpdateState()
        {
            this.UpdateViewAddCommands();
        }

        /// <summary>
        /// Opens the form with view index -1 instead of a slot number and with the add flag set;
        /// the language is reapplied first so the form's text follows the host language.
        /// </summary>
        private void NewCommand_Click()
        {
            this.p_SetLanguage();
            this.mform.Show();
            this.mform.MakeVisible();
            this.mform.InitAnalytics(-1, true);
        }

        /// <summary>
        /// Each View click handler forwards its fixed slot number, which matches the index whose
        /// caption UpdateViewAddCommands gave that slot; ViewCommand5Click, for example, opens view
        /// 5.
        /// </summary>
        private void ViewCommand0Click()
        {
            this.p_HandleViewCommand(0);
        }

        private void ViewCommand1Click()
        {
            this.p_HandleViewCommand(1);
        }

        private void ViewCommand2Click()
        {
            this.p_HandleViewCommand(2);
        }

        private void ViewCommand3Click()
        {
            this.p_HandleViewCommand(3);
        }

        private void ViewCommand4Click()
        {
            this.p_HandleViewCommand(4);
        }

        private void ViewCommand5Click()
        {
            this.p_HandleViewCommand(5);
        }

        private void ViewCommand6Click()
        {
            this.p_HandleViewCommand(6);
        }

        private void ViewCommand7Click()
        {
            this.p_HandleViewCommand(7);
        }

        private void ViewCommand8Click()
        {
            this.p_HandleViewCommand(8);
        }

        private void ViewCommand9Click()
        {
            this.p_HandleViewCommand(9);
        }

        private void ViewCommand10Click()
        {
            this.p_HandleViewCommand(10);
        }

        private void ViewCommand11Click()
        {
            this.p_HandleViewCommand(11);
        }

        private void ViewCommand12Click()
        {
            this.p_HandleViewCommand(12);
        }

        private void ViewCommand13Click()
        {
            this.p_HandleViewCommand(13);
        }

        private void ViewCommand14Click()
        {
            this.p_HandleViewCommand(14);
        }

        private void ViewCommand15Click()
        {
            this.p_HandleViewCommand(15);
        }

        private void ViewCommand16Click()
        {
            this.p_HandleViewCommand(16);
        }

        private void ViewCommand17Click()
        {
            this.p_HandleViewCommand(17);
        }

        private void ViewCommand18Click()
        {
            this.p_HandleViewCommand(18);
        }

        private void ViewCommand19Click()
        {
            this.p_HandleViewCommand(19);
        }

        /// <summary>
        /// View-menu clicks pass the add flag as false.
        /// </summary>
        private void p_HandleViewCommand(int i_ViewToShow)
        {
            this.p_HandleViewAddCommand(i_ViewToShow, false);
        }

        /// <summary>
        /// Each Add click handler forwards its fixed slot number in the same way as the View
        /// handlers, so AddCommand5Click also opens view 5.
        /// </summary>
        private void AddCommand0Click()
        {
            this.p_HandleAddCommand(0);
        }

        private void AddCommand1Click()
        {
            this.p_HandleAddCommand(1);
        }

        private void AddCommand2Click()
        {
            this.p_HandleAddCommand(2);
        }

        private void AddCommand3Click()
        {
            this.p_HandleAddCommand(3);
        }

        private void AddCommand4Click()
        {
            this.p_HandleAddCommand(4);
        }

        private void AddCommand5Click()
        {
            this.p_HandleAddCommand(5);
        }

        private void AddCommand6Click()
        {
            this.p_HandleAddCommand(6);
        }

        private void AddCommand7Click()
        {
            this.p_HandleAddCommand(7);
        }

        private void AddCommand8Click()
        {
            this.p_HandleAddCommand(8);
        }

        private void AddCommand9Click()
        {
            this.p_HandleAddCommand(9);
        }

        private void AddCommand10Click()
        {
            this.p_HandleAddCommand(10);
        }

        private void AddCommand11Click()
        {
            this.p_HandleAddCommand(11);
        }

        private void AddCommand12Click()
        {
            this.p_HandleAddCommand(12);
        }

        private void AddCommand13Click()
        {
            this.p_HandleAddCommand(13);
        }

        private void AddCommand14Click()
        {
            this.p_HandleAddCommand(14);
        }

        private void AddCommand15Click()
        {
            this.p_HandleAddCommand(15);
        }

        private void AddCommand16Click()
        {
            this.p_HandleAddCommand(16);
        }

        private void AddCommand17Click()
        {
            this.p_HandleAddCommand(17);
        }

        private void AddCommand18Click()
        {
            this.p_HandleAddCommand(18);
        }

        private void AddCommand19Click()
        {
            this.p_HandleAddCommand(19);
        }

        /// <summary>
        /// Add-menu clicks pass the add flag as true; this is the only difference from
        /// p_HandleViewCommand.
        /// </summary>
        private void p_HandleAddCommand(int i_ViewToShow)
        {
            this.p_HandleViewAddCommand(i_ViewToShow, true);
        }

        /// <summary>
        /// Shared path for both menus. The form is shown and brought forward before InitAnalytics
        /// receives the view index and add flag. It relies on mform having been created in
        /// OnConnection.
        /// </summary>
        private void p_HandleViewAddCommand(int i_ViewToShow, bool b_AddTopics)
        {
            this.p_SetLanguage();
            this.mform.Show();
            this.mform.MakeVisible();
            this.mform.InitAnalytics(i_ViewToShow, b_AddTopics);
        }

        /// <summary>
        /// Flags 2048, 8 and 256 skip the local handling. Flags 128 and 4 refresh both menus, 64
        /// clears mdlMapAPI's cached current map, and 524288 or any other value does nothing here.
        /// Whatever the flag, it is then forwarded to the form if one exists; for example, flag 128
        /// refreshes the menus and then calls MMHandleSelectionEvent(128).
        /// </summary>
        private void eventHandler_Fire(int flag, MmEventTime timing, object source, ref object extra)
        {
            if (flag != 2048 && flag != 8 && flag != 256)
            {
                if (flag == 128)
                    this.UpdateViewAddCommands();
                else if (flag == 64)
                    mdlMapAPI.p_ClearCurrentMap();
                else if (flag != 524288)
                {
                    if (flag == 4)
                        this.UpdateViewAddCommands();
                }
            }
            // The form can be null only before OnConnection creates it or after OnDisconnection
            // clears it.
            if (Information.IsNothing((object)this.mform))
                return;
            this.mform.MMHandleSelectionEvent(flag);
        }

        /// <summary>
        /// Creates the placeholder and 20 slots for each menu, giving every command in one menu the
        /// same small and large image paths and setting Mutable. It then loads the views once and
        /// sets the first captions. Visibility is left to UpdateViewAddCommands, which OnConnection
        /// calls right after.
        /// </summary>
        private void CreateViewAddCommands()
        {
            // View-menu images come from mmCommand3Image, the same image as the main ribbon
            // button; the true and false arguments select the small and large paths.
            string _LargeIconPath = mdlMapAPI.MAGetImagePath(Elnerex.MmAnalyticViewsAddIn.My.Resources.MmAnalyticViewsAddIn.mmCommand3Image, false);
            string _IconPath = mdlMapAPI.MAGetImagePath(Elnerex.MmAnalyticViewsAddIn.My.Resources.MmAnalyticViewsAddIn.mmCommand3Image, true);
            this.ViewCommandEmpty = mdlUtil.m_ApplicationObject.Commands.Add("Elnerex.MmAnalyticViewsAddIn", this.f_NextCommandId());
            this.ViewCommandEmpty.ImagePath = _IconPath;
            this.ViewCommandEmpty.LargeImagePath = _LargeIconPath;
            this.ViewCommandEmpty.Mutable = true;
            this.ViewCommand0 = mdlUtil.m_ApplicationObject.Commands.Add("Elnerex.MmAnalyticViewsAddIn", this.f_NextCommandId());
            this.ViewCommand0.ImagePath = _IconPath;
            this.ViewCommand0.LargeImagePath = _LargeIconPath;
            this.ViewCommand0.Mutable = true;
            this.ViewCommand1 = mdlUtil.m_ApplicationObject.Commands.Add("Elnerex.MmAnalyticViewsAddIn", this.f_NextCommandId());
            this.ViewCommand1.ImagePath = _IconPath;
            this.ViewCommand1.LargeImagePath = _LargeIconPath;
            this.ViewCommand1.Mutable = true;
            this.ViewCommand2 = mdlUtil.m_ApplicationObject.Commands.Add("Elnerex.MmAnalyticViewsAddIn", this.f_NextCommandId());
            this.ViewCommand2.ImagePath = _IconPath;
            this.ViewCommand2.LargeImagePath = _LargeIconPath;
            this.ViewCommand2.Mutable = true;
            this.ViewCommand3 = mdlUtil.m_ApplicationObject.Commands.Add("Elnerex.MmAnalyticViewsAddIn", this.f_NextCommandId());
            this.ViewCommand3.ImagePath = _IconPath;
            this.ViewCommand3.LargeImagePath = _LargeIconPath;
            this.ViewCommand3.Mutable = true;
            this.ViewCommand4 = mdlUtil.m_ApplicationObject.Commands.Add("Elnerex.MmAnalyticViewsAddIn", this.f_NextCommandId());
            this.ViewCommand4.ImagePath = _IconPath;
            this.ViewCommand4.LargeImagePath = _LargeIconPath;
            this.ViewCommand4.Mutable = true;
            this.ViewCommand5 = mdlUtil.m_ApplicationObject.Commands.Add("Elnerex.MmAnalyticViewsAddIn", this.f_NextCommandId());
            this.ViewCommand5.ImagePath = _IconPath;
            this.ViewCommand5.LargeImagePath = _LargeIconPath;
            this.ViewCommand5.Mutable = true;
            this.ViewCommand6 = mdlUtil.m_ApplicationObject.Commands.Add("Elnerex.MmAnalyticViewsAddIn", this.f_NextCommandId());
            this.ViewCommand6.ImagePath = _IconPath;
            this.ViewCommand6.LargeImagePath = _LargeIconPath;
            this.ViewCommand6.Mutable = true;
            this.ViewCommand7 = mdlUtil.m_ApplicationObject.Commands.Add("Elnerex.MmAnalyticViewsAddIn", this.f_NextCommandId());
            this.ViewCommand7.ImagePath = _IconPath;
            this.ViewCommand7.LargeImagePath = _LargeIconPath;
            this.ViewCommand7.Mutable = true;
            this.ViewCommand8 = mdlUtil.m_ApplicationObject.Commands.Add("Elnerex.MmAnalyticViewsAddIn", this.f_NextCommandId());
            this.ViewCommand8.ImagePath = _IconPath;
            this.ViewCommand8.LargeImagePath = _LargeIconPath;
            this.ViewCommand8.Mutable = true;
            this.ViewCommand9 = mdlUtil.m_ApplicationObject.Commands.Add("Elnerex.MmAnalyticViewsAddIn", this.f_NextCommandId());
            this.ViewCommand9.ImagePath = _IconPath;
            this.ViewCommand9.LargeImagePath = _LargeIconPath;
            this.ViewCommand9.Mutable = true;
            this.ViewCommand10 = mdlUtil.m_ApplicationObject.Commands.Add("Elnerex.MmAnalyticViewsAddIn", this.f_NextCommandId());
            this.ViewCommand10.ImagePath = _IconPath;
            this.ViewCommand10.LargeImagePath = _LargeIconPath;
            this.ViewCommand10.Mutable = true;
            this.ViewCommand11 = mdlUtil.m_ApplicationObject.Commands.Add("Elnerex.MmAnalyticViewsAddIn", this.f_NextCommandId());
            this.ViewCommand11.ImagePath = _IconPath;
            this.ViewCommand11.LargeImagePath = _LargeIconPath;
            this.ViewCommand11.Mutable = true;
            this.ViewCommand12 = mdlUtil.m_ApplicationObject.Commands.Add("Elnerex.MmAnalyticViewsAddIn", this.f_NextCommandId());
            this.ViewCommand12.ImagePath = _IconPath;
            this.ViewCommand12.LargeImagePath = _LargeIconPath;
            this.ViewCommand12.Mutable = true;
            this.ViewCommand13 = mdlUtil.m_ApplicationObject.Commands.Add("Elnerex.MmAnalyticViewsAddIn", this.f_NextCommandId());
            this.ViewCommand13.ImagePath = _IconPath;
            this.ViewCommand13.LargeImagePath = _LargeIconPath;
            this.ViewCommand13.Mutable = true;
            this.ViewCommand14 = mdlUtil.m_ApplicationObject.Commands.Add("Elnerex.MmAnalyticViewsAddIn", this.f_NextCommandId());
            this.ViewCommand14.ImagePath = _IconPath;
            this.ViewCommand14.LargeImagePath = _LargeIconPath;
            this.ViewCommand14.Mutable = true;
            this.ViewCommand15 = mdlUtil.m_ApplicationObject.Commands.Add("Elnerex.MmAnalyticViewsAddIn", this.f_NextCommandId());
            this.ViewCommand15.ImagePath = _IconPath;
            this.ViewCommand15.LargeImagePath = _LargeIconPath;
            this.ViewCommand15.Mutable = true;
            this.ViewCommand16 = mdlUtil.m_ApplicationObject.Commands.Add("Elnerex.MmAnalyticViewsAddIn", this.f_NextCommandId());
            this.ViewCommand16.ImagePath = _IconPath;
            this.ViewCommand16.LargeImagePath = _LargeIconPath;
            this.ViewCommand16.Mutable = true;
            this.ViewCommand17 = mdlUtil.m_ApplicationObject.Commands.Add("Elnerex.MmAnalyticViewsAddIn", this.f_NextCommandId());
            this.ViewCommand17.ImagePath = _IconPath;
            this.ViewCommand17.LargeImagePath = _LargeIconPath;
            this.ViewCommand17.Mutable = true;
            this.ViewCommand18 = mdlUtil.m_ApplicationObject.Commands.Add("Elnerex.MmAnalyticViewsAddIn", this.f_NextCommandId());
            this.ViewCommand18.ImagePath = _IconPath;
            this.ViewCommand18.LargeImagePath = _LargeIconPath;
            this.ViewCommand18.Mutable = true;
            this.ViewCommand19 = mdlUtil.m_ApplicationObject.Commands.Add("Elnerex.MmAnalyticViewsAddIn", this.f_NextCommandId());
            this.ViewCommand19.ImagePath = _IconPath;
            this.ViewCommand19.LargeImagePath = _LargeIconPath;
            this.ViewCommand19.Mutable = true;
            // Image paths switch to mmCommand2Image for the placeholder and slots of the Add menu.
            _LargeIconPath = mdlMapAPI.MAGetImagePath(Elnerex.MmAnalyticViewsAddIn.My.Resources.MmAnalyticViewsAddIn.mmCommand2Image, false);
            _IconPath = mdlMapAPI.MAGetImagePath(Elnerex.MmAnalyticViewsAddIn.My.Resources.MmAnalyticViewsAddIn.mmCommand2Image, true);
            this.AddCommandEmpty = mdlUtil.m_ApplicationObject.Commands.Add("Elnerex.MmAnalyticViewsAddIn", this.f_NextCommandId());
            this.AddCommandEmpty.ImagePath = _IconPath;
            this.AddCommandEmpty.LargeImagePath = _LargeIconPath;
            this.AddCommandEmpty.Mutable = true;
            this.AddCommand0 = mdlUtil.m_ApplicationObject.Commands.Add("Elnerex.MmAnalyticViewsAddIn", this.f_NextCommandId());
            this.AddCommand0.ImagePath = _IconPath;
            this.AddCommand0.LargeImagePath = _LargeIconPath;
            this.AddCommand0.Mutable = true;
            this.AddCommand1 = mdlUtil.m_ApplicationObject.Commands.Add("Elnerex.MmAnalyticViewsAddIn", this.f_NextCommandId());
            this.AddCommand1.ImagePath = _IconPath;
            this.AddCommand1.LargeImagePath = _LargeIconPath;
            this.AddCommand1.Mutable = true;
            this.AddCommand2 = mdlUtil.m_ApplicationObject.Commands.Add("Elnerex.MmAnalyticViewsAddIn", this.f_NextCommandId());
            this.AddCommand2.ImagePath = _IconPath;
            this.AddCommand2.LargeImagePath = _LargeIconPath;
            this.AddCommand2.Mutable = true;
            this.AddCommand3 = mdlUtil.m_ApplicationObject.Commands.Add("Elnerex.MmAnalyticViewsAddIn", this.f_NextCommandId());
            this.AddCommand3.ImagePath = _IconPath;
            this.AddCommand3.LargeImagePath = _LargeIconPath;
            this.AddCommand3.Mutable = true;
            this.AddCommand4 = mdlUtil.m_ApplicationObject.Commands.Add("Elnerex.MmAnalyticViewsAddIn", this.f_NextCommandId());
            this.AddCommand4.ImagePath = _IconPath;
            this.AddCommand4.LargeImagePath = _LargeIconPath;
            this.AddCommand4.Mutable = true;
            this.AddCommand5 = mdlUtil.m_ApplicationObject.Commands.Add("Elnerex.MmAnalyticViewsAddIn", this.f_NextCommandId());
            this.AddCommand5.ImagePath = _IconPath;
            this.AddCommand5.LargeImagePath = _LargeIconPath;
            this.AddCommand5.Mutable = true;
            this.AddCommand6 = mdlUtil.m_ApplicationObject.Commands.Add("Elnerex.MmAnalyticViewsAddIn", this.f_NextCommandId());
            this.AddCommand6.ImagePath = _IconPath;
            this.AddCommand6.LargeImagePath = _LargeIconPath;
            this.AddCommand6.Mutable = true;
            this.AddCommand7 = mdlUtil.m_ApplicationObject.Commands.Add("Elnerex.MmAnalyticViewsAddIn", this.f_NextCommandId());
            this.AddCommand7.ImagePath = _IconPath;
            this.AddCommand7.LargeImagePath = _LargeIconPath;
            this.AddCommand7.Mutable = true;
            this.AddCommand8 = mdlUtil.m_ApplicationObject.Commands.Add("Elnerex.MmAnalyticViewsAddIn", this.f_NextCommandId());
            this.AddCommand8.ImagePath = _IconPath;
            this.AddCommand8.LargeImagePath = _LargeIconPath;
            this.AddCommand8.Mutable = true;
            this.AddCommand9 = mdlUtil.m_ApplicationObject.Commands.Add("Elnerex.MmAnalyticViewsAddIn", this.f_NextCommandId());
            this.AddCommand9.ImagePath = _IconPath;
            this.AddCommand9.LargeImagePath = _LargeIconPath;
            this.AddCommand9.Mutable = true;
            this.AddCommand10 = mdlUtil.m_ApplicationObject.Commands.Add("Elnerex.MmAnalyticViewsAddIn", this.f_NextCommandId());
            this.AddCommand10.ImagePath = _IconPath;
            this.AddCommand10.LargeImagePath = _LargeIconPath;
            this.AddCommand10.Mutable = true;
            this.AddCommand11 = mdlUtil.m_ApplicationObject.Commands.Add("Elnerex.MmAnalyticViewsAddIn", this.f_NextCommandId());
            this.AddCommand11.ImagePath = _IconPath;
            this.AddCommand11.LargeImagePath = _LargeIconPath;
            this.AddCommand11.Mutable = true;
            this.AddCommand12 = mdlUtil.m_ApplicationObject.Commands.Add("Elnerex.MmAnalyticViewsAddIn", this.f_NextCommandId());
            this.AddCommand12.ImagePath = _IconPath;
            this.AddCommand12.LargeImagePath = _LargeIconPath;
            this.AddCommand12.Mutable = true;
            this.AddCommand13 = mdlUtil.m_ApplicationObject.Commands.Add("Elnerex.MmAnalyticViewsAddIn", this.f_NextCommandId());
            this.AddCommand13.ImagePath = _IconPath;
            this.AddCommand13.LargeImagePath = _LargeIconPath;
            this.AddCommand13.Mutable = true;
            this.AddCommand14 = mdlUtil.m_ApplicationObject.Commands.Add("Elnerex.MmAnalyticViewsAddIn", this.f_NextCommandId());
            this.AddCommand14.ImagePath = _IconPath;
            this.AddCommand14.LargeImagePath = _LargeIconPath;
            this.AddCommand14.Mutable = true;
            this.AddCommand15 = mdlUtil.m_ApplicationObject.Commands.Add("Elnerex.MmAnalyticViewsAddIn", this.f_NextCommandId());
            this.AddCommand15.ImagePath = _IconPath;
            this.AddCommand15.LargeImagePath = _LargeIconPath;
            this.AddCommand15.Mutable = true;
            this.AddCommand16 = mdlUtil.m_ApplicationObject.Commands.Add("Elnerex.MmAnalyticViewsAddIn", this.f_NextCommandId());
            this.AddCommand16.ImagePath = _IconPath;
            this.AddCommand16.LargeImagePath = _LargeIconPath;
            this.AddCommand16.Mutable = true;
            this.AddCommand17 = mdlUtil.m_ApplicationObject.Commands.Add("Elnerex.MmAnalyticViewsAddIn", this.f_NextCommandId());
            this.AddCommand17.ImagePath = _IconPath;
            this.AddCommand17.LargeImagePath = _LargeIconPath;
            this.AddCommand17.Mutable = true;
            this.AddCommand18 = mdlUtil.m_ApplicationObject.Commands.Add("Elnerex.MmAnalyticViewsAddIn", this.f_NextCommandId());
            this.AddCommand18.ImagePath = _IconPath;
            this.AddCommand18.LargeImagePath = _LargeIconPath;
            this.AddCommand18.Mutable = true;
            this.AddCommand19 = mdlUtil.m_ApplicationObject.Commands.Add("Elnerex.MmAnalyticViewsAddIn", this.f_NextCommandId());
            this.AddCommand19.ImagePath = _IconPath;
            this.AddCommand19.LargeImagePath = _LargeIconPath;
            this.AddCommand19.Mutable = true;
            // With no current map the count becomes 0, so only the placeholder gets a caption;
            // otherwise ViewsLoad's return value decides how many slots receive one.
            if (!Information.IsNothing((object)mdlMapAPI.MAGetCurrentMap().Map))
                this.viewscount = this.views.ViewsLoad(mdlMapAPI.MAGetCurrentMap());
            else
                this.viewscount = 0;
            // Slot n receives a caption only when n < viewscount. With viewscount 3, slots 0-2 get
            // the captions of views 0-2 and slots 3-19 stay without one.
            if (this.viewscount == 0)
                this.ViewCommandEmpty.Caption = Elnerex.MmAnalyticViewsAddIn.My.Resources.MmAnalyticViewsAddIn.mmCommandEmpty;
            if (0 < this.viewscount)
                this.ViewCommand0.Caption = this.views.ViewRead(0).analyticsview;
            if (1 < this.viewscount)
                this.ViewCommand1.Caption = this.views.ViewRead(1).analyticsview;
            if (2 < this.viewscount)
                this.ViewCommand2.Caption = this.views.ViewRead(2).analyticsview;
            if (3 < this.viewscount)
                this.ViewCommand3.Caption = this.views.ViewRead(3).analyticsview;
            if (4 < this.viewscount)
                this.ViewCommand4.Caption = this.views.ViewRead(4).analyticsview;
            if (5 < this.viewscount)
                this.ViewCommand5.Caption = this.views.ViewRead(5).analyticsview;
            if (6 < this.viewscount)
                this.ViewCommand6.Caption = this.views.ViewRead(6).analyticsview;
            if (7 < this.viewscount)
                this.ViewCommand7.Caption = this.views.ViewRead(7).analyticsview;
            if (8 < this.viewscount)
                this.ViewCommand8.Caption = this.views.ViewRead(8).analyticsview;
            if (9 < this.viewscount)
                this.ViewCommand9.Caption = this.views.ViewRead(9).analyticsview;
            if (10 < this.viewscount)
                this.ViewCommand10.Caption = this.views.ViewRead(10).analyticsview;
            if (11 < this.viewscount)
                this.ViewCommand11.Caption = this.views.ViewRead(11).analyticsview;
            if (12 < this.viewscount)
                this.ViewCommand12.Caption = this.views.ViewRead(12).analyticsview;
            if (13 < this.viewscount)
                this.ViewCommand13.Caption = this.views.ViewRead(13).analyticsview;
            if (14 < this.viewscount)
                this.ViewCommand14.Caption = this.views.ViewRead(14).analyticsview;
            if (15 < this.viewscount)
                this.ViewCommand15.Caption = this.views.ViewRead(15).analyticsview;
            if (16 < this.viewscount)
                this.ViewCommand16.Caption = this.views.ViewRead(16).analyticsview;
            if (17 < this.viewscount)
                this.ViewCommand17.Caption = this.views.ViewRead(17).analyticsview;
            if (18 < this.viewscount)
                this.ViewCommand18.Caption = this.views.ViewRead(18).analyticsview;
            if (19 < this.viewscount)
                this.ViewCommand19.Caption = this.views.ViewRead(19).analyticsview;
            // The Add menu gets the same captions as the View menu, reading each view a second
            // time.
            if (this.viewscount == 0)
                this.AddCommandEmpty.Caption = Elnerex.MmAnalyticViewsAddIn.My.Resources.MmAnalyticViewsAddIn.mmCommandEmpty;
            if (0 < this.viewscount)
                this.AddCommand0.Caption = this.views.ViewRead(0).analyticsview;
            if (1 < this.viewscount)
                this.AddCommand1.Caption = this.views.ViewRead(1).analyticsview;
            if (2 < this.viewscount)
                this.AddCommand2.Caption = this.views.ViewRead(2).analyticsview;
            if (3 < this.viewscount)
                this.AddCommand3.Caption = this.views.ViewRead(3).analyticsview;
            if (4 < this.viewscount)
                this.AddCommand4.Caption = this.views.ViewRead(4).analyticsview;
            if (5 < this.viewscount)
                this.AddCommand5.Caption = this.views.ViewRead(5).analyticsview;
            if (6 < this.viewscount)
                this.AddCommand6.Caption = this.views.ViewRead(6).analyticsview;
            if (7 < this.viewscount)
                this.AddCommand7.Caption = this.views.ViewRead(7).analyticsview;
            if (8 < this.viewscount)
                this.AddCommand8.Caption = this.views.ViewRead(8).analyticsview;
            if (9 < this.viewscount)
                this.AddCommand9.Caption = this.views.ViewRead(9).analyticsview;
            if (10 < this.viewscount)
                this.AddCommand10.Caption = this.views.ViewRead(10).analyticsview;
            if (11 < this.viewscount)
                this.AddCommand11.Caption = this.views.ViewRead(11).analyticsview;
            if (12 < this.viewscount)
                this.AddCommand12.Caption = this.views.ViewRead(12).analyticsview;
            if (13 < this.viewscount)
                this.AddCommand13.Caption = this.views.ViewRead(13).analyticsview;
            if (14 < this.viewscount)
                this.AddCommand14.Caption = this.views.ViewRead(14).analyticsview;
            if (15 < this.viewscount)
                this.AddCommand15.Caption = this.views.ViewRead(15).analyticsview;
            if (16 < this.viewscount)
                this.AddCommand16.Caption = this.views.ViewRead(16).analyticsview;
            if (17 < this.viewscount)
                this.AddCommand17.Caption = this.views.ViewRead(17).analyticsview;
            if (18 < this.viewscount)
                this.AddCommand18.Caption = this.views.ViewRead(18).analyticsview;
            // The inverted test returns early when there is no view 19, giving the same result as
            // the preceding pattern.
            if (19 >= this.viewscount)
                return;
            this.AddCommand19.Caption = this.views.ViewRead(19).analyticsview;
        }

        /// <summary>
        /// Reloads the views from the current map and rewrites captions and visibility for both
        /// menus. With viewscount 0 only the placeholder shows, with 3 slots 0-2 show, and with 20
        /// or more all slots show and the placeholder is hidden. Hidden slots keep whatever caption
        /// they last had.
        /// </summary>
        private void UpdateViewAddCommands()
        {
            // The current map is looked up twice: once for the null test and once to load views
            // from it.
            if (!Information.IsNothing((object)mdlMapAPI.MAGetCurrentMap().Map))
                this.viewscount = this.views.ViewsLoad(mdlMapAPI.MAGetCurrentMap());
            else
                this.viewscount = 0;
            // The placeholder caption is written only when the count is 0, but its visibility
            // below is recomputed on every call.
            if (this.viewscount == 0)
                this.ViewCommandEmpty.Caption = Elnerex.MmAnalyticViewsAddIn.My.Resources.MmAnalyticViewsAddIn.mmCommandEmpty;
            if (0 < this.viewscount)
                this.ViewCommand0.Caption = this.views.ViewRead(0).analyticsview;
            if (1 < this.viewscount)
                this.ViewCommand1.Caption = this.views.ViewRead(1).analyticsview;
            if (2 < this.viewscount)
                this.ViewCommand2.Caption = this.views.ViewRead(2).analyticsview;
            if (3 < this.viewscount)
                this.ViewCommand3.Caption = this.views.ViewRead(3).analyticsview;
            if (4 < this.viewscount)
                this.ViewCommand4.Caption = this.views.ViewRead(4).analyticsview;
            if (5 < this.viewscount)
                this.ViewCommand5.Caption = this.views.ViewRead(5).analyticsview;
            if (6 < this.viewscount)
                this.ViewCommand6.Caption = this.views.ViewRead(6).analyticsview;
            if (7 < this.viewscount)
                this.ViewCommand7.Caption = this.views.ViewRead(7).analyticsview;
            if (8 < this.viewscount)
                this.ViewCommand8.Caption = this.views.ViewRead(8).analyticsview;
            if (9 < this.viewscount)
                this.ViewCommand9.Caption = this.views.ViewRead(9).analyticsview;
            if (10 < this.viewscount)
                this.ViewCommand10.Caption = this.views.ViewRead(10).analyticsview;
            if (11 < this.viewscount)
                this.ViewCommand11.Caption = this.views.ViewRead(11).analyticsview;
            if (12 < this.viewscount)
                this.ViewCommand12.Caption = this.views.ViewRead(12).analyticsview;
            if (13 < this.viewscount)
                this.ViewCommand13.Caption = this.views.ViewRead(13).analyticsview;
            if (14 < this.viewscount)
                this.ViewCommand14.Caption = this.views.ViewRead(14).analyticsview;
            if (15 < this.viewscount)
                this.ViewCommand15.Caption = this.views.ViewRead(15).analyticsview;
            if (16 < this.viewscount)
                this.ViewCommand16.Caption = this.views.ViewRead(16).analyticsview;
            if (17 < this.viewscount)
                this.ViewCommand17.Caption = this.views.ViewRead(17).analyticsview;
            if (18 < this.viewscount)
                this.ViewCommand18.Caption = this.views.ViewRead(18).analyticsview;
            if (19 < this.viewscount)
                this.ViewCommand19.Caption = this.views.ViewRead(19).analyticsview;
            // Visibility is recomputed on every call, so a slot shown for a map with more views is
            // hidden again when the active map has fewer.
            this.ViewCommandEmpty.VisibleInDynamicMenu = this.viewscount == 0;
            this.ViewCommand0.VisibleInDynamicMenu = 0 < this.viewscount;
            this.ViewCommand1.VisibleInDynamicMenu = 1 < this.viewscount;
            this.ViewCommand2.VisibleInDynamicMenu = 2 < this.viewscount;
            this.ViewCommand3.VisibleInDynamicMenu = 3 < this.viewscount;
            this.ViewCommand4.VisibleInDynamicMenu = 4 < this.viewscount;
            this.ViewCommand5.VisibleInDynamicMenu = 5 < this.viewscount;
            this.ViewCommand6.VisibleInDynamicMenu = 6 < this.viewscount;
            this.ViewCommand7.VisibleInDynamicMenu = 7 < this.viewscount;
            this.ViewCommand8.VisibleInDynamicMenu = 8 < this.viewscount;
            this.ViewCommand9.VisibleInDynamicMenu = 9 < this.viewscount;
            this.ViewCommand10.VisibleInDynamicMenu = 10 < this.viewscount;
            this.ViewCommand11.VisibleInDynamicMenu = 11 < this.viewscount;
            this.ViewCommand12.VisibleInDynamicMenu = 12 < this.viewscount;
            this.ViewCommand13.VisibleInDynamicMenu = 13 < this.viewscount;
            this.ViewCommand14.VisibleInDynamicMenu = 14 < this.viewscount;
            this.ViewCommand15.VisibleInDynamicMenu = 15 < this.viewscount;
            this.ViewCommand16.VisibleInDynamicMenu = 16 < this.viewscount;
            this.ViewCommand17.VisibleInDynamicMenu = 17 < this.viewscount;
            this.ViewCommand18.VisibleInDynamicMenu = 18 < this.viewscount;
            this.ViewCommand19.VisibleInDynamicMenu = 19 < this.viewscount;
            // The Add menu repeats the View-menu captions index for index from the same loaded
            // views.
            if (this.viewscount == 0)
                this.AddCommandEmpty.Caption = Elnerex.MmAnalyticViewsAddIn.My.Resources.MmAnalyticViewsAddIn.mmCommandEmpty;
            if (0 < this.viewscount)
                this.AddCommand0.Caption = this.views.ViewRead(0).analyticsview;
            if (1 < this.viewscount)
                this.AddCommand1.Caption = this.views.ViewRead(1).analyticsview;
            if (2 < this.viewscount)
                this.AddCommand2.Caption = this.views.ViewRead(2).analyticsview;
            if (3 < this.viewscount)
                this.AddCommand3.Caption = this.views.ViewRead(3).analyticsview;
            if (4 < this.viewscount)
                this.AddCommand4.Caption = this.views.ViewRead(4).analyticsview;
            if (5 < this.viewscount)
                this.AddCommand5.Caption = this.views.ViewRead(5).analyticsview;
            if (6 < this.viewscount)
                this.AddCommand6.Caption = this.views.ViewRead(6).analyticsview;
            if (7 < this.viewscount)
                this.AddCommand7.Caption = this.views.ViewRead(7).analyticsview;
            if (8 < this.viewscount)
                this.AddCommand8.Caption = this.views.ViewRead(8).analyticsview;
            if (9 < this.viewscount)
                this.AddCommand9.Caption = this.views.ViewRead(9).analyticsview;
            if (10 < this.viewscount)
                this.AddCommand10.Caption = this.views.ViewRead(10).analyticsview;
            if (11 < this.viewscount)
                this.AddCommand11.Caption = this.views.ViewRead(11).analyticsview;
            if (12 < this.viewscount)
                this.AddCommand12.Caption = this.views.ViewRead(12).analyticsview;
            if (13 < this.viewscount)
                this.AddCommand13.Caption = this.views.ViewRead(13).analyticsview;
            if (14 < this.viewscount)
                this.AddCommand14.Caption = this.views.ViewRead(14).analyticsview;
            if (15 < this.viewscount)
                this.AddCommand15.Caption = this.views.ViewRead(15).analyticsview;
            if (16 < this.viewscount)
                this.AddCommand16.Caption = this.views.ViewRead(16).analyticsview;
            if (17 < this.viewscount)
                this.AddCommand17.Caption = this.views.ViewRead(17).analyticsview;
            if (18 < this.viewscount)
                this.AddCommand18.Caption = this.views.ViewRead(18).analyticsview;
            if (19 < this.viewscount)
                this.AddCommand19.Caption = this.views.ViewRead(19).analyticsview;
            // Add-menu visibility follows the same rule as the View menu, so both menus always
            // show the same number of entries.
            this.AddCommandEmpty.VisibleInDynamicMenu = this.viewscount == 0;
            this.AddCommand0.VisibleInDynamicMenu = 0 < this.viewscount;
            this.AddCommand1.VisibleInDynamicMenu = 1 < this.viewscount;
            this.AddCommand2.VisibleInDynamicMenu = 2 < this.viewscount;
            this.AddCommand3.VisibleInDynamicMenu = 3 < this.viewscount;
            this.AddCommand4.VisibleInDynamicMenu = 4 < this.viewscount;
            this.AddCommand5.VisibleInDynamicMenu = 5 < this.viewscount;
            this.AddCommand6.VisibleInDynamicMenu = 6 < this.viewscount;
            this.AddCommand7.VisibleInDynamicMenu = 7 < this.viewscount;
            this.AddCommand8.VisibleInDynamicMenu = 8 < this.viewscount;
            this.AddCommand9.VisibleInDynamicMenu = 9 < this.viewscount;
            this.AddCommand10.VisibleInDynamicMenu = 10 < this.viewscount;
            this.AddCommand11.VisibleInDynamicMenu = 11 < this.viewscount;
            this.AddCommand12.VisibleInDynamicMenu = 12 < this.viewscount;
            this.AddCommand13.VisibleInDynamicMenu = 13 < this.viewscount;
            this.AddCommand14.VisibleInDynamicMenu = 14 < this.viewscount;
            this.AddCommand15.VisibleInDynamicMenu = 15 < this.viewscount;
            this.AddCommand16.VisibleInDynamicMenu = 16 < this.viewscount;
            this.AddCommand17.VisibleInDynamicMenu = 17 < this.viewscount;
            this.AddCommand18.VisibleInDynamicMenu = 18 < this.viewscount;
            this.AddCommand19.VisibleInDynamicMenu = 19 < this.viewscount;
        }

        /// <summary>
        /// The host language name is read only on the first call and cached; every call, including
        /// clicks, resets the current thread's UI culture to it. If the name is unknown to the
        /// runtime, the CultureInfo constructor throws.
        /// </summary>
        private void p_SetLanguage()
        {
            if (this.languageName.Length == 0)
                this.languageName = mdlUtil.m_ApplicationObject.MindManagerLanguage;
            System.Threading.Thread.CurrentThread.CurrentUICulture = new CultureInfo(this.languageName);
        }

        /// <summary>
        /// Pre-increments and then formats, so the first id is "AnalyticViewsCmd1". The checked
        /// block throws OverflowException instead of wrapping if the counter passes int.MaxValue.
        /// </summary>
        private string f_NextCommandId()
        {
            checked { ++this.commandCounter; }
            return "AnalyticViewsCmd" + Conversions.ToString(this.commandCounter);
        }
    }
}
