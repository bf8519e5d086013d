/*
 * Specializes BaseWizard for editing a SyncDefinition. Initialize stores the definition type and
 * object, builds a matching stage manager through StageManagerFactory, and starts the base wizard
 * with it. When the wizard finishes, handleFinished replaces MapPartDefinition with the manager's
 * SyncDef before the Finished event reaches outside handlers, so callers read the result from that
 * property.
 */
using TelmeTro.Wizards;
using TelmeTro.Wizards.StageManagers;
using TelmeTro.Data;

namespace TelmeTro.Wizards
{
    public partial class WizardSyncDef : BaseWizard
    {
        #region member variables
        private SyncDefinitionType _businessMapPartType = SyncDefinitionType.None;
        /// <summary>
        /// Starts as a new empty definition; Initialize and the MapPartDefinition setter replace
        /// it.
        /// </summary>
        private SyncDefinition _businessMapPartDef = new SyncDefinition();
        #endregion

        #region constructors
        public WizardSyncDef()
        {
            InitializeComponent();
        }
        #endregion

        #region Properties
        public SyncDefinitionType SyncDefType
        {
            get { return _businessMapPartType; }
            set { _businessMapPartType = value; }
        }
        public SyncDefinition MapPartDefinition
        {
            get { return _businessMapPartDef; }
            set { _businessMapPartDef = value; }
        }

        #endregion

        #region Public Methods
        public void Initialize(  SyncDefinitionType syncDefType, SyncDefinition mapPartDefinition)
        {
            // Defaults to the first stage, index 0.
            Initialize(syncDefType, mapPartDefinition, 0);
        }
        public void Initialize(SyncDefinitionType syncDefType, SyncDefinition mapPartDefinition, int startingStage)
        {
            _businessMapPartType = syncDefType;
            _businessMapPartDef = mapPartDefinition;

            BaseStageManager sm = StageManagerFactory.CreateSyncDefStageManager(syncDefType, mapPartDefinition);
            initialize(mapPartDefinition, sm, startingStage);
        }
        #endregion

        #region Overrides
        protected override void handleFinished()
        {
            // Reads the edited definition from the manager, viewed as a BaseSyncDefStageManager.
            BaseSyncDefStageManager bmsm = _wizardStageManager as BaseSyncDefStageManager;
            _businessMapPartDef = bmsm.SyncDef;
        }

        protected override void dispose()
        {
            _wizardStageManager?.Dispose();
            base.dispose();
        }
        #endregion

    }
}
