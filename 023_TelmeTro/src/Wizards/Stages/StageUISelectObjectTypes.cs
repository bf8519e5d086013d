/*
 * Keeps seven checkboxes in step with the list types held by the wizard stage's sync definition.
 * The constructor builds the controls, then replaces their texts with resource strings. modelToUI
 * clears every box and checks one box for each type in the definition's ObjectTypes. uiToModel
 * walks the boxes and adds or removes the matching type on the stage model. Every box's
 * CheckedChanged handler calls handleDataEntry from the base class.
 */
using System;
using System.Windows.Forms;

using static DraraVan.Connectors.List;

namespace TelmeTro.Wizards.Stages
{
	public partial class StageUISelectObjectTypes : BaseSyncDefStageUI
	{
		public StageUISelectObjectTypes(BaseSyncDefStage stageModel) : base(stageModel)
		{
			InitializeComponent();
			// Must run after InitializeComponent, because the checkbox fields are created there
			// and their designer texts are overwritten here.
			loadResources();
		}

		private void loadResources()
		{
			chkCalendarItems.Text = TelmeTro.Wiz_SelectListType_Calendar;
			chkIssues.Text = TelmeTro.Wiz_SelectListType_Issues;
			chkAnnouncements.Text = TelmeTro.Wiz_SelectListType_Announcements;
			chkLinks.Text = TelmeTro.Wiz_SelectListType_Links;
			chkDocuments.Text = TelmeTro.Wiz_SelectListType_Docs;
			chkTasks.Text = TelmeTro.Wiz_SelectListType_Tasks;
			chkImages.Text = TelmeTro.Wiz_SelectListType_Images;
		}

		/// <summary>
		/// Returns true whatever is checked; an empty selection is stored as all seven types
		/// removed. The links box maps to ListTypes.Hyperlinks.
		/// </summary>
		protected override bool uiToModel()
		{
			StageSelectObjectTypes stage = this._stageModel as StageSelectObjectTypes;
			storeObjTypeSelection(ListTypes.Announcements, chkAnnouncements.Checked);
			storeObjTypeSelection(ListTypes.Issues, chkIssues.Checked);
			storeObjTypeSelection(ListTypes.Hyperlinks, chkLinks.Checked);
			storeObjTypeSelection(ListTypes.Tasks, chkTasks.Checked);
			storeObjTypeSelection(ListTypes.Calendar, chkCalendarItems.Checked);
			storeObjTypeSelection(ListTypes.Documents, chkDocuments.Checked);
			storeObjTypeSelection(ListTypes.Images, chkImages.Checked);
			return true;
		}

		protected override void modelToUI()
		{
			StageSelectObjectTypes stage = this._stageModel as StageSelectObjectTypes;
			// Clearing first leaves unchecked any type the definition lacks. Each change to
			// Checked raises CheckedChanged, so handleDataEntry can run during this load.
			setCheckStateForAll(false);

			foreach (ListTypes type in stage.SyncDefinition.ObjectTypes)
			{
				selectType(type);
			}
		}

		private void setCheckStateForAll(bool state)
		{
			chkAnnouncements.Checked = state;
			chkCalendarItems.Checked = state;
			chkDocuments.Checked = state;
			chkLinks.Checked = state;
			chkIssues.Checked = state;
			chkTasks.Checked = state;
			chkImages.Checked = state;
		}

		/// <summary>
		/// There is no default case, so a type outside these seven leaves every box as it is.
		/// </summary>
		private void selectType(ListTypes type)
		{
			switch (type)
			{
				case ListTypes.Announcements :
					chkAnnouncements.Checked = true;
					break;
				case ListTypes.Calendar :
					chkCalendarItems.Checked = true;
					break;
				case ListTypes.Documents:
					chkDocuments.Checked = true;
					break;
				case ListTypes.Hyperlinks :
					chkLinks.Checked = true;
					break;
				case ListTypes.Issues :
					chkIssues.Checked = true;
					break;
				case ListTypes.Tasks:
					chkTasks.Checked = true;
					break;
				case ListTypes.Images:
					chkImages.Checked = true;
					break;
			}

		}

		/// <summary>
		/// Called once per box on each uiToModel pass, so every type is added or removed whatever
		/// its previous state.
		/// </summary>
		private void storeObjTypeSelection(ListTypes type, bool isChecked)
		{
			StageSelectObjectTypes stage = this._stageModel as StageSelectObjectTypes;
			if (isChecked)
				stage.AddObjectType(type);
			else
				stage.RemoveObjectType(type);
		}

		/// <summary>
		/// Each of the seven handlers only forwards to handleDataEntry.
		/// </summary>
		private void chkTasks_CheckedChanged(object sender, EventArgs e)
		{
			handleDataEntry();
		}
		private void chkCalendarItems_CheckedChanged(object sender, EventArgs e)
		{
			handleDataEntry();
		}
		private void chkIssues_CheckedChanged(object sender, EventArgs e)
		{
			handleDataEntry();
		}

		private void chkAnnouncements_CheckedChanged(object sender, EventArgs e)
		{
			handleDataEntry();
		}

		private void chkLinks_CheckedChanged(object sender, EventArgs e)
		{
			handleDataEntry();
		}

		private void chkDocuments_CheckedChanged(object sender, EventArgs e)
		{
			handleDataEntry();
		}

		private void chkImages_CheckedChanged(object sender, EventArgs e)
		{
			handleDataEntry();
		}
	}
}
