/*
 * Enumerations the wizard UI uses for level and navigation commands, text alignments, and image
 * sets for map elements, properties, tags and task info. All are numbered from zero in declaration
 * order.
 */
namespace Elnerex.MmExcel.UI
{
	internal enum LevelCommands
	{
		Down,
		Up,
		Remove,
		Add,
		Settings,
		AutoCalcOn,
		AutoCalcOff
	};

	internal enum MapElementsImages
	{
		FloatingTopic,
		Callout,
		Relationship,
		Notes,
		Hyperlink,
		Comment,
		Numbering
	};

	internal enum NavigationCommands { Back, PresetSave, Options };

	internal enum PropertiesImages { General };

	internal enum TagsImages { General };

	internal enum TaskInfoImages
	{
		Priority,
		Progress,
		Resources,
		Milestone,
		Cost,
		StartDate,
		DueDate,
		Duration,
		Effort,
		Dependency
	};

	internal enum TextAlignments
	{
		HorizontalLeft,
		HorizontalCenter,
		HorizontalRight,
		VerticalTop,
		VerticalCenter,
		VerticalBottom
	};
}
