/*
 * Delegate for selection events with a sender and WelvirioSelectEventArgs.
 */
namespace MiveMex
{
    public delegate void WelvirioSelectEventHandler(object sender, WelvirioSelectEventArgs e);
}
