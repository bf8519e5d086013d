/*
 * Holds the task fields of a list item as editable values and works out which of them have
 * changed. After the base build, build copies each stored value from the item into a plain
 * property, so each Modified flag compares a later edit against the value it was loaded with.
 * Callers then set StartDateTime, Status, Priority and the others. buildDataColumns adds to the
 * base column list only the fields whose value now differs, using the item's schema column or a
 * new column of the matching type when the schema lacks one.
 */
using System;
using System.Collections.Generic;
using DraraVan.Columns;
using DraraVan.Connectors;
using DraraVan.Utilities;

namespace DraraVan.Data {
    public class TaskData : BaseData {
        public const string cStartDate = "StartDate";
        public const string cDueDate = "DueDate";
        public const string cPercentComplete = "PercentComplete";
        public const string cStatus = "Status";
        public const string cPriority = "Priority";
        public const string cAssignedTo = "AssignedTo";
        public const string cCategories = "Categories";

        /// <summary>
        /// Names appended by RequiredColumnNames; Attachments has no named constant and no matching
        /// property here.
        /// </summary>
        private readonly string[] cBaseTaskColumns = { "Attachments", cStartDate, cDueDate, cAssignedTo, cPercentComplete, cStatus, cPriority, cCategories };

        /// <summary>
        /// Starts from the base class list and appends the eight task column names in array order,
        /// so base names come first.
        /// </summary>
        public override List<string> RequiredColumnNames {
            get {
                List<string> r = base.RequiredColumnNames;
                foreach (var n in cBaseTaskColumns) {
                    r.Add(n);
                }
                return r;
            }
        }

        #region Protected
        // ReSharper disable once InconsistentNaming
        private DateTime _startDateTime = DateTime.MinValue;
        // ReSharper disable once InconsistentNaming
        private DateTime _finishDateTime = DateTime.MaxValue;
        private Duration mDuration = new Duration();
        #endregion

        #region Public

	    /// <summary>
	    /// True only when an item is loaded and its key-value pairs hold a StartDate entry; unlike
	    /// RawStartDateTime it does not need a StartDate column in the schema.
	    /// </summary>
	    public bool HasStartDateTime {
            get
            {
                if (mSPItem == null)
                {
                    return false;
                }
                if (mSPItem.KeyValuePairs == null)
                {
                    return false;
                }
                if (!mSPItem.KeyValuePairs.ContainsKey(cStartDate))
                {
                    return false;
                }
                return true;
            }
        }

	    /// <summary>
	    /// With no stored start date both sides are DateTime.MinValue, since that is the backing
	    /// field's default and RawStartDateTime's fallback, so an untouched task reports no change.
	    /// </summary>
	    public bool StartDateTimeModified {
            get
            {
                return (StartDateTime != RawStartDateTime);
            }
        }

	    public DateTime RawStartDateTime {
            get
            {
                // Needs mSPItem set; a value is returned only when the schema describes StartDate
                // and the item carries one, the DateAndTime column turning the stored text into a
                // DateTime.
                if (mSPItem.Schema.ContainsKey(cStartDate) && mSPItem.KeyValuePairs.ContainsKey(cStartDate))
                {
                    return (mSPItem.Schema[cStartDate] as DateAndTime).GetValue(mSPItem.KeyValuePairs[cStartDate]);
                }
                return DateTime.MinValue;
            }
        }

	    public DateTime StartDateTime {
            get
            {
                return _startDateTime;
            }
            set
            {
                _startDateTime = value;
            }
        }

	    public bool HasFinishDateTime {
            get
            {
                if (mSPItem == null)
                {
                    return false;
                }
                if (mSPItem.KeyValuePairs == null)
                {
                    return false;
                }
                if (!mSPItem.KeyValuePairs.ContainsKey(cDueDate))
                {
                    return false;
                }
                return true;
            }
        }

	    public bool FinishDateTimeModified {
            get
            {
                return (FinishDateTime != RawFinishDateTime);
            }
        }

	    /// <summary>
	    /// Reads the DueDate column; DateTime.MaxValue stands for no due date, matching the initial
	    /// FinishDateTime, so an absent due date does not count as a change.
	    /// </summary>
	    public DateTime RawFinishDateTime {
            get
            {
                if (mSPItem.Schema.ContainsKey(cDueDate) && mSPItem.KeyValuePairs.ContainsKey(cDueDate))
                {
                    return (mSPItem.Schema[cDueDate] as DateAndTime).GetValue(mSPItem.KeyValuePairs[cDueDate]);
                }
                return DateTime.MaxValue;
            }
        }

	    public DateTime FinishDateTime {
            get
            {
                return _finishDateTime;
            }
            set
            {
                _finishDateTime = value;
            }
        }

	    /// <summary>
	    /// Allowed values of the Status choice column, or an empty list when there is no item,
	    /// schema or Status column.
	    /// </summary>
	    public virtual List<string> Statuses {
            get
            {
                List<string> r = new List<string>();
                if (mSPItem == null)
                {
                    return r;
                }
                if (mSPItem.Schema == null)
                {
                    return r;
                }
                if (!mSPItem.Schema.ContainsKey(cStatus))
                {
                    return r;
                }
                return (mSPItem.Schema[cStatus] as Choice).Choices;
            }
        }

	    public bool StatusModified {
            get
            {
                return (Status != RawStatus);
            }
        }

	    /// <summary>
	    /// Returns the empty string when no Status column or value exists, so any non-empty Status
	    /// then counts as modified. For example, an item without Status and Status set to Done
	    /// gives "" versus Done, and buildDataColumns emits the pair.
	    /// </summary>
	    public virtual string RawStatus {
            get
            {
                if (mSPItem.Schema.ContainsKey(cStatus) && mSPItem.KeyValuePairs.ContainsKey(cStatus))
                {
                    return (mSPItem.Schema[cStatus] as Choice).GetValue(mSPItem.KeyValuePairs[cStatus]);
                }
                return "";
            }
        }
        public string StatusDisplayName {
            get { return "My Status"; }
        }

	    public string Status { get; set; }
        public List<string> Priorities {
            get
            {
                List<string> r = new List<string>();
                if (mSPItem == null)
                {
                    return r;
                }
                if (mSPItem.Schema == null)
                {
                    return r;
                }
                if (!mSPItem.Schema.ContainsKey(cPriority))
                {
                    return r;
                }
                return (mSPItem.Schema[cPriority] as Choice).Choices;
            }
        }

	    public bool PriorityModified {
            get
            {
                return (Priority != RawPriority);
            }
        }

	    /// <summary>
	    /// Unlike RawStatus, this takes the stored text straight from the key-value pairs without
	    /// consulting the schema column, so Priority is compared against the raw stored form.
	    /// </summary>
	    public string RawPriority {
            get
            {
                if (mSPItem.KeyValuePairs.ContainsKey(cPriority))
                {
                    return mSPItem.KeyValuePairs[cPriority];
                }
                return "";
            }
        }
        public string PriorityDisplayName {
            get { return "My Priority"; }
        }

	    public string Priority { get; set; }

	    /// <summary>
	    /// Display form of the AssignedTo value, formatted by its PersonOrGroup column; build does
	    /// not copy it and buildDataColumns does not write it, as edits go through AssignedTo.
	    /// </summary>
	    public string Assignments {
            get
            {
                if (mSPItem == null)
                {
                    return "";
                }
                if (mSPItem.Schema == null)
                {
                    return "";
                }
                if (!mSPItem.Schema.ContainsKey(cAssignedTo))
                {
                    return "";
                }
                PersonOrGroup c = (mSPItem.Schema[cAssignedTo] as PersonOrGroup);
                if (c == null)
                {
                    return "";
                }
                if (!mSPItem.KeyValuePairs.ContainsKey(cAssignedTo))
                {
                    return "";
                }
                return c.GetFormattedValue(mSPItem.KeyValuePairs[cAssignedTo]);
            }
        }
        public bool AssignedToModified {
            get
            {
                return (AssignedTo != RawAssignedTo);
            }
        }
        /// <summary>
        /// The value build loads into AssignedTo and AssignedToModified compares against; it uses
        /// GetValue rather than the formatted form shown by Assignments.
        /// </summary>
        public string RawAssignedTo {
            get
            {
                if (mSPItem.Schema.ContainsKey(cAssignedTo) && mSPItem.KeyValuePairs.ContainsKey(cAssignedTo))
                {
                    return (mSPItem.Schema[cAssignedTo] as PersonOrGroup).GetValue(mSPItem.KeyValuePairs[cAssignedTo]);
                }
                return "";
            }
        }

	    public string Categories { get; set; }
        public bool CategoriesModified {
            get
            {
                return (Categories != RawCategories);
            }
        }

	    /// <summary>
	    /// Returns the empty string for a missing item, schema or Categories column, a column that
	    /// is not SingleText, or a missing value. Otherwise it gives the column's formatted value,
	    /// which is what Categories starts as after build.
	    /// </summary>
	    public string RawCategories {
            get
            {
                if (mSPItem == null)
                {
                    return "";
                }
                if (mSPItem.Schema == null)
                {
                    return "";
                }
                if (!mSPItem.Schema.ContainsKey(cCategories))
                {
                    return "";
                }
                SingleText c = (mSPItem.Schema[cCategories] as SingleText);
                if (c == null)
                {
                    return "";
                }
                if (!mSPItem.KeyValuePairs.ContainsKey(cCategories))
                {
                    return "";
                }
                return c.GetFormattedValue(mSPItem.KeyValuePairs[cCategories]);
            }
        }

	    public double PercentComplete { get; set; }
        /// <summary>
        /// Exact double comparison, so even a rounding-sized change to PercentComplete counts as
        /// modified.
        /// </summary>
        public bool PercentCompleteModified {
            get
            {
                return !(PercentComplete == RawPercentComplete);
            }
        }

	    /// <summary>
	    /// Converts the stored text with NumberBase.SPNumberToDouble, passing -1 as its second
	    /// argument, and falls back to 0 when no value is stored. That matches the default of
	    /// PercentComplete, so a task without the field reads as unchanged.
	    /// </summary>
	    public double RawPercentComplete {
            get
            {
                if (mSPItem.KeyValuePairs.ContainsKey(cPercentComplete))
                {
                    return NumberBase.SPNumberToDouble(mSPItem.KeyValuePairs[cPercentComplete], -1);
                }
                return 0;
            }
        }

	    public string CompletedBy { get; set; }

	    public DateTime CompletedOn { get; set; }

	    public double DurationPercentComplete { get; set; }

	    public double WorkPercentComplete { get; set; }

	    public string AssignedTo { get; set; }
        #endregion

        #region Constructors
        /// <summary>
        /// Leaves the item unset; build then returns right after the base build, and most Raw
        /// getters read mSPItem without a guard, so an item is needed before they are used.
        /// </summary>
        public TaskData() {
        }

        public TaskData(Item spItem)
            : base(spItem) {
        }
        #endregion

        #region Protected
        /// <summary>
        /// base.build runs first. Each property is then set from its Raw getter, so the edited
        /// values start equal to the stored ones until a caller changes them.
        /// </summary>
        protected override void build() {
            base.build();
            if (mSPItem == null) {
                return;
            }
            StartDateTime = RawStartDateTime;
            FinishDateTime = RawFinishDateTime;
            PercentComplete = RawPercentComplete;
            Priority = RawPriority;
            Status = RawStatus;
            AssignedTo = RawAssignedTo;
            Categories = RawCategories;
        }

        /// <summary>
        /// Needs mSPItem set, since the Modified checks and schema lookups read it without a guard.
        /// Each changed field is paired with its schema column when one exists, else with a new
        /// column of the expected type named by the constant. SortedList.Add throws on a key that
        /// compares equal to one already present, so the base list must not already hold these
        /// columns.
        /// </summary>
        protected override SortedList<BaseColumn, object> buildDataColumns() {
            SortedList<BaseColumn, object> r = base.buildDataColumns();
            if (StartDateTimeModified) {
                if (mSPItem.Schema.ContainsKey(cStartDate))
                {
                    r.Add(mSPItem.Schema[cStartDate], StartDateTime);
                } else
                {
                    r.Add(new DateAndTime(cStartDate), StartDateTime);
                }
            }
            if (FinishDateTimeModified)
            {
                if (mSPItem.Schema.ContainsKey(cDueDate))
                {
                    r.Add(mSPItem.Schema[cDueDate], FinishDateTime);
                } else
                {
                    r.Add(new DateAndTime(cDueDate), FinishDateTime);
                }
            }
            if (PercentCompleteModified)
            {
                if (mSPItem.Schema.ContainsKey(cPercentComplete))
                {
                    r.Add(mSPItem.Schema[cPercentComplete], PercentComplete);
                } else
                {
                    // A percent complete column created here is flagged as a percentage before it
                    // becomes the key.
                    Number c = new Number(cPercentComplete);
                    c.Percentage = true;
                    r.Add(c, PercentComplete);
                }
            }
            if (PriorityModified)
            {
                if (mSPItem.Schema.ContainsKey(cPriority))
                {
                    r.Add(mSPItem.Schema[cPriority], Priority);
                } else
                {
                    r.Add(new Choice(cPriority), Priority);
                }
            }
            if (StatusModified)
            {
                if (mSPItem.Schema.ContainsKey(cStatus))
                {
                    r.Add(mSPItem.Schema[cStatus], Status);
                } else
                {
                    r.Add(new Choice(cStatus), Status);
                }
            }
            if (AssignedToModified)
            {
                if (mSPItem.Schema.ContainsKey(cAssignedTo))
                {
                    r.Add(mSPItem.Schema[cAssignedTo], AssignedTo);
                } else
                {
                    r.Add(new PersonOrGroup(cAssignedTo), AssignedTo);
                }
            }
            if (CategoriesModified)
            {
                if (mSPItem.Schema.ContainsKey(cCategories))
                {
                    r.Add(mSPItem.Schema[cCategories], Categories);
                } else
                {
                    r.Add(new SingleText(cCategories), Categories);
                }
            }
            return r;
        }

        /// <summary>
        /// Removes the Status entry using a freshly built Choice named Status as the key, so it
        /// relies on the column comparison treating that new instance as equal to the stored Status
        /// column; when nothing matches, SortedList.Remove leaves the list unchanged.
        /// </summary>
        protected void removeStatus(SortedList<BaseColumn, object> data) {
            Choice c = new Choice(cStatus);
            data.Remove(c);
        }
        #endregion
    }
}
