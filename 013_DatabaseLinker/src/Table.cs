using System;
using System.Xml.Serialization;

namespace DatabaseLinker
{
	/// <summary>
	/// Contains information of a database table.
	/// </summary>
	[Serializable]
	public class Table
	{
		/// <summary>
		/// Serialized as &lt;Table database="..."&gt;name&lt;/Table&gt;.
		/// </summary>
		[XmlAttribute]
		public string database;
		[XmlText]
		public string name;
	}
}
