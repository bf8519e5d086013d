namespace Elnerex.MindManager.Interop
{
    using System.Runtime.InteropServices;
    
    /// <summary>
    /// Mode of execution for the method or event.
    /// </summary>
    [TypeIdentifier("1E1D4AF9-6640-49C1-A33B-8CE8B47C9785", "Elnerex.MindManager.Interop.MmEventTime")]
    public enum MmEventTime
    {
        /// <summary>
        /// Before the process has executed.
        /// </summary>
        mmEventTimeBefore = 0x0001,

        /// <summary>
        /// After the process has executed.
        /// </summary>
        mmEventTimeAfter = 0x0002,

        /// <summary>
        /// The first enum value.
        /// </summary>
        MM_EVENT_TIME_LOWER_ENUM = mmEventTimeBefore,

        /// <summary>
        /// The last enum value.
        /// </summary>
        MM_EVENT_TIME_UPPER_ENUM = mmEventTimeAfter
    }
}
