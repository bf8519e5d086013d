/*
 * Keeps the analytics views for the current map and moves them between three stores: numbered
 * attribute namespaces on the map's central topic, an XML file, and an in-memory list. Map slots
 * are numbered from 0. Loading walks the slots until one reads "@@notfound@@" and skips those
 * marked "@@notused@@". Saving writes the list back in order and then puts a "@@notfound@@"
 * terminator one slot past the end. A shared current index picks the view that every Topic*
 * wrapper forwards to; ViewRead, ViewUpdate, ViewDelete and the map-based ViewsLoad move it, so
 * the order of calls decides which view those wrappers act on.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;
using System.Xml;
using Elnerex.MindManager.Interop;

namespace Elnerex.MmAnalyticViewsAddIn
{
    internal class mdlViewData
    {
        /// <summary>
        /// Views in index order. A view's list position is also its slot number when saved to the
        /// map, so removing one renumbers every later view on the next save.
        /// </summary>
        private List<mdlUtil.AView> allviews;
        /// <summary>
        /// Index of the view that the Topic* wrappers act on. Only the two count methods check it
        /// against the list, so it must already be valid before any other wrapper is called.
        /// </summary>
        private int currentindex;

        public mdlViewData()
        {
            allviews = new List<mdlUtil.AView>();
            currentindex = 0;
        }

        /// <summary>
        /// Appends the view and returns its index. IndexOf returns the first equal entry, so if an
        /// equal view is already in the list, the earlier index comes back instead of Count-1.
        /// </summary>
        public int ViewCreate(mdlUtil.AView v)
        {
            allviews.Add(v);
            return allviews.IndexOf(v);
        }

        /// <summary>
        /// Makes the index current before reading it, so an out-of-range index throws from the list
        /// indexer after currentindex has already changed.
        /// </summary>
        public mdlUtil.AView ViewRead(int viewindex)
        {
            currentindex = viewindex;
            return allviews[viewindex];
        }

        /// <summary>
        /// Replaces an existing entry and makes it current; it cannot append, because the list
        /// indexer only accepts indices below Count.
        /// </summary>
        public void ViewUpdate(int viewindex, mdlUtil.AView v)
        {
            currentindex = viewindex;
            allviews[viewindex] = v;
        }

        public void ViewDelete(int viewindex)
        {
            // An index greater than Count is reported with a message, and both the map and the
            // list are left unchanged.
            if (viewindex > allviews.Count)
            {
                Interaction.MsgBox("Analytics:saveindex out of range", MsgBoxStyle.Exclamation);
                return;
            }

            // The map slot is emptied and marked "@@notused@@" before the list entry goes, so
            // map-based loading skips this index instead of stopping at it; later slots keep their
            // numbers until the next full save.
            var t = new mdlMapAPI.MATopic();
            t.Topic = mdlMapAPI.MAGetCurrentMap().Map.CentralTopic;
            var tax = t.Topic["http://www.realize.se/schemas/viewdata/" + viewindex.ToString()];
            tax.DeleteAll();
            tax.SetAttributeValue("analyticsname", "@@notused@@");
            try
            {
                // The view's topics are removed from the map under the view's own index first;
                // then the entry leaves the list, and every later view shifts down by one.
                allviews[viewindex].topiclist.TopicDeleteAllWithCoords(mdlMapAPI.MAGetCurrentMap(), viewindex);
                allviews.RemoveAt(viewindex);
                // Current moves to the previous view. Deleting index 0 leaves currentindex
                // unchanged, so it then names the view that followed in the shifted list.
                if (viewindex > 0)
                {
                    currentindex = viewindex - 1;
                }
            }
            catch (Exception ex)
            {
                // Any failure in topic or list removal is only reported with the index; by this
                // point the map slot is already marked unused.
                Interaction.MsgBox(My.Resources.MmAnalyticViewsAddIn.errIndex + " " + viewindex.ToString(), MsgBoxStyle.OkOnly);
            }
            t.Topic = null;
        }

        /// <summary>
        /// Rebuilds the list from the map's slots, starting at 0. Each slot that is neither unused
        /// nor the terminator is appended and made current, so the last view loaded ends up as
        /// current. The return value counts the slots walked, unused ones included: slots 0 used, 1
        /// unused, 2 used and 3 notfound return 3 and keep two views.
        /// </summary>
        public int ViewsLoad(mdlMapAPI.MAMap v_Map)
        {
            int i = 0;
            string s = "";

            // The list is cleared even when the map is null or invalid; the result is then an
            // empty list and a return of 0, with currentindex left as it was.
            allviews.Clear();
            if ((v_Map.Map != null) && v_Map.Map.IsValid)
            {
                var v = ViewLoad(v_Map, i);
                s = v.analyticsview;
                while (Operators.CompareString(s, "@@notfound@@", false) != 0)
                {
                    if (Operators.CompareString(s, "@@notused@@", false) != 0)
                    {
                        currentindex = ViewCreate(v);
                    }
                    i = i + 1;
                    // After slot 0, slots are read from MAGetCurrentMap() and not from v_Map, so
                    // both are expected to be the same map.
                    v = ViewLoad(mdlMapAPI.MAGetCurrentMap(), i);
                    s = v.analyticsview;
                }
            }
            return i;
        }

        /// <summary>
        /// Answers whether the map holds at least one slot that is neither unused nor the
        /// terminator, without touching the list. Leading unused slots are skipped: slot 0 unused
        /// and slot 1 used returns true; slot 0 unused and slot 1 notfound returns false; a null or
        /// invalid map returns false.
        /// </summary>
        public bool HasViews(mdlMapAPI.MAMap v_Map)
        {
            bool hasviews = false;
            int i = 0;

            if ((v_Map.Map != null) && v_Map.Map.IsValid)
            {
                var v = ViewLoad(v_Map, i);
                while (Operators.CompareString(v.analyticsview, "@@notused@@", false) == 0)
                {
                    i = i + 1;
                    v = ViewLoad(mdlMapAPI.MAGetCurrentMap(), i);
                    if (Operators.CompareString(v.analyticsview, "@@notfound@@", false) == 0)
                    {
                        return false;
                    }
                    if (Operators.CompareString(v.analyticsview, "@@notused@@", false) != 0)
                    {
                        return true;
                    }
                };

                // Reached when slot 0 was not unused: the result is true unless slot 0 is the
                // terminator.
                if (Operators.CompareString(v.analyticsview, "@@notfound@@", false) != 0)
                {
                    hasviews = true;
                }
            }

            return hasviews;
        }

        /// <summary>
        /// For every view in order, creates a topic list if there is none and fills it from the
        /// current map under the view's index. Because it goes through ViewRead and ViewUpdate,
        /// currentindex ends on the last view, and stays unchanged when there are none.
        /// </summary>
        public void ViewsLoadTopics(mdlMapAPI.MAMap v_Map)
        {
            mdlUtil.AView v;
            int i = 0;
            int stop = allviews.Count - 1;
            for (i = 0; i <= stop; i++)
            {
                v = ViewRead(i);
                if (Information.IsNothing(v.topiclist))
                {
                    v.topiclist = new mdlTopic();
                }
                v.topiclist.TopicsLoadFromMap(mdlMapAPI.MAGetCurrentMap(), v, i);
                // Writing the view back keeps the new topiclist in the stored entry whether AView
                // is a value type or a reference type.
                ViewUpdate(i, v);
            }
        }

        /// <summary>
        /// Does one pass of ViewsLoadTopics, for the current view only, and leaves currentindex
        /// where it is.
        /// </summary>
        public void ViewLoadTopics(mdlMapAPI.MAMap v_Map)
        {
            mdlUtil.AView v = new mdlUtil.AView();
            v = allviews[currentindex];
            if (Information.IsNothing(v.topiclist))
            {
                v.topiclist = new mdlTopic();
            }
            // The view is stored before the load, so the call below reads back the topic list that
            // was just created.
            allviews[currentindex] = v;
            allviews[currentindex].topiclist.TopicsLoadFromMap(mdlMapAPI.MAGetCurrentMap(), allviews[currentindex], currentindex);
        }

        private mdlUtil.AView ViewLoad(mdlMapAPI.MAMap v_Map, int saveindex)
        {
            mdlUtil.AView v = new mdlUtil.AView();
            string[] s = new string[6];
            CustomAttributes tax;
            var t = new mdlMapAPI.MATopic();
            t.Topic = v_Map.Map.CentralTopic;
            mdlUtil.ViewInit(ref v);
            if (!t.Topic.get_HasAttributesNamespace("http://www.realize.se/schemas/viewdata/" + saveindex.ToString()))
            {
                v.analyticsview = "@@notfound@@";
                return v;
            }
            else
            {
                tax = t.Topic["http://www.realize.se/schemas/viewdata/" + saveindex.ToString()];
                v.analyticsview = mdlUtil.underline2space(tax.GetAttributeValue("analyticsname"));
                if (Operators.CompareString(v.analyticsview, "@@notfound@@", false) == 0)
                {
                    tax = null;
                    t.Topic = null;
                    return v;
                }
                else
                {
                    v.analyticstype = mdlUtil.underline2space(tax.GetAttributeValue("analyticstype"));
                    v.analyticssettings = mdlUtil.underline2space(tax.GetAttributeValue("analyticssettings"));
                    // analyticsx holds four comma-separated parts in the order ViewSave joins
                    // them: name, high, low and high-is-good. For example, "Cost,100,0,False"
                    // gives name Cost, high 100, low 0 and false. Fewer than four parts, or a
                    // missing attribute, makes the indexing throw. A comma inside a name shifts
                    // the parts, because nothing is escaped.
                    s = Strings.Split(mdlUtil.underline2space(tax.GetAttributeValue("analyticsx")), ",");
                    v.analyticsxname = s[0];
                    v.analyticsxhigh = s[1];
                    v.analyticsxlow = s[2];
                    // ToBoolean reads the "True" or "False" that ViewSave writes; any other
                    // non-numeric text throws.
                    v.analyticsxhighisgood = Conversions.ToBoolean(s[3]);
                    s = Strings.Split(mdlUtil.underline2space(tax.GetAttributeValue("analyticsy")), ",");
                    v.analyticsyname = s[0];
                    v.analyticsyhigh = s[1];
                    v.analyticsylow = s[2];
                    v.analyticsyhighisgood = Conversions.ToBoolean(s[3]);
                    v.analyticsarea = mdlUtil.underline2space(tax.GetAttributeValue("analyticsarea"));
                    v.analyticscustom = mdlUtil.underline2space(tax.GetAttributeValue("analyticscustom"));
                    v.analyticsglg = tax.GetAttributeValue("analyticsglg");
                    v.analyticsicon = tax.GetAttributeValue("analyticsicon");
                    v.analyticsfocus = tax.GetAttributeValue("analyticsfocus");
                    v.analyticslevel = tax.GetAttributeValue("analyticslevel");

                    tax = null;
                    t = new mdlMapAPI.MATopic();
                    return v;
                }
            }
        }

        public void ViewsSave(mdlMapAPI.MAMap v_Map)
        {
            int stop = allviews.Count - 1;
            for (int i = 0; i <= stop; i++)
            {
                ViewSave(v_Map, i);
            }
            ViewSave(v_Map, allviews.Count);
        }

        /// <summary>
        /// Saves the coordinates of every topic in the current view; a view with no topic list is
        /// skipped.
        /// </summary>
        public void ViewSaveTopics(mdlMapAPI.MAMap v_Map)
        {
            if (!Information.IsNothing(allviews[currentindex].topiclist))
            {
                int stop = TopicCountAll() - 1;
                for (int i = 0; i <= stop; i++)
                {
                    TopicSaveCoord(v_Map, i);
                }
            }
        }

        private void ViewSave(mdlMapAPI.MAMap v_Map, int saveindex)
        {
            // Slot Count is allowed, because it takes the terminator; anything above it is
            // reported and not written.
            if (saveindex > allviews.Count)
            {
                Interaction.MsgBox("Analytics:saveindex out of range", MsgBoxStyle.Exclamation);
                return;
            }
            var t = new mdlMapAPI.MATopic();
            t.Topic = v_Map.Map.CentralTopic;
            var tax = t.Topic["http://www.realize.se/schemas/viewdata/" + saveindex.ToString()];
            // The terminator slot is not cleared: older attributes in it remain, but ViewLoad
            // stops as soon as it reads analyticsname.
            if (saveindex == allviews.Count)
            {
                tax.SetAttributeValue("analyticsname", "@@notfound@@");
                tax = null;
                t.Topic = null;
                return;
            }
            tax.DeleteAll();
            tax.SetAttributeValue("analyticsname", allviews[saveindex].analyticsview);
            tax.SetAttributeValue("analyticsid", saveindex.ToString());
            tax.SetAttributeValue("analyticstype", mdlUtil.space2underline(allviews[saveindex].analyticstype));
            // Empty optional fields are not written; the slot was cleared above, so no earlier
            // value under that name stays on the topic.
            if (Operators.CompareString(mdlUtil.space2underline(allviews[saveindex].analyticssettings), "", false) != 0)
            {
                tax.SetAttributeValue("analyticssettings", mdlUtil.space2underline(allviews[saveindex].analyticssettings));
            }
            // Axis parts are joined in the order ViewLoad splits them. The boolean goes through
            // ToString, so it is stored as "True" or "False".
            tax.SetAttributeValue("analyticsx", mdlUtil.space2underline(allviews[saveindex].analyticsxname) + "," + mdlUtil.space2underline(allviews[saveindex].analyticsxhigh) + "," + mdlUtil.space2underline(allviews[saveindex].analyticsxlow) + "," + mdlUtil.space2underline(allviews[saveindex].analyticsxhighisgood.ToString()));
            tax.SetAttributeValue("analyticsy", mdlUtil.space2underline(allviews[saveindex].analyticsyname) + "," + mdlUtil.space2underline(allviews[saveindex].analyticsyhigh) + "," + mdlUtil.space2underline(allviews[saveindex].analyticsylow) + "," + mdlUtil.space2underline(allviews[saveindex].analyticsyhighisgood.ToString()));
            if (Operators.CompareString(mdlUtil.space2underline(allviews[saveindex].analyticsarea), "", false) != 0)
            {
                tax.SetAttributeValue("analyticsarea", mdlUtil.space2underline(allviews[saveindex].analyticsarea));
            }
            if (Operators.CompareString(mdlUtil.space2underline(allviews[saveindex].analyticscustom), "", false) != 0)
            {
                tax.SetAttributeValue("analyticscustom", mdlUtil.space2underline(allviews[saveindex].analyticscustom));
            }
            if (Operators.CompareString(mdlUtil.space2underline(allviews[saveindex].analyticsglg), "", false) != 0)
            {
                tax.SetAttributeValue("analyticsglg", mdlUtil.space2underline(allviews[saveindex].analyticsglg));
            }
            if (Operators.CompareString(mdlUtil.space2underline(allviews[saveindex].analyticsicon), "", false) != 0)
            {
                tax.SetAttributeValue("analyticsicon", mdlUtil.space2underline(allviews[saveindex].analyticsicon));
            }
            if (Operators.CompareString(mdlUtil.space2underline(allviews[saveindex].analyticsfocus), "", false) != 0)
            {
                tax.SetAttributeValue("analyticsfocus", mdlUtil.space2underline(allviews[saveindex].analyticsfocus));
            }
            if (Operators.CompareString(mdlUtil.space2underline(allviews[saveindex].analyticslevel), "", false) != 0)
            {
                tax.SetAttributeValue("analyticslevel", mdlUtil.space2underline(allviews[saveindex].analyticslevel));
            }
            tax = null;
            t.Topic = null;
        }

        public int Count()
        {
            return allviews.Count;
        }

        public bool IsEmpty()
        {
            return allviews.Count == 0;
        }

        /// <summary>
        /// Returns the first view whose name matches exactly, or -1. The comparison is binary
        /// because the text-compare flag is false, so case must match; currentindex is not changed.
        /// </summary>
        public int ViewFind(string viewname)
        {
            int i = 0;

            for (i = 0; i <= (allviews.Count - 1); i++)
            {
                if (Operators.CompareString(allviews[i].analyticsview, viewname, false) == 0)
                {
                    return i;
                }
            }
            return -1;
        }

        // topiclist wrapper functions

        public int TopicCreate(mdlUtil.TopicInfo t)
        {
            // Like the other Topic* wrappers, this forwards to the current view's topic list. Only
            // TopicCountAll and TopicCountInUse guard against an out-of-range currentindex.
            int topicindex;

            topicindex = allviews[currentindex].topiclist.TopicCreate(t);
            return topicindex;
        }

        public mdlUtil.TopicInfo TopicRead(int tindex)
        {
            mdlUtil.TopicInfo t;

            t = allviews[currentindex].topiclist.TopicRead(tindex);
            return t;
        }

        public void TopicUpdate(int tindex, mdlUtil.TopicInfo t)
        {
            allviews[currentindex].topiclist.TopicUpdate(tindex, t);
        }

        public void TopicDelete(int tindex)
        {
            allviews[currentindex].topiclist.TopicDelete(tindex);
        }

        /// <summary>
        /// Writes the new view name into every topic of the current view and saves each topic's
        /// coordinates right away. The view's own analyticsview field is not changed here.
        /// </summary>
        public void TopicsUpdateViewName(mdlMapAPI.MAMap v_Map, string newname)
        {
            if (TopicCountAll() > 0)
            {
                int stop = TopicCountAll() - 1;

                for (int i = 0; i <= stop; i++)
                {
                    mdlUtil.TopicInfo t = TopicRead(i);
                    t.view = newname;
                    TopicUpdate(i, t);
                    TopicSaveCoord(v_Map, t);
                }
            }
        }

        /// <summary>
        /// Looks the topic up by its position in the current view's list; the overload below takes
        /// the TopicInfo itself. Both pass currentindex as the view index.
        /// </summary>
        public void TopicSaveCoord(mdlMapAPI.MAMap v_Map, int tindex)
        {
            allviews[currentindex].topiclist.TopicSaveCoord(v_Map, currentindex, tindex);
        }

        public void TopicSaveCoord(mdlMapAPI.MAMap v_Map, mdlUtil.TopicInfo t)
        {
            allviews[currentindex].topiclist.TopicSaveCoord(v_Map, currentindex, t);
        }

        public int TopicCountAll()
        {
            int count = 0;
            // Returns 0 instead of throwing when currentindex is outside the list, for example
            // when the list is empty; a current view without a topic list still fails on the call
            // below.
            if (currentindex >= 0 & currentindex < allviews.Count)
            {
                count = allviews[currentindex].topiclist.TopicCountAll();
            }
            return count;
        }

        public int TopicCountInUse()
        {
            int count = 0;
            if (currentindex >= 0 & currentindex < allviews.Count)
            {
                count = allviews[currentindex].topiclist.TopicCountInUse();
            }
            return count;
        }

        public bool TopicIsEmpty()
        {
            return allviews[currentindex].topiclist.IsEmpty();
        }

        public int TopicFind(string tname)
        {
            int tindex = allviews[currentindex].topiclist.TopicFind(tname);
            return tindex;
        }

        public void TopicsDisplay()
        {
            allviews[currentindex].topiclist.TopicsDisplay();
        }

        /// <summary>
        /// Replaces the list with the views in an XML file shaped like the one ViewsSave(ref
        /// string) writes. Text nodes are assigned by the most recent element name, so unknown
        /// elements are ignored, and an element with no text keeps its ViewInit value. Each closing
        /// view element appends the fields gathered so far and resets them; currentindex is not
        /// touched.
        /// </summary>
        public void ViewsLoad(string filename)
        {
            var reader = new XmlTextReader(filename);
            // A null XmlResolver stops the reader from resolving external DTDs or entities.
            reader.XmlResolver = null;
            reader.MoveToContent();
            mdlUtil.AView v = new mdlUtil.AView();
            string elemName = "";
            string s = "start";

            mdlUtil.ViewInit(ref v);
            allviews.Clear();
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        elemName = reader.Name;
                        // Attributes are stepped over without being read.
                        if (reader.HasAttributes)
                        {
                            while (reader.MoveToNextAttribute())
                            {
                            };
                        }

                        break;
                    case XmlNodeType.Text:
                        s = s + "::" + reader.Value;
                        switch (elemName)
                        {
                            case "analyticsview":
                                {
                                    v.analyticsview = reader.Value;
                                    break;
                                }

                            case "analyticstype":
                                {
                                    v.analyticstype = reader.Value;
                                    break;
                                }

                            case "analyticssettings":
                                {
                                    v.analyticssettings = reader.Value;
                                    break;
                                }

                            case "analyticsxname":
                                {
                                    v.analyticsxname = reader.Value;
                                    break;
                                }

                            case "analyticsxhighisgood":
                                {
                                    // ToBoolean accepts the "True" or "False" that ViewsSave
                                    // writes; other non-numeric text throws and ends the load.
                                    v.analyticsxhighisgood = Conversions.ToBoolean(reader.Value);
                                    break;
                                }

                            case "analyticsxlow":
                                {
                                    v.analyticsxlow = reader.Value;
                                    break;
                                }

                            case "analyticsxhigh":
                                {
                                    v.analyticsxhigh = reader.Value;
                                    break;
                                }

                            case "analyticsyname":
                                {
                                    v.analyticsyname = reader.Value;
                                    break;
                                }

                            case "analyticsyhighisgood":
                                {
                                    v.analyticsyhighisgood = Conversions.ToBoolean(reader.Value);
                                    break;
                                }

                            case "analyticsylow":
                                {
                                    v.analyticsylow = reader.Value;
                                    break;
                                }

                            case "analyticsyhigh":
                                {
                                    v.analyticsyhigh = reader.Value;
                                    break;
                                }
                            case "analyticsarea":
                                {
                                    v.analyticsarea = reader.Value;
                                    break;
                                }

                            case "analyticsfocus":
                                {
                                    v.analyticsfocus = reader.Value;
                                    break;
                                }

                            case "analyticslevel":
                                {
                                    v.analyticslevel = reader.Value;
                                    break;
                                }
                            case "analyticsicon":
                                {
                                    v.analyticsicon = reader.Value;
                                    break;
                                }

                            case "analyticsglg":
                                {
                                    v.analyticsglg = reader.Value;
                                    break;
                                }

                            case "analyticscustom":
                                {
                                    v.analyticscustom = reader.Value;
                                    break;
                                }
                        }
                        break;
                    case XmlNodeType.EndElement:
                        // A view is added only at its closing tag, so fields that follow the last
                        // closing view element are dropped.
                        if (Operators.CompareString(reader.Name, "view", false) == 0)
                        {
                            allviews.Add(v);
                            mdlUtil.ViewInit(ref v);
                        }
                        break;
                }
            }
            reader.Close();
        }

        /// <summary>
        /// Writes all views to the file as indented UTF-8: a comment from resources, then an
        /// analytics root with one view element per view. Each field becomes a child element in a
        /// fixed order. A null or empty field writes no text, so ViewsLoad later leaves that field
        /// at its ViewInit value.
        /// </summary>
        public void ViewsSave(ref string filename)
        {
            int counter = 0;
            var writer = new XmlTextWriter(filename, System.Text.Encoding.UTF8);
            writer.Formatting = Formatting.Indented;
            writer.WriteStartDocument();
            writer.WriteComment(My.Resources.MmAnalyticViewsAddIn.xmlcomment);
            writer.WriteStartElement("analytics");

            foreach (mdlUtil.AView v in allviews)
            {
                writer.WriteStartElement("view");
                counter += 1;
                writer.WriteStartElement("analyticsview");
                writer.WriteString(v.analyticsview);
                writer.WriteEndElement();
                writer.WriteStartElement("analyticstype");
                writer.WriteString(v.analyticstype);
                writer.WriteEndElement();
                writer.WriteStartElement("analyticssettings");
                writer.WriteString(v.analyticssettings);
                writer.WriteEndElement();
                writer.WriteStartElement("analyticsxname");
                writer.WriteString(v.analyticsxname);
                writer.WriteEndElement();
                writer.WriteStartElement("analyticsxhighisgood");
                // Conversions.ToString writes the boolean in a form that ViewsLoad reads back with
                // ToBoolean.
                writer.WriteString(Conversions.ToString(v.analyticsxhighisgood));
                writer.WriteEndElement();
                writer.WriteStartElement("analyticsxlow");
                writer.WriteString(v.analyticsxlow);
                writer.WriteEndElement();
                writer.WriteStartElement("analyticsxhigh");
                writer.WriteString(v.analyticsxhigh);
                writer.WriteEndElement();
                writer.WriteStartElement("analyticsyname");
                writer.WriteString(v.analyticsyname);
                writer.WriteEndElement();
                writer.WriteStartElement("analyticsyhighisgood");
                writer.WriteString(Conversions.ToString(v.analyticsyhighisgood));
                writer.WriteEndElement();
                writer.WriteStartElement("analyticsylow");
                writer.WriteString(v.analyticsylow);
                writer.WriteEndElement();
                writer.WriteStartElement("analyticsyhigh");
                writer.WriteString(v.analyticsyhigh);
                writer.WriteEndElement();
                writer.WriteStartElement("analyticsarea");
                writer.WriteString(v.analyticsarea);
                writer.WriteEndElement();
                writer.WriteStartElement("analyticsfocus");
                writer.WriteString(v.analyticsfocus);
                writer.WriteEndElement();
                writer.WriteStartElement("analyticslevel");
                writer.WriteString(v.analyticslevel);
                writer.WriteEndElement();
                writer.WriteStartElement("analyticsicon");
                writer.WriteString(v.analyticsicon);
                writer.WriteEndElement();
                writer.WriteStartElement("analyticsglg");
                writer.WriteString(v.analyticsglg);
                writer.WriteEndElement();
                writer.WriteStartElement("analyticscustom");
                writer.WriteString(v.analyticscustom);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.Close();
        }

        /// <summary>
        /// Loads view templates from the file under the local data path if it exists. Otherwise it
        /// tries the same file name under the fileLocal folder of the application path. If neither
        /// file exists, the current list is left as it was.
        /// </summary>
        public void TemplatesLoad()
        {
            string fpath;
            fpath = mdlMapAPI.MAGetLocalDataPath(My.Resources.MmAnalyticViewsAddIn.fileViews);
            if (mdlMapAPI.MAFileExists(fpath))
            {
                ViewsLoad(fpath);
            }
            else
            {
                fpath = System.IO.Path.Combine(My.Resources.MmAnalyticViewsAddIn.fileLocal, My.Resources.MmAnalyticViewsAddIn.fileViews);
                fpath = mdlMapAPI.MAGetAppPath(fpath);
                if (mdlMapAPI.MAFileExists(fpath))
                {
                    ViewsLoad(fpath);
                }
            }
        }
    }
}
