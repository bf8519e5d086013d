/*
 * Options the add-in exposes to its commands: the import options serializer and a column separator
 * character.
 */
namespace Elnerex.MmExcel.Core
{
	internal interface IAddInOptions
	{
		IImportOptionsSerializer ImportOptionsSerializer { get; }

		char SystemColumnSeparatorOverride { get; }
	}
}
