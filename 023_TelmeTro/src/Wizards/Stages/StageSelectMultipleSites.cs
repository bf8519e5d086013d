/*
 * Wizard stage for choosing the site connections a sync definition uses. Its summary prints a
 * header followed by one indented line per connection's display name. The stage counts as complete
 * once the definition has a connection collection holding at least one item.
 * ShowSiteConnectionManager opens the shared connection editor and then fires a data-updated
 * notification, so completion and summary are re-read afterwards.
 */
using TelmeTro.Wizards;
using System;
using System.ComponentModel;

namespace TelmeTro.Wizards.Stages
{
    class StageSelectMultipleSites : BaseSyncDefStage
    {
        #region fields
        private const String StageKey = "SelectSite";
        #endregion

        #region overrides
        public override String SummaryText
        {
            get
            {
                SimpleTextBuilder stb = new SimpleTextBuilder();
                stb.addTextLine(TelmeTro.Summary_Sites_Header, 1);

                foreach (global::TelmeTro.SiteConnections.SPSiteConnection conn in _syncDef.SiteConnections.Items)
                {
                    stb.addTextLine(conn.DisplayName, 1, Utils.DefaultSummaryIndent);
                }
                return stb.ToString();
            }
        }
        #endregion

        #region public methods
        public void ShowSiteConnectionManager()
        {
            global::TelmeTro.SiteConnections.AppSiteConnections.UIEditConnections();
            // Raised after the editor call so listeners can re-check completion and summary
            // against connections changed there.
            this.fireDataUpdated();
        }
        #endregion

        #region private methods
        protected override Boolean calculateCompleted()
        {
            // The null test runs first, so an unset collection reads as incomplete instead of
            // throwing on Items.
            return (_syncDef.SiteConnections != null && _syncDef.SiteConnections.Items.Count > 0);
        }

        protected override void initializeStageInfo()
        {
            _stageInfo = new BaseWizardStage.StageInfo(TelmeTro.Wiz_SelectSites_ShortTitle,
                TelmeTro.Wiz_SelectSites_LongTitle, "", StageKey);
        }

        public override void initializeFromSyncDef(global::TelmeTro.Data.SyncDefinition mapPartDefinition)
        {
            base.initializeFromSyncDef(mapPartDefinition);
        }
        #endregion
    }
}
