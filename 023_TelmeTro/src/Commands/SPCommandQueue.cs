/*
 * Runs a set of child commands as one command, either one at a time or all at once, and derives
 * its own result from how they finish. Children enter through addToCommandQueue, which keys them
 * by Key and subscribes OnChildCommandExecutionFinished; executeSubCommands then starts them
 * serially through startSerialExecution and executeNext, or in parallel through executeAll.
 * m_unfinishedCommand tracks children that were started but have not finished, and
 * checkForEndExecution ends the queue once nothing is outstanding. In serial mode each child's
 * finish starts the next one. Cancelling the queue cancels its token first and then every child.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DraraVan.Connectors;

namespace TelmeTro.Commands
{
    public abstract class SPCommandQueue : SPCommand
    { 
        public event ChildCommandStartedEventHandler ChildCommandStarted;

        public event ChildCommandFinishedEventHandler ChildCommandFinished;

        /// <summary>
        /// Children by their Key, each key at most once; set to null when the queue is disposed.
        /// </summary>
        protected Dictionary<string, ISPCommand > _commands =
        new Dictionary<string, ISPCommand>();
        /// <summary>
        /// A key is added just before its child runs and removed when it finishes; an empty list is
        /// one of the conditions for ending the queue.
        /// </summary>
        protected List<string> m_unfinishedCommand = new List<string>();

      /// <summary>
      /// Used only when disposal is off; startSerialExecution resets it to -1 so the first
      /// increment selects index 0.
      /// </summary>
      protected int _currentOperationIndex = -1;
      protected string _commandTitle = "";
      protected bool _serialExecution = false;
      /// <summary>
      /// True while a serial run is in progress; it blocks a second startSerialExecution and is
      /// cleared by endExecution.
      /// </summary>
      protected bool _childrenExecuting = false;
      /// <summary>
      /// Set once executeAll has started every child; parallel mode ends only when this is true and
      /// nothing is unfinished.
      /// </summary>
      protected bool _allCommandsExecuted = false;
      /// <summary>
      /// When true a failed child cancels the whole queue; off by default, so the remaining
      /// children still run.
      /// </summary>
      protected bool _endOnChildError = false;
      /// <summary>
      /// When this is true in serial mode, finished children are disposed and removed, so the next
      /// child is the first entry not yet run.
      /// </summary>
      protected bool _disposeOnSerialEndExecution = true;
      /// <summary>
      /// When true, the default, a cancelled child cancels the whole queue.
      /// </summary>
      protected bool _endOnChildCancel = true;

      public SPCommandQueue()  { }

      public SPCommandQueue(string reporterKeyPath, ref CommandErrors errors)
        : base(reporterKeyPath,  ref errors)
      {
      }

      ~SPCommandQueue()
      {
        Dispose();
      }

      /// <summary>
      /// Children are disposed over a copy of the keys so removals do not disturb the loop; keys
      /// that vanish meanwhile are skipped.
      /// </summary>
      protected override void dispose()
      {
        try
        {
          base.dispose();

          if (_commands != null)
          {
            foreach (string key in new List<string>(_commands.Keys))
            {
              try
              {
                _commands[key].Dispose();
              }
              catch (KeyNotFoundException) { }
            }
            _commands = null;
          }
        }
        finally
        {
          GC.SuppressFinalize(this);
        }
      }

      public bool SerialExecution
      {
        get { return _serialExecution; }
        set { _serialExecution = value; }
      }

      public int CommandCount
      {
        get { return (_commands != null ? _commands.Count : 0); }
      }

      public bool ContainsKey(string key)
      {
        return _commands.ContainsKey(key);
      }

      /// <summary>
      /// Returns false without running when the queue is cancelling, after checking whether the
      /// queue can end. The key is recorded as unfinished before Execute, so a child that finishes
      /// inside Execute removes itself again through the finish handler. ChildCommandStarted is
      /// raised only after Execute returns. An exception fails the whole queue.
      /// </summary>
      protected bool executeSubCommand(ISPCommand command)
      {
        if (IsCancellationRequested)
        {
          checkForEndExecution();
           return false;
        }

        bool success = true;

        try
        {
            reportDetailsMsg("executeSubCommand with command object.  Incrementing unfinished count and callin Execure.");
          m_unfinishedCommand.Add(command.Key);

          success = command.Execute();
          fireChildCommandStarted(command as SPCommand);
        }
        catch (Exception exc)
        {
          success = false;
          reportMessage("CommandQueue Error executing sub command. " + exc.Message);
          endExecution(CommandResult.Failed);
        }
        return success;
      }

      /// <summary>
      /// A fatal error ends the queue as Failed at once. Otherwise the result is Failed if any
      /// error is recorded, Cancelled if the queue or any remaining child was cancelled, else
      /// Successful. Serial mode ends when nothing is unfinished or no children remain; parallel
      /// mode also needs every child started, e.g. with two started and one finished the count is 1
      /// and it waits.
      /// </summary>
      protected void checkForEndExecution()
      {
        if (_fatalError)
        {
          endExecution(CommandResult.Failed);
        }
        else if (_serialExecution)
        {
            reportDetailsMsg(String.Format("m_unfinishedCommand.Count={0}" +
              "_commands.Count={1}", m_unfinishedCommand.Count,
              _commands.Count));

          if ((m_unfinishedCommand.Count == 0) ||
            (_commands.Count == 0))
          {
            if (Errors != null && Errors.Count > 0)
            {
              endExecution(CommandResult.Failed);
            }
            else
            {
              // Children already disposed and removed in serial mode no longer count toward a
              // Cancelled result.
              CommandResult result = (_result == CommandResult.Cancelled
              || _commands.Any(kvp => kvp.Value.Cancelled) ?
              CommandResult.Cancelled : CommandResult.Successful);

              endExecution(result);
            }

          }
        }
        else
        {
          if (m_unfinishedCommand.Count == 0 && !_allCommandsExecuted)
          {
            // Occurs when children finish inside Execute during executeAll before the flag is set;
            // executeAll checks again once the flag is set.
            reportMessage("m_unfinishedCommand.Count is 0, but _allCommandsExecuted is false.",
              ReporterMessageType.Warning);
          }

          if (_allCommandsExecuted && m_unfinishedCommand.Count == 0)
          {
            if (Errors != null && Errors.Count > 0)
            {
              endExecution(CommandResult.Failed);
            }
            else
            {
              CommandResult result = (_result == CommandResult.Cancelled
              || _commands.Any(kvp => kvp.Value.Cancelled) ?
              CommandResult.Cancelled : CommandResult.Successful);
              endExecution(result);
            }
          }
        }
      }

      /// <summary>
      /// Clearing _childrenExecuting lets a later executeSubCommands start a new serial run.
      /// </summary>
      protected override void endExecution(CommandResult result)
      {
         _childrenExecuting = false;
        base.endExecution(result);
      }

      protected virtual void childCommandCompleted(string key)
      {
          //Nothing done here.  Allows for subclasses to implement logic.
          //This implementation is to be defined by the subclass.
      }

      protected void resetCommands()
      {
        _commands = new Dictionary<string, ISPCommand>();
      }

      /// <summary>
      /// The token is cancelled before the children, so as each cancelled child finishes the
      /// handler sees the request and does not call Cancel again, and executeNext stops launching
      /// children. The queue itself ends through checkForEndExecution, not here.
      /// </summary>
      protected override bool cancelOperation()
      {
          reportDetailsMsg("CommandQueue cancelOperation.  Cancelling all suboperations");

         if (m_cancellationTokenSource != null)
        {
          m_cancellationTokenSource.Cancel();
        }

        return cancelAllSubOperations();
      }

      /// <summary>
      /// Takes ownership: a command refused because the queue is cancelling or its key already
      /// exists is disposed. The finish handler is attached before the command is stored.
      /// </summary>
      protected void addToCommandQueue(ISPCommand aSyncCommand)
      {
          reportDetailsMsg("In addToCommandQueue.");

        if (!IsCancellationRequested)
        {
          if (!_commands.ContainsKey(aSyncCommand.Key))
          {
            aSyncCommand.ExecutionFinished +=
              new ExecutionFinishedEventHandler(
                OnChildCommandExecutionFinished);

            _commands.Add(aSyncCommand.Key, aSyncCommand);

                reportMessage("CREATION: " + aSyncCommand.Key +
                    " not part of command collection.  Successfully added.");
          }
          else
          {
            reportMessage("CREATION: Cannot add " + aSyncCommand.Key +
                  " a command with that key already exists.");
            aSyncCommand.Dispose();
          }
        }
        else
        {
            reportMessage("CREATION: Cannot add " + aSyncCommand.Key +
                ", the command queue is canceled.");
            aSyncCommand.Dispose();
        }
      }

      /// <summary>
      /// Serial mode starts only if no serial run is active; parallel mode always calls executeAll.
      /// </summary>
      protected void executeSubCommands()
      {
        if (_serialExecution)
        {
            reportDetailsMsg("Executing sub commands.  _serialExecution is true.");

            if (!_childrenExecuting)
            {
              startSerialExecution();
            }
            else
            {
                reportMessage("_childrenExecuting is true. No need to start sub command execution.");
            }
        }
        else
        {
            reportDetailsMsg("Executing sub commands.  _serialExecution is false.");

            executeAll();
        }
      }

      /// <summary>
      /// An empty queue goes straight to checkForEndExecution, which ends it in serial mode because
      /// no children remain.
      /// </summary>
      protected void startSerialExecution()
      {
        _currentOperationIndex = -1;

        if (_commands.Count > 0)
        {
            reportDetailsMsg("startSerialExecution.  _commands.Count > 0");
            _childrenExecuting = true;
          executeNext();
        }
        else
        {
            reportDetailsMsg("startSerialExecution.  _commands.Count <= 0.  Calling checkForEndExecution");
            checkForEndExecution();
        }
      }

      /// <summary>
      /// Iterates a copy, so changes to _commands during a child's run do not break the loop. A
      /// child that finishes inside Execute is checked before _allCommandsExecuted is set, so the
      /// check is repeated here once all have started. An empty queue ends as Successful.
      /// </summary>
      protected void executeAll()
      {
        if (_commands.Count > 0)
        {
            reportDetailsMsg("executeAll.  _commands.Count > 0");

            _commands.Values.ToList().ForEach(delegate(ISPCommand command)
          {
            executeSubCommand(command);
          });
          _allCommandsExecuted = true;
          if (m_unfinishedCommand.Count == 0)
          {
            checkForEndExecution();
          }
        }
        else
        {
            reportDetailsMsg("executeAll.  No commands to execute.  Calling endExecution.");
            endExecution(CommandResult.Successful);
        }
      }

      /// <summary>
      /// This returns an empty string when no command remains. With disposal on, finished commands
      /// are removed, and the first entry whose result is still Unknown is next. Otherwise the index advances: with 3 commands it
      /// yields 0, 1, 2 and then 3, which is out of range and gives an empty key.
      /// </summary>
      protected string getNextCommandKey()
      {
            string nextCmdKey = string.Empty;

            if (_disposeOnSerialEndExecution)
            {
                if (_commands.Count > 0)
                {
                    nextCmdKey = _commands.Where(kvp => kvp.Value.Result == CommandResult.Unknown)
                        .Select(kvp => kvp.Key).FirstOrDefault() ?? string.Empty;
                }
            }
            else
            {
                _currentOperationIndex++;

                if (_commands.Count > _currentOperationIndex)
                {
                    nextCmdKey = _commands.ElementAt(_currentOperationIndex).Key;
                }
            }
            return nextCmdKey;
      }

        /// <summary>
        /// The loop skips children whose Result is no longer Unknown, which matters in index mode
        /// where earlier children stay in the dictionary; it stops at the first unrun child or when
        /// no key is left. If no child is found, the queue checks whether it can end.
        /// </summary>
        protected virtual void executeNext()
        {
            if (IsCancellationRequested)
          {
                checkForEndExecution();
          }
          else
          {
                reportDetailsMsg(String.Format("executeNext: _commands.Count = {0}," +
                    " _disposeOnSerialEndExecution= {1}", _commands.Count,
                    _disposeOnSerialEndExecution));
                ISPCommand command = null;
                do
              {
                    command = null;
                    string nextCmdKey = getNextCommandKey();
                    reportDetailsMsg("executeNext: nextCmdKey = " + nextCmdKey);

                if (!Utils.IsBlank(nextCmdKey))
                {
                  try
                  {
                            // A key removed meanwhile leaves command null, which ends the loop.
                            command = _commands[nextCmdKey];
                  }
                  catch (KeyNotFoundException) { }
                }

                }
                while (command != null &&
                        command.Result != CommandResult.Unknown);

                if (command != null)
                {
                    executeSubCommand(command);
                }
                else
                {
                    reportDetailsMsg("executeNext: No Command to execute. Checking for endExecution.");
                    checkForEndExecution();
                }
            }
        }

      protected virtual void removeCommand(string commandKey)
      {
        if (_commands.ContainsKey(commandKey))
        {
          _commands.Remove(commandKey);
        }
      }

      /// <summary>
      /// Works over a copy of the keys, because in serial mode a cancelled child can finish, be
      /// disposed and be removed from _commands during its own Cancel. Returns false if any child's
      /// Cancel returns false or an error occurs; _cancelled is set in every case.
      /// </summary>
      private bool cancelAllSubOperations()
      {
          reportDetailsMsg("cancelAllSubOperations");

          bool success = true;

        try
        {
          if (_commands != null)
          {
            List<string> keys = new List<string>(_commands.Keys);
                reportMessage(String.Format("cancelAllSubOperations: key count is {0}",
              keys.Count));

            foreach (string key in keys)
            {
              try
              {
                if (!_commands[key].Cancel())
                {
                  success = false;
                }
              }
              catch (KeyNotFoundException)
              {
                // It must have already been removed
              }
            }
          }
        }
        catch (Exception exc)
        {
          handleError(CommandErrors.SPOperation.CancelCommand,
            CommandErrors.ErrorCode.Unknown, exc.Message,
            _spContext, null, true, false);
          success = false;
        }
        finally
        {
          _cancelled = true;
        }
        return success;
      }

      /// <summary>
      /// Unsubscribes first so the same child is not handled twice. The key leaves
      /// m_unfinishedCommand before any end check, so the count is current. A cancelled or failed
      /// child may cancel the whole queue unless cancellation is already under way. Afterwards
      /// serial mode starts the next child unless a fatal error occurred, and parallel mode checks
      /// for the end.
      /// </summary>
      private void OnChildCommandExecutionFinished(object Sender)
      {
        try
        {
              reportDetailsMsg("ExecutionFinished");

              ISPCommand command = (Sender as ISPCommand);
              command.ExecutionFinished -= OnChildCommandExecutionFinished;
              fireChildCommandFinished(command as SPCommand);

              reportDetailsMsg("ExecutionFinished:  Calling childCommandCompleted");
                childCommandCompleted(command.Key);

                m_unfinishedCommand.Remove(command.Key);

              if (command.Cancelled)
              {
                    reportDetailsMsg("ExecutionFinished:  command was cancelled and endOnChildCancelled = true.  Ending execution.");
                    checkForCommandDisposal(command);

                    if (_endOnChildCancel && !IsCancellationRequested)
                    {
                          Cancel();
                    }
              }
              else if (!command.Success)
              {
                    reportMessage("ExecutionFinished:  command not successful,  _endOnChildError is true.  Ending execution.");
                    checkForCommandDisposal(command);

                    if (_endOnChildError && !IsCancellationRequested)
                    {
                          Cancel();
                    }
              }
              else
              {
                    reportDetailsMsg(String.Format("ExecutionFinished: command.Success = {0}, _fatalError = {1}, _serialExecution = {2},",
                        command.Success, _fatalError, _serialExecution) + String.Format(" UnfinishedCommandCount = {0}",
                        m_unfinishedCommand.Count));

                    checkForCommandDisposal(command);
              }

              if (_serialExecution)
              {
                    if (!_fatalError)
                    {
                          executeNext();
                    }
                    else
                    {
                          checkForEndExecution();
                    }
              }
              else
              {
                    checkForEndExecution();
                }
        }
        catch (Exception exc)
        {
          // Any exception here is recorded and ends the queue as Failed.
          handleError(CommandErrors.ErrorCode.Unknown,
            exc.Message, null, true, false);
        }
      }

      /// <summary>
      /// The as cast yields null for an ISPCommand that is not an SPCommand, and handlers then
      /// receive null.
      /// </summary>
      private void fireChildCommandStarted(SPCommand commandStarted)
      {
          reportDetailsMsg("raising ChildCommandStarted event.");

          ChildCommandStartedEventHandler handler = ChildCommandStarted;
        if (handler != null)
        {
          handler(this, commandStarted);
        }
      }

      private void fireChildCommandFinished(SPCommand commandCompleted)
      {
          reportDetailsMsg("raising ChildCommandFinished event.");

          ChildCommandFinishedEventHandler handler = ChildCommandFinished;
        if (handler != null)
        {
          handler(this, commandCompleted);
        }
      }

      /// <summary>
      /// Only serial runs with disposal on release finished children here; otherwise children stay
      /// until the queue is disposed. The child is disposed before its key is removed.
      /// </summary>
      private void checkForCommandDisposal(ISPCommand command)
      {
          if (_serialExecution && _disposeOnSerialEndExecution)
          {
                reportDetailsMsg("checkForCommandDisposal: Disposing command " + command.Key);

                command.Dispose();

                reportDetailsMsg("checkForCommandDisposal: Removing command " + command.Key);

                removeCommand(command.Key);
          }
      }
    }
}
