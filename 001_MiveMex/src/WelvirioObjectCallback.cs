/*
 * Action listener that hides and disposes a held form and drops its timer reference;
 * actionPerformedCS adapts it to the standard .NET event handler signature.
 */
namespace MiveMex
{
    using System.Diagnostics;

    internal class WelvirioObjectCallback : ActionListener
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal System.Windows.Forms.Form frame;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal object timer;

        public void actionPerformed(object e)
        {
            // The null check and the reset mean a second call finds no form and only clears the
            // timer again.
            if (this.frame != null)
            {
                this.frame.Visible = false;
                this.frame.Dispose();
                this.frame = null;
            }
            this.timer = null;
        }

        [DebuggerHidden]
        internal void actionPerformedCS(object source, System.EventArgs e)
        {
            this.actionPerformed(null);
        }
    }
}
