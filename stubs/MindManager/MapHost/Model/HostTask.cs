// Stands in for the host's Task: the task fields a topic holds (priority, progress, dates, resources, milestone,
// effort), in memory. Durations are counted in the map's working time (HostCalendar: 8 hours a day, 5 days a
// week, 20 days a month); a task from one date to another lasts every day from the first to the last.
using System;
using System.Collections.Generic;
using Elnerex.MindManager.Interop;

namespace Elnerex.MindManager.Host
{
    public class HostTask : Task
    {
        private DateTime? _start;
        private DateTime? _due;

        public bool IsValid => true;
        public MmTaskPriority Priority { get; set; } = MmTaskPriority.mmTaskPriorityNone;
        /// <summary>Percent complete; -1 when not set.</summary>
        public int Complete { get; set; } = -1;
        public string Resources { get; set; } = "";
        public string Categories { get; set; } = "";
        // The stand-in has no conditional formatting, so nothing is locked by it.
        public bool IsCompleteLockedByConditionalFormatting => false;
        public bool IsPriorityLockedByConditionalFormatting => false;
        public bool IsResourceRemovingLockedByConditionalFormatting(string pResource) => false;
        public bool Milestone { get; set; }
        public int EffortMinutes { get; set; }
        public bool HasEffort => EffortMinutes > 0;
        public MmDurationUnit DurationUnit { get; set; } = MmDurationUnit.mmDurationUnitDay;
        public MmDurationUnit EffortUnit { get; set; } = MmDurationUnit.mmDurationUnitDay;
        public double GeneralCost { get; set; }
        public double ResourcesCost => 0;
        public double TotalCost => GeneralCost;

        public DateTime StartDate { get { return _start ?? DateTime.MinValue; } set { _start = value; } }
        public DateTime DueDate { get { return _due ?? DateTime.MinValue; } set { _due = value; } }
        public bool HasStartDate => _start.HasValue;
        public bool HasDueDate => _due.HasValue;

        public bool IsEmpty => Priority == MmTaskPriority.mmTaskPriorityNone && Complete < 0 && !HasStartDate && !HasDueDate
                               && Resources.Length == 0 && !Milestone && !HasEffort;

        private int DurationMinutes => HasStartDate && HasDueDate ? ((DueDate.Date - StartDate.Date).Days + 1) * HostCalendar.WorkMinutesPerDay : 0;

        public int GetDuration(MmDurationUnit unit) => (int)GetDurationDouble(unit);
        public double GetDurationDouble(MmDurationUnit unit) => FromMinutes(DurationMinutes, unit);
        public int GetEffort(MmDurationUnit unit) => (int)GetEffortDouble(unit);
        public double GetEffortDouble(MmDurationUnit unit) => FromMinutes(EffortMinutes, unit);
        public void SetEffortDouble(MmDurationUnit unit, double effort) => EffortMinutes = (int)Math.Round(effort * MinutesPer(unit));

        public void SetDurationDouble(MmDurationUnit unit, double duration)
        {
            DateTime start = _start ?? DateTime.Today;
            _start = start;
            _due = start.AddDays(Math.Max(1, Math.Ceiling(duration * MinutesPer(unit) / HostCalendar.WorkMinutesPerDay)) - 1);
        }

        public MmDurationUnit CalculateDurationUnit(int durationInMinutes, MmDurationUnit defaultUnit = MmDurationUnit.mmDurationUnitDay) => defaultUnit;

        private readonly Dictionary<string, double> _loads = new Dictionary<string, double>();
        public double GetResourceDLoad(string resource) => _loads.TryGetValue(resource, out double load) ? load : 1;
        public void SetResourceDLoad(string resource, double resourceLoad) => _loads[resource] = resourceLoad;
        public double GetResourceCost(string resource) => 0;

        private static double FromMinutes(int minutes, MmDurationUnit unit) => minutes / MinutesPer(unit);

        private static double MinutesPer(MmDurationUnit unit)
        {
            switch (unit)
            {
                case MmDurationUnit.mmDurationUnitMinute: return 1;
                case MmDurationUnit.mmDurationUnitHour: return 60;
                case MmDurationUnit.mmDurationUnitWeek: return 5 * HostCalendar.WorkMinutesPerDay;
                case MmDurationUnit.mmDurationUnitMonth: return 20 * HostCalendar.WorkMinutesPerDay;
                default: return HostCalendar.WorkMinutesPerDay;
            }
        }

        /// <summary>The fields MapHost prints and saves ("task start: 2024-03-01").</summary>
        public IEnumerable<string> Lines()
        {
            if (Priority != MmTaskPriority.mmTaskPriorityNone) yield return "task priority: " + (int)Priority;
            if (Complete >= 0) yield return "task complete: " + Complete;
            if (HasStartDate) yield return "task start: " + StartDate.ToString("yyyy-MM-dd");
            if (HasDueDate) yield return "task due: " + DueDate.ToString("yyyy-MM-dd");
            if (Resources.Length > 0) yield return "task resources: " + Resources;
            if (Categories.Length > 0) yield return "task categories: " + Categories;
            if (Milestone) yield return "task milestone: yes";
            if (HasEffort) yield return "task effort: " + EffortMinutes / 60.0 + "h";
        }

        /// <summary>Reads one field line as Lines writes it; false when the key is no task field.</summary>
        public bool Read(string key, string value)
        {
            switch (key)
            {
                case "task priority": Priority = (MmTaskPriority)int.Parse(value); return true;
                case "task complete": Complete = int.Parse(value); return true;
                case "task start": StartDate = DateTime.Parse(value, System.Globalization.CultureInfo.InvariantCulture); return true;
                case "task due": DueDate = DateTime.Parse(value, System.Globalization.CultureInfo.InvariantCulture); return true;
                case "task resources": Resources = value; return true;
                case "task categories": Categories = value; return true;
                case "task milestone": Milestone = value == "yes"; return true;
                case "task effort": EffortMinutes = (int)Math.Round(double.Parse(value.TrimEnd('h'), System.Globalization.CultureInfo.InvariantCulture) * 60); return true;
                default: return false;
            }
        }
    }

    /// <summary>The map's working calendar: 8 working hours a day.</summary>
    public class HostCalendar : Calendar
    {
        public const int WorkMinutesPerDay = 8 * 60;
        public bool IsValid => true;
        public int WorkHours => WorkMinutesPerDay / 60;
        public string CurrencySymbol => "$";
        public int DecimalPlaces => 2;
        public MmPositiveCurrencyRepresentation PositiveCurrencyRepresentation => default(MmPositiveCurrencyRepresentation);
        public MmNegativeCurrencyRepresentation NegativeCurrencyRepresentation => default(MmNegativeCurrencyRepresentation);

        /// <summary>A start on a weekend moves to the Monday after.</summary>
        public DateTime ConvertToValidStartDate(DateTime date)
        {
            while (date.DayOfWeek == DayOfWeek.Saturday || date.DayOfWeek == DayOfWeek.Sunday) date = date.AddDays(1);
            return date;
        }

        /// <summary>A due date on a weekend moves to the Friday before.</summary>
        public DateTime ConvertToValidDueDate(DateTime date)
        {
            while (date.DayOfWeek == DayOfWeek.Saturday || date.DayOfWeek == DayOfWeek.Sunday) date = date.AddDays(-1);
            return date;
        }
    }

    /// <summary>The host's options: effort (work) is shown.</summary>
    public class HostOptions : Options
    {
        public bool ShowEffort => true;
        /// <summary>MapHost --cloud-url sets it (the cloud services' replacement on 127.0.0.1).</summary>
        public string ElnerexCloudUrl { get; set; } = "http://127.0.0.1:8780/";
        public bool InternetConnectionEnabled { get; set; } = true;
    }
}
