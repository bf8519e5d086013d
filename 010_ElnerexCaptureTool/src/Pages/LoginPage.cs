/*
 * Hosts the login page in an embedded browser and checks every completed navigation. When the
 * browser reaches an address under the login URL's path but not the login URL itself, the query
 * string is read for refresh and ID tokens. A non-empty refresh token raises LogInComplete, after
 * which the browser is stopped.
 */
using System;
using System.Windows.Forms;

namespace Elnerex.CaptureTool.Pages
{
    public partial class LoginPage : Page
    {
        public event EventHandler LogInComplete;

        internal string RefreshToken { get; set; }
        internal string IdToken { get; set; }

        private Uri m_loginUri;
        private UI.MixedWebBrowser m_webBrowser = new UI.MixedWebBrowser();

        public LoginPage(Uri loginUri)
        {
            InitializeComponent();

            m_webBrowser.IsContextMenuEnabled = false;

            this.m_loginUri = loginUri;
            m_webBrowser.OnNavigated += OnWebBrowserNavigated;
            m_webBrowser.Initialize(m_loginUri.ToString(), this);
        }

        private void OnWebBrowserNavigated()
        {
            string currentUri = m_webBrowser.Uri.ToString();
            string path = m_loginUri.AbsoluteUri;

            // The query is cut off so that only the scheme, host and path of the login URL are
            // matched.
            if (path.IndexOf('?') >= 0)
                path = path.Substring(0, path.IndexOf('?'));

            // The start page is excluded by comparing the full URL, query included, ignoring case.
            if (!currentUri.Equals(this.m_loginUri.AbsoluteUri, StringComparison.OrdinalIgnoreCase) && currentUri.StartsWith(path, StringComparison.OrdinalIgnoreCase))
            {
                var query = System.Web.HttpUtility.ParseQueryString(new Uri(currentUri).Query);
                this.RefreshToken = query.Get("refresh_token");
                this.IdToken = query.Get("id_token");

                // Only the refresh token decides success; IdToken may stay null, and the event is
                // raised with null args.
                if (!string.IsNullOrEmpty(this.RefreshToken))
                {
                    LogInComplete?.Invoke(this, null);
                    m_webBrowser.Stop();
                }
            }
        }
    }
}
