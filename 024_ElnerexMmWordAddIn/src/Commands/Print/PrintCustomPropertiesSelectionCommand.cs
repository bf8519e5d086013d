/*
 * Prints custom properties of the selected topics through PrintUtils.PrintProperties without quick
 * print and logs failures. It is enabled only while the active map has selected topics, and any
 * error during that check leaves it disabled.
 */
using System;
using Elnerex.AddInLibrary;
using Elnerex.MmWordAddIn.Core;

namespace Elnerex.MmWordAddIn.Commands.Print
{
	internal class PrintCustomPropertiesSelectionCommand : CommandBase
	{
		private WordAddIn m_addIn = null;

		public PrintCustomPropertiesSelectionCommand(WordAddIn addIn)
		{
			m_addIn = addIn;
		}

		protected override void Execute()
		{
			try
			{
				PrintUtils.PrintProperties(m_addIn, isWholeMap: false, isQuickPrint: false);
			}
			catch (Exception ex)
			{
				this.Logger.LogException(ex);
			}
		}

		protected override void Update(ref bool isEnabled, ref bool isChecked)
		{
			isEnabled = false;
			try
			{
				using (IMapReader mapReader = m_addIn.Application.ActiveMap)
				{
					isEnabled = mapReader.HasSelectedTopics();
				}
			}
			catch (Exception ex)
			{
				this.Logger.LogException(ex);
			}
		}
	}
}
