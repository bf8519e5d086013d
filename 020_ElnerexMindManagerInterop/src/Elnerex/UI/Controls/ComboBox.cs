using System;
using System.Collections;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Elnerex.UI.Controls
{
    /// <summary>
    /// Combo box with a cue banner, a balloon tip for input errors and a postponed item list that
    /// is filled in only when the user first needs it (entering the box or opening the list).
    /// </summary>
    public class ComboBox : System.Windows.Forms.ComboBox
    {
        private const int WM_PAINT = 0x000F;

        /// <summary>Items waiting to be added to the list.</summary>
        public class Postpone
        {
            public IEnumerable Items { get; set; }

            /// <summary>Whether the items were added to the list.</summary>
            public bool Populated { get; internal set; }
        }

        private string m_cueBanner = string.Empty;
        private Postpone m_postponedItems;

        public string CueBanner
        {
            get => m_cueBanner;
            set
            {
                m_cueBanner = value ?? string.Empty;
                Invalidate();
            }
        }

        public Postpone PostponedItems
        {
            get => m_postponedItems;
            set
            {
                m_postponedItems = value;
                if (value != null && Focused)
                    PopulatePostponedItems();
            }
        }

        public void ShowBallonTooltip(string title, string text)
        {
            BalloonTip.Show(this, title, text);
        }

        protected override void OnEnter(EventArgs e)
        {
            PopulatePostponedItems();
            base.OnEnter(e);
        }

        protected override void OnDropDown(EventArgs e)
        {
            PopulatePostponedItems();
            base.OnDropDown(e);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate();
        }

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            if (m.Msg == WM_PAINT && string.IsNullOrEmpty(Text) && !Focused && !string.IsNullOrEmpty(m_cueBanner) && IsHandleCreated)
            {
                using (Graphics g = CreateGraphics())
                {
                    int arrow = SystemInformation.VerticalScrollBarWidth;
                    TextRenderer.DrawText(g, m_cueBanner, Font, new Rectangle(3, 0, Math.Max(ClientSize.Width - arrow - 4, 0), ClientSize.Height),
                        SystemColors.GrayText, TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
                }
            }
        }

        /// <summary>Adds the postponed items once, keeping the text the user sees.</summary>
        private void PopulatePostponedItems()
        {
            Postpone postponed = m_postponedItems;
            if (postponed == null || postponed.Populated)
                return;
            postponed.Populated = true;
            if (postponed.Items == null)
                return;
            string text = Text;
            BeginUpdate();
            try
            {
                Items.AddRange(postponed.Items.Cast<object>().ToArray());
            }
            finally
            {
                EndUpdate();
            }
            if (DropDownStyle != ComboBoxStyle.DropDownList && Text != text)
                Text = text;
        }
    }
}
