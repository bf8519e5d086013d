// Stands in for the host's type library (Elnerex.MindManager.Interop): a host declaration that no part holds,
// written from its callers with only the members they call. Add a member here when a part calls one.
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Elnerex.MindManager.Interop
{
    /// <summary>A command the add-in registers (coclass interface over ICommand with its events).</summary>
    public interface Command : ICommand, ICommandEvents_Event { }

    public partial interface ICommand
    {
        /// <summary>Name sent with the command's feedback events.</summary>
        string FeedbackName { get; set; }
        /// <summary>The add-in (ProgId) and name the command was added under (Commands.Add).</summary>
        string RegisteredAddInName { get; }
        string RegisteredName { get; }
        void Delete();
        /// <summary>Whether the add-in changes the caption and menu visibility later (009).</summary>
        bool Mutable { get; set; }
        /// <summary>Label sent with the command's feedback events (e.g. a toggle's state).</summary>
        string FeedbackLabel { get; set; }
        /// <summary>Whether the host sets the callback context (the document) before raising the command's events.</summary>
        bool AutomaticCallbackContext { get; set; }
    }
}
