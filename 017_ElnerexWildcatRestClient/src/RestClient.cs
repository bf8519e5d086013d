/*
 * Base class for REST clients built on HttpClient. The constructor creates a RequestQueueManager
 * that is wired to CanSendRequestNow and SendRequest, and registers it with the shared
 * RequestSender. Initialize starts a session: it creates a new SessionId, the handler and the
 * HttpClient, and hooks the static RestRequest events. Terminate disposes the client and unhooks
 * those events. Queued requests carry the session id. Their completion is posted back to
 * RestSyncronizationContext, where OnRequestProsessingEnded dequeues them and posts the outcome to
 * their callbacks. Timeouts set before Initialize are stored and applied when the client is built.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Elnerex.IO.Utilities;
using Elnerex.IO.Log;
using System.Threading;

namespace Elnerex.Wildcat.RestClient
{
    public abstract class RestClient
    {
        private RestRequestHandler _webRequestHandler;
        private int _requestTimeout;
        private int _readWriteTimeout;
        private bool _useAdaptiveResendDelay = true;
        private int _baseResendDelayInterval = 2000;
        private readonly Dictionary<string, string> _customHeaders = new Dictionary<string, string>();

        protected RestClient()
        {
            QueueManager = new RequestQueueManager(CanSendRequestNow, SendRequest);
            RequestSender.GetRequestSender().RegisterQueueManager(QueueManager);
            RestSyncronizationContext.SetSynchronizationContext();
        }

        public Boolean ThrottleRequests { get; set; }
        public Int32 ThrottlingDelay { get; set; }

        protected RequestQueueManager QueueManager { get; private set; }
        protected HttpClient HttpClient { get; private set; }
        internal Guid SessionId { get; private set; }

        #region public methods

        /// <summary>
        /// Non-positive values are ignored. The value is kept for later sessions and is applied at
        /// once only if a client exists; for example, 90 becomes a TimeSpan of 1 minute 30 seconds.
        /// </summary>
        public void SetRequestTimeout(int seconds)
        {
            if (seconds > 0)
            {
                _requestTimeout = seconds;
                if (HttpClient != null)
                {
                    HttpClient.Timeout = new TimeSpan(0, 0, _requestTimeout);
                }
            }
        }

        public void SetReadWriteTimeout(int seconds)
        {
            if (seconds > 0)
            {
                _readWriteTimeout = seconds;
                if (_webRequestHandler != null)
                {
                    // The handler receives milliseconds, so 30 seconds becomes 30000.
                    _webRequestHandler.ReadWriteTimeout = 1000*seconds;
                }
            }
        }

        public void SetRequestResendingParameters(Int32 baseDelay, Boolean adaptiveDelay)
        {
            _baseResendDelayInterval = baseDelay;
            _useAdaptiveResendDelay = adaptiveDelay;
        }

        public void ConfigureRestQueue(int batchSize, int interval)
        {
            RequestSender.GetRequestSender().ConfigureRestQueue(batchSize, interval);
        }

        public void AddCustomHeader(string name, string value)
        {
            // Adding a name that already exists overwrites its value.
            _customHeaders[name] = value;
        }

        public bool RemoveCustomHeader(string name)
        {
            return _customHeaders.Remove(name);
        }

        public bool HasCustomHeader(string name)
        {
            return _customHeaders.ContainsKey(name);
        }

        public string GetCustomHeader(string name)
        {
            // Uses the Dictionary indexer, so a name that is not present throws
            // KeyNotFoundException.
            return _customHeaders[name];
        }

        public void ClearCustomHeaders()
        {
            _customHeaders.Clear();
        }

        public bool QueueRequest(RestRequest request)
        {
            // Runs before the null check, so a request without callbacks still gets headers
            // assigned but is not queued.
            OnBeforeRequestQueued(request);
            if (request.Callbacks != null)
            {
                new RestRequestLogRecord(request, "Queuing request")
                    .AppendRequestData()
                    .LogInfo();
                // The session stamp lets OnRequestProsessingEnded ignore completions that arrive
                // after the session has changed.
                request.SessionId = SessionId;
                return QueueManager.QueueRequest(request);
            }

            return false;
        }

        public Task<Object> ExecuteRequest(RestRequest request)
        {
            // Runs at once, bypassing the queue and throttling; the flag stops
            // OnRequestProsessingEnded from removing the request from the queue.
            request.ExecutedDirectly = true;
            return request.Execute(HttpClient);
        }
        #endregion

        #region internal event handling
        private static void OnUnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs eventArgs)
        {
            // Marking the exception as observed keeps an unobserved task fault from escalating to
            // the process. Handle returns true for every inner exception, so each one is logged as
            // handled.
            eventArgs.SetObserved();

            eventArgs.Exception.Handle(ex =>
            {
                string exceptionType = ex.GetType().ToString();

                new LogRecord()
                    .Initialize("Got unobserved task exception")
                    .Append("Exception type", exceptionType, true)
                    .Append("Exception message", ex.Message, true)
                    .LogError();
                return true;
            });
        }

        internal void OnBeforeRequestSent(object sender, RestRequestEventArgs args)
        {
            OnBeforeRequestSent(args.Request);
        }

        internal void OnAfterRequestSent(object sender, RestRequestEventArgs args)
        {
            if (ThrottleRequests)
            {
                // This time stamp drives the throttling check in
                // RequestQueueManager.SendNextBatch.
                QueueManager.LastThrottledRequestSent = DateTime.Now;
            }

            OnAfterRequestSent(args.Request);
        }
        #endregion

        #region Virtual methods
        internal virtual void Initialize(string baseUrl)
        {
            // Runs only when no client exists, so repeated calls within one session keep the same
            // SessionId and client.
            if (HttpClient == null)
            {
                SessionId = Guid.NewGuid();

                _webRequestHandler = new RestRequestHandler();
                HttpClient = new HttpClient(_webRequestHandler)
                {
                    BaseAddress = new Uri(baseUrl)
                };

                // The static events are cleared before this client hooks in, so only the latest
                // initialized client receives send notifications.
                RestRequest.ClearEvents();
                RestRequest.CreateLogRecord = (request, header) => new RestRequestLogRecord(request, header);
                RestRequest.OnBeforeRestRequestSent += OnBeforeRequestSent;
                RestRequest.OnAfterRestRequestSent += OnAfterRequestSent;
                LogRecord.LogWriter = new LogWriter();
                TaskScheduler.UnobservedTaskException += OnUnobservedTaskException;

                // Stored timeouts are applied again here because the setters could only store them
                // while no client existed.
                if (_requestTimeout > 0)
                {
                    SetRequestTimeout(_requestTimeout);
                }

                if (_readWriteTimeout != 0)
                {
                    SetReadWriteTimeout(_readWriteTimeout);
                }
            }
        }

        internal virtual void Terminate()
        {
            if (HttpClient != null)
            {
                new LogRecord().Initialize("Terminating current session").LogInfo();
                RestRequest.OnBeforeRestRequestSent -= OnBeforeRequestSent;
                RestRequest.OnAfterRestRequestSent -= OnAfterRequestSent;
                TaskScheduler.UnobservedTaskException -= OnUnobservedTaskException;
                HttpClient.Dispose();
                HttpClient = null;
                _webRequestHandler = null;
            }
        }

        /// <summary>
        /// Calls are compiled only when DEBUG is defined. Forcing collection and finalization makes
        /// faulted, unobserved tasks raise UnobservedTaskException promptly.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        private static void CheckUnobservedExceptions()
        {
            GC.Collect();

            // wait for all finalizers to complete before continuing
            GC.WaitForPendingFinalizers();
        }

        protected void PostCallback(SendOrPostCallback callback)
        {
            RestSyncronizationContext.Post(callback, null);
        }

        internal virtual void OnBeforeRequestQueued(RestRequest request)
        {
            // The client's dictionary instance itself is assigned to the request, not a copy.
            request.CustomHeaders = _customHeaders;
        }

        internal virtual void OnRequestProsessingEnded(RestRequest request)
        {
            //no action if sessions don't match
            if (request.SessionId != SessionId)
            {
                return;
            }

            if (!request.ExecutedDirectly && HttpClient != null && HttpClient != null)
                //client and web request can be null if session terminated while waiting for async web request to return
            {
                QueueManager.RemoveRequest(request);
            }

            // The callbacks are captured in a local, so each posted lambda uses the instance read
            // here.
            RestRequestCallbacks callbacks = request.Callbacks;

            if (callbacks != null)
            {
                // Cancellation is checked before success, so a cancelled request reports
                // OnRequestCanceled even if other flags are set.
                if (request.TaskCanceled)
                {
                    PostCallback((_ =>
                    {
                        callbacks.OnRequestCanceled(true);
                    }));
                }
                else if (request.IsSuccessful)
                {
                    PostCallback((_ =>
                    {
                        callbacks.OnRequestCompleted();
                    }));
                }
                else
                {
                    ProcessFailedRequest(callbacks);
                }
            }
        }

        internal virtual void OnBeforeRequestSent(RestRequest request)
        {
            // The custom headers are added once, by the request itself from the dictionary
            // OnBeforeRequestQueued shares with it.
        }

        internal virtual void OnAfterRequestSent(RestRequest request)
        {
        }

        internal void SetHeaders(string product, string version, string productComment, string acceptLanguageString)
        {
            // Both headers are set only while empty, so later calls cannot replace them.
            // HttpClient must exist, which means Initialize must have run first.
            if (HttpClient.DefaultRequestHeaders.UserAgent.Count == 0)
            {
                //don't erase headers with subsequent calls
                HttpClient.DefaultRequestHeaders.UserAgent.Add(new ProductInfoHeaderValue(product, version));
                if (!String.IsNullOrEmpty(productComment))
                {
                    HttpClient.DefaultRequestHeaders.UserAgent.Add(new ProductInfoHeaderValue(productComment));
                }
            }
            if (HttpClient.DefaultRequestHeaders.AcceptLanguage.Count == 0)
            {
                HttpClient.DefaultRequestHeaders.AcceptLanguage.Add(new StringWithQualityHeaderValue(acceptLanguageString));
            }
        }

        internal void SetCertificate(string certificatePath, string certificatePassword)
        {
            // Only the first certificate is loaded. The path must exist and the password must be
            // non-empty, otherwise ArgumentException is thrown. The handler is created by
            // Initialize.
            if (_webRequestHandler.ClientCertificates.Count == 0)
            {
                if (String.IsNullOrEmpty(certificatePath) || !System.IO.File.Exists(certificatePath) ||
                    String.IsNullOrEmpty(certificatePassword))
                {
                    throw new ArgumentException("Invalid certificate info");
                }
                X509Certificate certificate = new X509Certificate2(certificatePath, certificatePassword);
                _webRequestHandler.ClientCertificates.Add(certificate);
            }
        }

        internal virtual void ClearRequestQueues()
        {
            QueueManager.ClearQueues();
        }

        internal virtual void ProcessFailedRequest(RestRequestCallbacks callbacks)
        {
            PostCallback((_ =>
            {
                callbacks.OnRequestFailed(callbacks.RestRequest.RestError, false);
            }));
        }


        internal virtual bool CanSendRequestNow(RestRequest request)
        {
            // Before Initialize or after Terminate nothing is sent, and queued requests wait in
            // pending.
            if (HttpClient == null)
            {
                return false;
            }

            // A first attempt goes out at once; resends wait for the backoff.
            return request.ResendAttempts == 0 || IsItTimeToResendRequest(request);
        }
        #endregion

        private Task<Object> SendRequest(RestRequest request)
        {
            Action<RestRequest> completionCallback = r =>
            {
                // The end of processing is posted to RestSyncronizationContext, so the queue
                // changes and callbacks run there rather than on the thread that completed the
                // HTTP call.
                RestSyncronizationContext.Post((_ =>
                {
                    OnRequestProsessingEnded(r);
                }));
            };

            return request.Execute(HttpClient, completionCallback);
        }

        private bool IsItTimeToResendRequest(RestRequest request)
        {
            int delayInterval = 1;

            if (_useAdaptiveResendDelay && request.ResendAttempts > 1)
            {
                // With the default base of 2000 ms: attempt 1 waits 2000 ms, attempt 2 waits
                // 2<<1=4 times as long (8000 ms), and attempt 3 waits 8 times as long (16000 ms).
                // With adaptive delay off, every resend waits 2000 ms.
                delayInterval = 2 << (request.ResendAttempts - 1);
            }

            DateTime now = DateTime.Now;
            // The wait is measured from the last response, so ResponseReceivedTime must be set on
            // any request being resent.
            return now.Subtract(request.ResponseReceivedTime.Value).TotalMilliseconds >=
                   (delayInterval*_baseResendDelayInterval);
        }
    }
}
