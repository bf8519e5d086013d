using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using System.Xml.XPath;

namespace DraraVan.Data
{
    /// <summary>
    /// Used for finding, creating, and managing documents for create, upgrade, delete, and migrate operations
    /// </summary>
    public class DocumentData : BaseData
	{
        /// <summary>
        /// Unlike the other subclasses, RequiredColumnNames below adds to the base list directly.
        /// That list is new on each call, so nothing is shared.
        /// </summary>
        public readonly string[] cBaseDocumentColumns = { "BaseName", "CheckoutUser", "FSObjType" };

        #region Constants
        public const string cCheckoutUser = "CheckoutUser";
        public const string cFileRef = "FileRef";
        public const string cFileLeafRef = "FileLeafRef";
        public const string cDocIcon = "DocIcon";
        public const string cFSObjType = "FSObjType";
        #endregion Constants

        #region Static
        /// <summary>
        /// Returns the file extension from a given item
        /// </summary>
        /// <param name="item">The SharePoint Item to read from</param>
        /// <returns>The three character file extension</returns>
        public static string GetFileExtension(DraraVan.Connectors.Item item)
        {
            if (item.KeyValuePairs.ContainsKey(cDocIcon))
            {
                // Returns the raw DocIcon value without a length check, so the extension may be
                // longer or shorter than three characters.
                return item.KeyValuePairs[cDocIcon];
            }
            return "";
        }

        /// <summary>
        /// Gets the file name of a SharePoint Document
        /// </summary>
        /// <param name="item">The SharePoint item to get the file name of</param>
        /// <returns>The file name of the SharePoint item</returns>
        public static string GetFileName(DraraVan.Connectors.Item item)
        {
            string fileRef = GetFileReference(item);

            // find last index of "/" so we can split apart the file ref value
            int lastSlash = fileRef.LastIndexOf("/");
            // If there is no slash, the whole reference is already the file name; an empty
            // reference returns an empty string.
            if (lastSlash != -1)
            {
                return fileRef.Substring(lastSlash + 1);
            }

            return fileRef;
        }

        /// <summary>
        /// Gets the file reference as a server-relative path
        /// </summary>
        /// <param name="item">The SharePoint item to use as the source for the file reference</param>
        /// <returns>The server-relative path of the file, or an empty string</returns>
        public static string GetFileReference(DraraVan.Connectors.Item item)
        {
            // Get the value of the FileRef column for this item.
            
            if (item.KeyValuePairs.ContainsKey(cFileRef))
            {
                // Example: "12;#Shared Documents/a.doc" becomes "Shared Documents/a.doc". A value
                // that ends in '#' is returned unchanged.
                string theValue = item.KeyValuePairs[cFileRef];
                // The format of the FileRef value returned
                // SharePoint is 12 (site ID);#(server-relative path to the file).
                int theDivider = theValue.IndexOf('#');
                if (theDivider >= 0 && (theDivider + 1) < theValue.Length)
                {
                    // Return the server-relative path to the file only.
                    theValue = theValue.Substring(theDivider + 1);
                }

                return theValue;
            }
            return "";
        }

        /// <summary>
        /// Get the file reference of a SharePoint item's parent folder
        /// </summary>
        /// <param name="item">The SharePoint item to get the parent folder file reference</param>
        /// <returns>The file reference of the parent folder of the SharePoint item provided</returns>
        public static string GetParentFileReference(DraraVan.Connectors.Item item)
        {
            string fileRef = GetFileReference(item);
            int lastSlash = fileRef.LastIndexOf('/');
            // A slash at index 0 or no slash leaves the reference unchanged. For example "/a.doc"
            // stays "/a.doc" rather than becoming empty.
            if (lastSlash > 0)
            {
                fileRef = fileRef.Substring(0, lastSlash);
            }
            return fileRef;
        }
        #endregion Static

        #region Overrides
        public override List<string> RequiredColumnNames
        {
            get
            {
                List<string> requiredColumns = base.RequiredColumnNames;
                foreach (string col in cBaseDocumentColumns)
                {
                    requiredColumns.Add(col);
                }

                return requiredColumns;
            }
        }
        #endregion Overrides

        /// <summary>
        /// Default constructor
        /// </summary>
        public DocumentData()
            : base()
        {

        }
	}
}
