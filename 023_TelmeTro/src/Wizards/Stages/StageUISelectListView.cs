/*
 * Hosts the list view browser control for the select-list-view stage and copies data between it
 * and the StageSelectListView model. initializeUI gives the browser the model's list type and the
 * application's site connections. modelToUI pushes the list type and selection into the browser,
 * and uiToModel writes the browser's selection back to the model. Each browser selection change is
 * reported through handleDataEntry.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TelmeTro.UI_Components;
using TelmeTro.SiteConnections;

namespace TelmeTro.Wizards.Stages
{
    public class StageUISelectListView : BaseSyncDefStageUI
    {
        private System.ComponentModel.IContainer components = null;
        private SPListViewBrowser spListViewBrowser1;

        public StageUISelectListView(BaseSyncDefStage stageModel)
            : base(stageModel)
        {
            InitializeComponent();
        }
        /// <summary>
        /// Reads and writes the browser's selection directly, without going through the model.
        /// </summary>
        public Data.SPSiteListView SiteListView { get { return spListViewBrowser1.SelectedSiteListView; } set { spListViewBrowser1.SelectedSiteListView = value; } }

        /// <summary>
        /// Returns the browser's own dispose result, or false if that call throws. The exception is
        /// caught and logged so that components and the base class are still disposed and
        /// finalization is suppressed.
        /// </summary>
        public bool Dispose()
        {
            var ret = true;
            try
            {
                ret = spListViewBrowser1.Dispose();
            }
            catch (Exception e)
            {
                ret = false;
                Logging.LogException(e, "Error cleaning up the Select List View stage.");
            }
            if (components != null)
            {
                components.Dispose();
            }
            base.Dispose(true);
            GC.SuppressFinalize(this);
            return ret;
        }
        protected override void modelToUI()
        {
            // The as casts yield null for any other model type, so the model passed to the
            // constructor must be a StageSelectListView or these lines throw a
            // NullReferenceException.
            spListViewBrowser1.ListType = (_stageModel as StageSelectListView).ListType;
            spListViewBrowser1.SelectedSiteListView = (_stageModel as StageSelectListView).SiteListView;
        }
        protected override bool uiToModel()
        {
            (_stageModel as StageSelectListView).SiteListView = spListViewBrowser1.SelectedSiteListView;
            return true;
        }
        protected override void initializeUI()
        {
            base.initializeUI();
            spListViewBrowser1.ListType = (_stageModel as StageSelectListView).ListType;
            spListViewBrowser1.Initialize(AppSiteConnections.Connections);
        }
        private void spListViewBrowser1_SelectionChanged(object Sender)
        {
            handleDataEntry();
        }
        protected override void Dispose(bool disposing)
        {
            // The browser is disposed only when disposing is true, never from the finalizer.
            if (disposing)
            {
                spListViewBrowser1.Dispose();
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.spListViewBrowser1 = new SPListViewBrowser();
            this.SuspendLayout();
            // 
            // spListViewBrowser1
            // 
            this.spListViewBrowser1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.spListViewBrowser1.BackColor = Color.Transparent;
            this.spListViewBrowser1.Location = new Point(3, 3);
            this.spListViewBrowser1.Name = "spListViewBrowser1";
            this.spListViewBrowser1.Size = new Size(323, 247);
            this.spListViewBrowser1.TabIndex = 0;
            this.spListViewBrowser1.SelectionChanged += new SPListViewBrowser.SelectionChangedEventHandler(this.spListViewBrowser1_SelectionChanged);
            // 
            // StageUISelectListView
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.spListViewBrowser1);
            this.Name = "StageUISelectListView";
            this.Size = new Size(330, 265);
            this.ResumeLayout(false);
        }
    }
}
