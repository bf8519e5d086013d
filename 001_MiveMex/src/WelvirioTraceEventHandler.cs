/*
 * Delegate for trace events taking a sender and WelvirioTraceEventArgs.
 */
namespace MiveMex
{
    public delegate void WelvirioTraceEventHandler(object sender, WelvirioTraceEventArgs e);
}
