using System.ComponentModel;
using System.Windows.Forms;

namespace Elnerex.UI.Controls.Wizard
{
    /// <summary>
    /// One step of a <see cref="Wizard"/>. The wizard loads the page (UpdateData(false)) when it
    /// becomes active, validates it and stores it (UpdateData(true)) when the user leaves it.
    /// </summary>
    public class Page : UserControl
    {
        public Page()
        {
            Dock = DockStyle.Fill;
        }

        /// <summary>Text of the page in the selector and the header.</summary>
        [Browsable(false)]
        public virtual string Title => Text;

        /// <summary>
        /// Whether the page takes part in navigation (Next / Back and the selector). A page that
        /// does not is reached only by Wizard.SwitchToPage.
        /// </summary>
        [Browsable(false)]
        public virtual bool IsNavigable => true;

        /// <summary>Indent (in steps) of the page's entry in the selector.</summary>
        public int SelectorIndent { get; set; }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Wizard ParentWizard { get; internal set; }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section ParentSection { get; internal set; }

        /// <summary>
        /// Transfers the page's data: true stores the controls into the page's data, false loads
        /// the controls from it.
        /// </summary>
        public virtual void UpdateData(bool updateUI)
        {
        }

        /// <summary>
        /// Whether the page may be left (or the wizard finished) for the given reason.
        /// </summary>
        public virtual bool ValidateData(Wizard.ValidationReason validationReason)
        {
            return true;
        }

        /// <summary>
        /// Shows or hides the page; the wizard loads the page's data (UpdateData(false)) after showing it.
        /// </summary>
        public virtual void Activate(bool activate)
        {
            if (activate)
            {
                Visible = true;
                BringToFront();
            }
            else
            {
                Visible = false;
            }
        }
    }
}
