/*
 * Always-enabled command that prints the map outline through PrintUtils.PrintOutline without quick
 * print, logging any exception rather than letting it escape.
 */
using System;
using Elnerex.AddInLibrary;
using Elnerex.MmWordAddIn.Core;

namespace Elnerex.MmWordAddIn.Commands.Print
{
	internal class PrintOutlineCommand : CommandBase
	{
		private WordAddIn m_addIn = null;

		public PrintOutlineCommand(WordAddIn addIn)
		{
			m_addIn = addIn;
		}

		protected override void Execute()
		{
			try
			{
                PrintUtils.PrintOutline(m_addIn, isQuickPrint: false);
			}
			catch (Exception ex)
			{
				this.Logger.LogException(ex);
			}
		}

		protected override void Update(ref bool isEnabled, ref bool isChecked)
		{
			isEnabled = true;
		}
	}
}
