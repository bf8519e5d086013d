namespace Elnerex.MmExcel.UI.Wizard.ExportPages
{
	partial class LayoutPage
	{
		private System.ComponentModel.IContainer components = null;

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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LayoutPage));
			this.m_headerLabel = new System.Windows.Forms.Label();
			this.m_descriptionLabel = new System.Windows.Forms.Label();
			this.m_mapSchemePicture = new Elnerex.UI.Controls.PictureBox();
			this.m_headerPanel = new System.Windows.Forms.FlowLayoutPanel();
			this.m_contentPanel = new System.Windows.Forms.TableLayoutPanel();
			this.m_layoutSelectionPanel = new System.Windows.Forms.TableLayoutPanel();
			this.m_layoutPivorPicture = new Elnerex.UI.Controls.PictureBox();
			this.m_layoutPivotButton = new System.Windows.Forms.RadioButton();
			this.m_layoutOutlinedButton = new System.Windows.Forms.RadioButton();
			this.m_layoutOutlinedPicture = new Elnerex.UI.Controls.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.m_mapSchemePicture)).BeginInit();
			this.m_headerPanel.SuspendLayout();
			this.m_contentPanel.SuspendLayout();
			this.m_layoutSelectionPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_layoutPivorPicture)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_layoutOutlinedPicture)).BeginInit();
			this.SuspendLayout();
			// 
			// m_headerLabel
			// 
			resources.ApplyResources(this.m_headerLabel, "m_headerLabel");
			this.m_headerLabel.Name = "m_headerLabel";
			// 
			// m_descriptionLabel
			// 
			resources.ApplyResources(this.m_descriptionLabel, "m_descriptionLabel");
			this.m_descriptionLabel.Name = "m_descriptionLabel";
			// 
			// m_mapSchemePicture
			// 
			resources.ApplyResources(this.m_mapSchemePicture, "m_mapSchemePicture");
			this.m_mapSchemePicture.Image = global::Elnerex.MmExcel.Properties.Resources.LayoutMapScheme;
			this.m_mapSchemePicture.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
			this.m_mapSchemePicture.Name = "m_mapSchemePicture";
			this.m_mapSchemePicture.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.Half;
			this.m_mapSchemePicture.TabStop = false;
			// 
			// m_headerPanel
			// 
			resources.ApplyResources(this.m_headerPanel, "m_headerPanel");
			this.m_headerPanel.Controls.Add(this.m_headerLabel);
			this.m_headerPanel.Controls.Add(this.m_descriptionLabel);
			this.m_headerPanel.Name = "m_headerPanel";
			// 
			// m_contentPanel
			// 
			resources.ApplyResources(this.m_contentPanel, "m_contentPanel");
			this.m_contentPanel.Controls.Add(this.m_mapSchemePicture, 0, 0);
			this.m_contentPanel.Controls.Add(this.m_layoutSelectionPanel, 0, 1);
			this.m_contentPanel.Name = "m_contentPanel";
			// 
			// m_layoutSelectionPanel
			// 
			resources.ApplyResources(this.m_layoutSelectionPanel, "m_layoutSelectionPanel");
			this.m_layoutSelectionPanel.Controls.Add(this.m_layoutPivorPicture, 1, 0);
			this.m_layoutSelectionPanel.Controls.Add(this.m_layoutPivotButton, 1, 1);
			this.m_layoutSelectionPanel.Controls.Add(this.m_layoutOutlinedButton, 0, 1);
			this.m_layoutSelectionPanel.Controls.Add(this.m_layoutOutlinedPicture, 0, 0);
			this.m_layoutSelectionPanel.Name = "m_layoutSelectionPanel";
			// 
			// m_layoutPivorPicture
			// 
			resources.ApplyResources(this.m_layoutPivorPicture, "m_layoutPivorPicture");
			this.m_layoutPivorPicture.Image = global::Elnerex.MmExcel.Properties.Resources.LayoutPivout;
			this.m_layoutPivorPicture.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
			this.m_layoutPivorPicture.Name = "m_layoutPivorPicture";
			this.m_layoutPivorPicture.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.Half;
			this.m_layoutPivorPicture.TabStop = false;
			// 
			// m_layoutPivotButton
			// 
			resources.ApplyResources(this.m_layoutPivotButton, "m_layoutPivotButton");
			this.m_layoutPivotButton.Name = "m_layoutPivotButton";
			this.m_layoutPivotButton.TabStop = true;
			this.m_layoutPivotButton.UseVisualStyleBackColor = true;
			// 
			// m_layoutOutlinedButton
			// 
			resources.ApplyResources(this.m_layoutOutlinedButton, "m_layoutOutlinedButton");
			this.m_layoutOutlinedButton.Name = "m_layoutOutlinedButton";
			this.m_layoutOutlinedButton.TabStop = true;
			this.m_layoutOutlinedButton.UseVisualStyleBackColor = true;
			// 
			// m_layoutOutlinedPicture
			// 
			resources.ApplyResources(this.m_layoutOutlinedPicture, "m_layoutOutlinedPicture");
			this.m_layoutOutlinedPicture.Image = global::Elnerex.MmExcel.Properties.Resources.LayoutOutlined;
			this.m_layoutOutlinedPicture.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
			this.m_layoutOutlinedPicture.Name = "m_layoutOutlinedPicture";
			this.m_layoutOutlinedPicture.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.Half;
			this.m_layoutOutlinedPicture.TabStop = false;
			// 
			// LayoutPage
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.m_contentPanel);
			this.Controls.Add(this.m_headerPanel);
			this.Name = "LayoutPage";
			((System.ComponentModel.ISupportInitialize)(this.m_mapSchemePicture)).EndInit();
			this.m_headerPanel.ResumeLayout(false);
			this.m_headerPanel.PerformLayout();
			this.m_contentPanel.ResumeLayout(false);
			this.m_contentPanel.PerformLayout();
			this.m_layoutSelectionPanel.ResumeLayout(false);
			this.m_layoutSelectionPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_layoutPivorPicture)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_layoutOutlinedPicture)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.Label m_headerLabel;
		private System.Windows.Forms.Label m_descriptionLabel;
		private Elnerex.UI.Controls.PictureBox m_mapSchemePicture;
		private System.Windows.Forms.FlowLayoutPanel m_headerPanel;
		private System.Windows.Forms.TableLayoutPanel m_contentPanel;
		private Elnerex.UI.Controls.PictureBox m_layoutOutlinedPicture;
		private Elnerex.UI.Controls.PictureBox m_layoutPivorPicture;
		private System.Windows.Forms.RadioButton m_layoutOutlinedButton;
		private System.Windows.Forms.RadioButton m_layoutPivotButton;
		private System.Windows.Forms.TableLayoutPanel m_layoutSelectionPanel;
	}
}
