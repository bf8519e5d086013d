/*
 * Runs actions on one background thread created by the first Invoke, keeping only the most recent
 * pending action. Each Invoke swaps its delegate into _method and signals the event, and the
 * thread takes and clears the delegate before running it. Dispose sets a kill flag and signals;
 * the thread then exits and disposes the event.
 */
using System;
using System.Diagnostics;
using System.Threading;

namespace MindManagerViewer
{
    internal class LatestMethodInvoker : IDisposable
    {
        private Thread _thread;
        private Action _method;
        private bool _disposed    = false;

        private bool             _killThread = false;
        private ManualResetEvent _invoke     = new ManualResetEvent(false);

        ~LatestMethodInvoker()
        {
            if (!_disposed)
            {
                Debug.Assert(false, "LatestMethodInvoker object should have been already disposed");
                Dispose();
            }
        }

        public void Dispose()
        {
            Debug.Assert(!_disposed);

            if (_thread != null)
            {
                _killThread = true;
                _invoke.Set();
            }

            _disposed = true;
        }

        public void Invoke(Action method)
        {
            if (_thread == null)
            {
                _thread = new Thread(ThreadProc);
                _thread.Start();
            }
            
            // If Invoke(A) and Invoke(B) both arrive before the thread wakes, B replaces A and A
            // never runs.
            Interlocked.Exchange(ref _method, method);
            _invoke.Set();
        }

        private void ThreadProc()
        {
            for (;;)
            {
                _invoke.WaitOne();
                // The event is reset before the method is taken, so an Invoke arriving during a
                // run sets it again and is picked up on the next pass.
                _invoke.Reset();
                if (_killThread) break;

                var method = Interlocked.Exchange(ref _method, null);
                if (method != null) method();
            }

            _thread = null;

            _invoke.Dispose();
            _invoke = null;
        }
    }
}
