/*
 * Describes an announcement item by listing the server columns to fetch: attachments, title, body
 * and expiry names are added to the shared base set.
 */
using System.Collections.Generic;
using DraraVan;
using DraraVan.Connectors;
using DraraVan.Utilities;
using DraraVan.Columns;

namespace DraraVan.Data
{
    /// <summary>
    /// Class for removing and creating project announcements
    /// </summary>
    public class AnnouncementData : BaseData
	{
        /// <summary>
        /// cTitle and cDescription hold the same strings as the base constants.
        /// </summary>
        public const string cTitle = "Title";
        public const string cDescription = "Body";
        public const string cExpires = "Expires";

        public readonly string[] cBaseCalendarColumns = { cAttachments, cTitle, cDescription, cExpires };

        #region Overrides
        public override List<string> RequiredColumnNames
        {
            get
            {
                // Copying the base result first keeps the eight base names ahead of these four,
                // giving 12 entries.
                List<string> requiredColumns = new List<string>(base.RequiredColumnNames);
                foreach (string col in cBaseCalendarColumns)
                {
                    requiredColumns.Add(col);
                }

                return requiredColumns;
            }
        }
        #endregion Overrides

        #region Construction
        /// <summary>
        /// Default constructor
        /// </summary>
        public AnnouncementData() : base()
        {

        }
        #endregion Construction

	}
}
