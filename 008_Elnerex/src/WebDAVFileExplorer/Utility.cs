using System;
using System.IO;
using System.Windows.Forms;
using Elnerex.MindManager.Interop;

namespace Elnerex.WebDAVFileExplorer
{
	/// <summary>
	/// Helpers for the topics' hyperlinks (file system paths, relative to the map or absolute) and errors.
	/// </summary>
	internal static class Utility
	{
		internal static void HandleError(Exception se)
		{
			MessageBox.Show(null, se.Message, Commons.GetResourceString("fileExplorerCaption"), MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		/// <summary>A local, network drive or UNC path (absolute or relative to the map), not a web address.</summary>
		internal static bool IsFileSystemPath(string path)
		{
			if (string.IsNullOrEmpty(path) || Commons.IsHTTPLink(path))
				return false;
			// Any other scheme (mailto:, ftp://) is no file system path; a drive letter's colon is.
			return path.IndexOf("://", StringComparison.Ordinal) < 0 && !path.StartsWith("mailto:", StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>A path relative to the active map's folder made absolute.</summary>
		internal static string GetAbsolutePath(Elnerex.MindManager.Interop.Application app, string relativePath)
		{
			using (ComObjectWrapper<Document> document = ComUtilities.CreateComObjectWrapper<Document>(app.ActiveDocument))
			{
				return Path.GetFullPath(Path.Combine(document.Item.Path, relativePath));
			}
		}

		/// <summary>
		/// Gives the topic the one hyperlink; with relative, a file system path is stored relative to the map's
		/// folder (when the map has one), so the link follows the map and folder when both move.
		/// </summary>
		internal static void SetHyperlink(Topic topic, string address, bool relative)
		{
			Hyperlinks hyperlinks = topic.Hyperlinks;
			while (hyperlinks.Count > 0)
			{
				hyperlinks.Remove(1);
			}
			if (relative)
			{
				Document document = topic.Document;
				string mapFolder = document.Path;
				ComUtilities.Release(document);
				if (!string.IsNullOrEmpty(mapFolder) && Path.IsPathRooted(address))
				{
					Uri folderUri = new Uri(Path.GetFullPath(mapFolder).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar);
					address = Uri.UnescapeDataString(folderUri.MakeRelativeUri(new Uri(Path.GetFullPath(address))).ToString())
						.Replace('/', Path.DirectorySeparatorChar);
					if (address.Length == 0)
						address = ".";
				}
			}
			ComUtilities.Release(hyperlinks.AddHyperlink(address));
			ComUtilities.Release(hyperlinks);
		}
	}
}
