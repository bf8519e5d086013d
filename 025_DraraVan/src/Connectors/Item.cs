/*
 * Represents one SharePoint list row, document or folder as a bag of field strings plus values
 * derived from them, and reads and writes it through the Lists web service proxy. Field values
 * arrive as z:row attributes with the ows_ prefix removed, as the ItemConnector element written by
 * toXml, or as caller-supplied pairs, and build(SortedList) then derives ID, dates, authors,
 * display name, description and the folder flag. Create and Write turn changed column values into
 * a Batch package sent with UpdateListItemsAsync, and the reply row is merged back before
 * UpdateItemCompleted is raised. ReadSubItems asks GetListItemsAsync for the rows under this
 * item's file reference and replaces SubItems when the reply arrives. Schema, time offset and form
 * URIs come from the nearest List up the container chain.
 */
using System;
using System.Xml;
using System.Text;
using System.Net;
using System.Collections;
using System.Collections.Generic;
using System.Security.Permissions;
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;
using DraraVan.Utilities;
using DraraVan.WSSLists;
using DraraVan.Columns;
using DraraVan.Data;

namespace DraraVan.Connectors
{
    public partial class Item : BaseConnector
    {
        /// <summary>
        /// Raised by callback_GetListItemsCompleted after SubItems has been rebuilt, and also when
        /// parsing the reply threw, so handlers should check the success state.
        /// </summary>
        public event BaseConnector.DraraVanSharePointCallback ReadSubItemsCompleted;
        /// <summary>
        /// Raised by callback_UpdateListItemsCompleted once the returned row has been merged into
        /// this item; it is not raised when Write finds nothing changed.
        /// </summary>
        public event BaseConnector.DraraVanSharePointCallback UpdateItemCompleted;
        /// <summary>
        /// Raised either at once when there is no description to convert, or from
        /// converter_HtmlConverted after the converter reports back.
        /// </summary>
        public event BaseConnector.DraraVanSharePointCallback DescriptionRtfUpdated;

        /// <summary>
        /// Key in mKeyValuePairs for the content type; the values Document and Picture stop Title
        /// from overriding the display name in build.
        /// </summary>
        public const string cContentType = "ContentType";
        public const string cCTDocument = "Document";
        public const string cCTPicture = "Picture";

        /// <summary>
        /// Filled by parseGetListItemsResult; each completed read clears it first, so it only holds
        /// the latest reply.
        /// </summary>
        private List<Item> mSubItems = new List<Item>();
        /// <summary>
        /// Field name to raw server string, with the ows_ prefix already removed; every derived
        /// property is read from here and toXml writes every entry back out.
        /// </summary>
        private SortedList<string, string> mKeyValuePairs = new SortedList<string, string>();
        /// <summary>
        /// Set from a FSObjType value ending in "1", or from the saved CanContainSubItems
        /// attribute; it keeps its old value when neither is present.
        /// </summary>
        private bool mCanContainSubItems = false;    // a Folder or List in that case
        /// <summary>
        /// Both description forms are carried through toXml and build(XmlNode); the RTF one is also
        /// filled by converter_HtmlConverted.
        /// </summary>
        private string mDescriptionRtf = "";
        private string mDescriptionXHtml = "";

        /// <summary>
        /// Folders add their own FileName, other items add an empty segment, so a plain item ends
        /// with a trailing slash. Example: container RootPath "lists/docs" and folder FileName
        /// "Reports" give "lists/docs/reports"; a document in the same container gives
        /// "lists/docs/".
        /// </summary>
        public string RootPath
        {
            get
            {
                string rootPath = CanContainSubItems ? FileName : "";

                // Recurses up through nested items until a List supplies its own root path.
                if (Container is Item)
                {
                    rootPath = (Container as Item).RootPath + "/" + rootPath;
                }
                else if (Container is List)
                {
                    rootPath = (Container as List).RootPath + "/" + rootPath;
                }

                if (rootPath != null)
                {
                    // Lowercased so paths compare equal regardless of the case the server
                    // returned.
                    rootPath = rootPath.ToLowerInvariant();
                }

                return rootPath;
            }
        }
        public bool CanContainSubItems { get { return mCanContainSubItems; } }
        public List<Item> SubItems { get { return mSubItems; } }
        /// <summary>
        /// Walks up the container chain to the first List. When the chain reaches no List, a new
        /// empty list is returned on each call, so additions to it are lost and Create, Write and
        /// IncludesKeyword see an empty schema.
        /// </summary>
        public SortedList<string, BaseColumn> Schema
        {
            get
            {
                if (mContainer is List)
                {
                    return (mContainer as List).Schema;
                }

                if (mContainer is Item)
                {
                    return (mContainer as Item).Schema;
                }

                return new SortedList<string, BaseColumn>();
            }
        }
        /// <summary>
        /// Same container walk as Schema; 0 when no List is reached.
        /// </summary>
        public int ServerMinutesFromGMT
        {
            get
            {
                if (mContainer is List)
                {
                    return (mContainer as List).ServerMinutesFromGMT;
                }

                if (mContainer is Item)
                {
                    return (mContainer as Item).ServerMinutesFromGMT;
                }

                return 0;
            }
        }
        public SortedList<string, string> KeyValuePairs { get { return mKeyValuePairs; } }
        public string DescriptionRtf { get { return mDescriptionRtf; } set { mDescriptionRtf = value; } }
        public string DescriptionXHtml { get { return mDescriptionXHtml; } set { mDescriptionXHtml = value; } }

        public override System.Uri DisplayUri       // display the object
        {
            get
            {
                if (mContainer is List)
                {
                    return new Uri((mContainer as List).DisplayUri, cDisplayForm + mID);
                }
                else if (mContainer is Item)
                {
                    return mContainer.DisplayUri;
                }
                return null;
            }
        }
        /// <summary>
        /// Also resolved against the list's DisplayUri, with the edit form in place of its last
        /// segment.
        /// </summary>
        public override System.Uri EditUri
        {
            get
            {
                if (mContainer is List)
                {
                    return new Uri((mContainer as List).DisplayUri, cEditForm + mID);
                }
                else if (mContainer is Item)
                {
                    return mContainer.EditUri;
                }
                return null;
            }
        }
        public System.Uri FileUri
        {
            get
            {
                return new System.Uri(mUri, "/" + FileReference);
            }
        }
        /// <summary>
        /// Derives the thumbnail location from the file name. Example: a file reference ending
        /// "Pics/cat.png" gives "cat_png.jpg" under ParentFileReference + "/_t/". The result is
        /// null when the reference has no '/' or the name has no '.', and also when building the
        /// Uri throws.
        /// </summary>
        public System.Uri ThumbnailUri
        {
            get
            {
                string fileReference = FileReference;

                int i = fileReference.LastIndexOf('/');
                if (i == -1)
                {
                    return null;
                }

                string fileName = fileReference.Substring(i + 1);

                i = fileName.LastIndexOf('.');
                if (i == -1)
                {
                    return null;
                }

                // The dot is turned into "_" and ".jpg" is appended, so "cat.png" becomes
                // "cat_png.jpg".
                fileName = fileName.Substring(0, i) + "_" + fileName.Substring(i + 1) + ".jpg";

                Uri result = null;
                try
                {
                    result = new Uri(mUri, "/" + ParentFileReference + "/_t/" + fileName);
                }
                catch (Exception ex)
                {

                    // A malformed URI is reported to the activity reporter and logged instead of
                    // being thrown to the caller.
                    mActivityReporter.Message = ex.Message;
                    Logger.LogException(ex);
                }

                return result;
            }
        }

        public string FileExtension
        {
            get
            {
                return DocumentData.GetFileExtension(this);
            }
        }
        public string FileName
        {
            get
            {
                return DocumentData.GetFileName(this);
            }
        }
        /// <summary>
        /// Used by FileUri, by ThumbnailUri and as the folder in generateQueryOptionsNode.
        /// </summary>
        public string FileReference
        {
            get
            {
                return DocumentData.GetFileReference(this);
            }
        }
        public string ParentFileReference
        {
            get
            {
                return DocumentData.GetParentFileReference(this);
            }
        }
        /// <summary>
        /// Returns "" when absent, so items with no content type take Title as their display name
        /// in build.
        /// </summary>
        public string ContentType
        {
            get
            {
                if (mKeyValuePairs.ContainsKey(cContentType))
                {
                    return mKeyValuePairs[cContentType];
                }
                return "";
            }
        }

        /// <summary>
        /// Leaves every field empty; nothing is derived until one of the build methods runs.
        /// </summary>
        public Item(IActivityReporter activityReporter, BaseConnector container)
            : base(activityReporter, container)
        {
        }

        /// <summary>
        /// A raw web service row ("z:row") carries its fields as attributes. Any other node is
        /// taken to be the saved ItemConnector form, whose base part is read by the base
        /// constructor before build(XmlNode) reads the child elements.
        /// </summary>
        public Item(IActivityReporter activityReporter, BaseConnector container, XmlNode node)
            : base(activityReporter, container, node)
        {
            if (node.Name.Equals("z:row"))
            {
                build(node.Attributes);
            }
            else
            {
                build(node);
            }
        }

        /// <summary>
        /// Only the ID reaches the base; mKeyValuePairs stays empty until a build or SetAttribute
        /// call.
        /// </summary>
        public Item(IActivityReporter activityReporter, BaseConnector container, string id)
            : base(activityReporter, container, id)
        {
        }

        /// <summary>
        /// The caller's list becomes mKeyValuePairs itself rather than a copy, so later changes
        /// made through either reference affect this item.
        /// </summary>
        public Item(IActivityReporter activityReporter, BaseConnector container, SortedList<string, string> keyValuePairs)
            : base(activityReporter, container)
        {
            mKeyValuePairs = keyValuePairs;

            build(mKeyValuePairs);
        }

        /// <summary>
        /// Columns are keyed by their Name, so two columns with the same name leave the last value.
        /// Values are stored with ToString, and a null value throws NullReferenceException.
        /// </summary>
        public Item(IActivityReporter activityReporter, BaseConnector container, SortedList<BaseColumn, object> keyValuePairs)
            : base(activityReporter, container)
        {
            foreach (System.Collections.Generic.KeyValuePair<BaseColumn, object> item in keyValuePairs)
            {
                mKeyValuePairs[item.Key.Name] = item.Value.ToString();
            }

            build(mKeyValuePairs);
        }

        /// <summary>
        /// Public entry for re-reading the saved ItemConnector form into an existing item.
        /// </summary>
        public void Build(XmlNode node)
        {
            build(node);
        }

        #region private api

        /// <summary>
        /// Attribute names shared by toXml and build(XmlNode), so the two must stay in step.
        /// </summary>
        private const string cCanContainSubItems = "CanContainSubItems";
        private const string cDescriptionRtf = "DescriptionRtf";
        private const string cDescriptionXHtml = "DescriptionXHtml";

        protected override void build(XmlNode node)
        {
            base.build(node);

            // This reads the form written by toXml: the flags are on the child element, and the row
            // attributes are on the grandchild. When there is no child, the flags are left
            // untouched.
            XmlNode n = node.FirstChild;    // z:row or z:data
            if (n != null)
            {
                XmlAttributeCollection ac = n.Attributes;

                XmlNode cssc = ac.GetNamedItem(cCanContainSubItems);
                // Only the exact text of bool.TrueString ("True", as bool.ToString writes it) sets
                // the flag; "true" in lower case reads as false.
                mCanContainSubItems = (cssc != null) && (cssc.Value == bool.TrueString);

                XmlNode drtf = ac.GetNamedItem(cDescriptionRtf);
                mDescriptionRtf = (drtf == null) ? "" : drtf.Value;

                XmlNode dxhtml = ac.GetNamedItem(cDescriptionXHtml);
                mDescriptionXHtml = (dxhtml == null) ? "" : dxhtml.Value;

                // The grandchild is the SharePoint element that toXml writes; its attributes are
                // merged into the existing pairs, not swapped in for them.
                XmlNode n2 = n.FirstChild;  // z:row
                if (n2 != null)
                {
                    build(n2.Attributes);
                }
            }
        }

        /// <summary>
        /// Merges row attributes into mKeyValuePairs, overwriting keys that already exist, and then
        /// derives properties. Example: "ows_Title" is stored as "Title", while a name without the
        /// prefix is kept as it is. A null collection is logged and nothing is derived.
        /// </summary>
        private void build(XmlAttributeCollection attributes)
        {
            Logger.EnteringMethod();

            if (attributes == null)
            {
                Logger.LogError("attributes == null");
                Logger.ExitingMethod();
                return;
            }

            foreach (XmlAttribute item in attributes)
            {
                string key = item.Name;
                if (key.StartsWith(cPrefix))
                {
                    key = key.Substring(cPrefix.Length);
                }
                mKeyValuePairs[key] = item.Value;
            }

            // The Logger.ExitingMethod matching the EnteringMethod above is the one at the end of
            // build(SortedList).
            build(mKeyValuePairs);
        }

        /// <summary>
        /// Decodes the name fields in place, so "R&amp;amp;D" becomes "R&amp;D" both in the pairs
        /// and in mDisplayName. When both fields exist, BaseName is decoded last and its value ends
        /// up in mDisplayName.
        /// </summary>
        private void decodeHTMLEntities()
        {
            if (mKeyValuePairs.ContainsKey(cName))
            {
                mDisplayName = HttpUtility.HtmlDecode(mKeyValuePairs[cName]);
                mKeyValuePairs[cName] = mDisplayName;
            }

            if (mKeyValuePairs.ContainsKey("BaseName"))
            {
                mDisplayName = HttpUtility.HtmlDecode(mKeyValuePairs["BaseName"]);
                mKeyValuePairs["BaseName"] = mDisplayName;
            }
        }

        /// <summary>
        /// Only columns typed MultipleText in Schema are stripped, so an item whose chain reaches
        /// no List keeps its markup.
        /// </summary>
        private void stripHTMLFields()
        {
            foreach (KeyValuePair<string, BaseColumn> item2 in this.Schema)
            {
                if (item2.Value is MultipleText)
                {
                    if (mKeyValuePairs.ContainsKey(item2.Key))
                    {
                        string s = mKeyValuePairs[item2.Key];

                        mKeyValuePairs[item2.Key] = stripHTML(s);
                    }
                }
            }
        }

        /// <summary>
        /// return a copy of the html with everything in between a '&lt;' and a '&gt;' removed
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        private string stripHTML(string s)
        {
            // Drops every character from a '<' up to and including the next '>'. Example: "<p>Hi
            // <b>you</b></p>" becomes "Hi you". Entities are not decoded, a '>' outside a tag is
            // dropped, and text after an unclosed '<' is lost.
            Boolean inCode = false;
            StringBuilder sb = new StringBuilder();

            foreach (char c in s)
            {
                if (c == '<')
                {
                    inCode = true;
                }
                else if (c == '>')
                {
                    inCode = false;
                }
                else if (!inCode)
                {
                    sb.Append(c);
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Reads mKeyValuePairs rather than the argument and assigns in a fixed order, so a later
        /// field wins. The display name goes Name, BaseName, Subject and then Title, with Title
        /// skipped for documents and pictures; the description goes Description and then Body.
        /// </summary>
        private void build(SortedList<string, string> keyValuePairs)
        {
            // Runs first so the display name assignments below read decoded text.
            decodeHTMLEntities();

            if (mKeyValuePairs.ContainsKey(cID))
            {
                mID = mKeyValuePairs[cID];
            }

            if (mKeyValuePairs.ContainsKey(cCreatedOn))
            {
                // TryParse leaves DateTime.MinValue on failure. A parsed time is shifted only when
                // the direct container is a List: 10:00 with an offset of -120 becomes 08:00.
                if (DateTime.TryParse(mKeyValuePairs[cCreatedOn], out mCreatedOn))
                {
                    if (mContainer is List)
                    {
                        mCreatedOn = mCreatedOn.AddMinutes((mContainer as List).ServerClientOffsetMinutes);
                    }
                }
            }

            if (mKeyValuePairs.ContainsKey(cCreatedBy))
            {
                mCreatedBy = Utilities.SharePoint.ParseSPMemberToDisplayName(mKeyValuePairs[cCreatedBy]);
            }

            if (mKeyValuePairs.ContainsKey(cModifiedOn))
            {
                if (DateTime.TryParse(mKeyValuePairs[cModifiedOn], out mModifiedOn))
                {
                    if (mContainer is List)
                    {
                        mModifiedOn = mModifiedOn.AddMinutes((mContainer as List).ServerClientOffsetMinutes);
                    }
                }
            }

            if (mKeyValuePairs.ContainsKey(cModifiedBy))
            {
                mModifiedBy = Utilities.SharePoint.ParseSPMemberToDisplayName(mKeyValuePairs[cModifiedBy]);
            }

            // These plain reads repeat what decodeHTMLEntities stored, so the later Subject and
            // Title checks can override them.
            if (mKeyValuePairs.ContainsKey(cName))
            {
                mDisplayName = mKeyValuePairs[cName];
            }

            if (mKeyValuePairs.ContainsKey("BaseName"))
            {
                mDisplayName = mKeyValuePairs["BaseName"];
            }

            if (mKeyValuePairs.ContainsKey("Subject"))
            {
                mDisplayName = mKeyValuePairs["Subject"];
            }

            // Document libraries keep the file name as display name; for all other content types,
            // including none, Title takes over.
            if (!(ContentType.Equals(cCTDocument) || ContentType.Equals(cCTPicture)))
            {
                if (mKeyValuePairs.ContainsKey(cTitle))
                {
                    mDisplayName = mKeyValuePairs[cTitle];
                }
            }

            if (mKeyValuePairs.ContainsKey(cDescription))
            {
                mDescription = mKeyValuePairs[cDescription];
            }

            if (mKeyValuePairs.ContainsKey("Body"))
            {
                mDescription = mKeyValuePairs["Body"];
            }

            // Only the last character is tested, so a value such as "5;#1" marks a folder and
            // "5;#0" does not.
            if (mKeyValuePairs.ContainsKey(cFSObjType))
            {
                mCanContainSubItems = mKeyValuePairs[cFSObjType].EndsWith("1");
            }

            // Runs after mDescription was taken from the pairs, so mDescription keeps its HTML for
            // ConvertDescriptionToDescriptionRtf while the stored pair value loses its tags.
            stripHTMLFields();

            Logger.ExitingMethod();
        }

        /// <summary>
        /// Appended to a list URI, with the item ID, by DisplayUri and EditUri.
        /// </summary>
        private const string cDisplayForm = "DispForm.aspx?ID=";
        private const string cEditForm = "EditForm.aspx?ID=";
        private const string cCreateForm = "NewForm.aspx?RootFolder=";
        /// <summary>
        /// Removed from web service attribute names in build(XmlAttributeCollection).
        /// </summary>
        public const string cPrefix = "ows_";

        #region toXml

        /// <summary>
        /// Writes the shape that build(XmlNode) reads back: base data first, then an ItemConnector
        /// child with the flag and description attributes, then a SharePoint grandchild with one
        /// attribute per stored field.
        /// </summary>
        protected override void toXml(XmlTextWriter w)
        {
            base.toXml(w);

            w.WriteStartElement("ItemConnector");

            w.WriteAttributeString(cCanContainSubItems, mCanContainSubItems.ToString());
            w.WriteAttributeString(cDescriptionRtf, mDescriptionRtf);
            w.WriteAttributeString(cDescriptionXHtml, mDescriptionXHtml);

            // Field names become XML attribute names here, and the ows_ prefix is not added back.
            w.WriteStartElement("SharePoint");
            foreach (KeyValuePair<string, string> item in mKeyValuePairs)
            {
                w.WriteAttributeString(item.Key, item.Value);
            }
            w.WriteEndElement();

            w.WriteEndElement();
        }

        #endregion // toXml

        /// <summary>
        /// Returns the derived display name, so list controls show Name, BaseName, Subject or Title
        /// as build chose it.
        /// </summary>
        public override string ToString()
        {
            return mDisplayName;
        }

        #endregion

        #region sp text format <=> rtf

        /// <summary>
        /// A new converter is used on each call, but the handler delegate is created once and kept
        /// so that converter_HtmlConverted can unsubscribe the same instance. With no description,
        /// DescriptionRtf is left unchanged and the event is raised at once.
        /// </summary>
        public void ConvertDescriptionToDescriptionRtf()
        {
            if ((mDescription != null) && (mDescription.Length > 0))
            {
                HTMLToRTFConverter converter = new HTMLToRTFConverter();

                if (mConverterCallbackHandler == null)
                {
                    mConverterCallbackHandler = new HTMLToRTFConverter.DraraVanConverterCallback(converter_HtmlConverted);
                }

                // Subscribed before Convert, so a conversion that completes inside Convert still
                // reaches the handler.
                converter.HtmlConverted += mConverterCallbackHandler;

                converter.Convert(mDescription);
            }
            else
            {
                if (DescriptionRtfUpdated != null)
                {
                    DescriptionRtfUpdated(this);
                }
            }
        }

        private HTMLToRTFConverter.DraraVanConverterCallback mConverterCallbackHandler = null;
        private void converter_HtmlConverted(HTMLToRTFConverter sender, string rtf)
        {
            // Detached first so the converter no longer holds a reference to this item.
            sender.HtmlConverted -= mConverterCallbackHandler;

            // An empty or null result keeps the previous RTF, and the event is still raised.
            if ((rtf != null) && (rtf.Length > 0))
            {
                mDescriptionRtf = rtf;
            }

            if (DescriptionRtfUpdated != null)
            {
                DescriptionRtfUpdated(this);
            }
        }

        #endregion

        /// <summary>
        /// Depth-first search through this item and the loaded SubItems; returns null when no ID
        /// matches. Only items already read are searched.
        /// </summary>
        public Item FindItem(string id)
        {
            if (ID == id)
            {
                return this;
            }

            Item item = null;
            foreach (Item subItem in mSubItems)
            {
                item = subItem.FindItem(id);
                if (item != null)
                {
                    return item;
                }
            }

            return item;
        }

        #region api

        /// <summary>
        /// create a new Item
        /// </summary>
        /// <param name="viewID"></param>
        /// <param name="path"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public bool Create(string viewID, string path, SortedList<BaseColumn, object> data)
        {
            // Resets the status flags. A null viewID falls back to the List container's default
            // view ID, or "" when there is none. Null data fails with a message; empty data
            // succeeds without contacting the server.
            mSuccess = true;
            mCancelled = false;

            if (viewID == null)
            {
                viewID = "";

                if (mContainer is List)
                {
                    List list = mContainer as List;
                    if (list.DefaultView != null)
                    {
                        viewID = list.DefaultView.ID;
                    }
                }
            }

            if (data == null)
            {
                mSuccess = false;
                Message = "Data list is null";
                return mSuccess;
            }

            if (data.Count == 0)
            {
                return true;
            }

            StringBuilder sb = new StringBuilder();

            // The path becomes the Batch RootFolder, which places the new item in that folder; the
            // single Method gets ID 1.
            beginCreatePackage(viewID, sb, path, 1);

            foreach (KeyValuePair<BaseColumn, object> item in data)
            {
                // addColumn skips values equal to what this object already holds, so creating from
                // an item that has loaded values sends only the columns that differ.
                addColumn(sb, item.Key, item.Value);
            }

            endPackage(sb);

            XmlNode package = buildPackage(sb);

            // The return value only covers the local checks; the server's answer arrives later
            // through callback_UpdateListItemsCompleted, which sets mSuccess and raises
            // UpdateItemCompleted.
            update(package);

            return true;
        }

        /// <summary>
        /// create a new Item
        /// </summary>
        /// <param name="viewID"></param>
        /// <param name="path"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public bool Create(string viewID, string path, SortedList<string, object> data)
        {
            // Maps column names through Schema and silently drops names it does not know. Example:
            // {"Title": "x", "Foo": 1} with no Foo column sends only Title. An empty schema fails
            // before data is looked at.
            mSuccess = true;
            mCancelled = false;

            if ((Schema == null) || (Schema.Count == 0))
            {
                mSuccess = false;
                Message = "Schema required for create";
                return mSuccess;
            }

            if (data == null)
            {
                mSuccess = false;
                Message = "Data list is null";
                return mSuccess;
            }

            if (data.Count == 0)
            {
                return true;
            }

            SortedList<BaseColumn, object> sortedData = new SortedList<BaseColumn, object>();
            foreach (KeyValuePair<string, object> item in data)
            {
                if (Schema.ContainsKey(item.Key))
                {
                    BaseColumn column = Schema[item.Key];
                    sortedData[column] = item.Value;
                }
            }

            return Create(viewID, path, sortedData);
        }

        /// <summary>
        /// update the values of an existing Item
        /// </summary>
        /// <param name="viewID"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public bool Write(string viewID, SortedList<BaseColumn, object> data)
        {
            // Same checks and view fallback as Create, but the package updates this item's ID with
            // no RootFolder.
            mSuccess = true;
            mCancelled = false;

            if (viewID == null)
            {
                viewID = "";

                if (mContainer is List)
                {
                    List list = mContainer as List;
                    if (list.DefaultView != null)
                    {
                        viewID = list.DefaultView.ID;
                    }
                }
            }

            if (data == null)
            {
                mSuccess = false;
                Message = "Data list is null";
                return mSuccess;
            }

            if (data.Count == 0)
            {
                return true;
            }

            // Stays false when every value already matches, so no request is sent; mCancelled is
            // then set and UpdateItemCompleted is not raised.
            bool anythingToDo = false;

            StringBuilder sb = new StringBuilder();

            beginUpdatePackage(viewID, sb, null, 1);

            foreach (KeyValuePair<BaseColumn, object> item in data)
            {
                if (addColumn(sb, item.Key, item.Value))
                {
                    anythingToDo = true;
                }
            }

            endPackage(sb);

            XmlNode package = buildPackage(sb);

            if (anythingToDo)
            {
                update(package);
            }
            else
            {
                mCancelled = true;
            }

            return true;
        }

        /// <summary>
        /// String-keyed form of Write; like Create, it needs a non-empty Schema and drops names the
        /// schema does not contain.
        /// </summary>
        public bool Write(string viewID, SortedList<string, object> data)
        {
            mSuccess = true;
            mCancelled = false;

            if ((Schema == null) || (Schema.Count == 0))
            {
                mSuccess = false;
                Message = "Schema required for update";
                return mSuccess;
            }

            if (data == null)
            {
                mSuccess = false;
                Message = "Data list is null";
                return mSuccess;
            }

            if (data.Count == 0)
            {
                return true;
            }

            SortedList<BaseColumn, object> sortedData = new SortedList<BaseColumn, object>();
            foreach (KeyValuePair<string, object> item in data)
            {
                if (Schema.ContainsKey(item.Key))
                {
                    BaseColumn column = Schema[item.Key];
                    sortedData[column] = item.Value;
                }
            }

            return Write(viewID, sortedData);
        }

        /// <summary>
        /// Null means the field is absent, which callers can tell apart from a stored "".
        /// </summary>
        public string GetAttributeValue(string attributeName)
        {
            if (mKeyValuePairs.ContainsKey(attributeName))
            {
                return mKeyValuePairs[attributeName];
            }
            return null;
        }

        /// <summary>
        /// Missing or empty values give DateTime.MinValue; other text goes through
        /// Conversions.ToDateTime.
        /// </summary>
        public DateTime GetAttributeValueAsDateTime(string attributeName)
        {
            string value = GetAttributeValue(attributeName);

            if ((value != null) && (value.Length > 0))
            {
                return Conversions.ToDateTime(value);
            }

            return DateTime.MinValue;
        }

        /// <summary>
        /// Missing or empty values give 0.
        /// </summary>
        public double GetAttributeAsDouble(string attributeName)
        {
            string value = GetAttributeValue(attributeName);

            if ((value != null) && (value.Length > 0))
            {
                return Conversions.ToDouble(value);
            }

            return 0;
        }

        /// <summary>
        /// Only columns present in Schema are validated, and a failing value throws SchemaException
        /// before anything is stored. Unknown names are stored unchecked. The change stays local
        /// until a Create or Write sends it.
        /// </summary>
        public void SetAttribute(string attributeName, string attributeValue)
        {
            if (Schema.ContainsKey(attributeName))
            {
                BaseColumn column = Schema[attributeName];
                if (!column.Pass(attributeValue))
                {
                    throw new DraraVan.Columns.SchemaException(column, attributeValue);
                }
            }

            mKeyValuePairs[attributeName] = attributeValue;
        }

        /// <summary>
        /// The DateTime and double overloads skip schema validation, and their ToString uses the
        /// current culture's format.
        /// </summary>
        public void SetAttribute(string attributeName, DateTime attributeValue)
        {
            mKeyValuePairs[attributeName] = attributeValue.ToString();
        }

        public void SetAttribute(string attributeName, double attributeValue)
        {
            mKeyValuePairs[attributeName] = attributeValue.ToString();
        }

        /// <summary>
        /// true if the item includes a matching keyword. Values are not case sensitive.
        /// </summary>
        /// <param name="keyword"></param>
        /// <returns></returns>
        public bool IncludesKeyword(string keyword)
        {
            return IncludesKeyword(keyword, false);
        }

        /// <summary>
        /// true if the item includes a matching keyword. Values may be case sensitive or insensitive.
        /// </summary>
        /// <param name="keyword"></param>
        /// <param name="caseSensitive"></param>
        /// <returns></returns>
        public bool IncludesKeyword(string keyword, bool caseSensitive)
        {
            // With a schema, only text columns that hold a value are searched; without one, every
            // stored value is. The search stops at the first match. An empty keyword matches as
            // soon as any searched value exists.
            bool hasKeyword = false;

            if ((Schema != null) && (Schema.Count > 0))
            {
                foreach (KeyValuePair<string, BaseColumn> item in Schema)
                {
                    if (!item.Value.IsText)
                    {
                        continue;
                    }

                    if (!KeyValuePairs.ContainsKey(item.Key))
                    {
                        continue;
                    }

                    string value = KeyValuePairs[item.Key];
                    if (caseSensitive)
                    {
                        hasKeyword = value.Contains(keyword);
                    }
                    else
                    {
                        // Both sides are upper-cased, so the match ignores case.
                        hasKeyword = value.ToUpper().Contains(keyword.ToUpper());
                    }

                    if (hasKeyword)
                    {
                        break;
                    }
                }
            }
            else
            {
                foreach (KeyValuePair<string, string> item in KeyValuePairs)
                {
                    if (caseSensitive)
                    {
                        hasKeyword = item.Value.Contains(keyword);
                    }
                    else
                    {
                        hasKeyword = item.Value.ToUpper().Contains(keyword.ToUpper());
                    }

                    if (hasKeyword)
                    {
                        break;
                    }
                }
            }

            return hasKeyword;
        }

        /// <summary>
        /// read the sub items
        /// </summary>
        /// <returns></returns>
        public bool ReadSubItems()
        {
            // Starts an asynchronous read and returns at once; the rows only appear in SubItems
            // when ReadSubItemsCompleted is raised.
            mSuccess = true;

            return readSubItems("", "", "", "");
        }

        public bool ReadSubItems(View view)
        {
            mSuccess = true;

            return readSubItems("", "", "", "");
        }

        public bool ReadSubItems(Query query)
        {
            mSuccess = true;

            return readSubItems("", "", "", "");
        }

        #endregion api

        #region private api

        /// <summary>
        /// Build a new or update package
        /// </summary>
        /// <param name="viewID"></param>
        /// <param name="sb"></param>
        /// <param name="path"></param>
        /// <param name="method"></param>
        /// <param name="id"></param>
        /// <param name="counter"></param>
        private void beginPackage(string viewID, StringBuilder sb, string path, string method, string id, int counter)
        {
            // Produces the Batch envelope for one Method. Example for an update of ID 7 in view V:
            // <Batch ... ViewName="V"><Method ID="1" Cmd="Update"><Field Name="ID">7</Field>, and
            // addColumn and endPackage complete it.
            sb.Append("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
            if ((path != null) && (path.Length > 0))
            {
                // OnError="Continue" lets the server go on past failing methods; RootFolder is
                // added only for a non-empty path.
                sb.AppendFormat("<Batch OnError=\"Continue\" PreCalc=\"TRUE\" ListVersion=\"0\" ViewName=\"{0}\" RootFolder=\"{1}\">", viewID, path);
            }
            else
            {
                sb.AppendFormat("<Batch OnError=\"Continue\" PreCalc=\"TRUE\" ListVersion=\"0\" ViewName=\"{0}\">", viewID);
            }
            sb.AppendFormat("<Method ID=\"{0}\" Cmd=\"{1}\">", counter.ToString(), method);
            // The ID is inserted without XML escaping; column values are escaped in addColumn.
            sb.AppendFormat("<Field Name=\"{0}\">{1}</Field>", cID, id);
        }

        private void beginCreatePackage(string viewID, StringBuilder sb, string path, int counter)
        {
            // A new row uses "New" both as the command and as the ID field value.
            beginPackage(viewID, sb, path, "New", "New", counter);
        }

        private void beginUpdatePackage(string viewID, StringBuilder sb, string path, int counter)
        {
            // Uses this item's ID, so the item must have been read or created first.
            beginPackage(viewID, sb, path, "Update", ID, counter);
        }

        /// <summary>
        /// Must follow beginPackage and the addColumn calls; it closes the Method and Batch
        /// elements that beginPackage opened.
        /// </summary>
        private void endPackage(StringBuilder sb)
        {
            sb.Append("</Method>");
            sb.Append("</Batch>");
        }

        /// <summary>
        /// build the command to update this column
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="bc"></param>
        /// <param name="theValue"></param>
        private bool addColumn(StringBuilder sb, BaseColumn bc, object theValue)
        {
            // compare it to existing values, so we're not sending anything up that we don't have to
            string existingValue = "";
            // A missing field counts as "", so an empty new value for a missing field is not sent.
            if (mKeyValuePairs.ContainsKey(bc.Name))
            {
                existingValue = mKeyValuePairs[bc.Name];
            }

            // The column turns the value into the text form the server expects; that text is
            // compared with the stored text.
            string newValue = bc.GetServerValue(theValue);
            if (existingValue != newValue)
            {
                // SecurityElement.Escape escapes <, >, &, quote and apostrophe so the value cannot
                // break the package XML.
                sb.AppendFormat("<Field Name=\"{0}\">{1}</Field>", bc.Name, System.Security.SecurityElement.Escape(newValue));

                return true;
            }

            return false;
        }

        /// <summary>
        /// Each call builds a fresh proxy with credentials, the Lists service URL under mUri and
        /// the web proxy, then starts UpdateListItemsAsync for DynamicContainerID. Exceptions
        /// thrown while starting are only logged; mSuccess is left as it was.
        /// </summary>
        private void update(XmlNode package)
        {
            DraraVan.WSSLists.Lists proxy = new Lists();

            setAuthentication(proxy);
            proxy.Url = generateURL(mUri, cWSSListsASMX);
            proxy.Proxy = generateProxy();

            proxy.UpdateListItemsCompleted += new UpdateListItemsCompletedEventHandler(callback_UpdateListItemsCompleted);

            try
            {
                proxy.UpdateListItemsAsync(DynamicContainerID, package, getItemAsyncID());
            }
            catch (WebException ex)
            {
                Utilities.Logger.LogException(ex);
            }
            catch (Exception ex)
            {
                DraraVan.Utilities.Logger.LogException(ex);
            }
            finally
            {
                if (proxy != null)
                {
                    proxy.Dispose();
                    proxy = null;
                }
            }
        }

        /// <summary>
        /// Each returned row becomes a new Item; the existing comment below says which container
        /// they share.
        /// </summary>
        private void parseGetListItemsResult(XmlNode n)
        {
            Logger.EnteringMethod();

            // done reading -- build an array of Items

            List<XmlNode> nodes = getRows(n);

            // Cleared before adding, so an empty reply leaves no sub-items.
            mSubItems.Clear();
            foreach (XmlNode node in nodes)
            {
                // Sub-entries share this entry's container, not this entry. Each read replaces
                // the earlier contents of SubItems.
                Item item = new Item(mActivityReporter, mContainer, node);
                mSubItems.Add(item);
            }

            Logger.ExitingMethod();
        }

        /// <summary>
        /// The first returned row is merged into mKeyValuePairs and rebuilt, which gives a newly
        /// created item its server ID and dates. With no rows, nothing changes.
        /// </summary>
        private void parseUpdateListItemsResult(XmlNode n)
        {
            Logger.EnteringMethod();

            // update this object with the new info

            List<XmlNode> nodes = DraraVan.Connectors.BaseConnector.getRows(n);
            if (nodes.Count > 0)
            {
                build(nodes[0].Attributes);
            }
            Logger.ExitingMethod();
        }

        /// <summary>
        /// Reading e.Result throws when the async call failed, so failures are caught here,
        /// mSuccess is set to false and both exception levels are logged.
        /// </summary>
        private void callback_GetListItemsCompleted(object sender, GetListItemsCompletedEventArgs e)
        {
            try
            {
                parseGetListItemsResult(e.Result);
            }
            catch (Exception ex)
            {
                mSuccess = false;
                Utilities.Logger.LogException(ex);
                if (ex.InnerException != null)
                {
                    DraraVan.Utilities.Logger.LogException(ex.InnerException);
                }
            }

            // Raised whether or not parsing succeeded.
            if (ReadSubItemsCompleted != null)
            {
                ReadSubItemsCompleted(this);
            }
        }

        /// <summary>
        /// Runs when UpdateListItemsAsync completes; the merge and the hand-off to a List container
        /// both happen inside the try, so a failure in either sets mSuccess to false.
        /// </summary>
        private void callback_UpdateListItemsCompleted(object sender, UpdateListItemsCompletedEventArgs e)
        {
            try
            {
                parseUpdateListItemsResult(e.Result);

                // The merged item is handed to its List container through EnsureItem.
                if (mContainer is List)
                {
                    (mContainer as List).EnsureItem(this);
                }
            }
            catch (Exception ex)
            {
                mSuccess = false;
                Utilities.Logger.LogException(ex);
                if (ex.InnerException != null)
                {
                    DraraVan.Utilities.Logger.LogException(ex.InnerException);
                }
            }

            // The event is also raised after failure.
            if (UpdateItemCompleted != null)
            {
                UpdateItemCompleted(this);
            }
        }

        /// <summary>
        /// Builds the QueryOptions node that limits a read to the folder given by FileReference.
        /// Example: "Docs/Reports" gives &lt;Folder&gt;Docs/Reports&lt;/Folder&gt;; an empty
        /// reference gives empty QueryOptions.
        /// </summary>
        protected XmlNode generateQueryOptionsNode()
        {
            string folder = "";

            string path = FileReference;
            if ((path != null) && (path.Length > 0))
            {
                // Any non-empty file reference is used as the folder to read.
                folder = "<Folder>" + path + "</Folder>";
            }

            return generateNode("QueryOptions", folder);
        }

        /// <summary>
        /// Starts GetListItemsAsync with a row limit of "10000" and a null viewID sent as "". The
        /// returned mSuccess only reflects errors raised while starting the call; the rows and the
        /// final state arrive in callback_GetListItemsCompleted.
        /// </summary>
        private bool readSubItems(string viewID, string query, string viewFields, string queryOptions)
        {
            Message = "read Sub Items";

            DraraVan.WSSLists.Lists proxy = new Lists();

            setAuthentication(proxy);
            proxy.Url = generateURL(mUri, cWSSListsASMX);
            proxy.Proxy = generateProxy();

            proxy.GetListItemsCompleted += new GetListItemsCompletedEventHandler(callback_GetListItemsCompleted);

            try
            {
                XmlNode queryNode = generateNode("Query", query);
                XmlNode viewFieldsNode = generateNode("ViewFields", viewFields);

                // DynamicContainerID names the list, and getItemAsyncID supplies the user state
                // for this call.
                proxy.GetListItemsAsync(
                    DynamicContainerID,
                    (viewID == null) ? "" : viewID,
                    queryNode,
                    viewFieldsNode,
                    "10000",
                    generateQueryOptionsNode(),
                    "",
                    getItemAsyncID());
            }
            catch (Exception ex)
            {
                DraraVan.Utilities.Logger.LogException(ex);
                if (ex.InnerException != null)
                {
                    DraraVan.Utilities.Logger.LogException(ex.InnerException);
                }
                mSuccess = false;
            }
            finally
            {
                if (proxy != null)
                {
                    proxy.Dispose();
                    proxy = null;
                }
            }

            return mSuccess;
        }

        #endregion
    }
}
