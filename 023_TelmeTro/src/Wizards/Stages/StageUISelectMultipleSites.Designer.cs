namespace TelmeTro.Wizards.Stages
{
  partial class StageUISelectMultipleSites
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
      this.lblPromptChooseConnection = new System.Windows.Forms.Label();
      this.btnGotoSiteManager = new System.Windows.Forms.Button();
      this.lstSiteConnections = new System.Windows.Forms.CheckedListBox();
      this.chkIncludeSubsites = new System.Windows.Forms.CheckBox();
      this.chkSearchEntireServer = new System.Windows.Forms.CheckBox();
      this.pnlContentSearchOptions = new System.Windows.Forms.Panel();
      this.lblSearchServerNote = new System.Windows.Forms.Label();
      this.chkSearchAllSites = new System.Windows.Forms.CheckBox();
      this.pnlContentSearchOptions.SuspendLayout();
      this.SuspendLayout();
      // 
      // lblPromptChooseConnection
      // 
      this.lblPromptChooseConnection.AutoSize = true;
      this.lblPromptChooseConnection.Location = new System.Drawing.Point(24, 20);
      this.lblPromptChooseConnection.Name = "lblPromptChooseConnection";
      this.lblPromptChooseConnection.Size = new System.Drawing.Size(200, 13);
      this.lblPromptChooseConnection.TabIndex = 0;
      this.lblPromptChooseConnection.Text = "Choose one ore more Site Connections:[]";
      this.lblPromptChooseConnection.DoubleClick += new System.EventHandler(this.lblPromptChooseConnection_DoubleClick);
      this.lblPromptChooseConnection.Click += new System.EventHandler(this.lblPromptChooseConnection_Click);
      // 
      // btnGotoSiteManager
      // 
      this.btnGotoSiteManager.Location = new System.Drawing.Point(247, 38);
      this.btnGotoSiteManager.Name = "btnGotoSiteManager";
      this.btnGotoSiteManager.Size = new System.Drawing.Size(79, 22);
      this.btnGotoSiteManager.TabIndex = 2;
      this.btnGotoSiteManager.Text = "&New...[]";
      this.btnGotoSiteManager.UseVisualStyleBackColor = true;
      this.btnGotoSiteManager.Click += new System.EventHandler(this.btnGotoSiteManager_Click);
      // 
      // lstSiteConnections
      // 
      this.lstSiteConnections.CheckOnClick = true;
      this.lstSiteConnections.FormattingEnabled = true;
      this.lstSiteConnections.Location = new System.Drawing.Point(24, 38);
      this.lstSiteConnections.Name = "lstSiteConnections";
      this.lstSiteConnections.Size = new System.Drawing.Size(214, 154);
      this.lstSiteConnections.TabIndex = 1;
      this.lstSiteConnections.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lstSiteConnections_MouseUp);
      this.lstSiteConnections.KeyUp += new System.Windows.Forms.KeyEventHandler(this.lstSiteConnections_KeyUp);
      this.lstSiteConnections.Click += new System.EventHandler(this.lstSiteConnections_Click);
      // 
      // chkIncludeSubsites
      // 
      this.chkIncludeSubsites.AutoSize = true;
      this.chkIncludeSubsites.Location = new System.Drawing.Point(46, 123);
      this.chkIncludeSubsites.Name = "chkIncludeSubsites";
      this.chkIncludeSubsites.Size = new System.Drawing.Size(283, 17);
      this.chkIncludeSubsites.TabIndex = 3;
      this.chkIncludeSubsites.Text = "Include sub-sites.  This may cause longer data syncs.[]";
      this.chkIncludeSubsites.UseVisualStyleBackColor = true;
      this.chkIncludeSubsites.Visible = false;
      // 
      // chkSearchEntireServer
      // 
      this.chkSearchEntireServer.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.chkSearchEntireServer.Location = new System.Drawing.Point(19, 1);
      this.chkSearchEntireServer.Name = "chkSearchEntireServer";
      this.chkSearchEntireServer.Size = new System.Drawing.Size(315, 39);
      this.chkSearchEntireServer.TabIndex = 4;
      this.chkSearchEntireServer.Text = "Apply search to the SharePoint servers of the selected sites.[]";
      this.chkSearchEntireServer.UseVisualStyleBackColor = true;
      this.chkSearchEntireServer.CheckedChanged += new System.EventHandler(this.chkSearchEntireServer_CheckedChanged);
      // 
      // pnlContentSearchOptions
      // 
      this.pnlContentSearchOptions.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.pnlContentSearchOptions.Controls.Add(this.lblSearchServerNote);
      this.pnlContentSearchOptions.Controls.Add(this.chkSearchEntireServer);
      this.pnlContentSearchOptions.Location = new System.Drawing.Point(6, 190);
      this.pnlContentSearchOptions.Name = "pnlContentSearchOptions";
      this.pnlContentSearchOptions.Size = new System.Drawing.Size(337, 75);
      this.pnlContentSearchOptions.TabIndex = 5;
      this.pnlContentSearchOptions.Visible = false;
      // 
      // lblSearchServerNote
      // 
      this.lblSearchServerNote.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.lblSearchServerNote.Location = new System.Drawing.Point(1, 44);
      this.lblSearchServerNote.Name = "lblSearchServerNote";
      this.lblSearchServerNote.Size = new System.Drawing.Size(335, 28);
      this.lblSearchServerNote.TabIndex = 5;
      this.lblSearchServerNote.Text = " Note:   To search sub-sites, you must apply search to the SharePoint serverys.[]";
      // 
      // chkSearchAllSites
      // 
      this.chkSearchAllSites.AutoSize = true;
      this.chkSearchAllSites.Location = new System.Drawing.Point(256, 84);
      this.chkSearchAllSites.Name = "chkSearchAllSites";
      this.chkSearchAllSites.Size = new System.Drawing.Size(63, 17);
      this.chkSearchAllSites.TabIndex = 6;
      this.chkSearchAllSites.Text = "All Sites";
      this.chkSearchAllSites.UseVisualStyleBackColor = true;
      this.chkSearchAllSites.Visible = false;
      this.chkSearchAllSites.CheckedChanged += new System.EventHandler(this.chkSearchAllSites_CheckedChanged);
      // 
      // StageUISelectMultipleSites
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.Color.Transparent;
      this.Controls.Add(this.chkSearchAllSites);
      this.Controls.Add(this.lstSiteConnections);
      this.Controls.Add(this.pnlContentSearchOptions);
      this.Controls.Add(this.btnGotoSiteManager);
      this.Controls.Add(this.lblPromptChooseConnection);
      this.Controls.Add(this.chkIncludeSubsites);
      this.Name = "StageUISelectMultipleSites";
      this.Size = new System.Drawing.Size(352, 265);
      this.Load += new System.EventHandler(this.StageUISelectMultipleSites_Load);
      this.pnlContentSearchOptions.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.Label lblPromptChooseConnection;
    private System.Windows.Forms.Button btnGotoSiteManager;
    private System.Windows.Forms.CheckedListBox lstSiteConnections;
    private System.Windows.Forms.CheckBox chkIncludeSubsites;
    private System.Windows.Forms.CheckBox chkSearchEntireServer;
    private System.Windows.Forms.Panel pnlContentSearchOptions;
    private System.Windows.Forms.Label lblSearchServerNote;
    private System.Windows.Forms.CheckBox chkSearchAllSites;
  }
}
