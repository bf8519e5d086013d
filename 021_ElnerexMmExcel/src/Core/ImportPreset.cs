/*
 * Wraps an import layout so it can be stored as a preset.
 */
using System;
using System.Linq;
using Elnerex.AddInLibrary.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Elnerex.MmExcel.Core
{
	/// <summary>
	/// Import preset
	/// </summary>
	[Serializable]
	public class ImportPreset
	{
		#region Values

		/// <summary>
		/// Import layout
		/// </summary>
		public ImportLayout Layout { get; set; } = new ImportLayout();

		#endregion


		/// <summary>
		/// Kept out of JSON. True only when both the layout and its level list exist and hold at
		/// least one level.
		/// </summary>
		[JsonIgnore]
		internal bool IsValid => Layout?.Levels?.Any() ?? false;
	}
}
