using System;
using System.IO;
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
    /// Base class for all data entriesfor create, upgrade, delete, and migrate operations
    /// </summary>
    public class BaseData
    {
        #region Constants
        public const string cID = "ID";
        public const string cCreatedOn = "Created";
        public const string cCreatedBy = "Author";
        public const string cModifiedOn = "Modified";
        public const string cModifiedBy = "Editor";
        public const string cContentType = "ContentType";
        public const string cDirectory = "FileDirRef";
        public const string cLocation = "FileRef";
        public const string cObjType = "FSObjType";
        public const string cBaseName = "BaseName";
        public const string cTitle = "Title";
        public const string cDescription = "Body";
        public const string cAttachments = "Attachments";

        /// <summary>
        /// These columns are always requested for every item type; subclasses append their own
        /// after them.
        /// </summary>
        private readonly string[] cBaseColumns = 
        { cID, 
            cCreatedOn, 
            cCreatedBy, 
            cModifiedOn, 
            cModifiedBy,
            cContentType,
            cTitle,
            cDescription
        };
        #endregion Constants

        #region Properties
        /// <summary>
        /// Defines the collection of SharePoint columns that need to be returned from SharePoint when reading items
        /// </summary>
        public virtual List<string> RequiredColumnNames
        {
            // Builds a new list on every call, so callers may add or remove entries without
            // affecting later reads.
            get
            {
                List<string> rc = new List<string>();
                foreach (string col in cBaseColumns)
                {
                    rc.Add(col);
                }

                return rc;
            }
        }

        /// <summary>
        /// The desktop ID is the GUID for this item in the local environment
        /// </summary>
        public string DesktopID { get; set; }

        /// <summary>
        /// The GUID for this item in the remote / server environment
        /// </summary>
        public string ServerID { get; set; }

        public string ServerURL { get; set; }

        /// <summary>
        /// The name of the user who created this item
        /// </summary>
        public string CreatedBy { get; set; }

        /// <summary>
        /// The name of the user who most recently edited this item
        /// </summary>
        public string ModifiedBy { get; set; }

        /// <summary>
        /// The date / time when this item was created
        /// </summary>
        public DateTime CreatedOn { get; set; }

        /// <summary>
        /// The date / time when this item was most recently edited
        /// </summary>
        public DateTime ModifiedOn { get; set; }

        /// <summary>
        /// The directory containing this item
        /// </summary>
        public string Directory { get; set; }

        /// <summary>
        /// The directory of this item combined with the display name
        /// </summary>
        public string Location { get; set; }

        /// <summary>
        /// Defines if this item is a folder... For document library purposes
        /// </summary>
        public bool IsFolder { get; set; }        
        
        
        /// <summary>
        /// Defines if the display name of the item was modified
        /// </summary>
        public bool DisplayNameModified
        {
            // True whenever the title edited in memory differs from the value read from the
            // server. An item with no Title column compares against an empty string.
            get { return RawDisplayName != DisplayName; }
        }
        /// <summary>
        /// Defines the raw attribute value for the Title property
        /// </summary>
        public virtual string RawDisplayName
        {
            get
            {
                // Both checks are needed: the schema gives the column type used to decode the
                // value, and the key/value pairs may omit a column the schema defines. Throws if
                // mSPItem is null.
                if (mSPItem.Schema.ContainsKey(cTitle) && mSPItem.KeyValuePairs.ContainsKey(cTitle))
                {
                    return (mSPItem.Schema[cTitle] as SingleText).GetValue(mSPItem.KeyValuePairs[cTitle]);
                }
                return "";
            }
        }
        /// <summary>
        /// Defines the name of the item as shown on the Metadata page
        /// </summary>
        public string DisplayName { get; set; }



        /// <summary>
        /// Defines if the description of the item was modified
        /// </summary>
        public bool DescriptionModified
        {
            // Compared as plain strings, so a null Description differs from the empty
            // RawDescription and counts as modified.
            get { return RawDescription != Description; }
        }
        /// <summary>
        /// Defines the raw attribute value for the Description property
        /// </summary>
        public virtual string RawDescription
        {
            get
            {
                // The same rule as RawDisplayName: the value is decoded through the MultipleText
                // column type only when both the schema and the item contain Body.
                if (mSPItem.Schema.ContainsKey(cDescription) && mSPItem.KeyValuePairs.ContainsKey(cDescription))
                {
                    return (mSPItem.Schema[cDescription] as MultipleText).GetValue(mSPItem.KeyValuePairs[cDescription]);
                }
                return "";
            }
        }
        /// <summary>
        /// Defines the description of the item as shown on the Metadata page
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Defines the members that are assigned to this item
        /// </summary>
        public List<string> AssignedTo { get; set; }

        /// <summary>
        /// Defines the collection of SharePoint Columns and Data Types data for this item
        /// </summary>
        public SortedList<string, BaseColumn> SPDataColumns
        {
            get
            {
                return mSPDataColumns;
            }
        }

        /// <summary>
        /// Defines the collection of SharePoint Columns of single line text data type
        /// </summary>
        public List<SingleText> SingleTexts
        {
            get 
            {
                // Always null in this class; callers must check for null before enumerating.
                return null;         
            }
        }

        /// <summary>
        /// Defines the collection of SharePoint Columns of multiple lines of text data type
        /// </summary>
        public List<MultipleText> MultipleTexts
        {
            get 
            {
                return null;
            }
        }

        /// <summary>
        /// Defines the collection of SharePoint Columns of number data type
        /// </summary>
        public List<Number> Numbers
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Defines the collection of SharePoint Columns of currency data type
        /// </summary>
        public List<Currency> Currencies
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Defines the collection of SharePoint Columns of choice data type
        /// </summary>
        public List<Choice> Choices
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Defines the collection of SharePoint Columns of date and time data type
        /// </summary>
        public List<DateAndTime> DatesAndTimes
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Defines the collection of SharePoint Columns of hyperlink or picture data type
        /// </summary>
        public List<HyperlinkOrPicture> HyperlinksOrPictures
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Defines the collection of SharePoint Columns of person or group data type
        /// </summary>
        public List<PersonOrGroup> PersonsOrGroups
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Defines the collection of SharePoint Columns of Yes/No (boolean) data type
        /// </summary>
        public List<YesNo> Booleans
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Defines the collection of SharePoint Columns of lookup data type
        /// </summary>
        public List<Lookup> Lookups
        {
            get
            {
                return null;
            }
        }

        #endregion Properties

        #region Members
        protected Item mSPItem;
        private SortedList<string, BaseColumn> mSPDataColumns = new SortedList<string, BaseColumn>();
        #endregion Members

        #region Construction

        /// <summary>
        /// Default constructor... an instance when the item does not exist
        /// </summary>
        public BaseData()
            : base()
        {
        }

        /// <summary>
        /// Default constructor... once we have the item aruggment we construct the class accordingly
        /// </summary>
        /// <param name="spItem">An existing SharePoint Item from wich to construct the Class</param>
        public BaseData(Item spItem)
            : this()
        {
            // The item must be assigned before build() runs, because build() reads it and subclass
            // overrides of build() read it too.
            mSPItem = spItem;
            
            // This is a virtual call from a constructor, so a subclass override runs before that
            // subclass's own constructor body and field initializers.
            build();
        }

        /// <summary>
        /// Default construction type routine. This should be overriden with each sub-class.
        /// </summary>
        protected virtual void build()
        {
            // Items built with the parameterless constructor have no server item, so every field
            // keeps its default value.
            if (mSPItem == null)
            {
                return;
            }

            DisplayName = mSPItem.DisplayName;
            Description = mSPItem.Description;
            IsFolder = mSPItem.CanContainSubItems;
        }
        #endregion Construction

        #region SharePoint
        /// <summary>
        /// Organizes all of the defined class properties into the SharePoint data columns for communication back to the server
        /// </summary>
        /// <returns>Collection of all valid columns containing set data</returns>
        protected virtual SortedList<BaseColumn, object> buildDataColumns()
        {
            SortedList<BaseColumn, object> rc = new SortedList<BaseColumn, object>();

            // Uses the server's own column definition when the schema has one, and falls back to a
            // plain single-text column of the same name.
            if (mSPItem.Schema.ContainsKey(cLocation))
            {
                rc.Add(mSPItem.Schema[cLocation], Location);
            }
            else
            {
                rc.Add(new SingleText(cLocation), Location);
            }

            if (mSPItem.Schema.ContainsKey(cDirectory))
            {
                rc.Add(mSPItem.Schema[cDirectory], Directory);
            }
            else
            {
                rc.Add(new SingleText(cDirectory), Directory);
            }
                
            // Title is sent only when edited, so an unchanged title never overwrites the server
            // value.
            if (DisplayNameModified)
            {
                if (mSPItem.Schema.ContainsKey(cTitle))
                {
                    rc.Add(mSPItem.Schema[cTitle], DisplayName);
                }
                else
                {
                    rc.Add(new SingleText(cTitle), DisplayName);
                }
            }

            if (DescriptionModified)
            {
                if (mSPItem.Schema.ContainsKey(cDescription))
                {
                    rc.Add(mSPItem.Schema[cDescription], Description);
                }
                else
                {
                    // The fallback column is SingleText even though RawDescription reads Body as
                    // MultipleText. removeDescription looks the entry up with a MultipleText key.
                    rc.Add(new SingleText(cDescription), Description);
                }
            }
            
            return rc;        
        }

        /// <summary>
        /// Removes the title item from a collection (ussually used when we don't update the title)
        /// </summary>
        /// <param name="data">The colleciton of SharePoint columns and values to clean</param>
        protected void removeTitle(SortedList<BaseColumn, object> data)
        {
            // Removal relies on BaseColumn comparing by column name and type within the
            // SortedList. A title added under the server schema's own column object is removed
            // only if it compares equal to this new instance.
            SingleText title = new SingleText(cTitle);
            data.Remove(title);
        }

        /// <summary>
        /// Removes the description item from a collection (ussually used when we don't update the description)
        /// </summary>
        /// <param name="data">The colleciton of SharePoint columns and values to clean</param>
        protected void removeDescription(SortedList<BaseColumn, object> data)
        {
            MultipleText description = new MultipleText(cDescription);
            data.Remove(description);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Creates a new SharePoint item for this column
        /// </summary>
        /// <param name="path">Defines the path where we want to create the item</param>
        public bool Create(string path)
        {
            // An item created without a server item cannot be written, so the method reports
            // failure instead of throwing.
            if (mSPItem == null)
            {
                return false;
            }

            SortedList<BaseColumn, object> theColumnData = buildDataColumns();
            
            // Both location columns are included here, because a new item needs its path and
            // folder.
            return mSPItem.Create(null, path, theColumnData);
        }

        /// <summary>
        /// Writes all changes made to this item to Drasavan Web services
        /// </summary>
        public bool Write()
        {
            if (mSPItem == null)
            {
                return false;
            }

            // Location and directory are dropped for updates, so an existing item is never moved
            // by Write.
            SortedList<BaseColumn, object> data = buildDataColumns();
            data.Remove(new SingleText(cLocation));
            data.Remove(new SingleText(cDirectory));

            return mSPItem.Write(null, data);
        }
        #endregion Methods

        #region SharePoint Utilities
        /// <summary>
        /// Returns the value of the requested single attribute
        /// </summary>
        /// <param name="attributeName">The attribute to return</param>
        /// <returns>The attribute value as a string</returns>
        public string GetAttributeValue(string attributeName)
        {
            return mSPItem.GetAttributeValue(attributeName);
        }

        /// <summary>
        /// Returns the value of the requested single attribute and converts it to the "drasavan" date format
        /// </summary>
        /// <param name="attributeName">The attribute to return</param>
        /// <returns>The attribute value as a DateTime</returns>
        public DateTime GetAttributeValueAsDateTime(string attributeName)
        {
            string buf = mSPItem.GetAttributeValue(attributeName);
            if (buf == null)
            {
                // A missing attribute maps to DateTime.MinValue instead of throwing, so callers
                // must treat MinValue as "not set".
                return DateTime.MinValue;
            }
            else
            {
                return Conversions.ToDateTime(buf);
            }
        }

        /// <summary>
        /// Returns the value of the requested single attribute and converts it to the "drasavan" double format
        /// </summary>
        /// <param name="attributeName">The attribute to return</param>
        /// <returns>The attribute value as a Double</returns>
        public double GetAttributeValueAsDouble(string attributeName)
        {
            string buf = mSPItem.GetAttributeValue(attributeName);
            if (buf == null)
            {
                // A missing attribute reads as 0, which cannot be told apart from a stored zero.
                return 0;
            }
            else
            {
                return Conversions.ToDouble(buf);
            }
        }

        /// <summary>
        /// Sets the value of the requested string attribute
        /// </summary>
        /// <param name="key">Defines the attribute to set</param>
        /// <param name="theValue">The value of the attribute to set</param>
        public void SetAttribute(string key, string theValue)
        {
            // Setters do nothing when there is no server item, so values set before construction
            // from an item are lost.
            if (mSPItem != null)
            {
                mSPItem.SetAttribute(key, theValue);
            }
        }

        /// <summary>
        /// Sets the value of the requested DateTime attribute
        /// </summary>
        /// <param name="key">Defines the attribute to set</param>
        /// <param name="theValue">The value of the attribute to set</param>
        public void SetAttribute(string key, DateTime theValue)
        {
            if (mSPItem != null)
            {
                mSPItem.SetAttribute(key, theValue);
            }
        }

        /// <summary>
        /// Sets the value of the requested double attribute
        /// </summary>
        /// <param name="key">Defines the attribute to set</param>
        /// <param name="theValue">The value of the attribute to set</param>
        public void SetAttribute(string key, double theValue)
        {
            if (mSPItem != null)
            {
                mSPItem.SetAttribute(key, theValue);
            }
        }
        #endregion SharePoint Utilities
    }
}
