// Stands in for the host's type library (Elnerex.MindManager.Interop): a host declaration that no part holds,
// written from its callers with only the members they call. Add a member here when a part calls one.
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Elnerex.MindManager.Interop
{
    /// <summary>The host application (coclass interface over IApplication).</summary>
    public interface Application : IApplication { }

    public partial interface IApplication
    {
        string Name { get; }
        string Version { get; }
        int hWnd { get; }
        /// <summary>The window handle of the active map frame (owner of the add-ins' dialogs).</summary>
        int ActiveFrameHWnd { get; }
        int Left { get; }
        int Top { get; }
        int Width { get; }
        int Height { get; }
        /// <summary>Short language code, e.g. "en" for MindManagerLanguage "en-US".</summary>
        string MindManagerLanguageShort { get; }
        IFeedbackManager FeedbackManager { get; }
        FileDialog GetFileDialog(MmFileDialogType dialogType);
        /// <summary>Licence state: the stand-in answers expired.</summary>
        bool GetProductExpired();
        Options Options { get; }
        ControlStripTypeRegistry ControlStripTypeRegistry { get; }
        BusinessTypeRegistry BusinessTypeRegistry { get; }
        OptionPanes OptionPanes { get; }
        TaskPanes TaskPanes { get; }
        void SetCustomAttributeIsModifyingDocument(string pNamespaceUri, bool isModifying);
        void SetCustomAttributeEmitsUndoHistory(string pNamespaceUri, bool emitsUndo);
        void ShowHelp(int helpId);
        /// <summary>Trial state: the stand-in answers expired.</summary>
        bool GetTrialExpired();
        /// <summary>Raises the events before the host opens a hyperlink, URL or attachment.</summary>
        LinkManager LinkManager { get; }
        /// <summary>The 1-based item last chosen in a link submenu (a topic's several hyperlinks); 0 if none.</summary>
        int LastSubMenu { get; }
        /// <summary>The resource lists (people) add-ins register for task resources.</summary>
        CustomResourcesManager CustomResourcesManager { get; }
        /// <summary>The object of the loaded add-in with the ProgId; null when none is loaded.</summary>
        object GetAddInByProgramId(string pProgId);
    }
}
