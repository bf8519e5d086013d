/*
 * Formatter returning tooltip text for an object at root coordinates.
 */
namespace MiveMex
{
    public interface WelvirioTooltipFormatter
    {
        string GetString(WelvirioObject viewport, WelvirioObject welvirio_object, WelvirioObject tooltip_obj, int root_x, int root_y);
    }
}
