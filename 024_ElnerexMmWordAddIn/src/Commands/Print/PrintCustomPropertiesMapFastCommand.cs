/*
 * Three commands print topic custom properties through PrintUtils.PrintProperties and differ only
 * in its two flags: whole map with quick print, whole map without it, and selection with quick
 * print. Print failures are logged, not rethrown. The map commands are always enabled; the
 * selection command is enabled only when the active map reports selected topics.
 */
using System;
using Elnerex.AddInLibrary;
using Elnerex.MmWordAddIn.Core;

namespace Elnerex.MmWordAddIn.Commands.Print
{
	internal class PrintCustomPropertiesMapFastCommand : CommandBase
	{
		private WordAddIn m_addIn = null;

		public PrintCustomPropertiesMapFastCommand(WordAddIn addIn)
		{
			m_addIn = addIn;
		}

		protected override void Execute()
		{
			try
			{
				PrintUtils.PrintProperties(m_addIn, isWholeMap: true, isQuickPrint: true);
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

	internal class PrintCustomPropertiesMapCommand : CommandBase
	{
		private WordAddIn m_addIn = null;

		public PrintCustomPropertiesMapCommand(WordAddIn addIn)
		{
			m_addIn = addIn;
		}

		protected override void Execute()
		{
			try
			{
				PrintUtils.PrintProperties(m_addIn, isWholeMap: true, isQuickPrint: false);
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

	internal class PrintCustomPropertiesSelectionFastCommand : CommandBase
	{
		private WordAddIn m_addIn = null;

		public PrintCustomPropertiesSelectionFastCommand(WordAddIn addIn)
		{
			m_addIn = addIn;
		}

		protected override void Execute()
		{
			try
			{
				PrintUtils.PrintProperties(m_addIn, isWholeMap: false, isQuickPrint: true);
			}
			catch (Exception ex)
			{
				this.Logger.LogException(ex);
			}
		}

		protected override void Update(ref bool isEnabled, ref bool isChecked)
		{
			// Starts false so that any exception while querying the active map leaves the command
			// disabled; the map reader is disposed after the check.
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
