using System.Collections.Generic;
using System.Windows.Forms;
using TelmeTro.Filter_Components;
using static DraraVan.Connectors.Predicate;
using static DraraVan.Connectors.Query;

namespace TelmeTro.Wizards.Stages
{
    public partial class StageUIMultiTypeFilter : BaseFilterStageUI
    {
        /// <summary>
        /// Every per-type filter page is built once and kept for the life of this stage. Switching
        /// list type only hides and shows them, so each page keeps its own entries while it is
        /// hidden.
        /// </summary>
        private StageUICalendarFilterRanges _calendarFilter;
        private StageUITasksFilter _taskFilter;
        private StageUIDocFilter _documentsFilter;
        private StageUIIssuesFilter _issuesFilter;
        private StageUIImagesFilter _imagesFilter;
        private StageUILinksFilter _linksFilter;
        private StageUIGeneralFilter _generalFilter;
        private StageUICustomListFilter _customFilter;

        /// <summary>
        /// Picks which child page the query, validation and model calls go to. It is set only by
        /// selectFilterType.
        /// </summary>
        private DraraVan.Connectors.List.ListTypes _activeFilterType;

        public StageUIMultiTypeFilter(BaseSyncDefStage stageModel)
            : base(stageModel)
        {
            InitializeComponent();
            // All work is handed to one child page, so this container does not fetch choices from
            // the list itself.
            _retrieveChoicesFromSP = false;
            addFilterStageUIs(stageModel);
        }

        /// <summary>
        /// All eight pages are hidden and disabled first, so that exactly one is visible and takes
        /// input afterward. Every field must already be set, or disableFilterStage throws on null.
        /// </summary>
        private void selectFilterType(DraraVan.Connectors.List.ListTypes type)
        {
            disableFilterStage(_calendarFilter);
            disableFilterStage(_customFilter);
            disableFilterStage(_documentsFilter);
            disableFilterStage(_generalFilter);
            disableFilterStage(_imagesFilter);
            disableFilterStage(_issuesFilter);
            disableFilterStage(_linksFilter);
            disableFilterStage(_taskFilter);

            _activeFilterType = type;
            var activeFilter = getActiveFilterStage();
            enableFilterStage(activeFilter);
        }

        private void disableFilterStage(BaseFilterStageUI stage)
        {
            stage.Visible = false;
            stage.Enabled = false;
        }
        private void enableFilterStage(BaseFilterStageUI stage)
        {
            stage.Visible = true;
            stage.Enabled = true;
            // Every page is docked Fill in the same control collection. BringToFront puts the
            // active one on top of the z-order.
            stage.BringToFront();
        }
        /// <summary>
        /// It's best to simply lay out each filter type on the design surface and link it up here. The code in here is 
        /// straight forward if we had 9 seperate designers with one filter stage UI, but there are places where i
        /// wanted to share them.
        /// 
        /// The calendar list is really two different filters
        /// 
        /// The issues and tasks are really the same thing from a filtering perspective
        /// 
        /// Links and document lists also overlap
        /// 
        /// </summary>
        /// <param name="stageModel"></param>
        private void addFilterStageUIs(BaseSyncDefStage stageModel)
        {
            // The pages are created in the constructor, so they exist before initializeUI,
            // modelToUI or dispose reach them. All of them share the same stageModel.
            _calendarFilter = new StageUICalendarFilterRanges(stageModel);
            addFilterStageUI(_calendarFilter);

            _taskFilter = new StageUITasksFilter(stageModel);
            _taskFilter.IncludeAssignedTo = true;
            addFilterStageUI(_taskFilter);

            _issuesFilter = new StageUIIssuesFilter(stageModel);
            _issuesFilter.IncludeAssignedTo = true;
            addFilterStageUI(_issuesFilter);

            _documentsFilter = new StageUIDocFilter(stageModel);
            addFilterStageUI(_documentsFilter);

            _imagesFilter = new StageUIImagesFilter(stageModel);
            addFilterStageUI(_imagesFilter);

            _linksFilter = new StageUILinksFilter(stageModel);
            addFilterStageUI(_linksFilter);

            _generalFilter = new StageUIGeneralFilter(stageModel);
            addFilterStageUI(_generalFilter);

            _customFilter = new StageUICustomListFilter(stageModel);
            addFilterStageUI(_customFilter);
        }
        /// <summary>
        /// Dock is set after the control is added. Each page then fills this control and lies over
        /// its siblings.
        /// </summary>
        private void addFilterStageUI(Control stageControl)
        {
            this.Controls.Add(stageControl);
            stageControl.Dock = DockStyle.Fill;
        }
        private BaseFilterStageUI getActiveFilterStage()
        {
            // Any list type not matched below, including one added to ListTypes later, falls back
            // to the general page.
            BaseFilterStageUI activeFilterStage = _generalFilter;

// PROTECTED REGION ID(Stage_Custom_Filter_getActiveFilterStage) ENABLED START
            if (_activeFilterType == DraraVan.Connectors.List.ListTypes.Calendar)
            {
                activeFilterStage = _calendarFilter;
            }
            else if (_activeFilterType == DraraVan.Connectors.List.ListTypes.Tasks)
            {
                activeFilterStage = _taskFilter;
            }
            else if (_activeFilterType == DraraVan.Connectors.List.ListTypes.Issues)
            {
                activeFilterStage = _issuesFilter;
            }
            else if (_activeFilterType == DraraVan.Connectors.List.ListTypes.Documents)
            {
                activeFilterStage = _documentsFilter;
            }
            else if (_activeFilterType == DraraVan.Connectors.List.ListTypes.Images)
            {
                activeFilterStage = _imagesFilter;
            }
            else if (_activeFilterType == DraraVan.Connectors.List.ListTypes.Hyperlinks)
            {
                activeFilterStage = _linksFilter;
            }
            else if (_activeFilterType == DraraVan.Connectors.List.ListTypes.Custom)
            {
                activeFilterStage = _customFilter;
            }
            else
            {
                activeFilterStage = _generalFilter;
            }
// PROTECTED REGION END
            return activeFilterStage;
        }
        // abstract implementations from BaseFilterStageUI
        protected override void initializeUI()
        {
            // Each child page gets InitializeUI here, so its filter controls are registered even
            // while the page is hidden.
            base.initializeUI();

// PROTECTED REGION ID(Stage_Custom_Filter_initializeUI) ENABLED START
            _customFilter.InitializeUI();
            _generalFilter.InitializeUI();
            _taskFilter.InitializeUI();
            _calendarFilter.InitializeUI();
            _issuesFilter.InitializeUI();
            _documentsFilter.InitializeUI();
            _imagesFilter.InitializeUI();
            _linksFilter.InitializeUI();
// PROTECTED REGION END
        }
        protected override bool updateSpQueryAndSummary()
        {
            // Only the active page builds the query. Entries on hidden pages are ignored.
            var result =  getActiveFilterStage().UpdateSpQueryAndSummary();

// PROTECTED REGION ID(Stage_Custom_Filter_updateSpQueryAndSummary) ENABLED START
// PROTECTED REGION END
            
            return result;
        }
        protected override void modelToUI()
        {
// PROTECTED REGION ID(Stage_Custom_Filter_modelToUI) ENABLED START
            selectFilterType(_stageModel.SyncDefinition.ObjectTypes[0]);
// PROTECTED REGION END

            var activeFilter = getActiveFilterStage();
            // The active page is chosen above first, so the model is loaded into the page that
            // matches the list type.
            activeFilter.ModelToUI();
        }
        protected override bool uiToModel()
        {
            // Only the active page writes to the model. A page hidden after the type changed keeps
            // its values but never saves them.
            var result = getActiveFilterStage().UIToModel();

// PROTECTED REGION ID(Stage_Custom_Filter_UItoModel)  ENABLED START
             
// PROTECTED REGION END

            return result;
        }
        protected override bool entriesAreValid()
        {
            var result =  getActiveFilterStage().EntriesAreValid();

// PROTECTED REGION ID(Stage_Custom_Filter_EntriesAreValid)  ENABLED START
// PROTECTED REGION END

            return result;
        }
        protected override bool prepareStageUI()
        {
            // The type is selected again on prepare because the list selection may have changed
            // since modelToUI. The same rule applies: ObjectTypes[0] must exist.
            selectFilterType(_stageModel.SyncDefinition.ObjectTypes[0]);

            var activeFilter = getActiveFilterStage();
            var result = activeFilter.Prepare();

// PROTECTED REGION ID(Stage_Custom_Filter_prepareStageUI) ENABLED START
// PROTECTED REGION END

            return result;
        }
        protected override void dispose()
        {
// PROTECTED REGION ID(Stage_Custom_Filter_dispose) ENABLED START
            _taskFilter.Dispose();
            _calendarFilter.Dispose();
            _issuesFilter.Dispose();
            _documentsFilter.Dispose();
            _imagesFilter.Dispose();
            _linksFilter.Dispose();
            _generalFilter.Dispose();
            _customFilter.Dispose();
// PROTECTED REGION END
        }
    }
}
