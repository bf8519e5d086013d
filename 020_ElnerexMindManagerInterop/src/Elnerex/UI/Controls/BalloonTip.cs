using System.Windows.Forms;

namespace Elnerex.UI.Controls
{
    /// <summary>
    /// Shows a short-lived balloon tip under a control (used by the error messages of input fields).
    /// </summary>
    internal static class BalloonTip
    {
        private const int c_durationMs = 4000;

        internal static void Show(Control control, string title, string text)
        {
            var tip = new ToolTip { IsBalloon = true, ToolTipTitle = title ?? string.Empty, ToolTipIcon = ToolTipIcon.None };
            tip.Show(string.Empty, control, 0);
            tip.Show(text ?? string.Empty, control, control.Width / 2, control.Height, c_durationMs);
            var timer = new Timer { Interval = c_durationMs + 500 };
            timer.Tick += (s, e) =>
            {
                timer.Dispose();
                tip.Dispose();
            };
            timer.Start();
        }
    }
}
