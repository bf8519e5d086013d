/*
 * Works on the files directly inside one folder: it deletes the file with the earliest creation
 * time, or sums the file sizes in whole megabytes.
 */
using System;

using System.IO;

namespace Elnerex.UsageLog.Common.Utilities
{
	public class PathUtils
	{
		#region Public functions

		public static void DeleteOldestFile(string folderPath)
		{
			try
			{
				DirectoryInfo dirInfo = new DirectoryInfo(folderPath);
				FileInfo[] files = dirInfo.GetFiles();
				// Starting at now, only files created earlier can be chosen. An empty folder
				// leaves the file null, so the delete throws.
				DateTime lastAccessTime = DateTime.Now;
				FileInfo lastAccessFile = null;
				foreach (FileInfo file in files)
				{
					if (file.CreationTime < lastAccessTime)
					{
						lastAccessTime = file.CreationTime;
						lastAccessFile = file;
					}
				}

				File.Delete(lastAccessFile.FullName);
			}
			catch
			{
				throw;
			}
		}

		public static long GetFolderSizeInMegabytes(string folderPath)
		{
			long lengthBytes = 0;
			try
			{
				DirectoryInfo dirInfo = new DirectoryInfo(folderPath);
				FileInfo[] files = dirInfo.GetFiles();
				foreach (FileInfo file in files)
				{
					lengthBytes += file.Length;
				}
			}
			catch
			{
				throw;
			}

			// Integer division truncates: 1,572,864 bytes gives 1.
			return lengthBytes / Constants.BytesPerMegabyte;
		}
		#endregion Public functions
	}
}
