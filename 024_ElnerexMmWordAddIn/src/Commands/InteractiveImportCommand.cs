using Elnerex.AddInLibrary;

namespace Elnerex.MmWordAddIn.Commands
{
    /// <summary>
    /// Interface command on the backstage to import map to Word application
    /// and build a new map behavior.
    /// </summary>
    internal class InteractiveImportCommand : InteractiveCommand
    {
        #region InteractiveImportCommand Constructors

        /// <summary>
        /// Backstage entry for import; it sets caption, tooltip and images.
        /// </summary>
        public InteractiveImportCommand(object context)
            : base(context)
        { 
            Caption = Properties.Resources.WordBackstageImportCaption;
            ToolTip = Properties.Resources.WordBackstageImportTooltip;
            ImagePath = AddInUtilities.ImagePath(c_wordImageFilename);
            LargeImagePath = AddInUtilities.ImagePath(c_wordLargeImageFilename);
        }

        #endregion

        #region Protected Member Data

        protected const string c_wordImageFilename = "MmWord.png";
        protected const string c_wordLargeImageFilename = "MmWordLarge.png";

        #endregion
    }
}
