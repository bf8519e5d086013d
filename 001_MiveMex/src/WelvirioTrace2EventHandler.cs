/*
 * Second trace event delegate, with the same signature as WelvirioTraceEventHandler.
 */
namespace MiveMex
{
    public delegate void WelvirioTrace2EventHandler(object sender, WelvirioTraceEventArgs e);
}
