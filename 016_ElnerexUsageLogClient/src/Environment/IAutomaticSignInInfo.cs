using System;
using System.Runtime.InteropServices;

namespace Elnerex.UsageLog.Client.Environment
{
    /// <summary>
    /// This interface defines the methods to access whether the user signs in automatically
    /// </summary>
    [Guid("2A6D8C14-9F3B-4E5D-A7C2-6B0E1D9F3A76")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAutomaticSignInInfo
    {
        /// <summary>
        /// Whether the user has selected to be signed in automatically
        /// </summary>
        Boolean AutomaticSignIn { get; set; }
    }
}
