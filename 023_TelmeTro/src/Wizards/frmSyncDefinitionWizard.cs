/*
 * Dialog form that hosts a WizardSyncDef control and turns its outcome into a DialogResult:
 * Finished gives OK and Cancelled gives Cancel, and in both cases the form hides rather than
 * closes. Callers construct the form, call Initialize with the definition type, definition and
 * starting stage, show it, then read SyncDef after an OK result. The caption is rebuilt from the
 * definition's type whenever Initialize runs or SyncDef is set. While loaded, the form makes
 * itself Utils.ParentWindow and restores the previous value when closed.
 */
using System;
using System.Windows.Forms;
using TelmeTro.Wizards.StageManagers;
using TelmeTro.Utilities;
using TelmeTro.Data;

namespace TelmeTro.Wizards
{
    public partial class frmSyncDefinitionWizard : Form
    {
        public bool Initialize(SyncDefinitionType syncDefType, SyncDefinition syncDef, int startingStage)
        {
            bool ok = true;

            try
            {
                // Setup the wizard user control

                syncDefWizard.Finished += new BaseStageManager.WizardFinishedEventHandler(syncDefWizard_Finished);
                // Handlers are attached before the wizard is initialized, so a Finished or
                // Cancelled raised during start-up still reaches this form.
                syncDefWizard.Cancelled += new BaseStageManager.WizardCancelledEventHandler(syncDefWizard_Cancelled);
                syncDefWizard.Initialize(syncDefType, syncDef, startingStage);

                // Update the caption
                updateCaption();
            }
            catch (Exception ex)
            {
                ok = false;
                // Failures are reported with the exception text and turned into a false return
                // instead of propagating.
                ErrorHandling.HandleException(ex, Utils.StringFormat(TelmeTro.ErrMsg_Initialization, "SharePoint Map Part", ex.Message),true);
            }
            return ok;
        }

        public frmSyncDefinitionWizard()
        {
            InitializeComponent();
            Utils.SetSPAIFormIcon(this, true);
        }
        /// <summary>
        /// The map part definition
        /// </summary>
        public SyncDefinition SyncDef
        {
            // Returns null when the hosted control is absent. Otherwise it returns the control's
            // current definition, which handleFinished replaced with the edited one on finish.
            get { return syncDefWizard == null ? null : syncDefWizard.MapPartDefinition; }
            set
            {
                // Setting is ignored when the hosted control is absent.
                if (syncDefWizard == null) return;
                syncDefWizard.MapPartDefinition = value;
                // update the caption
                updateCaption();
            }
        }
        /// <summary>
        /// The business map part type
        /// </summary>
        public SyncDefinitionType SyncDefType
        {
            // Without the hosted control the type reads as None and writes are dropped. Unlike the
            // SyncDef setter, this does not refresh the caption.
            get { return syncDefWizard == null ? SyncDefinitionType.None : syncDefWizard.SyncDefType; }
            set { if (syncDefWizard == null) return; syncDefWizard.SyncDefType = value; }
        }

        #region Implementation
        // Updates the wizard caption based on what we are doing.
        private void updateCaption()
        {
            // The plain application name is kept when there is no definition or its type is None.
            string caption = Utils.GetAppName();
            string name = "";
            if (syncDefWizard.MapPartDefinition != null && syncDefWizard.MapPartDefinition.SyncDefType!=SyncDefinitionType.None)
            {
                switch (syncDefWizard.MapPartDefinition.SyncDefType)
                {
                    case SyncDefinitionType.MyCalendar:
                        name = TelmeTro.MapPartName_Calendar;
                        break;
                    case SyncDefinitionType.MyTasks:
                        name = TelmeTro.MapPartName_Tasks;
                        break;
                    case SyncDefinitionType.Issues:
                        name = TelmeTro.MapPartName_Issues;
                        break;
                    case SyncDefinitionType.SharePointDocuments:
                        name = TelmeTro.MapPartName_SPDocuments;
                        break;
                    case SyncDefinitionType.SharePointList:
                        name = TelmeTro.MapPartName_SPList;
                        break;
                    case SyncDefinitionType.SharePointCustomList:
                        name = TelmeTro.MapPartName_SPCustomList;
                        break;
                    case SyncDefinitionType.SharePointSearch:
                        name = TelmeTro.MapPartName_SPSearch;
                        break;
                    case SyncDefinitionType.SiteExplorer:
                        name = TelmeTro.MapPartName_SiteExplorer;
                        break;
                    case SyncDefinitionType.Images:
                        name = TelmeTro.MapPartName_Images;
                        break;
                    case SyncDefinitionType.ImportResources:
                        name = TelmeTro.MapPartName_ImportResources;
                        break;
                    case SyncDefinitionType.ImportCategories:
                        name = TelmeTro.MapPartName_ImportCategories;
                        break;
                    default:
                        // A type with no case here leaves name empty, and the format string is
                        // still applied with that empty name.
                        break;
                }
                // The caption is built by formatting Wiz_CaptionFormat with the type's display
                // name.
                caption = Utils.StringFormat(TelmeTro.Wiz_CaptionFormat, name);
            }
            this.Text = caption;
        }
        #endregion
        
        #region Event Handling

        void syncDefWizard_Cancelled(object Sender)
        {
            // cancelled so nothing to do
            this.DialogResult = DialogResult.Cancel;
            // Hide leaves the form undisposed, so the caller decides when to close it.
            Hide();
        }

        void syncDefWizard_Finished(object Sender)
        {
            // here we just finish the wizard, the user of this dialog must get the control's businessMapPart and process the data.
            this.DialogResult = DialogResult.OK;
            // OK tells the caller to read SyncDef, which by now holds the definition taken from
            // the stage manager.
            Hide();
        }

        #endregion

        private void frmSyncDefWizard_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // The hosted wizard, and through it the stage manager, is disposed as the form
                // starts closing. Errors are only logged, so closing goes ahead.
                syncDefWizard.Dispose();
            }
            catch (Exception ex)
            {
                Logging.LogException(ex, "Error closing sync pack wizard.");
            }
        }

        private void frmSyncDefWizard_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Restores the window saved in Load, undoing the swap.
            Utils.ParentWindow = _currentAppWindow;
        }

        private void frmSyncDefWizard_Load(object sender, EventArgs e)
        {
            // Saves the current Utils.ParentWindow so FormClosed can restore it, then points it at
            // this form while the dialog is open.
            _currentAppWindow = Utils.ParentWindow;
            Utils.ParentWindow = this;
        }

        /// <summary>
        /// Holds the ParentWindow value from before Load; it is null until Load runs.
        /// </summary>
        private System.Windows.Forms.IWin32Window _currentAppWindow;
    }
}
