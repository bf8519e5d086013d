using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using Elnerex.IO.Log;
using Elnerex.UsageLog.Common;
using System.Xml.Serialization;

namespace Elnerex.UsageLog.Client
{
	#region internal class Logger

	/// <summary>
	/// This class manages the logging of the log entries.
	/// </summary>
	internal class Logger : IDisposable
	{
		#region consts

		/// <summary>
		/// xml output indentation
		/// </summary>
		private const string XmlIndentation = "  ";

		#endregion //consts

		#region data

		/// <summary>
		/// The list's capacity is the buffer size. Log uses reaching Capacity as the signal to
		/// flush.
		/// </summary>
		private List<LogEntry> _entryList;
		private StreamWriter _logWriter;
		/// <summary>
		/// Bytes already in the log file, counted by file length and then by characters written.
		/// </summary>
		private long _logFileSize;
		/// <summary>
		/// An estimate of the serialized size of the entries buffered since the last flush.
		/// </summary>
		private long _entriesSize;
		#endregion //data

		#region constructor

		/// <summary>
		/// Constructor for the Logger class
		/// </summary>
		/// <param name="filename">Name of the file being logged to</param>
		/// <param name="logBufferSize">Size of the log file</param>
		internal Logger(String filename, Int32 logBufferSize)
		{
			// The capacity set here is what makes Count == Capacity mean the buffer is full.
			_entryList = new List<LogEntry>(logBufferSize);

			/* make sure log folder exists*/
			DirectoryInfo logFolder = new DirectoryInfo(SettingsManager.GetSettings().GetLogFolderPath());
			if (!logFolder.Exists)
			{
				logFolder.Create();
			}

			String fullLogFilename = SettingsManager.GetSettings().GetLogFilePath();
			// The file is opened in append mode, so entries from earlier runs are kept and added
			// to.
			_logWriter = new StreamWriter(fullLogFilename, true);

			FileInfo logFileInfo = new FileInfo(fullLogFilename);
			// The size starts from the existing file so size limits count earlier runs too.
			_logFileSize = logFileInfo.Length;
		}
		#endregion //constructor

		#region methods

		/// <summary>
		/// Dispose of Logger resources. Flushes the buffer, nulls the data objects that
		/// make up the buffer (bringing in the garbage collector) and flushes the StreamWriter.
		/// </summary>
		public void Dispose()
		{
			// Any buffered entries are written before the writer is closed. After this the Logger
			// cannot be used.
			Flush();
			_entryList = null;
			_logWriter.Close();
			_logWriter = null;
		}

		/// <summary>
		/// Log a single log entry to the buffer. Note Flush() will 
		/// be called when the buffer is full.
		/// </summary>
		/// <param name="entry">LogEntry to log</param>
		internal void Log(LogEntry entry)
		{
			// The size check runs first and may archive the file before this entry is buffered.
			CheckLogSize(entry);

			if (_entryList.Count == _entryList.Capacity)
			{
				// The buffer is written when full, before the new entry is added, so the list
				// never grows past its capacity.
				Flush();
			}
			_entryList.Add(entry);
		}

		/// <summary>
		/// Logs the entire contents of the buffer to the log file.
		/// </summary>
		internal void Flush()
		{
			// An empty buffer writes nothing, so an empty list element never reaches the file.
			if (_entryList.Count != 0)
			{
				/* Serialize for xml logging */
				XmlSerializer logEntryArraySerializer = new XmlSerializer(typeof(List<LogEntry>));
				StringBuilder serializedXml = new StringBuilder();
				using (TextWriter textWriter = new StringWriter(serializedXml))
				{
					logEntryArraySerializer.Serialize(textWriter, _entryList);
					_entryList.Clear();
					String xmlString = serializedXml.ToString();					
                    //gets rid of <XX> markup
				    xmlString = xmlString.Remove(0, xmlString.IndexOf("<LogEntry>") - XmlIndentation.Length);
				    // This drops the closing list tag after the last entry.
				    xmlString = xmlString.Remove(xmlString.LastIndexOf("</LogEntry>") + "</LogEntry>".Length);
                    _entriesSize = 0;
					
                    // The character count is used as the size measure, so it matches bytes only
                    // for single-byte text.
                    _logFileSize += xmlString.Length;
                    _logWriter.WriteLine(xmlString);                    
					// The flush pushes each batch to disk now instead of waiting for the writer to
					// close.
					_logWriter.Flush();
				}
			}
		}

		/// <summary>
		/// Archives the log file with the current date
		/// </summary>
		internal void Archive()
		{
			String archiveFilename = SettingsManager.GetSettings().GetLogArchiveFilename();
			String archiveFilePath = Path.Combine(SettingsManager.GetSettings().GetLogFolderPath(), archiveFilename);

			// The buffer must be flushed and the writer closed before the move, because the file
			// cannot be renamed while it is open.
			Flush();
			_logWriter.Close();

			String logFilename = SettingsManager.GetSettings().GetLogFilePath();

			// File.Move throws if the archive name already exists, so archive names must be
			// unique.
			File.Move(logFilename, archiveFilePath);

			// The old-file cleanup runs after the move so the new archive counts toward the folder
			// size.
			CheckLogFolderSize();

			// A fresh log file is started at size zero.
			_logWriter = new StreamWriter(logFilename, true);
			_logFileSize = 0;
		}

		#endregion //methods

		#region private methods

		/// <summary>
		/// Check the Log Size to see if the log needs to be rotated
		/// </summary>
		private void CheckLogSize(LogEntry entry)
		{
			Int32 bufferSize = SettingsManager.GetSettings().GetLogBufferSize();

			/* Serialize for xml logging */
			List<LogEntry> list = new List<LogEntry>(bufferSize);
			list.Add(entry);
			XmlSerializer logEntryArraySerializer = new XmlSerializer(typeof(List<LogEntry>));
			StringBuilder serializedXml = new StringBuilder();
			XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
			// An empty namespace removes the xsi and xsd attributes so the measured text matches
			// the written form more closely.
			ns.Add("", "");

			using (TextWriter textWriter = new StringWriter(serializedXml))
			{
				logEntryArraySerializer.Serialize(textWriter, list, ns);
				String xmlString = serializedXml.ToString();
				xmlString = xmlString.Remove(0, xmlString.IndexOf("<LogEntry>") -  XmlIndentation.Length);
				_entriesSize += xmlString.Length;

				// Every entry is also copied to the debug output when it is measured.
				DebugInfoManager.LogDebugInfo(xmlString + "\r\n");
			}

			// The limit is checked against the file plus the buffered entries, so archiving
			// happens before the file goes over the limit.
			if (_logFileSize + _entriesSize >= SettingsManager.GetSettings().GetLogFileSizeLimit())
			{
				Archive();
			}
		}

		/// <summary>
		/// Check the log size to see if its time to clean out old log files
		/// </summary>
		private void CheckLogFolderSize()
		{
			String logFolderPath = SettingsManager.GetSettings().GetLogFolderPath();
			Int64 logFolderSizeLimit = SettingsManager.GetSettings().GetLogFolderSizeLimit();

			// The folder size is compared in megabytes, and only one oldest file is removed per
			// check.
			if (Elnerex.UsageLog.Common.Utilities.PathUtils.GetFolderSizeInMegabytes(logFolderPath) > logFolderSizeLimit)
			{
				Elnerex.UsageLog.Common.Utilities.PathUtils.DeleteOldestFile(logFolderPath);
			}
		}
		
		#endregion //private methods
	}
	#endregion //internal class Logger
}
