/*
 * Contract for a disposable command that can be executed, with or without a wait cursor, and
 * cancelled, silently or not. It exposes its running state, outcome, reporter keys and collected
 * errors.
 */
using System;

namespace TelmeTro.Commands
{
    public interface ISPCommand : IDisposable
    {
        event ExecutionFinishedEventHandler ExecutionFinished;

        bool Execute();

        bool Execute(bool useWaitCursor);

        bool Cancel();

        bool Cancel(bool silent);

        bool IsExecuting { get; }

        bool IsSilent { get; set; }

        bool FatalError { get; }

        bool Cancelled { get; }

        bool Failed { get; }

        bool Success { get; }

        string Key { get; set; }

        string ReporterKeyPath { get; set; }

        string ReporterKey { get; set; }

        /// <summary>
        /// Gives the outcome as one value, next to the separate Cancelled, Failed and Success
        /// flags.
        /// </summary>
        CommandResult Result { get; }

        INestedActivityReporter NestedReporter { get; set; }

        CommandErrors Errors { get; set; }
    }
}
