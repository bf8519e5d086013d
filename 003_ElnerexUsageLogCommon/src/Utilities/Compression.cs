using System;
using System.IO;
using System.IO.Compression;

using Microsoft.Win32;

namespace Elnerex.UsageLog.Common.Utilities
{
	/// <summary>
	/// The compression feature available since .NET 2.0 implements the Deflate algorithm - 
	/// a combination of LZ77 and Huffman coding.
	/// 
	/// To compress a file, you have to instantiate the GZipStream class and pass an instance
	/// of the FileStream as a parameter during the initialization process.
	/// </summary>

	public static class Compression
	{
		/// <summary>
		/// Invoke to compress a file. 
		/// </summary>
		/// <param name="fullFileName">The full path of the file to compress.</param>
		/// <param name="overwrite">if true, an existing file with the same name will be overwritten.</param>
		/// <param name="errMessage">if an error occurs, the contents will be the error message.</param>
		/// <returns>True if the file is successfully compressed, false if not.</returns>

		public static bool CompressFile(ref string fullFileName, bool overwrite, string errMessage)
		{
			try
			{
				byte[] inputBuffer;
				FileStream inputStream, outputStream;
				GZipStream compressionStream;

				FileInfo inFileInfo = new FileInfo(fullFileName);
				// Reads the whole file into memory; files of 2 GB or more overflow the int cast.
				inputBuffer = new byte[(int)inFileInfo.Length];

				inputStream = new FileStream(inFileInfo.FullName, FileMode.Open);
				// A single Read call is assumed to fill the buffer completely.
				inputStream.Read(inputBuffer, 0, (int)inFileInfo.Length);
				inputStream.Close();

				// Use a different file name for the compressed file so we can test the
				// compression and decompression routines separately.
				fullFileName = fullFileName + ".gzip";
				if (overwrite)
				{
					outputStream = new FileStream(fullFileName, FileMode.Create);
				}
				else
				{
					// With overwrite false, an existing ".gzip" file makes this throw and the
					// method returns false.
					outputStream = new FileStream(fullFileName, FileMode.CreateNew);
				}

				compressionStream = new GZipStream(outputStream, CompressionMode.Compress);
				compressionStream.Write(inputBuffer, 0, inputBuffer.Length);
				// Closing the GZipStream also closes outputStream, since leaveOpen was not set.
				compressionStream.Close();

				return true;
			}
			catch (Exception e)
			{
				// errMessage is passed by value, so the caller never sees this message.
				errMessage = e.Message;
				return false;
			}
		}

		/// <summary>
		/// Invoke to decompress a file.
		/// </summary>
		/// <param name="inputFileName">The file name of the file to decompress.</param>
		/// <param name="outputFileName">The name of the output file.</param>
		/// <param name="overwrite">Not used; an existing output file is always overwritten.</param>
		/// <param name="errMessage">if an error occurs, the contents will be the error message.</param>
		/// <returns>True if the file is successfully decompressed, false if not.</returns>

		public static bool DecompressFile(string inputFileName, string outputFileName, bool overwrite, string errMessage)
		{
			try
			{
				FileStream inputStream, outputStream;
				GZipStream compressionStream;

				FileInfo inFileInfo = new FileInfo(inputFileName);

				inputStream = new FileStream(inFileInfo.FullName, FileMode.Open);
				// leaveOpen is true, so inputStream is closed on its own below.
				compressionStream = new GZipStream(inputStream, CompressionMode.Decompress, true);
				outputStream = new FileStream(outputFileName, FileMode.Create);

				int b;
				// Copies one byte at a time until ReadByte returns -1 at end of stream.
				while ((b = compressionStream.ReadByte()) != -1)
				{
					outputStream.WriteByte((byte)b);
				}

				inputStream.Close();
				outputStream.Close();
				compressionStream.Close();

				return true;
			}
			catch (Exception e)
			{
				errMessage = e.Message;
				return false;
			}
		}
	}
}
