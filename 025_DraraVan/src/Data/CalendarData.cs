/*
 * Describes a calendar event. It adds event fields to the base read column set: start and end
 * dates, all-day and recurrence flags, and workspace. It can also wrap an existing server item,
 * which the base constructor turns into display name, description and folder flag.
 */
using System.Linq;
using System.Collections.Generic;
using DraraVan;
using DraraVan.Connectors;
using DraraVan.Utilities;
using DraraVan.Columns;

namespace DraraVan.Data
{
    /// <summary>
    /// Class for removing and creating project calendar events
    /// </summary>
    public class CalendarData : BaseData
	{
        #region Properties
        public const string cTitle = "Title";
        /// <summary>
        /// Hides BaseData.cLocation ("FileRef"). Inside this class cLocation means the event's
        /// Location column, while the inherited write logic still uses FileRef.
        /// </summary>
        public const string cLocation = "Location";
        public const string cEventDate = "EventDate";
        public const string cEndDate = "EndDate";
        /// <summary>
        /// Unlike the base "Body", this names "Description". The inherited RawDescription still
        /// reads Body, so both names end up requested.
        /// </summary>
        public const string cDescription = "Description";
        public const string cAllDayEvent = "fAllDayEvent";
        public const string cRecurrence = "fRecurrence";
        public const string cWorkspace = "Workspace";

        public readonly string[] cBaseCalendarColumns = 
        { 
            cAttachments, 
            cTitle, 
            cLocation,
            cEventDate,
            cEndDate,
            cDescription,
            cAllDayEvent,
            cRecurrence,
            cWorkspace
        };

        #region Overrides
        public override List<string> RequiredColumnNames
        {
            get
            {
                // Eight base names followed by these nine gives 17 entries.
                List<string> requiredColumns = new List<string>(base.RequiredColumnNames);
                foreach (string col in cBaseCalendarColumns)
                {
                    requiredColumns.Add(col);
                }

                return requiredColumns;
            }
        }
        #endregion Overrides
        #endregion Properties

        #region Construction
        /// <summary>
        /// Default constructor
        /// </summary>
        public CalendarData()
            : base()
        {

        }

        /// <summary>
        /// Default construction type routine
        /// </summary>
        /// <param name="spItem">An existing SharePoint Item from which to construct the Class</param>
        public CalendarData(Item spItem)
            : base(spItem)
        {
        }
        #endregion Construction

	}
}
