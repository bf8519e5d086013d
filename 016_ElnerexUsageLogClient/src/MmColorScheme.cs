namespace Elnerex.UsageLog.Client
{
    /// <summary>
    /// Explicit values keep the logged numbers stable if members are reordered.
    /// </summary>
    public enum MmColorScheme
    {
        /// Black color scheme
        Black = 0,

        /// Blue color scheme
        Blue = 1,

        /// Silver color scheme
        Silver = 2,

        /// Unknown color scheme
        Unknown = 3
    };
}
