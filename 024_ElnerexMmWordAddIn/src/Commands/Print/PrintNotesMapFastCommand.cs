/*
 * Two always-enabled commands print the notes of the whole map through PrintUtils.PrintNotes, one
 * with quick print and one without; any failure is logged instead of rethrown.
 */
using System;
using Elnerex.AddInLibrary;
using Elnerex.MmWordAddIn.Core;

namespace Elnerex.MmWordAddIn.Commands.Print
{
	internal class PrintNotesMapFastCommand : CommandBase
	{
		private WordAddIn m_addIn = null;

		public PrintNotesMapFastCommand(WordAddIn addIn)
		{
			m_addIn = addIn;
		}

		protected override void Execute()
		{
			try
			{
				PrintUtils.PrintNotes(m_addIn, isWholeMap: true, isQuickPrint: true);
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

	internal class PrintNotesMapCommand : CommandBase
	{
		private WordAddIn m_addIn = null;

		public PrintNotesMapCommand(WordAddIn addIn)
		{
			m_addIn = addIn;
		}

		protected override void Execute()
		{
			try
			{
				// Setting isQuickPrint to false is the only difference from the class above.
				PrintUtils.PrintNotes(m_addIn, isWholeMap: true, isQuickPrint: false);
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
