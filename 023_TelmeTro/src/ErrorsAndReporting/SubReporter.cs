/*
 * Forwards activity-reporter steps and messages to two callbacks given at construction. Any
 * exception a callback throws is logged instead of rethrown. After Dispose clears both callbacks,
 * AddStep and setting Message do nothing.
 */
using System;
using DraraVan.Utilities;

namespace TelmeTro.ErrorsAndReporting
{
    public class SubReporter : IActivityReporter, IDisposable
    {        
        public delegate void AddStepCallback(string message);
        private AddStepCallback _addStep;

        public delegate void SetMessageCallback(string message);
        private SetMessageCallback _setMessage;

        public SubReporter(AddStepCallback addStep, SetMessageCallback setMessage)
        {
            _addStep = addStep;
            _setMessage = setMessage;
        }

        public string Message
        {
            // Reads always return an empty string, whatever value was last set.
            get { return ""; }
            set
            {
                try
                {
                    if (_setMessage != null)
                    {
                        _setMessage(value);
                    }
                }
                catch (Exception ex)
                {
                    Logging.LogException(ex, "Error setting Message in SubReporter.");
                }                
            }
        }

        public void AddStep(string message)
        {
            try
            {
                if (_addStep != null)
                {
                    _addStep(message);
                }
            }
            catch (Exception ex)
            {
                Logging.LogException(ex, "Error in SubReporter AddStep.");
            }
        }

        /// <summary>
        /// Only drops the callbacks; the null checks in Message and AddStep turn later calls into
        /// no-ops.
        /// </summary>
        public void Dispose()
        {
            _addStep = null;
            _setMessage = null;
        }
    }    
}
