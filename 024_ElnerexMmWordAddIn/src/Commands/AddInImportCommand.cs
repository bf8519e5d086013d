/*
 * Base for import commands that need the add-in: it keeps the WordAddIn for subclasses, feeds the
 * base enabled check straight into the command state and never marks the command checked.
 */
using Elnerex.AddInLibrary;
using Elnerex.IO.Log;

namespace Elnerex.MmWordAddIn.Commands
{
    internal abstract class AddInImportCommand : ImportCommandBase
    {
        #region AddInImportCommand Constructors

        internal AddInImportCommand(WordAddIn addIn)
            : base(addIn.Application)
        {
            AddIn = addIn;
        }

        #endregion

        #region Protected Member Data

        /// <summary>
        /// Gets AddIn class as WordAddIn type.
        /// </summary>
        protected WordAddIn AddIn { get; }

        #endregion

        #region CommandBase Overrides

        protected override void Update(ref bool isEnabled, ref bool isChecked)
        {
            isChecked = false;
            isEnabled = IsCommandEnabled();
        }

        #endregion
    }
}
