/*
 * Writes a task duration or effort column into the grid, with every value expressed in one unit
 * shared by the whole column. That unit comes from the export settings, or, when the settings say
 * None, from the lowest unit value used by the column's nodes. BuildTitle and Render each compute
 * it separately through GetCommonDurationUnit. Render then checks every value in that unit to
 * decide between integer cells and real cells, and how many decimals the real cells get.
 */
using Elnerex.AddInLibrary;
using Elnerex.AddInLibrary.Data;
using Elnerex.IO.Grid;
using Elnerex.IO.Grid.Excel;
using Elnerex.MmExcel.Properties;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Elnerex.MmExcel.Core.ExportViews
{
    #region Classes

    internal class TaskDurationColumnView : DataColumnView
    {
        #region Enums
        internal enum DateType
        {
            Duration,
            Effort
        }
        #endregion

        #region Member

        /// <summary>
        /// This is set once in the constructor and switches every method here between the
        /// Duration/DurationUnit and Effort/EffortUnit task fields.
        /// </summary>
        private DateType m_type;

        #endregion

        #region Constructors

        internal TaskDurationColumnView(
            ExportDataColumn column, IMapReader reader, IGridWriter writer, ExportSettings settings, DateType type)
            : base(column, reader, writer, settings)
        {
            m_type = type;
        }

        #endregion

        #region Properties

        /// <summary>
        /// 工期列
        /// </summary>
        internal bool IsDurationColumn => m_type == DateType.Duration;

        /// <summary>
        /// 工作量列
        /// </summary>
        internal bool IsEffortColumn => m_type == DateType.Effort;

        #endregion

        #region Methods

        internal override string BuildTitle()
        {
            string format = IsDurationColumn ? Resources.ColumnTitle_Duration_Format : Resources.ColumnTitle_Effort_Format;
            var columnDurationUnit = GetCommonDurationUnit(m_column, m_type);
            // When neither the settings nor any node supplies a unit, the title falls back to
            // workdays.
            var durationTitle = GetTaskDurationUnitTitle(columnDurationUnit ?? TaskDurationUnit.Workdays);

            return string.Format(format, durationTitle);
        }

        internal override bool Render()

        {
            bool res = true;
            int col = m_column.ColumnIndex;
            var commonDurationUnit = GetCommonDurationUnit(m_column, m_type);

            // When no unit can be found, nothing is written and Render returns true.
            if (commonDurationUnit != null)
            {
                bool columnDurationNumIsInteger = IsCommonDurationValueInteger(m_column, commonDurationUnit.Value, m_type);
                // The decimal places are the most that any value needs, capped at 3, so values 1.5
                // and 2.25 give 2 and a five-decimal value gives 3. GetMaxDecimalCount is only
                // reached when some value is non-integer, so its Max never runs on an empty
                // sequence.
                int decNum = !columnDurationNumIsInteger ? Math.Min(GetMaxDecimalCount(m_column, commonDurationUnit.Value, m_type), 3) : 0;

                foreach (var row in m_column.NodesByRows)
                {
                    int rowIndex = row.Key;
                    // The row's node is picked by having a unit, and its value is read in the
                    // common unit with 0 passed as the default.
                    var taskNode = row.Value.FirstOrDefault(n => IsDurationColumn ? n.Data?.Task?.DurationUnit != null : n.Data?.Task?.EffortUnit != null);

                    if (taskNode != null)
                    {
                        double duration = IsDurationColumn
                                    ? taskNode.Data.Task.Duration.GetValueOrDefault(commonDurationUnit.Value, 0)
                                    : taskNode.Data.Task.Effort.GetValueOrDefault(commonDurationUnit.Value, 0);

                        // In the integer case the value is rounded before the cast instead of
                        // truncated, so a value just below a whole number is not written one
                        // lower.
                        res = columnDurationNumIsInteger
                                    ? m_writer.SetCellIntegerValue(rowIndex, col, (int)Math.Round(duration))
                                    : m_writer.SetCellRealValue(rowIndex, col, duration, decNum);

                        if (!res)
                            break;
                    }
                }
            }

            return res;
        }

        internal TaskDurationUnit? GetCommonDurationUnit(ExportDataColumn column, DateType type)
        {
            TaskDurationUnit? res = null;

            if (m_settings.Task.DurationUnit == TaskDurationUnit.None)
            {
                // For each row, the unit of the first node that has one is taken. Rows with no
                // unit drop out, and the lowest enum value among the rest becomes the column unit.
                var usedDurationUnitsMinList = column.NodesByRows
                    .Select(r =>
                    r.Value.Select(n =>
                    {
                        return type == DateType.Duration ? (TaskDurationUnit?)n.Data?.Task?.DurationUnit : (TaskDurationUnit?)n.Data?.Task?.EffortUnit;
                    })
                    ).Where(t => t != null)
                    .Select(t => t.FirstOrDefault(u => u != null)).Where(t => t != null)
                    .Select(u => u.Value).ToList();

                if (usedDurationUnitsMinList.Any())
                    res = usedDurationUnitsMinList.Min();
            }
            else
            {
                // An explicit unit in the settings overrides whatever units the nodes carry.
                res= m_settings.Task.DurationUnit;
            }

            return res;
        }

        internal static bool IsCommonDurationValueInteger(
            ExportDataColumn column, TaskDurationUnit durationUnit, DateType type)
        {
            // Only the first node per row that has a duration (or effort) object is checked, with
            // its value read in the given unit. A column with no such values counts as integer,
            // because All is true on an empty sequence.
            return column.NodesByRows.Select(r => r.Value.FirstOrDefault(n =>
            {
                if(type== DateType.Duration)
                {
                    return n.Data?.Task?.Duration != null;
                }

                return n.Data?.Task?.Effort != null;
            }))
            .Where(n => n!=null)
            .Select(n =>
            {
                return type == DateType.Duration ? n.Data.Task.Duration[durationUnit] : n.Data.Task.Effort[durationUnit];
            }).All(d => Elnerex.IO.Grid.Excel.ExcelUtils.IsInteger(d));
        }

        internal static int GetMaxDecimalCount(
            ExportDataColumn column, TaskDurationUnit durationUnit, DateType type)
        {
            // This uses the same node selection as IsCommonDurationValueInteger, so both methods
            // look at the same values.
            return column.NodesByRows.Select(r => r.Value.FirstOrDefault(n =>
            {
                if (type == DateType.Duration)
                {
                    return n.Data?.Task?.Duration != null;
                }

                return n.Data?.Task?.Effort != null;
            }))
                .Where(n => n != null)
                .Select(n =>
                {
                    return type == DateType.Duration ? n.Data.Task.Duration[durationUnit] : n.Data.Task.Effort[durationUnit];
                }).Max(d => d.CalcDecimalCount());
        }

        /// <summary>
        /// Any unit outside the five listed cases, such as None, yields an empty string.
        /// </summary>
        internal static string GetTaskDurationUnitTitle(TaskDurationUnit unit)
        {
            string res = string.Empty;

            switch (unit)
            {
                case TaskDurationUnit.Minutes: res = Resources.TaskDurationUnit_Minutes; break;
                case TaskDurationUnit.Hours: res = Resources.TaskDurationUnit_Hours; break;
                case TaskDurationUnit.Workdays: res = Resources.TaskDurationUnit_Workdays; break;
                case TaskDurationUnit.Weeks: res = Resources.TaskDurationUnit_Weeks; break;
                case TaskDurationUnit.Months: res = Resources.TaskDurationUnit_Months; break;
            }

            return res;
        }
        #endregion
    }
    #endregion

}
