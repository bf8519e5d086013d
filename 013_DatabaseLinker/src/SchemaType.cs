/*
 * Describes one kind of data source connection and keeps a shared registry of them in
 * Component.schemaTypes, where each entry is identified by its uri. LoadSchemaTypeFile reads an
 * entry from XML and then calls UpdateInformation, because serverType and informationText are not
 * stored in the file and must be derived from the uri. AddSchemaType adds an entry only when no
 * entry with the same uri exists, and it can also write the entry to the user folder through
 * SaveSchemaType. Entries sort by name and then by providerName.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using DatabaseLinker.Properties;

namespace DatabaseLinker
{
	/// <summary>
	/// Contains information loaded from the "schemaTypes" folder,
	/// </summary>
	[Serializable]
	public class SchemaType : IComparable
	{
		/// <summary>
		/// Not serialized. UpdateInformation recomputes this field and informationText from uri
		/// after every load.
		/// </summary>
		[XmlIgnore]
		public ServerType serverType;
		[XmlIgnore]
		public string informationText;
		/// <summary>
		/// Acts as the identity key. HasSchemaType, GetSchemaType and AddSchemaType all match
		/// entries on uri, and UpdateInformation switches on it.
		/// </summary>
		[XmlAttribute]
		public string uri;
		[XmlAttribute]
		public string name;
		[XmlAttribute]
		public string providerName;
		[XmlAttribute]
		public bool enabled;
		[XmlAttribute]
		public string connectionString;
		public Options Options;
		public HideData HideData;
		
		/// <summary>
		/// Contains information for the tables in a Schema Type.
		/// </summary>
		public List<SchemaInfo> SchemaInfos;

		/// <summary>
		/// Does a linear search on name and returns the first match, or null if there is none.
		/// SchemaInfos must not be null.
		/// </summary>
		public SchemaInfo this[String schemaName]
		{
			get
			{
				foreach (SchemaInfo si in SchemaInfos)
				{
					if (si.name == schemaName)
						return si;
				}
				return null;
			}
		}

		/// <summary>
		/// XmlSerializer calls this constructor before it sets members, so any member missing from
		/// a loaded file keeps these defaults.
		/// </summary>
		public SchemaType()
		{
			Options = new Options();
			HideData = new HideData();
			SchemaInfos = new List<SchemaInfo>();
			enabled = true;
			connectionString = string.Empty;
			serverType = ServerType.DataSource;
			informationText = Resources.StringsConnectionHelpGeneric;
		}

		public override string ToString()
		{
			return name;
		}
		
		/// <summary>
		/// For example, the csv uri gives Folder with the CSV help text, and an unknown uri falls
		/// to DataSource with the generic help.
		/// </summary>
		public void UpdateInformation()
		{
			switch (uri)
			{
				case "uri:elnerex.mindmanager.databaselinker.schemas.mysql":
					serverType = ServerType.Server;
					informationText = Resources.StringsConnectionHelpMySql;
					break;
				case "uri:elnerex.mindmanager.databaselinker.schemas.excel.97-2003":
					serverType = ServerType.File;
					informationText = Resources.StringsConnectionHelpExcel;
					break;
				case "uri:elnerex.mindmanager.databaselinker.schemas.excel.2007":
					serverType = ServerType.File;
					informationText = Resources.StringsConnectionHelpExcel;
					break;
				case "uri:elnerex.mindmanager.databaselinker.schemas.csv":
					serverType = ServerType.Folder;
					informationText = Resources.StringsConnectionHelpCsv;
					break;
				case "uri:elnerex.mindmanager.databaselinker.schemas.access.2007":
					serverType = ServerType.File;
					informationText = Resources.StringsConnectionHelpAccess;
					break;
				case "uri:elnerex.mindmanager.databaselinker.schemas.access.97-2003":
					serverType = ServerType.File;
					informationText = Resources.StringsConnectionHelpAccess;
					break;
				default:
					serverType = ServerType.DataSource;
					informationText = Resources.StringsConnectionHelpGeneric;
					break;
			}
			// If a resource string is empty, the generic help text is used instead.
			if (informationText == string.Empty)
				informationText = Resources.StringsConnectionHelpGeneric;
		}
		/// <summary>
		/// Returns true only when the entry was added. A null entry, or one whose uri is already
		/// registered, returns false and changes nothing. For a name "X", the file is written to
		/// UserDir, then the schema-type folder, then "\X" followed by the extension.
		/// </summary>
		public static bool AddSchemaType(SchemaType schemaType, bool save)
		{
			if (schemaType != null)
			{
				bool exists = SchemaType.HasSchemaType(Component.schemaTypes, schemaType.uri);
				if (!exists)
				{
					Component.schemaTypes.Add(schemaType);
					if (save)
						SchemaType.SaveSchemaType(schemaType, Elnerex.Utility.UserDir + DatabaseLinker.FolderSchemaType + @"\" + schemaType.name + DatabaseLinker.ExtensionSchemaType);
				}
				return !exists;
			}
			else
				return false;
		}

		/// <summary>
		/// Overwrites fileName. Any failure shows a warning instead of throwing.
		/// </summary>
		public static void SaveSchemaType(SchemaType schemaType, String fileName)
		{
			try
			{
				XmlSerializer s = new XmlSerializer(typeof(SchemaType));

				TextWriter w = new StreamWriter(fileName);
				s.Serialize(w, schemaType);
				w.Close();
			}
			catch
			{
				Elnerex.Utility.ShowWarning(Resources.ErrorSaveSchemaType);
			}
		}

		/// <summary>
		/// Returns null when the file cannot be read or deserialized, because the exception is
		/// swallowed.
		/// </summary>
		public static SchemaType LoadSchemaTypeFile(String fileName)
		{
			SchemaType result = null;
			try
			{
				XmlSerializer des = new XmlSerializer(typeof(SchemaType));
				TextReader r = new StreamReader(fileName);
				result = (SchemaType)des.Deserialize(r);
				result.UpdateInformation();
				r.Close();
			}
			catch
			{
			}
			return result;
		}

		/// <summary>
		/// Matches on uri, not name. Returns the first hit, or null if there is none.
		/// </summary>
		public static SchemaType GetSchemaType(String schemaTypeName)
		{
			foreach (SchemaType x in Component.schemaTypes)
			{
				if (x.uri == schemaTypeName)
				{
					return x;
				}
			}
			return null;
		}

		public static bool HasSchemaType(List<SchemaType> schemaTypes, String schemaTypeName)
		{
			foreach (SchemaType x in schemaTypes)
			{
				if (x.uri == schemaTypeName)
				{
					return true;
				}
			}
			return false;
		}

		#region IComparable Members

		/// <summary>
		/// Sorts by name, using providerName to break ties. An argument that is not a SchemaType,
		/// including null, throws ArgumentException.
		/// </summary>
		public int CompareTo(object obj)
		{
			if (obj is SchemaType)
			{
				SchemaType st = (SchemaType)obj;
				if (name.CompareTo(st.name) == 0)
				{
					return providerName.CompareTo(st.providerName);
				}
				return name.CompareTo(st.name);
			}

			throw new ArgumentException();
		}
		#endregion
	}
}
