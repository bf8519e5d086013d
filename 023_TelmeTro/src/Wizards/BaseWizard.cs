/*
 * Hosts a Navigator control and relays a stage manager's Finished and Cancelled events to its own
 * subscribers. Callers construct it, then call Initialize with a stage manager. That wires the
 * manager's events, initializes the manager and hands it to the navigator with the starting stage.
 * On either event the virtual hook (handleFinished or handleCancelled) runs before external
 * handlers, so subclasses can update their state first. Dispose releases the stage manager through
 * the overridable dispose hook.
 */
using System;
using TelmeTro.Wizards;
using TelmeTro.Wizards.StageManagers;
using System.Windows.Forms;

namespace TelmeTro.Wizards
{
    public partial class BaseWizard : System.Windows.Forms.UserControl, IDisposable
    {
        #region member variables
        /// <summary>
        /// Holds the stage manager passed to initialize; it stays null until then.
        /// </summary>
        protected BaseStageManager _wizardStageManager = null;
        #endregion

        public event BaseStageManager.WizardFinishedEventHandler Finished;
        public event BaseStageManager.WizardCancelledEventHandler Cancelled;

        #region constructors

        public BaseWizard()
        {
            InitializeComponent();
        }
        #endregion

        public void Initialize(BaseStageManager stageManager, int startingStage)
        {
            // Passes a null definition, so both the stage manager and the navigator are
            // initialized without a sync definition.
            initialize(null, stageManager, startingStage);
        }

        #region Methods
        protected void initialize(Data.SyncDefinition mapPartDefinition, BaseStageManager stageManager, int startingStage)
        {
            // Subscriptions are made before the navigator calls Start on the manager, so events
            // raised during start-up are still relayed.
            _wizardStageManager = stageManager;
            _wizardStageManager.Cancelled += new BaseStageManager.WizardCancelledEventHandler(_wizardStageManager_Cancelled);
            _wizardStageManager.Finished += new BaseStageManager.WizardFinishedEventHandler(_wizardStageManager_Finished);
            _wizardStageManager.Initialize(mapPartDefinition);
            wizzardNavigator1.Initialize(mapPartDefinition, _wizardStageManager, startingStage);
        }

        void _wizardStageManager_Finished(object Sender)
        {
            fireFinished();
        }

        void _wizardStageManager_Cancelled(object Sender)
        {
            fireCancelled();
        }

        protected virtual void handleCancelled()
        { }
        protected virtual void handleFinished()
        { }
        #endregion


        #region event firers
        private void fireFinished()
        {
            // The hook runs first so a subclass such as WizardSyncDef stores the finished
            // definition before external Finished handlers read it.
            handleFinished();
            if (Finished != null)
            {
                Finished(this);
            }
        }

        private void fireCancelled()
        {
            handleCancelled();
            if (Cancelled != null)
            {
                Cancelled(this);
            }
        }
        #endregion

        /// <summary>
        /// Releases the stage manager via the dispose hook before the control's own cleanup.
        /// </summary>
        public void Dispose()
        {
            dispose();
            base.Dispose();
        }
        protected virtual void dispose()
        {
            if (_wizardStageManager != null)
            {
                _wizardStageManager.Dispose();
            }
        }
    }
}
