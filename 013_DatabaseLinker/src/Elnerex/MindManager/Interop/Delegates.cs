/*
 * Declares the event callback signatures for the command and business-type COM events, each tagged
 * with a TypeIdentifier so the runtime treats it as equivalent to a delegate with the same scope
 * and identifier in another assembly.
 */
using System.Runtime.InteropServices;

namespace Elnerex.MindManager.Interop
{
    // Define the signatures for the event handlers

    [TypeIdentifier("1E1D4AF9-6640-49C1-A33B-8CE8B47C9785", "Elnerex.MindManager.Interop.ICommandEvents_ClickEventHandler")]
    public delegate void ICommandEvents_ClickEventHandler();

    /// <summary>
    /// Both flags are passed by reference in both directions, so a handler sets the command's
    /// enabled and checked state by assigning to them.
    /// </summary>
    [TypeIdentifier("1E1D4AF9-6640-49C1-A33B-8CE8B47C9785", "Elnerex.MindManager.Interop.ICommandEvents_UpdateStateEventHandler")]
    public delegate void ICommandEvents_UpdateStateEventHandler([In][Out] ref bool pEnabled, [In][Out] ref bool pChecked);

    /// <summary>
    /// The document and topic arrive marshaled as COM interface pointers.
    /// </summary>
    [TypeIdentifier("1E1D4AF9-6640-49C1-A33B-8CE8B47C9785", "Elnerex.MindManager.Interop.IBusinessTypeEvents_BusinessTopicAddedEventHandler")]
    public delegate void IBusinessTypeEvents_BusinessTopicAddedEventHandler([In, MarshalAs(UnmanagedType.Interface)]Document pDocument, [In, MarshalAs(UnmanagedType.Interface)]Topic pTopic);

    [TypeIdentifier("1E1D4AF9-6640-49C1-A33B-8CE8B47C9785", "Elnerex.MindManager.Interop.IBusinessTypeEvents_RefreshEventHandler")]
    public delegate void IBusinessTypeEvents_RefreshEventHandler([In, MarshalAs(UnmanagedType.Interface)]Document pDocument, [In, MarshalAs(UnmanagedType.Interface)]Topic pTopic);

}
