namespace DraraVan.Connectors {
    using System;
    using System.Xml;
    using System.IO;
    using Utilities;

    /// <summary>
    /// One search hit, built from either a classic query result node or a REST result node; fields
    /// absent from the node keep their empty or MinValue defaults.
    /// </summary>
    public class QueryResultItem {
        private const string cTitle = "Title";
        private const string cTitleLower = "title";
        private const string cAction = "Action";
        private const string cLinkUrl = "LinkUrl";
        private const string cFileExt = "fileExt";
        private const string cDescription = "Description";
        private const string cDate = "Date";
        private const string cProperties = "Properties";
        private const string cName = "Name";
        private const string cValue = "Value";
        private const string cContentType = "ContentType";
        private const string cContentTypeLower = "contenttype";

        private Query.ContentTypes mContentType;

        #region Properties

        public string DisplayName {
            get {
                return mDisplayName;
            }
        }

        public string Description {
            get {
                return mDescription;
            }
        }

        public string FileExtension {
            get {
                return mFileExtension;
            }
        }

        public string Url {
            get {
                return mUrl;
            }
        }

        public DateTime DateTime {
            get {
                return mDateTime;
            }
        }

        public Query.ContentTypes ContentType {
            get {
                return mContentType;
            }
        }

        #endregion Properties


        private string mDisplayName = "";
        private string mDescription = "";
        private string mFileExtension = "";
        private string mUrl = "";
        /// <summary>
        /// MinValue marks a result with no date or an unparsable one.
        /// </summary>
        private DateTime mDateTime = DateTime.MinValue;

        public QueryResultItem(XmlNode node, bool restResult) {
            if (restResult) {
                buildRest(node);
            } else {
                build(node);
            }
        }

        private void handleDefaults(XmlNode node) {
            XmlNode title = node[cTitle];
            if (title != null) {
                mDisplayName = title.InnerText;
            }

            XmlNode action = node[cAction];
            if (action != null) {
                XmlNode linkUrl = action[cLinkUrl];
                if (linkUrl != null) {
                    XmlNode fileExt = linkUrl.Attributes.GetNamedItem(cFileExt);
                    if (fileExt != null) {
                        mFileExtension = fileExt.Value;
                    }
                    mUrl = linkUrl.InnerText;
                }
            }

            XmlNode description = node[cDescription];
            if (description != null) {
                mDescription = description.InnerText;
            }

            XmlNode modifiedTime = node[cDate];
            if (modifiedTime != null) {
                DateTime dt;
                if (DateTime.TryParse(modifiedTime.InnerText, out dt)) {
                    mDateTime = dt;
                }
            }
        }

        private void handleNameNode(XmlNode nameNode, XmlNode valueNode) {
            // Property names match case-insensitively; classic results may spell them either way.
            string name = nameNode.InnerText.ToLower();
            if (name == cContentTypeLower) {
                if (valueNode != null) {
                    mContentType = Query.GetContentType(valueNode.InnerText);
                }
            } else if (name == cTitleLower) {
                if (valueNode != null) {
                    mDisplayName = valueNode.InnerText;
                }
            }
        }

        /// <summary>
        /// Properties without a Name child are ignored; a missing Value leaves the field unchanged.
        /// </summary>
        private void handleProperty(XmlNode property) {
            XmlNode name = property[cName];
            XmlNode value = property[cValue];

            if (name != null) {
                handleNameNode(name, value);
            }
        }

        private void handleProperties(XmlNode node) {
            XmlNode properties = node[cProperties];
            if (properties != null) {
                foreach (XmlNode propertyNode in properties) {
                    handleProperty(propertyNode);
                }
            }
        }

        private void build(XmlNode node) {
            handleDefaults(node);
            // Properties run after the defaults, so a Title property overrides the Title element.
            handleProperties(node);
        }

        private void buildRest(XmlNode node) {
            // Each child of the first child is one key/value cell; a cell without "d:Key" or
            // "d:Value" throws a NullReferenceException out of the constructor.
            foreach (XmlNode child in node.FirstChild) {
                if (child["d:Key"].InnerText == cTitle) {
                    mDisplayName = child["d:Value"].InnerText;
                } else if (child["d:Key"].InnerText == cContentType) {
                    mContentType = Query.GetContentType(child["d:Value"].InnerText);
                } else if (child["d:Key"].InnerText == "Path") {
                    mUrl = child["d:Value"].InnerText;
                } else if (child["d:Key"].InnerText == "FileExtension") {
                    mFileExtension = child["d:Value"].InnerText;
                } else if (child["d:Key"].InnerText == cDescription) {
                    mDescription = child["d:Value"].InnerText;
                } else if (child["d:Key"].InnerText == "LastModifiedTime") {
                    string temp = child["d:Value"].InnerText;
                    // An empty date keeps MinValue rather than being parsed.
                    if (temp != null && temp.Length > 0) {
                        DateTime dt;
                        if (DateTime.TryParse(temp, out dt)) {
                            mDateTime = dt;
                        }
                    }
                }
            }
        }

        #region Overrides

        public override string ToString() {
            return mDisplayName + " (" + mUrl + ")";
        }

        #endregion Overrides
    }
}
