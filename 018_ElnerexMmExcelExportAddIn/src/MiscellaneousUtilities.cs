/*
 * Declares shared delegates and enums: layout kinds, bit-flag lock options, and callbacks over
 * tree nodes or data with row and column positions.
 */
namespace Elnerex.MmExcelExportAddIn
{
    using System;

    internal delegate T GetDataDelegate<S, T>(S source) where S: class where T: class;

    internal enum LayoutType
    {
        OutlinedLayout = 1,
        TableLayout,
        PivotLayout
    }

    /// <summary>
    /// Header and TaskInfo take implicit values 1 and 2, so each option is one bit; Header|TaskInfo
    /// is 3.
    /// </summary>
    [Flags]
    internal enum LockableOptions
    {
        None,
        Header,
        TaskInfo,
        FloatingTopics = 4,
        CustomProperties = 8
    }

    internal delegate bool NodeAddedCallback<S, T>(TreeNode<S, T> node) where S: class where T: class;

    internal delegate bool ProcessNodeDataDelegate<T>(T data, int row, int column, int rowCount);
}
