/*
 * Captures the task fields of one topic and turns each into the text written to a CSV cell.
 * SetData copies the values from a task, converting duration and effort from minutes to days with
 * a divisor shared by all instances. GetTaskPropertyString then picks the formatted value for a
 * requested column. Missing values become empty strings, so their cells stay blank.
 */
namespace Elnerex.MmExcelExportAddIn
{
    using System;
    using Elnerex.MindManager.Interop;

    internal class TaskData
    {
        private MmTaskPriority _priority;
        private double _durationInDays;
        private int _complete;
        private DateTime? _startDate;
        private DateTime? _dueDate;
        private string _resources;
        private bool _mileStone;
        private double _effortInDays;

        // unity: 480 (=8*60) is just the default value when document's work hours setting can not be retrieved
        private static int _workMinutes = 480;

        private const string _dateFormat = "yyyy-MM-dd";
        private const string _progressFormat = "{0:F4}";
        private const string _durationFormat = "{0,10:G}";

        public TaskData()
        {
        }

        /// <summary>
        /// Static, so setting it affects every TaskData filled afterwards; the export command sets
        /// it to the calendar's work hours times 60 before topic data is built.
        /// </summary>
        public static int WorkMinutes
        {
            set { _workMinutes = value; }
        }

        public bool SetData(Task task)
        {
            _priority = task.Priority;
            _complete = task.Complete;
            _startDate = task.HasStartDate ? (DateTime?)task.StartDate : null;
            _dueDate = task.HasDueDate ? (DateTime?)task.DueDate : null;
            if (task.HasStartDate && task.HasDueDate)
            {
                // Example: with 480 work minutes, a duration of 1,440 minutes gives 3.0 days.
                _durationInDays = (double)task.GetDuration(MmDurationUnit.mmDurationUnitMinute) / (double)_workMinutes;
            }
            else
            {
                _durationInDays = 0;
            }
            // Effort is converted even when there are no dates; 240 minutes at 480 per day gives
            // 0.5.
            _effortInDays = (double)task.GetEffort(MmDurationUnit.mmDurationUnitMinute) / (double)_workMinutes;
            _resources = task.Resources;
            _mileStone = task.Milestone;

            return true;
        }

        /// <summary>
        /// Values start at 1; any value outside 1 to 8 yields an empty string in
        /// GetTaskPropertyString.
        /// </summary>
        internal enum TaskProperty
        {
            Priority = 1,
            Progress,
            StartDate,
            DueDate,
            Duration,
            Resources,
            Milestone,
            Effort
        }

        public string PriorityString
        {
            get
            {
                // Writes the numeric value of the priority enum; no priority gives an empty cell.
                return (_priority == MmTaskPriority.mmTaskPriorityNone) ? string.Empty : ((int)_priority).ToString();
            }
        }

        public string StartDateString
        {
            get
            {
                // Only the date part is written, as a four-digit year, month and day joined by
                // hyphens.
                return _startDate.HasValue ? _startDate.Value.Date.ToString(_dateFormat) : string.Empty;
            }
        }

        public string DueDateString
        {
            get
            {
                return _dueDate.HasValue ? _dueDate.Value.Date.ToString(_dateFormat) : string.Empty;
            }
        }

        public string DurationString
        {
            get
            {
                // Right-aligned in a 10-character field in general number format, so 2.5 days
                // becomes seven spaces followed by "2.5", with the decimal separator taken from
                // the current culture; the cell is empty unless both dates exist.
                return (!_startDate.HasValue || !_dueDate.HasValue) ? string.Empty : string.Format(_durationFormat, _durationInDays);
            }
        }

        public string ResourcesString
        {
            get
            {
                return _resources;
            }
        }

        public string ProgressString
        {
            get
            {
                // A negative completion gives an empty cell; otherwise the percentage becomes a
                // fraction with four decimals, so 75 becomes 0.7500.
                return (_complete < 0) ? string.Empty : string.Format(_progressFormat, (double)_complete / 100D);
            }
        }

        public string MilestoneString
        {
            get
            {
                // Written as 1 or 0 rather than True or False.
                return !_mileStone ? "0" : "1";
            }
        }

        public string EffortString
        {
            get
            {
                // Unlike duration, effort is always written, including 0.
                return string.Format(_durationFormat, _effortInDays);
            }
        }

        public string GetTaskPropertyString(TaskProperty property)
        {
            string result;
            switch (property)
            {
                case TaskProperty.Priority:
                    result = PriorityString;
                    break;
                case TaskProperty.Progress:
                    result = ProgressString;
                    break;
                case TaskProperty.StartDate:
                    result = StartDateString;
                    break;
                case TaskProperty.DueDate:
                    result = DueDateString;
                    break;
                case TaskProperty.Duration:
                    result = DurationString;
                    break;
                case TaskProperty.Resources:
                    result = ResourcesString;
                    break;
                case TaskProperty.Milestone:
                    result = MilestoneString;
                    break;
                case TaskProperty.Effort:
                    result = EffortString;
                    break;
                default:
                    result = string.Empty;
                    break;
            }
            return result;
        }
    }
}
