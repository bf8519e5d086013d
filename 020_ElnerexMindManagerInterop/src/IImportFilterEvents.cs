/*
 * Declares the two callback signatures for import events: one takes a single file name, and the
 * other takes a source and a destination file name.
 */
namespace Elnerex.MindManager.Interop
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// pSucceeded is out, so every handler must assign it on every path before it returns; C#
    /// rejects a handler that can exit without setting it.
    /// </summary>
    [TypeIdentifier("1E1D4AF9-6640-49C1-A33B-8CE8B47C9785", "Elnerex.MindManager.Interop.IImportFilterEvents_ImportEventHandler")]
    public delegate void IImportFilterEvents_ImportEventHandler([MarshalAs(UnmanagedType.BStr), In] string pFileName, out bool pSucceeded);

    [TypeIdentifier("1E1D4AF9-6640-49C1-A33B-8CE8B47C9785", "Elnerex.MindManager.Interop.IImportFilterEvents_ImportToFileEventHandler")]
    public delegate void IImportFilterEvents_ImportToFileEventHandler([In, MarshalAs(UnmanagedType.BStr)] string pSrcFilename, [In, MarshalAs(UnmanagedType.BStr)] string pDstFilename, out bool pSucceeded);
}
