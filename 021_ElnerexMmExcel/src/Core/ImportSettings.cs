/*
 * Bundles the import source, layout and options, and derives source and layout facts through
 * null-tolerant computed properties that JSON skips. A source counts as local when its place id is
 * empty, and only then is the file system used for the folder, file name and existence checks.
 * Clone makes a deep copy through a JSON round trip.
 */
using System;
using System.IO;
using Newtonsoft.Json;

namespace Elnerex.MmExcel.Core
{
	/// <summary>
	/// Import settings
	/// </summary>
	[Serializable]
	public class ImportSettings : ICloneable
	{
		#region Values

		/// <summary>
		/// Source data
		/// </summary>
		public ImportSource Source { get; set; } = new ImportSource();

		/// <summary>
		/// Import layout
		/// </summary>
		public ImportLayout Layout { get; set; } = new ImportLayout();

		/// <summary>
		/// Import options
		/// </summary>
		public ImportOptions Options { get; set; } = new ImportOptions();

		#endregion


		#region Methods

		[JsonIgnore]
		internal string SourceInitialFolder => IsSourceLocal && !string.IsNullOrEmpty(Source?.SourcePath)
		? Path.GetDirectoryName(Source.SourcePath)
		: string.Empty;

		[JsonIgnore]
		internal bool IsSourceLocal => string.IsNullOrEmpty(SourcePlaceId);

		[JsonIgnore]
		internal string SourcePlaceId => Source?.SourcePlaceId ?? string.Empty;

		[JsonIgnore]
		internal string SourcePath => !string.IsNullOrEmpty(Source?.SourcePath) ? Source.SourcePath : string.Empty;

		[JsonIgnore]
		internal string SourceName
		{
			get
			{
				string val;
				if (!string.IsNullOrEmpty(Source?.SourceName))
				{
					val = Source.SourceName;
				}
				else
				{
					// The path's file name is used only for local sources; a remote source with no
					// stored name gives an empty string.
					val = IsSourceLocal ? Path.GetFileName(SourcePath) : string.Empty;
				}

				return val;
			}
		}

		[JsonIgnore]
		internal int SourceSheetIndex => Source?.SheetIndex ?? 0;

		[JsonIgnore]
		internal string SourceRange => Source?.Range?.Range ?? string.Empty;

		/// <summary>
		/// A missing Range object or an empty range string both count as the whole range.
		/// </summary>
		[JsonIgnore]
		internal bool SourceWholeRange => string.IsNullOrEmpty(SourceRange);

		[JsonIgnore]
		internal bool IsLayoutValid => Layout?.IsValid ?? false;

		/// <summary>
		/// A local source must exist on disk, while a remote one only needs a non-empty path.
		/// </summary>
		[JsonIgnore]
		internal bool IsSourceExists => IsSourceLocal ? File.Exists(SourcePath) : !string.IsNullOrEmpty(SourcePath);

		[JsonIgnore]
		internal int HeaderGridIndex => Layout?.Header?.GridIndex ?? 0;


		/// <summary>
		/// Replaces a null Layout with an empty one so later code can use it directly. An existing
		/// layout is kept as is.
		/// </summary>
		internal void EnusureLayout()
		{
			if (Layout == null)
				Layout = new ImportLayout();
		}


		/// <summary>
		/// Clone object instance
		/// </summary>
		public object Clone()
		{
			// Deep clone through a JSON round trip
			var settings = new JsonSerializerSettings
			{
				Converters = {
					new ImportPresetSerializer.DataColumnReadConverter(),
					new ImportPresetSerializer.LevelReadConverter()
				}
			};
			var output = JsonConvert.SerializeObject(this);
			// Reading back with GetType() keeps the runtime type. The two read converters are
			// needed because DataColumn is abstract and Level.Data holds abstract columns, which
			// Json.NET cannot build without them.
			var clone = JsonConvert.DeserializeObject(output, GetType(), settings);

			return clone;
		}

		#endregion
	}
}
