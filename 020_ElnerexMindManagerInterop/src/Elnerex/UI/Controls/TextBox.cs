using System;
using System.Drawing;
using System.Windows.Forms;

namespace Elnerex.UI.Controls
{
    /// <summary>
    /// Text box with a cue banner (grey hint shown while it is empty and unfocused), a vertical
    /// scroll bar that shows only when the text needs it, and an event raised before a paste.
    /// </summary>
    public class TextBox : System.Windows.Forms.TextBox
    {
        private const int WM_PAINT = 0x000F;
        private const int WM_PASTE = 0x0302;

        private string m_cueBanner = string.Empty;
        private bool m_autoHideScrollBar;

        public event EventHandler<PasteTextEventArgs> BeforePasteText;

        public string CueBanner
        {
            get => m_cueBanner;
            set
            {
                m_cueBanner = value ?? string.Empty;
                Invalidate();
            }
        }

        public bool AutoHideScrollBar
        {
            get => m_autoHideScrollBar;
            set
            {
                m_autoHideScrollBar = value;
                UpdateScrollBar();
            }
        }

        /// <summary>Shows a balloon tip (an input error, for example) under the box.</summary>
        public void ShowBallonTooltip(string title, string text)
        {
            BalloonTip.Show(this, title, text);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == (Keys.Control | Keys.V) || keyData == (Keys.Shift | Keys.Insert))
            {
                RaiseBeforePasteText();
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_PASTE)
            {
                RaiseBeforePasteText();
            }
            base.WndProc(ref m);
            if (m.Msg == WM_PAINT)
            {
                DrawCueBanner();
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            UpdateScrollBar();
            Invalidate();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            UpdateScrollBar();
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            Invalidate();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            Invalidate();
        }

        /// <summary>
        /// Ctrl+V / Shift+Insert come through ProcessCmdKey, a menu paste through WM_PASTE.
        /// </summary>
        private void RaiseBeforePasteText()
        {
            if (ReadOnly || !Clipboard.ContainsText())
                return;
            BeforePasteText?.Invoke(this, new PasteTextEventArgs(Clipboard.GetText()));
        }

        private void DrawCueBanner()
        {
            if (TextLength != 0 || Focused || string.IsNullOrEmpty(m_cueBanner) || !IsHandleCreated)
                return;
            using (Graphics g = CreateGraphics())
            {
                TextRenderer.DrawText(g, m_cueBanner, Font, new Rectangle(1, 1, ClientSize.Width - 2, ClientSize.Height - 2),
                    SystemColors.GrayText, TextFormatFlags.Left | TextFormatFlags.Top | TextFormatFlags.WordBreak);
            }
        }

        private void UpdateScrollBar()
        {
            if (!m_autoHideScrollBar || !Multiline)
                return;
            Size needed = TextRenderer.MeasureText(Text + "W", Font, new Size(Math.Max(ClientSize.Width - SystemInformation.VerticalScrollBarWidth, 1), int.MaxValue),
                TextFormatFlags.WordBreak | TextFormatFlags.TextBoxControl);
            ScrollBars newBars = needed.Height > ClientSize.Height ? ScrollBars.Vertical : ScrollBars.None;
            if (ScrollBars != newBars)
                ScrollBars = newBars;
        }
    }
}
