using Elnerex.UI.Controls.Wizard;

namespace Elnerex.MmWordAddIn.UI.Wizard.ExportPages
{
    /// <summary>
    /// Wizard section of the pages that choose what to export; its title comes from the resources.
    /// </summary>
    internal class ContentSection : Section
    {
        public override string Title => Properties.Resources.PageContentSectionTitle;
    }
}
