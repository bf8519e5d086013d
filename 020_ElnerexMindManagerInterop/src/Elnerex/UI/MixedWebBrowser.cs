using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Elnerex.UI
{
    /// <summary>
    /// Browser used by the sign-in and query windows. On .NET it hosts the Windows Forms WebBrowser.
    /// Mono has no browser engine, so there it follows the page and its redirects over HTTP itself
    /// and shows the page text in a read-only box; the callers see the same Navigating / Navigated
    /// sequence and the same final Uri.
    /// </summary>
    public class MixedWebBrowser
    {
        public delegate void NavigatingHandler(string url, out bool cancel);
        public delegate void NavigatedHandler();

        private const int c_maxRedirects = 20;

        private static readonly bool s_isMono = Type.GetType("Mono.Runtime") != null;

        private WebBrowser m_webBrowser;
        private System.Windows.Forms.TextBox m_textView;
        private SynchronizationContext m_uiContext;
        private CancellationTokenSource m_cancel;

        public event NavigatingHandler OnNavigating;
        public event NavigatedHandler OnNavigated;

        public bool IsContextMenuEnabled { get; set; } = true;

        public bool ScriptErrorsSuppressed { get; set; }

        /// <summary>The address of the page shown last.</summary>
        public Uri Uri { get; private set; }

        /// <summary>The control that shows the page (created by Initialize).</summary>
        public Control Control { get; private set; }

        /// <summary>
        /// Creates the browser control filling <paramref name="parent"/> and navigates to <paramref name="url"/>.
        /// </summary>
        public void Initialize(string url, Control parent)
        {
            m_uiContext = SynchronizationContext.Current ?? new WindowsFormsSynchronizationContext();
            if (s_isMono)
            {
                m_textView = new System.Windows.Forms.TextBox
                {
                    Multiline = true,
                    ReadOnly = true,
                    ScrollBars = ScrollBars.Vertical,
                    Dock = DockStyle.Fill,
                    ShortcutsEnabled = IsContextMenuEnabled,
                };
                Control = m_textView;
            }
            else
            {
                m_webBrowser = new WebBrowser
                {
                    Dock = DockStyle.Fill,
                    IsWebBrowserContextMenuEnabled = IsContextMenuEnabled,
                    ScriptErrorsSuppressed = ScriptErrorsSuppressed,
                };
                m_webBrowser.Navigating += (s, e) =>
                {
                    bool cancel = false;
                    OnNavigating?.Invoke(e.Url.ToString(), out cancel);
                    e.Cancel = cancel;
                };
                m_webBrowser.Navigated += (s, e) =>
                {
                    Uri = e.Url;
                    OnNavigated?.Invoke();
                };
                Control = m_webBrowser;
            }
            parent.Controls.Add(Control);
            Control.BringToFront();
            Navigate(url);
        }

        public void Navigate(string url)
        {
            if (m_webBrowser != null)
            {
                m_webBrowser.Navigate(url);
                return;
            }
            Stop();
            m_cancel = new CancellationTokenSource();
            CancellationToken token = m_cancel.Token;
            Task.Run(() => Follow(url, token));
        }

        public void Stop()
        {
            m_webBrowser?.Stop();
            m_cancel?.Cancel();
        }

        /// <summary>
        /// Mono: requests the page, following each redirect as a new navigation the caller may
        /// cancel, then shows the last page (or the error) and reports it as navigated.
        /// </summary>
        private void Follow(string url, CancellationToken token)
        {
            Uri current = new Uri(url);
            string text = string.Empty;
            for (int hop = 0; hop < c_maxRedirects; hop++)
            {
                if (token.IsCancellationRequested || !AskNavigating(current))
                    return;
                Uri next = null;
                try
                {
                    var request = (HttpWebRequest)WebRequest.Create(current);
                    request.AllowAutoRedirect = false;
                    using (var response = (HttpWebResponse)request.GetResponse())
                    {
                        int status = (int)response.StatusCode;
                        string location = response.Headers[HttpResponseHeader.Location];
                        if (status >= 300 && status < 400 && !string.IsNullOrEmpty(location))
                            next = new Uri(current, location);
                        else
                            using (var reader = new StreamReader(response.GetResponseStream()))
                                text = reader.ReadToEnd();
                    }
                }
                catch (WebException e)
                {
                    text = e.Message;
                }
                catch (NotSupportedException e)
                {
                    text = e.Message;
                }
                if (next == null)
                    break;
                current = next;
            }
            if (token.IsCancellationRequested)
                return;
            m_uiContext.Post(_ =>
            {
                if (token.IsCancellationRequested)
                    return;
                Uri = current;
                if (m_textView != null && !m_textView.IsDisposed)
                    m_textView.Text = text;
                OnNavigated?.Invoke();
            }, null);
        }

        private bool AskNavigating(Uri target)
        {
            bool cancel = false;
            m_uiContext.Send(_ => OnNavigating?.Invoke(target.ToString(), out cancel), null);
            return !cancel;
        }
    }
}
