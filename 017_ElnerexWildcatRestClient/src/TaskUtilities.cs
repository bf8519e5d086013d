/*
 * Builds tasks that are already finished, either completed with a value, canceled or faulted, for
 * code that must return a Task without doing asynchronous work.
 */
using System;
using System.Threading.Tasks;

namespace Elnerex.Wildcat.RestClient
{
    static class TaskUtilities
    {
        public static Task<T> CreateTaskFromObject<T>(T obj)
        {
            var tcs = new TaskCompletionSource<T>();
            tcs.SetResult(obj);

            return tcs.Task;
        }

        public static Task<object> CreateCanceledTask()
        {
            var tcs = new TaskCompletionSource<object>();
            tcs.SetCanceled();

            return tcs.Task;
        }

        public static Task<T> CreateTaskFromException<T>(Exception ex, bool handle = true)
        {
            var tcs = new TaskCompletionSource<T>();
            tcs.SetException(ex);
          
            // Reading Exception and handling every inner exception marks the fault as observed, so
            // it is not reported as unobserved later. Awaiting the task still throws it.
            if (handle)
              tcs.Task.Exception.Handle(_ => true);

            return tcs.Task;
        }

    }
}
