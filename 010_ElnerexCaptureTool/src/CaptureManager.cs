/*
 * Holds one signed-in CloudService session and sends captured pages through it. ChangeSession
 * first logs out any previous session. Given a refresh token, it then creates a new service,
 * fetches the current user and raises SessionChanged. Logout tears the session down the same way.
 * SendAsync and the recipient, team and license queries all go through the current service and
 * adjust Interlocked counters, so callers can tell whether work is still running. IdToken is kept
 * in step through the service's IdTokenChanged event until the session is dropped.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Elnerex.Cloud;
using Elnerex.CaptureTool.Pages;
using Elnerex.CaptureTool.Utils;

namespace Elnerex.CaptureTool
{
    public class CaptureManager : IDisposable
    {
        // data

        private string RefreshToken { get; set; } = string.Empty;

        public CaptureManager(Uri cloudUri)
        {
            m_cloudUri = cloudUri;
        }

        #region Public                                                          

        // events        
        public event EventHandler CaptureCompleted;
        public event EventHandler SessionChanged;

        // properties

        public bool IsConnected => m_elnerexCloud != null && CurrentUser != null; // when a user has logged in

        public CloudUser CurrentUser { get; private set; }
        public string IdToken { get; private set; }

        /// <summary>
        /// Interlocked.Read keeps the 64-bit counter reads atomic even in a 32-bit process while
        /// sends run concurrently.
        /// </summary>
        public bool HasActiveOperations => Interlocked.Read(ref m_sendItemsCounter) > 0;
        public bool HasActiveInternalOperations => Interlocked.Read(ref m_internalOperationsCounter) > 0;

        // interface methods

        public async Task Logout()
        {
            await DoLogout();
            SessionChanged?.Invoke(this, null);
        }

        /// <summary>
        /// Returns false only when creating the service or fetching the user throws. With a null or
        /// empty refresh token, the manager is simply left logged out and the result is true.
        /// </summary>
        public async Task<bool> ChangeSession(string refreshToken = null, string idToken = null)
        {
            bool res = true;

            // close previous cloud
            await DoLogout();

            try
            {
                if (!string.IsNullOrEmpty(refreshToken))
                {
                    this.RefreshToken = refreshToken;
                    m_elnerexCloud = new CloudService(m_cloudUri, refreshToken, idToken);
                    // Subscribing keeps IdToken current whenever the service replaces its id
                    // token.
                    m_elnerexCloud.IdTokenChanged += OnTokenChanged;

                    // If Me() throws, the catch block disposes the service just created and clears
                    // the user and id token.
                    CloudUser user = await m_elnerexCloud.Me();
                    CurrentUser = user;
                    this.IdToken = m_elnerexCloud.IdToken;
                }
            }
            catch (Exception)
            {
                res = false;

                m_elnerexCloud?.Dispose();
                m_elnerexCloud = null;
                CurrentUser = null;
                IdToken = string.Empty;
            }
            finally
            {
                // Raised in finally, so listeners are told about success, failure and the
                // logged-out case alike.
                SessionChanged?.Invoke(this, null);
            }

            return res;
        }

        /// <summary>
        /// Returns true only when the service hands back an item with a non-empty Id and a Created
        /// value. A null page returns false without touching the counter or raising
        /// CaptureCompleted. Exceptions from the send reach the caller after the finally block
        /// runs.
        /// </summary>
        public async Task<bool> SendAsync(CapturePage capturePage, CancellationToken cancelToken = default(CancellationToken))
        {
            bool res = false;

            if (capturePage != null)
            {
                CaptureItem sentItem = null;
                try
                {
                    Interlocked.Increment(ref m_sendItemsCounter);

                    string captureType = capturePage.CaptureType.ToString().ToLowerInvariant();

                    string captureMethod = capturePage.TopicAttachmentPath;
                    Utilities utils = new Utilities();
                    // Example: a page whose attachment path IsImage accepts is sent with type
                    // "image", whatever its own CaptureType is.
                    if (utils.IsImage(captureMethod))
                        captureType = CaptureType.Image.ToString().ToLowerInvariant();

                    // just creates object, no REST call is made
                    CaptureItem captureItem = new CaptureItem(captureType, cSourceName, capturePage.TopicText, capturePage.TopicNotes, capturePage.TopicLink, Path.GetFileName(captureMethod));

                    CollaborateItem selectedRecipient = capturePage.SelectedRecipient;
                    // With no attachment path, the item is sent without a stream. Otherwise the
                    // file is opened read-only for asynchronous I/O and stays open until
                    // SendItemAsync completes.
                    if (string.IsNullOrEmpty(captureMethod))
                    {
                        sentItem = await m_elnerexCloud.CaptureManager.SendItemAsync(captureItem, selectedRecipient, null, cancelToken);
                    }
                    else
                    {
                        using (var fileStream = new FileStream(captureMethod, FileMode.Open, FileAccess.Read, FileShare.Read, 4096, true))
                        {
                            sentItem = await m_elnerexCloud.CaptureManager.SendItemAsync(captureItem, selectedRecipient, fileStream, cancelToken);
                        }
                    }

                    if (!string.IsNullOrEmpty(sentItem?.Id) && sentItem.Created != null)
                        res = true;
                }
                finally
                {
                    Interlocked.Decrement(ref m_sendItemsCounter);
                    // Raised even on failure or exception. The sender is the returned item, or
                    // null if the send threw before returning.
                    CaptureCompleted?.Invoke(sentItem, null);
                }
            }

            return res;
        }

        /// <summary>
        /// Cancellation is rethrown, but any other failure is swallowed and yields null, so a null
        /// result means the list could not be loaded.
        /// </summary>
        public async Task<IEnumerable<CollaborateUser>> GetRecipientsAsync(CancellationToken cancelToken = default(CancellationToken))
        {
            IEnumerable<CollaborateUser> res = null;

            try
            {
                Interlocked.Increment(ref m_internalOperationsCounter);
                res = await m_elnerexCloud.CaptureManager.GetCollaborateUsersAsync(CollaborateUserType.Recipients, cancelToken);
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception)
            { /* nothing to do */ }
            finally
            {
                Interlocked.Decrement(ref m_internalOperationsCounter);
            }

            return res;
        }

        /// <summary>
        /// Same error handling as GetRecipientsAsync: cancellation propagates, and any other
        /// failure gives null.
        /// </summary>
        public async Task<IEnumerable<CollaborateTeam>> GetTeamsAsync(bool getAcceptedOnly = false, CancellationToken cancelToken = default(CancellationToken))
        {
            IEnumerable<CollaborateTeam> res = null;

            try
            {
                Interlocked.Increment(ref m_internalOperationsCounter);
                res = await m_elnerexCloud.CaptureManager.GetTeamsAsync(getAcceptedOnly, cancelToken);
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception)
            { /* nothing to do */ }
            finally
            {
                Interlocked.Decrement(ref m_internalOperationsCounter);
            }

            return res;
        }

        /// <summary>
        /// Any failure other than cancellation reports the license as invalid by returning false.
        /// </summary>
        public async Task<bool> GetIsLicenseValidAsync(CancellationToken cancelToken = default(CancellationToken))
        {
            bool res = false;

            try
            {
                Interlocked.Increment(ref m_internalOperationsCounter);
                res = await m_elnerexCloud.GetIsLicenseValidAsync(cancelToken);
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception)
            { /* nothing to do */ }
            finally
            {
                Interlocked.Decrement(ref m_internalOperationsCounter);
            }

            return res;
        }

        /// <summary>
        /// A null argument counts as empty, so IsRefreshTokenEquals(null) is true when no session
        /// has stored a token.
        /// </summary>
        public bool IsRefreshTokenEquals(string refreshToken) { return RefreshToken == (refreshToken ?? string.Empty); }

        #endregion //Public

        #region Private

        private void OnTokenChanged(object sender, EventArgs e)
        {
            IdToken = m_elnerexCloud.IdToken;
        }

        /// <summary>
        /// Only the held CloudService is released. When disposing is false, nothing is done.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_elnerexCloud?.Dispose();
                m_elnerexCloud = null;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Detaches the handler and clears the field and the session data before awaiting the
        /// service's Logout, so no token callback or other caller sees the old session while logout
        /// runs. The using block disposes the service afterwards, and any exception is swallowed.
        /// </summary>
        private async Task DoLogout()
        {
            try
            {
                if (m_elnerexCloud != null)
                {
                    using (var logging = m_elnerexCloud)
                    {
                        logging.IdTokenChanged -= OnTokenChanged;
                        m_elnerexCloud = null;

                        CurrentUser = null;
                        IdToken = string.Empty;
                        RefreshToken = string.Empty;

                        await logging.Logout();

                    }

                    return;
                }

                // Without a service, a leftover user is still cleared. RefreshToken is left
                // unchanged on this path.
                if (CurrentUser != null)
                {
                    CurrentUser = null;
                    IdToken = string.Empty;
                }

                // no action
            }
            catch
            {
            }
        }

        #endregion //Private

        #region Properties

        /// <summary>
        /// Returns the cloud address given to the constructor.
        /// </summary>
        public string Url => m_cloudUri.ToString();

        #endregion //Properties

        #region DataMembers

        private const string cSourceName = "MindManager Snap";

        private Uri m_cloudUri;
        private CloudService m_elnerexCloud;
        /// <summary>
        /// m_sendItemsCounter counts SendAsync calls in progress, and m_internalOperationsCounter
        /// counts recipient, team and license queries in progress.
        /// </summary>
        private long m_sendItemsCounter;
        private long m_internalOperationsCounter;

        #endregion //DataMembers
    }
}
