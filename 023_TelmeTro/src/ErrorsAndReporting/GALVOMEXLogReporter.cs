using Elnerex.MindManager.Interop;

namespace TelmeTro.ErrorsAndReporting
{
    /// <summary>
    /// A basic singleton class devised to route GALVOMEX outputs to the log. 
    /// </summary>
    public class GALVOMEXLogReporter
    {
        private GALVOMEXLogReporter()
        {
            _subReporter = new SubReporter(new SubReporter.AddStepCallback(addStep), new SubReporter.SetMessageCallback(setMessage));
        }

        static GALVOMEXLogReporter _instance;

        public static GALVOMEXLogReporter Instance
        {
            get { return getInstance(); }
        }

        /// <summary>
        /// Lazy creation without locking, so two threads arriving at the same time could each build
        /// an instance.
        /// </summary>
        private static GALVOMEXLogReporter getInstance()
        {
            if (_instance == null)
            {
                _instance = new GALVOMEXLogReporter();
            }
            return _instance;
        }

        SubReporter _subReporter;
        public SubReporter LogSubReporter
        {
            get { return _subReporter; }
        }

        public static SubReporter SubReporter
        {
            get { return Instance.LogSubReporter; }
        }

        #region IActivityReporter
        private void addStep(string message)
        {
            // Both callbacks write to the same log and add a "GALVOMEX: " prefix, so steps and
            // messages look the same in the log.
            Logging.Log("GALVOMEX: " + message);
        }

        private void setMessage(string message)
        {
            Logging.Log("GALVOMEX: " + message);
        }
        #endregion
    }
}
