namespace MiveMex
{
    /// <summary>
    /// MOUSE_MOVE_AND_CLICK combines the move and click flags; its named form adds NAMED_TOOLTIP.
    /// </summary>
    public enum WelvirioProcessMouseMask
    {
        NO_MOUSE_EVENTS = 0,
        MOUSE_OVER_SELECTION = 1,
        MOUSE_OVER_TOOLTIP = 2,
        MOUSE_CLICK = 4,
        NAMED_TOOLTIP = 8,
        MOUSE_MOVE_AND_CLICK = MOUSE_OVER_SELECTION | MOUSE_OVER_TOOLTIP | MOUSE_CLICK,
        MOUSE_MOVE_AND_CLICK_NAMED = MOUSE_MOVE_AND_CLICK | NAMED_TOOLTIP
    }
}
