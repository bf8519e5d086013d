using System.Collections.Generic;
using DraraVan;
using DraraVan.Connectors;
using DraraVan.Utilities;
using DraraVan.Columns;

namespace DraraVan.Data
{
	/// <summary>
	/// Class for removing and creating project images
	/// </summary>
	public class ImagingData : BaseData
	{
        #region Constants
        public const string cDescription = "Description";
        public const string cKeywords = "Keywords";
        public const string cFileType = "File_x0020_Type";
        public const string cImageCreateDate = "ImageCreateDate";

        /// <summary>
        /// The array name says issue, but these are the image columns. The description here is
        /// "Description", not the base "Body".
        /// </summary>
        private readonly string[] cBaseIssueColumns = { "BaseName", cDescription, cFileType, cImageCreateDate };
        #endregion Constants

        #region Overrides
        public override List<string> RequiredColumnNames
        {
            get
            {
                // get the collection of required base SharePoint columns
                List<string> requiredColumns = base.RequiredColumnNames;

                // add the image specific columns to the basic columns
                foreach (string col in cBaseIssueColumns)
                {
                    requiredColumns.Add(col);
                }

                // return all of the image specific columns
                return requiredColumns;
            }
        }
        #endregion Overrides

        #region Default Construction
        /// <summary>
        /// Default constructor
        /// </summary>
		public ImagingData() : base()
		{
		}
        #endregion Default Construction
	}
}
