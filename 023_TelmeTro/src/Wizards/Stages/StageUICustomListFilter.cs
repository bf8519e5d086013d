/*
 * A filter stage page with four fixed filter rows that share one schema retriever. initializeUI
 * creates the retriever if needed, gives it to each row and registers the rows in top-to-bottom
 * order. prepareStageUI re-runs the retriever when the sync definition has list views, and
 * modelToUI copies the stored query's predicates into the rows in that order and clears the rest.
 * dispose releases the retriever before the base cleanup.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TelmeTro;
using TelmeTro.Wizards.Stages;
using TelmeTro.Commands;
using DraraVan.Connectors;
using TelmeTro.Data;

namespace TelmeTro.Wizards.Stages
{
    public class StageUICustomListFilter : BaseFilterStageUI
    {
        /// <summary>
        /// One retriever per page, shared by the four filter rows and released in dispose.
        /// </summary>
        protected SPSchemaRetriever _schemaRetriever = null;

        private System.ComponentModel.IContainer components = null;
        private Filter_Components.filterUIDynamic m_filterUIDynamic1;
        private Filter_Components.filterUIDynamic m_filterUIDynamic2;
        private Filter_Components.filterUIDynamic m_filterUIDynamic3;
        private Filter_Components.filterUIDynamic m_filterUIDynamic4;
        private System.Windows.Forms.ImageList m_imageList;
        private System.Windows.Forms.Panel m_mainPanel;
        private System.Windows.Forms.Label m_lblOperator;
        private System.Windows.Forms.Label m_lblField;
        private System.Windows.Forms.Label m_lblCustomPrompt;
        private System.Windows.Forms.Label m_lblValue;
        private System.Windows.Forms.TableLayoutPanel m_headerTableLayout;

        public StageUICustomListFilter(BaseSyncDefStage stageModel) : base(stageModel)
        {
            InitializeComponent();

            loadResources();
        }

        /// <summary>
        /// Replaces the designer placeholder label texts with the resource strings.
        /// </summary>
        private void loadResources()
        {
            m_lblCustomPrompt.Text = TelmeTro.CustomFilterPrompt;
            m_lblField.Text = TelmeTro.Filter_Field;
            m_lblOperator.Text = TelmeTro.Filter_Operator;
            m_lblValue.Text = TelmeTro.Filter_Value;
        }

        protected override void initializeUI()
        {
            // initialize only if we need to - sometimes, this method will get called upon UI setup and the
            // instance will get recreated so there's no need for us to do anything
            this.intializeSchemaRetriever();

            //Set up the default stage ui
            base.initializeUI();

            // Replaced with a new list each time before the rows are registered in order 1 to 4.
            _filterControls = new List<Filter_Components.IUIFilter>();

            // All four rows get the same retriever instance created above.
            m_filterUIDynamic1.SchemaRetriever = _schemaRetriever;
            addFilterControl((m_filterUIDynamic1 as Filter_Components.filterUIDynamic));
            m_filterUIDynamic2.SchemaRetriever = _schemaRetriever;
            addFilterControl((m_filterUIDynamic2 as Filter_Components.filterUIDynamic));
            m_filterUIDynamic3.SchemaRetriever = _schemaRetriever;
            addFilterControl((m_filterUIDynamic3 as Filter_Components.filterUIDynamic));
            m_filterUIDynamic4.SchemaRetriever = _schemaRetriever;
            addFilterControl((m_filterUIDynamic4 as Filter_Components.filterUIDynamic));
        }

        protected override bool prepareStageUI()
        {
            // Check to see if there were any list views associated with the sync def
            // If so create new starting filters off of fields in the list view
            // If not, show all fields associated with the SP list
            if(_stageModel.SyncDefinition.SiteListViews != null && _stageModel.SyncDefinition.SiteListViews.Count > 0)
            {
                SortedList<string, List> selectedLists = (_stageModel as StageDefineFilter).SPLists;
                // Reloads when the retriever reports the selected lists differ; if not and they
                // are null, it falls back to the sync definition's list views. Unchanged non-null
                // lists skip Execute.
                if(_schemaRetriever.AreListsDifferent(selectedLists))
                {
                    _schemaRetriever.SPLists = selectedLists;
                    _schemaRetriever.Execute();
                }
                else if(selectedLists == null)
                {
                    _schemaRetriever.SPListViews = _stageModel.SyncDefinition.SiteListViews;
                    _schemaRetriever.Execute();
                }
            }            
            // attempt to load the schema if we haven't already loaded it
            base.prepareStageUI();
            // Reports success whichever branch ran.
            return true;
        }

        protected override void modelToUI()
        {
            if (_initialized == false)
            {
                initializeUI();
            }

            _spQuery = _stageModel.SyncDefinition.GetQuery();

            // A null query leaves every row as it was.
            if (_spQuery != null)
            {
                // Predicate n goes to row n. With 2 predicates rows 1 and 2 are loaded and 3 and 4
                // cleared; with 5, rows 1 to 4 are loaded, an error is logged, the fifth is
                // dropped and the cleanup loop runs zero times.
                int predicateCount = 0;
                foreach (Predicate pred in _spQuery.Predicates)
                {
                    if(predicateCount < _filterControls.Count)
                    {
                        (_filterControls[predicateCount] as Filter_Components.filterUIDynamic).LoadPredicate(pred);
                    }
                    else
                    {
                        Logging.LogError("There are more predicates than custom filter controls in in the Custom Filter stage!");
                        break;
                    }

                    predicateCount++;
                }

                // Clean up the remaining filter controls
                for(int i = predicateCount; i < _filterControls.Count; i++)
                {
                    (_filterControls[i] as Filter_Components.filterUIDynamic).ClearFilterUI();
                }
            }
        }

        protected void intializeSchemaRetriever()
        {
            // Created once and reused until disposeSchemaRetriever sets it back to null.
            if (this._schemaRetriever == null)
            {
                this._schemaRetriever = new SPSchemaRetriever();
            }
        }

        protected override void dispose()
        {
            disposeSchemaRetriever();

            base.dispose();
        }

        private void disposeSchemaRetriever()
        {
            try
            {
                // Does nothing when no retriever was created; exceptions are logged rather than
                // thrown, so base.dispose still runs.
                this._schemaRetriever?.Dispose();
                this._schemaRetriever = null;
            }
            catch (Exception e)
            {
                Logging.LogException(e, "Error disposing schema retriever.");
            }
        }

        #region "Winform Event Handlers"
        private void filterUIDynamic1_Load(object sender, EventArgs e)
        {

        }

        private void lblOperator_Click(object sender, EventArgs e)
        {

        }

        private void lblField_Click(object sender, EventArgs e)
        {

        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StageUICustomListFilter));
            this.m_imageList = new System.Windows.Forms.ImageList(this.components);
            this.m_mainPanel = new System.Windows.Forms.Panel();
            this.m_headerTableLayout = new System.Windows.Forms.TableLayoutPanel();
            this.m_lblField = new System.Windows.Forms.Label();
            this.m_lblOperator = new System.Windows.Forms.Label();
            this.m_lblValue = new System.Windows.Forms.Label();
            this.m_lblCustomPrompt = new System.Windows.Forms.Label();
            this.m_filterUIDynamic4 = new Filter_Components.filterUIDynamic();
            this.m_filterUIDynamic3 = new Filter_Components.filterUIDynamic();
            this.m_filterUIDynamic2 = new Filter_Components.filterUIDynamic();
            this.m_filterUIDynamic1 = new Filter_Components.filterUIDynamic();
            this.m_mainPanel.SuspendLayout();
            this.m_headerTableLayout.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_imageList
            // 
            this.m_imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.m_imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.m_imageList.Images.SetKeyName(0, "MMPriority1.bmp");
            this.m_imageList.Images.SetKeyName(1, "MMPriority2.bmp");
            this.m_imageList.Images.SetKeyName(2, "MMPriority3.bmp");
            this.m_imageList.Images.SetKeyName(3, "");
            this.m_imageList.Images.SetKeyName(4, "");
            // 
            // m_mainPanel
            // 
            this.m_mainPanel.Controls.Add(this.m_headerTableLayout);
            this.m_mainPanel.Controls.Add(this.m_lblCustomPrompt);
            this.m_mainPanel.Controls.Add(this.m_filterUIDynamic4);
            this.m_mainPanel.Controls.Add(this.m_filterUIDynamic3);
            this.m_mainPanel.Controls.Add(this.m_filterUIDynamic2);
            this.m_mainPanel.Controls.Add(this.m_filterUIDynamic1);
            this.m_mainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_mainPanel.Location = new System.Drawing.Point(0, 0);
            this.m_mainPanel.Name = "mainPanel";
            this.m_mainPanel.Size = new System.Drawing.Size(625, 275);
            this.m_mainPanel.TabIndex = 10;
            // 
            // m_headerTableLayout
            // 
            this.m_headerTableLayout.ColumnCount = 5;
            this.m_headerTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33332F));
            this.m_headerTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 5F));
            this.m_headerTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33334F));
            this.m_headerTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 5F));
            this.m_headerTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33334F));
            this.m_headerTableLayout.Controls.Add(this.m_lblField, 0, 0);
            this.m_headerTableLayout.Controls.Add(this.m_lblOperator, 2, 0);
            this.m_headerTableLayout.Controls.Add(this.m_lblValue, 4, 0);
            this.m_headerTableLayout.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_headerTableLayout.Location = new System.Drawing.Point(0, 23);
            this.m_headerTableLayout.Name = "headerTableLayout";
            this.m_headerTableLayout.Padding = new System.Windows.Forms.Padding(0, 10, 0, 0);
            this.m_headerTableLayout.RowCount = 1;
            this.m_headerTableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.m_headerTableLayout.Size = new System.Drawing.Size(625, 26);
            this.m_headerTableLayout.TabIndex = 8;
            // 
            // m_lblField
            // 
            this.m_lblField.AutoSize = true;
            this.m_lblField.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_lblField.Location = new System.Drawing.Point(3, 10);
            this.m_lblField.Name = "lblField";
            this.m_lblField.Size = new System.Drawing.Size(198, 16);
            this.m_lblField.TabIndex = 4;
            this.m_lblField.Text = "Field:[]";
            this.m_lblField.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_lblField.Click += new System.EventHandler(this.lblField_Click);
            // 
            // m_lblOperator
            // 
            this.m_lblOperator.AutoSize = true;
            this.m_lblOperator.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_lblOperator.Location = new System.Drawing.Point(212, 10);
            this.m_lblOperator.Name = "lblOperator";
            this.m_lblOperator.Size = new System.Drawing.Size(199, 16);
            this.m_lblOperator.TabIndex = 5;
            this.m_lblOperator.Text = "Operator:[]";
            this.m_lblOperator.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_lblOperator.Click += new System.EventHandler(this.lblOperator_Click);
            // 
            // m_lblValue
            // 
            this.m_lblValue.AutoSize = true;
            this.m_lblValue.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_lblValue.Location = new System.Drawing.Point(422, 10);
            this.m_lblValue.Name = "lblValue";
            this.m_lblValue.Size = new System.Drawing.Size(200, 16);
            this.m_lblValue.TabIndex = 6;
            this.m_lblValue.Text = "Value:[]";
            this.m_lblValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_lblCustomPrompt
            // 
            this.m_lblCustomPrompt.AutoSize = true;
            this.m_lblCustomPrompt.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_lblCustomPrompt.Location = new System.Drawing.Point(0, 0);
            this.m_lblCustomPrompt.Name = "lblCustomPrompt";
            this.m_lblCustomPrompt.Padding = new System.Windows.Forms.Padding(0, 10, 0, 0);
            this.m_lblCustomPrompt.Size = new System.Drawing.Size(164, 23);
            this.m_lblCustomPrompt.TabIndex = 7;
            this.m_lblCustomPrompt.Text = "Choose custom fields to filter by.[]";
            // 
            // m_filterUIDynamic4
            // 
            this.m_filterUIDynamic4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.m_filterUIDynamic4.BackColor = System.Drawing.Color.Transparent;
            this.m_filterUIDynamic4.Comparison = Predicate.Comparisons.Equals;
            this.m_filterUIDynamic4.HasMultipleValues = false;
            this.m_filterUIDynamic4.InitialConjunction = Query.Conjunctions.And;
            this.m_filterUIDynamic4.Location = new System.Drawing.Point(3, 207);
            this.m_filterUIDynamic4.Margin = new System.Windows.Forms.Padding(5);
            this.m_filterUIDynamic4.MultipleValueDelimiter = ",";
            this.m_filterUIDynamic4.Name = "filterUIDynamic4";
            this.m_filterUIDynamic4.SchemaRetriever = null;
            this.m_filterUIDynamic4.SharePointField = SPUtils.SPColumnName.Unknown;
            this.m_filterUIDynamic4.Size = new System.Drawing.Size(617, 28);
            this.m_filterUIDynamic4.TabIndex = 3;
            // 
            // m_filterUIDynamic3
            // 
            this.m_filterUIDynamic3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.m_filterUIDynamic3.BackColor = System.Drawing.Color.Transparent;
            this.m_filterUIDynamic3.Comparison = Predicate.Comparisons.Equals;
            this.m_filterUIDynamic3.HasMultipleValues = false;
            this.m_filterUIDynamic3.InitialConjunction = Query.Conjunctions.And;
            this.m_filterUIDynamic3.Location = new System.Drawing.Point(3, 157);
            this.m_filterUIDynamic3.Margin = new System.Windows.Forms.Padding(5);
            this.m_filterUIDynamic3.MultipleValueDelimiter = ",";
            this.m_filterUIDynamic3.Name = "filterUIDynamic3";
            this.m_filterUIDynamic3.SchemaRetriever = null;
            this.m_filterUIDynamic3.SharePointField = SPUtils.SPColumnName.Unknown;
            this.m_filterUIDynamic3.Size = new System.Drawing.Size(617, 28);
            this.m_filterUIDynamic3.TabIndex = 2;
            // 
            // m_filterUIDynamic2
            // 
            this.m_filterUIDynamic2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.m_filterUIDynamic2.BackColor = System.Drawing.Color.Transparent;
            this.m_filterUIDynamic2.Comparison = Predicate.Comparisons.Equals;
            this.m_filterUIDynamic2.HasMultipleValues = false;
            this.m_filterUIDynamic2.InitialConjunction = Query.Conjunctions.And;
            this.m_filterUIDynamic2.Location = new System.Drawing.Point(3, 107);
            this.m_filterUIDynamic2.Margin = new System.Windows.Forms.Padding(5);
            this.m_filterUIDynamic2.MultipleValueDelimiter = ",";
            this.m_filterUIDynamic2.Name = "filterUIDynamic2";
            this.m_filterUIDynamic2.SchemaRetriever = null;
            this.m_filterUIDynamic2.SharePointField = SPUtils.SPColumnName.Unknown;
            this.m_filterUIDynamic2.Size = new System.Drawing.Size(617, 28);
            this.m_filterUIDynamic2.TabIndex = 1;
            // 
            // m_filterUIDynamic1
            // 
            this.m_filterUIDynamic1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.m_filterUIDynamic1.BackColor = System.Drawing.Color.Transparent;
            this.m_filterUIDynamic1.Comparison = Predicate.Comparisons.Equals;
            this.m_filterUIDynamic1.HasMultipleValues = false;
            this.m_filterUIDynamic1.InitialConjunction = Query.Conjunctions.And;
            this.m_filterUIDynamic1.Location = new System.Drawing.Point(3, 57);
            this.m_filterUIDynamic1.Margin = new System.Windows.Forms.Padding(5);
            this.m_filterUIDynamic1.MultipleValueDelimiter = ",";
            this.m_filterUIDynamic1.Name = "filterUIDynamic1";
            this.m_filterUIDynamic1.SchemaRetriever = null;
            this.m_filterUIDynamic1.SharePointField = SPUtils.SPColumnName.Unknown;
            this.m_filterUIDynamic1.Size = new System.Drawing.Size(617, 28);
            this.m_filterUIDynamic1.TabIndex = 0;
            this.m_filterUIDynamic1.Load += new System.EventHandler(this.filterUIDynamic1_Load);
            // 
            // StageUICustomListFilter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.m_mainPanel);
            this.Name = "StageUICustomListFilter";
            this.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.Size = new System.Drawing.Size(625, 275);
            this.m_mainPanel.ResumeLayout(false);
            this.m_mainPanel.PerformLayout();
            this.m_headerTableLayout.ResumeLayout(false);
            this.m_headerTableLayout.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
