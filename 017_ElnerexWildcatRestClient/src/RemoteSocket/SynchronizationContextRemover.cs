using System;
using System.Runtime.CompilerServices;
using System.Threading;

namespace ExtremeParallel
{
    /// <summary>
    /// Awaiting this moves the rest of the method off the caller's synchronization context: when
    /// one is set, the continuation runs on the thread pool with no context.
    /// </summary>
    public struct SynchronizationContextRemover : INotifyCompletion
    {
        public bool IsCompleted => SynchronizationContext.Current == null;

        public void OnCompleted(Action continuation)
        {
            var previous = SynchronizationContext.Current;
            try
            {
                SynchronizationContext.SetSynchronizationContext(null);
                ThreadPool.QueueUserWorkItem(_ => continuation());
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        public SynchronizationContextRemover GetAwaiter()
        {
            return this;
        }

        public void GetResult()
        {
        }
    }
}
