/*
 * Declares a COM-visible contract for exporting a map document to a named file.
 */
using System.Runtime.InteropServices;
using Elnerex.MindManager.Interop;

namespace Elnerex.MmHtmlViewer
{
    [ComVisible(true)]
    interface IMmHtmlViewer
    {
        bool Export(Document document, string filename);
    }
}
