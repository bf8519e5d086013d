/*
 * Reports an exception by showing its message and stack trace in a modal error box that has no
 * owner window.
 */
#region

using System;
using System.Windows.Forms;

#endregion

namespace Elnerex.MmPlayerExport.Utilities
{
    public static class Utils
    {
        public static void HandleError(Exception ex)
        {
            var msg = string.Format("{0}\n{1}", ex.Message, ex.StackTrace);
            MessageBox.Show(null, msg, "Player Export", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
