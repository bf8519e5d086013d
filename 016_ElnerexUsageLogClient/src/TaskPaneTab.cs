namespace Elnerex.UsageLog.Client
{ 
    /// <summary>
    /// This class encapsualtes the task pane id and tab id
    /// </summary>
    public class TaskPaneTab
    {
        /// <summary>
        /// Both ids may be null when no task pane was active.
        /// </summary>
        private string _id;
        private string _previousId;

        /// <summary>
        /// Defalut construcotor
        /// </summary>
        public TaskPaneTab()
        {
            _previousId = null;
            _id = null;
        }

        /// <summary>
        /// Constructor overload
        /// </summary>
        /// <param name="previousId"></param>
        /// <param name="id"></param>
        public TaskPaneTab(string previousId, string id)
        {
            _previousId = previousId;
            _id = id;
        }

        /// <summary>
        /// Interface for updating/retrieving ID property
        /// </summary>
        public string Id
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
        /// Interface for updating/retrieving PrevioudID Property
        /// </summary>
        public string PreviousId
        {
            get
            {
                return _previousId;
            }

            set
            {
                _previousId = value;
            }
        }
    }
}
