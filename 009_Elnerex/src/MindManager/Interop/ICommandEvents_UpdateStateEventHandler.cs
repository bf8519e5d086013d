/*
 * Signature of the update-state handler; it may read and overwrite both ref flags to report the
 * enabled and checked state.
 */
namespace Elnerex.MindManager.Interop
{
    using System.Runtime.InteropServices;

    [TypeIdentifier("1E1D4AF9-6640-49C1-A33B-8CE8B47C9785", "Elnerex.MindManager.Interop.ICommandEvents_UpdateStateEventHandler")]
    public delegate void ICommandEvents_UpdateStateEventHandler([In, Out] ref bool pEnabled, [In, Out] ref bool pChecked);
}
