using System;

namespace Elnerex.MmExcel.Core
{
	/// <summary>
	/// Level options
	/// </summary>
	public partial class ImportOptions : ICloneable
	{
		/// <summary>
		/// Level options
		/// </summary>
		[Serializable]
		public class LevelOptions : ICloneable
		{
			/// <summary>
			/// Allow duplicates
			/// </summary>
			public bool AllowDuplicates { get; set; }

			/// <summary>
			/// Skip empty cells
			/// </summary>
			public bool SkipEmptyCells { get; set; }


			#region Methods

			/// <summary>
			/// Copy configuration from other object
			/// </summary>
			public void Copy(LevelOptions options)
			{
				// Copies values only; the caller's LevelOptions instance is not shared.
				AllowDuplicates = options.AllowDuplicates;
				SkipEmptyCells = options.SkipEmptyCells;
			}

			/// <summary>
			/// Copy data from an import layout level descriptor
			/// </summary>
			public void Copy(ImportLayout.Level level)
			{
				// Takes only the two level flags from a layout level, the reverse of
				// ImportLayout.Level.CopyOptions.
				AllowDuplicates = level.AllowDuplicates;
				SkipEmptyCells = level.SkipEmptyCells;
			}


			/// <summary>
			/// Copy settings
			/// </summary>
			object ICloneable.Clone()
			{
				// Clone goes through Copy, so a new field added here must also be copied in both
				// Copy methods.
				var clone = new LevelOptions();
				clone.Copy(this);

				return clone;
			}

			/// <summary>
			/// Clone object instance
			/// </summary>
			public LevelOptions Clone()
			{
				return ((ICloneable)this).Clone() as LevelOptions;
			}
			#endregion
		}
	}
}
