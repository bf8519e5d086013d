/*
 * Export wizard section whose only behavior is to supply its title from the localized resource
 * table.
 */
using System.Diagnostics.CodeAnalysis;
using Elnerex.UI.Controls.Wizard;
using P = Elnerex.MmExcel.Properties.Resources;

namespace Elnerex.MmExcel.UI.Wizard.ExportPages
{
    [SuppressMessage("ReSharper", "LocalizableElement")]
    internal class ContentSection : Section
    {
        public override string Title => P.PageContentSectionTitle;
    }
}
