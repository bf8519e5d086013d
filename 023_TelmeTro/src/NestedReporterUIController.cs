using System;
using System.Linq;
using System.Threading;

namespace TelmeTro
{
    /// <summary>
    /// Forwards nested reporter events to the reporter form, moving calls onto the form's UI thread
    /// when needed.
    /// </summary>
    public class NestedReporterUIController
    {
        private global::TelmeTro.UI_Components.frmAddInReporter _frmReporter;
        private SynchronizationContext _reporterContext;
        // Keep track of the instance of the NestedActivityReporter
        private NestedActivityReporter _nestedReporter;

        public NestedReporterUIController(NestedActivityReporter nestedReporter, global::TelmeTro.UI_Components.frmAddInReporter frmReporter)
        {
            _frmReporter = frmReporter;

            //Cache the SyncrhonizationContext, this way we can use it to notify the 
            // the UI thread of events from the background process
            _reporterContext = SynchronizationContext.Current;

            _nestedReporter = nestedReporter;
            //Register to the various events
            _nestedReporter.MessageAdded += nestedActivityReporter_MessageAdded;
            // The reporter keeps a reference to this controller through these subscriptions; none
            // are removed here.
            _nestedReporter.MessageRemoved += nestedActivityReporter_MessageRemoved;
            _nestedReporter.MessageUpdated += nestedActivityReporter_MessageUpdated;
        }

        /// <summary>
        /// Add a new message to the tree
        /// </summary>
        /// <param name="message">The message to add</param>
        /// <param name="messageType">The message type</param>
        public void AddMessageToTreeView(string parentKey, string key, string message, ReporterMessageType messageType, DateTime timeStamp)
        {
            
            if (_frmReporter != null)
            {
                // If we dont need to invoke, call the method directly
                if (_frmReporter.InvokeRequired)
                {
                    object[] args = new object[] { parentKey, key, message, messageType, timeStamp };
                    // The argument order must match AddMessage's parameter list, because the
                    // delegate is invoked with this array.
                    _frmReporter.BeginInvoke(_frmReporter.AddMessage, args);
                    return;
                }
                _frmReporter.AddMessage(parentKey, key, message, messageType, timeStamp);
            }
        }

        /// <summary>
        /// Update a message in the tree
        /// </summary>
        /// <param name="message"></param>
        /// <param name="messageType"></param>
        public void UpdateMessageInTreeView(string parentKey, string key, string message, ReporterMessageType messageType, DateTime start, DateTime end, TimeSpan duration, bool append)
        {
            if (_frmReporter != null)
            {
                if (_frmReporter.InvokeRequired)
                {
                    object[] args = new object[] { parentKey, key, message, messageType, start, end, duration, append };
                    // The array must list all eight values in UpdateMessage's parameter order.
                    _frmReporter.BeginInvoke(_frmReporter.UpdateMessage, args);
                    return;
                }
                _frmReporter.UpdateMessage(parentKey, key, message, messageType, start, end, duration, append);
            }
        }

        /// <summary>
        /// Remove the specified message from the tree
        /// </summary>
        public void RemoveMessageFromTreeView(string key)
        {
            // With no form attached, messages are dropped, not buffered.
            if (_frmReporter != null)
            {
                if (_frmReporter.InvokeRequired)
                {
                    object[] args = new object[] { key };
                    _frmReporter.BeginInvoke(_frmReporter.RemoveMessage, args);
                    return;
                }
                _frmReporter.RemoveMessage(key);
            }
        }

        /// <summary>
        /// Can be swapped or set to null at run time; later messages go to whatever form is set
        /// then.
        /// </summary>
        public global::TelmeTro.UI_Components.frmAddInReporter ReporterUI
        {
            get { return _frmReporter;}
            set { _frmReporter = value;}
        }

        #region Subscriber events
        private void nestedActivityReporter_MessageAdded(string parentKey, string key, string message, ReporterMessageType messageType, DateTime timeStamp, bool startTimed)
        {
            AddMessageToTreeView(parentKey, key, message, messageType, timeStamp);
        }
        private void nestedActivityReporter_MessageUpdated(string parentKey, string key, string message, ReporterMessageType messageType, DateTime start, DateTime end, TimeSpan duration, bool append)
        {
            UpdateMessageInTreeView(parentKey, key, message, messageType, start, end, duration, append);
        }
        private void nestedActivityReporter_MessageRemoved(string key)
        {
            RemoveMessageFromTreeView(key);
        }
        #endregion //Subscriber events
    }
}
