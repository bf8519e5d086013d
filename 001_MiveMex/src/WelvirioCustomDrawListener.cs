/*
 * Listener that WelvirioMainCustomDrawCallback calls with filled WelvirioCustomDrawData.
 */
namespace MiveMex
{
    public interface WelvirioCustomDrawListener
    {
        void CustomDrawCallback(WelvirioObject welvirio_object, WelvirioCustomDrawData custom_draw_info);
    }
}
