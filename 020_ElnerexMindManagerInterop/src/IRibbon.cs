/*
 * Declares the read-only COM interface to the host's ribbon: one getter returns its tab collection
 * as an interface pointer, and the other returns a double image scale factor.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

namespace Elnerex.MindManager.Interop
{
    [ComImport]
    [TypeIdentifier]
    [Guid("D0EE3FDD-3F7F-4D60-A68C-B5563F7006B9")]
    public interface IRibbon
    {
        [DispId(70002)]
        Elnerex.MindManager.Interop.RibbonTabs Tabs { [DispId(70002)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        [DispId(201001)]
        double ImageScaleFactor
        {
            [DispId(201001)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
        }
    }
}
