/*
 * Wraps a Socket.IO client from the SocketIOClient library behind its own events, connection
 * options and emit method, and hands payloads back as Response objects holding an event name plus
 * bytes. ConnectAsync attaches temporary handlers that complete a task on connect, error or failed
 * reconnect. It then swaps in the permanent handlers, which relay library events to this class's
 * events with the wrapper as sender. EmitAsync sends a string payload and can wait for the
 * server's acknowledgement. All state lives in the one library client held in m_socketIo, which
 * Dispose releases.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Elnerex.IO.Log;
using SocketIOClient;
using SocketIOClient.JsonSerializer;
namespace Elnerex.Wildcat.RestClient.RemoteSocket
{
    public class RemoteSocketClient : IDisposable
    {
        #region Events

        public event EventHandler OnConnected;
        public event EventHandler OnDisconnected;
        public event EventHandler OnError;
        public event EventHandler OnReconnecting;
        public event EventHandler OnReconnectFailed;
        public event EventHandler OnReceivedEvent;
        public event EventHandler OnPing;
        public event EventHandler OnPong;

        #endregion

        #region Properties

        public bool Connected => m_socketIo.Connected;

        public string Id => m_socketIo.Id;

        public Uri ServerUri { get => m_socketIo.ServerUri; set => m_socketIo.ServerUri = value; }

        public int EIO { get => m_socketIo.Options.EIO; set => m_socketIo.Options.EIO = value; }

        /// <summary>
        /// Reads back null when the options hold a query collection that is not a
        /// Dictionary&lt;string, string&gt;.
        /// </summary>
        public Dictionary<string, string> Query { get => m_socketIo.Options.Query as Dictionary<string, string>; set => m_socketIo.Options.Query = value; }

        public TimeSpan ConnectionTimeout { get => m_socketIo.Options.ConnectionTimeout; set => m_socketIo.Options.ConnectionTimeout = value; }

        public bool Reconnection { get => m_socketIo.Options.Reconnection; set => m_socketIo.Options.Reconnection = value; }

        #endregion

        #region Constructor

        public RemoteSocketClient(string address) : this(new Uri(address))
        {
        }

        public RemoteSocketClient(Uri uri)
        {
            m_socketIo = new SocketIO(uri);
            // Set at construction, so a connection uses EIO 3 unless the EIO property is changed
            // before ConnectAsync.
            m_socketIo.Options.EIO = 3;
        }

        #endregion

        public async Task ConnectAsync()
        {
            // Completes with true only through the connected handler while Connected is true. An
            // error or a failed reconnect completes it with false, so the await below ends in
            // either case.
            TaskCompletionSource<bool> tsc = new TaskCompletionSource<bool>();
            string errorMessage = string.Empty;
            var connected = new EventHandler((sender, e) => tsc.SetResult(Connected));
            var error = new EventHandler<string>((sender, e) =>
            {
                errorMessage = e;
                tsc.SetResult(false);
            });
            try
            {
                m_socketIo.JsonSerializer = new RemoteSocketClientJsonSerializer();
                m_socketIo.OnConnected += connected;
                m_socketIo.OnError += error;
                // A failed reconnect reuses the connected handler, which then reads Connected as
                // false.
                m_socketIo.OnReconnectFailed += connected;
                // No reconnection attempts during this first connect, so a failure surfaces here
                // instead of retrying; after success the attempts are raised to 60 for later
                // drops.
                m_socketIo.Options.ReconnectionAttempts = 0;
                // Removing the handlers before adding them keeps a repeated ConnectAsync from
                // relaying each library event twice.
                UninitHandlers();
                InitHandlers();
                await new ExtremeParallel.SynchronizationContextRemover();
                // Waits for both the library's connect call and one of the temporary handlers to
                // finish.
                await Task.WhenAll(m_socketIo.ConnectAsync(), tsc.Task).ConfigureAwait(false);
                m_socketIo.Options.ReconnectionAttempts = 60;
            }
            finally
            {
                // The temporary handlers are removed even when an exception is thrown, so they
                // never fire for later connection events.
                m_socketIo.OnConnected -= connected;
                m_socketIo.OnError -= error;
                m_socketIo.OnReconnectFailed -= connected;
            }
            // The error message is empty when the failure came through the reconnect-failed path.
            if (!Connected)
            {
                throw new RemoteSocketClientException(errorMessage);
            }
        }

        public async Task DisconnectAsync()
        {
            try
            {
                await new ExtremeParallel.SynchronizationContextRemover();
                await m_socketIo.DisconnectAsync().ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception ex)
            {
                ClientLogManager.LogExceptionAsError(ex, "REST", "RemoteSocketClient.DisconnectAsync");
                throw;
            }
        }

        public async Task<Response> EmitAsync(string eventName, string json, bool waitAck, CancellationToken cancellationToken)
        {
            Response res = null;
            if (waitAck)
            {
                var tsc = new TaskCompletionSource<Response>();
                // The acknowledgement callback completes tsc with the first value's bytes, or with
                // empty bytes when the response is null.
                await m_socketIo.EmitAsync(eventName, cancellationToken, resp =>
                {
                    tsc.SetResult(new Response(resp?.GetValue(0).GetUtf8Memory(), eventName));
                }, json).ConfigureAwait(false);
                // The polling task finishes when tsc completes, or ends canceled when the token
                // fires during Task.Delay; WhenAny returns whichever comes first.
                Task t = await Task.WhenAny(tsc.Task, Task.Run(async () =>
                {
                    while (!tsc.Task.IsCompleted)
                    {
                        await Task.Delay(100, cancellationToken).ConfigureAwait(false); ;
                    }
                })).ConfigureAwait(false);
                // Checked by state rather than by t alone. For example, a cancel at 250 ms leaves
                // tsc incomplete and the token set, so the OperationCanceledException branch runs.
                if (tsc.Task.IsCompleted)
                {
                    res = tsc.Task.Result;
                }
                else if (cancellationToken.IsCancellationRequested)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                }
                else if (t.IsFaulted)
                {
                    throw t.Exception;
                }
                else
                {
                    throw new InvalidOperationException("Could not emit data or receive respone. Unknown error.");
                }
            }
            else
            {
                // Without an acknowledgement, the result carries only the event name and an empty
                // Value.
                await m_socketIo.EmitAsync(eventName, cancellationToken, json).ConfigureAwait(false);
                res = new Response(null, eventName);
            }

            return res;
        }

        #region Helpers

        private void InitHandlers()
        {
            m_socketIo.OnConnected += OnConnectedHandler;
            m_socketIo.OnDisconnected += OnDisconnectedHandler;
            m_socketIo.OnError += OnErrorHandler;
            m_socketIo.OnReconnectAttempt += OnReconnectingHandler;
            m_socketIo.OnReconnectFailed += OnReconnectFailedHandler;
            m_socketIo.OnPing += OnPingHandler;
            m_socketIo.OnPong += OnPongHandler;
            // OnAny receives every incoming event name with its response, which the handler below
            // turns into a Response.
            m_socketIo.OnAny(OnReceivedEventHandler);
        }

        private void UninitHandlers()
        {
            m_socketIo.OnConnected -= OnConnectedHandler;
            m_socketIo.OnDisconnected -= OnDisconnectedHandler;
            m_socketIo.OnError -= OnErrorHandler;
            m_socketIo.OnReconnectAttempt -= OnReconnectingHandler;
            m_socketIo.OnReconnectFailed -= OnReconnectFailedHandler;
            m_socketIo.OnPing -= OnPingHandler;
            m_socketIo.OnPong -= OnPongHandler;
            m_socketIo.OffAny(OnReceivedEventHandler);
        }

        private void OnConnectedHandler(object sender, EventArgs e)
        {
            OnConnected?.Invoke(this, e);
        }

        private void OnDisconnectedHandler(object sender, string e)
        {
            OnDisconnected?.Invoke(this, new ObjectEventArgs(e));
        }

        private void OnErrorHandler(object sender, string e)
        {
            OnError?.Invoke(this, new ObjectEventArgs(e));
        }

        private void OnReconnectingHandler(object sender, int e)
        {
            OnReconnecting?.Invoke(this, new ObjectEventArgs(e));
        }

        private void OnReconnectFailedHandler(object sender, EventArgs e)
        {
            // EventArgs.Empty is passed on as an empty string, and other arguments as their
            // ToString text.
            OnReconnectFailed?.Invoke(this, new ObjectEventArgs(e == EventArgs.Empty ? string.Empty : e?.ToString()));
        }

        private void OnReceivedEventHandler(string eventName, SocketIOResponse response)
        {
            Response r = new Response(response?.GetValue(0).GetUtf8Memory(), eventName);
            OnReceivedEvent?.Invoke(this, new ResponseEventArgs(r));
        }

        private void OnPingHandler(object sender, EventArgs e)
        {
            OnPing?.Invoke(this, e);
        }

        private void OnPongHandler(object sender, TimeSpan pingPongDuration)
        {
            OnPong?.Invoke(this, new ObjectEventArgs(pingPongDuration));
        }
        #endregion

        #region IDisposable Implementation

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Handlers are removed before the library client is disposed. The field is then
                // null, so members that use it can no longer be called.
                UninitHandlers();
                m_socketIo?.Dispose();
                m_socketIo = null;
            }
        }

        public void Dispose()
        { // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(disposing: true);
        }
        #endregion

        #region Fields
        /// <summary>
        /// The only state: every property, event relay and call goes through this library client.
        /// </summary>
        private SocketIO m_socketIo;
        #endregion
    }
}
