/*
 * Holds one process-wide WindowsFormsSynchronizationContext and installs it as the current
 * thread's context unless that thread already has a Windows Forms context. Post queues callbacks
 * to this shared instance whatever context the caller is on. DisposeSynchronizationContext
 * releases it, and nothing creates it again afterwards.
 */
using System.Windows.Forms;

namespace Elnerex.IO.Utilities
{
    public static class RestSyncronizationContext
    {
        /// <summary>
        /// The static field initializer runs when the class is first used, so the context is
        /// created on the thread that first touches this class.
        /// </summary>
        private static readonly WindowsFormsSynchronizationContext _synchronizationContext = new WindowsFormsSynchronizationContext();

        public static bool VerifyCurrentSynchronizationContext()
        {
            return IsCorrectContext(System.Threading.SynchronizationContext.Current);
        }
        public static void DisposeSynchronizationContext() 
        {
            _synchronizationContext?.Dispose();
        }
        public static void SetSynchronizationContext() 
        {
            if (!IsCorrectContext(System.Threading.SynchronizationContext.Current))
            {
                // AutoInstall false stops Windows Forms from replacing this context when controls
                // are later created on the thread.
                WindowsFormsSynchronizationContext.AutoInstall = false;
                System.Threading.SynchronizationContext.SetSynchronizationContext(_synchronizationContext);
            }
        }
        public static void Post(System.Threading.SendOrPostCallback callback, object state = null)
        {
            _synchronizationContext.Post(callback, state);
        }

        private static bool IsCorrectContext(System.Threading.SynchronizationContext context)
        {
            // Any WindowsFormsSynchronizationContext counts, not only the shared instance, so an
            // existing one is kept.
            return context is WindowsFormsSynchronizationContext;
        }
    }
}
