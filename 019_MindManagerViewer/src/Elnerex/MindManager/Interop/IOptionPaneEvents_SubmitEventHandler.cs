namespace Elnerex.MindManager.Interop
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Event handler for the Submit event.
    /// </summary>
    /// <param name="pOptionPane">The option pane that raised the event. </param>
    [TypeIdentifier("1E1D4AF9-6640-49C1-A33B-8CE8B47C9785", "Elnerex.MindManager.Interop.IOptionPaneEvents_SubmitEventHandler")]
    public delegate void IOptionPaneEvents_SubmitEventHandler([In, MarshalAs (UnmanagedType.Interface)] OptionPane pOptionPane);
}
