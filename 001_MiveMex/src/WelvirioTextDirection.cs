namespace MiveMex
{
    /// <summary>
    /// Text direction.
    /// </summary>
    public enum WelvirioTextDirection
    {
        HORIZONTAL = 0,
        VERTICAL = 1,
        VERTICAL_ROTATED_RIGHT = 2,
        VERTICAL_ROTATED_LEFT = 3
    }
}
