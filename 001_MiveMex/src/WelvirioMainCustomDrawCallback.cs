/*
 * Bridges a viewport's custom draw callback to its listener by filling a WelvirioCustomDrawData
 * with the viewport, its screen's widget and drawable, the usable width and height, and a
 * PostScript file when the draw message's draw_type is 2, then calling the listener. A single
 * static data object is reused; while it is busy, for example during a call made from inside the
 * listener, a fresh instance is used.
 */
namespace MiveMex
{
    internal class WelvirioMainCustomDrawCallback : WelvirioCallback
    {
        /// <summary>
        /// Shared data object reused across calls; it is created on first use and marked busy while
        /// a listener holds it.
        /// </summary>
        private static WelvirioCustomDrawData CustomDrawData;

        public void Callback(WelvirioObject viewport, object data, int id)
        {
            WelvirioCustomDrawListener listener = ((WelvirioViewport) viewport).custom_draw_callback;
            if (listener == null)
            {
                // With no listener set, the call reports an internal error and draws nothing.
                WelvirioGlobal.ErrorHandler("Invalid custom draw callback.", (int) WelvirioErrorType.INTERNAL_ERROR, null);
            }
            else
            {
                WelvirioCustomDrawData welvirioCustomDrawData;
                WelvirioObject screen = ((WelvirioViewport) viewport).screen;
                if (CustomDrawData == null)
                {
                    CustomDrawData = new WelvirioCustomDrawData();
                }
                // A busy shared object means an earlier call has not finished, so this call gets
                // its own instance instead of overwriting the one the listener is reading.
                if (CustomDrawData.busy)
                {
                    welvirioCustomDrawData = new WelvirioCustomDrawData();
                }
                else
                {
                    welvirioCustomDrawData = CustomDrawData;
                    welvirioCustomDrawData.busy = true;
                }
                welvirioCustomDrawData.viewport = viewport;
                welvirioCustomDrawData.widget = ((WelvirioScreen) screen).widget;
                welvirioCustomDrawData.graphics = ((WelvirioScreen) screen).drawable;
                // When bit 2 of pan is set, the global scrollbar width, truncated to int, is
                // subtracted; a 400-wide screen with width 16 gives 384, otherwise 400.
                welvirioCustomDrawData.width = ((((WelvirioViewport) viewport).pan & 2) != 0) ? (((WelvirioScreen) ((WelvirioViewport) viewport).screen).width - ((int) ((WelvirioDDataValue) WelvirioGlobal.ScrollbarWidth).value)) : ((WelvirioScreen) ((WelvirioViewport) viewport).screen).width;
                // Height follows the same rule with bit 1 of pan, so the two bits trim the two
                // dimensions independently.
                welvirioCustomDrawData.height = ((((WelvirioViewport) viewport).pan & 1) != 0) ? (((WelvirioScreen) ((WelvirioViewport) viewport).screen).height - ((int) ((WelvirioDDataValue) WelvirioGlobal.ScrollbarWidth).value)) : ((WelvirioScreen) ((WelvirioViewport) viewport).screen).height;
                WelvirioMessage msg = (WelvirioMessage) data;
                if (((WelvirioBaseDrawMessage) msg).draw_type == 2)
                {
                    welvirioCustomDrawData.ps_file = WelvirioPostScript.PSGetFile(((WelvirioStaticDrawMessage) msg).ps_data);
                }
                else
                {
                    // Clearing ps_file matters when the shared instance is reused, so a previous
                    // call's file does not carry over.
                    welvirioCustomDrawData.ps_file = null;
                }
                listener.CustomDrawCallback(viewport, welvirioCustomDrawData);
                // Releasing the busy flag lets the next call reuse the shared instance.
                welvirioCustomDrawData.busy = false;
            }
        }
    }
}
