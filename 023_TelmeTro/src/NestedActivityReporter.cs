/*
 * Relays progress messages to subscribers through three events, keyed by strings that form paths
 * such as parent~child. AddMessage can record a start time for a key, and a later UpdateMessage
 * for the same key with endTimed set reports the time elapsed between the two. GetReporterKey
 * draws keys from a counter shared by all instances.
 */
using System;
using System.Collections.Generic;
using TelmeTro;

namespace TelmeTro
{
    public class NestedActivityReporter : INestedActivityReporter
    {
        public delegate void MessageAddedHandler(string parentKeyPath, string key, string message, ReporterMessageType messageType, DateTime timeStamp, bool timed);
        public delegate void MessageRemovedHandler(string key);
        public delegate void MessageUpdatedHandler(string parentKeyPath, string key, string message, ReporterMessageType messageType, DateTime start, DateTime end, TimeSpan duration, bool append);

        private bool _prependTimeStamp;

        public event MessageAddedHandler MessageAdded;
        public event MessageRemovedHandler MessageRemoved;
        public event MessageUpdatedHandler MessageUpdated;

        /// <summary>
        /// With startTimed set, the start time is stored under key, replacing any earlier one, and
        /// the same timestamp is passed to subscribers. Events fire only when something is
        /// subscribed.
        /// </summary>
        public void AddMessage(string parentKeyPath, string key, string message, ReporterMessageType messageType, bool startTimed)
        {
            DateTime startTime = DateTime.Now;

            if (startTimed)
                _startTimes[key] = startTime;

            if (_prependTimeStamp)
                message = this.prependDatetime(message);

            if (MessageAdded != null)
                this.MessageAdded(parentKeyPath, key, message, messageType, startTime, startTimed);
        }

        /// <summary>
        /// A duration is computed only when endTimed is set and the key has a recorded start;
        /// otherwise subscribers get a zero TimeSpan and the start value produced by
        /// Utils.SetDateToNull. Recorded starts are never removed, so a second update measures from
        /// the same start.
        /// </summary>
        public void UpdateMessage(string parentKey, string key, string message, ReporterMessageType messageType, bool endTimed, bool append)
        {
            DateTime startTime = DateTime.MinValue;
            Utils.SetDateToNull(ref startTime);
            DateTime endTime = DateTime.Now;
            string duration = "";
            TimeSpan ts = new TimeSpan(0);
            if (endTimed)
            {
                if (_startTimes.ContainsKey(key))
                {
                    startTime = _startTimes[key];
                    ts = endTime.Subtract(startTime);
                }
            }
            message = (message + " " + duration);

            if (MessageUpdated != null)
                this.MessageUpdated(parentKey, key, message, messageType, startTime, endTime, ts, append);
        }

        public void RemoveMessage(string key)
        {
            if (MessageRemoved != null)
                this.MessageRemoved(key);
        }

        /// <summary>
        /// Example: parent "a~b" and child "c" give "a~b~c"; a blank parent returns the child
        /// alone.
        /// </summary>
        public static string AppendKey(string parentKeyPath, string childKey)
        {
            if (Utils.IsBlank(parentKeyPath))
                return childKey;
            else
                return parentKeyPath + __keyDelim + childKey;
        }

        /// <summary>
        /// Static, so changing KeyPathDelimeter affects every reporter and every path built
        /// afterwards.
        /// </summary>
        private static string __keyDelim = "~";
        public static string KeyPathDelimeter
        {
            get { return __keyDelim; }
            set { __keyDelim = value; }
        }

        /// <summary>
        /// Shared by all instances, so keys are unique within the process: the first call returns
        /// "1".
        /// </summary>
        private static int _reporterKeyCounter = 0;
        public string GetReporterKey()
        {
            _reporterKeyCounter++;
            return _reporterKeyCounter.ToString();
        }
        private string prependDatetime(string message)
        {
            try
            {
                DateTime now = System.DateTime.Now;
                // Fields are not zero-padded, so a time of 9:05:03 is written as "9:5:3".
                return now.Hour.ToString() + ":" + now.Minute.ToString() + ":" + now.Second.ToString() + " " + message;
            }
            catch (Exception exPrependDateTimeStamp)
            {
                Logging.LogException(exPrependDateTimeStamp);
                return message;
            }
        }
        private System.Collections.Generic.SortedDictionary<string, DateTime> _startTimes = new SortedDictionary<string, DateTime>();
    }
}
