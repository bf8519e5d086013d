using System.Runtime.InteropServices;

namespace Elnerex.MindManager.Interop
{
    /// <summary> Event callback delegate. </summary>
    public delegate void IEventEvents_FireEventHandler([In] int eventFlag, [In] MmEventTime time, [In, MarshalAs(UnmanagedType.IDispatch)] object pSource, [In, Out, MarshalAs(UnmanagedType.Struct)] ref object pExtra);
}
