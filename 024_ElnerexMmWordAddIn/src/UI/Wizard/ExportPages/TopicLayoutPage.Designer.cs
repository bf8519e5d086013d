namespace Elnerex.MmWordAddIn.UI.Wizard.ExportPages
{
    partial class TopicLayoutPage
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.FlowLayoutPanel m_headerPanel;
        private System.Windows.Forms.Label m_headerLabel;
        private System.Windows.Forms.TableLayoutPanel m_contentPanel;
        private System.Windows.Forms.RadioButton m_tableLayoutBox;
        private System.Windows.Forms.Label m_descriptionLabel;
        private System.Windows.Forms.RadioButton m_listLayoutBox;
        private System.Windows.Forms.RadioButton m_paragraphLayoutBox;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private Elnerex.UI.Controls.PictureBox pictureBox1;
        private Elnerex.UI.Controls.PictureBox pictureBox2;
        private Elnerex.UI.Controls.PictureBox pictureBox3;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(TopicLayoutPage));
            m_headerPanel = new System.Windows.Forms.FlowLayoutPanel();
            m_headerLabel = new System.Windows.Forms.Label();
            m_descriptionLabel = new System.Windows.Forms.Label();
            m_contentPanel = new System.Windows.Forms.TableLayoutPanel();
            m_tableLayoutBox = new System.Windows.Forms.RadioButton();
            m_paragraphLayoutBox = new System.Windows.Forms.RadioButton();
            m_listLayoutBox = new System.Windows.Forms.RadioButton();
            label1 = new System.Windows.Forms.Label();
            label2 = new System.Windows.Forms.Label();
            label3 = new System.Windows.Forms.Label();
            pictureBox1 = new Elnerex.UI.Controls.PictureBox();
            pictureBox2 = new Elnerex.UI.Controls.PictureBox();
            pictureBox3 = new Elnerex.UI.Controls.PictureBox();
            m_headerPanel.SuspendLayout();
            m_contentPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)pictureBox1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pictureBox2).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pictureBox3).BeginInit();
            SuspendLayout();
            // 
            // m_headerPanel
            // 
            resources.ApplyResources(m_headerPanel, "m_headerPanel");
            m_headerPanel.Controls.Add(m_headerLabel);
            m_headerPanel.Controls.Add(m_descriptionLabel);
            m_headerPanel.Name = "m_headerPanel";
            // 
            // m_headerLabel
            // 
            resources.ApplyResources(m_headerLabel, "m_headerLabel");
            m_headerLabel.Name = "m_headerLabel";
            // 
            // m_descriptionLabel
            // 
            resources.ApplyResources(m_descriptionLabel, "m_descriptionLabel");
            m_descriptionLabel.Name = "m_descriptionLabel";
            // 
            // m_contentPanel
            // 
            resources.ApplyResources(m_contentPanel, "m_contentPanel");
            m_contentPanel.Controls.Add(m_tableLayoutBox, 0, 0);
            m_contentPanel.Controls.Add(m_paragraphLayoutBox, 0, 4);
            m_contentPanel.Controls.Add(m_listLayoutBox, 0, 2);
            m_contentPanel.Controls.Add(label1, 2, 0);
            m_contentPanel.Controls.Add(label2, 2, 2);
            m_contentPanel.Controls.Add(label3, 2, 4);
            m_contentPanel.Controls.Add(pictureBox1, 2, 1);
            m_contentPanel.Controls.Add(pictureBox2, 2, 3);
            m_contentPanel.Controls.Add(pictureBox3, 2, 5);
            m_contentPanel.Name = "m_contentPanel";
            // 
            // m_tableLayoutBox
            // 
            resources.ApplyResources(m_tableLayoutBox, "m_tableLayoutBox");
            m_tableLayoutBox.Name = "m_tableLayoutBox";
            m_tableLayoutBox.TabStop = true;
            m_tableLayoutBox.UseVisualStyleBackColor = true;
            // 
            // m_paragraphLayoutBox
            // 
            resources.ApplyResources(m_paragraphLayoutBox, "m_paragraphLayoutBox");
            m_paragraphLayoutBox.Name = "m_paragraphLayoutBox";
            m_paragraphLayoutBox.TabStop = true;
            m_paragraphLayoutBox.UseVisualStyleBackColor = true;
            // 
            // m_listLayoutBox
            // 
            resources.ApplyResources(m_listLayoutBox, "m_listLayoutBox");
            m_listLayoutBox.Name = "m_listLayoutBox";
            m_listLayoutBox.TabStop = true;
            m_listLayoutBox.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(label2, "label2");
            label2.Name = "label2";
            // 
            // label3
            // 
            resources.ApplyResources(label3, "label3");
            label3.Name = "label3";
            // 
            // pictureBox1
            // 
            resources.ApplyResources(pictureBox1, "pictureBox1");
            pictureBox1.Image = global::Elnerex.MmWordAddIn.Properties.Resources.TableLayout;
            pictureBox1.Name = "pictureBox1";
            pictureBox1.TabStop = false;
            // 
            // pictureBox2
            // 
            resources.ApplyResources(pictureBox2, "pictureBox2");
            pictureBox2.Image = global::Elnerex.MmWordAddIn.Properties.Resources.ListLayout;
            pictureBox2.Name = "pictureBox2";
            pictureBox2.TabStop = false;
            // 
            // pictureBox3
            // 
            resources.ApplyResources(pictureBox3, "pictureBox3");
            pictureBox3.Image = global::Elnerex.MmWordAddIn.Properties.Resources.ParagraphLayout;
            pictureBox3.Name = "pictureBox3";
            pictureBox3.TabStop = false;
            // 
            // TopicLayoutPage
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(m_contentPanel);
            Controls.Add(m_headerPanel);
            Name = "TopicLayoutPage";
            m_headerPanel.ResumeLayout(false);
            m_headerPanel.PerformLayout();
            m_contentPanel.ResumeLayout(false);
            m_contentPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)pictureBox1).EndInit();
            ((System.ComponentModel.ISupportInitialize)pictureBox2).EndInit();
            ((System.ComponentModel.ISupportInitialize)pictureBox3).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
