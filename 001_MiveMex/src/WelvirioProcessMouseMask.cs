namespace MiveMex
{
    /// <summary>
    /// MOUSE_MOVE_AND_CLICK and its named form are 0, the same as NO_MOUSE_EVENTS.
    /// </summary>
    public enum WelvirioProcessMouseMask
    {
        NO_MOUSE_EVENTS = 0,
        MOUSE_OVER_SELECTION = 1,
        MOUSE_OVER_TOOLTIP = 2,
        MOUSE_CLICK = 4,
        NAMED_TOOLTIP = 8,
        MOUSE_MOVE_AND_CLICK = 0,
        MOUSE_MOVE_AND_CLICK_NAMED = 0
    }
}
