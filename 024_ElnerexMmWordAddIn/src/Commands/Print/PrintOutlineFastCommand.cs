/*
 * Always-enabled command that prints the map outline through PrintUtils.PrintOutline with quick
 * print set, logging any exception instead of rethrowing it.
 */
using System;
using Elnerex.AddInLibrary;
using Elnerex.MmWordAddIn.Core;

namespace Elnerex.MmWordAddIn.Commands.Print
{
    internal class PrintOutlineFastCommand : CommandBase
    {
        private WordAddIn m_addIn = null;

        public PrintOutlineFastCommand(WordAddIn addIn)
        {
            m_addIn = addIn;
        }

        protected override void Execute()
        {
			try
			{
                PrintUtils.PrintOutline(m_addIn, isQuickPrint: true);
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
