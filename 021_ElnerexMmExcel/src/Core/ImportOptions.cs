using System;

namespace Elnerex.MmExcel.Core
{
	/// <summary>
	/// Import options
	/// </summary>
	[Serializable]
	public partial class ImportOptions : ICloneable
	{
		#region Values

		/// <summary>
		/// Auto calculate sums on properties
		/// </summary>
		public bool AutoSumOnProperties { get; set; } = true;

		/// <summary>
		/// Automatically create properties with units from numerical values
		/// </summary>
		public bool AutoAddNumericalProperties { get; set; } = true;

		/// <summary>
		/// Show advanced options
		/// </summary>
		public bool ShowAdvancedOptions { get; set; }

		/// <summary>
		/// Level options
		/// </summary>
		public LevelOptions Level { get; set; } = new LevelOptions();

		#endregion


		#region Methods

		/// <summary>
		/// Copy configuration from other object
		/// </summary>
		public void Copy(ImportOptions options)
		{
			// General options first, then level options; each part can also be copied on its own.
			CopyGeneralOptions(options);
			CopyLevelOptions(options);
		}

		/// <summary>
		/// Copy general configuration from other object
		/// </summary>
		public void CopyGeneralOptions(ImportOptions options)
		{
			AutoSumOnProperties = options.AutoSumOnProperties;
			AutoAddNumericalProperties = options.AutoAddNumericalProperties;
			ShowAdvancedOptions = options.ShowAdvancedOptions;
		}

		/// <summary>
		/// Copy level configuration from other object
		/// </summary>
		public void CopyLevelOptions(ImportOptions options)
		{
			// Copies values into the existing Level object instead of sharing the source instance,
			// so later edits to one side do not affect the other.
			Level.Copy(options.Level);
		}

		/// <summary>
		/// Copy level configuration from other object
		/// </summary>
		public void CopyLevelOptions(ImportLayout.Level level)
		{
			Level.Copy(level);
		}


		/// <summary>
		/// Copy settings
		/// </summary>
		object ICloneable.Clone()
		{
			// Clone reuses Copy, so any new option must also be added to the Copy methods to
			// survive cloning.
			var clone = new ImportOptions();
			clone.Copy(this);

			return clone;
		}

		/// <summary>
		/// Clone object instance
		/// </summary>
		public ImportOptions Clone()
		{
			return ((ICloneable)this).Clone() as ImportOptions;
		}
		#endregion
	}
}
