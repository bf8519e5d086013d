namespace TelmeTro.Wizards.Stages
{
  partial class StageUICalendarFilter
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
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StageUICalendarFilter));
      this.imageList1 = new System.Windows.Forms.ImageList(this.components);
      this.mainPanel = new System.Windows.Forms.Panel();
      this.lblEnd = new System.Windows.Forms.Label();
      this.lblStart = new System.Windows.Forms.Label();
      this.filterUICreatedBy = new global::TelmeTro.Filter_Components.filterUIUser();
      this.filterUIEndDate = new global::TelmeTro.Filter_Components.filterUIDate();
      this.filterUIStartDate = new global::TelmeTro.Filter_Components.filterUIDate();
      this.lblCreated = new System.Windows.Forms.Label();
      this.filterUIKeywordsSimple = new global::TelmeTro.Filter_Components.filterUIKeywordsSimple();
      this.mainPanel.SuspendLayout();
      this.SuspendLayout();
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
      // mainPanel
      // 
      this.mainPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.mainPanel.Controls.Add(this.lblEnd);
      this.mainPanel.Controls.Add(this.lblStart);
      this.mainPanel.Controls.Add(this.filterUICreatedBy);
      this.mainPanel.Controls.Add(this.filterUIEndDate);
      this.mainPanel.Controls.Add(this.filterUIStartDate);
      this.mainPanel.Controls.Add(this.lblCreated);
      this.mainPanel.Controls.Add(this.filterUIKeywordsSimple);
      this.mainPanel.Location = new System.Drawing.Point(7, 0);
      this.mainPanel.Name = "mainPanel";
      this.mainPanel.Size = new System.Drawing.Size(375, 255);
      this.mainPanel.TabIndex = 10;
      // 
      // lblEnd
      // 
      this.lblEnd.Location = new System.Drawing.Point(5, 46);
      this.lblEnd.Name = "lblEnd";
      this.lblEnd.Size = new System.Drawing.Size(73, 20);
      this.lblEnd.TabIndex = 14;
      this.lblEnd.Text = "End Date:[]";
      this.lblEnd.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      // 
      // lblStart
      // 
      this.lblStart.Location = new System.Drawing.Point(5, 16);
      this.lblStart.Name = "lblStart";
      this.lblStart.Size = new System.Drawing.Size(73, 19);
      this.lblStart.TabIndex = 12;
      this.lblStart.Text = "Start Date:[]";
      this.lblStart.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      // 
      // filterUICreatedBy
      // 
      this.filterUICreatedBy.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.filterUICreatedBy.BackColor = System.Drawing.Color.Transparent;
      this.filterUICreatedBy.InitialConjunction = DraraVan.Connectors.Query.Conjunctions.Begin;
      this.filterUICreatedBy.Location = new System.Drawing.Point(76, 74);
      this.filterUICreatedBy.Margin = new System.Windows.Forms.Padding(0);
      this.filterUICreatedBy.Name = "filterUICreatedBy";
      this.filterUICreatedBy.SharePointField = SPUtils.SPColumnName.Author;
      this.filterUICreatedBy.Size = new System.Drawing.Size(288, 28);
      this.filterUICreatedBy.TabIndex = 17;
      // 
      // filterUIEndDate
      // 
      this.filterUIEndDate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.filterUIEndDate.BackColor = System.Drawing.Color.Transparent;
      this.filterUIEndDate.InitialConjunction = DraraVan.Connectors.Query.Conjunctions.Begin;
      this.filterUIEndDate.IsNull = true;
      this.filterUIEndDate.Location = new System.Drawing.Point(77, 45);
      this.filterUIEndDate.MaximumSize = new System.Drawing.Size(300, 25);
      this.filterUIEndDate.Name = "filterUIEndDate";
      this.filterUIEndDate.SharePointField = SPUtils.SPColumnName.EndDate;
      this.filterUIEndDate.Size = new System.Drawing.Size(287, 24);
      this.filterUIEndDate.TabIndex = 15;
      // 
      // filterUIStartDate
      // 
      this.filterUIStartDate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.filterUIStartDate.BackColor = System.Drawing.Color.Transparent;
      this.filterUIStartDate.InitialConjunction = DraraVan.Connectors.Query.Conjunctions.Begin;
      this.filterUIStartDate.IsNull = true;
      this.filterUIStartDate.Location = new System.Drawing.Point(77, 15);
      this.filterUIStartDate.MaximumSize =  new System.Drawing.Size(300, 25);
      this.filterUIStartDate.Name = "filterUIStartDate";
      this.filterUIStartDate.SharePointField = SPUtils.SPColumnName.EventDate;
      this.filterUIStartDate.Size = new System.Drawing.Size(287, 24);
      this.filterUIStartDate.TabIndex = 13;
      // 
      // lblCreated
      // 
      this.lblCreated.Location = new System.Drawing.Point(3, 75);
      this.lblCreated.Name = "lblCreated";
      this.lblCreated.Size = new System.Drawing.Size(76, 22);
      this.lblCreated.TabIndex = 16;
      this.lblCreated.Text = "Created By:[]";
      this.lblCreated.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      // 
      // filterUIKeywordsSimple
      // 
      this.filterUIKeywordsSimple.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.filterUIKeywordsSimple.BackColor = System.Drawing.Color.Transparent;
      this.filterUIKeywordsSimple.Delimiter = global::TelmeTro.Utils.KeyWordDelimiter.KeywordsInQuotes;
      this.filterUIKeywordsSimple.DescriptionColumn = SPUtils.SPColumnName.Body;
      this.filterUIKeywordsSimple.InitialConjunction = DraraVan.Connectors.Query.Conjunctions.Begin;
      this.filterUIKeywordsSimple.Location = new System.Drawing.Point(2, 117);
      this.filterUIKeywordsSimple.Name = "filterUIKeywordsSimple";
      this.filterUIKeywordsSimple.SharePointField = SPUtils.SPColumnName.Unknown;
      this.filterUIKeywordsSimple.Size = new System.Drawing.Size(369, 76);
      this.filterUIKeywordsSimple.TabIndex = 18;
      // 
      // StageUICalendarFilter
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.Color.Transparent;
      this.Controls.Add(this.mainPanel);
      this.Name = "StageUICalendarFilter";
      this.Size = new System.Drawing.Size(402, 265);
      this.mainPanel.ResumeLayout(false);
      this.ResumeLayout(false);

    }

    #endregion

    private System.Windows.Forms.ImageList imageList1;
    private System.Windows.Forms.Panel mainPanel;
    private Filter_Components.filterUIDate filterUIStartDate;
    private System.Windows.Forms.Label lblStart;
    private Filter_Components.filterUIKeywordsSimple filterUIKeywordsSimple;
    private System.Windows.Forms.Label lblEnd;
    private Filter_Components.filterUIDate filterUIEndDate;
    private System.Windows.Forms.Label lblCreated;
    private Filter_Components.filterUIUser filterUICreatedBy;

  }
}
