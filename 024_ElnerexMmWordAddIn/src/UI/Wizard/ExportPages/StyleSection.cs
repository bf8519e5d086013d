using Elnerex.UI.Controls.Wizard;

namespace Elnerex.MmWordAddIn.UI.Wizard.ExportPages
{
    /// <summary>
    /// Wizard section of the pages that choose how the document looks; its title comes from the resources.
    /// </summary>
    internal class StyleSection : Section
    {
        public override string Title => Properties.Resources.PageStyleSectionTitle;
    }
}
