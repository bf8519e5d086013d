/*
 * Filter stage UI for documents, with one filter control each for file name, creation date,
 * creator, modification date, modifier and checked-out user, each bound to a SharePoint column in
 * the designer code. The constructor builds the controls and then replaces their placeholder label
 * texts with resource strings. initializeUI assigns a new filter list and registers the six
 * controls in a fixed order through addFilterControl. The name filter's comparison is switched to
 * Like there, overriding the Equals set in the designer code.
 */
using TelmeTro.Filter_Components;
using TelmeTro.Wizards;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace TelmeTro.Wizards.Stages
{
    public class StageUIDocFilter : BaseFilterStageUI
    {
        #region fields
        private IContainer components;
        private Label lblDueDate;
        private ImageList imageList1;
        private Label lblModified;
        private filterUIDate filterCreatedOn;
        private filterUIDate filterModifiedOn;
        private filterUIUser filterModifiedBy;
        private filterUIUser filterCreatedBy;
        private Label lblModifiedBy;
        private Label lblCreatedBy;
        private Label lblCheckedOutTo;
        private filterUIUser filterCheckedOutTo;
        private Label lblTitle;
        private filterUIText filterTitle;
        #endregion

        #region constructors
        public StageUIDocFilter(BaseSyncDefStage stageModel) : base(stageModel)
        {
            InitializeComponent();
            loadResources();
        }

        private void loadResources()
        {
            lblTitle.Text = TelmeTro.Filter_Document_Name;
            lblModified.Text = TelmeTro.Filter_ModifiedOn;
            // lblDueDate is the label above the creation-date filter, so it receives the
            // created-on text.
            lblDueDate.Text = TelmeTro.Filter_CreatedOn;
            lblModifiedBy.Text = TelmeTro.Filter_ModifiedBy;
            lblCreatedBy.Text = TelmeTro.Filter_CreatedBy;
            lblCheckedOutTo.Text = TelmeTro.Filter_CheckedOutTo;
        }
        #endregion

        protected override void initializeUI()
        {
            base.initializeUI();

            // A new list is assigned before the registrations below, in the order the controls
            // appear.
            _filterControls = new System.Collections.Generic.List<IUIFilter>();

            // Replaces the Equals comparison from InitializeComponent, so the name filter defaults
            // to Like matching.
            filterTitle.DefaultComparison = DraraVan.Connectors.Predicate.Comparisons.Like;
            addFilterControl(filterTitle);
            addFilterControl(filterCreatedOn);
            addFilterControl(filterCreatedBy);
            addFilterControl(filterModifiedOn);
            addFilterControl(filterModifiedBy);
            addFilterControl(filterCheckedOutTo);
        }

        protected override void Dispose(bool disposing)
        {
            // imageList1 is created with components as its container, so disposing components
            // releases it too.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StageUIDocFilter));
            this.lblDueDate = new System.Windows.Forms.Label();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.lblModified = new System.Windows.Forms.Label();
            this.filterCreatedOn = new global::TelmeTro.Filter_Components.filterUIDate();
            this.filterModifiedOn = new global::TelmeTro.Filter_Components.filterUIDate();
            this.filterModifiedBy = new global::TelmeTro.Filter_Components.filterUIUser();
            this.filterCreatedBy = new global::TelmeTro.Filter_Components.filterUIUser();
            this.lblModifiedBy = new System.Windows.Forms.Label();
            this.lblCreatedBy = new System.Windows.Forms.Label();
            this.lblCheckedOutTo = new System.Windows.Forms.Label();
            this.filterCheckedOutTo = new global::TelmeTro.Filter_Components.filterUIUser();
            this.lblTitle = new System.Windows.Forms.Label();
            this.filterTitle = new global::TelmeTro.Filter_Components.filterUIText();
            this.SuspendLayout();
            // 
            // lblDueDate
            // 
            this.lblDueDate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.lblDueDate.AutoSize = true;
            this.lblDueDate.Location = new System.Drawing.Point(9, 47);
            this.lblDueDate.Margin = new System.Windows.Forms.Padding(3, 8, 0, 0);
            this.lblDueDate.Name = "lblDueDate";
            this.lblDueDate.Size = new System.Drawing.Size(78, 13);
            this.lblDueDate.TabIndex = 3;
            this.lblDueDate.Text = "Date created[]:";
            this.lblDueDate.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "MMPriority1.bmp");
            this.imageList1.Images.SetKeyName(1, "MMPriority2.bmp");
            this.imageList1.Images.SetKeyName(2, "MMPriority3.bmp");
            this.imageList1.Images.SetKeyName(3, "");
            this.imageList1.Images.SetKeyName(4, "");
            // 
            // lblModified
            // 
            this.lblModified.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.lblModified.AutoSize = true;
            this.lblModified.Location = new System.Drawing.Point(9, 167);
            this.lblModified.Margin = new System.Windows.Forms.Padding(3, 8, 0, 0);
            this.lblModified.Name = "lblModified";
            this.lblModified.Size = new System.Drawing.Size(78, 13);
            this.lblModified.TabIndex = 7;
            this.lblModified.Text = "Date modified[]";
            this.lblModified.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // filterCreatedOn
            // 
            this.filterCreatedOn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.filterCreatedOn.BackColor = System.Drawing.Color.Transparent;
            this.filterCreatedOn.InitialConjunction = DraraVan.Connectors.Query.Conjunctions.And;
            this.filterCreatedOn.IsNull = true;
            this.filterCreatedOn.Location = new System.Drawing.Point(9, 62);
            this.filterCreatedOn.MaximumSize = new System.Drawing.Size(325, 25);
            this.filterCreatedOn.Name = "filterCreatedOn";
            this.filterCreatedOn.SharePointField = global::TelmeTro.SPUtils.SPColumnName.Created;
            this.filterCreatedOn.Size = new System.Drawing.Size(287, 25);
            this.filterCreatedOn.TabIndex = 4;
            // 
            // filterModifiedOn
            // 
            this.filterModifiedOn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.filterModifiedOn.BackColor = System.Drawing.Color.Transparent;
            this.filterModifiedOn.InitialConjunction = DraraVan.Connectors.Query.Conjunctions.And;
            this.filterModifiedOn.IsNull = true;
            this.filterModifiedOn.Location = new System.Drawing.Point(9, 183);
            this.filterModifiedOn.MaximumSize = new System.Drawing.Size(325, 25);
            this.filterModifiedOn.Name = "filterModifiedOn";
            this.filterModifiedOn.SharePointField = global::TelmeTro.SPUtils.SPColumnName.Modified;
            this.filterModifiedOn.Size = new System.Drawing.Size(287, 25);
            this.filterModifiedOn.TabIndex = 8;
            // 
            // filterModifiedBy
            // 
            this.filterModifiedBy.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.filterModifiedBy.BackColor = System.Drawing.Color.Transparent;
            this.filterModifiedBy.InitialConjunction = DraraVan.Connectors.Query.Conjunctions.And;
            this.filterModifiedBy.Location = new System.Drawing.Point(9, 228);
            this.filterModifiedBy.Margin = new System.Windows.Forms.Padding(0);
            this.filterModifiedBy.Name = "filterModifiedBy";
            this.filterModifiedBy.SharePointField = global::TelmeTro.SPUtils.SPColumnName.Editor;
            this.filterModifiedBy.Size = new System.Drawing.Size(287, 61);
            this.filterModifiedBy.TabIndex = 10;
            // 
            // filterCreatedBy
            // 
            this.filterCreatedBy.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.filterCreatedBy.BackColor = System.Drawing.Color.Transparent;
            this.filterCreatedBy.InitialConjunction = DraraVan.Connectors.Query.Conjunctions.And;
            this.filterCreatedBy.Location = new System.Drawing.Point(9, 107);
            this.filterCreatedBy.Margin = new System.Windows.Forms.Padding(0);
            this.filterCreatedBy.Name = "filterCreatedBy";
            this.filterCreatedBy.SharePointField = global::TelmeTro.SPUtils.SPColumnName.Author;
            this.filterCreatedBy.Size = new System.Drawing.Size(287, 61);
            this.filterCreatedBy.TabIndex = 6;
            // 
            // lblModifiedBy
            // 
            this.lblModifiedBy.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.lblModifiedBy.AutoSize = true;
            this.lblModifiedBy.Location = new System.Drawing.Point(9, 213);
            this.lblModifiedBy.Margin = new System.Windows.Forms.Padding(3, 8, 0, 0);
            this.lblModifiedBy.Name = "lblModifiedBy";
            this.lblModifiedBy.Size = new System.Drawing.Size(71, 13);
            this.lblModifiedBy.TabIndex = 9;
            this.lblModifiedBy.Text = "Modified By:[]";
            this.lblModifiedBy.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblCreatedBy
            // 
            this.lblCreatedBy.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.lblCreatedBy.AutoSize = true;
            this.lblCreatedBy.Location = new System.Drawing.Point(9, 92);
            this.lblCreatedBy.Margin = new System.Windows.Forms.Padding(3, 8, 0, 0);
            this.lblCreatedBy.Name = "lblCreatedBy";
            this.lblCreatedBy.Size = new System.Drawing.Size(67, 13);
            this.lblCreatedBy.TabIndex = 5;
            this.lblCreatedBy.Text = "Created by:[]";
            this.lblCreatedBy.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblCheckedOutTo
            // 
            this.lblCheckedOutTo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.lblCheckedOutTo.AutoSize = true;
            this.lblCheckedOutTo.Location = new System.Drawing.Point(9, 288);
            this.lblCheckedOutTo.Margin = new System.Windows.Forms.Padding(3, 8, 0, 0);
            this.lblCheckedOutTo.Name = "lblCheckedOutTo";
            this.lblCheckedOutTo.Size = new System.Drawing.Size(89, 13);
            this.lblCheckedOutTo.TabIndex = 11;
            this.lblCheckedOutTo.Text = "Checked out to:[]";
            this.lblCheckedOutTo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // filterCheckedOutTo
            // 
            this.filterCheckedOutTo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.filterCheckedOutTo.BackColor = System.Drawing.Color.Transparent;
            this.filterCheckedOutTo.InitialConjunction = DraraVan.Connectors.Query.Conjunctions.And;
            this.filterCheckedOutTo.Location = new System.Drawing.Point(9, 303);
            this.filterCheckedOutTo.Margin = new System.Windows.Forms.Padding(0);
            this.filterCheckedOutTo.Name = "filterCheckedOutTo";
            this.filterCheckedOutTo.SharePointField = global::TelmeTro.SPUtils.SPColumnName.CheckoutUser;
            this.filterCheckedOutTo.Size = new System.Drawing.Size(287, 61);
            this.filterCheckedOutTo.TabIndex = 12;
            // 
            // lblTitle
            // 
            this.lblTitle.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.lblTitle.AutoSize = true;
            this.lblTitle.Location = new System.Drawing.Point(9, 4);
            this.lblTitle.Margin = new System.Windows.Forms.Padding(3, 8, 0, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(94, 13);
            this.lblTitle.TabIndex = 0;
            this.lblTitle.Text = "Document name:[]";
            this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // filterTitle
            // 
            this.filterTitle.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.filterTitle.BackColor = System.Drawing.Color.Transparent;
            this.filterTitle.DefaultComparison = DraraVan.Connectors.Predicate.Comparisons.Equals;
            this.filterTitle.InitialConjunction = DraraVan.Connectors.Query.Conjunctions.And;
            this.filterTitle.Location = new System.Drawing.Point(9, 19);
            this.filterTitle.Name = "filterTitle";
            this.filterTitle.SharePointField = global::TelmeTro.SPUtils.SPColumnName.FileLeafRef;
            this.filterTitle.Size = new System.Drawing.Size(287, 24);
            this.filterTitle.TabIndex = 1;
            // 
            // StageUIDocFilter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.lblCheckedOutTo);
            this.Controls.Add(this.lblCreatedBy);
            this.Controls.Add(this.lblModifiedBy);
            this.Controls.Add(this.filterCheckedOutTo);
            this.Controls.Add(this.filterModifiedBy);
            this.Controls.Add(this.filterModifiedOn);
            this.Controls.Add(this.lblModified);
            this.Controls.Add(this.filterCreatedBy);
            this.Controls.Add(this.filterCreatedOn);
            this.Controls.Add(this.lblDueDate);
            this.Controls.Add(this.filterTitle);
            this.Controls.Add(this.lblTitle);
            this.Name = "StageUIDocFilter";
            this.Size = new System.Drawing.Size(311, 375);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
