using System;
using System.Runtime.InteropServices;

namespace Elnerex.UsageLog.Client.Environment
{
    /// <summary>
    /// This interface defines the methods to be used to access QatInfo object
    /// </summary>
    [Guid("9D2C6E41-5B7A-4F3E-8C21-4A6B0E7D1F32")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IQatInfo
    {
        /// <summary>
        /// Sets the array of QAT command IDs
        /// </summary>
        void SetContents(string[] contents);
        /// <summary>
        /// The command IDs in the QAT, in order
        /// </summary>
        string[] Contents { get; set; }
    }
}
