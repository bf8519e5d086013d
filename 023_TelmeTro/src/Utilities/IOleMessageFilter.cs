using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System;

namespace TelmeTro.Utilities
{
    /// <summary>
    /// Standard COM IOleMessageFilter; the guid and IUnknown layout must match the system
    /// definition exactly.
    /// </summary>
    [ComImport, Guid("00000016-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    interface IOleMessageFilter
    {
        /// <summary>
        /// PreserveSig keeps the raw int return, since the filter's return value is a status code
        /// and must not be turned into an exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int HandleInComingCall(int dwCallType,     //Type of the incoming call
            IntPtr hTaskCaller,                    //Handle to the task that contains caller's thread
            int dwTickCount,                       //Elapsed tick count (ms)
            IntPtr lpInterfaceInfo);               //Type info of the interface

        /// <summary>
        /// A negative return cancels the rejected call; zero or more is the retry delay in
        /// milliseconds.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int RetryRejectedCall(IntPtr hTaskCallee,  //Thread ID of the callee
            int dwTickCount,                       //Elapsed tick count (ms)
            int dwRejectType);                     //Callee's Rejection

        /// <summary>
        /// The return value tells COM how to treat a message that arrives while an outgoing call is
        /// waiting.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int MessagePending(IntPtr hTaskCallee,     //Thread ID of the callee
            int dwTickCount,                       //Elapsed tick count (ms)
            int dwPendingType);                    //Call Type 
    }
}
