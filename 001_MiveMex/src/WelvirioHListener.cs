/*
 * Listener whose HCallback receives a viewport object.
 */
namespace MiveMex
{
    public interface WelvirioHListener
    {
        void HCallback(WelvirioObject viewport);
    }
}
