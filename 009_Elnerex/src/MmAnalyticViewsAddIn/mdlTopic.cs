/*
 * Keeps an in-memory list of topic records for one analytic view and copies their coordinates,
 * status and an extra value to and from custom attributes on map topics. Each view's attributes
 * sit in their own namespace, built from the view number. TopicsLoadFromMap fills the list by
 * walking the topic tree from the central topic, TopicLoadCoord refreshes one record,
 * TopicSaveCoord writes one back, and TopicDeleteCoord and TopicDeleteAllWithCoords remove the
 * stored attributes. A record's position in the list is the index that read, update and delete
 * use, so a deletion shifts every later index down by one.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;
namespace Elnerex.MmAnalyticViewsAddIn
{
    class mdlTopic
    {
       /// <summary>
       /// Records stay in insertion order. After TopicsLoadFromMap this is depth-first order
       /// starting at the central topic.
       /// </summary>
       List<mdlUtil.TopicInfo> alltopics;

        public mdlTopic()
        {
            alltopics = new List<mdlUtil.TopicInfo>();

        }

        /// <summary>
        /// Appends the record and returns its list position, which callers then pass as the index
        /// to TopicRead, TopicUpdate and TopicDelete.
        /// </summary>
        public int TopicCreate(mdlUtil.TopicInfo t) {
            alltopics.Add(t);
            return alltopics.IndexOf(t);
        }

        /// <summary>
        /// TopicInfo is a struct, so this returns a copy. Changes to it are kept only after passing
        /// it back to TopicUpdate. An out-of-range index throws.
        /// </summary>
        public mdlUtil.TopicInfo TopicRead(int tindex)
        {
            return alltopics[tindex];

        }

        public void TopicUpdate(int tindex, mdlUtil.TopicInfo t)
        {
            alltopics[tindex] = t;
        }

        /// <summary>
        /// A bad index is caught and reported in a message box instead of being thrown. A
        /// successful removal moves each later record down one place.
        /// </summary>
        public void TopicDelete(int tindex)
        {
            try
            {
                alltopics.RemoveAt(tindex);
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Interaction.MsgBox(Elnerex.MmAnalyticViewsAddIn.My.Resources.MmAnalyticViewsAddIn.errTopicIndex, MsgBoxStyle.OkOnly, null);
                ProjectData.ClearProjectError();
            }
        }

        public void TopicDeleteAll()
        {
            alltopics.Clear();
        }

        /// <summary>
        /// Removes each listed topic's attributes from the map under this view number first, and
        /// only then empties the list.
        /// </summary>
        public void TopicDeleteAllWithCoords(mdlMapAPI.MAMap v_Map, int viewno)
        {
            foreach (mdlUtil.TopicInfo topic in this.alltopics)
                this.TopicDeleteCoord(v_Map, viewno, topic);
            this.TopicDeleteAll();
        }

        public int TopicCountAll()
        {
            return alltopics.Count;
        }

        internal int TopicCountInUse()
        {
            int num = 0;
            // With an empty list num2 is -1, so the loop is skipped and 0 is returned. The "inuse"
            // match ignores case.
            int num2 = checked(alltopics.Count - 1);
            int i = 0;
            while (i <= num2)
            {
                if (string.Compare(alltopics[i].status, "inuse", true) == 0)
                {
                    num = checked(num + 1);
                }
                i = checked(i + 1);
            }
            return num;
        }

        public bool IsEmpty()
        {
            return alltopics.Count == 0;
        }

        /// <summary>
        /// Matches display text exactly and case-sensitively. When two topics share a title, the
        /// first one's index is returned, and -1 means no match.
        /// </summary>
        public int TopicFind(string tname)
        {
            int num = 0;
            foreach (mdlUtil.TopicInfo current in this.alltopics)
            {

                if (Operators.CompareString(current.text, tname, false) == 0)
                {
                    return num;
                }
                num = checked(num + 1);
            }
            return -1;
        }

        public void TopicsDisplay()
        {
            string text = "Topics in current view=\r\n\r\n";
            int num = checked(alltopics.Count - 1);
            int i = 0;
            while (i <= num)
            {
                text = text + this.alltopics[i].text + ":" + this.alltopics[i].status + "\r\n";
                i = checked(i + 1);
            }
            Interaction.MsgBox(text, MsgBoxStyle.OkOnly, null);
        }

        /// <summary>
        /// Finds the map topic by guid and returns the updated record. Status becomes "notused"
        /// when the topic is missing, lacks the view's namespace, or has an empty coordinate
        /// attribute. The namespace number comes from views.ViewFind(t.view), not from a parameter.
        /// </summary>
        public mdlUtil.TopicInfo TopicLoadCoord(mdlMapAPI.MAMap v_Map, mdlViewData views, mdlUtil.TopicInfo t)
        {
            mdlUtil.TopicInfo topicInfo;
            mdlMapAPI.MATopic top_Topic;
            top_Topic.Topic = (Elnerex.MindManager.Interop.Topic)v_Map.Map.Range(Elnerex.MindManager.Interop.MmRange.mmRangeAllTopics, false).FindByGuid(t.topicguid);
            if (!mdlMapAPI.MAIsTopic(top_Topic))
            {
                t.status = "notused";
                top_Topic.Topic = null;
                topicInfo = t;
            }
            else
            {
                int num = views.ViewFind(t.view);
                if (!top_Topic.Topic.get_HasAttributesNamespace("http://www.realize.se/schemas/topicdata/" + Strings.Trim(num.ToString())))
                {
                    t.status = "notused";
                    top_Topic.Topic = null;
                    topicInfo = t;
                }
                else
                {
                    Elnerex.MindManager.Interop.CustomAttributes customAttributes = top_Topic.Topic[ "http://www.realize.se/schemas/topicdata/" + Strings.Trim(num.ToString())];
                    string attributeValue = customAttributes.GetAttributeValue("analyticscoord");
                    if (Operators.CompareString(attributeValue, "", false) == 0)
                    {
                        t.status = "notused";
                        top_Topic.Topic = null;
                        topicInfo = t;
                    }
                    else
                    {
                        // The stored value has the form "x;y". Conversion.Val reads only '.' as a
                        // decimal point, so commas are swapped first: "12,5;40" gives x = 12.5 and
                        // y = 40.
                        string[] array2 = Strings.Split(attributeValue, ";", -1, CompareMethod.Binary);
                        string text = array2[0];
                        string text2 = array2[1];
                        t.status = customAttributes.GetAttributeValue("analyticsstatus");
                        // If either half is empty the record is marked "notused", but the other
                        // half is still parsed into t.
                        if (Operators.CompareString(text, "", false) == 0 | Operators.CompareString(text2, "", false) == 0)
                        {
                            t.status = "notused";
                        }
                        if (Operators.CompareString(text, "", false) != 0)
                        {
                            t.x = Conversion.Val(text.Replace(",", "."));
                        }
                        if (Operators.CompareString(text2, "", false) != 0)
                        {
                            t.y = Conversion.Val(text2.Replace(",", "."));
                        }
                        // An empty stored status also counts as "notused".
                        if (Operators.CompareString(t.status, "", false) == 0)
                        {
                            t.status = "notused";
                        }
                        // welvirio changes only when the attribute exists. Otherwise the value
                        // passed in is kept.
                        if (customAttributes.HasAttribute("analyticsglg"))
                        {
                            t.welvirio = customAttributes.GetAttributeValue("analyticsglg");
                        }
                        top_Topic.Topic = null;
                        customAttributes = null;
                        topicInfo = t;
                    }
                }
            }
            return topicInfo;
        }

        /// <summary>
        /// Reads the record at that list position and saves it through the record overload.
        /// </summary>
        public void TopicSaveCoord(mdlMapAPI.MAMap v_Map, int viewno, int index)
        {
            mdlUtil.TopicInfo topicInfo = this.TopicRead(index);
            this.TopicSaveCoord(v_Map, viewno, topicInfo);
        }

        /// <summary>
        /// Writes x, y and, when not empty, status and welvirio to the topic's attributes for
        /// namespace viewno. A missing view name only triggers a warning and saving goes on. A null
        /// map or unknown guid returns with nothing written, and a negative viewno warns and
        /// returns.
        /// </summary>
        public void TopicSaveCoord(mdlMapAPI.MAMap v_Map, int viewno, mdlUtil.TopicInfo t)
        {
            mdlMapAPI.MATopic top_Topic;
            top_Topic = default(mdlMapAPI.MATopic);
            if (Operators.CompareString(t.view, "", false) == 0)
            {
                Interaction.MsgBox("Analytics: can't save topicinfo, no viewname", MsgBoxStyle.OkOnly, null);
            }
            if (v_Map.Map != null)
            {
                top_Topic.Topic = (Elnerex.MindManager.Interop.Topic)v_Map.Map.Range(Elnerex.MindManager.Interop.MmRange.mmRangeAllTopics, false).FindByGuid(t.topicguid);
            }
            if (!mdlMapAPI.MAIsTopic(top_Topic))
            {
                top_Topic.Topic = null;
                return;
            }
           
          
            Elnerex.MindManager.Interop.CustomAttributes atts;
            if (viewno >= 0)
            {
                atts = top_Topic.Topic["http://www.realize.se/schemas/topicdata/" + Strings.Trim(viewno.ToString())];
            }
            else
            {
                Interaction.MsgBox(Elnerex.MmAnalyticViewsAddIn.My.Resources.MmAnalyticViewsAddIn.errTopicView, MsgBoxStyle.Exclamation, null);
                top_Topic.Topic = null;
                return;
            }
            // "##0.0" keeps one decimal, so 12.34 becomes "12.3" and 5 becomes "5.0". The decimal
            // mark follows the current culture, which TopicLoadCoord allows for by turning commas
            // into dots.
            string str = Strings.Format(t.x, "##0.0");
            string str2 = Strings.Format(t.y, "##0.0");
            atts.SetAttributeValue("analyticscoord", str + ";" + str2);
            // An empty status or welvirio value leaves any value already stored in place, so these
            // fields cannot be cleared through this method.
            if (Operators.CompareString(t.status, "", false) != 0)
            {
                atts.SetAttributeValue("analyticsstatus", t.status);
            }

            if (Operators.CompareString(t.welvirio, "", false) != 0)
            {
                atts.SetAttributeValue("analyticsglg", t.welvirio);
            }
            top_Topic.Topic = null;
            atts = null;
        }

        /// <summary>
        /// Deletes every attribute in the view's namespace on the topic with this guid. It does
        /// nothing if the topic is missing or has no such namespace.
        /// </summary>
        internal void TopicDeleteCoord(mdlMapAPI.MAMap v_Map, int viewno, mdlUtil.TopicInfo t)
        {
            Elnerex.MindManager.Interop.Topic topic = (Elnerex.MindManager.Interop.Topic)v_Map.Map.Range(Elnerex.MindManager.Interop.MmRange.mmRangeAllTopics, false).FindByGuid(t.topicguid);
            if (topic != null)
            {
                string namespaceURI = "http://www.realize.se/schemas/topicdata/" + Strings.Trim(viewno.ToString());
                if (topic.get_HasAttributesNamespace(namespaceURI))
                {
                    topic[namespaceURI].DeleteAll();
                }
            }
            topic = null;
        }

        /// <summary>
        /// Clears the list and rebuilds it from the current map's central topic downward. Topics
        /// without the view's namespace are left out.
        /// </summary>
        public void TopicsLoadFromMap(mdlMapAPI.MAMap v_Map, mdlUtil.AView view, int viewno)
        {
            Elnerex.MindManager.Interop.Topic centralTopic = mdlMapAPI.MAGetCurrentMap().Map.CentralTopic;
            alltopics.Clear();
            this.GetTopicsInfo(centralTopic, view, viewno);
            centralTopic = null;
        }

        /// <summary>
        /// Adds a record for this topic when it has the view's namespace, then recurses into each
        /// subtopic in order. Records are therefore created parent first, so list order follows the
        /// tree.
        /// </summary>
        private void GetTopicsInfo(Elnerex.MindManager.Interop.Topic intopic, mdlUtil.AView v, int viewno)
        {
            if (intopic.get_HasAttributesNamespace("http://www.realize.se/schemas/topicdata/" + Strings.Trim(viewno.ToString())))
            {
                Elnerex.MindManager.Interop.CustomAttributes customAttributes = intopic["http://www.realize.se/schemas/topicdata/" + Strings.Trim(viewno.ToString())];
                mdlUtil.TopicInfo tmptopic = default(mdlUtil.TopicInfo);
                tmptopic.view = v.analyticsview;
                tmptopic.text = mdlUtil.f_GetTopicText(intopic);
                tmptopic.topicguid = intopic.Guid;
                string attributeValue = customAttributes.GetAttributeValue("analyticscoord");
                // No stored coordinate leaves x and y at 0 and status "notused". welvirio is still
                // read below either way.
                if (Operators.CompareString(attributeValue, "", false) == 0)
                {
                    tmptopic.status = "notused";
                }
                else
                {
                    string[] array = Strings.Split(attributeValue, ";", -1, CompareMethod.Binary);
                    tmptopic.x = Convert.ToDouble(array[0]);
                    tmptopic.y = Convert.ToDouble(array[1]);
                    tmptopic.status = customAttributes.GetAttributeValue("analyticsstatus");
                }
                tmptopic.welvirio = customAttributes.GetAttributeValue("analyticsglg");
                this.TopicCreate(tmptopic);
                customAttributes = null;
            }
            if (intopic.get_SubTopics(false).Count > 0)
            {
                foreach (object obj in intopic.get_SubTopics(false))
                {
                 
                    Elnerex.MindManager.Interop.Topic intopic2 = (Elnerex.MindManager.Interop.Topic)obj;
                    this.GetTopicsInfo(intopic2, v, viewno);
                }
            }
            intopic = null;
        }
    }
}
