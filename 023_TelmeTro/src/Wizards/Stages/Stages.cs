// Written for the build: a class the part's files call that the first commit lacks, from its callers.
using System.Collections.Generic;
using DraraVan.Connectors;

namespace TelmeTro.Wizards.Stages
{
    /// <summary>The filter stage: the lists the filter applies to (by list ID) and the sync definition's query.</summary>
    public class StageDefineFilter : BaseSyncDefStage
    {
        public SortedList<string, List> SPLists { get; set; }

        /// <summary>Whether the filter page holds at least one filter (the images and search pages set it).</summary>
        public bool FilterDefined { get; set; }

        protected override void initializeStageInfo()
        {
            _stageInfo = new BaseWizardStage.StageInfo(TelmeTro.Wiz_DefineFilter_ShortTitle, TelmeTro.Wiz_DefineFilter_LongTitle, "", "DefineFilter");
        }

        public override string SummaryText
        {
            get
            {
                var stb = new SimpleTextBuilder();
                stb.addTextLine(TelmeTro.Summary_Filter_Header, 1);
                Query query = _syncDef?.GetQuery();
                if (query != null && !Utils.IsBlank(query.Keywords))
                {
                    stb.addTextLine(TelmeTro.Summary_Filter_Keywords + ": " + query.Keywords.Trim(), 1, Utils.DefaultSummaryIndent);
                }
                foreach (Predicate predicate in query?.Predicates ?? new List<Predicate>())
                {
                    stb.addTextLine(predicate.Name + " " + predicate.Comparison + " " + predicate.Value, 1, Utils.DefaultSummaryIndent);
                }
                if (query == null || (Utils.IsBlank(query.Keywords) && query.Predicates.Count == 0))
                {
                    stb.addTextLine(TelmeTro.Summary_Filter_None, 1, Utils.DefaultSummaryIndent);
                }
                return stb.ToString();
            }
        }
    }

    /// <summary>The last stage: the name of the map part and the summary of the other stages.</summary>
    public class StageReviewAll : BaseSyncDefStage
    {
        protected override void initializeStageInfo()
        {
            _stageInfo = new BaseWizardStage.StageInfo(TelmeTro.Wiz_ReviewAll_ShortTitle, TelmeTro.Wiz_ReviewAll_LongTitle, "", "ReviewAll");
        }

        protected override bool calculateCompleted()
        {
            return _syncDef != null;
        }
    }

    /// <summary>Shows the summary of the definition.</summary>
    public class StageUIReviewAll : BaseSyncDefStageUI
    {
        private readonly System.Windows.Forms.TextBox _txtSummary = new System.Windows.Forms.TextBox();

        public StageUIReviewAll(StageReviewAll stageModel) : base(stageModel)
        {
            _txtSummary.Multiline = true;
            _txtSummary.ReadOnly = true;
            _txtSummary.Dock = System.Windows.Forms.DockStyle.Fill;
            Controls.Add(_txtSummary);
        }

        protected override void modelToUI()
        {
            _txtSummary.Text = _stageModel.SyncDefinition?.Summary ?? "";
        }
    }

    /// <summary>The site stage of the wizards: choose site connections (or add new ones).</summary>
    internal class StageUISelectOrCreateSites : StageUISelectMultipleSites
    {
        public StageUISelectOrCreateSites(StageSelectMultipleSites stageModel) : base(stageModel)
        {
        }
    }
}
