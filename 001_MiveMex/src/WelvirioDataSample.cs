/*
 * Holds one sample value with its time and validity flag. Instances are taken from and returned to
 * a shared object cache under key 18, and init clears valid before reuse.
 */
namespace MiveMex
{
    // Data sample: a value, its time and a validity flag.
    public class WelvirioDataSample
    {
        public double value;
        public double time;
        public bool valid;

        [System.Diagnostics.DebuggerHidden]
        internal WelvirioDataSample init()
        {
            valid = false;
            return this;
        }

        public static WelvirioDataSample GetFromCache()
        {
            return (WelvirioDataSample)WelvirioUtil.GetCacheObject(18);
        }

        public static void ReleaseToCache(WelvirioDataSample sample)
        {
            // A null sample is ignored. Setting the parameter to null only clears this method's
            // copy, so the caller must drop its own reference after releasing.
            if (sample != null) { WelvirioUtil.FreeCacheObject(sample, 18); sample = null; }
        }

    }
}
