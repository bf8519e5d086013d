namespace Elnerex.MmExcel.Core.ImportViews
{
    /// <summary>
    /// The level commands of the import's field mapping (written from the controls that show them).
    /// </summary>
    internal static class LevelView
    {
        /// <summary>The images of the level commands strip (AssetsManager.GetLevelCommandsSmallImages), as LevelControl uses them.</summary>
        internal enum ImageIndex
        {
            Down = 0,
            Up = 1,
            Delete = 2,
            AddData = 3,
            Options = 4
        }
    }
}
