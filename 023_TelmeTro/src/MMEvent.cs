using System;
using System.Runtime.InteropServices;
using Elnerex;
using Elnerex.MindManager;
using Elnerex.MindManager.Interop;

namespace TelmeTro
{
    /// <summary>
    /// Wraps one MindManager document event subscription and the handler attached to its Fire
    /// event.
    /// </summary>
    public class MMEvent
    {
        public delegate void MMEventHandler(int eventFlag, MmEventTime time, object pSource, ref object pExtra);
        private Elnerex.MindManager.Interop.Event _event = null;
        private MmEventFlag _eventType;

        private IEventEvents_FireEventHandler _fireEventHandler;

        public MmEventFlag EventType { get { return this._eventType; } set { this._eventType = value; } }
        public bool Enabled { get; set; }

        /// <summary>
        /// Registers the document event with the host and attaches the handler; the handler runs only
        /// while Enabled.
        /// </summary>
        public MMEvent(MmEventFlag eventType, bool onBefore, bool onAfter, object pSource, MMEventHandler handlerMethod)
        {
            _eventType = eventType;
            Enabled = true;
            _event = MMAppContext.Instance.MMApp.Events.AddDocumentEvent((int)eventType, onBefore, onAfter, pSource);
            _fireEventHandler = delegate (int eventFlag, MmEventTime time, object source, ref object extra)
            {
                if (Enabled)
                {
                    handlerMethod(eventFlag, time, source, ref extra);
                }
            };
            // The host hands its objects over directly (no COM), so the event is attached as it is
            // (ComAwareEventInfo is not implemented on Mono).
            ((IEventEvents_Event)_event).Fire += _fireEventHandler;
        }

        /// <summary>
        /// Detaches the Fire handler before releasing the COM object; errors are logged, not
        /// thrown.
        /// </summary>
        public void CleanUp()
        {
            try
            {
                if (_event != null)
                {
                    ((IEventEvents_Event)_event).Fire -= _fireEventHandler;
                    ComUtilities.Release(_event);
                    // Cleared so a second CleanUp call skips the detach and release.
                    _event = null;
                }
            }
            catch (Exception ex)
            {
                string msg = "Unable to cleanup MM Event";
                Logging.LogException(ex, msg);
            }
        }
    }
}
