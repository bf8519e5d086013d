using TelmeTro.Data;

namespace TelmeTro.Wizards.Stages
{
    /// <summary>
    /// Wizard stage model bound to a SyncDefinition; setting the definition notifies derived stages
    /// through syncDefinitionUpdated.
    /// </summary>
    public class BaseSyncDefStage : BaseWizardStage
    {
        protected SyncDefinition _syncDef = null;
        public SyncDefinition SyncDefinition
        {
            get { return _syncDef; }
            set
            {
                // The hook runs on every assignment, including null and the same instance again.
                _syncDef = value;
                syncDefinitionUpdated();
            }
        }

        #region "Virtual Methods"
        // For use by derived classes
        protected virtual void syncDefinitionUpdated()
        {
        }
        #endregion


        // This is virtual so that derived classes can add any custom initialization at map load time
        // either if mapPartDefinition is null, or where we don't have enough information ourselves.
        public virtual void initializeFromSyncDef(SyncDefinition mapPartDefinition)
        {
            // A null definition leaves the current one in place and raises no update.
            if (mapPartDefinition != null)
            {
                SyncDefinition = mapPartDefinition;
            }
        }
    }
}
