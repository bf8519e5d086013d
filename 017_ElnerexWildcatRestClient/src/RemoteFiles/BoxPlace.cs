/*
 * Connects the application to Box cloud storage through the Box.V2 SDK and maps Box files,
 * folders, users, locks and permissions onto the program's Remote* types. A BoxPlace is built from
 * encoded tokens and then brought to a working session lazily: the operations that start with
 * InitAsync reuse the stored session, check it by fetching the current user, or fall back to an
 * interactive login dialog whose callback, CompleteLoginAsync, exchanges the access code for
 * tokens. Most remote operations come as a pair, a public overload that passes retrying as false
 * and a worker that calls the SDK, routes failures through HandleException, and may call itself
 * once more after RenewSessionAsync. Shared state is the BoxClient, the plain tokens, CurrentUser
 * and the _isInitialized flag, which gates the SessionChanged event. The browse dialogs also
 * remember the last open and save folder and path between calls.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

using Box.V2;
using Box.V2.Config;
using Box.V2.Models;
using Box.V2.Auth;
using Box.V2.Exceptions;

using Elnerex.IO;

using Elnerex.IO.Log;
using Elnerex.IO.Utilities;

using Elnerex.Wildcat.RestClient.Properties;

namespace Elnerex.Wildcat.RestClient.RemoteFiles
{
    /// <summary>
    /// Class enable interaction with Box services using Box REST API.
    /// </summary> 
    public class BoxPlace : IBoxRemoteFilePlace
    {
        #region Constants

        /// <summary>
        /// URL scheme that GetRemoteItem hands to RemoteFileUtils.CreateUrl together with the Box
        /// item id, so every file and folder (except id "0") returned by this class carries this
        /// scheme.
        /// </summary>
        public const string SchemeName = "mj-box";
        /// <summary>
        /// Characters replaced in ValidatePathName in addition to the system's invalid file or path
        /// characters; each is turned into c_replacementSymbol.
        /// </summary>
        private static readonly char[] c_reservedSymbols = new[] { '/', '\\', '*', '?' };
        private const char c_replacementSymbol = '-';
        /// <summary>
        /// Shown in the save dialog and opened in the default browser by ManagePermissions.
        /// </summary>
        private const string c_serviceDisplayUrl = "https://www.box.com";
        /// <summary>
        /// Compared case-insensitively with collaboration status and role in GetFileInfoAsync when
        /// deciding whether the current user may upload to a file locked by its owner.
        /// </summary>
        private const string c_colloborationStatusAccepted = "accepted";
        private const string c_colloborationRoleViewer = "viewer";
        private const string c_colloborationRoleEditor = "editor";

        #endregion // Constants

        #region Public properties

        public string ClientId
        {
            get
            {
                return "YOUR_BOX_CLIENT_ID";
            }
        }

        /// <summary>
        /// The secret and both tokens are exposed only in encoded form, produced by
        /// EncodeSecureMmRegistryValue with RemoteConstants.Entropy; the constructor applies the
        /// matching decode, so values read from AccessToken and RefreshToken can be passed back
        /// into a new BoxPlace.
        /// </summary>
        public string ClientSecret
        {
            get
            {
                return MmRegistryUtilities.EncodeSecureMmRegistryValue(ClientSecretInternal, RemoteConstants.Entropy);
            }
        }

        public string TokenUri
        {
            get
            {
                // See: https://docs.box.com/docs/oauth-21
                return "https://api.box.com/oauth2/token/";
            }
        }

        public string RedirectUri
        {
            get
            {
                return "https://www.vendor.example/";
            }
        }

        public string AccessToken
        {
            get
            {
                return MmRegistryUtilities.EncodeSecureMmRegistryValue(AccessTokenInternal, RemoteConstants.Entropy);
            }
        }

        public string RefreshToken
        {
            get
            {
                return MmRegistryUtilities.EncodeSecureMmRegistryValue(RefreshTokenInternal, RemoteConstants.Entropy);
            }
        }

        #endregion // Public properties

        #region Protected properties

        /// <summary>
        /// Plain client secret, used directly to build BoxConfig; only the public ClientSecret
        /// property encodes it.
        /// </summary>
        protected string ClientSecretInternal
        {
            get
            {
                return "YOUR_BOX_CLIENT_SECRET";
            }
        }

        /// <summary>
        /// Plain access token, set by the constructor, CompleteLoginAsync and
        /// OnSessionAuthenticated, cleared by Logout, and sent to the SDK when refreshing.
        /// </summary>
        protected string AccessTokenInternal
        {
            get;
            set;
        }

        /// <summary>
        /// Plain refresh token; kept in step with AccessTokenInternal by the same methods, and
        /// compared with the SDK session in OnSessionAuthenticated to detect a change.
        /// </summary>
        protected string RefreshTokenInternal
        {
            get;
            set;
        }

        #endregion // Protected and private properties

        #region Public events

        /// <summary>
        /// Raised through FireSesionChanged, which only fires once the place is initialized;
        /// subscribers can then read the new encoded tokens.
        /// </summary>
        public event EventHandler SessionChanged;
        /// <summary>
        /// Raised when a browse dialog reports that the user signed out from within it.
        /// </summary>
        public event EventHandler UiLoggedOut;

        #endregion // Public events

        #region IRemoteFilePlace properties

        /// <summary>
        /// Filled by InitAsync or CompleteLoginAsync and cleared by Logout; GetRemoteItem and
        /// GetFileInfoAsync compare lock and owner ids against it, so it must be set before items
        /// are converted.
        /// </summary>
        public RemoteUser CurrentUser { get; protected set; }

        /// <summary>
        /// Locks are supported through LockFileAsync and UnlockFileAsync, while check-out, discard
        /// and versions are not, matching the stub methods under Not Applicable.
        /// </summary>
        public virtual bool IsLockSupported { get { return true; } }
        public virtual bool IsManualLockSupported { get { return IsLockSupported; } }
        public virtual bool IsCheckOutSupported { get { return false; } }
        public virtual bool IsCheckOutRequired { get { return false; } }
        public bool IsOverrideSupported { get { return true; } }
        public bool IsDiscardCheckOutSupported { get { return false; } }
        public bool IsVersionSupported { get { return false; } }

        /// <summary>
        /// Upper bound on concurrent operations reported to callers of this place.
        /// </summary>
        public int MaxConcurrencyCount { get { return 4; } }

        #endregion

        #region Private fields

        /// <summary>
        /// Box client
        /// </summary>
        protected BoxClient BoxClient { get; set; }

        /// <summary>
        /// Box client configuration
        /// </summary>
        protected BoxConfig BoxConfig { get; set; }

        /// <summary>
        /// True once a login or a session check has succeeded; InitAsync returns early while it is
        /// set, Logout clears it, and FireSesionChanged does nothing while it is false.
        /// </summary>
        protected bool _isInitialized;

        // remember the last selected folder and path for open/save
        protected RemoteItem m_lastOpenFolder;
        /// <summary>
        /// Folder last chosen in the save dialog; kept separately from the open dialog's folder so
        /// each dialog reopens where it was last confirmed.
        /// </summary>
        protected RemoteItem m_lastSaveFolder;
        /// <summary>
        /// Breadcrumb paths as (string, RemoteBase) pairs, handed to a dialog's CurrentPath before
        /// showing and read back only on OK; a sign-out in either dialog clears both.
        /// </summary>
        protected List<Tuple<string, RemoteBase>> m_openPath;
        protected List<Tuple<string, RemoteBase>> m_savePath;

        #endregion


        #region Constructors

        /// <summary>
        /// Creates a place to access box remote file; credentials are loaded from search paths.
        /// The place is not actually initialized until you call the InitAsync method.
        /// </summary>
        /// <param name="accessToken"></param>
        /// <param name="refreshToken"></param>
        /// <exception cref="RemoteFilePlaceException">Failed to complete task.</exception>
        /// <exception cref="OperationCanceledException">Cancellation is requested.</exception>
        public BoxPlace(string accessToken, string refreshToken)
        {
            // Tokens are decoded first because AccessTokenInternal decides below which kind of
            // client is built.
            RefreshTokenInternal = MmRegistryUtilities.DecodeSecureMmRegistryValue(refreshToken, RemoteConstants.Entropy);
            AccessTokenInternal = MmRegistryUtilities.DecodeSecureMmRegistryValue(accessToken, RemoteConstants.Entropy);

            try
            {
                // BoxConfig is kept for the lifetime of the place and reused whenever Logout or
                // InvalidateSession builds a new client.
                BoxConfig = new BoxConfig(ClientId, ClientSecretInternal, new Uri(RedirectUri));
                
                // With a stored access token the client starts with an OAuth session (3600 second
                // lifetime, bearer type) so requests can go out without a login; without one the
                // client has no session and InitAsync will route to Login.
                if (!string.IsNullOrEmpty(AccessTokenInternal))
                {
                    // non-cancelable request
                    BoxClient = new BoxClient(BoxConfig,
                            new OAuthSession(AccessTokenInternal, RefreshTokenInternal, 3600, "bearer"));

                    // Subscribing lets token refreshes done inside the SDK be copied back into the
                    // plain token properties.
                    BoxClient.Auth.SessionAuthenticated += OnSessionAuthenticated;

                }
                else
                {
                    BoxClient = new BoxClient(BoxConfig);

                    BoxClient.Auth.SessionAuthenticated += OnSessionAuthenticated;
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged here, so BoxConfig or BoxClient may remain unset after
                // construction fails.
                ClientLogManager.LogExceptionAsError(ex, "REST", "BoxManager.BoxManager");
            }
        }

        #endregion


        #region IRemoteFilePlace Members

        /// <summary>
        /// Carries out login operation.
        /// </summary>
        /// <exception cref="RemoteFilePlaceException">Failed to complete task.</exception>
        /// <exception cref="OperationCanceledException">Cancellation is requested.</exception>
        public virtual bool Login(IRemoteRequestHost host)
        {
            try
            {
                // The handler variable is declared before the lambda is assigned so the lambda can
                // unsubscribe itself on the first LogInComplete.
                EventHandler loginHandler = null;
                loginHandler = (sender, args) =>
                {
                    BoxLoginForm loginForm = sender as BoxLoginForm;
                    // unregister event handler
                    loginForm.LogInComplete -= loginHandler;

                    // A non-empty access code starts CompleteLoginAsync without awaiting it; that
                    // method closes the form in its finally block, which ends ShowDialog. A null
                    // or empty code closes the form at once and leaves _isInitialized unchanged.
                    if (loginForm.AccessCode != null && loginForm.AccessCode.Length > 0)
                    {
                        CompleteLoginAsync(loginForm, host);
                    }
                    else
                    {
                        loginForm.Close();
                    }
                };

                // The dialog is modal, so Login does not return until the form is closed by the
                // handler, by CompleteLoginAsync or by the user.
                using (BoxLoginForm loginFormDlg = new BoxLoginForm(this.BoxConfig))
                {
                    loginFormDlg.LogInComplete += loginHandler;
                    loginFormDlg.ShowDialog(host?.HostWindow);
                }
            }
            catch (Exception ex)
            {
                // A failure is logged and reported in a message box built from BoxErrorInfo; the
                // method then returns whatever _isInitialized currently holds.
                ClientLogManager.LogExceptionAsError(ex, "REST", "Box.Login");

                string znLoginFailed = Resources.LogInFailed;
                string znErrorMessage = String.Format(Resources.ErrorFormat, GetErrorInfo(ex.Message).Description);
                MessageBox.Show(  znLoginFailed + "\n" + "\n" + znErrorMessage,
                                  Resources.MessageBoxTitle);
            }

            // this function now op will be handled in async method.
            // however we need the return value, so we return _isInitialized.
            return _isInitialized;
        }

        /// <summary>
        /// Carries out login operation.
        /// </summary>
        /// <param name="domain">Domain</param>
        /// <param name="username">User name</param>
        /// <param name="password">Password</param>
        /// <returns></returns>
        /// <exception cref="RemoteFilePlaceException">Failed to complete task.</exception>
        /// <exception cref="OperationCanceledException">Cancellation is requested.</exception>
        public bool Login(string domain, string username, string password, IRemoteRequestHost host)
        {
            // Domain and password logins are not available for Box; this overload always reports
            // failure.
            return false;
        }

        /// <summary>
        /// Perform initialization work asynchronously.
        /// </summary>
        /// <returns></returns>
        /// <exception cref="OperationCanceledException">Cancellation is requested.</exception>
        public virtual async Task<bool> InitAsync(IRemoteRequestHost host)
        {
            /// Now this function call Login() which may pop up UI, it must be called in UI thread.

            if (_isInitialized) // this happens when calling logout not by user
            {
                // Every operation that starts with InitAsync ends up here once logged in, so the
                // check costs no request after the first success.
                return true;
            }

            bool success = false;
            // No session or an empty access token means nothing can be checked, so the interactive
            // login runs straight away.
            if (BoxClient.Auth.Session == null || BoxClient.Auth.Session.AccessToken.Length == 0)
            {
                success = Login(host);
            }
            else
            {
                bool needsLogin = false;
                try
                {
                    // A stored session is checked by fetching the current user; an authorization
                    // failure falls back to Login, while any other error propagates to the caller.
                    CurrentUser = await GetCurrentUserInfoAsync(host);
                    success = true;
                }
                catch (Exception ex)
                {
                    if (IsSessionInvalidatedException(ex))
                    {
                        ///NOTE: Login process is trigger outside this initialization logic.
                        needsLogin = true;
                    }
                    else
                    {
                        throw ex;
                    }
                }

                if (needsLogin)
                {
                    success = Login(host);
                }
            }

            // Login may succeed without filling CurrentUser, so the user is fetched here whenever
            // it is still missing.
            if (success && CurrentUser == null)
            {
                CurrentUser = await GetCurrentUserInfoAsync(host);
            }

            // The outcome is stored before FireSesionChanged, which raises SessionChanged only
            // when this value is true.
            _isInitialized = success;
            FireSesionChanged();

            return _isInitialized;
        }

        /// <summary>
        /// Logs out.
        /// </summary>
        /// <exception cref="RemoteFilePlaceException">Failed to complete task.</exception>
        /// <exception cref="OperationCanceledException">Cancellation is requested.</exception>
        public virtual void Logout(IRemoteRequestHost host)
        {
            try
            {
                if (_isInitialized)
                {
                    // LogoutAsync is started but not awaited, and only when a session was
                    // established.
                    BoxClient.Auth.LogoutAsync(); // we will not wait for the this op to complete.
                }
                _isInitialized = false;
                // Clearing the tokens and the user makes the next InitAsync find no session and go
                // through Login.
                RefreshTokenInternal = AccessTokenInternal = string.Empty;
                CurrentUser = null;

                // Reset
                BoxClient = new BoxClient(BoxConfig);
                // The fresh client has no session, and the SessionAuthenticated handler was
                // attached to the old client's Auth, so it is attached again here.
                BoxClient.Auth.SessionAuthenticated += OnSessionAuthenticated;
            }
            catch (Exception ex)
            {
                ClientLogManager.LogExceptionAsError(ex, "REST", "Box.Logout");

                string znLogOutFailed = Resources.LogOutFailed;
                string znErrorMessage = String.Format(Resources.ErrorFormat, GetErrorInfo(ex.Message).Description);
                MessageBox.Show(znLogOutFailed + "\n" + "\n" + znErrorMessage,
                                Resources.MessageBoxTitle);
            }
        }

        /// <summary>
        /// Refreshes authenticated session if it is invalidated.
        /// </summary>
        /// <returns></returns>
        public async Task<bool> RefreshAccessTokenAsync()
        {
            bool success = false;
            try
            {
                /// BoxClient will return task continues in current thread context, we are force it to run in UI thread.
                RestSyncronizationContext.SetSynchronizationContext();
                
                // non-cancelable request
                await BoxClient.Auth.RefreshAccessTokenAsync(AccessTokenInternal);
                // Set only after the SDK refresh completes; the new tokens arrive through
                // OnSessionAuthenticated, not here.
                success = true;
            }
            catch (OperationCanceledException)
            {
                // Cancellation is passed to the caller unchanged rather than reported as a refresh
                // failure.
                throw;
            }
            catch (Exception ex)
            {
                // retrying starts true, so HandleException flips it to false for an authorization
                // error and then logs and throws; any other error leaves it true, is swallowed,
                // and the method returns false.
                bool retrying = true;
                HandleException(ex, "BoxManager.RefreshAccessTokenAsync", ref retrying);
            }

            return success;
        }
        
        /// <summary>
        /// Invalidates current user session. Used in unit test.
        /// </summary>
        public virtual void InvalidateSession()
        {
            // set wrong AccessToken to invalidate it
            var oAuthSession = new OAuthSession("blah", RefreshTokenInternal, 3600, "bearer");
            // The replacement client carries an access token the service will reject but keeps the
            // real refresh token, so the next request fails authorization.
            BoxClient = new BoxClient(BoxConfig, oAuthSession);
        }

        /// <summary>
        /// Opens file browsing dialog.
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        /// <exception cref="RemoteFilePlaceException">Failed to complete task.</exception>
        /// <exception cref="OperationCanceledException">Cancellation is requested.</exception>
        public virtual RemoteFile OpenFile(IRemoteRequestHost host, EmjOpenFileMode mode = EmjOpenFileMode.Open, List<string> fileExtensions = null)
        {
            // An empty RemoteFile is what the caller gets when the dialog is cancelled or fails.
            RemoteFile file = new RemoteFile(string.Empty);
            try
            {
                // The open dialog gets the service name, the mode converted to a dialog type and
                // the extension filter; SaveFile passes the file name and the service URL where
                // this passes empty strings.
                var form = new BrowseRemoteFileForm(
                                 this,
                                 Resources.BoxServiceName,
                                 BrowseRemoteFileForm.ConvertToBrowseFormType(mode),
                                 fileExtensions,
                                 string.Empty,
                                 string.Empty,
                                 "0");
                // The window icon is created from the BoxSmall bitmap resource.
                form.Icon = Icon.FromHandle(new Bitmap(Resources.BoxSmall).GetHicon());
                // Restoring the last folder and path makes the dialog reopen where the user last
                // confirmed a file.
                form.CurrentFolderInfo = m_lastOpenFolder;
                form.CurrentPath = m_openPath;
                using (var openRemoteFileDialog = form)
                {
                    if (openRemoteFileDialog.ShowDialog(host?.HostWindow) == DialogResult.OK)
                    {
                        // Folder and path are remembered only when the user confirms with OK.
                        m_lastOpenFolder = openRemoteFileDialog.CurrentFolderInfo;
                        m_openPath = openRemoteFileDialog.CurrentPath;
                        file = openRemoteFileDialog.SelectedFileInfo;
                    }
                    else if (openRemoteFileDialog.IsSignedOut)
                    {
                        // Signing out inside the dialog forgets both open and save locations, so
                        // the next dialogs start without a remembered folder, and then tells
                        // subscribers through UiLoggedOut.
                        m_lastOpenFolder = null;
                        m_lastSaveFolder = null;
                        m_openPath = null;
                        m_savePath = null;
                        OnUiLoggedOut();
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and shown to the user; the empty RemoteFile created above is
                // returned.
                ClientLogManager.LogExceptionAsError(ex, "REST", "Box.BrowseFile");

                string znBrowseFailed = Resources.BrowseFailed;
                string znErrorMessage = String.Format(Resources.ErrorFormat, GetErrorInfo(ex.Message).Description);
                MessageBox.Show(znBrowseFailed + "\n" + "\n" + znErrorMessage,
                                Resources.MessageBoxTitle);
            }

            return file;
        }

        /// <summary>
        /// Opens folder browsing dialog.
        /// </summary>
        /// <param name="filename"></param>
        /// <returns>RemoteItem</returns>
        /// <exception cref="RemoteFilePlaceException">Failed to complete task.</exception>
        /// <exception cref="OperationCanceledException">Cancellation is requested.</exception>
        public virtual RemoteItem SaveFile(ref string filename,
                                           out bool selectedExistingFile,
                                           IRemoteRequestHost host = null,
                                           List<string> fileExtensions = null)
        {
            // On cancel or failure the caller receives an empty RemoteItem and
            // selectedExistingFile stays false.
            RemoteItem file = new RemoteItem(string.Empty);
            selectedExistingFile = false;
            try
            {
                var form = new BrowseRemoteFileForm(
                                 this,
                                 Resources.BoxServiceName,
                                 BrowseRemoteFileForm.EmjBrowseFormType.Save,
                                 fileExtensions,
                                 filename,
                                 c_serviceDisplayUrl,
                                 "0");
                form.Icon = Icon.FromHandle(new Bitmap(Resources.BoxSmall).GetHicon());
                // The save dialog keeps its own remembered folder and path, separate from the open
                // dialog's.
                form.CurrentFolderInfo = m_lastSaveFolder;
                form.CurrentPath = m_savePath;
                using (var saveRemoteFileDialog = form)
                {
                    DialogResult dialogResult = saveRemoteFileDialog.ShowDialog(host?.HostWindow);
                    if (dialogResult == DialogResult.OK)
                    {
                        m_lastSaveFolder = saveRemoteFileDialog.CurrentFolderInfo;
                        m_savePath = saveRemoteFileDialog.CurrentPath;

                        // When the user picked an existing file to replace, that file is returned;
                        // otherwise the current folder is returned and the new name comes back
                        // through filename.
                        selectedExistingFile = saveRemoteFileDialog.IsReplacingFile;
                        file = selectedExistingFile
                                ? saveRemoteFileDialog.SelectedFileInfo
                                : saveRemoteFileDialog.CurrentFolderInfo;

                        filename = saveRemoteFileDialog.Filename;
                    }
                    else if (saveRemoteFileDialog.IsSignedOut)
                    {
                        // Same sign-out handling as in OpenFile: all remembered locations are
                        // cleared before UiLoggedOut is raised.
                        m_lastOpenFolder = null;
                        m_lastSaveFolder = null;
                        m_openPath = null;
                        m_savePath = null;
                        OnUiLoggedOut();
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and shown in a message box; the method then returns the empty
                // item.
                ClientLogManager.LogExceptionAsError(ex, "REST", "Box.BrowseSaveFile");

                string znBrowseSaveFailed = Resources.BrowseSaveFailed;
                string znErrorMessage = String.Format(Resources.ErrorFormat, GetErrorInfo(ex.Message).Description);
                MessageBox.Show(znBrowseSaveFailed + "\n" + "\n" + znErrorMessage,
                                Resources.MessageBoxTitle);
            }
            return file;
        }

        /// <summary>
        /// Opens none modal dialog to edit shared permissions.
        /// </summary>
        /// <param name="fileId">The identifier of the file.</param>
        /// <exception cref="RemoteFilePlaceException">Failed to complete task.</exception>
        /// <exception cref="OperationCanceledException">Cancellation is requested.</exception>
        public virtual void ShareFile(string fileId,
                                      IRemoteRequestHost host)
        {
        }


        /// <summary>
        /// Manages permissions.
        /// </summary>
        /// <param name="fileId"></param>
        /// <param name="host"></param>
        public virtual void ManagePermissions(string fileId,
                                      IRemoteRequestHost host)
        {
            // Permissions are not edited in-process; the service site is opened with the system's
            // default handler instead.
            System.Diagnostics.Process.Start(c_serviceDisplayUrl);
            return;
        }

        #endregion // IRemoteFilePlace members

        #region IBoxRemoteFilePlace members

        /// <summary>
        /// Create remote file from local file.
        /// </summary>
        /// <param name="path">Path of the file to be uploaded.</param>
        /// <param name="folderIdOrUrl">Local file id/Url</param>
        /// <param name="filename"></param>
        /// <returns>RemoteFile</returns>
        /// <exception cref="RemoteFilePlaceException">Failed to complete task.</exception>
        /// <exception cref="OperationCanceledException">Cancellation is requested.</exception>
        public virtual Task<RemoteFile> CreateFileAsync(string path, string folderIdOrUrl, string filename, IRemoteRequestHost host)
        {
            // The public overload starts every call with retrying false; the worker below uses
            // that flag to allow at most one session renewal.
            return CreateFileAsync(path, folderIdOrUrl, filename, false, host);
        }

        public virtual async Task<RemoteFile> CreateFileAsync(string path, string folderIdOrUrl, string filename, bool retrying, IRemoteRequestHost host)
        {
            // Without a working session no upload is tried and null is returned.
            if (!await InitAsync(host))
            {
                return null;
            }

            CancellationToken token;
            try
            {
                // The upload call takes no token, so cancellation is checked before opening the
                // file, before uploading and after the result arrives.
                token = host.GetCancellationToken();
                token.ThrowIfCancellationRequested();

                // The local file is opened for asynchronous reading with read sharing; a missing
                // or locked file fails here and goes through HandleException.
                using (FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read, RemoteConstants.FileBufferSize, true))
                {
                    // RemoteBriefItem accepts either an id or a URL and supplies the raw id the
                    // SDK needs.
                    RemoteBriefItem parent = new RemoteBriefItem(folderIdOrUrl);
                    BoxFileRequest request = new BoxFileRequest
                    {
                        Name = filename,
                        Parent = new BoxRequestEntity() { Id = parent.RawItemId }
                    };

                    token = host.GetCancellationToken();
                    token.ThrowIfCancellationRequested();

                    // non-cancelable request
                    BoxFile file = await BoxClient.FilesManager.UploadAsync(request, fileStream, fields: GetFields(true));

                    // GetFields(true) asked for lock and permission data so GetRemoteItem can fill
                    // the lock state of the new file.
                    token = host.GetCancellationToken();
                    token.ThrowIfCancellationRequested();

                    return GetRemoteItem(file, file.Permissions) as RemoteFile;
                }
            }
            catch (OperationCanceledException ex)
            {
                // ThrowHttpClientTimeoutIfRequired gets the host's current token and the
                // flattening function and may throw a different exception; if it does not, the
                // cancellation is rethrown unchanged.
                ex.ThrowHttpClientTimeoutIfRequired(host.GetCancellationToken(), BoxErrorInfo.FlattenException);
                throw;
            }
            catch (Exception ex)
            {
                // HandleException either throws a flattened exception or returns with retrying set
                // to true, which only happens for an authorization failure on the first attempt.
                HandleException(ex, "BoxManager.CreateFileAsync", ref retrying);
            }

            // Trace: first attempt fails with Unauthorized, retrying flips to true and
            // RenewSessionAsync is asked; the base version returns false, so the method falls
            // through. If an override renews, the call repeats with retrying true, and a second
            // authorization failure flips it back to false and throws.
            if (retrying && await RenewSessionAsync(host))
            {
                return await CreateFileAsync(path, folderIdOrUrl, filename, retrying, host);
            }

            // When renewal is not possible this method returns null, where the other workers throw
            // an exception.
            return null;
        }

        /// <summary>
        /// Upload local file to remote location with file id/Url.
        /// </summary>
        /// <param name="path"></param>
        /// <param name="fileIdOrUrl"></param>
        /// <exception cref="RemoteFilePlaceException">Failed to complete task.</exception>
        /// <exception cref="OperationCanceledException">Cancellation is requested.</exception>
        public virtual Task<RemoteFile> UploadFileAsync(string path, string fileIdOrUrl, IRemoteRequestHost host)
        {
            return UploadFileAsync(path, fileIdOrUrl, false, host);
        }

        /// <summary>
        /// Same structure as CreateFileAsync, but replaces the content of an existing file instead
        /// of creating one.
        /// </summary>
        public virtual async Task<RemoteFile> UploadFileAsync(string path, string fileIdOrUrl, bool retrying, IRemoteRequestHost host)
        {
            if (!await InitAsync(host))
            {
                return null;
            }

            CancellationToken token;
            try
            {
                token = host.GetCancellationToken();
                token.ThrowIfCancellationRequested();

                using (FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read, RemoteConstants.FileBufferSize, true))
                {
                    token = host.GetCancellationToken();
                    token.ThrowIfCancellationRequested();

                    // The target is the file's own id, resolved from an id or URL; a new version
                    // is uploaded under it with lock fields requested.
                    RemoteBriefItem file = new RemoteBriefItem(fileIdOrUrl);

                    // non-cancelable request
                    BoxFile remoteFile = await BoxClient.FilesManager.UploadNewVersionAsync(null, file.RawItemId, fileStream, fields: GetFields(true));

                    token = host.GetCancellationToken();
                    token.ThrowIfCancellationRequested();

                    return GetRemoteItem(remoteFile, remoteFile.Permissions) as RemoteFile;
                }
            }
            catch (OperationCanceledException ex)
            {
                ex.ThrowHttpClientTimeoutIfRequired(host.GetCancellationToken(), BoxErrorInfo.FlattenException);
                throw;
            }
            catch (Exception ex)
            {
                HandleException(ex, "BoxManager.UploadFileAsync", ref retrying);
            }

            if (retrying && await RenewSessionAsync(host))
            {
                return await UploadFileAsync(path, fileIdOrUrl, retrying, host);
            }

            // Reached only when an authorization failure could not be followed by a renewed
            // session.
            throw new Exception("Unable to renew session");
        }

        /// <summary>
        /// Dwonload remote file to local.
        /// </summary>
        /// <param name="path"></param>
        /// <param name="fileIdOrUrl"></param>
        /// <exception cref="RemoteFilePlaceException">Failed to complete task.</exception>
        /// <exception cref="OperationCanceledException">Cancellation is requested.</exception>
        public virtual Task<bool> DownloadFileAsync(string path, string fileIdOrUrl, IRemoteRequestHost host)
        {
            // Starts the download with retrying false, so at most one session renewal and retry
            // follows.
            return DownloadFileAsync(path, fileIdOrUrl, false, host);
        }

        public virtual async Task<bool> DownloadFileAsync(string path, string fileIdOrUrl, bool retrying, IRemoteRequestHost host)
        {
            if (!await InitAsync(host))
            {
                return false;
            }

            bool success = false;
            try
            {
                CancellationToken token = host.GetCancellationToken();
                token.ThrowIfCancellationRequested();

                RemoteBriefItem file = new RemoteBriefItem(fileIdOrUrl);

                // FileMode.Create creates the local file or truncates an existing one before any
                // data is received.
                using (FileStream fileStream = new FileStream(
                                                    path, FileMode.Create, FileAccess.Write,
                                                    FileShare.Read, RemoteConstants.FileBufferSize, true))
                {
                    // It seems box API will set content disposition only in the http response header.

                    using (Stream stream = await BoxClient.FilesManager.DownloadAsync(file.RawItemId))
                    {
                        // The copy runs in chunks of RemoteConstants.DownloadChunkSize with a
                        // per-chunk timeout, and it is the only step that receives the
                        // cancellation token.
                        await stream.CopyToAsync(fileStream,
                                                                    RemoteConstants.DownloadChunkSize,
                                                                    RemoteConstants.DownloadChunkTimeout,
                                                                    RemoteConstants.DownloadChunkTimeoutMethod,
                                                                    host.GetCancellationToken());
                    }
                }

                success = true;
                return success;
            }
            catch (OperationCanceledException ex)
            {
                ex.ThrowHttpClientTimeoutIfRequired(host.GetCancellationToken(), BoxErrorInfo.FlattenException);
                throw;
            }
            catch (Exception ex)
            {
                HandleException(ex, "BoxManager.DownloadFileAsync", ref retrying);
            }

            if (retrying && await RenewSessionAsync(host))
            {
                return await DownloadFileAsync(path, fileIdOrUrl, retrying, host);
            }

            throw new Exception("Unable to renew session");
        }

        /// <summary>
        /// Lock remote file.
        /// </summary>
        /// <param name="fileIdOrUrl"></param>
        /// <exception cref="RemoteFilePlaceException">Failed to complete task.</exception>
        /// <exception cref="OperationCanceledException">Cancellation is requested.</exception>
        public virtual Task<bool> LockFileAsync(string fileIdOrUrl, IRemoteRequestHost host)
        {
            // Starts the lock request with retrying false.
            return LockFileAsync(fileIdOrUrl, false, host);
        }

        public virtual async Task<bool> LockFileAsync(string fileIdOrUrl, bool retrying, IRemoteRequestHost host)
        {
            if (!await InitAsync(host))
            {
                return false;
            }

            bool success = false;
            try
            {
                // The lock leaves downloading allowed, so other users can still read the file
                // while it is locked.
                BoxFileLockRequest request = new BoxFileLockRequest();
                request.Lock = new BoxFileLock();
                request.Lock.IsDownloadPrevented = false;

                RemoteBriefItem file = new RemoteBriefItem(fileIdOrUrl);

                // non-cancelable request
                BoxCollection<BoxFileLock> result = await BoxClient.FilesManager.UpdateLockAsync(request, file.RawItemId);

                // Any non-null collection from the SDK counts as success. This method has no
                // separate cancellation catch, so an OperationCanceledException also goes through
                // HandleException.
                success = (result != null);
                return success;
            }
            catch (Exception ex)
            {
                HandleException(ex, "BoxManager.LockFileAsync", ref retrying);
            }

            if (retrying && await RenewSessionAsync(host))
            {
                return await LockFileAsync(fileIdOrUrl, retrying, host);
            }

            throw new Exception("Unable to renew session");
        }

        /// <summary>
        /// Unlock remote file.
        /// </summary>
        /// <param name="fileIdOrUrl"></param>
        /// <exception cref="RemoteFilePlaceException">Failed to complete task.</exception>
        /// <exception cref="OperationCanceledException">Cancellation is requested.</exception>
        public virtual Task<bool> UnlockFileAsync(string fileIdOrUrl, IRemoteRequestHost host)
        {
            // Starts the unlock request with retrying false.
            return UnlockFileAsync(fileIdOrUrl, false, host);
        }

        public virtual async Task<bool> UnlockFileAsync(string fileIdOrUrl, bool retrying, IRemoteRequestHost host)
        {
            if (!await InitAsync(host))
            {
                return false;
            }

            bool success = false;
            try
            {
                RemoteBriefItem file = new RemoteBriefItem(fileIdOrUrl);

                // non-cancelable request
                success = await BoxClient.FilesManager.UnLock(file.RawItemId);
                return success;
            }
            catch (Exception ex)
            {
                HandleException(ex, "BoxManager.UnlockFileAsync", ref retrying);
            }

            if (retrying && await RenewSessionAsync(host))
            {
                return await UnlockFileAsync(fileIdOrUrl, retrying, host);
            }

            throw new Exception("Unable to renew session");
        }

        /// <summary>
        /// Validates path name by replacing reserved characters with default values.
        /// </summary>
        /// <param name="pathName">The path name.</param>
        /// <param name="isFileName">If true, check file name; otherwise check folder name.</param>
        /// <returns>True, if the path name was normalized; False, otherwise.</returns>
        public bool ValidatePathName(ref string pathName, bool isFileName = true)
        {
            string original = pathName;
            // File names use the stricter file-name set; folder names use the path set, and the
            // union with c_reservedSymbols adds slashes, '*' and '?' in both cases.
            char[] invalidCharacters = isFileName
                                       ? Path.GetInvalidFileNameChars()
                                       : Path.GetInvalidPathChars();
            // Example: "a/b?.txt" becomes "a-b-.txt"; Union removes duplicates, so each character
            // is replaced once.
            foreach (char reservedSymbol in invalidCharacters.Union(c_reservedSymbols))
            {
                pathName = pathName.Replace(reservedSymbol, c_replacementSymbol);
            }
            // Returns true only when at least one character was replaced; an unchanged name
            // returns false.
            return !original.Equals(pathName);
        }

        #region Not Applicable

        /// <summary>
        /// Checks in remote file.
        /// </summary>
        /// <param name="fileIdOrUrl"></param>
        /// <param name="comment"></param>
        /// <exception cref="RemoteFilePlaceException">Failed to complete task.</exception>
        /// <exception cref="OperationCanceledException">Cancellation is requested.</exception>
        public virtual async Task<RemoteFile> CheckInFileAsync(string fileIdOrUrl, string comment, IRemoteRequestHost host)
        {
            // Check-in and check-out are not offered for Box, matching IsCheckOutSupported and
            // IsDiscardCheckOutSupported being false.
            return null;
        }

        /// <summary>
        /// Checks out remote file.
        /// </summary>
        /// <param name="fileIdOrUrl"></param>
        /// <exception cref="RemoteFilePlaceException">Failed to complete task.</exception>
        /// <exception cref="OperationCanceledException">Cancellation is requested.</exception>
        public virtual async Task<bool> CheckOutFileAsync(string fileIdOrUrl, IRemoteRequestHost host)
        {
            return false;
        }

        /// <summary>
        /// Discards Check out.
        /// </summary>
        /// <param name="fileIdOrUrl"></param>
        /// <exception cref="RemoteFilePlaceException">Failed to complete task.</exception>
        /// <exception cref="OperationCanceledException">Cancellation is requested.</exception>
        public virtual async Task<bool> DiscardCheckOutAsync(string fileIdOrUrl, IRemoteRequestHost host)
        {
            return false;
        }

        #endregion

        #region Callbacks

        /// <summary>
        /// Completes login operation.
        /// </summary>
        /// <exception cref="RemoteFilePlaceException">Failed to complete task.</exception>
        /// <exception cref="OperationCanceledException">Cancellation is requested.</exception>
        private async Task<bool> CompleteLoginAsync(BoxLoginForm loginForm, IRemoteRequestHost host)
        {
            // Exchanges the access code from the login form for a session and completes the
            // initialization that InitAsync could not finish.
            bool success = false;
            try
            {
                /// BoxClient will return task continues in current thread context, we are force it to run in UI thread.
                RestSyncronizationContext.SetSynchronizationContext();

                // non-cancelable request
                await BoxClient.Auth.AuthenticateAsync(loginForm.AccessCode);

                // Only a session actually created by the exchange counts; its tokens are copied
                // into the plain properties before the user is fetched.
                if (BoxClient.Auth.Session != null)
                {
                    RefreshTokenInternal = BoxClient.Auth.Session.RefreshToken;
                    AccessTokenInternal = BoxClient.Auth.Session.AccessToken;
                    success = true;

                    if (CurrentUser == null)
                    {
                        CurrentUser = await GetCurrentUserInfoAsync(host);
                    }

                    // _isInitialized is set before FireSesionChanged, because that method ignores
                    // calls while the place is not initialized.
                    _isInitialized = true;

                    FireSesionChanged();
                }
            }
            catch (OperationCanceledException ex)
            {
                ex.ThrowHttpClientTimeoutIfRequired(host.GetCancellationToken(), BoxErrorInfo.FlattenException);
                throw;
            }
            catch (Exception ex)
            {
                // Non-cancellation errors are shown to the user and swallowed, and the method
                // returns false.
                MessageBox.Show(String.Format(Resources.BrowseError,
                                                Resources.BoxServiceName, ex.Message),
                                                Resources.MessageBoxTitle);
            }
            finally
            {
                // The form is always closed so the modal ShowDialog in Login can return, whether
                // the exchange succeeded or not.
                loginForm.Close();
            }
            return success;
        }

        /// <summary>
        /// Get current user info.
        /// </summary>
        /// <exception cref="RemoteFilePlaceException">Failed to complete task.</exception>
        /// <exception cref="OperationCanceledException">Cancellation is requested.</exception>
        public virtual async Task<RemoteUser> GetCurrentUserInfoAsync(IRemoteRequestHost host)
        {
            // Only these four fields are requested, and only Id, Login and Name are copied into
            // the RemoteUser.
            List<string> fields = new List<string> { "enterprise", "login", "name", "role" };

            // No InitAsync or retry here: errors go straight to the caller, which InitAsync relies
            // on to detect an invalid stored session.
            BoxUser user = await BoxClient.UsersManager.GetCurrentUserInformationAsync(fields);
            return new RemoteUser(user.Id)
                       {
                           Login = user.Login,
                           Name = user.Name
                       };
        }

        /// <summary>
        /// Get file info from its file id/url.
        /// </summary>
        /// <param name="fileIdOrUrl"></param>
        /// <returns></returns>
        /// <exception cref="RemoteFilePlaceException">Failed to complete task.</exception>
        /// <exception cref="OperationCanceledException">Cancellation is requested.</exception>
        public virtual Task<RemoteFile> GetFileInfoAsync(string fileIdOrUrl, RemoteItem.EmjFields requiredFields, IRemoteRequestHost host)
        {
            return GetFileInfoAsync(fileIdOrUrl, false, requiredFields, host);
        }

        public virtual async Task<RemoteFile> GetFileInfoAsync(string fileIdOrUrl, bool retrying, RemoteItem.EmjFields requiredFields, IRemoteRequestHost host)
        {
            if (!await InitAsync(host))
            {
                return null;
            }

            RemoteFile result;
            try
            {
                CancellationToken token = host.GetCancellationToken();
                token.ThrowIfCancellationRequested();

                RemoteBriefItem item = new RemoteBriefItem(fileIdOrUrl);

                // non-cancelable request
                BoxFile boxFile = await BoxClient.FilesManager.GetInformationAsync(item.RawItemId, fields: GetFields(true));

                token = host.GetCancellationToken();
                token.ThrowIfCancellationRequested();

                // The file's own permissions are the default; they may be replaced or adjusted
                // below when Permissions is among requiredFields.
                BoxItemPermissionEx permission = boxFile.Permissions;

                // need permission
                if ((requiredFields & RemoteItem.EmjFields.Permissions) == RemoteItem.EmjFields.Permissions)
                {
                    // Retrieve file permissions from the parent folder
                    if (boxFile.Parent != null)
                    {
                        // non-cancelable request
                        var parent = await BoxClient.FoldersManager.GetInformationAsync(boxFile.Parent.Id, fields: new List<string> { "permissions" });
                        // For a file that has a parent folder, the parent's permissions take the
                        // place of the file's own.
                        permission = parent.Permissions;
                    }
                    // Shared Item: boxFile may be owned by another user or the boxFile.Permissions.CanUpload = false with the following conditions
                    //              1. boxFile.Lock is not null
                    //              2. boxFile.Lock.CreatedBy.Id == boxFile.OwnedBy.Id != CurrentUser.Id
                    else if (boxFile.OwnedBy.Id != CurrentUser.Id && boxFile.Lock != null)
                    {
                        // Without a parent, a file owned by someone else and locked by someone
                        // other than the current user is checked against its collaborations to
                        // decide CanUpload.
                        if (boxFile.Lock.CreatedBy?.Id != CurrentUser.Id)
                        {
                            string[] requiredCollaborationFields = new[]
                            { "created_by", "created_at", "modified_at", "accessible_by", "role", "status" };

                            // non-cancelable request
                            BoxCollection<BoxCollaboration> boxCollaborations
                                = await BoxClient.FilesManager.GetCollaborationsCollectionAsync(item.RawItemId, null, null, requiredCollaborationFields, true);

                            // Check and make sure collaborator is not only accepted but also has the editor role.
                            var collaboration = boxCollaborations.Entries.Where(c => c.Status?.Equals(c_colloborationStatusAccepted, StringComparison.OrdinalIgnoreCase) ?? false)
                                                                 .FirstOrDefault(c => c.AccessibleBy?.Id == CurrentUser.Id);
                            // Example: an entry with status "Accepted", AccessibleBy equal to the
                            // current user and role "Editor" gives CanUpload true; a "pending"
                            // entry or a "viewer" role gives false.
                            permission.CanUpload = (collaboration != null) && collaboration.Role.Equals(c_colloborationRoleEditor, StringComparison.OrdinalIgnoreCase);
                        }
                    }
                }

                token = host.GetCancellationToken();
                token.ThrowIfCancellationRequested();

                // The possibly replaced permissions are passed in place of the file's own, so the
                // returned item reflects the checks above.
                result = GetRemoteItem(boxFile, permission) as RemoteFile;
                return result;
            }
            catch (OperationCanceledException ex)
            {
                ex.ThrowHttpClientTimeoutIfRequired(host.GetCancellationToken(), BoxErrorInfo.FlattenException);
                throw;
            }
            catch (Exception ex)
            {
                HandleException(ex, "BoxManager.GetFileInfoAsync", ref retrying);
            }

            if (retrying && await RenewSessionAsync(host))
            {
                return await GetFileInfoAsync(fileIdOrUrl, retrying, requiredFields, host);
            }

            throw new Exception("Unable to renew session");
        }

        /// <summary>
        /// Get Box folder info from its Url Or folder id.
        /// </summary>
        /// <param name="folderIdOrUrl"></param>
        /// <returns></returns>
        /// <exception cref="RemoteFilePlaceException">Failed to complete task.</exception>
        /// <exception cref="OperationCanceledException">Cancellation is requested.</exception>
        public virtual Task<RemoteFolder> GetFolderInfoAsync(string folderIdOrUrl, RemoteItem.EmjFields requiredFields, IRemoteRequestHost host)
        {
            // Starts the folder lookup with retrying false.
            return GetFolderInfoAsync(folderIdOrUrl, false, requiredFields, host);
        }

        public virtual async Task<RemoteFolder> GetFolderInfoAsync(string folderIdOrUrl, bool retrying, RemoteItem.EmjFields requiredFields, IRemoteRequestHost host)
        {
            if (!await InitAsync(host))
            {
                return null;
            }

            RemoteFolder result;
            try
            {
                CancellationToken token = host.GetCancellationToken();
                token.ThrowIfCancellationRequested();

                RemoteBriefItem item = new RemoteBriefItem(folderIdOrUrl);

                // non-cancelable request
                BoxFolder boxFolder = await BoxClient.FoldersManager.GetInformationAsync(item.RawItemId, fields: GetFields(false));

                token = host.GetCancellationToken();
                token.ThrowIfCancellationRequested();

                // GetFields(false) leaves out the lock field, which only applies to files.
                result = GetRemoteItem(boxFolder, boxFolder.Permissions) as RemoteFolder;
                return result;
            }
            catch (OperationCanceledException ex)
            {
                ex.ThrowHttpClientTimeoutIfRequired(host.GetCancellationToken(), BoxErrorInfo.FlattenException);
                throw;
            }
            catch (Exception ex)
            {
                HandleException(ex, "BoxManager.GetFolderInfoAsync", ref retrying);
            }

            if (retrying && await RenewSessionAsync(host))
            {
                return await GetFolderInfoAsync(folderIdOrUrl, retrying, requiredFields, host);
            }

            throw new Exception("Unable to renew session");
        }

        /// <summary>
        /// Get folder items under given folder's Url.
        /// </summary>
        /// <param name="folderIdOrUrl"></param>
        /// <returns></returns>
        /// <exception cref="RemoteFilePlaceException">Failed to complete task.</exception>
        /// <exception cref="OperationCanceledException">Cancellation is requested.</exception>
        public virtual Task<List<RemoteItem>> GetFolderItemsAsync(string folderIdOrUrl, RemoteItem.EmjFields requiredFields, IRemoteRequestHost host)
        {
            // Starts listing with retrying false.
            return GetFolderItemsAsync(folderIdOrUrl, false, requiredFields, host);
        }

        public virtual async Task<List<RemoteItem>> GetFolderItemsAsync(string folderIdOrUrl, bool retrying, RemoteItem.EmjFields requiredFields, IRemoteRequestHost host)
        {
            if (!await InitAsync(host))
            {
                return null;
            }

            List<RemoteItem> result;
            try
            {
                result = new List<RemoteItem>();
                // Paging example: with TotalCount 250 and pages of 100, offsets 0, 100 and 200 are
                // requested; offset then reaches 300, hasMore becomes true and the loop stops. An
                // empty folder costs one request.
                int limit = 100;
                int offset = 0;
                bool hasMore = false;

                while (!hasMore)
                {
                    RemoteBriefItem folder = new RemoteBriefItem(folderIdOrUrl);

                    // non-cancelable request
                    BoxCollection<BoxItem> items = await BoxClient.FoldersManager.GetFolderItemsAsync(
                                                                                    folder.RawItemId, limit, offset, GetFields(false));

                    result.AddRange(
                        items.Entries
                             .Select(boxItem =>
                                     {
                                         bool supported = true;
                                         BoxItemPermission permission = null;
                                         // Entries that are neither files nor folders map to null
                                         // and are removed by the Where below.
                                         if (boxItem is BoxFile)
                                         {
                                             permission = (boxItem as BoxFile).Permissions;
                                         }
                                         else if (boxItem is BoxFolder)
                                         {
                                             permission = (boxItem as BoxFolder).Permissions;
                                         }
                                         else
                                         {
                                             supported = false;
                                         }
                                         return supported ? GetRemoteItem(boxItem, permission) : null;
                                     })
                             .Where(item => item != null));
                    // The limit the service actually applied is used for the next offset, so a
                    // smaller page size than 100 does not skip items.
                    limit = items.Limit;
                    offset += limit;
                    // Despite its name, hasMore turns true when every item has been read, which
                    // ends the loop.
                    hasMore = offset >= items.TotalCount;
                }

                return result;
            }
            catch (OperationCanceledException ex)
            {
                ex.ThrowHttpClientTimeoutIfRequired(host.GetCancellationToken(), BoxErrorInfo.FlattenException);
                throw;
            }
            catch (Exception ex)
            {
                HandleException(ex, "BoxManager.GetFolderItemsAsync", ref retrying);
            }

            if (retrying && await RenewSessionAsync(host))
            {
                return await GetFolderItemsAsync(folderIdOrUrl, retrying, requiredFields, host);
            }

            throw new Exception("Unable to renew session");
        }

        /// <summary>
        /// Get folder items under given folder's Url.
        /// It can handle sub folders, which contains folders and files up to million.
        /// It can return a subset of items based on the provide filter action against each item.
        /// It can process items as they are being retrieved based on the provide action.
        /// NOTE: If you don't need any filters or process action, you need to provide a default filter and process action,
        /// that is, always returns true to filter action function and empty process action or null.
        /// </summary>
        /// <param name="folderIdOrUrl"></param>
        /// <returns></returns>
        /// <exception cref="RemoteFilePlaceException">Failed to complete task.</exception>
        /// <exception cref="OperationCanceledException">Cancellation is requested.</exception>
        public virtual Task<List<RemoteItem>> GetFolderBriefItemsAsync(RemoteItem folder,
                                                  RemoteItem.EmjFields requiredFields,
                                                  Func<RemoteBriefItem, bool> filterAction,
                                                  Action<RemoteItem> processAction,
                                                  IRemoteRequestHost host)
        {
            // Starts the filtered listing with retrying false.
            return GetFolderBriefItemsAsync(folder, false, requiredFields, filterAction, processAction, host);
        }

        public virtual async Task<List<RemoteItem>> GetFolderBriefItemsAsync(RemoteItem folder,
                                                   bool retrying,
                                                   RemoteItem.EmjFields requiredFields,
                                                   Func<RemoteBriefItem, bool> filterAction,
                                                   Action<RemoteItem> processAction,
                                                   IRemoteRequestHost host)
        {
            if (!await InitAsync(host))
            {
                return null;
            }

            List<RemoteItem> result;
            try
            {
                // Items are read page by page from folder.RawItemId; unlike GetFolderItemsAsync,
                // the folder is given as an item rather than an id or URL.
                result = new List<RemoteItem>();
                CancellationToken token = host.GetCancellationToken();
                token.ThrowIfCancellationRequested();

                int limit = 100;
                int offset = 0;
                bool hasMore = false;

                while (!hasMore)
                {
                    // Non-cancelable request
                    BoxCollection<BoxItem> items = await BoxClient.FoldersManager.GetFolderItemsAsync(
                                                                                   folder.RawItemId, limit, offset, GetFields(false));

                    // Cancellation is checked once per page, after the page has been received.
                    token = host.GetCancellationToken();
                    token.ThrowIfCancellationRequested();

                    foreach (var boxItem in items.Entries)
                    {
                        bool supported = true;
                        BoxItemPermission permission = null;
                        if (boxItem is BoxFile)
                        {
                            permission = (boxItem as BoxFile).Permissions;
                        }
                        else if (boxItem is BoxFolder)
                        {
                            permission = (boxItem as BoxFolder).Permissions;
                        }
                        else
                        {
                            supported = false;
                        }

                        if (supported)
                        {
                            // A remote item is passed to filterAction as a RemoteBriefItem, which
                            // the delegate's parameter type allows.
                            var remoteItem = GetRemoteItem(boxItem, permission);
                            if (remoteItem != null)
                            {
                                // A null filterAction keeps every item.
                                if (filterAction?.Invoke(remoteItem) ?? true)
                                {
                                    result.Add(remoteItem);
                                    // processAction runs on each kept item as soon as its page
                                    // arrives, before later pages are requested.
                                    processAction?.Invoke(remoteItem);
                                }
                            }
                        }
                    }

                    limit = items.Limit;
                    offset += limit;
                    hasMore = offset >= items.TotalCount;
                }

                return result;
            }
            catch (OperationCanceledException ex)
            {
                ex.ThrowHttpClientTimeoutIfRequired(host.GetCancellationToken(), BoxErrorInfo.FlattenException);
                throw;
            }
            catch (Exception ex)
            {
                // Errors are logged under the same tag as GetFolderItemsAsync.
                HandleException(ex, "BoxManager.GetFolderItemsAsync", ref retrying);
            }

            if (retrying && await RenewSessionAsync(host))
            {
                return await GetFolderBriefItemsAsync(folder, retrying, requiredFields, filterAction, processAction, host);
            }

            throw new Exception("Unable to renew session");
        }

        /// <summary>
        /// Delete file by its url.
        /// </summary>
        /// <param name="itemIdOrUrl"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        /// <exception cref="RemoteFilePlaceException">Failed to complete task.</exception>
        /// <exception cref="OperationCanceledException">Cancellation is requested.</exception>
        public virtual Task<bool> DeleteFileAsync(string itemIdOrUrl, string name, IRemoteRequestHost host)
        {
            return DeleteFileAsync(itemIdOrUrl, name, false, host);
        }

        public virtual async Task<bool> DeleteFileAsync(string itemIdOrUrl, string name, bool retrying, IRemoteRequestHost host)
        {
            // Does not call InitAsync first, so it relies on BoxClient already holding a working
            // session.
            bool success = false;
            try
            {
                RemoteBriefItem item = new RemoteBriefItem(itemIdOrUrl);

                // non-cancelable request
                await BoxClient.FilesManager.DeleteAsync(item.RawItemId);

                success = true;
                return success;
            }
            catch (OperationCanceledException ex)
            {
                ex.ThrowHttpClientTimeoutIfRequired(host.GetCancellationToken(), BoxErrorInfo.FlattenException);
                throw;
            }
            catch (Exception ex)
            {
                HandleException(ex, "BoxManager.DeleteFileAsync", ref retrying);
            }

            if (retrying && await RenewSessionAsync(host))
            {
                return await DeleteFileAsync(itemIdOrUrl, name, retrying, host);
            }

            throw new Exception("Unable to renew session");
        }

        /// <summary>
        /// Delete folder by its url.
        /// </summary>
        /// <param name="itemIdOrUrl"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        /// <exception cref="RemoteFilePlaceException">Failed to complete task.</exception>
        /// <exception cref="OperationCanceledException">Cancellation is requested.</exception>
        public virtual Task<bool> DeleteFolderAsync(string itemIdOrUrl, string name, IRemoteRequestHost host)
        {
            return DeleteFolderAsync(itemIdOrUrl, name, false, host);
        }

        public virtual async Task<bool> DeleteFolderAsync(string itemIdOrUrl, string name, bool retrying, IRemoteRequestHost host)
        {
            bool success = false;
            try
            {
                // The folder delete below passes true for the recursive flag, so a non-empty
                // folder is removed together with its contents.
                RemoteBriefItem item = new RemoteBriefItem(itemIdOrUrl);

                // non-cancelable request
                await BoxClient.FoldersManager.DeleteAsync(item.RawItemId, true);

                success = true;
                return success;
            }
            catch (OperationCanceledException ex)
            {
                ex.ThrowHttpClientTimeoutIfRequired(host.GetCancellationToken(), BoxErrorInfo.FlattenException);
                throw;
            }
            catch (Exception ex)
            {
                HandleException(ex, "BoxManager.DeleteFolderAsync", ref retrying);
            }

            if (retrying && await RenewSessionAsync(host))
            {
                return await DeleteFolderAsync(itemIdOrUrl, name, retrying, host);
            }

            throw new Exception("Unable to renew session");
        }

        /// <summary>
        /// Create remote folder.
        /// </summary>
        /// <param name="itemIdOrUrl"></param>
        /// <returns></returns>
        /// <exception cref="RemoteFilePlaceException">Failed to complete task.</exception>
        /// <exception cref="OperationCanceledException">Cancellation is requested.</exception>
        public virtual Task<RemoteFolder> CreateFolderAsync(string name, string parentIdOrUrl, IRemoteRequestHost host)
        {
            return CreateFolderAsync(name, parentIdOrUrl, false, host);
        }

        public virtual async Task<RemoteFolder> CreateFolderAsync(string name, string parentIdOrUrl, bool retrying, IRemoteRequestHost host)
        {
            RemoteFolder result;
            try
            {
                RemoteBriefItem parent = new RemoteBriefItem(parentIdOrUrl);
                // The folder is created under the parent resolved from its id or URL, and folder
                // fields without lock are requested back.
                BoxFolderRequest request = new BoxFolderRequest
                {
                    Name = name,
                    Parent = new BoxRequestEntity() { Id = parent.RawItemId }
                };

                // non-cancelable request
                BoxFolder folder = await BoxClient.FoldersManager.CreateAsync(request, fields: GetFields(false));

                result = GetRemoteItem(folder, folder.Permissions) as RemoteFolder;
                return result;
            }
            catch (OperationCanceledException ex)
            {
                ex.ThrowHttpClientTimeoutIfRequired(host.GetCancellationToken(), BoxErrorInfo.FlattenException);
                throw;
            }
            catch (Exception ex)
            {
                // A name clash is rethrown as RemoteNameConflictException before HandleException,
                // so it is neither logged there nor retried.
                if (IsNameConflictException(ex))
                {
                    throw new RemoteNameConflictException(ex.Message, ex);
                }
                HandleException(ex, "BoxManager.CreateFolderAsync", ref retrying);
            }

            if (retrying && await RenewSessionAsync(host))
            {
                return await CreateFolderAsync(name, parentIdOrUrl, retrying, host);
            }

            throw new Exception("Unable to renew session");
        }


        /// <summary>
        /// Rename file.
        /// </summary>
        /// <param name="itemIdOrUrl"></param>
        /// <param name="newName"></param>
        /// <param name="oldName">Not used in Box.</param>
        /// <returns></returns>
        /// <exception cref="RemoteFilePlaceException">Failed to complete task.</exception>
        /// <exception cref="OperationCanceledException">Cancellation is requested.</exception>
        public virtual Task<bool> RenameFileAsync(string itemIdOrUrl, string newName, string oldName, IRemoteRequestHost host)
        {
            return RenameFileAsync(itemIdOrUrl, newName, oldName, false, host);
        }

        public virtual async Task<bool> RenameFileAsync(string itemIdOrUrl, string newName, string oldName, bool retrying, IRemoteRequestHost host)
        {
            bool success = false;
            try
            {
                RemoteBriefItem item = new RemoteBriefItem(itemIdOrUrl);
                // Only the id and the new name are sent, so the update changes the name and
                // nothing else.
                BoxFileRequest request = new BoxFileRequest()
                {
                    Id = item.RawItemId,
                    Name = newName
                };

                // non-cancelable request
                await BoxClient.FilesManager.UpdateInformationAsync(request);

                success = true;
                return success;
            }
            catch (OperationCanceledException ex)
            {
                ex.ThrowHttpClientTimeoutIfRequired(host.GetCancellationToken(), BoxErrorInfo.FlattenException);
                throw;
            }
            catch (Exception ex)
            {
                if (IsNameConflictException(ex))
                {
                    throw new RemoteNameConflictException(ex.Message, ex);
                }
                HandleException(ex, "BoxManager.RenameFileAsync", ref retrying);
            }

            if (retrying && await RenewSessionAsync(host))
            {
                return await RenameFileAsync(itemIdOrUrl, newName, oldName, retrying, host);
            }

            throw new Exception("Unable to renew session");
        }

        /// <summary>
        /// Rename folder.
        /// </summary>
        /// <param name="itemIdOrUrl"></param>
        /// <param name="newName"></param>
        /// <param name="oldName">Not used in Box.</param>
        /// <returns></returns>
        /// <exception cref="RemoteFilePlaceException">Failed to complete task.</exception>
        /// <exception cref="OperationCanceledException">Cancellation is requested.</exception>
        public virtual Task<bool> RenameFolderAsync(string itemIdOrUrl, string newName, string oldName, IRemoteRequestHost host)
        {
            return RenameFolderAsync(itemIdOrUrl, newName, oldName, false, host);
        }

        public virtual async Task<bool> RenameFolderAsync(string itemIdOrUrl, string newName, string oldName, bool retrying, IRemoteRequestHost host)
        {
            bool success = false;
            try
            {
                RemoteBriefItem item = new RemoteBriefItem(itemIdOrUrl);
                // Folder rename follows the file rename, using the folders manager and the same
                // conflict handling.
                BoxFolderRequest request = new BoxFolderRequest()
                {
                    Id = item.RawItemId,
                    Name = newName
                };

                // non-cancelable request
                await BoxClient.FoldersManager.UpdateInformationAsync(request);

                success = true;
                return success;
            }
            catch (OperationCanceledException ex)
            {
                ex.ThrowHttpClientTimeoutIfRequired(host.GetCancellationToken(), BoxErrorInfo.FlattenException);
                throw;
            }
            catch (Exception ex)
            {
                if (IsNameConflictException(ex))
                {
                    throw new RemoteNameConflictException(ex.Message, ex);
                }
                HandleException(ex, "BoxManager.RenameFolderAsync", ref retrying);
            }

            if (retrying && await RenewSessionAsync(host))
            {
                return await RenameFolderAsync(itemIdOrUrl, newName, oldName, retrying, host);
            }

            throw new Exception("Unable to renew session");
        }

        #endregion // Callbacks

        #region Utilities

        /// <summary>
        /// Get error information.
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public IRemoteErrorInfo GetErrorInfo(object code)
        {
            // Callers pass the exception message as the code; BoxErrorInfo turns it into the
            // description shown in message boxes.
            return new BoxErrorInfo(code);
        }

        private bool IsNameConflictException(Exception e)
        {
            bool isConflict = false;
            // Only folder and file conflict exceptions whose error code matches "item_name_in_use"
            // count as a name conflict; other conflicts return false.
            if (e is BoxConflictException<BoxFolder>)
            {
                var exception = e as BoxConflictException<BoxFolder>;
                if (exception.Error != null &&
                    BoxErrorInfo.IsExceptionMatch(exception.Error.Code, "item_name_in_use"))
                {
                    isConflict = true;
                }
            }
            else if (e is BoxConflictException<BoxFile>)
            {
                var exception = e as BoxConflictException<BoxFile>;
                if (exception.Error != null &&
                    BoxErrorInfo.IsExceptionMatch(exception.Error.Code, "item_name_in_use"))
                {
                    isConflict = true;
                }
            }
            return isConflict;
        }

        private List<string> GetFields(bool withLock)
        {
            // The fields every item request asks for; GetRemoteItem reads each of them, and
            // path_collection and parent feed the breadcrumb and ParentId.
            List<string> fields = new List<string> { "name", "modified_at", "created_at", "owned_by", "size", "permissions", "path_collection", "parent" };
            if (withLock)
            {
                // Lock data is only requested for files, so callers pass true for file requests
                // and false for folders and listings.
                fields.Add("lock");
            }
            return fields;
        }

        /// <summary>
        /// Converts BoxItem to RemoteItem.
        /// </summary>
        /// <param name="boxItem"></param>
        /// <param name="permission"></param>
        /// <returns>RemoteItem</returns>
        private RemoteItem GetRemoteItem(BoxItem boxItem, BoxItemPermissionEx permission)
        {
            RemoteItem result = null;

            // Files get a URL built from their id and start as unlocked; a lock in the response
            // marks them locked and records who created it.
            BoxFile file = boxItem as BoxFile;
            if (file != null)
            {
                RemoteFile remoteFile = new RemoteFile(RemoteFileUtils.CreateUrl(boxItem.Id, SchemeName))
                                        {
                                            Lock = new RemoteLock() { IsLocked = false }
                                        };
                result = remoteFile;
                if (file.Lock != null)
                {
                    remoteFile.Lock.IsLocked = true;
                    if (file.Lock.CreatedBy != null)
                    {
                        BoxUser user = file.Lock.CreatedBy;
                        RemoteUser lockOwner = new RemoteUser(user.Id);
                        remoteFile.Lock.Owner = lockOwner;
                        lockOwner.Login = user.Login;
                        lockOwner.Name = user.Name;
                        // IsLockedByCurrentUser compares the lock creator's id with CurrentUser,
                        // so CurrentUser must already be set.
                        remoteFile.Lock.IsLockedByCurrentUser = user.Id == CurrentUser.Id;
                    }
                }
            }
            else if (boxItem is BoxFolder)
            {
                // item.Id is null if item is Not set yet (Not an error)
                result = ("0" != boxItem.Id) ? new RemoteFolder(RemoteFileUtils.CreateUrl(boxItem.Id, SchemeName))
                            : new RemoteFolder(boxItem.Id);
            }

            // Folders with id "0" keep the raw id while other folders get a URL; any other BoxItem
            // type leaves result null and nothing below is filled.
            if (result != null)
            {
                result.Name = boxItem.Name;

                if (permission != null)
                {
                    // Box permissions are mapped as download to CanOpen and upload to CanEdit,
                    // with rename and delete copied directly; a null permission leaves Permissions
                    // unset.
                    result.Permissions = new RemotePermissions()
                                         {
                                             CanOpen = permission.CanDownload,
                                             CanEdit = permission.CanUpload,
                                             CanRename = permission.CanRename,
                                             CanDelete = permission.CanDelete
                                         };
                }

                // Ancestors are copied in the order the service lists them, each as a RemoteBase
                // with id and name.
                result.PathCollection = new List<RemoteBase>();
                foreach (BoxFolder ancestor in boxItem.PathCollection.Entries)
                {
                    RemoteBase virtualFolder = new RemoteBase(ancestor.Id) { Name = ancestor.Name };
                    result.PathCollection.Add(virtualFolder);
                }

                if (boxItem.Parent != null)
                {
                    result.ParentId = boxItem.Parent.Id;
                }

                // DateTimeOffset.DateTime keeps the clock time as sent and drops the offset.
                result.CreatedAt = boxItem.CreatedAt?.DateTime;
                result.ModifiedAt = boxItem.ModifiedAt?.DateTime;
                // A missing size becomes 0; the value is cast to ulong.
                result.Size = (ulong)boxItem.Size.GetValueOrDefault(0);
                if (boxItem.OwnedBy != null)
                {
                    RemoteUser owner = new RemoteUser(boxItem.OwnedBy.Id);
                    result.Owner = owner;
                    owner.Login = boxItem.OwnedBy.Login;
                    owner.Name = boxItem.OwnedBy.Name;
                }

                // Subclasses can adjust every converted item through this hook after the common
                // fields are set.
                InitializeRemoteItem(result);
            }

            return result;
        }

        /// <summary>
        /// Initialize remote item for special requirement.
        /// </summary>
        /// <param name="item">Item to be initialized.</param>
        protected virtual void InitializeRemoteItem(RemoteItem item)
        {
        }

        private void OnSessionAuthenticated(object sender, EventArgs e)
        {
            // Raised by the SDK after it authenticates; only a real change in either token is
            // copied back, so SessionChanged is not raised for an unchanged session.
            OAuthSession session = BoxClient.Auth.Session;
            if (session != null)
            {
                if ((session.RefreshToken != RefreshTokenInternal) ||
                    (session.AccessToken != AccessTokenInternal))
                {
                    RefreshTokenInternal = session.RefreshToken;
                    AccessTokenInternal = session.AccessToken;
                    FireSesionChanged();
                }
            }
        }

        protected void FireSesionChanged()
        {
            // Events are suppressed until initialization succeeds, and skipped when no one is
            // subscribed.
            if (_isInitialized
                && SessionChanged != null)
            {
                SessionChanged(this, EventArgs.Empty);
            }
        }

        protected void OnUiLoggedOut()
        {
            UiLoggedOut?.Invoke(this, EventArgs.Empty);
        }

        protected bool IsSessionInvalidatedException(Exception e)
        {
            // An authorization failure is recognised by "Unauthorized" in the message, by the
            // SDK's session-invalidated exception, or by an ArgumentException whose message
            // mentions "refresh".
            if (e.Message.Contains("Unauthorized") ||
                    e is BoxSessionInvalidatedException ||
                    ((e is ArgumentException) && e.Message.Contains("refresh")))
            {
                return true;
            }
            return false;
        }

        protected void HandleException(Exception e, String logMessage, ref bool retrying)
        {
            // The flag is toggled rather than set: false becomes true on the first authorization
            // failure, allowing one retry, and true becomes false on a second one.
            if (IsSessionInvalidatedException(e))
            {
                // No more retrying if result are not match
                retrying = !retrying;
            }

            // Whenever retrying ends up false the error is logged and a flattened exception is
            // thrown; the caller only continues to its retry step when retrying is true.
            if (!retrying)
            {
                ClientLogManager.LogExceptionAsError(e, "REST", logMessage);
                throw BoxErrorInfo.FlattenException(e);
            }
        }

        protected virtual Task<bool> RenewSessionAsync(IRemoteRequestHost host)
        {
            // The base place cannot renew a session, so the retry step in every worker ends at its
            // failure path; subclasses may override this.
            return Task.FromResult(false);
        }

        private HttpClient GetHttpClient()
        {
            // Returns a new HttpClient aimed at the Box API base address; each call builds a
            // separate client.
            return new HttpClient()
            {
                BaseAddress = new Uri("https://app.box.com/api/"),
            };
        }

        #endregion // Utilities

        #endregion // IBoxRemoteFilePlace members
    }
}
