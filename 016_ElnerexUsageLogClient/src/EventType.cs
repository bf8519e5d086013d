using System;

namespace Elnerex.UsageLog.Client
{
    /// <summary>
    /// This enum lists the kinds of events that can be logged
    /// </summary>
    public enum EventType
    {
        ///A command was invoked
        Command = 0,

        ///Environment information
        Environment = 1,

        ///A general event
        General = 2
    }
}
