using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Elnerex.MmExcel.Core
{
	/// <summary>
	/// Import source data
	/// </summary>
	[Serializable]
	public class ImportSource : FileSource
	{
		/// <summary>
		/// Source data: range information
		/// </summary>
		public class ImportRange
		{
			/// <summary>
			/// Constructor
			/// </summary>
			public ImportRange()
			{
				// An empty range means the whole sheet in ImportSettings.SourceWholeRange; the
				// Range object itself is not created by ImportSource and can be null.
				Range = string.Empty;
			}

			/// <summary>
			/// Cell reference model
			/// </summary>
			[JsonConverter(typeof(StringEnumConverter))]
			public CellReferenceModel ReferenceModel { get; set; }

			/// <summary>
			/// Address range reference
			/// </summary>
			public string Range { get; set; }
		}

		#region Values

		/// <summary>
		/// Sheet index
		/// </summary>
		public int SheetIndex { get; set; }

		/// <summary>
		/// Range information
		/// </summary>
		public ImportRange Range { get; set; }

		#endregion
	}
}
