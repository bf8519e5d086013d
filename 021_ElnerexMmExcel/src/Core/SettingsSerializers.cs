/*
 * Contracts for storing and loading export settings, import options, import presets and import
 * settings. Import options can be saved or loaded in part through an ImportOptionsKind, which
 * defaults to All. A preset's Serialize reports success as a bool.
 */
namespace Elnerex.MmExcel.Core
{
	internal interface IExportSettingsSerializer
	{
		bool HasSettings { get; }

		void Serialize(ExportSettings settings);
		ExportSettings Deserialize();
	}

	internal interface IImportOptionsSerializer
	{
		bool HasSettings { get; }

		void Serialize(ImportOptions settings, ImportOptionsKind serializationKind = ImportOptionsKind.All);
		ImportOptions Deserialize(ImportOptionsKind serializationKind = ImportOptionsKind.All);
	}

	internal interface IImportPresetSerializer
	{
		bool Serialize(ImportPreset preset);
		ImportPreset Deserialize();
	}

	internal interface IImportSettingsSerializer
	{
		bool HasSettings { get; }

		void Serialize(ImportSettings settings);
		ImportSettings Deserialize();
	}
}
