/*
 * Calendar-list filter stage. After building its controls, it replaces the placeholder label texts
 * and sets the inherited list-type and choice-retrieval fields. When the base class initializes
 * the UI, it registers the start-date, end-date, created-by and keyword filter controls.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using TelmeTro.Filter_Components;
using static DraraVan.Connectors.List;

namespace TelmeTro.Wizards.Stages
{
  public partial class StageUICalendarFilter : BaseFilterStageUI
  {
    public StageUICalendarFilter(BaseSyncDefStage stageModel) : base(stageModel)
    {
      InitializeComponent();
      loadResources();
      _listType = ListTypes.Calendar;
      _retrieveChoicesFromSP = true;
    }

    private void loadResources()
    {
      lblEnd.Text = TelmeTro.Filter_EndDate;
      lblStart.Text = TelmeTro.Filter_StartDate;
      lblCreated.Text = TelmeTro.Filter_CreatedBy;
    }

    /// <summary>
    /// Starts a fresh filter list on each call, then adds the four designer-built filters in tab
    /// order.
    /// </summary>
    protected override void initializeUI()
    {
      base.initializeUI();
      _filterControls = new List<IUIFilter>();
      addFilterControl(filterUIStartDate);
      addFilterControl(filterUIEndDate);
      addFilterControl(filterUICreatedBy);
      addFilterControl(filterUIKeywordsSimple);
    }
  }
}
