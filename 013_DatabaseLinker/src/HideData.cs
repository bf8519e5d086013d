/***********************************
 * HideData.cs
 ***********************************/

using System.Collections.Generic;
using System.Xml.Serialization;

namespace DatabaseLinker
{
	[System.Serializable()]
	public class HideData
	{
		/// <summary>
		/// Each database name is serialized as a Database element.
		/// </summary>
		[XmlArrayItem("Database")]
		public List<string> Databases;

		public List<Table> Tables;

		/// <summary>
		/// Both lists start empty, never null.
		/// </summary>
		public HideData()
		{
			Databases = new List<string>();
			Tables = new List<Table>();
		}
	}
}
