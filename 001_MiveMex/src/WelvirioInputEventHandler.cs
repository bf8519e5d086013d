/*
 * Delegate for input events, taking a sender and WelvirioInputEventArgs.
 */
namespace MiveMex
{
    public delegate void WelvirioInputEventHandler(object sender, WelvirioInputEventArgs e);
}
