/*
 * Base for export commands that need the add-in. It keeps the WordAddIn and its logger, and never
 * marks the command checked. The command is enabled only when the base check passes and the active
 * map exists and is browsable.
 */
using Elnerex.AddInLibrary;

namespace Elnerex.MmWordAddIn.Commands
{
    internal abstract class AddInExportCommand : ExportCommandBase
    {
        #region AddInExportCommand Constructors

        public AddInExportCommand(WordAddIn addIn)
            : base(addIn.Application)
        {
            AddIn = addIn;
            Logger = addIn.Logger;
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

        public override bool IsCommandEnabled()
        {
            // Check the Base class
            bool enabled = base.IsCommandEnabled();

            // If enabled, go on with the test at this class level
            if (enabled)
            {
                using (IMapReader mapReader = Application.ActiveMap)
                {
                    // A null active map yields false, so the command stays disabled when no map is
                    // open.
                    enabled = mapReader?.Browsable ?? false;
                }
            }
            return enabled;
        }

        #endregion
    }
}
