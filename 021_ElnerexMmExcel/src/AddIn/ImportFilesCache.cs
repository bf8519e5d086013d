using Elnerex.AddInLibrary;
using Elnerex.MmExcel.UI;
using Elnerex.MmExcel.Core;
using System.IO;
using System.Collections.Generic;
using System;
using System.Windows.Forms;

namespace Elnerex.MmExcel.AddIn
{
	/// <summary>
	/// Session cache mapping a remote source path to a local copy, each downloaded into its own
	/// temporary directory.
	/// </summary>
	internal static class ImportFilesCache
	{
		internal class DownloadResult
		{
			internal bool IsSucceeded { get; set; } = true;

			internal bool IsCancelled { get; set; }

			internal string FilePath { get; set; } = string.Empty;

			internal string PlaceId { get; set; } = string.Empty;
		}

		private static ExcelAddIn AddIn { get; set; } = null;

		private static Dictionary<string, string> FilesCache { get; } = new Dictionary<string, string>();

		/// <summary>
		/// Initialize cache
		/// </summary>
		/// <param name="addIn">The Excel add-in</param>
		internal static void Initialize(ExcelAddIn addIn)
		{
			ImportFilesCache.AddIn = addIn;
		}

		/// <summary>
		/// Deinitialize cache
		/// </summary>
		internal static void Deinitialize()
		{
			foreach (var file in ImportFilesCache.FilesCache)
			{
				// Deletes the whole per-download directory, not just the file; an I/O error stops
				// the loop before the cache is cleared.
				Directory.Delete(Path.GetDirectoryName(file.Value), true);
			}
			ImportFilesCache.FilesCache.Clear();
			ImportFilesCache.AddIn = null;
		}

		/// <summary>
		/// Download an import source file
		/// </summary>
		/// <param name="source">The import source</param>
		/// <returns>The download result</returns>
		internal static DownloadResult Download(ImportSource source)
		{
			var sourcePlaceId = source.SourcePlaceId;
			var sourcePath = source.SourcePath;
			var sourceName = source.SourceName;
			var result = Download(sourcePlaceId, sourcePath, sourceName);
			if (result.IsSucceeded && !result.IsCancelled)
			{
				source.SourcePlaceId = result.PlaceId;
			}
			return result;
		}

		/// <summary>
		/// Download a file
		/// </summary>
		/// <param name="sourcePlaceId">The source place id</param>
		/// <param name="sourcePath">The source path</param>
		/// <param name="sourceName">The source name</param>
		/// <returns>The download result</returns>
		internal static DownloadResult Download(string sourcePlaceId, string sourcePath, string sourceName)
		{
			var downloadResult = new DownloadResult() { IsSucceeded = false, IsCancelled = false };
			string filePath = sourcePath;
			// Sources without a place id are local paths and are returned as they are.
			if (!string.IsNullOrEmpty(sourcePlaceId))
			{
				// try get a local copy of the file from the cache
				if (!FilesCache.TryGetValue(sourcePath, out filePath) || (!File.Exists(filePath)))
				{
					// download the file
					filePath = Path.Combine(AddIn.TempCollection.GetOrCreateDirectory(AddIn.TempCollection.TempDir, Guid.NewGuid().ToString("B")), sourceName);
					AddIn.TempCollection.AddFile(filePath);
					using (DownloadRemoteFileForm form = new DownloadRemoteFileForm(DownloadRemoteFileForm.FormShowDelay)
					{ AddIn = ImportFilesCache.AddIn, RemoteId = sourcePlaceId, Url = sourcePath, TargetPath = filePath, FileName = sourceName })
					{
						var dlgResult = form.ShowDialog((AddIn.Application as IApplicationWindows)?.MainWindow);
						// Cancel counts as succeeded but cancelled; callers must check both flags
						// before using FilePath.
						downloadResult.IsSucceeded = dlgResult == DialogResult.OK || dlgResult == DialogResult.Cancel;
						downloadResult.IsCancelled = (dlgResult == DialogResult.Cancel);
						if (downloadResult.IsSucceeded && !downloadResult.IsCancelled)
						{
							// remember the file in the cache
							downloadResult.FilePath = filePath;
							// The form may report a different remote id, which the ImportSource
							// overload writes back to the source.
							downloadResult.PlaceId = form.RemoteId;
							FilesCache[sourcePath] = filePath;
						}
						else
						{
							// we received cancelled or failed dialog result so cleanup if needed
							Clean(sourcePath);
						}
					}
					return downloadResult;
				}
			}
			// the file is available locally
			downloadResult.FilePath = filePath;
			downloadResult.PlaceId = sourcePlaceId;
			downloadResult.IsSucceeded = true;
			downloadResult.IsCancelled = false;
			return downloadResult;
		}

		internal static void Clean(ImportSource source)
		{
			Clean(source.SourcePath);
		}

		internal static void Clean(string sourcePath)
		{
			string localPath = string.Empty;
			if (FilesCache.TryGetValue(sourcePath, out localPath))
			{
				// Removes the directory of the cached copy along with the cache entry.
				var localDir = Path.GetDirectoryName(localPath);
				if (Directory.Exists(localDir))
				{
					Directory.Delete(localDir, true);
				}
				FilesCache.Remove(sourcePath);
			}
		}
	}
}
