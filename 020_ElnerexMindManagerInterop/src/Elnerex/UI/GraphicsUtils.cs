using System.Drawing;

namespace Elnerex.UI
{
    public static class GraphicsUtils
    {
        /// <summary>
        /// Black or white, whichever reads better on the colour (by its perceived brightness).
        /// </summary>
        public static Color GetContrastBW(Color color)
        {
            double brightness = 0.299 * color.R + 0.587 * color.G + 0.114 * color.B;
            return brightness > 128 ? Color.Black : Color.White;
        }
    }
}
