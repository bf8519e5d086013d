/*
 * Builds tasks that are already finished, through TaskCompletionSource: one completed with a given
 * value, one cancelled, and one faulted with a given exception. Synchronous results can then be
 * returned where a Task is expected.
 */
using System;
using System.Threading.Tasks;

namespace Elnerex.IO.Utilities
{
    public static class TaskUtilities
    {
        public static Task<T> CreateTaskFromObject<T>(T obj)
        {
            var tcs = new TaskCompletionSource<T>();
            tcs.SetResult(obj);
            return tcs.Task;
        }

        public static Task<object> CreateCanceledTask()
        {
#pragma warning disable S4586 // Non-generic "TaskCompletionSource" should not be used for "void" type
            var tcs = new TaskCompletionSource<object>();
#pragma warning restore S4586
            tcs.SetCanceled();
            return tcs.Task;
        }

#pragma warning disable S4586 // Non-generic "TaskCompletionSource" should not be used for "void" type
        public static Task<T> CreateTaskFromException<T>(Exception ex, bool handle = true)
        {
            var tcs = new TaskCompletionSource<T>();
            tcs.SetException(ex);
            // Handle(_ => true) marks the fault as observed, so a faulted task nobody awaits
            // raises no UnobservedTaskException when collected. Awaiting it still throws ex.
            if (handle)
                tcs.Task.Exception.Handle(_ => true);
            return tcs.Task;
        }
#pragma warning restore S4586

    }
}
