using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Elnerex.IO.Utilities;

namespace Elnerex.Tests.Host
{
    /// <summary>
    /// One UI thread with a message loop for all the tests (Mono runs one loop per process), with a Windows Forms
    /// context; the REST client's context class is first touched on this thread, as that class asks.
    /// </summary>
    public static class UiThread
    {
        private static readonly Lazy<Tuple<Control, SynchronizationContext>> s_ui = new Lazy<Tuple<Control, SynchronizationContext>>(() =>
        {
            var ready = new TaskCompletionSource<Tuple<Control, SynchronizationContext>>();
            var thread = new Thread(() =>
            {
                // A Windows Forms context of its own first, so the REST client's class (touched here first, as it asks)
                // keeps it and leaves Windows Forms' auto-installed contexts on the other test threads alone.
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                RestSyncronizationContext.SetSynchronizationContext();
                var control = new Control();
                control.CreateControl();
                ready.SetResult(Tuple.Create(control, SynchronizationContext.Current));
                Application.Run();
            }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            return ready.Task.Result;
        });

        public static Control Control => s_ui.Value.Item1;

        public static SynchronizationContext Context => s_ui.Value.Item2;

        /// <summary>Runs a test's part on the UI thread (where its forms live and Application.DoEvents pumps) and rethrows its failure.</summary>
        public static void Run(Action job)
        {
            Exception failure = null;
            Control.Invoke((MethodInvoker)(() => { try { job(); } catch (Exception e) { failure = e; } }));
            if (failure != null) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(failure).Throw();
        }
    }
}
