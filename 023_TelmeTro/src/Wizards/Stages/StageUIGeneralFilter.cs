using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TelmeTro.Filter_Components;
using static DraraVan.Connectors.Query;
using static DraraVan.Connectors.Predicate;

namespace TelmeTro.Wizards.Stages
{
    public partial class StageUIGeneralFilter : BaseFilterStageUI
    {
        public StageUIGeneralFilter(BaseSyncDefStage stageModel) : base(stageModel)
        {
            InitializeComponent();
            // The label texts are set after InitializeComponent, so they replace the "[]"
            // placeholders from the designer.
            loadResources();
        }

        /// <summary>
        /// this isn't a big deal, typically localization would occur first in the InitializeComponent() call, before
        /// the constructor, but it made the designer shit itself so we just force load the text after everything else.
        /// </summary>
        private void loadResources()
        {
            this.lblTitle.Text = TelmeTro.Filter_Title;
            this.lblCreatedOnPrompt.Text = TelmeTro.Filter_CreatedOn;
            this.lblModifiedOnPrompt.Text = TelmeTro.Filter_ModifiedOn;
        }

        /// <summary>
        /// build the UI!
        /// </summary>
        protected override void initializeUI()
        {
            base.initializeUI();

            // The list is rebuilt on every call, so calling it again does not register duplicates.
            _filterControls = new List<IUIFilter>();

            addFilterControl(this.filterTitle);
            addFilterControl(this.filterCreatedOn);
            addFilterControl(this.filterModifiedOn);
            // The order here is title, created, modified, then keywords. It follows the on-screen
            // layout.
            addFilterControl(this.filterUIKeywordsSimple); // this dereferences the finalQueryStrings that are joined together, sent to SP to see what keywords are found
        }
       
        private void lblCreatedOnPrompt_Click(object sender, EventArgs e)
        {
        }
    }
}
