using System;
using System.Drawing;
using System.Windows.Forms;

namespace MiveMex
{
    /*
     * WelvirioCustomDrawData contains the information associated with the WELVIRIO Custom Draw Callback
     * function.
     * viewport contains the current Viewport that is being drawn or printed (if printing).
     * width and height contain width and height of the current widget, respectively. When
     * printing, these fields may be modified to change the size of the printout.
     * widget contains the current drawing target. It may be set to NULL when drawing WELVIRIO objects
     * into a bitmap and will contain the current widget when drawing in a WELVIRIO widget.
     * graphics contains the current graphics context. When printing, this field will contain
     * the current printer graphics context.
     * ps_file contains a stream of PostScript commands generated for the current drawing.
     * If you are drawing into a bitmap or a window, the stream will be NULL.
     */

    public class WelvirioCustomDrawData
    {
        public WelvirioObject viewport;
        public Object widget;
        public Graphics graphics;
        /// <summary>
        /// When printing, a callback may change these values to resize the printout.
        /// </summary>
        public int width, height;
        public System.IO.StreamWriter ps_file;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal bool busy;
    }
}
