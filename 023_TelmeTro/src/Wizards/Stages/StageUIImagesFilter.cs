/*
 * Builds the image-download filter panel and keeps the stage model's FilterDefined flag current.
 * InitializeComponent creates and places the labels and filter controls, and the constructor then
 * swaps the label text for localized strings. initializeUI binds each filter control to a
 * SharePoint column, registers it with addFilterControl and hooks its change notification. The
 * name, title, description, keyword and date controls all lead to checkForFilter, which asks
 * hasFilter whether any enabled registered control holds a value and stores the answer on the
 * stage model.
 */
using TelmeTro.Filter_Components;
using static DraraVan.Connectors.List;
using static DraraVan.Connectors.Predicate;
using static DraraVan.Connectors.Query;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace TelmeTro.Wizards.Stages {
    /// <summary>
    /// This UI lets the user set filter options for downloading images.
    /// </summary>
    public class StageUIImagesFilter : BaseFilterStageUI {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.Panel mainPanel;
        private global::TelmeTro.Filter_Components.filterUIDate filterDateTaken;
        private System.Windows.Forms.Label lblFileType;
        private System.Windows.Forms.Label lblKeywords;
        private System.Windows.Forms.Label lblTitle;
        private global::TelmeTro.Filter_Components.filterUITextSimple filterUITitle;
        private System.Windows.Forms.Label lblDatePictureTaken;
        private global::TelmeTro.Filter_Components.filterUITextSimple filterDescription;
        private System.Windows.Forms.Label lblDescription;
        private global::TelmeTro.Filter_Components.filterUITextSelection filterFileType;
        private global::TelmeTro.Filter_Components.filterUIKeywordFreeForm filterKeywords;
        private global::TelmeTro.Filter_Components.filterUITextSimple filterName;
        private System.Windows.Forms.Label lblName;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="stageModel"></param>
        public StageUIImagesFilter(BaseSyncDefStage stageModel) : base(stageModel) {
            // InitializeComponent has to run before loadResources, because the labels it writes to
            // are created there.
            this.InitializeComponent();
            loadResources();
            _listType = ListTypes.Issues;
            // The file-type choices are filled locally in initializeFilterTypeControl rather than
            // retrieved from SharePoint.
            _retrieveChoicesFromSP = false;
        }

        private void loadResources() {
            this.lblName.Text = TelmeTro.Filter_Name;
            this.lblTitle.Text = TelmeTro.Filter_Image_Title;
            this.lblDatePictureTaken.Text = TelmeTro.Filter_DatePictTaken;
            this.lblDescription.Text = TelmeTro.Filter_Description;
            this.lblKeywords.Text = TelmeTro.Filter_Keywords;
            this.lblFileType.Text = TelmeTro.Filter_FileType;
        }

        protected override void initializeUI() {
            base.initializeUI();
            // A new list means an earlier initializeUI call leaves no stale entries for hasFilter
            // to scan.
            _filterControls = new List<IUIFilter>();

            // These assignments replace the SharePointField values set in InitializeComponent. For
            // example, filterName goes from CheckedOut to FileLeafRef.
            this.filterName.SharePointField    = SPUtils.SPColumnName.FileLeafRef;
            // Each TextValChanged handler only calls checkForFilter, so sharing the title handler
            // here changes nothing.
            this.filterName.TextValChanged    += filterTitle_TextValChanged;
            this.addFilterControl(this.filterName);

            this.filterUITitle.SharePointField = SPUtils.SPColumnName.Title;
            this.filterUITitle.TextValChanged += filterTitle_TextValChanged;
            this.addFilterControl(this.filterUITitle);

            this.filterDescription.SharePointField = SPUtils.SPColumnName.Description;
            this.filterDescription.TextValChanged += filterDescription_TextValChanged;
            addFilterControl(this.filterDescription);

            // The date filter has no text-change hook, so FilterDefined is recomputed when the
            // date control is validated on losing focus.
            this.filterDateTaken.SharePointField = SPUtils.SPColumnName.ImageCreateDate;
            this.filterDateTaken.Validated += (sender, e) => checkForFilter();
            addFilterControl(this.filterDateTaken);

            this.filterKeywords.TextValChanged += filterIncludeKeywords_TextValChanged;
            addFilterControl(this.filterKeywords);

            // The choices, comparison and field are set before the control is registered.
            initializeFilterTypeControl();
            addFilterControl(this.filterFileType);
        }

        private void initializeFilterTypeControl() {
            // Replaces the designer's no-value text with the "all file types" entry.
            this.filterFileType.NoValueSelection = TelmeTro.FilterValue_AllFileTypes;

            List<string> choices = MMUtils.GetSupportedImageExtensions();

            // Clear empties the list loaded from resources in InitializeComponent, and the next
            // line then swaps in the supported image extensions.
            this.filterFileType.Choices.Clear();
            this.filterFileType.Choices          = choices;
            // Like and FileType replace the designer's Equals comparison and its FileLeafRef
            // field.
            this.filterFileType.Comparison       = Comparisons.Like;
            this.filterFileType.SharePointField  = SPUtils.SPColumnName.FileType;
        }

        private void filterDescription_TextValChanged(object sender, EventArgs e, string currentVal) {
            checkForFilter();
        }

        private void filterTitle_TextValChanged(object sender, EventArgs e, string currentVal) {
            checkForFilter();
        }

        private void filterName_TextValChanged(object sender, EventArgs e, string currentVal) {
            checkForFilter();
        }

        private void filterIncludeKeywords_TextValChanged(object sender, EventArgs e, string currentVal) {
            checkForFilter();
        }

        /// <summary>
        /// StageModel must be a StageDefineFilter. Otherwise the as cast yields null and the
        /// assignment throws NullReferenceException.
        /// </summary>
        private void checkForFilter() {
            (this.StageModel as StageDefineFilter).FilterDefined = this.hasFilter();
        }

        /// <summary>
        /// Stops at the first control that is both enabled and holding a value. Disabled controls
        /// are ignored, and an empty list gives false. For example, if the name is blank and the
        /// date is set but disabled, the result is false.
        /// </summary>
        private bool hasFilter() {
            bool hasFilter = false;

            foreach (IUIFilter filter in _filterControls) {
                if (filter.IsEnabled && filter.HasFilter) {
                    hasFilter = true;
                    break;
                }
            }

            return hasFilter;
        }

        private void filterFileType_Load(object sender, EventArgs e) {
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            // The components container owns imageList1, so it is released only on an explicit
            // dispose.
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The bracketed label texts set here are overwritten by loadResources. SharePointField and
        /// choice settings are partly overwritten by initializeUI and initializeFilterTypeControl.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(StageUIImagesFilter));
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.mainPanel = new System.Windows.Forms.Panel();
            this.filterKeywords = new global::TelmeTro.Filter_Components.filterUIKeywordFreeForm();
            this.filterDescription = new global::TelmeTro.Filter_Components.filterUITextSimple();
            this.filterName = new global::TelmeTro.Filter_Components.filterUITextSimple();
            this.filterUITitle = new global::TelmeTro.Filter_Components.filterUITextSimple();
            this.lblName = new System.Windows.Forms.Label();
            this.lblTitle = new System.Windows.Forms.Label();
            this.lblDescription = new System.Windows.Forms.Label();
            this.filterDateTaken = new global::TelmeTro.Filter_Components.filterUIDate();
            this.lblDatePictureTaken = new System.Windows.Forms.Label();
            this.filterFileType = new global::TelmeTro.Filter_Components.filterUITextSelection();
            this.lblKeywords = new System.Windows.Forms.Label();
            this.lblFileType = new System.Windows.Forms.Label();
            this.mainPanel.SuspendLayout();
            this.SuspendLayout();
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "MMPriority1.bmp");
            this.imageList1.Images.SetKeyName(1, "MMPriority2.bmp");
            this.imageList1.Images.SetKeyName(2, "MMPriority3.bmp");
            this.imageList1.Images.SetKeyName(3, "");
            this.imageList1.Images.SetKeyName(4, "");
            // 
            // mainPanel
            // 
            this.mainPanel.Controls.Add(this.filterKeywords);
            this.mainPanel.Controls.Add(this.filterDescription);
            this.mainPanel.Controls.Add(this.filterName);
            this.mainPanel.Controls.Add(this.filterUITitle);
            this.mainPanel.Controls.Add(this.lblName);
            this.mainPanel.Controls.Add(this.lblTitle);
            this.mainPanel.Controls.Add(this.lblDescription);
            this.mainPanel.Controls.Add(this.filterDateTaken);
            this.mainPanel.Controls.Add(this.lblDatePictureTaken);
            this.mainPanel.Controls.Add(this.filterFileType);
            this.mainPanel.Controls.Add(this.lblKeywords);
            this.mainPanel.Controls.Add(this.lblFileType);
            this.mainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainPanel.Location = new System.Drawing.Point(0, 0);
            this.mainPanel.Name = "mainPanel";
            this.mainPanel.Size = new System.Drawing.Size(437, 390);
            this.mainPanel.TabIndex = 10;
            // 
            // filterKeywords
            // 
            this.filterKeywords.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.filterKeywords.BackColor = System.Drawing.Color.Transparent;
            this.filterKeywords.Delimiter = Utils.KeyWordDelimiter.KeywordsInQuotes;
            this.filterKeywords.ExcludeKeywords = false;
            this.filterKeywords.InitialConjunction = DraraVan.Connectors.Query.Conjunctions.Begin;
            this.filterKeywords.Location = new System.Drawing.Point(10, 189);
            this.filterKeywords.Name = "filterKeywords";
            this.filterKeywords.SharePointField = SPUtils.SPColumnName.Keywords;
            this.filterKeywords.Size = new System.Drawing.Size(408, 23);
            this.filterKeywords.TabIndex = 10;
            this.filterKeywords.TextValue = "";
            // 
            // filterDescription
            // 
            this.filterDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.filterDescription.BackColor = System.Drawing.Color.Transparent;
            this.filterDescription.Comparison = DraraVan.Connectors.Predicate.Comparisons.Like;
            this.filterDescription.InitialConjunction = DraraVan.Connectors.Query.Conjunctions.Begin;
            this.filterDescription.Location = new System.Drawing.Point(9, 145);
            this.filterDescription.MultiLine = false;
            this.filterDescription.Name = "filterDescription";
            this.filterDescription.SharePointField = SPUtils.SPColumnName.Unknown;
            this.filterDescription.Size = new System.Drawing.Size(408, 26);
            this.filterDescription.TabIndex = 8;
            // 
            // filterName
            // 
            this.filterName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.filterName.BackColor = System.Drawing.Color.Transparent;
            this.filterName.Comparison = DraraVan.Connectors.Predicate.Comparisons.Like;
            this.filterName.InitialConjunction = DraraVan.Connectors.Query.Conjunctions.Begin;
            this.filterName.Location = new System.Drawing.Point(9, 19);
            this.filterName.MultiLine = false;
            this.filterName.Name = "filterName";
            this.filterName.SharePointField = SPUtils.SPColumnName.CheckedOut;
            this.filterName.Size = new System.Drawing.Size(408, 24);
            this.filterName.TabIndex = 1;
            // 
            // filterUITitle
            // 
            this.filterUITitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.filterUITitle.BackColor = System.Drawing.Color.Transparent;
            this.filterUITitle.Comparison = DraraVan.Connectors.Predicate.Comparisons.Like;
            this.filterUITitle.InitialConjunction = DraraVan.Connectors.Query.Conjunctions.Begin;
            this.filterUITitle.Location = new System.Drawing.Point(9, 60);
            this.filterUITitle.MultiLine = false;
            this.filterUITitle.Name = "filterUITitle";
            this.filterUITitle.SharePointField = SPUtils.SPColumnName.Unknown;
            this.filterUITitle.Size = new System.Drawing.Size(408, 24);
            this.filterUITitle.TabIndex = 4;
            // 
            // lblName
            // 
            this.lblName.AutoSize = true;
            this.lblName.Location = new System.Drawing.Point(9, 4);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(41, 13);
            this.lblName.TabIndex = 0;
            this.lblName.Text = "Name[]";
            this.lblName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Location = new System.Drawing.Point(9, 45);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(61, 13);
            this.lblTitle.TabIndex = 3;
            this.lblTitle.Text = "Image title[]";
            this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblDescription
            // 
            this.lblDescription.AutoSize = true;
            this.lblDescription.Location = new System.Drawing.Point(9, 130);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size(66, 13);
            this.lblDescription.TabIndex = 7;
            this.lblDescription.Text = "Description[]";
            this.lblDescription.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // filterDateTaken
            // 
            this.filterDateTaken.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.filterDateTaken.BackColor = System.Drawing.Color.Transparent;
            this.filterDateTaken.InitialConjunction = DraraVan.Connectors.Query.Conjunctions.Begin;
            this.filterDateTaken.IsNull = true;
            this.filterDateTaken.Location = new System.Drawing.Point(9, 104);
            this.filterDateTaken.Margin = new System.Windows.Forms.Padding(0, 0, 3, 3);
            this.filterDateTaken.Name = "filterDateTaken";
            this.filterDateTaken.SharePointField = SPUtils.SPColumnName.Created;
            this.filterDateTaken.Size = new System.Drawing.Size(337, 25);
            this.filterDateTaken.TabIndex = 6;
            // 
            // lblDatePictureTaken
            // 
            this.lblDatePictureTaken.AutoSize = true;
            this.lblDatePictureTaken.Location = new System.Drawing.Point(9, 88);
            this.lblDatePictureTaken.Margin = new System.Windows.Forms.Padding(3, 3, 1, 0);
            this.lblDatePictureTaken.Name = "lblDatePictureTaken";
            this.lblDatePictureTaken.Size = new System.Drawing.Size(101, 13);
            this.lblDatePictureTaken.TabIndex = 5;
            this.lblDatePictureTaken.Text = "Date picture taken[]";
            this.lblDatePictureTaken.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // filterFileType
            // 
            this.filterFileType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.filterFileType.BackColor = System.Drawing.Color.Transparent;
            this.filterFileType.Choices = ((System.Collections.Generic.List<string>)(resources.GetObject("filterFileType.Choices")));
            this.filterFileType.ChoicesRetriever = null;
            this.filterFileType.Comparison = DraraVan.Connectors.Predicate.Comparisons.Equals;
            this.filterFileType.GetChoicesFromSharePoint = false;
            this.filterFileType.HasMultipleValues = false;
            this.filterFileType.InitialConjunction = DraraVan.Connectors.Query.Conjunctions.Begin;
            this.filterFileType.Location = new System.Drawing.Point(9, 231);
            this.filterFileType.MultipleValueDelimiter = ",";
            this.filterFileType.Name = "filterFileType";
            this.filterFileType.NoValueSelection = TelmeTro.Cmd_Transform_Accelerator;
            this.filterFileType.RestrictToList = true;
            this.filterFileType.SharePointField = SPUtils.SPColumnName.FileLeafRef;
            this.filterFileType.Size = new System.Drawing.Size(160, 24);
            this.filterFileType.TabIndex = 12;
            this.filterFileType.Load += new System.EventHandler(this.filterFileType_Load);
            // 
            // lblKeywords
            // 
            this.lblKeywords.AutoSize = true;
            this.lblKeywords.Location = new System.Drawing.Point(9, 173);
            this.lblKeywords.Name = "lblKeywords";
            this.lblKeywords.Size = new System.Drawing.Size(62, 13);
            this.lblKeywords.TabIndex = 9;
            this.lblKeywords.Text = "Keywords:[]";
            this.lblKeywords.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblFileType
            // 
            this.lblFileType.AutoSize = true;
            this.lblFileType.Location = new System.Drawing.Point(9, 214);
            this.lblFileType.Name = "lblFileType";
            this.lblFileType.Size = new System.Drawing.Size(52, 13);
            this.lblFileType.TabIndex = 11;
            this.lblFileType.Text = "File type[]";
            this.lblFileType.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // StageUIImagesFilter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.mainPanel);
            this.Name = "StageUIImagesFilter";
            this.Size = new System.Drawing.Size(437, 390);
            this.mainPanel.ResumeLayout(false);
            this.mainPanel.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
