using System;
using System.IO;
using System.Windows.Forms;
using Elnerex.MmExcel.AddIn;

namespace Elnerex.MmExcel.UI
{
	/// <summary>
	/// Copies a file of a remote place to this machine or back, with a small window that shows after a delay
	/// (written from ImportFilesCache and ImportWizard). The remote file is reached through its address (Url):
	/// a path or a file: URI. OK when copied, Abort on failure.
	/// </summary>
	internal abstract class RemoteFileForm : Form
	{
		/// <summary>Milliseconds before the window shows (a quick copy shows none).</summary>
		internal const int FormShowDelay = 500;

		private readonly Timer m_showTimer = new Timer();

		protected RemoteFileForm(int showDelay)
		{
			Text = Properties.Resources.ExcelImportDisplayName;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			ShowInTaskbar = false;
			Width = 320;
			Height = 100;
			Opacity = 0;
			m_showTimer.Interval = Math.Max(1, showDelay);
			m_showTimer.Tick += (s, e) => { m_showTimer.Stop(); Opacity = 1; };
		}

		internal ExcelAddIn AddIn { get; set; }
		internal string RemoteId { get; set; }
		internal string Url { get; set; }
		internal string FileName { get; set; }

		protected static string LocalPath(string url)
		{
			return Uri.TryCreate(url, UriKind.Absolute, out Uri uri) && uri.IsFile ? uri.LocalPath : url;
		}

		protected abstract void Copy();

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			m_showTimer.Start();
			BeginInvoke(new Action(() =>
			{
				try
				{
					Copy();
					DialogResult = DialogResult.OK;
				}
				catch (Exception ex)
				{
					AddIn?.Logger?.LogException(ex);
					DialogResult = DialogResult.Abort;
				}
			}));
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				m_showTimer.Dispose();
			base.Dispose(disposing);
		}
	}

	internal sealed class DownloadRemoteFileForm : RemoteFileForm
	{
		internal DownloadRemoteFileForm(int showDelay) : base(showDelay) { }

		internal string TargetPath { get; set; }

		protected override void Copy() => File.Copy(LocalPath(Url), TargetPath, true);
	}

	internal sealed class UploadRemoteFileForm : RemoteFileForm
	{
		internal UploadRemoteFileForm(int showDelay) : base(showDelay) { }

		internal string SourcePath { get; set; }
		internal bool CreateFileItem { get; set; }
		internal bool ForceUnlock { get; set; }

		protected override void Copy() => File.Copy(SourcePath, LocalPath(Url), true);
	}
}
