/*
 * Exposes to COM one export call that takes a document and a target filename.
 */
#region

using System.Runtime.InteropServices;
using Elnerex.MindManager.Interop;

#endregion

namespace Elnerex.MmPlayerExport
{
    [ComVisible(true)]
    public interface IPlayerExport
    {
        bool Export(Document document, string filename);
    }
}
