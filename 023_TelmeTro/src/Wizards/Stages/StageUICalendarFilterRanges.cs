/*
 * Builds the filter page for calendar lists. The constructor lays out the designer controls, swaps
 * the placeholder label text for localized strings and fixes the list type to Calendar.
 * initializeUI then registers the created-by, event date, end date and keyword filters with the
 * base class.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using TelmeTro.Filter_Components;
using static DraraVan.Connectors.Predicate;
using static DraraVan.Connectors.Query;

namespace TelmeTro.Wizards.Stages
{
    public partial class StageUICalendarFilterRanges : BaseFilterStageUI
    {
        public StageUICalendarFilterRanges(BaseSyncDefStage stageModel)
            : base(stageModel)
        {
            InitializeComponent();
            // Must follow InitializeComponent, because the labels it sets are created there.
            loadResources();
            _listType = DraraVan.Connectors.List.ListTypes.Calendar;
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

            // Replaces any earlier list, so the four controls below are its only entries.
            _filterControls = new List<IUIFilter>();

            // Add all the generic filter controls
            addFilterControl(this.filterUICreatedBy);
            addFilterControl(this.filterUIEventDate);
            addFilterControl(this.filterUIEndDate);
            addFilterControl(this.filterUIKeywordsSimple); // this dereferences the finalQueryStrings that are joined together, sent to SP to see what keywords are found
        }

        protected override void modelToUI()
        {
            base.modelToUI();
        }
    }
}
