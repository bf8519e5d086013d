/*
 * Shows an OAuth authorization page in an embedded browser and captures the returned authorization
 * code. The constructor makes a random state value, hooks navigation events and loads the
 * authorize URL. After each navigation, a localhost redirect with matching state and a non-empty
 * code sets AccessCode and closes the form. Otherwise AccessCode stays empty.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Security.Cryptography;
using System.Windows.Forms;
using Elnerex.UI;
using System.Web;

namespace Elnerex.Wildcat.RestClient.RemoteData
{
	public class JiraSignInForm : Form
	{
		private MixedWebBrowser _webBrowser = new MixedWebBrowser();
		private string _state;
		private System.ComponentModel.IContainer components;

		public string AccessCode { get; set; }

		public JiraSignInForm()
		{
			InitializeComponent();

			AccessCode = "";
			//create random state
			byte[] stateBytes = new byte[4];
			using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
			{
				rng.GetBytes(stateBytes);
			}
			// Four random bytes become an unsigned decimal string (0 to 4294967295). It is sent as
			// the state parameter and later compared with the redirect's state.
			_state = BitConverter.ToUInt32(stateBytes, 0).ToString();

			string url = "https://auth.atlassian.com/authorize?audience=api.atlassian.com&client_id=YOUR_CLIENT_ID&scope=read%3Ame%20read%3Ajira-user%20read%3Ajira-work%20write%3Ajira-work%20offline_access&redirect_uri=http%3A%2F%2Flocalhost%2Foauth%2Fredirect&state=" + _state + "&response_type=code&prompt=consent";
			_webBrowser.OnNavigating += OnWebBrowserNavigating;
			_webBrowser.OnNavigated += OnWebBrowserNavigated;

			_webBrowser.Initialize(url, this);
		}

		private void OnWebBrowserNavigating(string url, out bool cancel)
		{
			// Every navigation is allowed to proceed, because the redirect is examined only after
			// it completes.
			cancel = false;
		}

		private void OnWebBrowserNavigated()
		{
			Uri uri = _webBrowser.Uri;
			// This prefix must match the redirect_uri encoded in the authorize URL.
			if (uri.ToString().StartsWith("http://localhost/oauth/redirect"))
			{
				var query = HttpUtility.ParseQueryString(uri.Query);
				var code = query.Get("code");
				// A missing or mismatched state, or an empty code, leaves the form open.
				if (query.Get("state") == _state && !string.IsNullOrEmpty(code))
				{
					AccessCode = code;
					_webBrowser.Stop();
					_webBrowser.Control.Visible = false;
					_webBrowser.Control.Dispose();
					Close();
				}
			}
		}
		#region Windows Form Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// JiraSignInForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(1006, 883);
			this.Name = "JiraSignInForm";
			this.ShowIcon = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Sign in to Jira";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
