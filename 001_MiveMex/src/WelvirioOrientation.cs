namespace MiveMex
{
    /// <summary>
    /// Horizontal or vertical layout.
    /// </summary>
    public enum WelvirioOrientation
    {
        HORIZONTAL = 0,
        VERTICAL = 1
    }
}
