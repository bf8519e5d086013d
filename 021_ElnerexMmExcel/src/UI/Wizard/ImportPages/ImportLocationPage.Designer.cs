using System.Windows.Forms;
using Elnerex.MmExcel.UI.Wizard.ImportPages.Controls;

namespace Elnerex.MmExcel.UI.Wizard.ImportPages
{
    using System.ComponentModel;

    partial class ImportLocationPage 
    {
        private IContainer components = null;
        private TableLayoutPanel m_aboutPanel;
        private HeaderLabel m_aboutLabel;
        private Label m_aboutDescriptionLabel;
        private Elnerex.UI.Controls.PictureBox m_aboutExamlePictureBox;
        private TableLayoutPanel m_importLocationPanel;
        private HeaderLabel m_importLabel;
        private RadioButton m_selectedTopicButton;
        private RadioButton m_newMapButton;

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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ImportLocationPage));
            this.m_aboutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.m_aboutLabel = new HeaderLabel();
            this.m_aboutDescriptionLabel = new System.Windows.Forms.Label();
            this.m_importLocationPanel = new System.Windows.Forms.TableLayoutPanel();
            this.m_importLabel = new HeaderLabel();
            this.m_selectedTopicButton = new System.Windows.Forms.RadioButton();
            this.m_newMapButton = new System.Windows.Forms.RadioButton();
            this.m_aboutExamlePictureBox = new Elnerex.UI.Controls.PictureBox();
            this.m_aboutPanel.SuspendLayout();
            this.m_importLocationPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_aboutExamlePictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // m_aboutPanel
            // 
            resources.ApplyResources(this.m_aboutPanel, "m_aboutPanel");
            this.m_aboutPanel.Controls.Add(this.m_aboutLabel, 0, 0);
            this.m_aboutPanel.Controls.Add(this.m_aboutDescriptionLabel, 0, 1);
            this.m_aboutPanel.Controls.Add(this.m_aboutExamlePictureBox, 0, 2);
            this.m_aboutPanel.Name = "m_aboutPanel";
            // 
            // m_aboutLabel
            // 
            resources.ApplyResources(this.m_aboutLabel, "m_aboutLabel");
            this.m_aboutLabel.Name = "m_aboutLabel";
            // 
            // m_aboutDescriptionLabel
            // 
            resources.ApplyResources(this.m_aboutDescriptionLabel, "m_aboutDescriptionLabel");
            this.m_aboutDescriptionLabel.Name = "m_aboutDescriptionLabel";
            // 
            // m_importLocationPanel
            // 
            resources.ApplyResources(this.m_importLocationPanel, "m_importLocationPanel");
            this.m_importLocationPanel.Controls.Add(this.m_importLabel, 0, 0);
            this.m_importLocationPanel.Controls.Add(this.m_selectedTopicButton, 0, 2);
            this.m_importLocationPanel.Controls.Add(this.m_newMapButton, 0, 3);
            this.m_importLocationPanel.Name = "m_importLocationPanel";
            // 
            // m_importLabel
            // 
            resources.ApplyResources(this.m_importLabel, "m_importLabel");
            this.m_importLabel.Name = "m_importLabel";
            // 
            // m_selectedTopicButton
            // 
            resources.ApplyResources(this.m_selectedTopicButton, "m_selectedTopicButton");
            this.m_selectedTopicButton.Name = "m_selectedTopicButton";
            this.m_selectedTopicButton.TabStop = true;
            this.m_selectedTopicButton.UseVisualStyleBackColor = true;
            // 
            // m_newMapButton
            // 
            resources.ApplyResources(this.m_newMapButton, "m_newMapButton");
            this.m_newMapButton.Name = "m_newMapButton";
            this.m_newMapButton.TabStop = true;
            this.m_newMapButton.UseVisualStyleBackColor = true;
            // 
            // m_aboutExamlePictureBox
            // 
            this.m_aboutExamlePictureBox.Image = global::Elnerex.MmExcel.Properties.Resources.ImportDataExample;
            resources.ApplyResources(this.m_aboutExamlePictureBox, "m_aboutExamlePictureBox");
            this.m_aboutExamlePictureBox.Name = "m_aboutExamlePictureBox";
            this.m_aboutExamlePictureBox.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.Half;
            this.m_aboutExamlePictureBox.TabStop = false;
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_importLocationPanel);
            this.Controls.Add(this.m_aboutPanel);
            this.Name = "ImportLocationPage";
            this.m_aboutPanel.ResumeLayout(false);
            this.m_aboutPanel.PerformLayout();
            this.m_importLocationPanel.ResumeLayout(false);
            this.m_importLocationPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_aboutExamlePictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
