using System.Linq;
using System.Collections;
using System.Collections.Generic;
using DraraVan;
using DraraVan.Connectors;
using DraraVan.Utilities;
using DraraVan.Columns;

namespace DraraVan.Data
{
	/// <summary>
	/// Class for removing and creating project folders
	/// </summary>
	public class FolderData : BaseData
	{
        #region Constants
        /// <summary>
        /// Writing "1" to this column marks the new item as a folder rather than a file.
        /// </summary>
        public const string cFolderObjType = "FSObjType";
        #endregion Constants

        #region Default Construction
        /// <summary>
        /// Default constructor
        /// </summary>
		public FolderData()
            : base()
		{
		}

        /// <summary>
        /// Constructs the folder from an existing SharePoint item
        /// </summary>
        /// <param name="spItem">An existing SharePoint Item from which to construct the Class</param>
        public FolderData(Item spItem) : base(spItem)
        {
        }
        #endregion Construction

        #region SharePoint
        /// <summary>
        /// Organizes the folder properties into the SharePoint data columns, marking the item as a folder
        /// </summary>
        /// <returns>Collection of all valid columns containing set data</returns>
        protected override SortedList<BaseColumn, object> buildDataColumns()
        {
            // The base list may already hold Title when DisplayName changed; BaseName is added
            // alongside it with the same name.
            SortedList<BaseColumn, object> rc = base.buildDataColumns();

            // Folders carry no description, so any description entry added by the base class is
            // dropped before sending.
            removeDescription(rc);

            if (mSPItem.Schema.ContainsKey(cBaseName))
            {
                // BaseName is always sent, even when unchanged, because a folder name is its leaf
                // in the path.
                rc.Add(mSPItem.Schema[cBaseName], DisplayName);
            }
            else
            {
                rc.Add(new SingleText(cBaseName), DisplayName);
            }

            if (mSPItem.Schema.ContainsKey(cFolderObjType))
            {
                rc.Add(mSPItem.Schema[cFolderObjType], "1");
            }
            else
            {
                rc.Add(new SingleText(cFolderObjType), "1");
            }

            return rc;
        }
        #endregion SharePoint
    }
}
