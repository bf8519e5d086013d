/*
 * Listener whose ReadyCallback receives a viewport object.
 */
namespace MiveMex
{
    public interface WelvirioReadyListener
    {
        void ReadyCallback(WelvirioObject viewport);
    }
}
