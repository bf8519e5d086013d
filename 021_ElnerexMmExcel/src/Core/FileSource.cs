using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Elnerex.MmExcel.Core
{
	/// <summary>
	/// Import source data
	/// </summary>
	[Serializable]
	public class FileSource
	{
		#region Initialization

		/// <summary>
		/// Constructor
		/// </summary>
		public FileSource()
		{
			// Every string starts empty rather than null, which the ImportSettings accessors rely
			// on for an unset source.
			SourcePlaceId = string.Empty;
			SourcePath = SourceName = string.Empty;
		}

		#endregion


		#region Values

		/// <summary>
		/// Source place identification
		/// </summary>
		public string SourcePlaceId { get; set; }

		/// <summary>
		/// Source file path (if local; otherwise can be empty)
		/// </summary>
		public string SourcePath { get; set; }

		/// <summary>
		/// Source name (when available)
		/// </summary>
		public string SourceName { get; set; }


		#endregion
	}
}
