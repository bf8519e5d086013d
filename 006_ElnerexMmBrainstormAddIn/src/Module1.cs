/*
 * Wraps the host mind-map application's interop objects behind static helpers for a brainstorming
 * add-in. The helpers resolve folders under the host's local and application directories, find and
 * add topics in the active document, tag topics with stock icons kept in a named marker group,
 * read and write topic attributes as strings, and work with the selection. State lives in static
 * fields. setMMapp must run first, MAGetCurrentMap refreshes the cached document that the
 * selection, editability and undo helpers read, and MAGetCentralTopic caches the topic that
 * MAFindTopic falls back to. A second class holds a command string, a trace counter, a cached
 * trial-expiry flag and a form-centring helper, all based on its own application field.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;

namespace Elnerex.MmBrainstormAddIn
{
    internal static class mdlMapAPI
    {
        /// <summary>
        /// Cached active document that MAIsEditable, the selection helpers and MAEndUndo read
        /// without refreshing it; only MAGetCurrentMap, and the methods that call it, replace it.
        /// </summary>
        private static MAMap currentmap = default;
        private static MATopic centraltopic;
        /// <summary>
        /// Result slot written by the recursive findtopic, which returns only a bool; MAFindTopic
        /// reads the match from here after the search ends.
        /// </summary>
        private static Elnerex.MindManager.Interop.Topic foundtopic;
        /// <summary>
        /// Opened by MAStartUndo and committed by MAEndUndo, so those two calls must come in pairs
        /// and in that order.
        /// </summary>
        private static Elnerex.MindManager.Interop.Transaction undotransaction;

        private static Elnerex.MindManager.Interop.Application mmapp = null;
        private static Elnerex.MindManager.Interop.TaskPane mmtaskpane = null;
        public static bool deckchanged = false;

        private const Elnerex.MindManager.Interop.MmStockIcon e_IdeaStockIcon = Elnerex.MindManager.Interop.MmStockIcon.mmStockIconLightbulb;
        private const Elnerex.MindManager.Interop.MmStockIcon e_ChallengeStockIcon = Elnerex.MindManager.Interop.MmStockIcon.mmStockIconQuestionMark;
        private const Elnerex.MindManager.Interop.MmStockIcon e_FocusStockIcon = Elnerex.MindManager.Interop.MmStockIcon.mmStockIconExclamationMark;

        /// <summary>
        /// The struct holds only a reference, so copying it by value shares the same document
        /// object.
        /// </summary>
        public struct MAMap
        {
            public Elnerex.MindManager.Interop.Document map;
        }

        public struct MATopic
        {
            public Elnerex.MindManager.Interop.Topic topic;
        }

        /// <summary>
        /// Stores the host objects and clears every cached map and topic. Call this first: the path
        /// helpers return an empty string while the application is null, and MAGetCurrentMap
        /// dereferences it.
        /// </summary>
        public static void setMMapp(Elnerex.MindManager.Interop.Application mmappobj, Elnerex.MindManager.Interop.TaskPane taskpane)
        {
            mmapp = mmappobj;
            mmtaskpane = taskpane;
            currentmap.map = null;
            centraltopic.topic = null;
            foundtopic = null;
        }

        public static void MAShowGui()
        {
            // Requires setMMapp to have supplied a non-null task pane.
            mmtaskpane.TabVisible = true;
        }

        /// <summary>
        /// Builds &lt;local dir&gt;\BrainstormingAddIn\&lt;filename&gt; and makes sure the folder
        /// exists. For example, "deck.xml" gives &lt;local dir&gt;\BrainstormingAddIn\deck.xml. The
        /// result is an empty string before setMMapp.
        /// </summary>
        public static string MAGetLocalDataPath(string filename)
        {
            string retval = "";

            if ((mmapp is object))
            {
                retval = mmapp.GetPath(Elnerex.MindManager.Interop.MmDirectory.mmDirectoryLocal);
                retval = Path.Combine(retval, "BrainstormingAddIn");
                // Directory.CreateDirectory does nothing when the folder already exists, so
                // reaching this call for an existing folder leaves its contents untouched.
                if ("" == FileSystem.Dir(retval, Microsoft.VisualBasic.FileAttribute.Normal))
                {
                    Directory.CreateDirectory(retval);
                }
                retval = Path.Combine(retval, filename);
            }

            return retval;
        }

        /// <summary>
        /// Same layout as MAGetLocalDataPath, but under the application directory and without
        /// creating any folder.
        /// </summary>
        public static string MAGetAppPath(string filename)
        {
            string retval = "";

            if ((mmapp is object))
            {
                retval = mmapp.GetPath(Elnerex.MindManager.Interop.MmDirectory.mmDirectoryApplication);
                retval = Path.Combine(retval, "BrainstormingAddIn");
                retval = Path.Combine(retval, filename);
            }

            return retval;
        }


        /// <summary>
        /// Gives the same path as MAGetAppPath for the same filename.
        /// </summary>
        public static string MAGetImagePath(string filename)
        {
            string retval = "";

            if ((mmapp is object))
            {
                retval = mmapp.GetPath(Elnerex.MindManager.Interop.MmDirectory.mmDirectoryApplication);
                retval = Path.Combine(retval, "BrainstormingAddIn");
                retval = Path.Combine(retval, filename);
            }

            return retval;
        }

        /// <summary>
        /// Adds one more folder level, so "x.png" becomes &lt;app
        /// dir&gt;\BrainstormingAddIn\BrainstormCardImages\x.png.
        /// </summary>
        public static string MAGetCardImagePath(string filename)
        {
            string retval = "";

            if ((mmapp is object))
            {
                retval = mmapp.GetPath(Elnerex.MindManager.Interop.MmDirectory.mmDirectoryApplication);
                retval = Path.Combine(retval, "BrainstormingAddIn");
                retval = Path.Combine(retval, "BrainstormCardImages");
                retval = Path.Combine(retval, filename);
            }

            return retval;
        }


        /// <summary>
        /// Dir returns the name of a matching entry or an empty string, so this is true when Dir
        /// finds a match for the path, which may also be a wildcard pattern.
        /// </summary>
        public static bool MAFileExists(string filename)
        {
            return "" != FileSystem.Dir(filename, Microsoft.VisualBasic.FileAttribute.Normal);
        }

        /// <summary>
        /// Re-reads the host's active document into the cache and returns a copy of the wrapper.
        /// The map field is null when no document is open.
        /// </summary>
        public static MAMap MAGetCurrentMap()
        {
            currentmap.map = null;
            currentmap.map = mmapp.ActiveDocument;
            return currentmap;
        }

        /// <summary>
        /// Reads only the cached document, so it stays false until MAGetCurrentMap has found one.
        /// </summary>
        public static bool MAIsEditable()
        {
            bool retval;

            if (currentmap.map is null)
            {
                retval = false;
            }
            else
            {
                retval = currentmap.map.IsEditable;
            }

            return retval;
        }

        /// <summary>
        /// Refreshes the cached map, then caches its visible central topic. With no active
        /// document, the map is null and reading VisibleCentralTopic throws.
        /// </summary>
        public static MATopic MAGetCentralTopic()
        {
            centraltopic.topic = null;
            currentmap = new MAMap();
            currentmap = MAGetCurrentMap();
            centraltopic.topic = currentmap.map.VisibleCentralTopic;
            return centraltopic;
        }

        /// <summary>
        /// Takes the wrapper by ref so that the caller's own variable is cleared, not a copy.
        /// </summary>
        public static void MAClearTopic(ref MATopic topic)
        {
            topic.topic = null;
        }

        /// <summary>
        /// True only for a non-null topic that reports at least one of the five kinds. The
        /// non-short-circuit | reads all five properties every time.
        /// </summary>
        public static bool MAIsTopic(MATopic topic)
        {
            bool retval;

            if (topic.topic is object)
            {
                if (topic.topic.IsCentralTopic | topic.topic.IsMainTopic | topic.topic.IsSubTopic | topic.topic.IsFloatingTopic | topic.topic.IsCalloutTopic)
                {
                    retval = true;
                }
                else
                {
                    retval = false;
                }
            }
            else
            {
                retval = false;
            }

            return retval;
        }

        /// <summary>
        /// Runs a depth-first search for exact text from starttopic, or from the cached central
        /// topic when starttopic is not a valid topic. The fallback needs MAGetCentralTopic to have
        /// run earlier. With no match, the returned wrapper holds null.
        /// </summary>
        public static MATopic MAFindTopic(MATopic starttopic, string searchtext)
        {
            MATopic retval;

            retval.topic = null;
            if (MAIsTopic(starttopic))
            {
                // findtopic's bool result is ignored because the match is read from foundtopic
                // afterwards.
                findtopic(starttopic.topic, searchtext);
            }
            else
            {
                findtopic(centraltopic.topic, searchtext);
            }

            retval.topic = foundtopic;
            return retval;
        }

        /// <summary>
        /// Appends a child topic. The note is written and committed only when it is non-empty. An
        /// invalid parent yields an empty wrapper and adds nothing.
        /// </summary>
        public static MATopic MAAddSubTopic(MATopic addtotopic, string text, string note = "")
        {
            MATopic retval;

            if (MAIsTopic(addtotopic))
            {
                MATopic newtopic;
                newtopic.topic = addtotopic.topic.AddSubTopic(text);
                if ("" != note)
                {
                    newtopic.topic.Notes.Text = note;
                    newtopic.topic.Notes.Commit();
                }

                retval = newtopic;
            }
            else
            {
                retval = new MATopic();
            }

            return retval;
        }

        /// <summary>
        /// Writes the bitmap to tmpimage.bmp in the local data folder, then builds an image topic
        /// from that file. Each call overwrites the same file, and the file is written even when
        /// the parent turns out to be invalid.
        /// </summary>
        public static MATopic MAAddBitmapTopic(MATopic addtotopic, Bitmap bitmap)
        {
            MATopic retval, newtopic;

            string my_tmpfilepath = MAGetLocalDataPath("tmpimage.bmp");
            bitmap.Save(my_tmpfilepath);
            if (MAIsTopic(addtotopic))
            {
                newtopic.topic = addtotopic.topic.AddSubTopic("");
                newtopic.topic.CreateImage(my_tmpfilepath);
                retval = newtopic;
            }
            else
            {
                retval = new MATopic();
            }

            return retval;
        }

        /// <summary>
        /// Searches the whole subtree under addtotopic, so a match on a deeper descendant also
        /// counts as present. The method returns that match or the newly added child.
        /// </summary>
        public static MATopic MAAddUniqueTopic(MATopic addtotopic, string topictext, string topicnote = "")
        {
            MATopic retval = MAFindTopic(addtotopic, topictext);

            if (!MAIsTopic(retval))
            {
                retval = MAAddSubTopic(addtotopic, topictext, topicnote);
            }

            return retval;
        }

        /// <summary>
        /// Pairs strarr[i] with notearr[i], so notearr must be at least as long as strarr. Repeated
        /// strings produce one topic: for ["A","A"], the second search finds the first "A" and adds
        /// nothing.
        /// </summary>
        public static void MAAddSubTopics(MATopic topic, string[] strarr, string[] notearr)
        {
            int i = 0;

            foreach (string s in strarr)
            {
                _ = MAAddUniqueTopic(topic, s, notearr[i]);
                i = i + 1;
            }
        }

        /// <summary>
        /// Refreshes the cached map first. With no active document, no transaction is opened.
        /// </summary>
        public static void MAStartUndo(string undotext)
        {
            MAGetCurrentMap();
            if (currentmap.map is object)
            {
                undotransaction = currentmap.map.NewTransaction(undotext);
                undotransaction.Start();
            }
        }

        /// <summary>
        /// Checks the cached map, not the transaction, so it relies on MAStartUndo having opened a
        /// transaction for that same map.
        /// </summary>
        public static void MAEndUndo()
        {
            if (currentmap.map is object)
            {
                undotransaction.Commit();
            }
        }

        /// <summary>
        /// Finds the icon marker group named by connectName, creating a non-exclusive one if
        /// needed, then ensures the question mark, lightbulb and exclamation mark markers in that
        /// order. The nesting stops at the first failure, so the result is true only when all three
        /// succeed.
        /// </summary>
        private static bool f_AssertMarkerGroup(Elnerex.MindManager.Interop.Document m_Doc)
        {
            var retval = default(bool);

            string s_BSGroupName = My.Resources.MmBrainstormAddIn.connectName;

            // find or create a marker group
            var o_BSGroup = default(Elnerex.MindManager.Interop.MapMarkerGroup);

            retval = false;

            foreach (Elnerex.MindManager.Interop.MapMarkerGroup o_MapMarkerGroup in m_Doc.MapMarkerGroups)
            {
                var withBlock = o_MapMarkerGroup;
                // CompareString with textCompare false is a binary, case-sensitive comparison.
                if (withBlock.Type == Elnerex.MindManager.Interop.MmMapMarkerGroupType.mmMapMarkerGroupTypeIcon
                    && 0 == Operators.CompareString(withBlock.Name, s_BSGroupName, false))
                {
                    o_BSGroup = o_MapMarkerGroup;
                    break;
                }
            }

            // A failed creation leaves the group null, which makes the method return false.
            if (o_BSGroup is null)
            {
                try
                {
                    o_BSGroup = m_Doc.MapMarkerGroups.AddIconMarkerGroup(s_BSGroupName);
                    // Non-exclusive, so one topic can carry several of these icons at once.
                    o_BSGroup.MutuallyExclusive = false;
                }
                catch (Exception ex)
                {
                    o_BSGroup = null;
                }
            }

            if (o_BSGroup is object)
            {
                if
                   (f_AssertStockIcon(m_Doc, o_BSGroup, Elnerex.MindManager.Interop.MmStockIcon.mmStockIconQuestionMark, My.Resources.MmBrainstormAddIn.frmChallengesTitle))
                {
                    if
                       (f_AssertStockIcon(m_Doc, o_BSGroup, Elnerex.MindManager.Interop.MmStockIcon.mmStockIconLightbulb, My.Resources.MmBrainstormAddIn.frmEnterIdeasTitle))
                    {
                        if (f_AssertStockIcon(m_Doc, o_BSGroup, Elnerex.MindManager.Interop.MmStockIcon.mmStockIconExclamationMark, My.Resources.MmBrainstormAddIn.btnFocusOnSelectedChallenge))
                        {
                            retval = true;
                        }
                    }
                }
            }
            o_BSGroup = null;
            return retval;
        }

        /// <summary>
        /// Scans icon and single-icon groups for a stock marker showing e_StockIcon. A match in a
        /// multi-icon group is accepted as it stands. A match in a single-icon group is deleted and
        /// re-created in m_BSGroup with s_Label. With no match, the marker is added to m_BSGroup.
        /// Any exception gives false.
        /// </summary>
        private static bool f_AssertStockIcon(Elnerex.MindManager.Interop.Document m_Doc, Elnerex.MindManager.Interop.MapMarkerGroup m_BSGroup,
                                            Elnerex.MindManager.Interop.MmStockIcon e_StockIcon,
                                            string s_Label)
        {
            var retval = default(bool);

            var o_MapMarkerGroupStock = default(Elnerex.MindManager.Interop.MapMarker);

            try
            {
                foreach (Elnerex.MindManager.Interop.MapMarkerGroup o_MapMarkerGroup in m_Doc.MapMarkerGroups)
                {
                    var groupType = o_MapMarkerGroup.Type;
                    if (groupType == Elnerex.MindManager.Interop.MmMapMarkerGroupType.mmMapMarkerGroupTypeIcon
                        || groupType == Elnerex.MindManager.Interop.MmMapMarkerGroupType.mmMapMarkerGroupTypeSingleIcon)
                    {
                        // Stops at the first matching marker in this group.
                        foreach (Elnerex.MindManager.Interop.MapMarker o_MapMarker in o_MapMarkerGroup)
                        {
                            var markerType = o_MapMarker.Type;
                            if ((markerType == Elnerex.MindManager.Interop.MmMapMarkerGroupType.mmMapMarkerGroupTypeIcon
                                 || markerType == Elnerex.MindManager.Interop.MmMapMarkerGroupType.mmMapMarkerGroupTypeSingleIcon)
                                && o_MapMarker.Icon.Type == Elnerex.MindManager.Interop.MmIconType.mmIconTypeStock
                                && o_MapMarker.Icon.StockIcon == e_StockIcon)
                            {
                                o_MapMarkerGroupStock = o_MapMarker;
                                break;
                            }
                        }

                        // Only the first group that holds a match is considered, because of the
                        // break below.
                        if (o_MapMarkerGroupStock is object)
                        {
                            if (o_MapMarkerGroup.Type == Elnerex.MindManager.Interop.MmMapMarkerGroupType.mmMapMarkerGroupTypeSingleIcon)
                            {
                                // Clearing the reference makes the check after the loop add the
                                // marker to the add-in's own group.
                                o_MapMarkerGroupStock.Delete();
                                o_MapMarkerGroupStock = null;
                            }
                            else
                            {
                                retval = true;
                            }

                            break;
                        }
                    }
                }

                if (o_MapMarkerGroupStock is null)
                {
                    o_MapMarkerGroupStock = m_BSGroup.AddStockIconMarker(s_Label, e_StockIcon);
                    retval = true;
                }

            }
            catch (Exception ex)
            {
                retval = false;
            }
            o_MapMarkerGroupStock = null;
            return retval;
        }


        /// <summary>
        /// Dispatches on the exact, case-sensitive attribute name. An unknown name changes nothing,
        /// and the result is true in every case that returns.
        /// </summary>
        public static bool MASetAttr(MATopic topic, string attr, string value1, string value2 = "")
        {
            byte ucolor = new byte(), ugcolor = new byte(), ubcolor = new byte();
            byte uscolor = new byte(), usgcolor = new byte(), usbcolor = new byte();

            if (Operators.CompareString(attr, "Text", false) == 0)
            {
                topic.topic.Text = value1;
            }
            else if (Operators.CompareString(attr, "Notes", false) == 0)
            {
                topic.topic.Notes.Text = value1;
                topic.topic.Notes.Commit();
            }
            else if (Operators.CompareString(attr, "Priority", false) == 0)
            {
                // Val reads the leading number, and Math.Round rounds halves to even: "2.6" gives
                // 3, "2.5" gives 2. Any value other than 1 to 3 clears the priority, and the
                // checked cast throws for numbers outside the int range.
                int pri = checked((int)Math.Round(Conversion.Val(value1)));

                if (pri == 0)
                    topic.topic.Task.Priority = Elnerex.MindManager.Interop.MmTaskPriority.mmTaskPriorityNone;
                else if (pri == 1)
                    topic.topic.Task.Priority = Elnerex.MindManager.Interop.MmTaskPriority.mmTaskPriority1;
                else if (pri == 2)
                    topic.topic.Task.Priority = Elnerex.MindManager.Interop.MmTaskPriority.mmTaskPriority2;
                else if (pri == 3)
                    topic.topic.Task.Priority = Elnerex.MindManager.Interop.MmTaskPriority.mmTaskPriority3;
                else
                    topic.topic.Task.Priority = Elnerex.MindManager.Interop.MmTaskPriority.mmTaskPriorityNone;
            }
            else if (Operators.CompareString(attr, "TextColor", false) == 0)
            {
                // Expects exactly 11 characters as three 3-digit fields at 1-based positions 1, 5
                // and 9. For example, "255 128 000" gives 255, 128, 0. With a wrong length, a
                // message box appears and the colour is still set with the bytes left at 0. ToByte
                // throws for values above 255 or non-numeric text.
                if (Strings.Len(value1) != 11)
                {
                    Interaction.MsgBox("Error:MaSetAttr:Invalid Color Size");
                }
                else
                {
                    ucolor = Conversions.ToByte(Strings.Mid(value1, 1, 3));
                    ugcolor = Conversions.ToByte(Strings.Mid(value1, 5, 3));
                    ubcolor = Conversions.ToByte(Strings.Mid(value1, 9, 3));
                }

                topic.topic.TextColor.SetARGB(255, ucolor, ugcolor, ubcolor);
            }
            else if (Operators.CompareString(attr, "ShapeColor", false) == 0)
            {
                if (Strings.Len(value1) != 11)
                {
                    Interaction.MsgBox("Error:MaSetAttr:Invalid Color Size");
                }
                else
                {
                    uscolor = Conversions.ToByte(Strings.Mid(value1, 1, 3));
                    usgcolor = Conversions.ToByte(Strings.Mid(value1, 5, 3));
                    usbcolor = Conversions.ToByte(Strings.Mid(value1, 9, 3));
                }

                topic.topic.FillColor.SetARGB(255, uscolor, usgcolor, usbcolor);
            }
            else if (Operators.CompareString(attr, "Custom", false) == 0)
            {
                // Stores value2 under the name value1 in the fixed attribute namespace, which
                // MAGetAttr's "Custom" case reads back.
                topic.topic.get_Attributes("http://schemas.realize.se/therealizer/therealizeraddin/1.0")
                    .SetAttributeValue(value1, value2);
            }
            else if (Operators.CompareString(attr, "Icon", false) == 0 && Operators.CompareString(value1, "PreDefined", false) == 0)
            {
                Elnerex.MindManager.Interop.MmStockIcon e_SelectedSelectedStockIcon = Elnerex.MindManager.Interop.MmStockIcon.mmStockIconUnknown;

                string switchExpr1 = value2;
                switch (switchExpr1)
                {
                    case "Bulb":
                        {
                            e_SelectedSelectedStockIcon = Elnerex.MindManager.Interop.MmStockIcon.mmStockIconLightbulb;
                            break;
                        }

                    case "Question":
                        {
                            e_SelectedSelectedStockIcon = Elnerex.MindManager.Interop.MmStockIcon.mmStockIconQuestionMark;
                            break;
                        }
                }

                if (e_SelectedSelectedStockIcon != Elnerex.MindManager.Interop.MmStockIcon.mmStockIconUnknown)
                {
                    try
                    {
                        // The icon is added only after its marker group is ensured. Failures are
                        // written to the trace with the exception message as the category instead
                        // of being thrown.
                        if (f_AssertMarkerGroup(topic.topic.Document))
                        {
                            topic.topic.AllIcons.AddStockIcon(e_SelectedSelectedStockIcon, true);
                        }

                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine("Error creating or applying map marker", ex.Message);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Mirrors MASetAttr for reading. There is no "Icon" case, and unknown names return the
        /// MAError resource string.
        /// </summary>
        public static string MAGetAttr(MATopic topic, string attr, string value = "")
        {
            byte ucolor = new byte(), ugcolor = new byte(), ubcolor = new byte(), uatcolor = new byte();

            string retval;

            if (Operators.CompareString(attr, "Text", false) == 0)
            {
                retval = topic.topic.Text;
            }
            else if (Operators.CompareString(attr, "Notes", false) == 0)
            {
                retval = topic.topic.Notes.Text;
            }
            else if (Operators.CompareString(attr, "Priority", false) == 0)
            {
                // The priority is boxed and compared with Equals, mapping levels 1 to 3 to "1" to
                // "3" and anything else to "0".
                object switchValue = topic.topic.Task.Priority;

                if (switchValue.Equals(Elnerex.MindManager.Interop.MmTaskPriority.mmTaskPriority1))
                    retval = "1";
                else if (switchValue.Equals(Elnerex.MindManager.Interop.MmTaskPriority.mmTaskPriority2))
                    retval = "2";
                else if (switchValue.Equals(Elnerex.MindManager.Interop.MmTaskPriority.mmTaskPriority3))
                    retval = "3";
                else if (switchValue.Equals(Elnerex.MindManager.Interop.MmTaskPriority.mmTaskPriorityNone))
                    retval = "0";
                else
                    retval = "0";
            }
            else if (Operators.CompareString(attr, "TextColor", false) == 0)
            {
                // Alpha is discarded. Components are printed without zero padding, e.g. "255 128
                // 0".
                topic.topic.TextColor.GetARGB(out uatcolor, out ucolor, out ugcolor, out ubcolor);
                retval = Conversions.ToString(ucolor) + " " + Conversions.ToString(ugcolor) + " " + Conversions.ToString(ubcolor);
            }
            else if (Operators.CompareString(attr, "ShapeColor", false) == 0)
            {
                topic.topic.FillColor.GetARGB(out uatcolor, out ucolor, out ugcolor, out ubcolor);
                retval = Conversions.ToString(ucolor) + " " + Conversions.ToString(ugcolor) + " " + Conversions.ToString(ubcolor);
            }
            else if (Operators.CompareString(attr, "Custom", false) == 0)
            {
                retval = topic.topic.get_Attributes("http://schemas.realize.se/therealizer/therealizeraddin/1.0")
                    .GetAttributeValue(value);
            }
            else
            {
                retval = My.Resources.MmBrainstormAddIn.MAError;
            }

            return retval;
        }

        /// <summary>
        /// Ensures the add-in marker group exists before the exclamation mark is added to the
        /// topic's user icons; if the group cannot be ensured, nothing is added.
        /// </summary>
        public static void MAMarkTopic(MATopic topic)
        {
            if (f_AssertMarkerGroup(topic.topic.Document))
            {
                topic.topic.UserIcons.AddStockIcon(Elnerex.MindManager.Interop.MmStockIcon.mmStockIconExclamationMark, true);
            }
        }

        /// <summary>
        /// Reads topic2's text before overwriting it, so the two texts are swapped.
        /// </summary>
        public static void MASwitchTopicText(MATopic topic1, MATopic topic2)
        {
            string t2;

            t2 = MAGetAttr(topic2, "Text");
            MASetAttr(topic2, "Text", MAGetAttr(topic1, "Text"));
            MASetAttr(topic1, "Text", t2);
        }

        /// <summary>
        /// This and the following selection helpers use the cached map, so MAGetCurrentMap must
        /// have found a document first.
        /// </summary>
        public static bool MAHasSelection()
        {
            return !currentmap.map.Selection.IsEmpty;
        }

        public static void MASelectionClear()
        {
            currentmap.map.Selection.RemoveAll();
        }

        public static void MASelectionAdd(MATopic topic)
        {
            currentmap.map.Selection.Add(topic.topic);
        }

        public static MATopic MAGetSelectedTopic()
        {
            MATopic retval;

            retval.topic = currentmap.map.Selection.PrimaryTopic;
            return retval;
        }

        /// <summary>
        /// CopyArray resizes to the selection count while keeping existing entries, like ReDim
        /// Preserve, and the loop then overwrites from index 0. sz - 1 + 1 is just sz. An empty
        /// selection gives a zero-length array.
        /// </summary>
        public static bool MAGetSelectedTopics(ref MATopic[] topicarr)
        {
            int i;

            int sz = MAGetSelectionSize();

            topicarr = (MATopic[])Utils.CopyArray(topicarr, new MATopic[sz - 1 + 1]);
            i = 0;
            foreach (Elnerex.MindManager.Interop.Topic topic in currentmap.map.Selection)
            {
                topicarr[i].topic = topic;
                i = i + 1;
            }

            return true;
        }

        public static int MAGetSelectionSize()
        {
            return currentmap.map.Selection.Count;
        }

        /// <summary>
        /// Pre-order recursive search for exact, case-sensitive text. Each call resets foundtopic
        /// on entry, but a successful call sets it and every caller returns at once, so the match
        /// survives. After a full miss it is null. Recursion depth equals the tree's depth.
        /// </summary>
        private static bool findtopic(Elnerex.MindManager.Interop.Topic topic, string strfind)
        {
            foundtopic = null;
            if (Operators.CompareString(strfind, topic.Text, false) == 0)
            {
                foundtopic = topic;
                return true;
            }
            else
            {
                foreach (Elnerex.MindManager.Interop.Topic topic1 in topic.SubTopics)
                {
                    if (findtopic(topic1, strfind))
                    {
                        return true;
                    }
                }

                return false;
            }
        }
    }

    internal static class mdlUtil
    {
        private static string addinpath = "";
        private static string datapath = "";

        /// <summary>
        /// Holds a command string between UtilSetCommand and UtilGetCommand.
        /// </summary>
        private static string mycommand = "";
        public static void UtilSetCommand(string c)
        {
            mycommand = c;
        }
        public static string UtilGetCommand()
        {
            return mycommand;
        }

        /// <summary>
        /// Clipboard.SetImage needs an STA thread.
        /// </summary>
        public static void bitmap2clipboard(Bitmap mybmp)
        {
            System.Windows.Forms.Clipboard.SetImage(mybmp);
        }


        /// <summary>
        /// Separate from mdlMapAPI's application field. It must be set before f_IsExpiredTrial or
        /// p_CentreForm runs.
        /// </summary>
        internal static Elnerex.MindManager.Interop.Application m_ApplicationObject;
        internal static System.Windows.Forms.Form m_ApplicationWindow;

        private static int c_TraceCounter = 0;

        /// <summary>
        /// Prefixes each message with connectName, the time of day to ten-thousandths of a second
        /// and a four-digit sequence number, e.g. "#0007". The checked increment throws once the
        /// counter passes int.MaxValue.
        /// </summary>
        internal static void p_Trace(string s_Message)
        {
            c_TraceCounter = checked(c_TraceCounter + 1);
            Trace.WriteLine(My.Resources.MmBrainstormAddIn.connectName + " " +
            Strings.Format(DateAndTime.Now, "HH:mm:ss.ffff") + " #" + Strings.Format(c_TraceCounter, "0000") + ": " + s_Message);
        }

        /// <summary>
        /// UseDefault means the host has not been asked yet.
        /// </summary>
        private static TriState c_TrialExpired = TriState.UseDefault;

        /// <summary>
        /// Asks the host once and answers from the cached value for the rest of the process.
        /// </summary>
        internal static bool f_IsExpiredTrial()
        {
            if
               (c_TrialExpired == TriState.UseDefault)
            {
                c_TrialExpired = TriState.False;
                if (m_ApplicationObject.GetTrialExpired())
                {
                    c_TrialExpired = TriState.True;
                }
            }
            return c_TrialExpired == TriState.True;
        }

        internal static void p_CentreForm(System.Windows.Forms.Form o_Form)
        {
            try
            {
                // Centres on the host window. Left 100, width 1000 and form width 400 give 100 +
                // 300 = 400. Any exception is swallowed, which leaves the form where it was.
                o_Form.Left = checked(m_ApplicationObject.Left + (int)Math.Round((m_ApplicationObject.Width - o_Form.Width) / (double)2));
                o_Form.Top = checked(m_ApplicationObject.Top + (int)Math.Round((m_ApplicationObject.Height - o_Form.Height) / (double)2));
            }
            catch (Exception ex)
            {
            }
        }
    }
}
