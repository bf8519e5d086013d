/*
 * Import enumerations. ImportOptionsKind is a set of flags, where All combines the general and
 * level options into the value 3.
 */
using System;

namespace Elnerex.MmExcel.Core
{
	public enum ImportColumnType
	{
		Topic,
		Property,
		Note,
		TaskStartDate,
		TaskDueDate,
		Link
	};

	public enum ImportFormat { Excel, CSV };

	[Flags]
	internal enum ImportOptionsKind
	{
		GeneralOptions = 1,
		LevelOptions = 2,
		All = GeneralOptions | LevelOptions
	};
}
