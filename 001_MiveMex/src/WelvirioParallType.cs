namespace MiveMex
{
    /// <summary>
    /// Parallelogram or rectangle.
    /// </summary>
    public enum WelvirioParallType
    {
        PA_PA = 0,
        RECT_PA = 1
    }
}
