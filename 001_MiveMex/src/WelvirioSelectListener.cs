/*
 * Listener receiving an object, an array of names and a button number.
 */
namespace MiveMex
{
    public interface WelvirioSelectListener
    {
        void SelectCallback(WelvirioObject welvirio_object, object[] name_array, int button);
    }
}
