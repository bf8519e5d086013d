/*
 * Runs a print of the current map. It reads print settings stored with the map, lets the user edit
 * them unless this is a quick print, and executes the print. The edited settings are written back
 * only after a non-quick print succeeds.
 */
using Elnerex.AddInLibrary;
using Elnerex.MmWordAddIn.AddIn;
using Elnerex.MmWordAddIn.Core.Interfaces;
using Elnerex.MmWordAddIn.Data;

namespace Elnerex.MmWordAddIn.Core.Printers
{
	internal class MapPrinter
	{
		private IMapReader m_mapReader;
		private IPrintExecutor m_printExecutor;
		private PrintSettings m_printSettings = new PrintSettings();

		internal ILogger Logger { get; set; }

		public MapPrinter(IMapReader mapReader, IPrintExecutor printExecutor)
		{
			m_mapReader = mapReader;
			m_printExecutor = printExecutor;
		}

		public void PrintMap(bool isQuickPrint)
		{
			if (m_mapReader == null)
			{
				return;
			}

			using (var serializer = new MapSettingsSerializer(m_mapReader, false) { Logger = Logger })
			{
				m_printSettings = serializer.DeserializePrintSettings();

				var shouldBeSerialized = true;

				// If the user cancels the print dialog, UpdatePrintSettings returns false and
				// neither printing nor saving happens.
				if (isQuickPrint == false)
				{
					shouldBeSerialized = m_printExecutor.UpdatePrintSettings(m_printSettings);
				}

				if (shouldBeSerialized && m_printExecutor.ExecutePrint(m_printSettings))
				{
					if (isQuickPrint == false)
					{
						serializer.Serialize(m_printSettings);
					}
				}
			}
		}
	}
}
