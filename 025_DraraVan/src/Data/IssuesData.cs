using System.Linq;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using DraraVan;
using DraraVan.Connectors;
using DraraVan.Utilities;
using DraraVan.Columns;

namespace DraraVan.Data
{
	/// <summary>
	/// Class for removing and creating project issues
	/// </summary>
	public class IssuesData : TaskData
	{
        #region Constants

        /// <summary>
        /// This hides BaseData.cDescription. Issues keep their text in "Comment", so RawDescription
        /// is overridden to read that column instead.
        /// </summary>
        public const string cDescription = "Comment";       //same as Description
        public const string cStatus = "IssueStatus";
        public const string cCategory = "Category";

        private readonly string[] cBaseIssueColumns = {cAttachments, cDescription, cStatus, cCategory};
        #endregion Constants

        #region Overrides
        public override List<string> RequiredColumnNames
        {
            get
            {
                // get the collection of required task and data SharePoint columns
                List<string> requiredColumns = base.RequiredColumnNames;

                // remove the TaskData column that we don't need
                requiredColumns.Remove(BaseData.cDescription);
                // TaskData's status column is replaced by IssueStatus. Body is removed first, so
                // the issue-specific names added next take its place.
                requiredColumns.Remove(TaskData.cStatus);

                // add the issue specific columns to the basic task columns
                foreach (string col in cBaseIssueColumns)
                {
                    requiredColumns.Add(col);
                }

                // return all of the issue specific columns
                return requiredColumns;
            }
        }

        /// <summary>
        /// Overrides the behavior of the Description value for this class
        /// </summary>
        public override string RawDescription
        {
            get
            {
                if (mSPItem.Schema.ContainsKey(cDescription) && mSPItem.KeyValuePairs.ContainsKey(cDescription))
                {
                    return (mSPItem.Schema[cDescription] as MultipleText).GetValue(mSPItem.KeyValuePairs[cDescription]);
                }
                return "";
            }
        }



        /// <summary>
        /// Defines the "IssueStatus" status settings
        /// </summary>
        public override List<string> Statuses
        {
            get
            {
                List<string> rc = new List<string>();
                if (mSPItem == null)
                {
                    return rc;
                }
                // Each guard returns an empty list rather than null, so callers can always
                // enumerate the result.
                if (mSPItem.Schema == null)
                {
                    return rc;
                }
                if (!mSPItem.Schema.ContainsKey(cStatus))
                {
                    return rc;
                }

                Choice xChoice = mSPItem.Schema[cStatus] as Choice;
                // Throws if IssueStatus is in the schema but is not a Choice column.
                return xChoice.Choices;
            }
        }

        /// <summary>
        /// Defines the raw value for the "IssueStatus" column
        /// </summary>
        public override string RawStatus
        {
            get
            {
                if (mSPItem.Schema.ContainsKey(cStatus) && mSPItem.KeyValuePairs.ContainsKey(cStatus))
                {
                    return (mSPItem.Schema[cStatus] as Choice).GetValue(mSPItem.KeyValuePairs[cStatus]);
                }
                return "";
            }
        }

        /// <summary>
        /// Defines if the category of the issue has been modified
        /// </summary>
        public bool CategoryModified
        {
            // When the item is missing, Category and RawCategory are both empty, so this reports
            // no change.
            get { return (Category ?? "") != RawCategory; }
        }

        /// <summary>
        /// Defines the raw value for the Category value
        /// </summary>
        private string RawCategory
        {
            get
            {
                if (mSPItem != null && mSPItem.Schema.ContainsKey(cCategory) && mSPItem.KeyValuePairs.ContainsKey(cCategory))
                {
                    return (mSPItem.Schema[cCategory] as Choice).GetValue(mSPItem.KeyValuePairs[cCategory]);
                }
                return "";
            }
        }

        /// <summary>
        /// Defines the category name value for the issues data
        /// </summary>
        public string Category { get; set; }
        #endregion Overrides

        #region Construction
        /// <summary>
        /// Default constructor
        /// </summary>
		public IssuesData() : base()
		{
		}

        /// <summary>
        /// Default construction rotuine
        /// </summary>
        /// <param name="spItem">An existing SharePoint Item from which to construct the Class</param>
        public IssuesData(Item spItem) : base(spItem)
        {
        }

        /// <summary>
        /// Builds the issue values from the SharePoint item
        /// </summary>
        protected override void build()
        {
            if (mSPItem == null)
            {
                return;
            }

            // call the base class implementation first
            base.build();

            // build this class's values based on the SharePoint item that was provided
            Category = RawCategory;
        }
        #endregion Construction

        #region SharePoint
        /// <summary>
        /// Organizes all of the defined class properties into the SharePoint data columns for communication back to the server
        /// </summary>
        /// <returns>Collection of all valid columns containing set data</returns>
        protected override SortedList<BaseColumn, object> buildDataColumns()
        {
            // build the base data fields.
            SortedList<BaseColumn, object> rc = base.buildDataColumns();

            // remove all columns that we don't want to write
            removeDescription(rc);  // base task's description column is unneeded...we need the issue's comment column
            // The base task's Body and status entries are removed so that only the issue columns
            // below are written.
            removeStatus(rc);

            // only update what has changed... this ensures we don't save values that no one really changed
            // description
            if (DescriptionModified)
            {
                if (mSPItem.Schema.ContainsKey(cDescription))
                {
                    rc.Add(mSPItem.Schema[cDescription], Description);
                }
                else
                {
                    // When the schema has no such column, the fallback column type is DateAndTime
                    // even though the value is text.
                    rc.Add(new DateAndTime(cDescription), Description);
                }
            }
            
            // status
            if (StatusModified)
            {
                if (mSPItem.Schema.ContainsKey(cStatus))
                {
                    rc.Add(mSPItem.Schema[cStatus], Status);
                }
                else
                {
                    rc.Add(new DateAndTime(cStatus), Status);
                }
            }

            // category
            if (CategoryModified)
            {
                if (mSPItem.Schema.ContainsKey(cCategory))
                {
                    // Category is sent only when it differs from the server value, matching how
                    // title and description are handled.
                    rc.Add(mSPItem.Schema[cCategory], Category);
                }
                else
                {
                    rc.Add(new DateAndTime(cCategory), Category);
                }
            }
            return rc;        
        }
        #endregion Web Services
    }
}
