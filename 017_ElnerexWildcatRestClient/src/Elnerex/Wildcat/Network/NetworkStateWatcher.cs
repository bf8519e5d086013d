/*
 * Reports network loss and recovery to an INetworkNotificationCallbacks receiver, and while the
 * network stays down it reports every 30 seconds how long it has been lost. The static
 * NetworkChange.NetworkAvailabilityChanged event may be raised on another thread, so its handler
 * only posts the new state to a captured Windows Forms context. The posted callback notifies the
 * receiver and then starts or stops the Forms timer and sets or clears the loss timestamp. Dispose
 * unhooks the static event and releases the timer and the context.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.Net.NetworkInformation;

namespace Elnerex.Wildcat.Network
{
    public class NetworkStateWatcher : IDisposable
    {
        private System.Windows.Forms.Timer _noNetworkTimer = new System.Windows.Forms.Timer();
        private WindowsFormsSynchronizationContext _synchronizationContext;
        private readonly INetworkNotificationCallbacks _callbacks;
        private DateTime? _lostNetworkTimestamp;

        public NetworkStateWatcher(INetworkNotificationCallbacks callbacks)
        {
            if (callbacks == null)
            {
                throw new ArgumentNullException("callbacks");
            }

            // A copy of the current Forms context makes posted callbacks run on the creating UI
            // thread; when there is none, a new context is created for the current thread.
            SynchronizationContext synchronizationContext = SynchronizationContext.Current;

            if (synchronizationContext is WindowsFormsSynchronizationContext)
            {
                _synchronizationContext =
                    (synchronizationContext.CreateCopy() as WindowsFormsSynchronizationContext);
            }
            else
            {
                _synchronizationContext = (new WindowsFormsSynchronizationContext());
            }

            _callbacks = callbacks;
            // The interval is 30000 ms, so during an outage the receiver hears about 30, 60 and 90
            // elapsed seconds.
            _noNetworkTimer.Interval = 30000;
            _noNetworkTimer.Tick += OnNoNetworkTimer;

            NetworkChange.NetworkAvailabilityChanged += OnNetworkAvailabilityChanged;
        }

        public void Dispose()
        {
            _noNetworkTimer.Stop();
            _noNetworkTimer.Dispose();
            _noNetworkTimer = null;

            // A static event holds a reference to this handler, so without unsubscribing the
            // instance stays reachable and keeps receiving changes after disposal.
            NetworkChange.NetworkAvailabilityChanged -= OnNetworkAvailabilityChanged;

            if (_synchronizationContext != null)
            {
                _synchronizationContext.Dispose();
                _synchronizationContext = null;
            }
        }

        /// <summary>
        /// Ticks report only while a loss time is recorded, and the elapsed time is measured from
        /// the posted loss, not counted in ticks.
        /// </summary>
        private void OnNoNetworkTimer(Object sender, EventArgs e)
        {
            if (_lostNetworkTimestamp.HasValue)
            {
                double elapsedSecs = DateTime.Now.Subtract(_lostNetworkTimestamp.Value).TotalSeconds;
                _callbacks.OnNoNetworkTimer(elapsedSecs);
            }
        }

        private void NetworkAvailabilityPostCallback(object state)
        {
            bool isAvailable = (bool)state;
            _callbacks.OnNetworkAvailabilityChanged(isAvailable);

            if (isAvailable)
            {
                _lostNetworkTimestamp = null;
                _noNetworkTimer.Stop();
            }
            else
            {
                _noNetworkTimer.Start();
                _lostNetworkTimestamp = DateTime.Now;
            }
        }

        private void OnNetworkAvailabilityChanged(Object sender, NetworkAvailabilityEventArgs eventArgs)
        {
            _synchronizationContext.Post(NetworkAvailabilityPostCallback, eventArgs.IsAvailable);
        }
    }
}
