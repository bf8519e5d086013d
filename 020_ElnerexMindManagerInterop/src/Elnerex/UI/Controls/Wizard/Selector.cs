using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Elnerex.UI.Controls.Wizard
{
    /// <summary>
    /// The wizard's list of steps: sections as headings, pages under them. Clicking an enabled
    /// entry switches to that page (a section to its first page).
    /// </summary>
    public class Selector : Panel
    {
        private readonly Wizard m_wizard;
        private readonly List<Label> m_items = new List<Label>();
        private Padding m_itemsPadding = new Padding(1, 3, 1, 3);

        internal Selector(Wizard wizard)
        {
            m_wizard = wizard;
            AutoScroll = true;
            Dock = DockStyle.Left;
            Width = 190;
            Padding = new Padding(0, 8, 0, 8);
        }

        /// <summary>Padding around each entry's text.</summary>
        public Padding ItemsPadding
        {
            get => m_itemsPadding;
            set
            {
                m_itemsPadding = value;
                Rebuild();
            }
        }

        internal void Rebuild()
        {
            SuspendLayout();
            foreach (Label item in m_items)
            {
                Controls.Remove(item);
                item.Dispose();
            }
            m_items.Clear();

            Theme theme = m_wizard.Theme ?? new Theme();
            BackColor = theme.SelectorBackgroundColor ?? SystemColors.Control;
            foreach (Page page in m_wizard.SelectorEntries())
            {
                Page target = page;
                bool isSection = page is Section;
                bool isActive = page == m_wizard.ActivePage || (isSection && m_wizard.ActivePage?.ParentSection == page);
                Font font = isSection || isActive
                    ? theme.SelectorBoldFont ?? new Font(theme.SelectorFont ?? Font, FontStyle.Bold)
                    : theme.SelectorFont ?? Font;
                Color textColor = isActive ? theme.SelectorHoverTextColor ?? SystemColors.HighlightText : theme.SelectorTextColor ?? SystemColors.ControlText;
                Color backColor = isActive ? theme.SelectorHoverBackgroundColor ?? SystemColors.Highlight : BackColor;
                int indent = 12 * (page.SelectorIndent + (page.ParentSection != null ? 1 : 0));
                var item = new Label
                {
                    AutoSize = false,
                    Dock = DockStyle.Top,
                    Text = page.Title,
                    Font = font,
                    ForeColor = textColor,
                    BackColor = backColor,
                    Enabled = m_wizard.IsSelectable(page),
                    Padding = new Padding(m_itemsPadding.Left + indent + 8, m_itemsPadding.Top, m_itemsPadding.Right, m_itemsPadding.Bottom),
                    Cursor = Cursors.Hand,
                    Tag = page,
                };
                item.Height = TextRenderer.MeasureText("Wg", font).Height + item.Padding.Vertical;
                item.MouseEnter += (s, e) =>
                {
                    item.ForeColor = theme.SelectorHoverTextColor ?? SystemColors.HighlightText;
                    item.BackColor = theme.SelectorHoverBackgroundColor ?? SystemColors.Highlight;
                };
                item.MouseLeave += (s, e) =>
                {
                    item.ForeColor = textColor;
                    item.BackColor = backColor;
                };
                item.Click += (s, e) => m_wizard.SwitchToPage(target, Wizard.ValidationReason.PageSwitch | Wizard.ValidationReason.ValidateError);
                m_items.Add(item);
            }
            // Docked to the top, the last added control is drawn highest: add in reverse.
            for (int i = m_items.Count - 1; i >= 0; i--)
                Controls.Add(m_items[i]);
            ResumeLayout();
        }
    }
}
