/*
 * Exposes an update check to COM callers through two IUnknown interfaces: one the caller invokes
 * and one the caller implements to get the answer back. The caller registers its callback with
 * SetHost before starting a check, and Uninitialize aborts the latest check and drops the
 * callback. Each check creates its own service proxy, and two native calls bracket the first
 * service reply. The field _service keeps only the proxy of the most recent check.
 */
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Text;
using Elnerex.CheckUpdate.Client.CheckUpdateService;

namespace Elnerex.CheckUpdate.Client
{
    /// <summary>
    /// With InterfaceIsIUnknown, member order sets the vtable layout native callers bind to, so
    /// reordering or inserting members breaks existing clients.
    /// </summary>
    [GuidAttribute("B6ED07C7-B42D-4737-9BF5-885F1C0B0402")]
    [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ICheckUpdateClient
    {
        void CheckProductUpdateAvailable(string URL, string userGUID, string productID);
        void SetHost(ICheckUpdateClientHost host);
        void Uninitialize();
    }
    [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown)]
    [GuidAttribute("324AB000-545A-4121-9677-DB3F089BEC85")]
    public interface ICheckUpdateClientHost
    {
        /// <summary>
        /// Called at most once per check, with the same productID that was passed in; false covers
        /// both "no update" and any failed step.
        /// </summary>
        void OnUpdateCheckComplete(string productID, bool isUpdateAvailable);
    }

    /// <summary>
    /// Asks the update-check service at URL whether an update of the product is available: first
    /// the LoggerSecurity handshake (AuthenticateClient), then IsProductUpdateAvailable with the
    /// client's response. Both calls run asynchronously; the host hears the answer through
    /// OnUpdateCheckComplete, and any failure on the way counts as no update.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("5F0B8E1A-3C47-4D2B-9A6E-7C1D2B8F4A10")]
    public class CheckUpdateClient : ICheckUpdateClient
    {
        private const int MessageSize = 39;           // response bytes, original message with its terminator
        private const int EncodedMessageSize = 88;    // encoded challenge

        private ICheckUpdateClientHost _host;
        /// <summary>
        /// Each call to CheckProductUpdateAvailable overwrites this, so Uninitialize can abort only
        /// the latest proxy.
        /// </summary>
        private CheckUpdateServiceSoapClient _service;

        public void CheckProductUpdateAvailable(string URL, string userGUID, string productID)
        {
            // Capacity matches the 39-byte buffer the native side writes. The lambdas capture the
            // filled text for both the response check and the second request.
            StringBuilder originalMessage = new StringBuilder(MessageSize);
            byte[] clientChallenge = new byte[EncodedMessageSize];
            // Fills originalMessage and the 88-byte clientChallenge in place. Both must exist
            // before the first request is sent.
            LoggerSecurityWrapper.GetClientChallengeMessage(originalMessage, clientChallenge);

            CheckUpdateServiceSoapClient service = new CheckUpdateServiceSoapClient(new BasicHttpBinding(), new EndpointAddress(URL));
            _service = service;
            service.AuthenticateClientCompleted += (sender, e) =>
            {
                byte[] clientResponse = new byte[MessageSize];
                // Result is read only after Error and Cancelled are checked, because || stops at
                // the first true test.
                if (e.Error != null || e.Cancelled ||
                    !LoggerSecurityWrapper.ClientProcessServerResponse(originalMessage, e.Result, e.serverChallenge, clientResponse))
                {
                    Complete(service, productID, false);
                    return;
                }
                // Sends the response bytes computed from the server's reply, together with the
                // plain text of the original message.
                service.IsProductUpdateAvailableAsync(clientResponse, originalMessage.ToString(), productID, userGUID);
            };
            // Short-circuit && means e.Result is read only when the call neither failed nor was
            // cancelled.
            service.IsProductUpdateAvailableCompleted += (sender, e) =>
                Complete(service, productID, e.Error == null && !e.Cancelled && e.Result);
            // Empty 39- and 88-byte buffers fill the request slots that the server's reply returns
            // as serverResponse and serverChallenge.
            service.AuthenticateClientAsync(clientChallenge, new byte[MessageSize], new byte[EncodedMessageSize]);
        }

        public void SetHost(ICheckUpdateClientHost host)
        {
            _host = host;
        }

        /// <summary>
        /// After this, a late completion still aborts its own proxy, but reaches no host, because
        /// Complete checks for null.
        /// </summary>
        public void Uninitialize()
        {
            if (_service != null)
            {
                _service.Abort();
                _service = null;
            }
            _host = null;
        }

        private void Complete(CheckUpdateServiceSoapClient service, string productID, bool isUpdateAvailable)
        {
            // Aborts the proxy passed in rather than _service, so a check finishing after a newer
            // one began closes only itself.
            service.Abort();
            if (_host != null)
            {
                _host.OnUpdateCheckComplete(productID, isUpdateAvailable);
            }
        }
    }
}
