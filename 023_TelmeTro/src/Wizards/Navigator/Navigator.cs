/*
 * Drives a wizard's on-screen navigation for a stage manager. It places the stage UIs in a content
 * panel, mirrors stage details and states in a SequenceMap along the left, and maps the Next,
 * Previous, Finish and Cancel buttons and map clicks onto manager calls. Initialize must run
 * before any button is used, because every handler dereferences the manager it stores. After that
 * the manager pushes changes back through UpdateStageStates and UpdateStageDetails, which
 * re-enable buttons, refresh the title and toggle Finish. The manager's Finished and Cancelled
 * events are re-raised as this control's own events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelmeTro.Wizards.StageManagers;
using TelmeTro.Wizards.Stages;
using System.Windows.Forms;

namespace TelmeTro.Wizards.Navigator
{
    public partial class Navigator : UserControl
    {
        #region member variables
        BaseStageManager _wizardStageManager;
        #endregion

        public event BaseStageManager.WizardFinishedEventHandler Finished;
        public event BaseStageManager.WizardCancelledEventHandler Cancelled;

        #region constructors
        public Navigator()
        {
            InitializeComponent();
            // Replaces the designer's placeholder captions with resource strings and resets the
            // separator bar colour.
            loadResources();
        }

        private void loadResources()
        {
            btnNext.Text = TelmeTro.Wiz_Next;
            btnPrevious.Text = TelmeTro.Wiz_Previous;
            btnFinish.Text = TelmeTro.Wiz_Finish;
            btnCancel.Text = TelmeTro.Wiz_Cancel;
            panel1.BackColor = System.Drawing.Color.FromArgb(153, 180, 209);
        }
        #endregion

        /// <summary>
        /// Returns false instead of throwing when any step fails. The error is reported through
        /// ErrorHandling, and the subscriptions and setup done before the failure stay in place.
        /// </summary>
        public bool Initialize(Data.SyncDefinition mapPartDefinition, BaseStageManager aStageManager, int startingStage)
        {
            bool ok = true;
            // Set before the try block, so the field holds the manager even if a later step fails.
            _wizardStageManager = aStageManager;
            try
            {
                // subscribe to stage manager events
                _wizardStageManager.UpdateStageStates += new BaseStageManager.UpdateStageStatesEventHandler(_wizardStageManager_UpdateStageStates);
                _wizardStageManager.UpdateStageDetails += new BaseStageManager.UpdateStageDetailsEventHandler(_wizardStageManager_UpdateStageDetails);
                _wizardStageManager.Finished += new BaseStageManager.WizardFinishedEventHandler(_wizardStageManager_Finished);
                _wizardStageManager.Cancelled += new BaseStageManager.WizardCancelledEventHandler(_wizardStageManager_Cancelled);
                // A click on the sequence map jumps straight to that stage through GotoStage.
                wizardSequenceMap1.StageSelected += new SequenceMap.StageSelectedHandler(wizardSequenceMap1_StageSelected);

                // add stage UIs to container
                _wizardStageManager.AddStageUIsToHost(pnlContents);

                // intially populate the sequence map with stage details and states
                applyStageInfos(_wizardStageManager.WizardStages);
                // Previous/Next enablement is first computed from whatever CurrentStageIndex the
                // manager reports before Start. Later UpdateStageStates events recompute it.
                applyStageStates(_wizardStageManager.StageStates);

                // set up buttons visibility
                initializeButtons();

                // show/hide the finish button
                updateFinish();

                // lets go
                _wizardStageManager.Start(startingStage);
            }
            catch (Exception er)
            {
                // Formats the initialization error message with this control's name and the
                // exception text.
                ErrorHandling.HandleException(er, Utils.StringFormat(TelmeTro.ErrMsg_Initialization, "Wizard Navigator.", er.Message),true);
                ok = false;
            }
            return ok;
        }

        void wizardSequenceMap1_StageSelected(object sender, int stageIndex)
        {
            // The map's index is handed on unchanged to the manager.
            _wizardStageManager.GotoStage(stageIndex);
        }

        void _wizardStageManager_Cancelled(object Sender)
        {
            fireCancelled();
        }

        void _wizardStageManager_Finished(object Sender)
        {
            fireFinished();
        }

        void _wizardStageManager_UpdateStageStates(object sender, List<Stages.BaseWizardStage.StageState> stageStates)
        {
            // The long title and Finish enablement are recomputed from the manager's current
            // values together with the states.
            applyStageStates(stageStates);
            lblStageLongTitle.Text = getCurrentLongTitle();
            updateFinish();
        }

        void _wizardStageManager_UpdateStageDetails(object sender, List<Stages.BaseWizardStage> stages)
        {
            // Only the sequence map is refreshed here. The visible long title changes only on the
            // next state update.
            applyStageInfos(stages);
        }

        private void btnPrevious_Click(object sender, EventArgs e)
        {
            try
            {
                // Exceptions from navigation are reported through ErrorHandling and do not escape
                // the click handler.
                _wizardStageManager.Previous();
            }
            catch (Exception er)
            {
                ErrorHandling.HandleException(er, "",true);
            }
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            try
            {
                _wizardStageManager.Next();
            }
            catch (Exception er)
            {
                ErrorHandling.HandleException(er, "",true);
            }
        }

        private void btnFinish_Click(object sender, EventArgs e)
        {
            try
            {
                _wizardStageManager.Finish();
            }
            catch (Exception er)
            {
                ErrorHandling.HandleException(er, "",true);
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            try
            {
                _wizardStageManager.Cancel();
            }
            catch (Exception er)
            {
                ErrorHandling.HandleException(er, "",true);
            }
        }

        #region private methods
        private void applyStageInfos(List<BaseWizardStage> stages)
        {
            // Index i in the list becomes position i in the map, so the list order defines the map
            // order.
            for (int i = 0; i < stages.Count; i++)
            {
                wizardSequenceMap1.UpdateStageInfo(i, stages[i].Info);
            }
        }

        private void applyStageStates(List<BaseWizardStage.StageState> stageStates)
        {
            // update the sequence map
            for (int i = 0; i < stageStates.Count; i++)
            {
                wizardSequenceMap1.UpdateStageState(i, stageStates[i]);
            }

            // apply the information to the buttons

            // set the state of the previous stage
            BaseWizardStage.StageState prevState = getStageState(_wizardStageManager.CurrentStageIndex - 1, stageStates);
            // Previous is enabled unless the stage before the current one is Unavailable or does
            // not exist. For example, at index 0 the lookup of index -1 is out of range, yields
            // Unavailable and disables Previous.
            applyStageStateToButton(btnPrevious, prevState);

            // set the state of the next stage
            BaseWizardStage.StageState nextState = getStageState(_wizardStageManager.CurrentStageIndex + 1, stageStates);
            // Next follows the stage after the current one in the same way. On the last of 4
            // stages (index 3), index 4 fails the bound check and Next is disabled.
            applyStageStateToButton(btnNext, nextState);
        }

        private string getCurrentLongTitle()
        {
            // With no current stage the title label is cleared to an empty string.
            if (_wizardStageManager.CurrentStage != null)
            {
                return _wizardStageManager.CurrentStage.Info.LongTitle;
            }
            return "";       
        }

        private void updateFinish()
        {
            // Finish enablement comes only from the manager's CanFinish, not from the current
            // stage's position.
            btnFinish.Enabled = _wizardStageManager.CanFinish;
        }

        /// <summary>
        /// helper function
        /// </summary>
        private void applyStageStateToButton(Button aButton, BaseWizardStage.StageState state)
        {
            // Only Unavailable disables; every other state enables the button.
            if (state == BaseWizardStage.StageState.Unavailable)
            {
                aButton.Enabled = false;
            }
            else
            {
                aButton.Enabled = true;
            }
        }
        
        /// <summary>
        /// gets the state of the stage at the supplied index, checks bounds first.
        /// </summary>
        private BaseWizardStage.StageState getStageState(int stageIndex, List<BaseWizardStage.StageState> stageStates)
        {
            // default to unavailable
            BaseWizardStage.StageState state = BaseWizardStage.StageState.Unavailable;

            // check the index and grab the state from the array
            if (stageIndex >= 0 && stageIndex < _wizardStageManager.StageCount)
            {
                // Bounds are checked against the manager's StageCount, not stageStates.Count, so
                // the list is expected to have one entry per stage.
                state = stageStates[stageIndex];
            }
            // return the state
            return state;
        }

        #endregion

        #region event firers
        private void fireFinished()
        {
            if (Finished != null)
            {
                Finished(this);
            }
        }

        private void fireCancelled()
        {
            if (Cancelled != null)
            {
                Cancelled(this);
            }
        }
        #endregion

        /// <summary>
        /// hides the nav buttons and sequence map if the wizard has only 1 page.
        /// </summary>
        private void initializeButtons()
        {
            // A single-stage wizard hides Next, Previous and the sequence map, leaving Finish and
            // Cancel. Any other count, zero included, shows them.
            if (_wizardStageManager.StageCount == 1)
            {
                btnNext.Visible = false;
                btnPrevious.Visible = false;
                wizardSequenceMap1.Visible = false;
            }
            else
            {
                btnNext.Visible = true;
                btnPrevious.Visible = true;
                wizardSequenceMap1.Visible = true;
            }
        }

        private void panel2_Paint(object sender, PaintEventArgs e)
        {

        }
    }
}
