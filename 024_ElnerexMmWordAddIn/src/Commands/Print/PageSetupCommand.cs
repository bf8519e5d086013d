/*
 * Lets the user edit the active map's stored page layout in the standard page setup dialog. Print
 * settings are read from the map and turned into PageSettings for the dialog. On OK, the chosen
 * orientation, margins, paper size and source tray are copied back into the same setup object and
 * serialized to the map. The command is always enabled, and nothing runs when no map is active.
 */
using System;
using Elnerex.AddInLibrary;
using Elnerex.MmWordAddIn.AddIn;
using System.Drawing.Printing;
using System.Windows.Forms;
using Elnerex.MmWordAddIn.Data;
using System.Drawing;
using Elnerex.MmWordAddIn.Core;

namespace Elnerex.MmWordAddIn.Commands.Print
{
	internal class PageSetupCommand : CommandBase
	{
		private WordAddIn m_addIn = null;

		public PageSetupCommand(WordAddIn addIn)
		{
			m_addIn = addIn;
		}

		protected override void Execute()
		{
			try
			{
				using (IMapReader mapReader = m_addIn.Application.ActiveMap)
				{
					if (mapReader != null)
					{
						RunPageSetup(mapReader);
					}
				}
			}
			catch (Exception ex)
			{
				// Any failure while reading, showing or saving is logged and not rethrown.
				this.Logger.LogException(ex);
			}
		}

		private void RunPageSetup(IMapReader mapReader)
		{
			using (var serializer = new MapSettingsSerializer(mapReader) { Logger = m_addIn.Logger })
			{
				var printSettings = serializer.DeserializePrintSettings();

				using (var pageSetupDialog = new PageSetupDialog())
				{
					var setupInfo = printSettings.PageSetup;

					// The application options are needed only to resolve the paper size and are
					// disposed once PageSettings is built.
					using (var options = m_addIn.Application.ApplicationOptions)
					{
						pageSetupDialog.PageSettings = new PageSettings
						{
							Landscape = !setupInfo.IsPortrait,
							PaperSize = PrintUtils.GetPaperSize(printSettings, options),
							Margins = new Margins(setupInfo.Margins.Left, setupInfo.Margins.Right,
													setupInfo.Margins.Top, setupInfo.Margins.Bottom),
							PaperSource = new PaperSource { RawKind = setupInfo.SourceTray }
						};
					}

					var result = pageSetupDialog.ShowDialog();

					if (result == DialogResult.OK)
					{
						// Update format of the page
						setupInfo.IsPortrait = !pageSetupDialog.PageSettings.Landscape;
						// Margins go back as a new object in the same left, right, top, bottom
						// order the dialog was given.
						setupInfo.Margins = new Margins(
							pageSetupDialog.PageSettings.Margins.Left,
							pageSetupDialog.PageSettings.Margins.Right,
							pageSetupDialog.PageSettings.Margins.Top,
							pageSetupDialog.PageSettings.Margins.Bottom);
						setupInfo.PaperSize = new Size(
							pageSetupDialog.PageSettings.PaperSize.Width,
							pageSetupDialog.PageSettings.PaperSize.Height
							);
						setupInfo.SourceTray = pageSetupDialog.PageSettings.PaperSource.RawKind;

						// Save settings
						serializer.Serialize(printSettings);
					}
				}
			}
		}

		protected override void Update(ref bool isEnabled, ref bool isChecked)
		{
			isEnabled = true;
		}
	}
}
