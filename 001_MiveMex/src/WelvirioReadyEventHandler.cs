/*
 * Delegate for ready events, taking a sender and WelvirioEventArgs.
 */
namespace MiveMex
{
    public delegate void WelvirioReadyEventHandler(object sender, WelvirioEventArgs e);
}
