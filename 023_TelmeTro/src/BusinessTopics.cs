// Written for the build: the business-topic classes the part's files call (the first commit lacks them), from
// their callers: each registers its business type with the host (with the map-part state variations) and
// unregisters it; the map-part type also creates a new map part from the wizard's definition.
using System;
using Elnerex.MindManager.Interop;
using TelmeTro.Commands;
using TelmeTro.Data;
using TelmeTro.MMHelpers;
using TelmeTro.Wizards;

namespace TelmeTro
{
    /// <summary>What the three SharePoint business types share: registering with the host and the state variations.</summary>
    public abstract class SPBusinessTopicBase
    {
        private BusinessType _businessType;

        /// <summary>The part of the type's uri below the add-in's base uri.</summary>
        protected abstract string TypeQualifier { get; }

        public void Connect(Application app)
        {
            string uri = MMUtils.BaseAddInUri + TypeQualifier;
            _businessType = app.BusinessTypeRegistry.RegisterBusinessType(uri, TopicVariation.GetSPAIMapPartIconPath(MMUtils.SPMapPartVariation.Normal));
            _businessType.ToolTip = TelmeTro.BusTopic_ToolTip;
            foreach (MMUtils.SPMapPartVariation state in new[] { MMUtils.SPMapPartVariation.Busy, MMUtils.SPMapPartVariation.Waiting,
                MMUtils.SPMapPartVariation.Error, MMUtils.SPMapPartVariation.Cancel, MMUtils.SPMapPartVariation.Deleted })
            {
                _businessType.Variations.AddVariation(TopicVariation.GetVariationUri(TypeQualifier, state), TopicVariation.GetSPAIMapPartIconPath(state));
            }
        }

        public void Disconnect(Application app)
        {
            try
            {
                app.BusinessTypeRegistry.UnRegisterBusinessType(MMUtils.BaseAddInUri + TypeQualifier);
            }
            catch (Exception ex)
            {
                Logging.LogException(ex, "Unregistering the business type " + TypeQualifier);
            }
            _businessType = null;
        }
    }

    /// <summary>The map part: a topic holding a sync definition whose items arrive as its subtopics.</summary>
    public class SPConnectorBusinessTopic : SPBusinessTopicBase
    {
        public const string TypeUriQualifier = "SPConnector";
        protected override string TypeQualifier => TypeUriQualifier;

        public static string GetSPAIBusinessTopicUri()
        {
            return MMUtils.BaseAddInUri + TypeUriQualifier;
        }

        public static MMUtils.SPMapPartVariation GetTopicVariation(Topic aTopic)
        {
            return TopicVariation.GetVariationFromUri(TypeUriQualifier, aTopic.BusinessTopic.BusinessTypeVariationUri ?? string.Empty);
        }

        /// <summary>Runs the wizard for a new definition of the type; when it finishes, the map part is added below the
        /// selected topic (else the central topic), the definition stored with it, and its first refresh queued.</summary>
        public void CreateMapPart(Document doc, SyncDefinitionType syncDefType)
        {
            SyncDefinition syncDef;
            using (var wizard = new frmSyncDefinitionWizard())
            {
                if (!wizard.Initialize(syncDefType, new SyncDefinition(syncDefType), 0) || wizard.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                    return;
                syncDef = wizard.SyncDef;
            }
            if (syncDef == null)
                return;

            Topic parent = MMUtils.GetSelectedTopic() ?? doc.CentralTopic;
            Topic mapPart = parent.AddSubTopic(syncDef.DisplayName);
            mapPart.BusinessTopic.BusinessTypeUri = GetSPAIBusinessTopicUri();
            if (SyncDefinition.StoreWithTopic(mapPart, syncDef, false))
            {
                MMUtils.SetSiteConnectionsProperty(syncDef, mapPart);
                MMTopic.SetInFirstRefresh(mapPart, true);
                SyncManager.Instance.RefreshMapPart(mapPart, false);
            }
        }
    }

    /// <summary>The dashboard topic that groups map parts.</summary>
    public class SPDashboardBusinessTopic : SPBusinessTopicBase
    {
        public const string TypeUriQualifier = "SPDashboard";
        protected override string TypeQualifier => TypeUriQualifier;

        public static string GetSPAIDashBusinessTopicUri()
        {
            return MMUtils.BaseAddInUri + TypeUriQualifier;
        }
    }

    /// <summary>A topic linked to one SharePoint item (a search result or an item sent to SharePoint).</summary>
    public class SPLinkedBusinessTopic : SPBusinessTopicBase
    {
        public const string TypeUriQualifier = "SPLinked";
        protected override string TypeQualifier => TypeUriQualifier;

        public static string GetSPAIResultBusinessTopicUri()
        {
            return MMUtils.BaseAddInUri + TypeUriQualifier;
        }
    }
}
