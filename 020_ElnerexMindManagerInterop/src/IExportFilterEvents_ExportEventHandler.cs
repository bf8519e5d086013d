using System.Runtime.InteropServices;

namespace Elnerex.MindManager.Interop
{
    /// <summary> Export event callback delegate. </summary>
    public delegate void IExportFilterEvents_ExportEventHandler([In, MarshalAs(UnmanagedType.Interface)] Document pDocument, [In, MarshalAs(UnmanagedType.BStr)]string pFileName, out bool pSucceeded);
}
