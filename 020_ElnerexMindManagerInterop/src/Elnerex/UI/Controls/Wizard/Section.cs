using System.Collections.Generic;

namespace Elnerex.UI.Controls.Wizard
{
    /// <summary>
    /// A titled group of pages. The selector shows the section as a heading over its pages; the
    /// section itself is never shown as a page.
    /// </summary>
    public class Section : Page
    {
        private readonly List<Page> m_pages = new List<Page>();

        public IList<Page> Pages => m_pages.AsReadOnly();

        public void AddPage(Page page)
        {
            page.ParentSection = this;
            m_pages.Add(page);
        }
    }
}
