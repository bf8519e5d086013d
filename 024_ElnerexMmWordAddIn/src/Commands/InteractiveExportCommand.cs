/*
 * Backstage entry for exporting a map to Word: it sets the tooltip and the small and large icon
 * paths, resolving the two image file names below through AddInUtilities.ImagePath.
 */
using Elnerex.AddInLibrary;

namespace Elnerex.MmWordAddIn.Commands
{
    /// <summary>
    /// Interface command on the backstage to export map to Word application behavior.
    /// </summary>
    internal class InteractiveExportCommand : InteractiveCommand
    {
        #region InteractiveExportCommand Constructors

        public InteractiveExportCommand(object context)
            : base(context)
        {
            ToolTip = Properties.Resources.WordBackstageExportTooltip;
            ImagePath = AddInUtilities.ImagePath(c_wordImageFilename);
            LargeImagePath = AddInUtilities.ImagePath(c_wordLargeImageFilename);
        }

        #endregion

        #region Protected Member Data

        /// <summary>
        /// The import backstage entry declares the same file names.
        /// </summary>
        protected const string c_wordImageFilename = "MmWord.png";
        protected const string c_wordLargeImageFilename = "MmWordLarge.png";

        #endregion
    }
}
