/*
 * Wizard section whose only customization is a resource-based title.
 */
using Elnerex.UI.Controls.Wizard;

namespace Elnerex.MmWordAddIn.UI.Wizard.ExportPages
{
  internal class OrderSection : Section
  {
    public override string Title
    {
      get { return Properties.Resources.PageOrderSectionTitle; }
    }
  }
}
