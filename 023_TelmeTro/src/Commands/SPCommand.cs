/*
 * Provides the shared lifecycle, error recording and progress reporting for commands. Execute runs
 * startExecution, which resets the result, creates a fresh cancellation token source, raises
 * ExecutionStarted and marks the command as executing. Subclasses later call endExecution, or
 * Cancel reaches it through cancelOperation; endExecution stores the result, runs the
 * finishExecution hook, reports completion and raises ExecutionFinished. The handleError overloads
 * all forward to one method, which records a CommandError, logs and reports it, and may end
 * execution as Failed. Messages go to the nested activity reporter under a key path built from the
 * parent key and this command's own reporter key.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using DraraVan.Connectors;
using TelmeTro.Data;

namespace TelmeTro.Commands
{
  public abstract class SPCommand : ISPCommand, IDisposable
  {
    /// <summary>
    /// Set by endExecution when the stored result is Cancelled, and by a queue whenever it cancels
    /// its sub-operations; the Cancelled property ORs it with the result.
    /// </summary>
    protected bool _cancelled = false;
    /// <summary>
    /// Overwritten by every handleError call with its isFatal argument, so it reflects the most
    /// recent recorded error.
    /// </summary>
    protected bool _fatalError = false;
    protected bool _isExecuting = false;
    /// <summary>
    /// Kept from Execute so endExecution knows to clear the application-wide wait cursor again.
    /// </summary>
    protected bool _useWaitCursor = false;
    protected CommandErrors _errors;
    protected CommandErrors.SPOperation _operation;
    protected string _errorSummary = "";
    protected string _title = "";
    protected string _key = "";
    protected string _commandName = "";
    /// <summary>
    /// Stays Unknown until endExecution stores a final result, and startExecution resets it to
    /// Unknown for each new run. SPCommandQueue relies on Unknown to tell which children have not
    /// run yet.
    /// </summary>
    protected CommandResult _result = CommandResult.Unknown;
    /// <summary>
    /// When true, a start line and a completion update are written to the reporter around each run.
    /// </summary>
    protected bool _reportStartAndCompletion = true;
    /// <summary>
    /// Silent by default: reportError shows a UI message only when this is false.
    /// </summary>
    protected bool _isSilent = true;
    /// <summary>
    /// Replaced on each startExecution, so its token covers only the current run; null before the
    /// first run and after disposal.
    /// </summary>
    protected CancellationTokenSource m_cancellationTokenSource;
    protected INestedActivityReporter _nestedReporter;
    protected ErrorsAndReporting.SubReporter _galvomexSubReporter;

    public bool HasExecutionStarted
    {
      get { return (ExecutionStarted != null); }
    }

    public bool HasExecutionFinished
    {
      get { return (ExecutionFinished != null); }
    }

    public event ExecutionStartedEventHandler ExecutionStarted;
    public event ExecutionFinishedEventHandler ExecutionFinished;

    /// <summary>
    /// Prefix placed before message text sent to the reporter, except text appended to an existing
    /// line.
    /// </summary>
    protected string _logCmdNamd = "SPCom";

    readonly protected string _keyDelimiter = ":";

    /// <summary>
    /// The context that recorded errors copy; handleItemError overwrites its ItemID and ItemName
    /// before recording an item error.
    /// </summary>
    protected SharePointContext _spContext = new SharePointContext();

    protected string _parentReporterKeyPath = "";
    protected string _reporterKey = "";
    /// <summary>
    /// Parent path joined with this command's reporter key, recomputed whenever either part is set;
    /// messages without an explicit parent key are filed under it.
    /// </summary>
    protected string _fullReporterKey = "";
    /// <summary>
    /// Last key used by reportMessage, including keys the reporter generated for a blank key.
    /// </summary>
    protected string _currentReporterKey = "";

    /// <summary>
    /// Binds to the application's add-in reporter and takes a new key from it;
    /// calculateFullReporterKey runs only after both the key and the parent path are set. The
    /// Galvomex sub-reporter routes both of its message callbacks into galvomexReportMessage.
    /// </summary>
    public SPCommand(string parentReporterKey, ref CommandErrors errors) : base()
    {
      _nestedReporter = MMAppContext.Instance.AddInReporter;
      _reporterKey = _nestedReporter.GetReporterKey();
      _parentReporterKeyPath = parentReporterKey;

      _galvomexSubReporter = new ErrorsAndReporting.SubReporter(galvomexReportMessage,
          galvomexReportMessage);

      calculateFullReporterKey();
      _errors = errors;
    }

    /// <summary>
    /// Leaves the reporter and errors null: messages are then dropped by the null check in
    /// reportMessage, and handleError creates a CommandErrors on first use.
    /// </summary>
    public SPCommand() { }

    /// <summary>
    /// Runs the same cleanup as Dispose; dispose calls GC.SuppressFinalize, so a command already
    /// disposed explicitly is not finalized again.
    /// </summary>
    ~SPCommand()
    {
      Dispose();
    }

    /// <summary>
    /// Exceptions from cleanup are logged and never rethrown. Fields are nulled as they are
    /// released, so a repeated call skips them, but disconnectGalvomex runs each time.
    /// </summary>
    public void Dispose()  
    {
      try
      {
        dispose();
      }
      catch (Exception exc)
      {
        Logging.LogException(exc, "Error disposing command object.  " + exc.Message);
      }
    }

    /// <summary>
    /// The inner catch swallows every exception from these steps, so only exceptions thrown by an
    /// override's own code after calling the base reach Dispose's logging catch.
    /// </summary>
    protected virtual void dispose()
    {
      try
      {
        reportDetailsMsg("Disposing " + GetType().ToString() + ":  " + _key);

        if (_galvomexSubReporter != null)
        {
          _galvomexSubReporter.Dispose();
          _galvomexSubReporter = null;
        }

        if (m_cancellationTokenSource != null)
        {
          m_cancellationTokenSource.Dispose();
          m_cancellationTokenSource = null;
        }

        // Subclass hook, run after the token source has been released.
        disconnectGalvomex();
      }
      catch (Exception) { }
      finally
      {
        GC.SuppressFinalize(this);
      }
    }

    public CommandErrors Errors
    {
      get { return _errors; }
      set { _errors = value; }
    }

    public string ErrorSummary
    {
      get { return _errorSummary; }
    }

    public string Key
    {
      get { return _key; }
      set { _key = value; }
    }

    /// <summary>
    /// Setting either key part recomputes the full key at once, so later messages go under the new
    /// path.
    /// </summary>
    public string ReporterKeyPath
    {
      get { return _parentReporterKeyPath; }
      set
      {
        _parentReporterKeyPath = value;
        calculateFullReporterKey();
      }
    }

    public string ReporterKey
    {
      get { return _reporterKey; }
      set
      {
        _reporterKey = value;
        calculateFullReporterKey();
      }
    }

    public bool IsSilent
    {
      get { return _isSilent; }
      set { _isSilent = value; }
    }

    /// <summary>
    /// True after a Cancelled result, or when _cancelled was set directly, which a queue does even
    /// if cancelling one of its children failed.
    /// </summary>
    public bool Cancelled
    {
      get
      {
        return (_cancelled || _result == CommandResult.Cancelled);
      }
    }

    public bool Failed
    {
      get
      {
        return (_result == CommandResult.Failed);
      }
    }

    public bool IsExecuting
    {
      get
      {
        return _isExecuting;
      }
    }

    public bool FatalError
    {
      get
      {
        return _fatalError;
      }
    }

    public bool Success
    {
      get { return (_result == CommandResult.Successful); }
    }

    public CommandResult Result
    {
      get { return _result; }
    }

    public INestedActivityReporter NestedReporter
    {
      get { return _nestedReporter; }
      set { _nestedReporter = value; }
    }

    /// <summary>
    /// Reads the field once into a local, so a dispose that nulls it between the null test and the
    /// Token access cannot cause a null dereference; false before the first run.
    /// </summary>
    public bool IsCancellationRequested
    {
      get
      {
        CancellationTokenSource tknSource = m_cancellationTokenSource;
        return tknSource != null && tknSource.Token.IsCancellationRequested;
      }
    }

    public bool Execute()
    {
      return Execute(false);
    }

    /// <summary>
    /// Returns startExecution's result, or false when it throws. The wait cursor set here is
    /// cleared in endExecution's finally block, which the exception path also reaches because
    /// handleError(details) stops execution.
    /// </summary>
    public bool Execute(bool useWaitCursor)
    {
      bool rtn = false;

      try
      {
        _useWaitCursor = useWaitCursor;
        if (_useWaitCursor)
        {
          Application.UseWaitCursor = true;
        }
        rtn = startExecution();
      }
      catch (Exception exc)
      {
        handleError(exc.Message);
      }

      return rtn;
    }

    public bool Cancel()
    {
      return Cancel(false);
    }

    /// <summary>
    /// Returns false when cancelOperation reports failure or throws. With silent set, an exception
    /// is only logged; otherwise it is recorded as a fatal Cancel error, which ends the run as
    /// Failed if it is still executing.
    /// </summary>
    public bool Cancel(bool silent)
    {
      bool rtn = true;
      try
      {
        reportDetailsMsg("Cancel");
        if (!cancelOperation())
        {
          reportMessage(
            "Cancel: cancelOperation returned false for command with key " + Key,
            ReporterMessageType.Warning);
          rtn = false;
        }
        else
        {
            reportDetailsMsg("Cancel: cancelOperation returned true;");
          }
      }
      catch (Exception exc)
      {
        if (silent)
        {
          Logging.LogException(exc, Utils.StringFormat(TelmeTro.ErrMsg_CancelCommand,
            _commandName, exc.Message));
        }
        else
        {
          handleError(CommandErrors.ErrorCode.Cancel,
            exc.Message, null, true, true);
        }
        rtn = false;
      }
      return rtn;
    }

    /// <summary>
    /// The old token source is disposed before a new one is made, so each run gets a fresh token.
    /// _isExecuting is set last, so an endExecution reached from an ExecutionStarted handler finds
    /// nothing to end.
    /// </summary>
    protected virtual bool startExecution()
    {
      _result = CommandResult.Unknown;

      if (m_cancellationTokenSource != null)
      {
        m_cancellationTokenSource.Dispose();
      }
      m_cancellationTokenSource = new CancellationTokenSource();

      reportDetailsMsg("startExecution called.");

      // Invoke Started Event 
      fireExecutionStarted();

      if (_reportStartAndCompletion)
      {
        reportCommandStart();
      }
      _isExecuting = true;

      return true;
    }

    /// <summary>
    /// Base cancellation simply ends the run as Cancelled; SPCommandQueue overrides it to cancel
    /// its children instead.
    /// </summary>
    protected virtual bool cancelOperation()
    {
      reportDetailsMsg("cancelOperation called.");
      endExecution(CommandResult.Cancelled);
      return true;
    }

    /// <summary>
    /// Only the first call per run has effect, guarded by _isExecuting; later calls only log. The
    /// result is stored before finishExecution and ExecutionFinished run, so both see the final
    /// Result and Cancelled values that SPCommandQueue reads in its child-finished handler.
    /// </summary>
    protected virtual void endExecution(CommandResult result)
    {
      try
      {
        reportDetailsMsg(String.Format(
          "endExecution called. result is {0}", result));

        if (_isExecuting)
        {
          _isExecuting = false;
          _result = result;
          _cancelled = (_result == CommandResult.Cancelled);

          reportDetailsMsg("calling finishExecution");
          finishExecution(_result);

          if (_reportStartAndCompletion)
          {
            reportCommandCompletion(_result);
          }

          fireExecutionFinished();

        }
        else
        {
          reportDetailsMsg("_isExecuting is false.  Nothing to end.");

        }
      }
      finally
      {
        if (_useWaitCursor)
        {
          Application.UseWaitCursor = false;
        }

      }
    }

    protected void fireExecutionStarted()
    {
      reportDetailsMsg("calling fireExecutionStarted.");

      // The delegate is copied first so a handler removed between the null test and the call
      // cannot cause a null reference.
      ExecutionStartedEventHandler handler = ExecutionStarted;
      if (handler != null)
      {
        handler(this);
      }
    }

    protected void fireExecutionFinished()
    {
      reportDetailsMsg("calling fireExecutionFinished.");

      ExecutionFinishedEventHandler handler = ExecutionFinished;
      if (handler != null)
      {
        handler(this);

      }
    }

    protected virtual void finishExecution(CommandResult result)
    {
      // Nothing to do here.  To be implemented by sub classes.
    }

    protected virtual void disconnectGalvomex()
    {
      // Ignore if not defined by subclass.
    }

    private void calculateFullReporterKey()
    {
      _fullReporterKey = NestedActivityReporter.AppendKey(_parentReporterKeyPath, _reporterKey);
    }

    /// <summary>
    /// The overloads fill in defaults and forward to the seven-argument version; those without an
    /// operation use _operation or Unknown, and most default to stopping execution without marking
    /// it fatal.
    /// </summary>
    protected virtual void handleError(string details,
      SharePointContext spContext,
      bool stopExecution, bool isFatal)
    {
      handleError(CommandErrors.SPOperation.Unknown,
        CommandErrors.ErrorCode.Unknown, details,
        spContext, null,
        stopExecution, isFatal);
    }

    protected virtual void handleError(string details)
    {
      handleError(_operation, CommandErrors.ErrorCode.Unknown, details,
        _spContext, null, true, false);
    }

    protected virtual void handleError(string details, SharePointContext spContext)
    {
      handleError(details, spContext, true, false);
    }

    protected virtual void handleError(string details, SharePointContext spContext, bool stopExecution)
    {
      handleError(details, spContext, stopExecution, false);
    }

    protected virtual void handleError(CommandErrors.ErrorCode error, string details)
    {
      handleError(error, details, null, true, false);
    }

    protected virtual void handleError(CommandErrors.SPOperation operation,
      CommandErrors.ErrorCode error, string details, SharePointContext spContext)
    {
      handleError(operation, error, details, spContext, null, true, false);
    }

    protected virtual void handleError(string details, bool stopExecution,
      bool isFatal)
    {
      handleError(_operation, CommandErrors.ErrorCode.Unknown, details,
        _spContext, null, stopExecution, isFatal);
    }

    /// <summary>
    /// Uses the connector's error text in place of a caller-supplied message.
    /// </summary>
    protected virtual void handleError(BaseConnector GalvomexConnector, object[] errorData,
      bool stopExecution, bool isFatal)
    {
      string errMsg = SPUtils.GetGALVOMEXErrorMessage(GalvomexConnector);

      handleError(_operation, CommandErrors.ErrorCode.Unknown, errMsg,
        _spContext, errorData, stopExecution, isFatal);
    }

    protected virtual void handleError(CommandErrors.ErrorCode error,
      string details, object[] errorData,
      bool stopExecution, bool isFatal)
    {
      handleError(_operation, error, details, _spContext, errorData,
        stopExecution, isFatal);
    }

    /// <summary>
    /// Stores a clone of _spContext, so later changes such as handleItemError's item fields do not
    /// alter a recorded error. The report is always silent, never a message box. Execution ends as
    /// Failed when stopExecution or isFatal is set; endExecution ignores this if the run has
    /// already ended.
    /// </summary>
    protected virtual void handleError(CommandErrors.SPOperation operation,
      CommandErrors.ErrorCode error, string details,
      SharePointContext spContext, object[] errorData,
      bool stopExecution, bool isFatal)
    {
      var context = (SharePointContext)_spContext.Clone();
      var cmdError = new CommandError(
        operation, error, details, context, errorData);
      if (_errors == null)
      {
        _errors = new CommandErrors();
      }
      _errors.Add(cmdError);
      Logging.Log(cmdError.ToLogString());

      reportError(cmdError, true);
      _fatalError = isFatal;

      if (stopExecution || isFatal)
      {
        endExecution(CommandResult.Failed);
      }

    }

    /// <summary>
    /// Starts from the failure format for the command name and appends the error count only when at
    /// least one error is recorded.
    /// </summary>
    private string createCommandErrorSummary()
    {
      string summary = Utils.StringFormat(TelmeTro.OperationSummary_Failed,
        _commandName);

      if ((_errors != null) && (_errors.Count > 0))
      {
        summary += Utils.StringFormat(TelmeTro.OperationErrorCount,
                    _errors.Count.ToString());
      }

      return summary;

    }

    /// <summary>
    /// A null item records a blank name and ID. Item errors neither stop execution nor count as
    /// fatal, so the command can go on past a failed item.
    /// </summary>
    protected void handleItemError(Item spItem, string details)
    {
      if (spItem != null)
      {
        handleItemError(spItem.DisplayName, spItem.ID, details);
      }
      else
      {
        handleItemError("", "", details);
      }
    }

    protected void handleItemError(string itemName, string itemID, string details)
    {
      _spContext.ItemID = itemID;
      _spContext.ItemName = itemName;
      handleError(details, _spContext, false, false);
    }

    /// <summary>
    /// Opens a timed line under the parent path with this command's key; reportCommandCompletion
    /// later appends to that same line and ends its timer.
    /// </summary>
    private void reportCommandStart()
    {
      reportMessage(_parentReporterKeyPath, _reporterKey, _commandName + " | Started", ReporterMessageType.Starting, true);
      reportMessage("Execution Started: " + DateTime.Now.ToLocalTime().ToLongTimeString());
    }

    protected void reportError(string userMessage, string logOnlyInformation)
    {
      reportError(userMessage, logOnlyInformation, _isSilent);
    }

    /// <summary>
    /// Shows the message only when not silent and keeps it as ErrorSummary; logOnlyInformation goes
    /// to the log and never to the user.
    /// </summary>
    protected void reportError(string userMessage, string logOnlyInformation, bool isSilent)
    {
      if (!isSilent)
      {
        UIMessaging.ShowMsg(userMessage);
      }
      reportMessage(userMessage, ReporterMessageType.Error);
      _errorSummary = userMessage;
      Logging.LogError(userMessage + " " + logOnlyInformation);

    }

    protected void reportError(string userMessage)
    {
      reportError(userMessage, string.Empty);
    }

    protected void reportError(CommandError cmdError)
    {
      reportError(cmdError, _isSilent);
    }

    /// <summary>
    /// Same as the string version, but the text comes from the error's ToString and nothing extra
    /// is logged here.
    /// </summary>
    protected void reportError(CommandError cmdError, bool isSilent)
    {
      string userMessage = cmdError.ToString();
      if (!isSilent)
      {
        UIMessaging.ShowMsg(userMessage);
      }
      reportMessage(userMessage, ReporterMessageType.Error);
      _errorSummary = userMessage;
    }

    protected void reportCommandCreation()
    {
      reportMessage(_parentReporterKeyPath, _reporterKey, _commandName + ": Created", ReporterMessageType.ObjectCreation, true);
      reportMessage("Object Created: " + DateTime.Now.ToLocalTime().ToLongTimeString());
    }

    /// <summary>
    /// Success and cancellation append their status to the start line; any other result, including
    /// Unknown, first reports the error summary and then marks the line as Error. Exceptions are
    /// only logged, so completion reporting cannot disturb endExecution.
    /// </summary>
    protected void reportCommandCompletion(CommandResult result)
    {
      try
      {
        reportMessage("Execution Completed: " + DateTime.Now.ToLocalTime().ToLongTimeString());

        if (result == CommandResult.Successful)
        {
          updateMessage(_parentReporterKeyPath, _reporterKey, " | Completed : Successful", ReporterMessageType.Completed, true, true);
        }
        else if (result == CommandResult.Cancelled)
        {
          updateMessage(_parentReporterKeyPath, _reporterKey, " | Completed : Canceled", ReporterMessageType.Cancelled, true, true);
        }
        else
        {
          // Otherwise, there is an error
          reportMessage(createCommandErrorSummary(), ReporterMessageType.Error);
          updateMessage(_parentReporterKeyPath, _reporterKey, " | Completed : Error", ReporterMessageType.Error, true, true);
        }
      }
      catch (Exception exc)
      {
        Logging.LogException(exc, "Error reporting command completion.");
      }
    }

    /// <summary>
    /// Each Galvomex message becomes a new line under this command's full key, with a key generated
    /// by the reporter.
    /// </summary>
    protected void galvomexReportMessage(string message)
    {
      message = "GALVOMEX: " + message;
      reportMessage(_fullReporterKey, "", message, ReporterMessageType.O365Commands, false);

    }

    protected void reportDetailsMsg(string message)
    {
        reportMessage(message, ReporterMessageType.Details);
    }

    protected void reportMessage(string message)
    {
      reportMessage(_fullReporterKey, "", message, ReporterMessageType.Standard, false);
    }

    protected void reportMessage(string message, ReporterMessageType messageType)
    {
      reportMessage(_fullReporterKey, "", message, messageType, false);
    }

    protected void reportMessage(string subKey, string message)
    {
      reportMessage(subKey, message, false);
    }

    protected void reportMessage(string subKey, string message, bool startTimed)
    {
      reportMessage(_fullReporterKey, subKey, message, ReporterMessageType.Standard, startTimed);
    }

    /// <summary>
    /// A blank key is replaced by a fresh key from the reporter, so each such message becomes its
    /// own line. All exceptions are swallowed so reporting never interrupts a command.
    /// </summary>
    protected void reportMessage(string parentKey, string key, string message,
      ReporterMessageType messageType, bool startTimed)
    {
      try
      {
        if (shouldReportMessage(messageType))
        {
          if (_nestedReporter != null)
          {
            if (Utils.IsBlank(key))
            {
              key = _nestedReporter.GetReporterKey();
            }

            _currentReporterKey = key;

            _nestedReporter.AddMessage(parentKey, key,
              _logCmdNamd + ": " + message, messageType, startTimed);
          }
        }
      }
      catch { }
    }

    protected void updateMessage(string subkey, string message)
    {
      updateMessage(subkey, message, true);
    }

    protected void updateMessage(string subkey, string message, bool endTimed)
    {
      updateMessage(subkey, message, ReporterMessageType.Standard, endTimed, false);
    }

    protected void updateMessage(string subkey, string message,
      ReporterMessageType messageType, bool endTimed, bool append)
    {
      updateMessage(_fullReporterKey, subkey, message,
        messageType, endTimed, append);
    }

    /// <summary>
    /// A blank subkey names no line to update, so the call returns. The command prefix is added
    /// only when replacing text, not when appending to an existing line.
    /// </summary>
    protected void updateMessage(string parentKey, string subkey, string message,
      ReporterMessageType messageType, bool endTimed, bool append)
    {
      try
      {
        if (shouldReportMessage(messageType))
        {
          if (_nestedReporter != null)
          {
            if (Utils.IsBlank(subkey))
            {
              return;
            }

            if (!append)
            {
              message = _logCmdNamd + ": " + message;
            }

            _nestedReporter.UpdateMessage(parentKey, subkey,
              message, messageType, endTimed, append);
          }
        }
      }
      catch { }
    }

    /// <summary>
    /// Details messages pass only when the LogVerbose setting is on; every other message type is
    /// always reported.
    /// </summary>
    private bool shouldReportMessage(ReporterMessageType type)
    {
      bool shouldReport = true;

      if (type == ReporterMessageType.Details &&
        !Properties.Settings.Default.LogVerbose)
      {
        shouldReport = false;
      }
      return shouldReport;
    }
  }
}
