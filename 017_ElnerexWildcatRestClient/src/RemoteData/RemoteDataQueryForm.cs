/*
 * Shows a web page in an embedded browser as a dialog, and checks each navigation to decide when
 * to close. A URL containing "#close" closes it as Cancel. A URL on the starting page's path with
 * an "id=" query saves that query and closes, as OK only if id is non-empty. Closing the form
 * hides and disposes the browser control.
 */
using Elnerex.UI;
using System;
using System.Windows.Forms;
using System.Web;

namespace Elnerex.Wildcat.RestClient.RemoteData
{
  public class RemoteDataQueryForm : Form
  {
    public string QueryParameters{get;set;}

    MixedWebBrowser _webBrowser = new MixedWebBrowser();

    private System.ComponentModel.IContainer components = null;

    private Uri _uri;
    public RemoteDataQueryForm(string url)
    {
      InitializeComponent();
      _uri = new Uri(url);
      _webBrowser.IsContextMenuEnabled = true;

      FormClosed += RemoteDataLoginForm_FormClosed;
      _webBrowser.OnNavigated += OnWebBrowserNavigated;

      _webBrowser.Initialize(url, this);
    }

    private void RemoteDataLoginForm_FormClosed(object sender, FormClosedEventArgs e)
    {
      _webBrowser.Control.Visible = false;
      _webBrowser.Control.Dispose();
    }

    void OnWebBrowserNavigated()
    {
      string baseUrl = _uri.GetLeftPart(UriPartial.Path);
      var uri = _webBrowser.Uri;

      if (uri.ToString().Contains("#close"))
      {
        this.DialogResult = DialogResult.Cancel;
        this.Close();
      }
      else if (uri.ToString().StartsWith(baseUrl + "?id="))
      {
        // Uri.Query keeps its leading "?", so callers get "?id=7", not "id=7".
        this.QueryParameters = uri.Query;
        var id = HttpUtility.ParseQueryString(uri.Query).Get("id");
        if (!string.IsNullOrEmpty(id))
        {
          this.DialogResult = DialogResult.OK;
        }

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
      this.ClientSize = new System.Drawing.Size(994, 924);
      this.Name = "RemoteDataQueryForm";
      this.ShowIcon = false;
      this.ResumeLayout(false);
    }
  }
}
