namespace TelmeTro.UI_Components
{
    partial class SPListSelector
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.cbViewNames = new System.Windows.Forms.ComboBox();
            this.lstListItems = new global::TelmeTro.UI_Components.CustomListView();
            this.spSiteNameHeader = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.spListNameHeader = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.spViewNameHeader = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.SuspendLayout();
            // 
            // cbViewNames
            // 
            this.cbViewNames.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbViewNames.Location = new System.Drawing.Point(0, 0);
            this.cbViewNames.Name = "cbViewNames";
            this.cbViewNames.Size = new System.Drawing.Size(121, 39);
            this.cbViewNames.TabIndex = 0;
            this.cbViewNames.Visible = false;
            this.cbViewNames.SelectedIndexChanged += new System.EventHandler(this.cbViewNames_SelectedIndexChanged);
            this.cbViewNames.SelectedValueChanged += new System.EventHandler(this.cbViewNames_SelectedValueChanged);
            this.cbViewNames.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cbViewNames_KeyPress);
            this.cbViewNames.Leave += new System.EventHandler(this.cbViewNames_Leave);
            // 
            // lstListItems
            // 
            this.lstListItems.AllowColumnReorder = true;
            this.lstListItems.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lstListItems.CheckBoxes = true;
            this.lstListItems.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.spSiteNameHeader,
            this.spListNameHeader,
            this.spViewNameHeader});
            this.lstListItems.HideSelection = false;
            this.lstListItems.Location = new System.Drawing.Point(4, 4);
            this.lstListItems.Margin = new System.Windows.Forms.Padding(4);
            this.lstListItems.MultiSelect = false;
            this.lstListItems.Name = "lstListItems";
            this.lstListItems.Size = new System.Drawing.Size(421, 242);
            this.lstListItems.TabIndex = 2;
            this.lstListItems.UseCompatibleStateImageBehavior = false;
            this.lstListItems.View = System.Windows.Forms.View.Details;
            this.lstListItems.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.lstListItems_ItemChecked);
            this.lstListItems.SelectedIndexChanged += new System.EventHandler(this.lstListItems_SelectedIndexChanged);
            this.lstListItems.Click += new System.EventHandler(this.lstListItems_Click);
            this.lstListItems.KeyUp += new System.Windows.Forms.KeyEventHandler(this.lstListItems_KeyUp);
            this.lstListItems.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lstListItems_MouseUp);
            this.lstListItems.Resize += new System.EventHandler(this.lstListItems_Resize);
            // 
            // spSiteNameHeader
            // 
            this.spSiteNameHeader.Text = "SharePoint Site[]";
            this.spSiteNameHeader.Width = 120;
            // 
            // spListNameHeader
            // 
            this.spListNameHeader.Text = "List[]";
            this.spListNameHeader.Width = 100;
            // 
            // spViewNameHeader
            // 
            this.spViewNameHeader.Text = "View[]";
            this.spViewNameHeader.Width = 100;
            // 
            // SPListSelector
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.lstListItems);
            this.Controls.Add(this.cbViewNames);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "SPListSelector";
            this.Size = new System.Drawing.Size(431, 308);
            this.ResumeLayout(false);

        }

        #endregion
        private CustomListView lstListItems;
        private System.Windows.Forms.ColumnHeader spSiteNameHeader;
        private System.Windows.Forms.ColumnHeader spListNameHeader;
        private System.Windows.Forms.ColumnHeader spViewNameHeader;
        private System.Windows.Forms.ComboBox cbViewNames;
    }
}
