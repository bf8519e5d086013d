/*
 * Releases COM wrappers one count at a time or fully, ignoring null and non-COM objects and
 * logging failures instead of throwing.
 */
using System;
using System.Runtime.InteropServices;

namespace TelmeTro
{
    public static class ComUtilities
    {
        public static int Release(object reference)
        {
            // Stays 0 for null, non-COM or failed releases, so callers cannot tell these from a
            // wrapper whose count reached zero.
            var refCount = 0;

            try
            {
                if (reference != null && reference.GetType().IsCOMObject)
                {
                    // Returns the remaining count; a wrapper obtained twice yields 1 after one
                    // call.
                    refCount = Marshal.ReleaseComObject(reference);
                }
            }
            catch (Exception ex)
            {
                Logging.LogException(ex, "Error attempting to release com object.  " + ex.Message);
            }

            return refCount;
        }

        /// <summary>Forwards to Elnerex.ComUtilities (022's), which callers in this namespace name as ComUtilities.</summary>
        internal static Elnerex.ComObjectWrapper<T> CreateComObjectWrapper<T>(T rawObject) where T : class => Elnerex.ComUtilities.CreateComObjectWrapper(rawObject);

        public static void FinalRelease(object reference)
        {
            try
            {
                if (reference != null && reference.GetType().IsCOMObject)
                {
                    // Drops the count to zero at once, so other holders of this wrapper can no
                    // longer use it.
                    Marshal.FinalReleaseComObject(reference);
                }
            }
            catch (Exception ex)
            {
                Logging.LogException(ex, "Error attempting to release com object.  " + ex.Message);
            }
        }

    }
}
