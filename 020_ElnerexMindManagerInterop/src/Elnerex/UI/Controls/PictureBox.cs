using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Elnerex.UI.Controls
{
    /// <summary>
    /// Picture box that draws its image with a chosen interpolation and pixel offset mode.
    /// </summary>
    public class PictureBox : System.Windows.Forms.PictureBox
    {
        public InterpolationMode InterpolationMode { get; set; } = InterpolationMode.Default;

        public PixelOffsetMode PixelOffsetMode { get; set; } = PixelOffsetMode.Default;

        protected override void OnPaint(PaintEventArgs pe)
        {
            pe.Graphics.InterpolationMode = InterpolationMode;
            pe.Graphics.PixelOffsetMode = PixelOffsetMode;
            base.OnPaint(pe);
        }
    }
}
