using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;
using Elnerex.MindManager.Interop;
using TelmeTro.MMHelpers;
using Microsoft.Win32;
using System.Diagnostics;
using System.Collections;
using TelmeTro.UI_Components;
using System.Windows.Forms.VisualStyles;
using DraraVan.Utilities;
using Icon = System.Drawing.Icon;
using Control = System.Windows.Forms.Control;

namespace TelmeTro
{
	/// <summary>
	/// Summary description for Utils.
	/// </summary>
	public class Utils
	{
		/// <summary>
		/// Enumeration giving the various options for how keywords are parsed.
		/// </summary>
		public enum KeyWordDelimiter
		{
			Unknown,
			None,
			KeywordsInQuotes,
			Comma,
			Whitespace
		}

		/// <summary>
		/// Weeks are treated as running from Sunday through Saturday, which is what the week date
		/// helpers rely on.
		/// </summary>
		public static readonly DayOfWeek FirstDayOfWeek = DayOfWeek.Sunday;
		public static readonly DayOfWeek LastDayOfWeek = DayOfWeek.Saturday;
		public const string SPConnectorRegistryName = "Elnerex.TelmeTro";
		public const string DescrPlainTextSuffix = "PlainText";
		public static readonly int DefaultSummaryIndent = 5;
		public static readonly int MaxFilterTextFieldLength = 512;
		public static readonly int MaxFilterKeywordFieldLength = 512;

		public static Font DefaultDialogFont = null;
		public static IWin32Window ParentWindow = null;


		public static string GetDelimiterString(KeyWordDelimiter delimiter)
		{
			// Only Comma gives ","; every other value, including KeywordsInQuotes, gives a single
			// space.
			string delim = " ";

			switch (delimiter)
			{
				case KeyWordDelimiter.Comma:
					delim = ",";
					break;
				case KeyWordDelimiter.Whitespace:
					delim = " ";
					break;
				default:
					delim = " ";
					break;
			}

			return delim;
		}

		public static List<string> ParseKeywordList(string keywordList, string delim)
		{
			List<string> parsedList = new List<string>();

			// Every character of delim acts as a separator, and blank segments are dropped. For
			// example, "a, ,b" split on "," gives ["a","b"].
			string[] segmentList = keywordList.Split(delim.ToCharArray());
			foreach (string segment in segmentList)
			{
				string keyWord = segment.Trim();

				if (!IsBlank(keyWord))
				{
					parsedList.Add(keyWord);
				}
			}

			return parsedList;
		}

		public static List<string> ParseKeywordListInQuotes(string keywordList)
		{
			List<string> parsedList = new List<string>();

			string[] inQuotesList = keywordList.Split("\"".ToCharArray());
			// After splitting on quotes, the odd indexes hold the quoted text. For example, x "a
			// b" y gives ["x ", "a b", " y"], which yields x, then "a b" kept whole, then y.
			for (int i = 0; i < inQuotesList.Length; i++)
			{
				string keyWord = inQuotesList[i].Trim();

				if (!IsBlank(keyWord))
				{
					if (IsOdd(i))
					{
						// keepk the phrases that are inside of quotes together
						parsedList.Add(keyWord);
					}
					else
					{
						// parse the strings that are outside of the quotes according to spaces
						string[] parsedSubList = keyWord.Split(" ".ToCharArray());
						// Consecutive spaces produce empty entries here, and these are added as
						// they are.
						foreach (string parsedKeyWord in parsedSubList)
						{
							parsedList.Add(parsedKeyWord);
						}
					}
				}
			}

			return parsedList;
		}

		public static ListViewItem GetSelectedListViewItem(System.Windows.Forms.ListView listView)
		{
			ListViewItem viewItem = null;

			if (listView != null && listView.Items.Count > 0)
			{
				// The whole list is scanned, so with several items selected the last one is
				// returned. It returns null when none is selected.
				foreach (ListViewItem item in listView.Items)
				{
					if (item.Selected)
					{
						viewItem = item;
					}
				}
			}

			return viewItem;
		}

		#region Conversion utilities

		/// <summary>
		/// Convert a string to a bool.
		/// </summary>
		public static bool ConvertStrToBool(string strVal)
		{
			bool retVal = false;

			// A null argument throws here. The match is case-insensitive on "TRUE", "YES" or "1",
			// and anything else is false.
			string modVal = strVal.ToUpper().Trim();

			if (modVal == "TRUE" || modVal == "YES" || modVal == "1")
			{
				retVal = true;
			}
			else
			{
				retVal = false;
			}

			return retVal;
		}

		public static MmNegativeCurrencyRepresentation ConvertSystemToMMNegativeCurrencyRepresentation(int representationCode)
		{
			// Codes outside 0 to 15 keep this default.
			MmNegativeCurrencyRepresentation mmRepresentation =
				MmNegativeCurrencyRepresentation.mmNegativeCurrencySymbolSignNumber;

			// See NumberFormatInfo.CurrencyNegativePattern Property in System.Globalization namespace for
			// more details on what these codes mean.
			switch (representationCode)
			{
				case 0:
					{
						mmRepresentation =
							MmNegativeCurrencyRepresentation.mmNegativeCurrencyParenthesisSymbolNumber;
						break;
					}
				case 1:
					{
						mmRepresentation =
							MmNegativeCurrencyRepresentation.mmNegativeCurrencySignSymbolNumber;
						break;
					}
				case 2:
					{
						mmRepresentation =
							MmNegativeCurrencyRepresentation.mmNegativeCurrencySymbolSignNumber;
						break;
					}
				case 3:
					{
						mmRepresentation =
							MmNegativeCurrencyRepresentation.mmNegativeCurrencySymbolNumberSign;
						break;
					}
				case 4:
					{
						mmRepresentation =
							MmNegativeCurrencyRepresentation.mmNegativeCurrencyParenthesisNumberSymbol;
						break;
					}
				case 5:
					{
						mmRepresentation =
							MmNegativeCurrencyRepresentation.mmNegativeCurrencySignNumberSymbol;
						break;
					}
				case 6:
					{
						mmRepresentation =
							MmNegativeCurrencyRepresentation.mmNegativeCurrencyNumberSignSymbol;
						break;
					}
				case 7:
					{
						mmRepresentation =
							MmNegativeCurrencyRepresentation.mmNegativeCurrencyNumberSymbolSign;
						break;
					}
				case 8:
					{
						mmRepresentation =
							MmNegativeCurrencyRepresentation.mmNegativeCurrencySignNumberSpaceSymbol;
						break;
					}
				case 9:
					{
						mmRepresentation =
							MmNegativeCurrencyRepresentation.mmNegativeCurrencySignSymbolSpaceNumber;
						break;
					}
				case 10:
					{
						mmRepresentation =
							MmNegativeCurrencyRepresentation.mmNegativeCurrencyNumberSpaceSymbolSign;
						break;
					}
				case 11:
					{
						mmRepresentation =
							MmNegativeCurrencyRepresentation.mmNegativeCurrencySymbolSpaceNumberSign;
						break;
					}
				case 12:
					{
						mmRepresentation =
							MmNegativeCurrencyRepresentation.mmNegativeCurrencySymbolSpaceSignNumber;
						break;
					}
				case 13:
					{
						mmRepresentation =
							MmNegativeCurrencyRepresentation.mmNegativeCurrencyNumberSignSpaceSymbol;
						break;
					}
				case 14:
					{
						mmRepresentation =
							MmNegativeCurrencyRepresentation.mmNegativeCurrencyParenthesisSymbolSpaceNumber;
						break;
					}
				case 15:
					{
						mmRepresentation =
							MmNegativeCurrencyRepresentation.mmNegativeCurrencyParenthesisNumberSpaceSymbol;
						break;
					}
			}

			return mmRepresentation;
		}

		public static MmPositiveCurrencyRepresentation ConvertSystemToMMPositiveCurrencyRepresentation(int representationCode)
		{
			// Codes outside 0 to 3 keep this default.
			MmPositiveCurrencyRepresentation mmRepresentation = 
				MmPositiveCurrencyRepresentation.mmPositiveCurrencySymbolNumber;

			// See NumberFormatInfo.CurrencyPositivePattern Property in System.Globalization namespace for
			// more details on what these codes mean.
			switch (representationCode)
			{
				case 0:
				{
					mmRepresentation = 
						MmPositiveCurrencyRepresentation.mmPositiveCurrencySymbolNumber;
					break;
				}
				case 1:
				{
					mmRepresentation = 
						MmPositiveCurrencyRepresentation.mmPositiveCurrencyNumberSymbol;
					break;
				}
				case 2:
				{
					mmRepresentation = 
						MmPositiveCurrencyRepresentation.mmPositiveCurrencySymbolSpaceNumber;
					break;
				}
				case 3:
				{
					mmRepresentation = 
						MmPositiveCurrencyRepresentation.mmPositiveCurrencyNumberSpaceSymbol;
					break;
				}
			}

			return mmRepresentation;
		}

		#endregion


		/// <summary>
		/// Returns true if the object is a string and is empty
		/// </summary>
		public static bool IsBlank(Object o)
		{
			// Returns false for non-strings, including null.
			return ((o is String) && IsBlank((String)o));
		}
		/// <summary>
		/// Returns true if the string is null or empty
		/// </summary>
		public static bool IsBlank(String s)
		{
			return (string.IsNullOrEmpty(s));
		}

		public static string StripNonNumeric(string s)
		{
			string strippedS = String.Empty;

			// Concatenates the matches together
			foreach (Match m in Regex.Matches(s, "([0-9])"))
			{
				strippedS += m.ToString();
			}

			//Gets rid of spaces
			strippedS = strippedS.Trim();

			return strippedS;
		}

		public static string GetAppName()
		{
			return TelmeTro.AddInName;
		}

		public static void SetSPAIFormIcon(Form aSPAIForm, bool isQuery)
		{
			try
			{
				aSPAIForm.Icon = new Icon(MMUtils.GetFormIconPath(isQuery));
			}
			catch (System.Exception exception)
			{
				Logging.LogException(exception, "Unable to set wizard form icon");
			}
		}

		/// <summary>
		/// Gets the Special Folder instance from its friendly Display Name. This is technically a 
		/// derivation of the appropriate environment folder from the Value of the Enumerated List  
		/// for the "Special" Folders in the .NET Enum: SpecialFolder where Windows apples a different 
		/// set of naming conventions. So, we have to attempt to infer the correct OS specific path.
		/// </summary>
		/// <param name="specialFolder">The name of the Special Folder that defines the identity of the 
		/// Special Folder to access as surfaced through the Display Name.</param>
		/// <returns>The matching SpecialFolder, or ApplicationData when the name does not match one.</returns>
		public static System.Environment.SpecialFolder GetSpecialFolderFromDisplayName(string specialFolder)
		{

			try
			{
				// The name is parsed case-insensitively. Any failure, including null or an unknown
				// name, falls back to ApplicationData.
				System.Environment.SpecialFolder retVal = (System.Environment.SpecialFolder)System.Enum.Parse(typeof(System.Environment.SpecialFolder), specialFolder, true);
				return retVal;
			}
			catch (Exception)
			{
				return Environment.SpecialFolder.ApplicationData;
			}
		}

		#region Date logic
		public static DateTime GetFirstDayOfWeekDate(DateTime referenceDate)
		{
			// Counts from Sunday: a Wednesday (3) moves back 3 days. The time of day is kept.
			double dayDelta = ((int)FirstDayOfWeek) - ((int)referenceDate.DayOfWeek);
			return referenceDate.AddDays(dayDelta);
		}

		public static DateTime GetLastDayOfWeekDate(DateTime referenceDate)
		{
			// A Wednesday (3) moves forward 3 days to Saturday (6). The time of day is kept.
			double dayDelta = ((int)LastDayOfWeek) - ((int)referenceDate.DayOfWeek);
			return referenceDate.AddDays(dayDelta);
		}

		public static DateTime GetFirstDayOfMonth(DateTime referenceDate)
		{
			// The time of day is dropped, and the result's Kind is Unspecified.
			return new DateTime(referenceDate.Year, referenceDate.Month, 1);
		}

		public static DateTime GetLastDayOfMonth(DateTime referenceDate)
		{
			int lastDayOfMonth = DateTime.DaysInMonth(referenceDate.Year, referenceDate.Month);

			return new DateTime(referenceDate.Year, referenceDate.Month, lastDayOfMonth);
		}
		#endregion

		public static System.Drawing.Image IconToImage(System.Drawing.Icon icon)
		{
			Bitmap bitMap = icon.ToBitmap();

			return System.Drawing.Image.FromHbitmap(bitMap.GetHbitmap());
		}

		/// <summary>
		/// Sets the date to the null value, which is defined as System.DateTime.MinValue
		/// </summary>
		public static void SetDateToNull(ref DateTime dtVal)
		{
			dtVal = DateTime.MinValue;
		}

		/// <summary>
		/// Returns true if the date is the null value, which is defined as System.DateTime.MinValue
		/// </summary>
		public static bool IsDateNull(DateTime dtVal)
		{
			return (dtVal == DateTime.MinValue);
		}

		public static bool ContainTags(string description)
		{
			bool retVal=false;

			try
			{
				if (description.Trim().Length > 0)
				{
					// Matches only an opening tag that has a closing tag with the same name,
					// through the \1 backreference. A null description ends up in the catch and
					// returns false.
					Regex htmlRegex = new Regex("<\\s*([^ >]+)[^>]*>.*?<\\s*/\\s*\\1\\s*>");
					retVal = htmlRegex.IsMatch(description);
				}
			}
			catch(System.Exception exception)
			{
				Logging.LogException(exception,"Error checking whether the string has tags");
			}

			return retVal;
		}

		public static String EscapeAngleBrackets(String value)
		{
			try
			{
				value = value.Replace("<","&lt;");
				value = value.Replace(">","&gt;");
			}
			catch (Exception exception)
			{
				Logging.LogException(exception,"Error escaping angle brackets.");
			}

			return value;
		}

		public static bool ContainsRTF(string value)
		{
			// Strings of 2 characters or fewer are never treated as formatted.
			if(value.Length > 2)
			{
				// start by removing a leading and/or trailing tag the top-level tag if there is one
				if(value.StartsWith("<div>"))
				{
					// Removes a single outer div. Any closing tag that remains counts as
					// formatting, so "<div>a</div>" gives false and "<div><b>a</b></div>" gives
					// true.
					value= value.Substring(5);
				}
				if(value.EndsWith("</div>"))
				{
					value = value.Substring(0,value.Length-6);
				}

				// if there is another tag, we are RTF
				return ( value.Contains("</") );
			}
			return false;
		}

		/// <summary>
		/// remove the given key from the passed hashtable if it contains it
		/// </summary>
		public static void RemoveTableItem(Hashtable spTopics, string key)
		{
			if ((spTopics != null) && (spTopics.ContainsKey(key)))
			{
				spTopics.Remove(key);
			}
		}

		public static bool IsOdd(int value)
		{
			// DivRem gives -1 for negative odd values, which is still non-zero, so -3 counts as
			// odd.
			if(value == 0)
			{
				return false;
			}

			int remainder;
			Math.DivRem(value,2,out remainder);
			return (remainder != 0);
		}

		public static string StripAmpersands(string input)
		{
			// A single & is dropped as a mnemonic marker, and && becomes a literal &. For example,
			// "&Save && Exit" gives "Save & Exit".
			StringBuilder stripped = new StringBuilder(input.Length);
			for (int i = 0; i < input.Length; i++)
			{
				if (input[i] != '&')
				{
					stripped.Append(input[i]);
				}
				else if (i < input.Length - 1 && input[i + 1] == '&')
				{
					stripped.Append('&');
					i++;
				}
			}
			return stripped.ToString();
		}

		public static void RemoveReadOnly(String path)
		{
			FileAttributes fileAttributes = File.GetAttributes(path);

			// Attributes are written only when ReadOnly is set, and all other attributes are kept.
			if ((fileAttributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
			{
				fileAttributes = removeAttribute(fileAttributes, FileAttributes.ReadOnly);
				File.SetAttributes(path, fileAttributes);
			}
		}

		public static void CopyFile(String fromPath, String toPath)
		{
			try
			{
				// File.Copy does not overwrite, so an existing target fails. Failures are logged
				// and not thrown.
				File.Copy(fromPath,toPath);
			}
			catch(Exception e)
			{
				Logging.LogException(e,"Unable to copy file.  From: '" + fromPath + "'.  To: '" + toPath + "'.");
			}
		}


		/// <summary>
		/// Puts a double quote character in front of and behind the value of the input string
		/// </summary>
		public static string PutInQuotes(string input)
		{
			return "\"" + input + "\"";
		}

		/// <summary>
		/// Strip double quotes off the front and back of the string if they are there
		/// </summary>
		public static string StripWrappingQuotes(string value)
		{
			value = value.Trim();

			if(value.StartsWith("\""))
			{
				// TrimStart and TrimEnd remove every quote at that end, not just one, so ""a""
				// becomes a.
				value = value.TrimStart("\"".ToCharArray());
			}

			if(value.EndsWith("\""))
			{
				value = value.TrimEnd("\"".ToCharArray());
			}

			return value;
		}

		public static void ShowAdvancedOptions()
		{
			frmNonPublicSettings nonPublicSettings = new frmNonPublicSettings();

			nonPublicSettings.ShowDialog(Utils.ParentWindow);
		}

		/// <summary>
		/// Checks whether the given message is flagged as debug; nothing is written.
		/// 
		/// The message is flagged as debug if it begins with the addtosend trigger.
		/// </summary>
		public static void DebugWriteLine(string message)
		{
			try
			{
				string addTriggerString = "ADDTOSEND";
				if (!Utils.IsBlank(addTriggerString))
				{
					message.StartsWith(addTriggerString);
				}
			}
			catch
			{
				// do nothing here.  problem with debugger
			}
		}


		#region Private methods
		private static FileAttributes removeAttribute(FileAttributes attributes, FileAttributes attributesToRemove)
		{
			return attributes & ~attributesToRemove;
		}
		#endregion

		/// <summary>
		/// Returns true if listViewItem exists and is set and was successfully checked
		/// </summary>
		public static bool CheckListViewItem(ListView aListView, string itemKey)
		{
			bool isValid = false;

			if (aListView.Items.Count > 0)
			{
				// The key lookup returns null for an unknown key, which gives false. The index
				// overload throws instead when the index is out of range.
				isValid = CheckListViewItem(aListView.Items[itemKey]);
			}

			return isValid;
		}

		/// <summary>
		/// Returns true if listViewItem exists and is set and was successfully checked
		/// </summary>
		public static bool CheckListViewItem(ListView aListView, int itemIndex)
		{
			bool isValid = false;

			if (aListView.Items.Count > 0)
			{
				isValid = CheckListViewItem(aListView.Items[itemIndex]);
			}

			return isValid;
		}

		/// <summary>
		/// Returns true if listViewItem exists and is set and was successfully checked
		/// </summary>
		public static bool CheckListViewItem(ListViewItem aListViewItem)
		{
			bool isValid = false;

			if (aListViewItem != null)
			{
				aListViewItem.Checked = true;
				isValid = true;
			}

			return isValid;
		}

		#region Methods/Operators
		/// <summary>
		/// Adjusts the last children width to the width of the panel.
		/// </summary>
		/// <param name="flowPanel">FlowLayoutPanel that contains the children to be resized.</param>
		public static void ResizeFlowChildren( FlowLayoutPanel flowPanel )
		{
			int padding = 5;

			//	Adjust the control's width.
			Control lastAddedControl = flowPanel.Controls[ flowPanel.Controls.Count - 1 ];
			lastAddedControl.Width = flowPanel.Width - padding - lastAddedControl.Left;
		}

		/// <summary>
		/// Gets the font that we should use for the dialogs
		/// </summary>
		public static Font GetDefaultDialogFont()
		{
			// Created once and cached in a shared static, so every dialog gets the same Font
			// instance.
			if(DefaultDialogFont == null)
			{
				DefaultDialogFont = new System.Drawing.Font("MS Shell Dlg",8.25f);
			}

			return DefaultDialogFont;
		}

		public static string PrepareUrl(string url)
		{
            try
            {
                // Any failure to build the URI gives an empty string instead of an exception.
                Uri website = DraraVan.Utilities.General.BuildContainerUri(url);

                return website.ToString();
            }
            catch
            {
                return "";
            }
		}

		public static bool OpenInExternalBrowser(Uri anUri)
		{
			return OpenInExternalBrowser(anUri.AbsoluteUri);
		}

		public static bool OpenInExternalBrowser(string anUrl)
		{
			bool retVal = true;

			try
			{
				// Process.Start hands the URL to the shell's default handler. A failure is logged
				// and reported as false.
				Process.Start(anUrl);
			}
			catch (Exception e)
			{
				Logging.LogException(e, "Unable to open URL in external browser.  URL = '" + anUrl + "'.");
				retVal = false;
			}

			return retVal;

		}

		/// <summary>
		/// String Format (string.Format) with up to three arguments with empty strings as default fill for more than supplied arguments.
		/// </summary>
		/// <param name="format">Format string</param>
		/// <param name="arg0">First argument</param>
		/// <returns></returns>
		public static string StringFormat(string format, string arg0)
		{
			return StringFormat(format, arg0, "", "");
		}

		/// <summary>
		/// String Format (string.Format) with up to three arguments with empty strings as default fill for more than supplied arguments.
		/// </summary>
		/// <param name="format">Format string</param>
		/// <param name="arg0">First argument</param>
		/// <param name="arg1">Second argument</param>
		public static string StringFormat(string format, string arg0, string arg1)
		{
			return StringFormat(format, arg0, arg1, "");
		}

		/// <summary>
		/// String Format (string.Format) with up to three arguments with empty strings as default fill for more than supplied arguments.
		/// </summary>
		/// <param name="format">Format string</param>
		/// <param name="arg0">First argument</param>
		/// <param name="arg1">Second argument</param>
		/// <param name="arg2">Third argument</param>
		public static string StringFormat(string format, string arg0, string arg1, string arg2)
		{
			// String.Format throws if the format uses a placeholder above {2}.
			return (String.Format(format, arg0, arg1, arg2));
		}
		#endregion Methods/Operators
		#region Properties
		#endregion Properties
	}
}
