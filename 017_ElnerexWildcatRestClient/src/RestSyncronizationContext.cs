/*
 * Holds one Windows Forms synchronization context for the process. A thread can check for such a
 * context, install one if it has none, and post callbacks to the shared instance.
 */
using System.Threading;
using System.Windows.Forms;

namespace Elnerex.Wildcat.RestClient
{
    public static class RestSyncronizationContext
    {
        public static bool VerifyCurrentSynchronizationContext()
        {
            return IsCorrectContext(SynchronizationContext.Current);
        }

        public static void DisposeSynchronizationContext()
        {
            if (_synchronizationContext != null)
                _synchronizationContext.Dispose();
        }

        public static void SetSynchronizationContext()
        {
            // A thread that already has any Windows Forms context is left alone. Other threads,
            // including ones with no context at all, get the shared instance.
            if (!IsCorrectContext(SynchronizationContext.Current))
                SynchronizationContext.SetSynchronizationContext(_synchronizationContext);
        }

        private static bool IsCorrectContext(SynchronizationContext context)
        {
            return context is WindowsFormsSynchronizationContext;
        }

        public static void Post(SendOrPostCallback callback, object state = null)
        {
            // Posts always go to the shared instance, whatever context the calling thread has.
            _synchronizationContext.Post(callback, state);
        }

        private static readonly WindowsFormsSynchronizationContext _synchronizationContext =
            new WindowsFormsSynchronizationContext();
    }
}
