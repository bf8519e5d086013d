/*
 * Keeps every registered host document event in one list and lets callers switch their handlers on
 * or off, either by event type or all at once. ChangeAllEventsEnabledState pushes a snapshot of
 * each handler's flag under a caller key, and RestoreAllEventsEnabledState removes the latest
 * snapshot with that key, so nested callers should restore in reverse order. A separate per-topic
 * counter marks topics as disabled, and IsTopicEnabled reads it. CleanUp detaches and releases
 * every event and leaves the list null.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

using Elnerex.MindManager;
using Elnerex.MindManager.Interop;

namespace TelmeTro
{
    public class MMEventHandlers
    {
        /// <summary>
        /// Holds handlers in registration order; the by-type lookups below act on the first match
        /// in this order.
        /// </summary>
        private List<MMEvent> _events = new List<MMEvent>();

        /// <summary>
        /// One saved snapshot holds each handler's Enabled flag from before a mass change, tagged
        /// with the caller's key.
        /// </summary>
        class EventsState
        {
            internal Dictionary<MMEvent, bool> States { get; } = new Dictionary<MMEvent, bool>();

            internal EventsState(string key)
            {
                // A null key is kept as an empty string.
                Key = (key ?? string.Empty);
            }

            internal string Key { get; }
        }
        /// <summary>
        /// Used as a stack: snapshots are appended, and the latest one with a matching key is
        /// removed first.
        /// </summary>
        List<EventsState> _eventsState = new List<EventsState>();

        /// <summary>
        /// Local stack counter event to disable event trapping for specific MindMap topics
        /// </summary>
        ConcurrentDictionary<string, int> _disabledTopics = new ConcurrentDictionary<string, int>();
        //Event handler constructor
        public MMEventHandlers()
        {
        }
        public void RegisterMMEvent(MmEventFlag eventType, bool onBefore, bool onAfter, object pSource, MMEvent.MMEventHandler handlerMethod)
        {
            Logging.Log("Creating event handler.  " + eventType.ToString());
            MMEvent mmEvent = new MMEvent(eventType, onBefore, onAfter, pSource, handlerMethod);

            Logging.Log("Adding event handler to handler list.  " + eventType.ToString());
            _events.Add(mmEvent);
        }
        public void DisableTopicEvents(string guid)
        {
            // A guid not yet present starts at 1; otherwise its count rises by one, so two
            // disables need two enables.
            _disabledTopics.AddOrUpdate(guid, 1, (key, val) => val = val + 1);
        }
        public void EnableTopicEvents(string guid)
        {
            // A guid not yet present is stored as 0, which reads as enabled; otherwise its count
            // drops by one.
            _disabledTopics.AddOrUpdate(guid, 0, (key, val) => val = val - 1);
        }
        public bool IsTopicEnabled(string guid)
        {
            int val;
            // An unknown guid counts as enabled. Example: disabling twice gives 2, enabling once
            // gives 1 (still disabled), and enabling again gives 0 (enabled).
            return !_disabledTopics.TryGetValue(guid, out val) ? true : (val == 0);
        }
        public void ClearDisabledTopics()
        {
            _disabledTopics.Clear();
        }
        public bool GetEventEnabledState(MmEventFlag eventType)
        {
            // Returns false when no handler of this type was registered.
            bool state = false;
            try
            {
                foreach (MMEvent e in _events)
                {
                    if (e.EventType == eventType)
                    {
                        state = e.Enabled;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.LogException(ex, "Error setting event state");
            }
            return state;
        }

        public void SetEventEnabledState(MmEventFlag eventType, bool state)
        {
            try
            {
                foreach (MMEvent e in _events)
                {
                    // Only the first handler of this type is changed; later handlers with the same
                    // type keep their flag.
                    if (e.EventType == eventType)
                    {
                        e.Enabled = state;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.LogException(ex, "Error setting event state");
            }
        }

        public void ChangeAllEventsEnabledState(bool state, string callingKey)
        {
            var settings = new EventsState(callingKey);
            try
            {
                foreach (MMEvent e in _events)
                {
                    // Kept per handler, so handlers that share an event type each get their own flag back.
                    settings.States.Add(e, e.Enabled);
                    e.Enabled = state;
                }
            }
            catch (Exception ex)
            {
                Logging.LogException(ex, string.Format("Error Setting All Event states to {0}", state));
            }
            finally
            {
                // Stored in finally so that Restore has a snapshot even when the loop fails
                // partway.
                _eventsState.Add(settings);
            }
        }

        public void RestoreAllEventsEnabledState(string callingKey)
        {
            // The last match wins, so when the same key is used twice the most recent change is
            // undone first.
            int index = _eventsState.FindLastIndex((st) => st.Key == callingKey);
            if (index >= 0)
            {
                try
                {
                    EventsState settings = _eventsState[index];
                    foreach (MMEvent e in _events)
                    {
                        // Handlers registered after the snapshot are not in it and keep their
                        // current flag.
                        if (settings.States.TryGetValue(e, out bool state))
                        {
                            e.Enabled = state;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logging.LogException(ex, "Error Setting All Event states for " + callingKey);
                }
                finally
                {
                    // The snapshot is dropped even if restoring threw.
                    _eventsState.RemoveAt(index);
                }
            }
        }

        /// <summary>
        /// Unregisters all events handlers.
        /// </summary>
        public void CleanUp()
        {
            //Release the unmanaged com resources created from MM when registering events.
            try
            {
                if (_events != null)
                {
                    foreach (MMEvent e in _events)
                    {
                        e.CleanUp();
                    }
                    _events.Clear();
                }
            }
            finally
            {
                // Leaving the list null makes a second CleanUp do nothing.
                _events = null;
            }
        }
    }
}
