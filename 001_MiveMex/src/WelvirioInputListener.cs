/*
 * Listener receiving an object and a message object on input.
 */
namespace MiveMex
{
    public interface WelvirioInputListener
    {
        void InputCallback(WelvirioObject welvirio_object, WelvirioObject message);
    }
}
