/*
 * Declares the COM interface to a task's scheduling and cost data in the host. Dates, priority,
 * completion, resources, the milestone flag and the units are plain read/write properties.
 * Durations, efforts and per-resource loads and costs go through methods that take the unit or a
 * resource name as an argument. Several read-only bool flags stand beside values that cannot
 * express absence on their own, and ResourcesCost and TotalCost are getters only.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

namespace Elnerex.MindManager.Interop
{
    [ComImport]
    [TypeIdentifier]
    [Guid("A77662D8-D9A7-45A7-808A-B850CB94C935")]
    public interface ITask
    {
        [DispId(21)]
        bool IsValid
        {
            [DispId(21)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
        }

        /// <summary>
        /// A DateTime cannot be null, so this property alone cannot signal an absent date;
        /// HasStartDate is a separate bool getter beside it.
        /// </summary>
        [DispId(30)]
        DateTime StartDate
        {
            [DispId(30)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(30)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }

        /// <summary>
        /// DueDate is paired the same way as StartDate: it is a non-nullable DateTime, with
        /// HasDueDate as a separate read-only bool.
        /// </summary>
        [DispId(31)]
        DateTime DueDate
        {
            [DispId(31)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(31)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }

        [DispId(33)]
        MmTaskPriority Priority
        {
            [DispId(33)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(33)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }

        /// <summary>
        /// Complete is a plain int with no range declared here, so whatever value is set reaches
        /// the host unchanged.
        /// </summary>
        [DispId(34)]
        int Complete
        {
            [DispId(34)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(34)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }

        /// <summary>
        /// Resources is a single BSTR string, not a collection. Per-resource loads and costs are
        /// addressed by passing a resource string to the GetResourceDLoad, SetResourceDLoad and
        /// GetResourceCost methods.
        /// </summary>
        [DispId(36)]
        string Resources
        {
            [DispId(36)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(36)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: MarshalAs(UnmanagedType.BStr)]
            [param: In]
            set;
        }

        [DispId(38)]
        bool IsEmpty
        {
            [DispId(38)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
        }

        /// <summary>
        /// DurationUnit is a read/write property, while GetDuration and GetDurationDouble also take
        /// a unit on each call, so the caller picks the unit per read.
        /// </summary>
        [DispId(39)]
        MmDurationUnit DurationUnit
        {
            [DispId(39)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(39)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }

        /// <summary>
        /// The int and double readers share a unit argument marshaled as a 4-byte I4 value. There
        /// is no Duration property, so duration is written only through SetDurationDouble.
        /// </summary>
        [DispId(100)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        int GetDuration([In] [MarshalAs(UnmanagedType.I4)] MmDurationUnit unit);

        [DispId(100001)]
        bool Milestone
        {
            [DispId(100001)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(100001)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }

        [DispId(100002)]
        bool HasStartDate
        {
            [DispId(100002)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
        }

        [DispId(100003)]
        bool HasDueDate
        {
            [DispId(100003)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
        }

        /// <summary>
        /// Effort mirrors duration: EffortUnit is a property, HasEffort is a read-only flag,
        /// GetEffort and GetEffortDouble read effort in a chosen unit, and SetEffortDouble is the
        /// only writer.
        /// </summary>
        [DispId(101001)]
        MmDurationUnit EffortUnit
        {
            [DispId(101001)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(101001)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }

        [DispId(101002)]
        bool HasEffort
        {
            [DispId(101002)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
        }

        [DispId(101101)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        int GetEffort([In] [MarshalAs(UnmanagedType.I4)] MmDurationUnit unit);

        /// <summary>
        /// Only GeneralCost has a setter; ResourcesCost and TotalCost are read-only through this
        /// interface.
        /// </summary>
        [DispId(200001)]
        double GeneralCost
        {
            [DispId(200001)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(200001)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }

        [DispId(200002)]
        double ResourcesCost
        {
            [DispId(200002)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
        }

        [DispId(200003)]
        double TotalCost
        {
            [DispId(200003)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
        }

        [DispId(200101)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        double GetResourceDLoad([In] [MarshalAs(UnmanagedType.BStr)] string resource);

        /// <summary>
        /// SetResourceDLoad takes the resource string and then a double. GetResourceDLoad reads the
        /// value back by the same string key.
        /// </summary>
        [DispId(200102)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void SetResourceDLoad([In] [MarshalAs(UnmanagedType.BStr)] string resource, [In] double resourceLoad);

        [DispId(200103)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        double GetResourceCost([In] [MarshalAs(UnmanagedType.BStr)] string resource);

        /// <summary>
        /// defaultUnit has a C# default, so CalculateDurationUnit(90) sends 90 minutes with
        /// MmDurationUnit.mmDurationUnitDay as the second argument. The result is an
        /// MmDurationUnit, not a converted amount.
        /// </summary>
        [DispId(200104)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        MmDurationUnit CalculateDurationUnit([In] int durationInMinutes, [In] [MarshalAs(UnmanagedType.I4)] MmDurationUnit defaultUnit = MmDurationUnit.mmDurationUnitDay);

        [DispId(200105)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        double GetDurationDouble([In] [MarshalAs(UnmanagedType.I4)] MmDurationUnit unit);

        [DispId(200106)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        double GetEffortDouble([In] [MarshalAs(UnmanagedType.I4)] MmDurationUnit unit);

        /// <summary>
        /// In both double setters the unit comes before the value, unlike SetResourceDLoad, where
        /// the string key comes first. DispIds 211101 and 211102 overlap with IRelationships but
        /// are resolved per interface.
        /// </summary>
        [DispId(211101)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void SetDurationDouble([In] [MarshalAs(UnmanagedType.I4)] MmDurationUnit unit, [In] double duration);

        [DispId(211102)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void SetEffortDouble([In] [MarshalAs(UnmanagedType.I4)] MmDurationUnit unit, [In] double effort);
    }
}
