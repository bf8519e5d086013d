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
        VERTICAL_ROTATED_LEFT = 3,
        // Names other files use for the rotated directions: UP reads upwards (rotated left), DOWN downwards.
        UP = 3,
        DOWN = 2
    }
}
