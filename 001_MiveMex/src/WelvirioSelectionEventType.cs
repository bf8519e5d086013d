/*
 * Selection event codes: move 8, click 0x10, tooltip 0x42.
 */
namespace MiveMex
{
    public enum WelvirioSelectionEventType
    {
        MOVE_SELECTION = 8,
        CLICK_SELECTION = 0x10,
        TOOLTIP_SELECTION = 0x42
    }
}
