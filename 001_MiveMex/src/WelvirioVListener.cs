/*
 * Listener whose VCallback receives a viewport object.
 */
namespace MiveMex
{
    public interface WelvirioVListener
    {
        void VCallback(WelvirioObject viewport);
    }
}
