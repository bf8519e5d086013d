namespace TelmeTro.SiteConnections
{
    partial class SimpleSiteConnectionManager
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.listView1 = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.btnAddSiteConnection = new System.Windows.Forms.Button();
            this.btnRemoveSiteConnection = new System.Windows.Forms.Button();
            this.btnEditSiteConnection = new System.Windows.Forms.Button();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.SuspendLayout();
            // 
            // listView1
            // 
            this.listView1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
            this.listView1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.listView1.FullRowSelect = true;
            this.listView1.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listView1.Location = new System.Drawing.Point(0, 0);
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(324, 91);
            this.listView1.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.listView1.TabIndex = 1;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Details;
            this.listView1.SelectedIndexChanged += new System.EventHandler(this.listView1_SelectedIndexChanged);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Display Name[]";
            this.columnHeader1.Width = 129;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Site URL[]";
            this.columnHeader2.Width = 256;
            // 
            // btnAddSiteConnection
            // 
            this.btnAddSiteConnection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAddSiteConnection.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnAddSiteConnection.Location = new System.Drawing.Point(330, 1);
            this.btnAddSiteConnection.Name = "btnAddSiteConnection";
            this.btnAddSiteConnection.Size = new System.Drawing.Size(142, 26);
            this.btnAddSiteConnection.TabIndex = 2;
            this.btnAddSiteConnection.Text = "&Add...[]";
            this.btnAddSiteConnection.UseVisualStyleBackColor = true;
            this.btnAddSiteConnection.Click += new System.EventHandler(this.btnAddSiteConnection_Click);
            // 
            // btnRemoveSiteConnection
            // 
            this.btnRemoveSiteConnection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRemoveSiteConnection.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnRemoveSiteConnection.Location = new System.Drawing.Point(330, 65);
            this.btnRemoveSiteConnection.Name = "btnRemoveSiteConnection";
            this.btnRemoveSiteConnection.Size = new System.Drawing.Size(142, 26);
            this.btnRemoveSiteConnection.TabIndex = 4;
            this.btnRemoveSiteConnection.Text = "&Delete[]";
            this.btnRemoveSiteConnection.UseVisualStyleBackColor = true;
            this.btnRemoveSiteConnection.Click += new System.EventHandler(this.btnRemoveSiteConnection_Click);
            // 
            // btnEditSiteConnection
            // 
            this.btnEditSiteConnection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnEditSiteConnection.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnEditSiteConnection.Location = new System.Drawing.Point(330, 33);
            this.btnEditSiteConnection.Name = "btnEditSiteConnection";
            this.btnEditSiteConnection.Size = new System.Drawing.Size(142, 26);
            this.btnEditSiteConnection.TabIndex = 3;
            this.btnEditSiteConnection.Text = "&Edit ...[]";
            this.btnEditSiteConnection.UseVisualStyleBackColor = true;
            this.btnEditSiteConnection.Click += new System.EventHandler(this.btnEditSiteConnection_Click);
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            // 
            // SimpleSiteConnectionManager
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.btnEditSiteConnection);
            this.Controls.Add(this.btnRemoveSiteConnection);
            this.Controls.Add(this.btnAddSiteConnection);
            this.Controls.Add(this.listView1);
            this.Name = "SimpleSiteConnectionManager";
            this.Size = new System.Drawing.Size(475, 100);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ListView listView1;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.Button btnAddSiteConnection;
        private System.Windows.Forms.Button btnRemoveSiteConnection;
        private System.Windows.Forms.Button btnEditSiteConnection;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
    }
}
