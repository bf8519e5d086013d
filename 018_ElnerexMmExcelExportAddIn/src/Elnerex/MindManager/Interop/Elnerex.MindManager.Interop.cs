namespace Elnerex.MindManager.Interop
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

#if INTEROP_DUPLICATE_COPY // left out: ITopic is built from 008's Mmapi.cs (members merged there)
    /// <summary>
    /// Local COM type-equivalence declaration: the Guid must match the host's interface exactly, or
    /// casts from host objects fail at run time.
    /// </summary>
    [Guid("2B9C5AF5-3DA0-4600-BC9F-E697394A4FA6"), ComImport, TypeIdentifier]
    public interface ITopic : IDocumentObject
    {
        /// <summary>
        /// Each DispId must match the host's dispatch member; calls are routed by these ids, so
        /// member order and names do not matter but the numbers do.
        /// </summary>
        [DispId(2002)]
        Document Document { [MethodImpl(MethodImplOptions.InternalCall), DispId(2002)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        [DispId(0x23)]
        bool IsCentralTopic { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x23)] get; }

        /// <summary>
        /// Exposed as an indexer named SubTopics; when includeFiltered is false, topics hidden by
        /// the host's filter are left out.
        /// </summary>
        [IndexerName("SubTopics"), DispId(0x27)]
        Topics this[[In] bool includeFiltered = false] { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x27)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        [DispId(0x29)]
        Topic ParentTopic { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x29)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        /// <summary>
        /// Settable through COM; the parameter is marshalled as an interface pointer.
        /// </summary>
        [DispId(50)]
        Task Task { [MethodImpl(MethodImplOptions.InternalCall), DispId(50)] [return: MarshalAs(UnmanagedType.Interface)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(50)] [param: In, MarshalAs(UnmanagedType.Interface)] set; }

        /// <summary>
        /// Strings cross the COM boundary as BSTR in both directions.
        /// </summary>
        [DispId(0x35)]
        string Text { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x35)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(0x35)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        [DispId(0xea6c)]
        DataContainer DataContainer { [MethodImpl(MethodImplOptions.InternalCall), DispId(0xea6c)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        [DispId(0x11171)]
        bool IsVisibleCentralTopic { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x11171)] get; }
    }
#endif

#if INTEROP_DUPLICATE_COPY // left out: MmDataContainerType is built from 008's Mmapi.cs
    /// <summary>
    /// Values must match the host's type library; they start at 1, so 0 is not a valid member.
    /// </summary>
    [TypeIdentifier("1e1d4af9-6640-49c1-a33b-8ce8b47c9785", "Elnerex.MindManager.Interop.MmDataContainerType")]
    public enum MmDataContainerType
    {
        mmDataContainerTypeNone = 1,
        mmDataContainerTypeCustom = 2,
        mmDataContainerTypeTable = 3,
        mmDataContainerTypeCustomProperties = 4
    }
#endif

    [TypeIdentifier("1e1d4af9-6640-49c1-a33b-8ce8b47c9785", "Elnerex.MindManager.Interop.MmDurationUnit")]
    public enum MmDurationUnit
    {
        mmDurationUnitHour = 1,
        mmDurationUnitDay = 2,
        mmDurationUnitWeek = 3,
        mmDurationUnitMonth = 4,
        mmDurationUnitMinute = 5
    }

    [TypeIdentifier("1e1d4af9-6640-49c1-a33b-8ce8b47c9785", "Elnerex.MindManager.Interop.MmFileDialogType")]
    public enum MmFileDialogType
    {
        mmFileDialogOpen = 1,
        mmFileDialogSaveAs = 2,
        mmFileDialogFilePicker = 3,
        mmFileDialogFolderPicker = 4,
        /// <summary>Insert a file into the active map (the host's import dialog).</summary>
        mmFileDialogInsertFile = 5
    }

#if INTEROP_DUPLICATE_COPY // left out: MmTaskPriority is built from 020's MmAddInLibraryInterop.cs
    /// <summary>
    /// Values run from 0 for no priority through 9, so the numeric value equals the priority
    /// number.
    /// </summary>
    [TypeIdentifier("1e1d4af9-6640-49c1-a33b-8ce8b47c9785", "Elnerex.MindManager.Interop.MmTaskPriority")]
    public enum MmTaskPriority
    {
        mmTaskPriorityNone,
        mmTaskPriority1,
        mmTaskPriority2,
        mmTaskPriority3,
        mmTaskPriority4,
        mmTaskPriority5,
        mmTaskPriority6,
        mmTaskPriority7,
        mmTaskPriority8,
        mmTaskPriority9
    }
#endif
}
