using System;
using System.Runtime.InteropServices;

namespace Elnerex.UsageLog.Client.Environment
{
    /// <summary>
    /// This interface defines the methods to be used to access AddInsInfo object
    /// </summary>
    [Guid("63B8E24A-23B8-437E-81EE-E25D8A60A116")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAddInsInfo
    {
        /// <summary>
        /// Also exposed as a method besides the AddIns setter, for COM callers that set the whole
        /// array in one call.
        /// </summary>
        void SetAddIns(string[] addIns);
        /// <summary>
        /// A sequential list of add-ins
        /// </summary>
        string[] AddIns { get; set; }
    }
}
