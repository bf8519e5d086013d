/*
 * Builds a vertical column of stage buttons on a background picture and turns a click on any
 * button into a StageSelected event carrying that button's stage index. Buttons share
 * pnlControlBackground with the picture box, and every lookup scans that panel's Controls for
 * SequenceMapStageButton instances, matching on Index rather than position. UpdateStageInfo
 * creates a button when none has the index yet, while UpdateStageState ignores indexes that have
 * no button.
 */
using TelmeTro.Wizards.Stages;
using System;
using System.Linq;
using System.Windows.Forms;

namespace TelmeTro.Wizards.Navigator
{
    public class SequenceMap : UserControl
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel pnlControlBackground;
        private System.Windows.Forms.PictureBox pictSequenceMapBackground;

        /// <summary>
        /// Raised with the Index given when the button was added, not its position in the column.
        /// </summary>
        public event StageSelectedHandler StageSelected;

        public delegate void StageSelectedHandler(object sender, int stageIndex);

        private readonly string _backGroundImageFileName = "ProductSPWizardBackground.png";

        /// <summary>
        /// Buttons are inset 14 pixels from each side of the panel, the first starts 43 from the
        /// top, and each later one sits 13 below the previous.
        /// </summary>
        private readonly int _stagesLeftMargin = 14;
        private readonly int _stagesRightMargin = 14;
        private readonly int _firstStageTop = 43;
        private readonly int _interStageSpacing = 13;

        public SequenceMap()
        {
            InitializeComponent();

            loadResources();
        }

        public void AddStageButton(BaseWizardStage.StageInfo stageInfo, int stageIndex)
        {
            int buttonCount = getButtonCount();

            SequenceMapStageButton stageButton = new SequenceMapStageButton();
            stageButton.UpdateStageInfo(stageInfo);
            stageButton.UpdateStageState(BaseWizardStage.StageState.Unavailable);
            stageButton.Index = stageIndex;
            stageButton.Left = _stagesLeftMargin;

            // With no buttons yet, Controls[0] is the picture box, so the fixed first top is used
            // instead.
            if(buttonCount == 0)
            {
                stageButton.Top = _firstStageTop;
            }
            else
            {
                // BringToFront below moves each new button to index 0 of Controls, so Controls[0]
                // is the newest button; a previous button at Top 43 with Height 30 puts the next
                // at 43 + 30 + 13 = 86.
                SequenceMapStageButton lastMapItem = (this.pnlControlBackground.Controls[0] as SequenceMapStageButton);
                stageButton.Top = lastMapItem.Top + lastMapItem.Height + _interStageSpacing;
            }

            // Width is taken from the panel when the button is added: a 177-pixel panel gives 177
            // - 14 - 14 = 149.
            stageButton.Width = this.pnlControlBackground.Width - _stagesLeftMargin - _stagesRightMargin;
            stageButton.StageClicked += mapStage_StageClicked;

            this.pnlControlBackground.Controls.Add(stageButton);
            stageButton.BringToFront();
        }

        public void UpdateStageInfo(int stageIndex, BaseWizardStage.StageInfo stageInfo)
        {
            SequenceMapStageButton stageButton = getStageButton(stageIndex);
            if (stageButton == null)
            {
                AddStageButton(stageInfo, stageIndex);
                return;
            }
            stageButton.UpdateStageInfo(stageInfo);
        }

        public void UpdateStageState(int stageIndex, BaseWizardStage.StageState state)
        {
            SequenceMapStageButton stageButton = getStageButton(stageIndex);
            if (stageButton != null)
            {
                stageButton.UpdateStageState(state);
            }
        }

        private void loadResources()
        {
            // The file name is appended with no separator, so the directory string must end with
            // one; this replaces the image set in InitializeComponent.
            this.pictSequenceMapBackground.ImageLocation = MMUtils.GetImagesDirectory() + _backGroundImageFileName;
            return;
        }

        private SequenceMapStageButton getStageButton(int stageIndex)
        {
            SequenceMapStageButton stageButton = null;

            // Scans newest first because each new button is moved to index 0, so with duplicate
            // indexes the most recently added wins; null means no match.
            foreach (Control stageButtonControl in this.pnlControlBackground.Controls)
            {
                if (stageButtonControl is SequenceMapStageButton)
                {
                    SequenceMapStageButton smsb = stageButtonControl as SequenceMapStageButton;
                    if (smsb.Index.Equals(stageIndex))
                    {
                        stageButton = smsb;
                        break;
                    }
                }
            }
            return stageButton;
        }

        private int getButtonCount()
        {
            int buttonCount = 0;
            foreach (Control control in this.pnlControlBackground.Controls)
            {
                if(control is SequenceMapStageButton)
                {
                    buttonCount++;
                }
            }
            return buttonCount;
        }

        private void mapStage_StageClicked(object sender)
        {
            if(sender is SequenceMapStageButton)
            {
                SequenceMapStageButton stage = sender as SequenceMapStageButton;
                fireStageSelected(stage.Index);
            }
        }

        private void fireStageSelected(int stageIndex)
        {
            if(this.StageSelected != null)
            {
                this.StageSelected(this, stageIndex);
            }
        }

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SequenceMap));
            this.pnlControlBackground = new System.Windows.Forms.Panel();
            this.pictSequenceMapBackground = new System.Windows.Forms.PictureBox();
            this.pnlControlBackground.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictSequenceMapBackground)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlControlBackground
            // 
            this.pnlControlBackground.BackColor = System.Drawing.Color.Transparent;
            this.pnlControlBackground.Controls.Add(this.pictSequenceMapBackground);
            this.pnlControlBackground.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlControlBackground.Location = new System.Drawing.Point(0, 0);
            this.pnlControlBackground.Name = "pnlControlBackground";
            this.pnlControlBackground.Size = new System.Drawing.Size(177, 407);
            this.pnlControlBackground.TabIndex = 0;
            // 
            // pictSequenceMapBackground
            // 
            this.pictSequenceMapBackground.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.pictSequenceMapBackground.Image = ((System.Drawing.Image)(resources.GetObject("pictSequenceMapBackground.Image")));
            this.pictSequenceMapBackground.Location = new System.Drawing.Point(0, 0);
            this.pictSequenceMapBackground.Name = "pictSequenceMapBackground";
            this.pictSequenceMapBackground.Size = new System.Drawing.Size(177, 407);
            this.pictSequenceMapBackground.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictSequenceMapBackground.TabIndex = 0;
            this.pictSequenceMapBackground.TabStop = false;
            // 
            // SequenceMap
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlControlBackground);
            this.Name = "SequenceMap";
            this.Size = new System.Drawing.Size(177, 407);
            this.pnlControlBackground.ResumeLayout(false);
            this.pnlControlBackground.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictSequenceMapBackground)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
