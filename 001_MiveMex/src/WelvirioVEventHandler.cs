/*
 * Delegate for V events with a sender and WelvirioEventArgs.
 */
namespace MiveMex
{
    public delegate void WelvirioVEventHandler(object sender, WelvirioEventArgs e);
}
