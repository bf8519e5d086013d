/*
 * Wraps the MindManager COM object model in static helpers that the add-in calls for map, topic,
 * selection, undo and file-path work. setMMapp must run first: it stores the application object in
 * mdlUtil and the task pane here, and most other members read them. Map and topic handles travel
 * in the MAMap and MATopic structs. Several members share cached state: MAGetCurrentMap refreshes
 * v_CurrentMap and the selection methods read it, v_CentralTopic is the search fallback for
 * MAFindTopic, and the recursive searches write their results into m_FoundTopic or v_ViewTopics.
 * Paths are built in an AnalyticViewsAddIn subfolder of the application's local or install folder.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Elnerex.MindManager.Interop;
using Elnerex.MmAnalyticViewsAddIn.My;
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Elnerex.MmAnalyticViewsAddIn
{
	[StandardModule]
	internal sealed class mdlMapAPI
	{
		public struct MAMap
		{
			public Document Map;
		}

		public struct MATopic
		{
			public MindManager.Interop.Topic Topic;
		}

		/// <summary>
		/// Cached active document. MAGetCurrentMap, MAStartUndo and MAGetCentralTopic refresh it,
		/// and the selection methods read it without refreshing, so one of those must have run
		/// against the current map first.
		/// </summary>
		private static MAMap v_CurrentMap;

		/// <summary>
		/// Set only by the parameterless MAGetCentralTopic; MAFindTopic searches from it when given
		/// a non-topic.
		/// </summary>
		private static MATopic v_CentralTopic;

		/// <summary>
		/// Result slot of findtopic; it stays null when the search finds nothing.
		/// </summary>
		private static MindManager.Interop.Topic m_FoundTopic;

		/// <summary>
		/// Transaction opened by MAStartUndo and committed by MAEndUndo, so the two calls are meant
		/// to be paired around one edit.
		/// </summary>
		private static MindManager.Interop.Transaction m_Transaction;

		private static TaskPane m_Taskpane = null;

		/// <summary>
		/// Matches gathered by findviewtopic. Its length is always i_ViewTopics + 1, leaving one
		/// empty trailing slot.
		/// </summary>
		private static MATopic[] v_ViewTopics = new MATopic[0];

		private static int i_ViewTopics = 0;

		public static void setMMapp([In][MarshalAs(UnmanagedType.Interface)] MindManager.Interop.Application mmappobj, [In][MarshalAs(UnmanagedType.Interface)] TaskPane taskpane)
		{
			// Stored before anything else because every path and map helper returns early or reads
			// through this object.
			mdlUtil.m_ApplicationObject = mmappobj;
			mdlMapAPI.m_Taskpane = taskpane;
			// Drops COM references held from an earlier application session so no stale topic or
			// document is reused.
			mdlMapAPI.v_CurrentMap.Map = null;
			mdlMapAPI.v_CentralTopic.Topic = null;
			mdlMapAPI.m_FoundTopic = null;
			if (mdlMapAPI.i_ViewTopics > 0)
			{
				int num = mdlMapAPI.i_ViewTopics;
				// The inclusive bound matches the array length of i_ViewTopics + 1 that
				// MAGetViewTopics leaves behind.
				for (int i = 0; i <= num; i = checked(i + 1))
				{
					mdlMapAPI.v_ViewTopics[i].Topic = null;
				}
			}
		}

		public static void MAShowGui()
		{
			// Needs the task pane passed to setMMapp.
			mdlMapAPI.m_Taskpane.TabVisible = true;
		}

		/// <summary>
		/// ApplicationData
		/// </summary>
		[MethodImpl(MethodImplOptions.NoOptimization | MethodImplOptions.NoInlining)]
		public static string MAGetLocalDataPath(string filename)
		{
			// Returns an empty string when no application object is set yet, so callers must cope
			// with "".
			string str = "";
			if (Information.IsNothing(RuntimeHelpers.GetObjectValue(mdlUtil.m_ApplicationObject)))
			{
				return str;
			}
			str = mdlUtil.m_ApplicationObject.GetPath(MmDirectory.mmDirectoryLocal);
			str = Path.Combine(str, "AnalyticViewsAddIn");
			// Dir returns "" when it finds no match, and then the folder is created;
			// CreateDirectory does nothing on a folder that already exists.
			if (Operators.CompareString(FileSystem.Dir(str, FileAttribute.Normal), "", false) == 0)
			{
				Directory.CreateDirectory(str);
			}
			str = Path.Combine(str, filename);
			return str;
		}

		[MethodImpl(MethodImplOptions.NoOptimization | MethodImplOptions.NoInlining)]
		public static string MAGetLocalIconPath(string filename)
		{
			string str = "";
			if (Information.IsNothing(RuntimeHelpers.GetObjectValue(mdlUtil.m_ApplicationObject)))
			{
				return str;
			}
			// Same folder as MAGetLocalDataPath, with an extra Icons level that MAClearIconCache
			// deletes as a whole.
			str = mdlUtil.m_ApplicationObject.GetPath(MmDirectory.mmDirectoryLocal);
			str = Path.Combine(str, "AnalyticViewsAddIn");
			if (Operators.CompareString(FileSystem.Dir(str, FileAttribute.Normal), "", false) == 0)
			{
				Directory.CreateDirectory(str);
			}
			str = Path.Combine(str, "Icons");
			if (Operators.CompareString(FileSystem.Dir(str, FileAttribute.Normal), "", false) == 0)
			{
				Directory.CreateDirectory(str);
			}
			// Its only effect here is refreshing v_CurrentMap, since the returned value is
			// discarded.
			mdlMapAPI.MAGetCurrentMap();
			str = Path.Combine(str, filename);
			return str;
		}

		public static void MAClearIconCache()
		{
            // Deleting the Icons folder forces the next MASaveIcons to export every marker icon
            // again, because it skips only files that already exist.
            string str = mdlUtil.m_ApplicationObject.GetPath(MmDirectory.mmDirectoryLocal);
			str = Path.Combine(str, "AnalyticViewsAddIn");
			str = Path.Combine(str, "Icons");
			if (Directory.Exists(str))
			{
				Directory.Delete(str, true);
			}
		}

		public static void MASaveIcons()
		{
			MapMarkerGroup mapMarkerGroup;
			string str;
			checked
			{
				// COM collections here are 1-based, so both loops run from 1 to Count inclusive.
				int count = mdlMapAPI.MAGetCurrentMap().Map.MapMarkerGroups.Count;
				int num = 1;
				while (num <= count)
				{
					mapMarkerGroup = mdlMapAPI.MAGetCurrentMap().Map.MapMarkerGroups[num];
					int count1 = mapMarkerGroup.Count;
					int num1 = 1;
					while (num1 <= count1)
					{
						str = mdlMapAPI.f_GetMapMarkerName(num, num1);
						// Markers whose name comes back empty (unsupported group type or a failed
						// lookup) are neither saved nor cached.
						if (str.Length > 0)
						{
							str = mdlMapAPI.MAGetLocalIconPath(string.Concat(str, ".jpg"));
							// Existing files act as a cache: a marker is exported only once until
							// the cache is cleared.
							if (!mdlMapAPI.MAFileExists(str))
							{
								mapMarkerGroup[num1].SaveIcon(str, MmGraphicType.mmGraphicTypeJpeg);
							}
							// Cached whether it was just saved or already on disk, so the cache
							// covers every named marker in the map.
							MarkerProfileCache.f_CacheMarker(mapMarkerGroup[num1], str);
						}
						num1++;
					}
					mapMarkerGroup = null;
					num++;
				}
				return;
			}
		}

		/// <summary>
		/// Returns the icon name for map markers and custom icon signature for
		/// standard custom mapmarkers.
		/// </summary>
		public static string f_GetMapMarkerName(int i_GroupIndex, int i_MarkerIndex)
		{
			string str = "";
			MapMarkerGroup item = null;
			try
			{
				item = mdlMapAPI.MAGetCurrentMap().Map.MapMarkerGroups[i_GroupIndex];
				MmMapMarkerGroupType type = item.Type;
				// Only group types with values 3 to 6 produce a name; every other type yields "".
				switch ((int)type)
				{
					case 3:
					case 4:
					case 5:
					case 6:
						{
							// Stock icons are named by their icon name. Custom icons use their
							// signature, cleaned so that it can serve as a file name root.
							if (item[i_MarkerIndex].Icon.Type != MmIconType.mmIconTypeCustom)
							{
								str = item[i_MarkerIndex].Icon.Name;
							}
							else
							{
								str = mdlMapAPI.f_CleanFileRootName(item[i_MarkerIndex].Icon.CustomIconSignature);
							}
							break;
						}
					default:
						{
							str = "";
							break;
						}
                }
			}
			catch (Exception exception1)
			{
				ProjectData.SetProjectError(exception1);
				str = "";
				ProjectData.ClearProjectError();
			}
			item = null;
			return str;
		}

		private static string f_CleanFileRootName(string s_FileName)
		{
			// "..", removed last, keeps a name from climbing folders. Example: "a/b:c" becomes
			// "abc", and "..." loses one ".." and leaves ".".
			string[] strArrays = new string[] { "<", ">", ":", "\"", "/", "\\", "|", "?", "*", ".." };
			checked
			{
				if (s_FileName.Length > 0)
				{
					string[] strArrays1 = strArrays;
					int num = 0;
					while (num < strArrays1.Length)
					{
						string str1 = strArrays1[num];
						s_FileName = s_FileName.Replace(str1, "");
						num++;
					}
					// A name made only of removed characters, such as "?*", becomes "empty" so the
					// icon file still gets a root. An input that is already empty is returned
					// unchanged.
					if (s_FileName.Length == 0)
					{
						s_FileName = "empty";
					}
				}
				return s_FileName;
			}
		}

		/// <summary>
		/// Resolves under the install folder rather than the local data folder, and creates no
		/// folders.
		/// </summary>
		public static string MAGetAppPath(string filename)
		{
			string str = "";
			if (Information.IsNothing(RuntimeHelpers.GetObjectValue(mdlUtil.m_ApplicationObject)))
			{
				return str;
			}
			str = mdlUtil.m_ApplicationObject.GetPath(MmDirectory.mmDirectoryApplication);
			str = Path.Combine(str, "AnalyticViewsAddIn");
			str = Path.Combine(str, filename);
			return str;
		}

		public static string MAGetImagePath(string s_Filename, bool b_Return16x16 = false)
		{
			string str = "";
			if (Information.IsNothing(RuntimeHelpers.GetObjectValue(mdlUtil.m_ApplicationObject)))
			{
				return str;
			}
			str = mdlUtil.m_ApplicationObject.GetPath(MmDirectory.mmDirectoryApplication);
			str = Path.Combine(str, "AnalyticViewsAddIn");
			if (b_Return16x16)
			{
				// Replaces every "32" in the name, so "view32.png" becomes "view16.png" and
				// "a32_32.png" becomes "a16_16.png".
				s_Filename = s_Filename.Replace("32", "16");
			}
			str = Path.Combine(str, s_Filename);
			return str;
		}

		[MethodImpl(MethodImplOptions.NoOptimization | MethodImplOptions.NoInlining)]
		public static bool MAFileExists(string filename)
		{
			// Dir returns the first matching name or "", so any non-empty result counts as
			// existing.
			return Operators.CompareString(FileSystem.Dir(filename, FileAttribute.Normal), "", false) != 0;
		}

		public static MAMap MAGetCurrentMap()
		{
			// Cleared first so that with no open documents the returned map is null rather than a
			// stale document.
			mdlMapAPI.v_CurrentMap.Map = null;
			if (mdlUtil.m_ApplicationObject.AllDocuments.Count > 0)
			{
				mdlMapAPI.v_CurrentMap.Map = mdlUtil.m_ApplicationObject.ActiveDocument;
			}
			// MAMap is a struct, so the caller gets a copy that later refreshes of v_CurrentMap do
			// not change.
			return mdlMapAPI.v_CurrentMap;
		}

		internal static void p_ClearCurrentMap()
		{
			mdlMapAPI.v_CurrentMap.Map = null;
		}

		public static bool MAIsEditable()
		{
			bool flag = false;
			if (mdlUtil.m_ApplicationObject.AllDocuments.Count > 0)
			{
				// With no documents open the result stays false instead of touching a missing
				// ActiveDocument.
				flag = mdlUtil.m_ApplicationObject.ActiveDocument.IsEditable;
			}
			return flag;
		}

		internal static bool MAHasTopicSelected()
		{
			bool flag = false;
			if (mdlUtil.m_ApplicationObject.AllDocuments.Count > 0)
			{
				flag = mdlUtil.m_ApplicationObject.ActiveDocument.Selection.HasTopic;
			}
			return flag;
		}

		public static string MAGetTopicUid(MATopic v_Topic)
		{
			return v_Topic.Topic.Guid;
		}

		public static MATopic MAGetCentralTopic()
		{
			// Also refreshes v_CurrentMap and caches the visible central topic as the fallback
			// root for MAFindTopic.
			mdlMapAPI.v_CentralTopic.Topic = null;
			mdlMapAPI.v_CurrentMap = mdlMapAPI.MAGetCurrentMap();
			mdlMapAPI.v_CentralTopic.Topic = mdlMapAPI.v_CurrentMap.Map.VisibleCentralTopic;
			return mdlMapAPI.v_CentralTopic;
		}

		public static MATopic MAGetCentralTopic([In] MAMap v_Map)
		{
			MATopic mATopic;
			mATopic.Topic = null;
			// Unlike the parameterless overload, this reads CentralTopic of the given map and
			// leaves the cached fields untouched.
			mATopic.Topic = v_Map.Map.CentralTopic;
			return mATopic;
		}

		public static void MAClearTopic(ref MATopic v_Topic)
		{
			v_Topic.Topic = null;
		}

		/// <summary>
		/// Test if v_Topic is a topic or not
		/// </summary>
		public static bool MAIsTopic(MATopic v_Topic)
		{
			bool flag;
			// A null handle, or an object of none of the five topic kinds, counts as not a topic.
			if (Information.IsNothing(RuntimeHelpers.GetObjectValue(v_Topic.Topic)))
			{
				flag = false;
			}
			else if (!v_Topic.Topic.IsCentralTopic && !v_Topic.Topic.IsMainTopic && !v_Topic.Topic.IsSubTopic && !v_Topic.Topic.IsFloatingTopic && !v_Topic.Topic.IsCalloutTopic)
			{
				flag = false;
			}
			else
			{
				flag = true;
			}
			return flag;
		}

		public static MATopic MAFindTopic(MATopic v_Topic, string searchtext)
		{
			MATopic mATopic;
			mATopic.Topic = null;
			// findtopic checks the start topic itself and then its whole subtree depth first,
			// returning the first exact, case-sensitive text match.
			if (mdlMapAPI.MAIsTopic(v_Topic))
			{
				mdlMapAPI.findtopic(v_Topic.Topic, searchtext);
			}
			else
			{
				// Falls back to the central topic cached by the last parameterless
				// MAGetCentralTopic call.
				mdlMapAPI.findtopic(mdlMapAPI.v_CentralTopic.Topic, searchtext);
			}
			mATopic.Topic = mdlMapAPI.m_FoundTopic;
			return mATopic;
		}

		public static MATopic MAAddSubTopic(MATopic v_ParentTopic, string text, string note = "")
		{
			MATopic mATopic;
			if (!mdlMapAPI.MAIsTopic(v_ParentTopic))
			{
				// Returns an empty handle (null Topic) for an invalid parent, which MAIsTopic
				// reports as false.
				return new MATopic();
			}
			MATopic mATopic1 = new MATopic();
			mATopic1.Topic = v_ParentTopic.Topic.AddSubTopic(text);
			// The note is written and committed only when it is non-empty, so an empty note leaves
			// the new topic without one.
			if (Operators.CompareString(note, "", false) != 0)
			{
				mATopic1.Topic.Notes.Text = note;
				mATopic1.Topic.Notes.Commit();
			}
			mATopic = mATopic1;
			return mATopic;
		}

		public static MATopic MAAddBitmapTopic(MATopic v_ParentTopic, Bitmap bitmap)
		{
			MATopic mATopic;
			MATopic mATopic1;
			// The bitmap goes through one fixed temp file that each call overwrites, because
			// CreateImage takes a file path.
			string localDataPath = mdlMapAPI.MAGetLocalDataPath("tmpimage.bmp");
			bitmap.Save(localDataPath);
			if (!mdlMapAPI.MAIsTopic(v_ParentTopic))
			{
				return new MATopic();
			}
			mATopic = new MATopic();
			// The image topic gets empty text; the picture is its only content.
			mATopic.Topic = v_ParentTopic.Topic.AddSubTopic("");
			mATopic.Topic.CreateImage(localDataPath);
			mATopic1 = mATopic;
			return mATopic1;
		}

		public static MATopic MAAddUniqueTopic(MATopic v_ParentTopic, string topictext, string topicnote = "")
		{
			// The search covers the parent itself and its entire subtree, not just direct
			// children, so a deeper topic with the same text also counts as found.
			MATopic mATopic = mdlMapAPI.MAFindTopic(v_ParentTopic, topictext);
			if (!mdlMapAPI.MAIsTopic(mATopic))
			{
				mATopic = mdlMapAPI.MAAddSubTopic(v_ParentTopic, topictext, topicnote);
			}
			return mATopic;
		}

		/// <summary>
		/// notearr must have at least as many entries as strarr, since notes are paired by index.
		/// </summary>
		public static void MAAddSubTopics(MATopic v_ParentTopic, string[] strarr, string[] notearr)
		{
			int num = 0;
			string[] strArrays = strarr;
			for (int i = 0; i < strArrays.Length; i = checked(i + 1))
			{
				string str = strArrays[i];
				mdlMapAPI.MAAddUniqueTopic(v_ParentTopic, str, notearr[num]);
				num = checked(num + 1);
			}
		}

		public static void MAStartUndo(string undotext)
		{
			// Refreshes v_CurrentMap; with no open document no transaction is started.
			mdlMapAPI.MAGetCurrentMap();
			if (!Information.IsNothing(RuntimeHelpers.GetObjectValue(mdlMapAPI.v_CurrentMap.Map)))
			{
				mdlMapAPI.m_Transaction = mdlMapAPI.v_CurrentMap.Map.NewTransaction(undotext);
				mdlMapAPI.m_Transaction.Start();
			}
		}

		public static void MAEndUndo()
		{
			if (!Information.IsNothing(RuntimeHelpers.GetObjectValue(mdlMapAPI.v_CurrentMap.Map)))
			{
				// Uses the v_CurrentMap left by MAStartUndo, so the map must not change between
				// the two calls.
				mdlMapAPI.m_Transaction.Commit();
			}
		}

		public static bool MASetAttr(MATopic v_Topic, string attr, string value1, string value2 = "")
		{
			checked
			{
				// Names are compared exactly and case-sensitively; an unknown name changes nothing
				// and the method still returns true.
				if (Operators.CompareString(attr, "Text", false) == 0)
				{
					v_Topic.Topic.Text = value1;
				}
				else if (Operators.CompareString(attr, "Notes", false) == 0)
				{
					v_Topic.Topic.Notes.Text = value1;
					v_Topic.Topic.Notes.Commit();
				}
				else if (Operators.CompareString(attr, "Priority", false) == 0)
				{
					// Val reads the leading number and rounding picks the level: "2.6" gives 3,
					// and values outside 0 to 4 clear the priority.
					int num = (int)Math.Round(Conversion.Val(value1));
					if (num == 0)
					{
						v_Topic.Topic.Task.Priority = MmTaskPriority.mmTaskPriorityNone;
					}
					else if (num == 1)
					{
						v_Topic.Topic.Task.Priority = MmTaskPriority.mmTaskPriority1;
					}
					else if (num == 2)
					{
						v_Topic.Topic.Task.Priority = MmTaskPriority.mmTaskPriority2;
					}
					else if (num == 3)
					{
						v_Topic.Topic.Task.Priority = MmTaskPriority.mmTaskPriority3;
					}
					else if (num == 4)
					{
						v_Topic.Topic.Task.Priority = MmTaskPriority.mmTaskPriority4;
					}
					else
					{
						v_Topic.Topic.Task.Priority = MmTaskPriority.mmTaskPriorityNone;
					}
				}
				else if (Operators.CompareString(attr, "CustIcon", false) == 0)
				{
					MarkerProfileCache.p_ApplyMarkerByFilename(v_Topic.Topic, value1);
				}
				else if (Operators.CompareString(attr, "TextColor", false) == 0)
				{
					byte num1 = 0;
					byte num2 = 0;
					byte num3 = 0;
					// Expects three 3-digit fields at positions 1, 5 and 9 with any separator, so
					// "255 128 000" gives 255, 128, 0; a field above 255 fails the byte
					// conversion.
					if (Strings.Len(value1) != 11)
					{
						Interaction.MsgBox("Error:MaSetAttr:Invalid Color Size", MsgBoxStyle.OkOnly, null);
					}
					else
					{
						num1 = Conversions.ToByte(Strings.Mid(value1, 1, 3));
						num2 = Conversions.ToByte(Strings.Mid(value1, 5, 3));
						num3 = Conversions.ToByte(Strings.Mid(value1, 9, 3));
					}
					// After the size message the colour is still applied with all channels at 0.
					v_Topic.Topic.TextColor.SetARGB(255, num1, num2, num3);
				}
				else if (Operators.CompareString(attr, "ShapeColor", false) == 0)
				{
					byte num4 = 0;
					byte num5 = 0;
					byte num6 = 0;
					if (Strings.Len(value1) != 11)
					{
						Interaction.MsgBox("Error:MaSetAttr:Invalid Color Size", MsgBoxStyle.OkOnly, null);
					}
					else
					{
						num4 = Conversions.ToByte(Strings.Mid(value1, 1, 3));
						num5 = Conversions.ToByte(Strings.Mid(value1, 5, 3));
						num6 = Conversions.ToByte(Strings.Mid(value1, 9, 3));
					}
					v_Topic.Topic.FillColor.SetARGB(255, num4, num5, num6);
				}
				else if (Operators.CompareString(attr, "Custom", false) == 0)
				{
					v_Topic.Topic["http://schemas.realize.se/therealizer/therealizeraddin/1.0"].SetAttributeValue(value1, value2);
				}
				else if (Operators.CompareString(attr, "Icon", false) == 0 && Operators.CompareString(value1, "PreDefined", false) == 0)
				{
					// Icons are added only when value1 is "PreDefined"; any other value2 adds
					// nothing.
					if (Operators.CompareString(value2, "Bulb", false) == 0)
					{
						v_Topic.Topic.UserIcons.AddStockIcon(MmStockIcon.mmStockIconLightbulb, true);
					}
					else if (Operators.CompareString(value2, "Question", false) == 0)
					{
						v_Topic.Topic.UserIcons.AddStockIcon(MmStockIcon.mmStockIconQuestionMark, true);
					}
					else if (Operators.CompareString(value2, "Scale", false) == 0)
					{
						v_Topic.Topic.UserIcons.AddStockIcon(MmStockIcon.mmStockIconScales, true);
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Reading is not symmetric with writing. Colours come back as unpadded "r g b", for
		/// example "255 128 0", which MASetAttr rejects because it is 9 characters, not 11.
		/// Priority reads back as "0" to "4".
		/// </summary>
		public static string MAGetAttr(MATopic v_Topic, string attr, string value = "")
		{
			string text;
			checked
			{
				if (Operators.CompareString(attr, "Text", false) == 0)
				{
					// Text is read through mdlUtil.f_GetTopicText, the same helper findtopic uses,
					// so lookups and reads see the same text.
					text = mdlUtil.f_GetTopicText(v_Topic.Topic);
				}
				else if (Operators.CompareString(attr, "Notes", false) == 0)
				{
					text = v_Topic.Topic.Notes.Text;
				}
				else if (Operators.CompareString(attr, "Priority", false) == 0)
				{
					if (v_Topic.Topic.Task.Priority == MmTaskPriority.mmTaskPriority1)
					{
						text = "1";
					}
					else if (v_Topic.Topic.Task.Priority == MmTaskPriority.mmTaskPriority2)
					{
						text = "2";
					}
					else if (v_Topic.Topic.Task.Priority == MmTaskPriority.mmTaskPriority3)
					{
						text = "3";
					}
					else if (v_Topic.Topic.Task.Priority == MmTaskPriority.mmTaskPriority4)
					{
						text = "4";
					}
					else if (v_Topic.Topic.Task.Priority == MmTaskPriority.mmTaskPriorityNone)
					{
						text = "0";
					}
					else
					{
						text = "0";
					}
				}
				else if (Operators.CompareString(attr, "TextColor", false) == 0)
				{
					byte num = 0;
					byte num1 = 0;
					byte num2 = 0;
					byte num3 = 0;
					// The first out value is alpha and is dropped; only red, green and blue are
					// returned.
					v_Topic.Topic.TextColor.GetARGB(out num, out num1, out num2, out num3);
					text = Conversions.ToString(num1) + " " + Conversions.ToString(num2) + " " + Conversions.ToString(num3);
				}
				else if (Operators.CompareString(attr, "ShapeColor", false) == 0)
				{
					byte num4 = 0;
					byte num5 = 0;
					byte num6 = 0;
					byte num7 = 0;
					v_Topic.Topic.FillColor.GetARGB(out num4, out num5, out num6, out num7);
					text = Conversions.ToString(num5) + " " + Conversions.ToString(num6) + " " + Conversions.ToString(num7);
				}
				else if (Operators.CompareString(attr, "Custom", false) == 0)
				{
					text = v_Topic.Topic["http://schemas.realize.se/therealizer/therealizeraddin/1.0"].GetAttributeValue(value);
				}
				else
				{
					// Unknown attribute names return the MAError resource string rather than "".
					text = MmAnalyticViewsAddIn.My.Resources.MmAnalyticViewsAddIn.MAError;
				}
				return text;
			}
		}

		public static void MAMarkTopic(MATopic v_Topic)
		{
			// Adds the stock exclamation-mark icon through the same UserIcons call as the "Icon"
			// attribute in MASetAttr.
			v_Topic.Topic.UserIcons.AddStockIcon(MmStockIcon.mmStockIconExclamationMark, true);
		}

		/// <summary>
		/// Brute force way but I can't find a way to move topics properly
		/// to a new parent and keep attributes, so for now just change
		/// text values.
		/// </summary>
		public static void MASwitchTopicText(MATopic v_Topic1, MATopic v_Topic2)
		{
			// Topic2's text is saved first so that neither text is lost when the two are
			// overwritten in turn.
			string str = mdlMapAPI.MAGetAttr(v_Topic2, "Text", "");
			mdlMapAPI.MASetAttr(v_Topic2, "Text", mdlMapAPI.MAGetAttr(v_Topic1, "Text", ""), "");
			mdlMapAPI.MASetAttr(v_Topic1, "Text", str, "");
		}

		public static bool MAHasSelection()
		{
			// Reads the cached v_CurrentMap without refreshing it.
			return mdlMapAPI.v_CurrentMap.Map.Selection.HasTopic;
		}

		public static void MASelectionClear()
		{
			mdlMapAPI.v_CurrentMap.Map.Selection.RemoveAll();
		}

		public static void MASelectionAdd(MATopic v_Topic)
		{
			mdlMapAPI.v_CurrentMap.Map.Selection.Add(v_Topic.Topic);
		}

		public static MATopic MAGetSelectedTopic()
		{
			MATopic mATopic;
			// Only the primary topic is returned, even when several are selected.
			mATopic.Topic = mdlMapAPI.v_CurrentMap.Map.Selection.PrimaryTopic;
			return mATopic;
		}

		public static bool MAGetSelectedTopics(ref MATopic[] v_Topics)
		{
			bool flag;
			int num;
			if (!mdlMapAPI.MAHasSelection())
			{
				flag = false;
			}
			else
			{
				int mAGetSelectionSize = mdlMapAPI.MAGetSelectionSize();
				// CopyArray keeps existing entries and resizes to the topic count plus one, so one
				// empty slot trails the filled ones.
				v_Topics = (MATopic[])Utils.CopyArray(v_Topics, new MATopic[checked(mAGetSelectionSize + 1)]);
				num = 0;
				if (mdlMapAPI.v_CurrentMap.Map.Selection.HasTopic)
				{
					IEnumerator enumerator = null;
					try
					{
						enumerator = mdlMapAPI.v_CurrentMap.Map.Selection.GetEnumerator();
						while (enumerator.MoveNext())
						{
							DocumentObject current = (DocumentObject)RuntimeHelpers.GetObjectValue(enumerator.Current);
							// Non-topic objects in the selection are skipped, matching the count
							// from MAGetSelectionSize.
							if (current.Type == MmDocumentObjectType.mmDocumentObjectTypeTopic)
							{
								v_Topics[num].Topic = (MindManager.Interop.Topic)current;
								num = checked(num + 1);
							}
						}
					}
					finally
					{
						if (enumerator is IDisposable)
						{
							(enumerator as IDisposable).Dispose();
						}
					}
				}
				flag = true;
			}
			return flag;
		}

		public static bool MAGetViewTopics_old(ref MATopic[] v_Topics, string nospaceview)
		{
            MATopic mATopic;
            int num = 0;
			// Walks only the direct subtopics of CentralTopic, growing the array by one per match
			// and showing a message box for every subtopic visited.
			v_Topics = (MATopic[])Utils.CopyArray(v_Topics, new MATopic[checked(num + 1)]);
			IEnumerator enumerator = null;
			try
			{
				// A topic matches when its custom attribute "analyticsview_" plus the view name is
				// non-empty.
				enumerator = mdlMapAPI.v_CurrentMap.Map.CentralTopic.get_SubTopics(false).GetEnumerator();
				while (enumerator.MoveNext())
				{
					MindManager.Interop.Topic current = (MindManager.Interop.Topic)RuntimeHelpers.GetObjectValue(enumerator.Current);
                    mATopic.Topic = current;
                    string mAGetAttr = mdlMapAPI.MAGetAttr(mATopic, "Custom", string.Concat("analyticsview_", nospaceview));
                    Interaction.MsgBox(string.Concat("topic=", mdlUtil.f_GetTopicText(mATopic.Topic), " ", num.ToString()), MsgBoxStyle.OkOnly, null);
                    if (Operators.CompareString(mAGetAttr, "", false) != 0)
					{
						checked
						{
							v_Topics = (MATopic[])Utils.CopyArray(v_Topics, new MATopic[num + 1 + 1]);
							v_Topics[num].Topic = current;
							num++;
						}
					}
				}
			}
			finally
			{
				if (enumerator is IDisposable)
				{
					(enumerator as IDisposable).Dispose();
				}
			}
			mATopic.Topic = null;
			return true;
		}

		/// <summary>
		/// Search for topics containing the search view as a custom attribute and returns those topics.
		/// </summary>
		public static int MAGetViewTopics(ref MATopic[] v_Topics, string searchview)
		{
			checked
			{
				// Resetting the counter and the shared array before the search keeps results from
				// earlier calls out of this one.
				mdlMapAPI.i_ViewTopics = 0;
				mdlMapAPI.v_ViewTopics = (MATopic[])Utils.CopyArray(mdlMapAPI.v_ViewTopics, new MATopic[mdlMapAPI.i_ViewTopics + 1]);
				mdlMapAPI.findviewtopic(mdlMapAPI.MAGetCentralTopic().Topic, searchview);
				// Example: two matches leave v_ViewTopics with three slots, v_Topics gets the same
				// three (the last one empty), and 2 is returned.
				v_Topics = (MATopic[])Utils.CopyArray(v_Topics, new MATopic[mdlMapAPI.i_ViewTopics + 1]);
				int num = mdlMapAPI.i_ViewTopics;
				for (int i = 0; i <= num; i = checked(i + 1))
				{
					v_Topics[i].Topic = mdlMapAPI.v_ViewTopics[i].Topic;
				}
				// The return value is the match count, not the array length.
				return mdlMapAPI.i_ViewTopics;
			}
		}

		private static bool findviewtopic(MindManager.Interop.Topic m_Topic, string strfind)
		{
			MATopic mATopic;
			mATopic.Topic = m_Topic;
			// Pre-order: a topic is recorded before its subtopics, so parents come before their
			// descendants in the results.
			if (Operators.CompareString(mdlMapAPI.MAGetAttr(mATopic, "Custom", string.Concat("analyticsview_", strfind)), "", false) != 0)
			{
				checked
				{
					// Each match grows the array by one and fills the slot that was the empty
					// tail, keeping the length at count + 1.
					mdlMapAPI.v_ViewTopics = (MATopic[])Utils.CopyArray(mdlMapAPI.v_ViewTopics, new MATopic[mdlMapAPI.i_ViewTopics + 1 + 1]);
					mdlMapAPI.v_ViewTopics[mdlMapAPI.i_ViewTopics].Topic = m_Topic;
					mdlMapAPI.i_ViewTopics = mdlMapAPI.i_ViewTopics + 1;
				}
			}
			IEnumerator enumerator = null;
			try
			{
				enumerator = m_Topic.get_SubTopics(false).GetEnumerator();
				while (enumerator.MoveNext())
				{
					MindManager.Interop.Topic current = (MindManager.Interop.Topic)RuntimeHelpers.GetObjectValue(enumerator.Current);
					mdlMapAPI.findviewtopic(current, strfind);
				}
			}
			finally
			{
				if (enumerator is IDisposable)
				{
					(enumerator as IDisposable).Dispose();
				}
			}
			mATopic.Topic = null;
			// Always true; the results live in v_ViewTopics and i_ViewTopics.
			return true;
		}

		public static int MAGetSelectionSize()
		{
			int num = 0;
			if (mdlMapAPI.v_CurrentMap.Map.Selection.HasTopic)
			{
				IEnumerator enumerator = null;
				try
				{
					enumerator = mdlMapAPI.v_CurrentMap.Map.Selection.GetEnumerator();
					while (enumerator.MoveNext())
					{
						checked
						{
							// Counts topic objects only, so the array sized from it in
							// MAGetSelectedTopics fits every topic the enumeration yields.
							if (((DocumentObject)RuntimeHelpers.GetObjectValue(enumerator.Current)).Type == MmDocumentObjectType.mmDocumentObjectTypeTopic)
							{
								num++;
							}
						}
					}
				}
				finally
				{
					if (enumerator is IDisposable)
					{
						(enumerator as IDisposable).Dispose();
					}
				}
			}
			return num;
		}

		private static bool findtopic(MindManager.Interop.Topic topic, string strfind)
		{
			bool flag;
			IEnumerator enumerator = null;
			// Cleared on every call, including recursive ones. Once a match sets it, the recursion
			// unwinds with true and makes no further calls, so the match survives.
			mdlMapAPI.m_FoundTopic = null;
			// Comparison is exact and case-sensitive; "Idea" does not match "idea".
			if (Operators.CompareString(strfind, mdlUtil.f_GetTopicText(topic), false) != 0)
			{
				try
				{
					enumerator = topic.get_SubTopics(false).GetEnumerator();
					while (enumerator.MoveNext())
					{
						MindManager.Interop.Topic current = (MindManager.Interop.Topic)RuntimeHelpers.GetObjectValue(enumerator.Current);
						if (mdlMapAPI.findtopic(current, strfind))
						{
							// Stops at the first match, so later siblings and their subtrees are
							// never visited.
							flag = true;
							return flag;
						}
					}
				}
				finally
				{
					if (enumerator is IDisposable)
					{
						(enumerator as IDisposable).Dispose();
					}
				}
				flag = false;
			}
			else
			{
				mdlMapAPI.m_FoundTopic = topic;
				flag = true;
			}
			return flag;
		}
	}
}
