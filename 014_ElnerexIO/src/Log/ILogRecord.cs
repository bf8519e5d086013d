// Joined from 017_ElnerexWildcatRestClient/src/ILogger.cs (the one copy; 017's stays out of the build).
namespace Elnerex.IO.Log
{
    /// <summary>
    /// This interface is intended for object which represents record in log.
    /// </summary>
    public interface ILogRecord
    {

        /// <summary>
        /// Initializes this instance of log record with message.
        /// </summary>
        ILogRecord Initialize(string message);

        /// <summary>
        /// Appends the name and value to record.
        /// </summary>
        ILogRecord Append(string name, object value, bool addDelimeter = true);

        /// <summary>
        /// Appends the item to the record.
        /// </summary>
        ILogRecord Append(string item, bool addDelimeter = true);

        /// <summary>
        /// Logs this instance of log record as Info message.
        /// </summary>
        void LogInfo();

        /// <summary>
        /// Logs debug data.
        /// </summary>
        void LogDebugData();
        
        /// <summary>
        /// Logs this record as an error. Initialize and both Append overloads return ILogRecord, so
        /// calls can be chained. A record is built with Initialize and Append and then emitted by
        /// exactly one of LogInfo, LogDebugData or LogError.
        /// </summary>
        void LogError();
    }

    /// <summary>
    /// This Interface is intended for objects which can log.
    /// </summary>
    public interface ILogWriter
    {
        /// <summary>
        /// Logs the internal error with message.
        /// </summary>
        void LogInternalError(string description);


        /// <summary>
        /// Logs error with entry and description.
        /// </summary>
        void LogError(string entry, string description);


        /// <summary>
        /// Logs error with entry
        /// </summary>
        void LogError(string entry);


        /// <summary>
        /// Logs information with entry, skiped description if necessery.
        /// </summary>
        void LogInfo(string entry, string description);


        /// <summary>
        /// Logs information with entry
        /// </summary>
        void LogInfo(string entry);

        /// <summary>
        /// Logs debug data.
        /// </summary>
        /// <param name="entry">The entry.</param>
        void LogDebugData(string entry);
    }

}
