using System;

namespace Elnerex.UsageLog.Client
{
    /// <summary>
    /// This class encapsualtes the ribbon tab ID and it's corresponding URI
    /// </summary>
    public class RibbonTab
    {
        /// <summary>
        /// All three values start null and are never validated, so a command logged outside a
        /// ribbon can carry nulls here.
        /// </summary>
        private string _id;
        private string _previousId;
        private string _uri;

        /// <summary>
        /// Defalut construcotor
        /// </summary>
        public RibbonTab()
        {
            _uri = null;
            _id = null;
            _previousId = null; 
        }

        /// <summary>
        /// Constructor overload
        /// </summary>
        /// <param name="id"></param>
        /// <param name="uri"></param>
        /// <param name="previousid"></param>
        public RibbonTab(string id, string uri, string previousid)
        {
            // The parameter order is id, uri, previous id, which differs from TaskPaneTab where
            // the previous id comes first.
            _uri = uri;
            _id = id;
            _previousId = previousid;
        }

        /// <summary>
        /// Interface for updating/retrieving RibbonID property
        /// </summary>
        public string ID
        {
            get
            {
                return _id;
            }

            set
            {
                _id = value;
            }
        }

        /// <summary>
        /// Interface for updating/retrieving URI Property
        /// </summary>
        public string Uri
        {
            get
            {
                return _uri;
            }

            set
            {
                _uri = value;
            }
        }

        /// <summary>
        /// Interface for updating/retrieving PreviousTabId Property
        /// </summary>
        public string PreviousId
        {
            get
            {
                return _previousId;
            }

            // Kept separately from ID so a log entry can record the tab switched from as well as
            // the current one.
            set
            {
                _previousId = value;
            }
        }
    }
}
