/*
 * Hosts an embedded browser dialog that walks the user through a remote sign-in page and captures
 * the tokens returned in the final redirect. The constructor makes a random state value, appends
 * it to the auth URL and starts the browser, and each finished navigation is then checked. A
 * "#close" URL or a mismatched state ends the dialog with Cancel, while a matching loginComplete
 * redirect fills the public token properties and ends with OK. Callers should read those
 * properties only after an OK result.
 */
using Elnerex.UI;
using System;
using System.Collections.Specialized;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Web;

namespace Elnerex.Wildcat.RestClient.RemoteData
{
  public class RemoteDataLoginForm : Form
  {
    public string RefreshToken{get;set;}
    public string IdToken{get;set;}
    public string SourceId{get;set;}

    MixedWebBrowser _webBrowser = new MixedWebBrowser();

    private System.ComponentModel.IContainer components = null;

    private string _state;
    private string _authUrl;
    public RemoteDataLoginForm(string authUrl)
    {
      InitializeComponent();
      _authUrl = authUrl;
      byte[] randomBytes = new byte[4];
      using (RandomNumberGenerator random = RandomNumberGenerator.Create())
      {
        random.GetBytes(randomBytes);
      }
      // Masking with int.MaxValue clears the sign bit so the state is never negative; for example,
      // bytes reading as -5 (0xFFFFFFFB) become 2147483643.
      _state = (BitConverter.ToInt32(randomBytes, 0) & int.MaxValue).ToString();
      _webBrowser.IsContextMenuEnabled = true;
      _webBrowser.ScriptErrorsSuppressed = true;

      FormClosed += RemoteDataLoginForm_FormClosed;
      _webBrowser.OnNavigating += OnWebBrowserNavigating;
      _webBrowser.OnNavigated += OnWebBrowserNavigated;

      _webBrowser.Initialize(authUrl + "?state=" + _state, this);
    }

    private void RemoteDataLoginForm_FormClosed(object sender, FormClosedEventArgs e)
    {
      _webBrowser.Control.Visible = false;
      _webBrowser.Control.Dispose();
    }

    void OnWebBrowserNavigating(string url, out bool cancel)
    {
      cancel = false;
    }

    void OnWebBrowserNavigated()
    {
      var uri = _webBrowser.Uri;

      // "#close" is tested first, so a URL containing it cancels even when it also starts with the
      // loginComplete address.
      if (uri.ToString().Contains("#close"))
      {
        this.DialogResult = DialogResult.Cancel;
        this.Close();
      }
      else if (uri.ToString().StartsWith(_authUrl + "/loginComplete"))
      {
        NameValueCollection parameters = HttpUtility.ParseQueryString(uri.Query);

        string idToken = parameters.Get("id_token");
        string refreshToken = parameters.Get("refresh_token");
        string sourceId = parameters.Get("source_id");
        string state = parameters.Get("state");

        // A missing state yields null from the query, which never equals the generated value, so
        // the dialog cancels without storing any token.
        if (state != _state)
        {
          this.DialogResult = DialogResult.Cancel;
          this.Close();
          return;
        }

        this.IdToken = idToken;
        this.RefreshToken = refreshToken;
        this.SourceId = sourceId;

        _webBrowser.Stop();

        this.DialogResult = DialogResult.OK;
        this.Close();
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.SuspendLayout();
      this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(1019, 1094);
      this.Name = "RemoteDataLoginForm";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.ResumeLayout(false);
    }
  }
}
