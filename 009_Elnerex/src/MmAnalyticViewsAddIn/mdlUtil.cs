/*
 * Shared helpers for the add-in: the TopicInfo and AView records and their default initializers,
 * and message-box dumps of both. It also converts between stored coordinates and percentages, and
 * reads and rewrites comma-separated "name=value" setting strings. GetIconFromString resolves one
 * entry of a comma-separated icon list to a file that exists, or to a no-image picture. f_InputBox
 * wraps a modal input form and returns the entered text.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Linq;

namespace Elnerex.MmAnalyticViewsAddIn
{
	[StandardModule]
	internal sealed class mdlUtil
	{
		internal static Elnerex.MindManager.Interop.Application m_ApplicationObject;

		// Name of the AddIn
		public const string T_AddIn_Name = "Elnerex.MmAnalyticViewsAddIn";

		public const bool B_MMD_5372 = true;

		/// <summary>
		/// Resets every field. A new record starts at x = y = 50 with status "notused", and its
		/// strings are empty rather than null.
		/// </summary>
		public static void TopicInit(ref mdlUtil.TopicInfo tmptopic)
		{
			tmptopic.id = -1;
			tmptopic.text = "";
			tmptopic.status = "notused";
			tmptopic.x = 50.0;
			tmptopic.y = 50.0;
			tmptopic.priority = 0;
			tmptopic.view = "";
			tmptopic.topicguid = "";
			tmptopic.welvirio = "";
		}

		public static void DisplayTopic(mdlUtil.TopicInfo t)
		{
			Interaction.MsgBox(string.Concat(new string[] {"id=",t.id.ToString(),"\r\n","priority=",t.priority.ToString(),"\r\n","status=",t.status,"\r\n","text=",t.text,"\r\n","topicguid=",t.topicguid,"\r\n","view=",t.view,"\r\n","x=",t.x.ToString(),"\r\n","y=",t.y.ToString(),"\r\n"}), MsgBoxStyle.OkOnly, null);
		}

		/// <summary>
		/// analyticsarea and analyticsicon start as ",,,", four empty comma-separated slots that
		/// index lookups such as GetIconFromString can address. analyticslevel starts as eight
		/// empty colon-separated slots. Each call gives the view a new mdlTopic. AView is a struct
		/// but mdlTopic is a class, so copies of one AView share the same topic list.
		/// </summary>
		public static void ViewInit(ref mdlUtil.AView tmpview)
		{
			tmpview.analyticsview = "";
			tmpview.analyticssettings = "";
			tmpview.analyticstype = "2axis";
			tmpview.analyticsxname = "";
			tmpview.analyticsxhighisgood = true;
			tmpview.analyticsxlow = "";
			tmpview.analyticsxhigh = "";
			tmpview.analyticsyname = "";
			tmpview.analyticsyhighisgood = true;
			tmpview.analyticsylow = "";
			tmpview.analyticsyhigh = "";
			tmpview.analyticsarea = ",,,";
			tmpview.analyticsfocus = "";
			tmpview.analyticslevel = ":::::::";
			tmpview.analyticsicon = ",,,";
			tmpview.analyticsglg = "";
			tmpview.analyticscustom = "";
			tmpview.topiclist = new mdlTopic();
		}

		public static void DisplayView(mdlUtil.AView v)
		{
			Interaction.MsgBox(string.Concat(new string[] {"analyticsview="+v.analyticsview+"\r\n","analyticstype="+v.analyticstype+"\r\n","analyticssettings="+v.analyticssettings+"\r\n","\r\n","analyticsxname="+v.analyticsxname+"\r\n","analyticsxhighisgood="+v.analyticsxhighisgood.ToString()+"\r\n","analyticsxlow="+v.analyticsxlow+"\r\n","analyticsxhigh="+v.analyticsxhigh+"\r\n","\r\n","analyticsyname="+v.analyticsyname+"\r\n","analyticsyhighisgood="+v.analyticsyhighisgood.ToString()+"\r\n","analyticsylow="+v.analyticsylow+"\r\n","Manalyticsyhighode="+v.analyticsyhigh+"\r\n","\r\n","analyticsarea="+v.analyticsarea+"\r\n","analyticsfocus="+v.analyticsfocus+"\r\n","analyticslevel="+v.analyticslevel+"\r\n","\r\n","analyticsicon="+v.analyticsicon+"\r\n","analyticsglg="+v.analyticsglg+"\r\n","analyticscustom="+v.analyticscustom+"\r\n"}), MsgBoxStyle.OkOnly, null);
		}

		public static string space2underline(string convstr)
		{
			return Strings.Replace(convstr, " ", "_", 1, -1, CompareMethod.Binary);
		}

		public static string underline2space(string convstr)
		{
			return Strings.Replace(convstr, "_", " ", 1, -1, CompareMethod.Binary);
		}

		/// <summary>
		/// Inverse of percent2coord, since 21.428571428571427 equals 150/7. For example, coord 0.5
		/// gives 500/7 - 150/7 = 50.
		/// </summary>
		public static double coord2percent(double coord)
		{
			return coord * 1000.0 / 7.0 - 21.428571428571427;
		}

		/// <summary>
		/// Percent 50 gives (350 + 150) / 1000 = 0.5, and percent 0 gives 0.15.
		/// </summary>
		public static double percent2coord(double percent)
		{
			return (percent * 7.0 + 150.0) / 1000.0;
		}

		/// <summary>
		/// Takes entry i_Index of the comma list. It uses the local icon path if that file exists,
		/// otherwise the name produced by MarkerProfileCache. If neither exists, or the index is
		/// out of range or the entry empty, it returns the no-image path, so the result is never
		/// empty from this code.
		/// </summary>
		public static string GetIconFromString(string s_csList, int i_Index, Elnerex.MindManager.Interop.Document m_Document)
		{
			string result;
			string[] array = new string[129];
			string s_FileName = "";

            result = s_FileName;
			array = Strings.Split(s_csList, ",", -1, CompareMethod.Binary);
			// The bounds check comes before array[i_Index] through && and short-circuits, so an
			// index past the end never reaches the element test.
			if (i_Index >= 0 && array.Count() > i_Index && !Information.IsNothing(array[i_Index]) & Operators.CompareString(array[i_Index], "", false) != 0)
			{
				string text = mdlMapAPI.MAGetLocalIconPath(array[i_Index]);
				if (mdlMapAPI.MAFileExists(text))
				{
					result = text;
				}
				else
				{
					s_FileName = MarkerProfileCache.f_IconNameConversion(text, m_Document);
					if (mdlMapAPI.MAFileExists(s_FileName))
					{
						result = s_FileName;
					}
				}
			}
			if (result.Length == 0)
			{
				result = mdlMapAPI.MAGetImagePath(My.Resources.MmAnalyticViewsAddIn.imgNoimage, false);
			}
			return result;
		}

		/// <summary>
		/// With "a=1,b=2" and setting "b" this returns "2". The first pair with a non-empty value
		/// wins, a pair whose value is empty counts as no match, and a string with neither ',' nor
		/// '=' gives "".
		/// </summary>
		public static string GetSettingFromString(string concatstr, string setting)
		{
			string result;
			string text = "";
			if (Strings.InStr(concatstr, ",", CompareMethod.Binary) > 0)
			{
				string[] array = Strings.Split(concatstr, ",", -1, CompareMethod.Binary);
				string[] array3 = array;
				for (int i = 0; i < array3.Length; i++)
				{
					string valuepair = array3[i];
					text = GetSettingStr(valuepair, setting);
					if (Operators.CompareString(text, "", false) != 0)
					{
						result = text;
						return result;
					}
				}
				result = "";
			}
			else if (Strings.InStr(concatstr, "=", CompareMethod.Binary) > 0)
			{
				result = GetSettingStr(concatstr, setting);
			}
			else
			{
				result = "";
			}
			return result;
		}

		/// <summary>
		/// Name matching is exact and case-sensitive. Only the text between the first and second
		/// '=' is returned, so "k=a=b" yields "a".
		/// </summary>
		private static string GetSettingStr(string valuepair, string setting)
		{
			string result;
			string[] array = new string[129];

			if (Strings.InStr(valuepair, "=", CompareMethod.Binary) > 0)
			{
				array = Strings.Split(valuepair, "=", -1, CompareMethod.Binary);
				if(Operators.CompareString(array[0], setting, false) == 0)
				{
					result = array[1];
				}
				else
				{
				result = "";
				}
			}
			else
			{
				result = "";
			}
			return result;
		}

		/// <summary>
		/// Rewrites a comma list, replacing every pair whose name matches and appending the setting
		/// if none does. "a=1,b=2" with b=5 gives "a=1,b=5", and with c=3 gives "a=1,b=2,c=3". Text
		/// with neither ',' nor '=' is replaced entirely by the new pair.
		/// </summary>
		public static string UpdateSettingFromString(string concatstr, string setting, string newvalue)
		{
			string result;
			string a = "";
			string text = "";
			bool flag = false;
			if (Strings.InStr(concatstr, ",", CompareMethod.Binary) > 0)
			{
				string[] array = Strings.Split(concatstr, ",", -1, CompareMethod.Binary);
				string[] array3 = array;
				for (int i = 0; i < array3.Length; i++)
				{
					string text2 = array3[i];
					text = UpdateSettingStr(text2, setting, newvalue);
					if (Operators.CompareString(text, "", false) != 0)
					{
						flag = true;
						text2 = text;
					}
					// Empty elements are not kept while the rebuilt string is still empty, so
					// ",a=1" is rebuilt as "a=1".
					if (Operators.CompareString(a, "", false) == 0)
					{
						a = text2;
					}
					else
					{
						a = a + "," + text2;
					}
				}
				if (!flag)
				{
					if (Operators.CompareString(a, "", false) == 0)
					{
						a = setting + "=" + newvalue;
					}
					else
					{
						a = a + "," + setting + "=" + newvalue;
					}
				}
				result = a;
			}
			else if (Strings.InStr(concatstr, "=", CompareMethod.Binary) > 0)
			{
				// A single pair with another name gets the new pair appended after a comma.
				// concatstr contains '=' here, so it is never empty.
				a = UpdateSettingStr(concatstr, setting, newvalue);
				if (Operators.CompareString(a, "", false) != 0)
				{
					result = a;
				}
				else if (Operators.CompareString(concatstr, "", false) == 0)
				{
					result = setting + "=" + newvalue;
				}
				else
				{
					result = concatstr + "," + setting + "=" + newvalue;
				}
			}
			else
			{
				result = setting + "=" + newvalue;
			}
			return result;
		}

		/// <summary>
		/// Returns the rebuilt pair when the name matches and "" otherwise, and the caller reads ""
		/// as no match.
		/// </summary>
		private static string UpdateSettingStr(string valuepair, string setting, string newvalue)
		{
			string result;
			string[] array = new string[129];
			if (Strings.InStr(valuepair, "=", CompareMethod.Binary) > 0)
			{
				array = Strings.Split(valuepair, "=", -1, CompareMethod.Binary);
				if (Operators.CompareString(array[0], setting, false) == 0)
				{
					result = setting + "=" + newvalue;
				}
				else
				{
				result = "";
				}
			}
			else
			{
				result = "";
			}
			return result;
		}

		/// <summary>
		/// Strings shorter than reqlen, or any reqlen under 15, are returned unchanged. Otherwise
		/// the result is exactly reqlen characters: with reqlen 20, 14 leading characters plus
		/// "..." plus the last 3.
		/// </summary>
		public static string Abbreviate(string instr, int reqlen)
		{
			string result;
			if (Strings.Len(instr) < reqlen | reqlen < 15)
			{
				result = instr;
			}
			else
			{
				result = Strings.Left(instr, checked(reqlen - 6)) + "..." + Strings.Right(instr, 3);
			}
			return result;
		}

		internal static string f_GetTopicText(Elnerex.MindManager.Interop.Topic m_Topic)
		{
			string result;

			result = m_Topic.Title.GetDisplayText(15);

			return result;
		}

		internal static void p_Trace(string s_Message)
		{
			traceCount = checked(traceCount + 1);
		}

		private static int traceCount;

		/// <summary>
		/// Shows the input form modally and returns its text only when the dialog ends with OK,
		/// otherwise "". The form is disposed before returning.
		/// </summary>
		public static string f_InputBox(string s_Prompt, string s_Title = "", string s_DefaultResponse = "", string s_btnOK = "")
		{
			frmInputBox m_InputBox = new frmInputBox();
			string result = "";
			m_InputBox.Populate(s_Prompt, s_Title, s_DefaultResponse, s_btnOK);
			m_InputBox.ShowDialog();
			if (m_InputBox.DialogResult == System.Windows.Forms.DialogResult.OK)
			{
				result = m_InputBox.txtResponse.Text;
			}
			m_InputBox.Dispose();
			m_InputBox = null;
			return result;
		}

		/// <summary>
		/// One analytic view's settings as strings and flags, plus its own topic list.
		/// </summary>
		public struct AView
		{
			public string analyticsview;
			public string analyticstype;
			public string analyticssettings;
			public string analyticsxname;
			public bool analyticsxhighisgood;
			public string analyticsxlow;
			public string analyticsxhigh;
			public string analyticsyname;
			public bool analyticsyhighisgood;
			public string analyticsylow;
			public string analyticsyhigh;
			public string analyticsarea;
			public string analyticsfocus;
			public string analyticslevel;
			public string analyticsicon;
			public string analyticsglg;
			public string analyticscustom;
			public mdlTopic topiclist;
		}

		/// <summary>
		/// A value type, so a record passed or read from a list is a copy. status holds values such
		/// as "notused" or "inuse", and topicguid links the record to its map topic.
		/// </summary>
		public struct TopicInfo
		{
			public int id;
			public string text;
			public string status;
			public double x;
			public double y;
			public int priority;
			public string view;
			public string topicguid;
			public string welvirio;
		}
	}
}
