// Stands in for the host's type library (Elnerex.MindManager.Interop): a host declaration that no part holds,
// written from its callers with only the members they call. Add a member here when a part calls one.
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Elnerex.MindManager.Interop
{
    /// <summary>A file embedded in a topic.</summary>
    public interface Attachment
    {
        string FileName { get; }
        string Guid { get; }
        /// <summary>Saves the embedded file into a temporary folder of the host and answers its path.</summary>
        string Download();
        /// <summary>Opens the file as a click on it does; with pFireEvents the link manager's BeforeAttachmentOpened comes first (an add-in may cancel).</summary>
        void OpenAttachment(bool pFireEvents);
    }

    /// <summary>A topic's attachments, 1-based.</summary>
    public interface Attachments : IEnumerable
    {
        int Count { get; }
        Attachment this[int index] { get; }
    }
}
