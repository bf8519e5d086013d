/*
 * Signature of a command's click event handler: no arguments and no result.
 */
namespace Elnerex.MindManager.Interop
{
    using System.Runtime.InteropServices;

    [TypeIdentifier("1E1D4AF9-6640-49C1-A33B-8CE8B47C9785", "Elnerex.MindManager.Interop.ICommandEvents_ClickEventHandler")]
    public delegate void ICommandEvents_ClickEventHandler();
}
