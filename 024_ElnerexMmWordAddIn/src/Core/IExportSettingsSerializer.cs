/*
 * Declares writing export and print settings and reading each back; no method takes a location, so
 * the implementer holds the store.
 */
namespace Elnerex.MmWordAddIn.Core
{
    using Elnerex.MmWordAddIn.Data;

    internal interface IExportSettingsSerializer
    {
        void Serialize(ExportSettings settings);

        void Serialize(PrintSettings settings);

        ExportSettings DeserializeExportSettings();

        PrintSettings DeserializePrintSettings();
    }
}
