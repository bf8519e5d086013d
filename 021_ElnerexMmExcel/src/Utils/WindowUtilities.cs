using System;
using System.Windows.Forms;

namespace Elnerex.MmExcel
{
	/// <summary>
	/// E-mail addresses as hyperlinks (written from the import's callers).
	/// </summary>
	internal static class EmailUtilities
	{
		/// <summary>A "mailto:" URI of the address ("a@b.com" gives "mailto:a@b.com"); a mailto URI stays as it is.</summary>
		internal static string BuildEmailUri(string address)
		{
			string trimmed = (address ?? string.Empty).Trim();
			return trimmed.StartsWith("mailto:", StringComparison.OrdinalIgnoreCase) ? trimmed : "mailto:" + trimmed;
		}
	}

	/// <summary>
	/// Stops and restarts a window's drawing while a long fill changes it (written from the import's callers).
	/// </summary>
	internal static class NativeWindowUtils
	{
		internal static void SuspendDrawing(IntPtr handle)
		{
			Control.FromHandle(handle)?.SuspendLayout();
		}

		internal static void ResumeDrawing(IntPtr handle, bool redraw)
		{
			Control control = Control.FromHandle(handle);
			if (control != null)
			{
				control.ResumeLayout(redraw);
				if (redraw)
					control.Refresh();
			}
		}
	}
}
