namespace Elnerex.UsageLog.Client
{
    /// <summary>
    /// Numbering starts at 1, so a default value of 0 matches no named state.
    /// </summary>
    public enum WindowState
    {
        Normal = 1,   /// Window is not max and not min sized
        Minimized = 2,   /// Window is minimized
        Maximized = 3    /// Window is max sized
    };
}
