using System;
using System.IO;
using System.Xml;
using System.Threading;

namespace TelmeTro
{
	/// <summary>
	/// This class listens to a NestedActivityReporter, and generates a xml file of 
	/// all the messages in the NestedActivityReporter.  The resulting xml file can
	/// be imported into and formatted by Excel.
	/// </summary>
	public class XmlActivityReporter
	{
		private const string xmlElementNameDocEl = "SharePointConnectorMessages";
		private const string xmlElementNameMsg = "Message";
		private const string xmlAttrNameCreated = "Created";
		private const string xmlAttrNameKey = "Key";
		private const string xmlAttrNameStart = "Start";
		private const string xmlAttrNameEnd = "End";
		private const string xmlAttrNameDuration = "Duration";
		private const string xmlAttrNameStatus = "Status";
		private const string xmlFileExtension = ".xml";

		/// <summary>
		/// The mutex is static, so saves are serialized across all reporter instances.
		/// </summary>
		private static Mutex __mutex = new Mutex();

		public XmlActivityReporter(NestedActivityReporter nestedReporter, string filePath)
		{
			_filePath = filePath;

			// Deletes the file at the bare path, without the .xml extension that later log names
			// add.
			if (File.Exists(_filePath))
			{
				File.Delete(_filePath);
			}

			_nestedReporter = nestedReporter;
			_nestedReporter.MessageAdded += new NestedActivityReporter.MessageAddedHandler(nestedActivityReporter_MessageAdded);
			_nestedReporter.MessageRemoved += new NestedActivityReporter.MessageRemovedHandler(nestedActivityReporter_MessageRemoved);
			_nestedReporter.MessageUpdated += new NestedActivityReporter.MessageUpdatedHandler(nestedActivityReporter_MessageUpdated);
		}

		public void Reset()
		{
			// Drops all messages. The next AddMessage recreates the declaration and the root
			// element.
			_doc = new XmlDocument();
		}

		public bool Save()
		{
			if (Utils.IsBlank(_currentFilePath))
			{
				_currentFilePath = getFilePath();
			}
			return Save(_currentFilePath);
		}

		public bool Save(string path)
		{
			// The wait happens before the try block, and the finally block always releases the
			// mutex, even when the save fails.
			__mutex.WaitOne();
			bool retVal = true;
			try
			{
				if (_doc != null)
				{
					// The old file is deleted first so that the save fully replaces it. Any
					// failure makes the method return false.
					if (File.Exists(path))
					{
						File.Delete(path);
					}

					_doc.Save(path);
				}
			}
			catch
			{
				retVal = false;
			}
			finally
			{
				__mutex.ReleaseMutex();
			}


			return retVal;
		}

		/// <summary>
		/// Gets or sets whether the report is written to disk after each update
		/// </summary>
		public bool SaveOnEveryUpdate
		{
			get { return _saveOnEveryUpdate; }
			set { _saveOnEveryUpdate = value; }
		}

		public int MaxLogFilesToCreate
		{
			get { return _maxLogFilesToCreate; }
			set
			{
				// Capped at 500 log files. There is no lower bound, and 0 or less allows only the
				// base name.
				if (value > 500)
				{
					_maxLogFilesToCreate = 500;
				}
				else
				{
					_maxLogFilesToCreate = value;
				}
			}
		}

		#region Properties
		public XmlDocument XmlDocument
		{
			get { return _doc; }
		}
		#endregion


		#region Private methods

		private string getFilePath()
		{
			// Takes the first free name. If all are taken, it deletes the oldest file and tries
			// again. As a last resort it uses the bare path.
			string retVal = generateUniqueFileName();

			if (Utils.IsBlank(retVal))
			{
				deleteOldestLogFile();

				retVal = generateUniqueFileName();

				if (Utils.IsBlank(retVal))
				{
					retVal = _filePath;
				}
			}

			return retVal;
		}

		private string generateUniqueFileName()
		{
			// Names run path.xml, path_1.xml and so on up to path_N.xml, where N is the maximum.
			// With the default of 5, that allows 6 names.
			string fileName = _filePath + xmlFileExtension;
			int fileNameDisriminator = 0;
			// The search stops at the first name that does not exist, so a gap is reused before
			// any later names.
			while (File.Exists(fileName) && (fileNameDisriminator < _maxLogFilesToCreate))
			{
				fileNameDisriminator++;
				fileName = _filePath + "_" + fileNameDisriminator + xmlFileExtension;
			}

			if (File.Exists(fileName))
			{
				fileName = "";
			}

			return fileName;
		}

		private void deleteOldestLogFile()
		{
			try
			{
				string fileName = _filePath + xmlFileExtension;
				string fileNameDelete = "";

				//	get the current time
				DateTime oldestTime = DateTime.Now;
				int fileNameDisriminator = 0;

				//	walk throuogh all possible log files
				while (File.Exists(fileName) && (fileNameDisriminator < _maxLogFilesToCreate))
				{
					DateTime fileTime = File.GetLastWriteTime(fileName);

					//	if this file time is older than the oldest time, mark it for deletion
					if (fileTime < oldestTime)
					{
						oldestTime = fileTime;
						fileNameDelete = fileName;
					}

					fileNameDisriminator++;
					fileName = _filePath + "_" + fileNameDisriminator + xmlFileExtension;
				}

				if (!Utils.IsBlank(fileNameDelete))
				{
					File.Delete(fileNameDelete);
				}
			}
			catch (System.Exception e)
			{
				Logging.LogException(e, "Unable to clean up log files.");
			}
		}
		#endregion

		#region Nested Activity Reporter Event Handlers
		private void nestedActivityReporter_MessageAdded(string parentKey, string key, string message,
			ReporterMessageType messageType, DateTime timeStamp, bool startTimed)
		{
			AddMessage(parentKey, key, message, messageType, timeStamp);
		}

		private void nestedActivityReporter_MessageUpdated(string parentKey, string key, string message,
			ReporterMessageType messageType, DateTime start, DateTime end, TimeSpan duration, bool append)
		{
			UpdateMessage(parentKey, key, message, messageType, start, end, duration);
		}

		private void nestedActivityReporter_MessageRemoved(string key)
		{
			RemoveMessage("", key);
		}
		#endregion

		#region Vanilla XML writer
		private void UpdateMessage(string parentPath, string key, string message,
			ReporterMessageType messageType, DateTime start, DateTime end, TimeSpan duration)
		{
			/*
			 * Find the node to update...
			 * 
			 * NOTE: parentPath consist of keys in a string separated by the period
			 * character.  For example:
			 * 
			 * "ParentMessage123.ChildMessage12324.ChildOfChildMessage3"
			 * 
			 * This indicates that ChildOfChildMessage3 should be a child of
			 * ChildMessage12324, which in turn should be a child of ParentMessage123
			 * 
			 */
			XmlNode parentNode = this._doc.DocumentElement;
			// findNode creates any missing element on the path. An unknown key therefore gets a
			// new, empty Message element and not a null node.
			XmlNode node = findNode(NestedActivityReporter.AppendKey(parentPath, key), parentNode);

			if (node != null)
			{
				XmlElement element = node as XmlElement;

				if (node.HasChildNodes)
				{
					foreach (XmlNode childNode in node.ChildNodes)
					{
						// Only an existing text child is replaced. An element with no text keeps
						// none.
						if (childNode.Name == "#text")
						{
							childNode.Value = message;
							break;
						}
					}
				}

				// Times are written with the current culture's formatting.
				element.SetAttribute(xmlAttrNameStart, start.ToString());
				element.SetAttribute(xmlAttrNameEnd, end.ToString());
				element.SetAttribute(xmlAttrNameDuration, duration.ToString());
				element.SetAttribute(xmlAttrNameStatus, messageType.ToString());
			}

			if (this._saveOnEveryUpdate)
				this.Save();
		}

		private void AddMessage(string parentPath, string key, string message,
			ReporterMessageType messageType, DateTime start)
		{
			if (_doc == null)
			{
				_doc = new XmlDocument();
			}

			XmlNode node = null;

			//	Create the root <SharePointConnectorMessages> element if it doesn't exist
			if (_doc.DocumentElement == null)
			{
				XmlNode docNode = _doc.CreateNode(XmlNodeType.XmlDeclaration, "", "");
				_doc.AppendChild(docNode);

				XmlElement docElement = _doc.CreateElement(xmlElementNameDocEl);
				// Both the date and the time use the current culture's short and long formats.
				docElement.SetAttribute(xmlAttrNameCreated, DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToLongTimeString());
				_doc.AppendChild(docElement);
			}

			/*
			 * Select the node to add the element to...
			 * 
			 * NOTE: parentPath consist of keys in a string separated by the period
			 * character.  For example:
			 * 
			 * "ParentMessage123.ChildMessage12324.ChildOfChildMessage3"
			 * 
			 * This indicates that ChildOfChildMessage3 should be a child of
			 * ChildMessage12324, which in turn should be a child of ParentMessage123
			 * 
			 */
			node = _doc.DocumentElement;
			// Ancestors missing from parentPath are created as Message elements that have only a
			// Key.
			node = findNode(parentPath, node);
			if (node != null)
			{
				XmlElement element = _doc.CreateElement(xmlElementNameMsg);
				element.SetAttribute(xmlAttrNameKey, key);
				element.SetAttribute(xmlAttrNameStart, start.ToString());
				element.SetAttribute(xmlAttrNameStatus, messageType.ToString());
				element.InnerText = message;
				node.AppendChild(element);
			}

			if (this._saveOnEveryUpdate)
				this.Save();
		}

		private void RemoveMessage(string parentPath, string key)
		{
		}

		private XmlNode findNode(string parentPath, XmlNode parentNode)
		{
			if (parentPath != "")
			{
				// Only the first character of KeyPathDelimeter is used as the separator.
				string[] parentIDs = parentPath.Split(NestedActivityReporter.KeyPathDelimeter.ToCharArray()[0]);

				string parentKey = "";
				//	walk through the text of the parent tree
				XmlNode tempParentNode = null;
				for (int ix = 0; ix < parentIDs.Length; ix++)
				{
					parentKey = parentIDs[ix];

					//	keys may be ditched in the split if there are two delimeters next to each
					//	other, so be sure to check for blank keys
					if (parentKey != "")
					{
						tempParentNode = null;
						// Only direct children are searched, so a key is unique only within its
						// parent.
						foreach (XmlNode childNode in parentNode.ChildNodes)
						{
							XmlElement childElement = childNode as XmlElement;
							if (childElement != null && childElement.Name == xmlElementNameMsg &&
								childElement.GetAttribute(xmlAttrNameKey) == parentKey)
							{
								tempParentNode = childElement;
								break;
							}
						}

						if (tempParentNode == null)
						{
							XmlElement element = _doc.CreateElement(xmlElementNameMsg);
							element.SetAttribute(xmlAttrNameKey, parentKey);
							tempParentNode = element;
							parentNode.AppendChild(tempParentNode);
						}

						parentNode = tempParentNode;
					}
				}
			}

			return parentNode;
		}
		#endregion Vanilla XML writer


		#region Members
		private NestedActivityReporter _nestedReporter;
		private XmlDocument _doc;
		private string _filePath = "";
		private bool _saveOnEveryUpdate;
		private int _maxLogFilesToCreate = 5;
		private string _currentFilePath = "";
		#endregion
	}
}
