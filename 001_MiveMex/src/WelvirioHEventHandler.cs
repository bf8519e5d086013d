/*
 * Event handler delegate taking a sender and WelvirioEventArgs.
 */
namespace MiveMex
{
    public delegate void WelvirioHEventHandler(object sender, WelvirioEventArgs e);
}
