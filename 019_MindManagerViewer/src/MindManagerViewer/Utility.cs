using System;
using Windows = System.Windows.Forms;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Resources;

namespace MindManagerViewer
{
	/// <summary>
	/// Shared helper methods.
	/// </summary>
	public sealed class Utility
	{
        public const string STRINGS = "Mm8Browser.StringResources.ResStr";    // base name of resources for this class

		private Utility()
		{
		}

		/// <summary>
		/// Gets the title of this Utility assembly as a string.
		/// </summary>		
		public static string AssemblyTitle
		{
			get
			{
				// The assembly must carry an AssemblyTitleAttribute; without one, indexing the
				// empty array throws.
				object[] attributes = typeof(Utility).Assembly.GetCustomAttributes(typeof(AssemblyTitleAttribute), true);
				AssemblyTitleAttribute titleAttribute = (AssemblyTitleAttribute)attributes[0];
				return titleAttribute.Title;
			}
		}


        /// <summary>
        /// Displays a message box for the handled exception.
        /// </summary>
        /// <param name="se"></param>
        public static void HandleError(Exception se)
        {
            // Shows the exception message, then the stack trace on the next line.
            string message = string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0}\n{1}", se.Message, se.StackTrace);

            // With a null owner, the box has no parent window.
            Windows.MessageBox.Show(null, message, Utility.AssemblyTitle, Windows.MessageBoxButtons.OK, Windows.MessageBoxIcon.Hand, Windows.MessageBoxDefaultButton.Button1, (Windows.MessageBoxOptions)0);
        }


		/// <summary>
		/// Release COM object.
		/// </summary>
		/// <param name="reference">COM object</param>
		/// <returns>Remaining references</returns>
		public static int Release(object reference)
		{	
			// A null reference or a non-COM object is ignored and reports 0 remaining references.
			if (reference != null && reference.GetType().IsCOMObject)
			{	
				return Marshal.ReleaseComObject(reference);
			}
			return 0;
		}


		/// <summary>
		/// Open url in external application.
		/// </summary>
		/// <param name="url">Path to file</param>
		public static void OpenExternally(string url)
		{	
			try 
			{
				// The shell opens the path or URL with its associated application.
				Process.Start(url);
			} 
			catch (Exception) 
			{
				// Any failure to start the process ends up here, and the user sees the localized
				// error text followed by the URL.
				Windows.MessageBox.Show(GetResourceString("FileIsNotAssociatedWithAnApplication") + ": " + url, GetResourceString("Error"));
			}
		}



		/// <summary>
		///  Returns the string value for the specified string resource name.
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public static string GetResourceString(string name)
		{
			try 
			{
				// A new manager is created and released on every call, so no resource cache is
				// kept between lookups.
				ResourceManager rm = new ResourceManager(STRINGS, Assembly.GetExecutingAssembly());

				// An unknown name gives null rather than an exception.
				string s = rm.GetString(name);
				rm.ReleaseAllResources();
				return s;
			} 
			catch (Exception) 
			{
				// If loading fails, the key itself is shown as the text.
				return name;
			}
		}
	}
 }
