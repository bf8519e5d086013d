using System;

namespace Elnerex.MmExcel.UI.Wizard.ExportPages
{
    /// <summary>
    /// Controls for style properties of exported topics.
    /// </summary>
    internal class StyleSection : Elnerex.UI.Controls.Wizard.Section
    {
        /// <summary>
        /// Gets the title of the section.
        /// </summary>
        /// <value>The title.</value>
        public override String Title
        {
            // The title text is read from the resource strings each time the property is read; the
            // section does not store it.
            get { return Elnerex.MmExcel.Properties.Resources.PageStyleSectionTitle; }
        }

        #region Component Designer generated code
        /// <summary>
        /// Initializes the component.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Name = "StyleSection";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
