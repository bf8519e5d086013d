using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using MmAddInHelper = Elnerex.AddInLibrary;

namespace Elnerex.MmWordAddIn
{
	static class Utils
	{
		#region Internal Methods
		
		internal static void HandleError(Exception	e,
                                         string	    caption)
		{
            HandleError(e.Message, caption);
        }

		internal static void HandleError(string	    message,
                                         string	    caption)
		{
			MessageBoxOptions	options = 0;
			MessageBox.Show(null, message, caption, MessageBoxButtons.OK,
				MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, options);
		}
		
		internal static string GetProgramId(bool includeVersion)
		{
			ProgIdAttribute progId = (ProgIdAttribute)TypeDescriptor.GetAttributes(typeof(WordAddIn))[typeof(ProgIdAttribute)];
			if (includeVersion)
			{
				return progId.Value;
			}
			
			string programId = progId.Value;
			// Drops the trailing version part, e.g. "Elnerex.MmWordAddIn.23" becomes
			// "Elnerex.MmWordAddIn".
			int	   dotPos = progId.Value.LastIndexOf('.');
			if (dotPos > 0)
			{
				programId = progId.Value.Substring(0, dotPos);
			}
			return programId;
		}

		internal static string GetErrorString(this MethodBase method)
		{
			return "Executing " + method.ReflectedType.Name + "." + method.Name + " failed.";
		}
		
		/// <summary>
        /// Determines if the passed in IMapReader has any topics selected.
        /// 
        /// Since most, maybe all the readers wrap more than one actual object somtimes, we need try/finally
        /// blocks here.  This particular function seems safe for now, but since any loops like this are very
        /// error prone, putting it outside the loop into a utility function, saves someone from needing to
        /// duplicate and change it, and also saves us from forgetting it later...
        /// </summary>
		internal static bool HasSelectedTopics(Elnerex.AddInLibrary.IMapReader map)
		{
		    IEnumerable<MmAddInHelper.ITopicReader> selected = map?.SelectedTopics;
            // Null map or null sequence both count as no selection.
            bool anySelected = selected?.Any() == true;

            // Every reader is disposed even though only its existence was needed, because each one
            // holds host objects.
            selected?.ForEach(t => t.Dispose());

            return anySelected;
        }

		#endregion
	}
}
