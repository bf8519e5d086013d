/*
 * Welvirio, box and balloon tooltip styles numbered from zero.
 */
namespace MiveMex
{
    public enum WelvirioNativeTooltipType
    {
        WELVIRIO_TOOLTIP = 0,
        BOX_TOOLTIP = 1,
        BALLOON_TOOLTIP = 2
    }
}
