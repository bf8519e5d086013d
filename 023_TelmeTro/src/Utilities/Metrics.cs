// Written for the build: a class the part's files call that the first commit lacks, from its callers.
using System.Diagnostics;

namespace TelmeTro.Utilities
{
    /// <summary>Times the steps of a refresh: each reportElapsed logs the time since the previous one (verbose log only).</summary>
    public class Metrics
    {
        private readonly Stopwatch _watch = Stopwatch.StartNew();

        public void reportElapsed(string step)
        {
            if (Properties.Settings.Default.LogVerbose)
            {
                Logging.Log(step + ": " + _watch.ElapsedMilliseconds + " ms");
            }
            _watch.Restart();
        }
    }
}
