using System.Collections.Generic;
using System.Windows.Forms;
using TelmeTro.Filter_Components;
using TelmeTro.Wizards.StageModels;
using TelmeTro.SPUtils;
using O365Comm.Connectors.Predicate;
using O365Comm.Connectors.Query;
using Utils;

namespace TelmeTro.Wizards.Stages
{
    public partial class StageUICalendarFilterRanges : BaseFilterStageUI
    {
        public StageUICalendarFilterRanges(BaseSyncDefStage stageModel)
            : base(stageModel)
        {
            InitializeComponent();
            loadResources();
            // This page sets _listType to Issue, not Calendar.
            _listType = O365Comm.Connectors.List.ListTypes.Issue;
        }

        private void loadResources()
        {
            this.lblEnd.Text = TelmeTro.Filter_EndDate;
            this.lblStart.Text = TelmeTro.Filter_StartDate;
            this.lblCreated.Text = TelmeTro.Filter_CreatedBy;
        }

        protected override void initializeUI()
        {
            base.initializeUI();

            // The list is replaced, not appended to, so a repeated initializeUI does not register
            // the controls twice.
            _filterControls = new List<IUIFilter>();

            // Add all the generic filter controls
            addFilterControl(this.filterUICreatedBy);
            addFilterControl(this.filterUIEventDate);
            addFilterControl(this.filterUIEndDate);
            // Insertion order sets the order of the filter controls. The keywords control goes
            // last.
            addFilterControl(this.filterUIKeywordsSimple); // this dereferences the finalQueryStrings that are joined together, sent to SP to see what keywords are found
        }

        protected override void modelToUI()
        {
            base.modelToUI();
        }
    }
}
