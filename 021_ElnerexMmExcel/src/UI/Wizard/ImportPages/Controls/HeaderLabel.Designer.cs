using Elnerex.UI.Controls;
namespace Elnerex.MmExcel.UI.Wizard.ImportPages.Controls
{
    public partial class HeaderLabel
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
            this.components = new System.ComponentModel.Container();
            this.m_contentPanel = new System.Windows.Forms.TableLayoutPanel();
            this.m_headerLabel = new System.Windows.Forms.Label();
            this.m_separator = new Separator();
            this.m_infoBox = new PictureBox();
            this.m_toolTipManager = new System.Windows.Forms.ToolTip(this.components);
            this.m_contentPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_infoBox)).BeginInit();
            this.SuspendLayout();
            // 
            // m_contentPanel
            // 
            this.m_contentPanel.AutoSize = true;
            this.m_contentPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.m_contentPanel.ColumnCount = 2;
            this.m_contentPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.m_contentPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.m_contentPanel.Controls.Add(this.m_headerLabel, 0, 0);
            this.m_contentPanel.Controls.Add(this.m_separator, 0, 1);
            this.m_contentPanel.Controls.Add(this.m_infoBox, 1, 0);
            this.m_contentPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_contentPanel.Location = new System.Drawing.Point(0, 0);
            this.m_contentPanel.Name = "m_contentPanel";
            this.m_contentPanel.RowCount = 2;
            this.m_contentPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.m_contentPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.m_contentPanel.Size = new System.Drawing.Size(70, 23);
            this.m_contentPanel.TabIndex = 0;
            // 
            // m_headerLabel
            // 
            this.m_headerLabel.AutoSize = true;
            this.m_headerLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_headerLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.m_headerLabel.Location = new System.Drawing.Point(0, 0);
            this.m_headerLabel.Margin = new System.Windows.Forms.Padding(0);
            this.m_headerLabel.Name = "m_headerLabel";
            this.m_headerLabel.Size = new System.Drawing.Size(54, 16);
            this.m_headerLabel.TabIndex = 0;
            this.m_headerLabel.Text = "Header";
            this.m_headerLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_separator
            // 
            this.m_contentPanel.SetColumnSpan(this.m_separator, 2);
            this.m_separator.DividerColor = System.Drawing.SystemColors.ControlDark;
            this.m_separator.DividerColor2 = System.Drawing.SystemColors.ControlDark;
            this.m_separator.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_separator.Location = new System.Drawing.Point(0, 19);
            this.m_separator.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.m_separator.Name = "m_separator";
            this.m_separator.Size = new System.Drawing.Size(70, 1);
            this.m_separator.TabIndex = 1;
            // 
            // m_infoBox
            // 
            this.m_infoBox.Image = global::Elnerex.MmExcel.Properties.Resources.InfoButton_16;
            this.m_infoBox.Location = new System.Drawing.Point(54, 0);
            this.m_infoBox.Margin = new System.Windows.Forms.Padding(0);
            this.m_infoBox.Name = "m_infoBox";
            this.m_infoBox.Size = new System.Drawing.Size(16, 16);
            this.m_infoBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.m_infoBox.TabIndex = 2;
            this.m_infoBox.TabStop = false;
            this.m_infoBox.Visible = false;
            this.m_infoBox.MouseEnter += new System.EventHandler(this.OnInfoBoxMouseEnter);
            this.m_infoBox.MouseLeave += new System.EventHandler(this.OnInfoBoxMouseLeave);
            this.m_infoBox.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnInfoBoxMouseMove);
            // 
            // m_toolTipManager
            // 
            this.m_toolTipManager.AutoPopDelay = 20000;
            this.m_toolTipManager.InitialDelay = 500;
            this.m_toolTipManager.ReshowDelay = 100;
            this.m_toolTipManager.ShowAlways = true;
            // 
            // HeaderLabel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.Controls.Add(this.m_contentPanel);
            this.Name = "HeaderLabel";
            this.Size = new System.Drawing.Size(70, 23);
            this.m_contentPanel.ResumeLayout(false);
            this.m_contentPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_infoBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel m_contentPanel;
        private System.Windows.Forms.Label m_headerLabel;
        private Separator m_separator;
        private PictureBox m_infoBox;
        private System.Windows.Forms.ToolTip m_toolTipManager;
    }
}
