/*
 * Declares the COM interface through which .NET code reaches a relationship object in the host.
 * The runtime's wrapper routes each property access to the native object and selects it by the
 * DispId on the member and on each accessor. It extends IDocumentObject and adds two settable
 * connection shapes, two read-only connected objects, two callout topic collections, a dependency
 * type and a lock flag.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

namespace Elnerex.MindManager.Interop
{
    /// <summary>
    /// ComImport and the Guid make the runtime treat this as a native interface with that IID, and
    /// TypeIdentifier lets it match by Guid with equal interface types declared in other
    /// assemblies. Declaration order sets the vtable slots used by early-bound calls, so members
    /// must not be reordered.
    /// </summary>
    [ComImport]
    [TypeIdentifier]
    [Guid("EE84F8F0-D4F2-47E7-AE2D-D00BB749B8FE")]
    public interface IRelationship : Elnerex.MindManager.Interop.IDocumentObject
    {
        /// <summary>
        /// The BSTR result is converted to a managed string, and with no setter the value can only
        /// be read here.
        /// </summary>
        [DispId(1002)]
        string Guid { [DispId(1002)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        [DispId(31)]
        MmConnectionShape Shape1
        {
            [DispId(31)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(31)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }

        [DispId(32)]
        MmConnectionShape Shape2
        {
            [DispId(32)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(32)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }

        [DispId(35)]
        Elnerex.MindManager.Interop.IDocumentObject ConnectedObject1 { [DispId(35)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        [DispId(36)]
        Elnerex.MindManager.Interop.IDocumentObject ConnectedObject2 { [DispId(36)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        [DispId(52001)]
        Elnerex.MindManager.Interop.Topics AllCalloutTopics { [DispId(52001)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        [DispId(52002)]
        Elnerex.MindManager.Interop.Topics UnfilteredCalloutTopics { [DispId(52002)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        /// <summary>
        /// DependencyType and IsLocked expose only getters, so this interface cannot change either
        /// value.
        /// </summary>
        [DispId(191001)]
        MmDependencyType DependencyType
        {
            [DispId(191001)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
        }

        [DispId(221001)]
        bool IsLocked
        {
            [DispId(221001)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
        }
    }
}
