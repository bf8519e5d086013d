using System;
using System.Drawing;
using System.Net.Http;
using System.Web;
using System.Windows.Forms;
using Box.V2.Config;

namespace Elnerex.Wildcat.RestClient.RemoteFiles
{
    /// <summary>
    /// The Box sign-in window: the user grants this program access, the service's authorization
    /// page answers with an access code (AccessCode), and LogInComplete tells the place, which
    /// exchanges the code for tokens. Refusing leaves AccessCode empty.
    /// </summary>
    public class BoxLoginForm : Form
    {
        private readonly BoxConfig m_config;

        public event EventHandler LogInComplete;

        public string AccessCode { get; private set; }

        public BoxLoginForm(BoxConfig config)
        {
            m_config = config;
            Text = Properties.Resources.BoxServiceName;
            ClientSize = new Size(360, 110);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            var label = new Label { Text = "Allow this program to open and save your " + Properties.Resources.BoxServiceName + " files?", Location = new Point(12, 12), Size = new Size(336, 40) };
            var allow = new Button { Text = "Allow", Location = new Point(192, 70), Size = new Size(75, 26) };
            var deny = new Button { Text = "Deny", Location = new Point(273, 70), Size = new Size(75, 26) };
            allow.Click += async (s, e) =>
            {
                allow.Enabled = deny.Enabled = false;
                try
                {
                    AccessCode = await RequestAccessCodeAsync();
                }
                catch (Exception ex)
                {
                    IO.Log.ClientLogManager.LogExceptionAsError(ex, "REST", "BoxLoginForm.Allow");
                }
                LogInComplete?.Invoke(this, EventArgs.Empty);
            };
            deny.Click += (s, e) => LogInComplete?.Invoke(this, EventArgs.Empty);
            Controls.AddRange(new Control[] { label, allow, deny });
            AcceptButton = allow;
        }

        /// <summary>
        /// The authorization page redirects to the redirect address with the code in its query.
        /// </summary>
        private async System.Threading.Tasks.Task<string> RequestAccessCodeAsync()
        {
            using (var client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }))
            {
                var response = await client.GetAsync(m_config.AuthCodeUri);
                var location = response.Headers.Location;
                return location == null ? null : HttpUtility.ParseQueryString(location.Query)["code"];
            }
        }
    }
}
