// Stands in for the host's type library (Elnerex.MindManager.Interop): a host declaration that no part holds,
// written from its callers with only the members they call. Add a member here when a part calls one.
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Elnerex.MindManager.Interop
{
    /// <summary>Raised before the host opens a link (Application.LinkManager); an add-in may cancel and show it itself.</summary>
    public interface LinkManager
    {
        event ILinkManagerEvents_BeforeHyperlinkOpenedEventHandler BeforeHyperlinkOpened;
        event ILinkManagerEvents_BeforeUrlOpenedEventHandler BeforeUrlOpened;
        event ILinkManagerEvents_BeforeAttachmentOpenedEventHandler BeforeAttachmentOpened;
    }

    public delegate void ILinkManagerEvents_BeforeHyperlinkOpenedEventHandler(Document pDocument, Topic pTopic, Hyperlink pHyperlink, ref bool pCancel);
    public delegate void ILinkManagerEvents_BeforeUrlOpenedEventHandler(string pUrl, ref bool pCancel);
    public delegate void ILinkManagerEvents_BeforeAttachmentOpenedEventHandler(Document pDocument, Topic pTopic, Attachment pAttachment, ref bool pCancel);
}
