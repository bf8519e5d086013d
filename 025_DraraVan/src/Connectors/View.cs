/*
 * Loads a list view's definition from the views.asmx web service, either asynchronously through
 * Read or by blocking in ReadSynchronous. Both paths end in parseView, which sets the display
 * name, ID and URL, the Query inner XML, the view's field switches and the row limit. The field
 * switches are matched against the caller's full list, and a shared mSuccess/mMessage pair reports
 * the outcome. Fields then serialises the selected switches as FieldRef elements.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Threading;
using System.Xml;
using DraraVan.Utilities;
using DraraVan.WSSViews;


namespace DraraVan.Connectors
{
    public partial class View : BaseConnector
    {
        #region Public properties

        public string ListID
        {
            get { return mListID; }
        }

        public bool IsDefault
        {
            get { return mIsDefault; }
            set { mIsDefault = value; }
        }

        public string DisplayUrl
        {
            get { return mDisplayUrl; }
        }

        public string Query
        {
            get { return mQuery; }
        }

        public List<FieldSwitch> FieldSwitches
        {
            get { return mFieldSwitches; }
            set { mFieldSwitches = value; }
        }

        public List<FieldSwitch> AllFieldSwitches
        {
            get { return mAllFieldSwitches; }
        }

        /// <summary>
        /// Writes one FieldRef element per selected switch, with its SPName in the cName attribute,
        /// as a fragment with no root element. An empty selection gives an empty string.
        /// </summary>
        public string Fields
        {
            get
            {
                StringWriter stringWriter = new StringWriter();
                XmlWriter xmlWriter = new XmlTextWriter(stringWriter);
                foreach (FieldSwitch fieldSwitch in mFieldSwitches)
                {
                    xmlWriter.WriteStartElement(cFieldRef);
                    xmlWriter.WriteAttributeString(cName, fieldSwitch.SPName);
                    xmlWriter.WriteEndElement();
                }
                return stringWriter.ToString();
            }
        }

        public int RowLimit
        {
            get { return mRowLimit; }
        }
        #endregion //Public properties

        #region Private member variables

        string mListID = "";
        bool mIsDefault;
        string mDisplayUrl = "";
        string mQuery = "";
        List<FieldSwitch> mFieldSwitches = new List<FieldSwitch>();
        List<FieldSwitch> mAllFieldSwitches = new List<FieldSwitch>();
        /// <summary>
        /// Stays -1 until a view is parsed; parseRowLimit then sets it to 100 or to the view's own
        /// limit.
        /// </summary>
        int mRowLimit = -1;

        #endregion //Private member variables

        #region Constructor(s)


        /// <summary>
        /// Used when the list ID and view ID are known up front, without an XML node.
        /// </summary>
        public View(IActivityReporter activityReporter, LoginTypes loginType, Uri uri, string id, string listID)
            :
            base(activityReporter, loginType, uri, id)
        {
            mListID = listID;
        }//end of constructor

        public View(IActivityReporter activityReporter, BaseConnector container, XmlNode n) :
            base(activityReporter, container)
        {
            // The list ID comes from the containing connector; the view's own ID comes from the
            // node's Name attribute in build.
            mListID = ((BaseConnector)container).ID;
            build(n);
        }//end of constructor

        #endregion //Constructor(s)

        #region Public members

        /// <summary>
        /// A true result means only that the request was started. The outcome arrives later through
        /// ReadCompleted, with mSuccess set by the parse. A null list returns false at once, and no
        /// request is sent.
        /// </summary>
        public bool Read(List<FieldSwitch> allFieldSwitches)
        {
            Logger.EnteringMethod();
            mSuccess = true;

            if (allFieldSwitches == null)
            {
                return Logger.ExitingMethod(false);
            }
            // The list is stored before the request because the callback's parseFieldSwitches
            // matches view fields against it.
            mAllFieldSwitches = allFieldSwitches;

            Views views = new Views();
            views.Url = generateURL(mUri, cWSSViewsASMX);
            setAuthentication(views);

            views.Proxy = generateProxy();

            // The handler is attached before the async call so the completion cannot be missed.
            views.GetViewCompleted += new GetViewCompletedEventHandler(callback_GetViewCompleted);
            try
            {
                views.GetViewAsync(mListID, this.mID, getListAsyncID());
                return true;
            }
            catch (Exception exception)
            {
                Logger.LogException(exception);
                if (exception.InnerException == null)
                {
                    mMessage = exception.Message;
                }
                else
                {
                    mMessage = exception.InnerException.Message;
                    Logger.LogException(exception.InnerException);
                }
                mSuccess = false;
                return false;
            }
            finally
            {
                if (views != null)
                {
                    views.Dispose();
                    views = null;
                }
            }
        }//end of Read()

        /// <summary>
        /// Blocks the caller by running threadReadView on a new thread and joining it, then returns
        /// mSuccess. It does not raise ReadCompleted, and it uses whatever mAllFieldSwitches
        /// already holds, which is empty unless Read ran before.
        /// </summary>
        public bool ReadSynchronous()
        {
            Logger.EnteringMethod();

            Thread doCheckThread = new Thread(new ParameterizedThreadStart(threadReadView));
            doCheckThread.Start(this);
            doCheckThread.Join();
            return mSuccess;
        }//end of ReadSynchronous();

        #endregion //Public members

        #region Private members

        /// <summary>
        /// Missing attributes become "". The Name attribute becomes mID, replacing any ID given to
        /// the constructor once a view is parsed.
        /// </summary>
        private void build(XmlNode n)
        {
            XmlAttributeCollection attributes = n.Attributes;
            XmlNode displayNameNode = attributes.GetNamedItem("DisplayName");
            XmlNode nameNode = attributes.GetNamedItem(cName);
            XmlNode urlNode = attributes.GetNamedItem(cUrl);
            mDisplayName = displayNameNode == null ? "" : displayNameNode.Value;
            mID = nameNode == null ? "" : nameNode.Value;
            mDisplayUrl = urlNode == null ? "" : urlNode.Value;
        }//end of build(XmlNode)

        /// <summary>
        /// Searches only direct children, by exact name, and returns the first match or null.
        /// </summary>
        private XmlNode findNode(XmlNode n, string name)
        {
            foreach (XmlNode node in n)
            {
                if (node.Name == name)
                {
                    return node;
                }
            }//end of for each node

            return null;
        }//end of findNode(XmlNode, string)

        void parseQuery(XmlNode n)
        {
            XmlNode queryNode = findNode(n, "Query");
            // InnerXml leaves out the Query wrapper element itself; a view without a Query gives
            // "".
            mQuery = queryNode == null ? "" : queryNode.InnerXml;
        }//end of parseQuery(XmlNode)

        void parseFieldSwitches(XmlNode n)
        {
            // SortedList.Add throws on a duplicate SPName. Within parseView, that exception
            // reaches the caller's catch, which sets mSuccess to false, so the row limit is not
            // parsed.
            SortedList<string, FieldSwitch> columns = new SortedList<string, FieldSwitch>();
            foreach (FieldSwitch fieldSwitch in mAllFieldSwitches)
            {
                columns.Add(fieldSwitch.SPName, fieldSwitch);
            }

            mFieldSwitches = new List<FieldSwitch>();
            // A view with no ViewFields child makes findNode return null and this loop throw; the
            // callers' catch turns that into mSuccess false.
            foreach (XmlNode viewFieldsNode in findNode(n, "ViewFields"))
            {
                XmlAttribute nameAttribute = viewFieldsNode.Attributes[cName];
                string name = nameAttribute == null ? null : nameAttribute.Value;

                if (name != null)
                {
                    if (columns.ContainsKey(name))
                    {
                        FieldSwitch fieldSwitch = columns[name];
                        // The caller's own FieldSwitch objects are changed in place. InView is
                        // only ever set to true here and never cleared, so a switch flagged by an
                        // earlier view stays flagged.
                        fieldSwitch.InView = true;
                        mFieldSwitches.Add(fieldSwitch);
                    }
                    else
                    {
                        // A view field missing from the caller's list still appears, as a new
                        // switch built from its name alone.
                        mFieldSwitches.Add(new FieldSwitch(name, name, "", false, true));
                    }//end of if(find}else{...}
                }//end of if(name != null)
            }//end of for each viewFields
        }//end of parseFieldSwitches(XmlNode)

        void parseRowLimit(XmlNode n)
        {
            // Defaults to 100 when the view has no RowLimit. Non-numeric or overflowing text is
            // logged and also leaves 100.
            mRowLimit = 100;

            try
            {
                XmlNode rowLimitNode = findNode(n, "RowLimit");
                if (rowLimitNode != null)
                {
                    mRowLimit = Convert.ToInt32(rowLimitNode.InnerText);
                }
            }
            catch (Exception e)
            {
                Logger.LogException(e);
            }
        }//end of parseRowLimit(XmlNode)

        /// <summary>
        /// build runs first, so the ID and names are set even when a later step throws. A throw in
        /// parseFieldSwitches skips parseRowLimit and leaves the previous row limit.
        /// </summary>
        private void parseView(XmlNode n)
        {
            build(n);
            parseQuery(n);
            parseFieldSwitches(n);
            parseRowLimit(n);
        }//end of parseView(XmlNode)

        #endregion //Private members

        #region Callbacks

        /// <summary>
        /// Raised only by the asynchronous Read path, never by ReadSynchronous.
        /// </summary>
        public event DraraVanSharePointCallback ReadCompleted;

        private void callback_GetViewCompleted(object sender, GetViewCompletedEventArgs e)
        {
            try
            {
                // Reading e.Result throws when the web call failed, so a failed call and a bad
                // parse both end in the same catch. Here mSuccess is set to false, but mMessage is
                // left unchanged.
                parseView(e.Result);
            }
            catch (Exception exception)
            {
                Logger.LogException(exception);
                mSuccess = false;
            }
            // The event fires on success and on failure alike; handlers must check the success
            // state themselves.
            if (ReadCompleted != null)
            {
                ReadCompleted(this);
            }
        }//end of callback_GetViewCompleted(object, GetViewCompletedEventArgs)


        void threadReadView(object o)
        {
            // Runs on the worker thread started by ReadSynchronous. mSuccess and mMessage are
            // written here and read by the caller after Join.
            mSuccess = true;
            Views views = new Views();
            views.Url = generateURL(mUri, cWSSViewsASMX);
            setAuthentication(views);
            views.Proxy = generateProxy();

            try
            {
                // The blocking GetView call returns the view's XML, which is parsed on this worker
                // thread.
                XmlNode node = views.GetView(mListID, mID);
                parseView(node);
            }
            catch (Exception exception)
            {
                Logger.LogException(exception);
                if (exception.InnerException == null)
                {
                    mMessage = exception.Message;
                }
                else
                {
                    mMessage = exception.InnerException.Message;
                    Logger.LogException(exception.InnerException);
                }
                mSuccess = false;
            }
            finally
            {
                if (views != null)
                {
                    views.Dispose();
                    views = null;
                }
            }
        }//end of threadReadView(object)

        #endregion //Callbacks

        #region Constants

        /// <summary>
        /// This relative path is combined with mUri by generateURL to address the views web
        /// service.
        /// </summary>
        protected const string cWSSViewsASMX = "_vti_bin/views.asmx";

        #endregion //Constants

    }//end of View
}//end of namespace
