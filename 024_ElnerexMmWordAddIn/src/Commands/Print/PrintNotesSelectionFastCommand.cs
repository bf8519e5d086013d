/*
 * Two commands print the notes of the selected topics through PrintUtils.PrintNotes, with and
 * without quick print. Both log failures rather than rethrowing, and both are enabled only while
 * the active map has selected topics.
 */
using System;
using Elnerex.AddInLibrary;
using Elnerex.MmWordAddIn.Core;

namespace Elnerex.MmWordAddIn.Commands.Print
{
	internal class PrintNotesSelectionFastCommand : CommandBase
	{
		private WordAddIn m_addIn = null;

		public PrintNotesSelectionFastCommand(WordAddIn addIn)
		{
			m_addIn = addIn;
		}

		protected override void Execute()
		{
			try
			{
				PrintUtils.PrintNotes(m_addIn, isWholeMap: false, isQuickPrint: true);
			}
			catch (Exception ex)
			{
				this.Logger.LogException(ex);
			}
		}

		protected override void Update(ref bool isEnabled, ref bool isChecked)
		{
			// Defaults to disabled; an exception from the active map or its selection check is
			// logged and keeps it that way.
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

	internal class PrintNotesSelectionCommand : CommandBase
	{
		private WordAddIn m_addIn = null;

		public PrintNotesSelectionCommand(WordAddIn addIn)
		{
			m_addIn = addIn;
		}

		protected override void Execute()
		{
			try
			{
				PrintUtils.PrintNotes(m_addIn, isWholeMap: false, isQuickPrint: false);
			}
			catch (Exception ex)
			{
				this.Logger.LogException(ex);
			}
		}

		protected override void Update(ref bool isEnabled, ref bool isChecked)
		{
			// Same enabling rule as the quick variant above.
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
