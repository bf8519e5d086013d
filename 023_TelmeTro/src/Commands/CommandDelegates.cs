/*
 * Declares the callback signatures commands use to report when child commands start and finish,
 * when a whole execution starts and finishes, errors, per-item errors and plain messages.
 */
using TelmeTro.Data;

namespace TelmeTro.Commands
{
    public delegate void ChildCommandFinishedEventHandler(object Sender, SPCommand commandCompleted);

    public delegate void ChildCommandStartedEventHandler(object Sender, SPCommand commandStarted);

    public delegate void ExecutionFinishedEventHandler(object Sender);

    public delegate void ExecutionStartedEventHandler(object Sender);

    /// <summary>
    /// stopExecution and isFatal are separate flags, so an error can be fatal without stopping
    /// execution, or the reverse.
    /// </summary>
    public delegate void HandleErrorCallback(CommandErrors.SPOperation operation, CommandErrors.ErrorCode error, string details, SharePointContext spContext, object[] errorData, bool stopExecution, bool isFatal, bool showInModeless);

    public delegate void HandleItemErrorCallback(DraraVan.Connectors.Item spItem, string details);

    public delegate void ReportMessageCallback(string message);
}
