using System.Runtime.InteropServices;

namespace Elnerex.MindManager.Interop
{
    /// <summary>
    /// Values must match the host interop library's numbering; the type identifier ties this local
    /// copy to that type.
    /// </summary>
    [TypeIdentifier("1e1d4af9-6640-49c1-a33b-8ce8b47c9785", "Elnerex.MindManager.Interop.MmDirectory")]
    public enum MmDirectory
    {
        mmDirectoryApplication = 1,
        mmDirectorySystem = 2,
        mmDirectoryMyMaps = 3,
        mmDirectoryTemplates = 4,
        mmDirectoryImages = 5,
        mmDirectoryBackgroundImages = 6,
        mmDirectoryIcons = 7,
        mmDirectoryShapes = 8,
        mmDirectoryMapParts = 9,
        mmDirectoryStyles = 10,
        mmDirectoryMapMarkerLists = 11,
        mmDirectoryMacros = 12,
        mmDirectoryLocal = 13
    }

    //
    // Summary:
    //     Specifies the type of file dialog.
    [TypeIdentifier("1e1d4af9-6640-49c1-a33b-8ce8b47c9785", "Elnerex.MindManager.Interop.MmFileDialogType")]
    public enum MmFileDialogType
    {
        mmFileDialogOpen = 1,
        mmFileDialogSaveAs = 2,
        mmFileDialogFilePicker = 3,
        mmFileDialogFolderPicker = 4
    }

    //
    // Summary:
    //     Represents a handler for the Click event of a MindManager object.
    [TypeIdentifier("1e1d4af9-6640-49c1-a33b-8ce8b47c9785", "Elnerex.MindManager.Interop.ICommandEvents_ClickEventHandler")]
    public delegate void ICommandEvents_ClickEventHandler();

    //
    // Summary:
    //     Represents a handler for the UpdateState event of a MindManager object.
    [TypeIdentifier("1e1d4af9-6640-49c1-a33b-8ce8b47c9785", "Elnerex.MindManager.Interop.ICommandEvents_UpdateStateEventHandler")]
    public delegate void ICommandEvents_UpdateStateEventHandler([In] [Out] ref bool pEnabled, [In] [Out] ref bool pChecked);

    //
    // Summary:
    //     Represents a handler for the Export event of a MindManager object.
    [TypeIdentifier("1e1d4af9-6640-49c1-a33b-8ce8b47c9785", "Elnerex.MindManager.Interop.IExportFilterEvents_ExportEventHandler")]
    public delegate void IExportFilterEvents_ExportEventHandler([In] [MarshalAs(UnmanagedType.Interface)] Document pDocument,
        [In] [MarshalAs(UnmanagedType.BStr)] string pFileName, out bool pSucceeded);
}
