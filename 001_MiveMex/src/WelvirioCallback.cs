/*
 * Generic callback contract taking an object, opaque data and an integer id.
 */
namespace MiveMex
{
    public interface WelvirioCallback
    {
        void Callback(WelvirioObject object_cs, object data, int id);
    }
}
