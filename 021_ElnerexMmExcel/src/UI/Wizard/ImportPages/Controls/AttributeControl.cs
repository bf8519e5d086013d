/*
 * Base editor placed under a data column: it links back to its owning DataColumnControl, is
 * enabled whenever that column is (or when it has no owner), and reports Topic as its type unless
 * a subclass overrides it.
 */
using System.Windows.Forms;

namespace Elnerex.MmExcel.UI.Wizard.ImportPages.Controls
{
    public partial class AttributeControl : DataControl
    {
        public AttributeControl()
        {
            InitializeComponent();
        }

        internal DataColumnControl ParentColumnControl { get; set; }

        internal bool IsAttributeControlEnabled => ParentColumnControl?.IsDataColumnControlEnabled ?? true;

        internal virtual Core.ImportColumnType Type => Core.ImportColumnType.Topic;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);          
        }
    }
}
