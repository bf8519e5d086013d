/*
 * Declares the COM types the add-in uses to talk to the host: one document interface and three
 * event delegate signatures. The interface is imported, not implemented. Each member carries a
 * dispatch ID and marshaling rules, so calls go to the host's COM object. TypeIdentifier ties each
 * type to the host's type library by GUID and name, so the runtime treats these declarations as
 * equivalent to the host's own types.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

// ReSharper disable once CheckNamespace
namespace Elnerex.MindManager.Interop
{
    [TypeIdentifier("1e1d4af9-6640-49c1-a33b-8ce8b47c9785", "Elnerex.MindManager.Interop.ICommandEvents_ClickEventHandler")]
    public delegate void ICommandEvents_ClickEventHandler();

    /// <summary>
    /// Both flags are passed by reference, so the handler overwrites them; the export command
    /// always clears pChecked and sets pEnabled from its enabled check.
    /// </summary>
    [TypeIdentifier("1e1d4af9-6640-49c1-a33b-8ce8b47c9785", "Elnerex.MindManager.Interop.ICommandEvents_UpdateStateEventHandler")]
    public delegate void ICommandEvents_UpdateStateEventHandler([In, Out] ref bool pEnabled, [In, Out] ref bool pChecked);

    [ComImport, TypeIdentifier, Guid("4E860C54-F02D-4550-B416-C37D553EE5E6")]
    public interface IDocument : IBaseObject
{
    /// <summary>
    /// IndexerName exposes this indexer as Attributes; the result is keyed by a namespace URI
    /// string passed as a BSTR.
    /// </summary>
    [IndexerName("Attributes")]
    [DispId(1004)]
    CustomAttributes this[[In, MarshalAs(UnmanagedType.BStr)] string pNamespaceUri]
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(1004)]
        [return: MarshalAs(UnmanagedType.Interface)]
        get;
    }

    /// <summary>
    /// The getter and setter share DispId 30; dispatch tells property get from put by call kind,
    /// not by ID.
    /// </summary>
    [DispId(30)]
    string Name
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(30)]
        [return: MarshalAs(UnmanagedType.BStr)]
        get;
        [MethodImpl(MethodImplOptions.InternalCall), DispId(30)]
        [param: In, MarshalAs(UnmanagedType.BStr)]
        set;
    }

    [DispId(34)]
    string Path
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(34)]
        [return: MarshalAs(UnmanagedType.BStr)]
        get;
    }

    [DispId(36)]
    Selection Selection
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(36)]
        [return: MarshalAs(UnmanagedType.Interface)]
        get;
    }

    /// <summary>
    /// SpecialName with a get_ prefix declares an indexed-property getter, which C# cannot express
    /// directly; omitting the argument passes false.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall), SpecialName, DispId(43)]
    [return: MarshalAs(UnmanagedType.Interface)]
    Topics get_FloatingTopics([In] bool includeFiltered = false);

    [DispId(60002)]
    ExternalDocument ExternalDocument
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(60002)]
        [return: MarshalAs(UnmanagedType.Interface)]
        get;
    }

    [DispId(70001)]
    bool IsBrowsable
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(70001)]
        get;
        [MethodImpl(MethodImplOptions.InternalCall), DispId(70001)]
        [param: In]
        set;
    }

	 [DispId(70002)]
     Topic VisibleCentralTopic
     {
         [MethodImpl(MethodImplOptions.InternalCall), DispId(70002)]
         [return: MarshalAs(UnmanagedType.Interface)]
         get;
         [MethodImpl(MethodImplOptions.InternalCall), DispId(70002)]
         [param: In, MarshalAs(UnmanagedType.Interface)]
         set;
     }

    [DispId(91001)]
    Calendar Calendar
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(91001)]
        [return: MarshalAs(UnmanagedType.Interface)]
        get;
    }

    [DispId(112003)]
    string MjServiceID
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(112003)]
        [return: MarshalAs(UnmanagedType.BStr)]
        get;
    }
}

    /// <summary>
    /// The handler reports its outcome through pSucceeded; the export command sets it to the result
    /// of Execute for this document and file name.
    /// </summary>
    [TypeIdentifier("1e1d4af9-6640-49c1-a33b-8ce8b47c9785", "Elnerex.MindManager.Interop.IExportFilterEvents_ExportEventHandler")]
    public delegate void IExportFilterEvents_ExportEventHandler([In, MarshalAs(UnmanagedType.Interface)] Document pDocument, [In, MarshalAs(UnmanagedType.BStr)] string pFileName, out bool pSucceeded);
}
