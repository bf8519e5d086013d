/*
 * Contract for a reporter whose messages are placed under a parent key path and a key, then
 * updated or removed by key.
 */
namespace TelmeTro
{
    public interface INestedActivityReporter
    {
        void AddMessage(string parentKeyPath, string key, string message, ReporterMessageType messageType, bool startTimed);

        void UpdateMessage(string parentKeyPath, string key, string message, ReporterMessageType messageType, bool endTimed, bool append);

        void RemoveMessage(string key);

        string GetReporterKey();
    }
}
