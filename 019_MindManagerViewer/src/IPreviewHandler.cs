using System;
using System.Runtime.InteropServices;
using System.Drawing;

// This interface is used to embed a Preview Handler in the MM Task Pane
[ComImport]
[Guid("8895b1c6-b41f-4c1c-a562-0d564250836f")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
interface IPreviewHandler
{
    // Associate the preview handler with a preview window.
    void SetWindow(IntPtr hwnd, ref Rectangle rect);
    // Tell preview hander to update size & position of the window.
    void SetRect(ref Rectangle rect);
    // Ask preview handler to start drawing the contents.
    void DoPreview();
    // Ask the preview handler to unload its contents and release resources.
    void Unload();
    // Ask the preview handler to move focus to its window.
    void SetFocus();
    // Ask the preview handler what control has the focus.
    void QueryFocus(out IntPtr phwnd);
    // Called by the host to inform the preview handler that one of the it's 
    // windows has a message available.
    void TranslateAccelerator(ref MSG pmsg);
}
