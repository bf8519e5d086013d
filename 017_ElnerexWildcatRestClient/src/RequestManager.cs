/*
 * Queues REST requests and releases them in batches. RequestSender is a single shared instance
 * whose Forms timer ticks every 100 ms by default. On each tick it divides the free slots among
 * the registered RequestQueueManagers. Each manager moves requests from pending to sent as its
 * client's delegates allow. The client removes a request from the sent queue once processing has
 * ended, which frees the slot.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using System.Linq;

namespace Elnerex.Wildcat.RestClient
{
    /// <summary>
    /// The key is the request itself, so lookups use the request's own equality, and insertion
    /// order gives the sending order.
    /// </summary>
    internal class RequestQueue : KeyedCollection<RestRequest, RestRequest>
    {
        /// <summary>
        /// Returns false for null or duplicate requests where a plain Add would throw.
        /// </summary>
        public bool AddItem(RestRequest request)
        {
            if (request == null)
            {
                return false;
            }

            if (Contains(request))
            {
                return false;
            }

            Add(request);
            return true;
        }

        protected override RestRequest GetKeyForItem(RestRequest request)
        {
            return request;
        }
    }

    public class RequestQueueManager
    {
        private readonly Func<RestRequest, bool> _CanSendRequestNowDelegate;
        private readonly Func<RestRequest, System.Threading.Tasks.Task<object>> _SendRequestDelegate;
        private readonly RequestQueue _pendingRequests = new RequestQueue();
        private readonly RequestQueue _sentRequests = new RequestQueue();
        /// <summary>
        /// When this flag is set, SendNextBatch sends nothing, and pending requests stay queued
        /// until it is cleared.
        /// </summary>
        private bool _suspendAllRequests;

        internal RequestQueueManager(Func<RestRequest, bool> CanSendRequestNowDelegate,
                                     Func<RestRequest, System.Threading.Tasks.Task<object>> SendRequestDelegate)
        {
            _CanSendRequestNowDelegate = CanSendRequestNowDelegate;
            _SendRequestDelegate = SendRequestDelegate;
        }

        public int PendingRequestCount
        {
            get { return _pendingRequests.Count; }
        }

        public int SentRequestCount
        {
            get { return _sentRequests.Count; }
        }
        
        public Int32 ThrottlingDelay { get; set; }

        public DateTime? LastThrottledRequestSent { get; set; }

        public void ClearQueues()
        {
            _sentRequests.Clear();
            _pendingRequests.Clear();
        }

        public bool QueueRequest(RestRequest request)
        {
            // A request already in flight cannot be queued again until it is removed.
            if (_sentRequests.Contains(request))
            {
                return false;
            }

            return _pendingRequests.AddItem(request);
        }

        /// <summary>
        /// The sent queue is checked first, since a finished request normally sits there.
        /// </summary>
        public bool RemoveRequest(RestRequest request)
        {
            bool removed = _sentRequests.Remove(request);

            if (!removed)
            {
                removed = _pendingRequests.Remove(request);
            }

            return removed;
        }

        internal void SuspendSendingRequests()
        {
            _suspendAllRequests = true;
        }

        internal void ResumeSendingRequests()
        {
            _suspendAllRequests = false;
        }

        internal int SendNextBatch(int batchSize)
        {
            if (_suspendAllRequests)
            {
                return 0;
            }

            int requestsSent = 0;
            List<RestRequest> sentRequests = new List<RestRequest>();

            try
            {
                foreach (RestRequest request in _pendingRequests)
                {
                    if (requestsSent >= batchSize)
                    {
                        break;
                    }

                    // Cancelled requests are cancelled and dropped from pending without using a
                    // batch slot.
                    if (request.Callbacks.CancellationRequested)
                    {
                        request.CancelRequest();
                        sentRequests.Add(request);
                        continue;
                    }

                    if (request.ThrottleRequest)
                    {
                        if (LastThrottledRequestSent != null)
                        {
                            DateTime now = DateTime.Now;
                            // Example: with ThrottlingDelay 500 and the last throttled send 300 ms
                            // ago, the request is skipped and stays pending for a later tick.
                            if (now.Subtract(LastThrottledRequestSent.Value).TotalMilliseconds < ThrottlingDelay)
                            {
                                continue;
                            }
                        }
                    }

                    if (_CanSendRequestNowDelegate(request))
                    {
                        // The request is recorded as sent before the send delegate runs, so it
                        // counts against the free slots at once. The returned task is not awaited
                        // here.
                        _sentRequests.AddItem(request);
                        _SendRequestDelegate(request);
                        sentRequests.Add(request);
                        requestsSent++;
                    }
                }
            }
            catch (Exception)
            {
            }

            // Removal is done after the loop because changing _pendingRequests while enumerating
            // it would break the enumeration. Requests collected before an exception are still
            // removed.
            foreach (RestRequest request in sentRequests)
            {
                _pendingRequests.Remove(request);
            }

            return requestsSent;
        }
    }

    internal class RequestSender
    {
        private const int _defaultBatchSize = 10;
        private const int _defaultTimerInterval = 100;

        private int _batchSize = _defaultBatchSize;
        private readonly Timer _timer = new Timer();
        private readonly List<RequestQueueManager> _queueManagers = new List<RequestQueueManager>();

        private RequestSender()
        {
            _timer.Interval = _defaultTimerInterval;
            _timer.Tick += OnTimer;
            _timer.Start();
        }

        private static readonly RequestSender _requestSender = new RequestSender();

        public static RequestSender GetRequestSender()
        {
            return _requestSender;
        }

        public void RegisterQueueManager(RequestQueueManager queueManager)
        {
            _queueManagers.Add(queueManager);
        }

        /// <summary>
        /// The batch size can only be raised, never lowered. A non-positive interval leaves the
        /// timer unchanged.
        /// </summary>
        public void ConfigureRestQueue(int batchSize, int interval)
        {
            if (batchSize > _batchSize)
            {
                _batchSize = batchSize;
            }

            if (interval > 0)
            {
                _timer.Interval = interval;
            }
        }

        private bool SendNextBatch()
        {
            // Free slots are the batch size minus all requests still in flight; for example, a
            // batch size of 10 with 4 in flight leaves 6.
            int requestsInProcess = _queueManagers.Sum(manager => manager.SentRequestCount);
            int batchSize = _batchSize - requestsInProcess;

            int requsetsSent = 0;

            if (batchSize > 0)
            {
                // Managers are served in registration order, so earlier-registered clients use the
                // free slots first.
                foreach (RequestQueueManager queueManager in _queueManagers)
                {
                    requestsInProcess = queueManager.SendNextBatch(batchSize - requsetsSent);
                    requsetsSent += requestsInProcess;

                    if (requsetsSent >= batchSize)
                    {
                        break;
                    }
                }
            }

            return true;
        }

        private void OnTimer(Object sender, EventArgs e)
        {
            SendNextBatch();
        }
    }
}
