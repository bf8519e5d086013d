namespace Elnerex.MindManager.Interop
{
    using System;
    using System.Runtime.InteropServices;
    
    /// <summary>
    /// Stock MindManager directories.
    /// </summary>
    [TypeIdentifier("1E1D4AF9-6640-49C1-A33B-8CE8B47C9785", "Elnerex.MindManager.Interop.MmDirectory")]
    public enum MmDirectory
    {
        /// <summary>
        /// MindManager installation directory
        /// </summary>
        /// <remarks>Remote Place Supported</remarks>
        mmDirectoryApplication = 1,

        /// <summary>
        /// Shared System directory
        /// </summary>
        mmDirectorySystem = 2,

        /// <summary>
        /// My Maps directory
        /// </summary>
        mmDirectoryMyMaps = 3,

        /// <summary>
        /// Templates directory
        /// </summary>
        /// <remarks>Remote Place Supported</remarks>
        mmDirectoryTemplates = 4,

        /// <summary>
        /// Images directory
        /// </summary>
        mmDirectoryImages = 5,

        /// <summary>
        /// Background Images directory
        /// </summary>
        mmDirectoryBackgroundImages = 6,

        /// <summary>
        /// Icons directory
        /// </summary>
        /// <remarks>Remote Place Supported</remarks>
        mmDirectoryIcons = 7,

        /// <summary>
        /// Shapes directory
        /// </summary>
        mmDirectoryShapes = 8,

        /// <summary>
        /// Map Parts directory
        /// </summary>
        /// <remarks>Remote Place Supported</remarks>
        mmDirectoryMapParts = 9,

        /// <summary>
        /// Styles directory
        /// </summary>
        mmDirectoryStyles = 10,

        /// <summary>
        /// Map Markers directory
        /// </summary>
        mmDirectoryMapMarkerLists = 11,

        /// <summary>
        /// Macros directory
        /// </summary>
        mmDirectoryMacros = 12,

        /// <summary>
        /// Local Backpack directory
        /// </summary>
        mmDirectoryLocal = 13,

        /// <summary>
        /// Blank Templates directory
        /// </summary>
        mmDirectoryBlankTemplates = 14,

        /// <summary>
        /// Local Templates directory
        /// </summary>
        mmDirectoryLocalTemplates = 15,

        /// <summary>
        /// Conditional Formatting directory
        /// </summary>
        mmDirectoryConditionalFormatting = 16,

        /// <summary>
        /// My Templates directory
        /// </summary>
        mmDirectoryMyTemplates = 17,

        /// <summary>
        /// My Themes directory
        /// </summary>
        /// <remarks>Obsolete in V12</remarks>
        mmDirectoryMyThemes = 18,

        /// <summary>
        /// My Slide Decks directory
        /// </summary>
        mmDirectoryMySlideDeck = 19,

        /// <summary>
        /// The first enum value.
        /// </summary>
        MM_DIRECTORY_TYPE_LOWER_ENUM = mmDirectoryApplication,

        /// <summary>
        /// The last enum value.
        /// </summary>
        MM_DIRECTORY_TYPE_UPPER_ENUM = mmDirectoryMySlideDeck
    }
}
