/*
 * Describes a discussion item that requests the base columns plus attachments, title, subject and
 * body when reading discussions.
 */
using System.Collections.Generic;
using DraraVan;
using DraraVan.Connectors;
using DraraVan.Utilities;
using DraraVan.Columns;

namespace DraraVan.Data
{
    /// <summary>
    /// Class for removing and creating project discussions
    /// </summary>
    public class DiscussionData : BaseData
    {
        #region Properties
        /// <summary>
        /// Holds the subject text and is requested alongside Title rather than replacing it.
        /// </summary>
        public const string cSubject = "Subject";   //same as Title
        /// <summary>
        /// Same string as BaseData.cDescription, so the inherited description logic already reads
        /// and writes this column.
        /// </summary>
        public const string cBody = "Body";         //same as Description

        public readonly string[] cBaseDiscussionColumns = { cAttachments, cTitle, cSubject, cBody };

        #region Overrides
        public override List<string> RequiredColumnNames
        {
            get
            {
                // Base names come first, then these four, giving 12 entries.
                List<string> requiredColumns = new List<string>(base.RequiredColumnNames);
                foreach (string col in cBaseDiscussionColumns)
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
        public DiscussionData()
            : base()
        {

        }
        #endregion Construction

    }
}
