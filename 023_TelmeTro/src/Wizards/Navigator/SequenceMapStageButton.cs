/*
 * Wraps one docked button that shows a stage's short title, colours itself by stage state and
 * raises StageClicked with itself as sender. UpdateStageInfo sets the text and then calls
 * AutoHeightSize, which measures the wrapped title and grows the control, and so the filling
 * button, when more height is needed. The border allowance it uses is worked out once and cached
 * in buttonBorder. Initialize runs the same two updates after positioning the button, though
 * SequenceMap.AddStageButton sets Index and calls the updates directly.
 */
using TelmeTro.Wizards.Stages;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace TelmeTro.Wizards.Navigator
{
    public class SequenceMapStageButton : UserControl
    {
        public delegate void WizardStageClicked(object sender);
        public event WizardStageClicked StageClicked;

        /// <summary>
        /// Stays -1 until assigned; SequenceMap finds buttons by this value.
        /// </summary>
        public int Index { get; set; } = -1;

        /// <summary>
        /// Pixels subtracted from the button bounds to get the text area; null until the first
        /// AutoHeightSize call computes it.
        /// </summary>
        private int? buttonBorder;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button button;

        public SequenceMapStageButton()
        {
            InitializeComponent();
        }

        public void Initialize(BaseWizardStage.StageInfo stageInfo, int index, BaseWizardStage.StageState initialState)
        {
            initializeControls();

            this.Index = index;
            UpdateStageInfo(stageInfo);
            UpdateStageState(initialState);
        }

        public void UpdateStageState(BaseWizardStage.StageState stageState)
        {
            // Other state values only make the control visible. UseVisualStyleBackColor must be
            // false for BackColor to show; Available turns it back on, which hides an earlier gray
            // or yellow.
            this.Visible = true;
            switch (stageState)
            {
                case BaseWizardStage.StageState.Unavailable:
                    this.button.UseVisualStyleBackColor = false;
                    this.button.BackColor = System.Drawing.Color.LightGray;
                    this.button.Enabled = false;
                    break;
                case BaseWizardStage.StageState.Current:
                    this.button.Enabled = true;
                    this.button.UseVisualStyleBackColor = false;
                    this.button.BackColor = System.Drawing.Color.LightYellow;
                    break;
                case BaseWizardStage.StageState.Available:
                    this.button.Enabled = true;
                    this.button.UseVisualStyleBackColor = true;
                    break;
            }
        }

        public void UpdateStageInfo(BaseWizardStage.StageInfo stageInfo)
        {
            this.button.Text = stageInfo.ShortTitle;
            AutoHeightSize();
        }

        public void AutoHeightSize()
        {
            using (var graphics = this.CreateGraphics())
            {
                if (buttonBorder.HasValue == false)
                {
                    //Hacky way to calculate border size:
                    //- Get visual style border size - or, if not supported;
                    //- Create a new dummy button, give it no text and a fixed size, then calculate.
                    if (VisualStyleRenderer.IsSupported && VisualStyleRenderer.IsElementDefined(VisualStyleElement.Button.PushButton.Normal))
                    {
                        var renderer = new VisualStyleRenderer(VisualStyleElement.Button.PushButton.Normal);
                        var contentRect = renderer.GetBackgroundContentRectangle(graphics, button.Bounds);

                        // The larger of the height and width loss, plus one: bounds 146x30 with a
                        // 140x24 content area gives max(6, 6) + 1 = 7.
                        buttonBorder = Math.Max(
                            button.Bounds.Height - contentRect.Height,
                            button.Bounds.Width - contentRect.Width) + 1;
                    }
                    else
                    {
                        // Without visual styles, a hidden throwaway button is added just long
                        // enough to read its height, and the border is that height minus its font
                        // height, at least 1.
                        using (var borderSizeCalculationButton = new Button())
                        {
                            SuspendLayout();
                            borderSizeCalculationButton.Visible = false;
                            this.Controls.Add(borderSizeCalculationButton);
                            ResumeLayout();
                            buttonBorder = Math.Max(borderSizeCalculationButton.Height - borderSizeCalculationButton.Font.Height, 1);
                            this.Controls.Remove(borderSizeCalculationButton);
                        }
                    }
                }

                var maxSize = button.Bounds;
                maxSize.Width -= buttonBorder.Value;
                maxSize.Height -= buttonBorder.Value;

                var flags = TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak;
                var proposedSize = new Size(maxSize.Width, 0);

                // Width is fixed and height left at 0, so WordBreak wraps the title and the result
                // is the height it needs.
                var bestSize = TextRenderer.MeasureText(graphics, button.Text, button.Font, proposedSize, flags);

                var heightDifference = bestSize.Height - maxSize.Height;

                // Only grows: bounds 146x30 with border 7 leave 139x23, and a two-line title
                // measuring 26 high adds 3, giving 33; a shorter later title does not shrink it
                // back.
                if (heightDifference > 0)
                {
                    this.Height += heightDifference;
                }
            }
        }

        private void initializeControls()
        {
            this.button.Top = 0;
            this.button.Left = 0;

            this.button.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        }

        private void TwizzardSequenceMapStage_Load(object sender, EventArgs e)
        {

        }

        private void button_Click(object sender, EventArgs e)
        {
            // Sends this control rather than the inner button, so handlers can read Index.
            this.StageClicked?.Invoke(this);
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
            this.button = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // button
            // 
            this.button.AutoSize = true;
            this.button.Dock = System.Windows.Forms.DockStyle.Fill;
            this.button.Location = new System.Drawing.Point(0, 0);
            this.button.Name = "button";
            this.button.Size = new System.Drawing.Size(146, 30);
            this.button.TabIndex = 0;
            this.button.Text = "button[]";
            this.button.UseVisualStyleBackColor = true;
            this.button.Click += new System.EventHandler(this.button_Click);
            // 
            // SequenceMapStageButton
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.Controls.Add(this.button);
            this.Name = "SequenceMapStageButton";
            this.Size = new System.Drawing.Size(146, 30);
            this.Load += new System.EventHandler(this.TwizzardSequenceMapStage_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
