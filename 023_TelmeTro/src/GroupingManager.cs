/*
 * Finds or builds the chain of grouping topics an item belongs beneath in a map. GetTargetTopic
 * picks the first grouping that applies to the item, finds or creates the matching child topic
 * under the current parent, then recurses into that grouping's sub-groupings, so the returned
 * topic is the deepest level reached. Each grouping topic is identified by a 'key=value'
 * definition string. A newly created topic gets its type, definition and a title with macros
 * filled from the SharePoint context. Every topic reused or created is removed from the caller's
 * topicsToDelete table, keyed by topic Guid, and predefined sets are cached in a static list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Elnerex.MindManager.Interop;
using DraraVan.Connectors;
using TelmeTro.Data;
using TelmeTro.Commands;
using TelmeTro.MMHelpers;

namespace TelmeTro
{
  public class GroupingManager
  {
    public enum PreDefinedGroupingSet
    {
      None,
      SiteType,
      SiteDepartment,
      ServerSiteTypeList,
      DueDates
    }

    /// <summary>
    /// Splits the context's SiteIDTree into one site ID per nesting level; for example, "a\tb"
    /// yields a topic for a with a topic for b beneath it.
    /// </summary>
    public static readonly char[] TreeDelim = new char[]{'\t'};
    /// <summary>
    /// Joins a key and a value into a definition such as "SiteID=x", and getDefinitionValue splits
    /// on it again.
    /// </summary>
    private static readonly string __equalsOperator = "=";
    /// <summary>
    /// doesObjPassFilter compares these names against a Filter grouping's Criteria, exactly and
    /// case-sensitively; any other text, Unknown included, fails the filter.
    /// </summary>
    private enum builtInFilters { All, StartsToday, StartsThisWeek, StartsThisMonth, StartsNextMonth, Unknown };
    /// <summary>
    /// Keyed by the SyncDefinitionType name; once a key is added, its entry is returned without
    /// reading the file again.
    /// </summary>
    private static SortedList<string, GroupingSet> _groupingSets = new SortedList<string, GroupingSet>();
    /// <summary>
    /// Passed to MMUtils.FindTopic together with a definition string to locate an existing grouping
    /// topic.
    /// </summary>
    private static MMUtils.GroupingDefinitionComparer _topicComparer = new MMUtils.GroupingDefinitionComparer();

    /// <summary>
    /// Searches the tree depth-first in list order for a grouping that depends on item data,
    /// meaning a Filter, or a PropertyValue whose Criteria is not ObjectType. None, container kinds
    /// and ObjectType groupings do not count, but their sub-groupings are still searched. For
    /// example, Site → List → PropertyValue "Status" gives true. A null set gives false.
    /// </summary>
    public static bool HasItemBasedGrouping(GroupingSet groupings)
    {
      bool retVal = false;
      if (groupings != null)
      {

        foreach (Grouping grping in groupings.Groupings)
        {
          if (grping.GroupType == Grouping.GroupingType.None)
            retVal = false;
          else if (grping.GroupType == Grouping.GroupingType.Filter)
            retVal = true;
          else if (grping.GroupType == Grouping.GroupingType.Server ||
             grping.GroupType == Grouping.GroupingType.Site ||
             grping.GroupType == Grouping.GroupingType.SiteTree ||
             grping.GroupType == Grouping.GroupingType.List)
            retVal = false;
          else if (grping.Criteria == Grouping.PropNameObjectType)
            retVal = false;
          else
            retVal = true;

          if (retVal == true)
          {
            break;
          }

          if (retVal == false)
          {
            if (grping.SubGroupings != null && grping.SubGroupings.Count > 0)
            {
              retVal = HasItemBasedGrouping(grping.SubGroupings);
              if (retVal == true)
              {
                break;
              }
            }
          }

        }
      }
      return retVal;
    }

    /// <summary>
    /// Returns the cached set if there is one; otherwise it loads the predefined file for the type
    /// and caches the result. When no file exists it returns null without caching, so the file is
    /// looked for again on the next call.
    /// </summary>
    public static GroupingSet GetPreDefinedGroupingSet(SyncDefinitionType mapPartType)
    {
      GroupingSet groupings = null;
      string key = mapPartType.ToString();
      if (_groupingSets.ContainsKey(key))
      {
        groupings = _groupingSets[key];
      }
      else
      {
        string groupingDefinitionFilePath = MMUtils.GetPreDefinedGroupingPath(mapPartType);
        if (File.Exists(groupingDefinitionFilePath))
        {
          groupings = GroupingSet.Load(groupingDefinitionFilePath);
          _groupingSets.Add(key, groupings);
        }
        else
        {
          groupings = null;
        }
      }
      return groupings;
    }

    /// <summary>
    /// Ensures a topic exists under currentParent for each Filter grouping at this level only,
    /// without visiting sub-groupings, and keeps it out of topicsToDelete. Passing Criteria as the
    /// value gives the definition "Criteria=Criteria", the same one GetTargetTopic builds for that
    /// filter. Each returned reference is released in finally, and exceptions still propagate.
    /// </summary>
    public static void CreateFilterTargetTopics(Topic currentParent, GroupingSet groupingDefinitions, SharePointContext spContext, System.Collections.Hashtable topicsToDelete)
    {
      Topic targetTopic = null;
      if (groupingDefinitions != null)
      {
        foreach (Grouping grouping in groupingDefinitions.Groupings)
        {
          try
          {
            if (grouping.GroupType == Grouping.GroupingType.Filter)
            {
              targetTopic = getGroupingTopic(currentParent, grouping, grouping.Criteria, spContext, topicsToDelete);
            }
          }
          finally
          {
            Elnerex.ComUtilities.Release(targetTopic);
            targetTopic = null;
          }
        }
      }
    }

    /// <summary>
    /// Each recursion handles one grouping set, and when no grouping applies the current parent is
    /// returned unchanged. Example: a Site grouping with a sub-grouping PropertyValue "Status" puts
    /// an item with Status "Done" under the site topic, then under "Status=Done". Each level
    /// catches its own exceptions, shows and logs them, and returns the deepest topic reached
    /// before the failure.
    /// </summary>
    public static Topic GetTargetTopic(Topic currentParent, GroupingSet groupings, Item groupableObject, SharePointContext spContext, System.Collections.Hashtable topicsToDelete)
    {
      try
      {
        Grouping grouping = getApplicableGrouping(groupings, groupableObject);
        if (grouping != null)
        {
          currentParent = getGroupingTopic(currentParent, grouping, groupableObject, spContext, topicsToDelete);
          if (grouping.SubGroupings != null && grouping.SubGroupings.Count > 0)
          {
            currentParent = GetTargetTopic(currentParent, grouping.SubGroupings, groupableObject, spContext, topicsToDelete);
          }
        }
      }
      catch (Exception x)
      {
        string msg = Utils.StringFormat(TelmeTro.ErrMsg_CreatingTopicStructure, x.Message);
        UIMessaging.ShowErrorMsg(msg);
        Logging.LogError(msg);
      }
      return currentParent;
    }

    /// <summary>
    /// Reads back the type attribute written by setGroupingTopicProperties and parses it
    /// case-insensitively; a blank value gives None, and text naming no member makes Enum.Parse
    /// throw.
    /// </summary>
    public static Grouping.GroupingType GetGroupingType(Topic aTopic)
    {
      Grouping.GroupingType gType = Grouping.GroupingType.None;
      string typeName = MMTopic.GetTopicAttrVal(aTopic, MMTopic.TopicAttrs.GroupingType).Trim();
      if (!Utils.IsBlank(typeName))
      {
        gType = (Grouping.GroupingType)Enum.Parse(typeof(Grouping.GroupingType), typeName, true);
      }
      return gType;
    }

    #region local methods
    /// <summary>
    /// Compares only the date part of the item's EventDate with the local current date, including
    /// both bounds returned by the Utils helpers. StartsToday reads the column by literal name, and
    /// the other filters read it through SPColumnName.EventDate. On 31 January, AddMonths(1) yields
    /// the last day of February, which is still next month, so StartsNextMonth covers February.
    /// </summary>
    private static bool doesObjPassFilter(string filterDefinition, Item groupableObject)
    {
      bool passFilter = false;
      if (filterDefinition == builtInFilters.StartsToday.ToString())
      {
        DateTime startDate = MMSPTranslator.ConvertDateTimeSPtoMM(groupableObject.GetAttributeValue("EventDate", false), true);
        if (startDate.Date == DateTime.Now.Date)
        {
          passFilter = true;
        }
      }
      else if (filterDefinition == builtInFilters.StartsThisWeek.ToString())
      {
        DateTime startDate = MMSPTranslator.ConvertDateTimeSPtoMM(groupableObject.GetAttributeValue(SPUtils.SPColumnName.EventDate.ToString(), false), true);
        DateTime firstDayOfWeek = Utils.GetFirstDayOfWeekDate(DateTime.Now.Date);
        DateTime lastDayOfWeek = Utils.GetLastDayOfWeekDate(DateTime.Now.Date);
        if (startDate.Date >= firstDayOfWeek.Date && startDate.Date <= lastDayOfWeek.Date)
        {
          passFilter = true;
        }
      }
      else if (filterDefinition == builtInFilters.StartsThisMonth.ToString())
      {
        DateTime startDate = MMSPTranslator.ConvertDateTimeSPtoMM(groupableObject.GetAttributeValue(SPUtils.SPColumnName.EventDate.ToString(), false), true);
        DateTime firstDayOfMonth = Utils.GetFirstDayOfMonth(DateTime.Now.Date);
        DateTime lastDayOfMonth = Utils.GetLastDayOfMonth(DateTime.Now.Date);
        if (startDate.Date >= firstDayOfMonth.Date && startDate.Date <= lastDayOfMonth.Date)
        {
          passFilter = true;
        }
      }
      else if (filterDefinition == builtInFilters.StartsNextMonth.ToString())
      {
        DateTime startDate = MMSPTranslator.ConvertDateTimeSPtoMM(groupableObject.GetAttributeValue(SPUtils.SPColumnName.EventDate.ToString(), false), true);
        DateTime firstDayOfNextMonth = Utils.GetFirstDayOfMonth(DateTime.Now.Date.AddMonths(1));
        DateTime lastDayOfNextMonth = Utils.GetLastDayOfMonth(DateTime.Now.Date.AddMonths(1));
        if (startDate.Date >= firstDayOfNextMonth.Date && startDate.Date <= lastDayOfNextMonth.Date)
        {
          passFilter = true;
        }
      }
      else if (filterDefinition == builtInFilters.All.ToString())
      {
        passFilter = true;
      }

      return passFilter;
    }

    /// <summary>
    /// The first applicable grouping wins, so later ones at the same level are ignored; a null set
    /// gives null.
    /// </summary>
    private static Grouping getApplicableGrouping(GroupingSet groupings, Item groupableObject)
    {
      Grouping applicableGrouping = null;
      if (groupings != null)
      {

        foreach (Grouping grouping in groupings.Groupings)
        {
          if (isGroupingApplicable(grouping, groupableObject))
          {
            applicableGrouping = grouping;
            break;
          }
        }
      }
      return applicableGrouping;
    }

    /// <summary>
    /// Container groupings apply to every item, Filter applies when the item passes its criteria,
    /// PropertyValue applies whatever the item's value is, and None never applies.
    /// </summary>
    private static bool isGroupingApplicable(Grouping grouping, Item groupableObject)
    {
      bool applies = false;

      // containers are always applicable
      if (isSPContainerGrouping(grouping))
      {
        return true;
      }

      if (grouping.GroupType == Grouping.GroupingType.Filter)
      {
        applies = doesObjPassFilter(grouping.Criteria, groupableObject);
      }
      else if (grouping.GroupType == Grouping.GroupingType.PropertyValue)
      {
        applies = true;
      }
      return applies;
    }

    /// <summary>
    /// Builds the value half of the definition: a Filter uses its own Criteria, and a PropertyValue
    /// uses the item attribute named by Criteria, or the list type display text when Criteria is
    /// ObjectType. Container kinds take their values from the context and may produce a chain of
    /// topics. A null grouping gives null.
    /// </summary>
    private static Topic getGroupingTopic(Topic startingParent, Grouping grouping, Item groupableObject, SharePointContext spContext, System.Collections.Hashtable topicsToDelete)
    {
      Topic target = null;
      string definitionVal = "";

      if (grouping != null)
      {
        if (isSPContainerGrouping(grouping))
        {
          target = getSPContainerTopic(startingParent, grouping, groupableObject, spContext, topicsToDelete);
        }
        else
        {
          if (grouping.GroupType == Grouping.GroupingType.Filter)
          {
            definitionVal = grouping.Criteria;
          }
          else if (grouping.GroupType == Grouping.GroupingType.PropertyValue)
          {
            if (grouping.Criteria == Grouping.PropNameObjectType)
            {
              definitionVal = SPUtils.GetListTypeDisplay(spContext.ListType);
            }
            else
            {
              definitionVal = groupableObject.GetAttributeValue(grouping.Criteria, false);
            }
          }
          target = getGroupingTopic(startingParent, grouping, definitionVal, spContext, topicsToDelete);
        }
      }
      return target;
    }

    /// <summary>
    /// A new topic is created only when no child matches the definition under _topicComparer, so
    /// repeated calls with the same value reuse one topic. Whether found or new, the topic's Guid
    /// is removed from topicsToDelete so the caller keeps it.
    /// </summary>
    private static Topic getGroupingTopic(Topic parent, Grouping grouping, string definitionValue, SharePointContext spContext, System.Collections.Hashtable topicsToDelete)
    {
      string definition = getGroupingDefinition(grouping, definitionValue);

      Topic grouper = MMUtils.FindTopic(parent, definition, _topicComparer);
      if (grouper == null)
      {
        grouper = createGroupingTopic(parent, grouping, definition, spContext);
      }
      if (topicsToDelete.Contains(grouper.Guid))
      {
        topicsToDelete.Remove(grouper.Guid);
      }

      return grouper;
    }

    /// <summary>
    /// SiteTree nests one topic per site ID, each under the previous one, and returns the
    /// innermost; an empty tree returns startingParent unchanged. Server, Site and List make a
    /// single topic valued by server, site URL or list ID.
    /// </summary>
    private static Topic getSPContainerTopic(Topic startingParent, Grouping grouping, Item groupableObject, SharePointContext spContext, System.Collections.Hashtable topicsToDelete)
    {
      Topic targetParent = startingParent;
      if (grouping.GroupType == Grouping.GroupingType.SiteTree)
      {
        string[] wssIDs = spContext.SiteIDTree.Split(TreeDelim, StringSplitOptions.RemoveEmptyEntries);
        targetParent = startingParent;
        foreach (string wssId in wssIDs)
        {
          targetParent = getGroupingTopic(targetParent, grouping, wssId.Trim(), spContext, topicsToDelete);
        }
      }
      else
      {
        string spContainer = "";
        switch (grouping.GroupType)
        {
          case Grouping.GroupingType.Server:
            spContainer = spContext.Server;
            break;
          case Grouping.GroupingType.Site:
            spContainer = spContext.SiteURL;
            break;
          case Grouping.GroupingType.List:
            spContainer = spContext.ListID;
            break;
        }
        targetParent = getGroupingTopic(startingParent, grouping, spContainer, spContext, topicsToDelete);
      }
      return targetParent;
    }

    /// <summary>
    /// The string from getGroupingMapPartPath is always empty and is passed to AllSubTopics.Add;
    /// the visible title comes afterwards from setGroupingTopicProperties, and EnsureNotFlowchart
    /// runs on the parent first.
    /// </summary>
    private static Topic createGroupingTopic(Topic parentTopic, Grouping grouping, string definition, SharePointContext spContext)
    {
      string mapPartPath = getGroupingMapPartPath(grouping);
      MMUtils.EnsureNotFlowchart(parentTopic);
      Topic newGroupingTopic = parentTopic.AllSubTopics.Add(mapPartPath);
      setGroupingTopicProperties(newGroupingTopic, grouping, definition, spContext);

      return newGroupingTopic;
    }

    /// <summary>
    /// These four kinds take their value from the SharePoint context rather than from the item.
    /// </summary>
    private static bool isSPContainerGrouping(Grouping grouping)
    {
      return (grouping.GroupType == Grouping.GroupingType.Server ||
        grouping.GroupType == Grouping.GroupingType.Site ||
        grouping.GroupType == Grouping.GroupingType.SiteTree ||
        grouping.GroupType == Grouping.GroupingType.List);
    }

    private static String getGroupingMapPartPath(Grouping grouping)
    {
      return "";
    }

    /// <summary>
    /// Stores the type and the full definition as topic attributes, which GetGroupingType reads
    /// back, then builds the title from DisplayName by macro replacement. For Site and SiteTree,
    /// the value after '=' selects a SiteInfos entry, so each tree level shows its own site's name,
    /// URL and ID, falling back to the context site. Other kinds only replace %Value%; for example,
    /// "Status: %Value%" with "Status=Done" gives "Status: Done".
    /// </summary>
    private static void setGroupingTopicProperties(Topic newGroupingTopic, Grouping grouping, string definition, SharePointContext spContext)
    {
      MMTopic.SetTopicAttrVal(newGroupingTopic, MMTopic.TopicAttrs.GroupingType, grouping.GroupType.ToString());
      MMTopic.SetTopicAttrVal(newGroupingTopic, MMTopic.TopicAttrs.GroupingDefinition, definition);
      string title = grouping.DisplayName;
      string definitionValue = getDefinitionValue(definition);
      if (isSPContainerGrouping(grouping))
      {
        switch (grouping.GroupType)
        {
          case Grouping.GroupingType.Server:
            if (title.Contains(Grouping.MacroName))
            {
              title = title.Replace(Grouping.MacroName, spContext.Server);
            }
            break;
          case Grouping.GroupingType.Site:
          case Grouping.GroupingType.SiteTree:
            string siteName = spContext.SiteName;
            string siteUrl = spContext.SiteURL;
            string siteId = spContext.SiteID;
            if (spContext.SiteInfos != null && spContext.SiteInfos.ContainsKey(definitionValue))
            {
              SPPartialSiteInfo siteInfo = spContext.SiteInfos[definitionValue];
              siteName = siteInfo.SiteName;
              siteUrl = siteInfo.SiteURL;
              siteId = siteInfo.SiteID;
            }
            if (title.Contains(Grouping.MacroName))
            {
              title = title.Replace(Grouping.MacroName, siteName);
            }
            if (title.Contains(Grouping.MacroURL))
            {
              title = title.Replace(Grouping.MacroURL, siteUrl);
            }
            if (title.Contains(Grouping.MacroID))
            {
              title = title.Replace(Grouping.MacroID, siteId);
            }
            MMTopic.SetTopicAttrVal(newGroupingTopic, MMTopic.TopicAttrs.SiteID, siteId);
            MMTopic.SetTopicAttrVal(newGroupingTopic, MMTopic.TopicAttrs.SiteURL, siteUrl);
            break;
          case Grouping.GroupingType.List:
            if (title.Contains(Grouping.MacroName))
            {
              title = title.Replace(Grouping.MacroName, spContext.ListName);
            }
            if (title.Contains(Grouping.MacroURL))
            {
              title = title.Replace(Grouping.MacroURL, spContext.ListURL);
            }
            if (title.Contains(Grouping.MacroID))
            {
              title = title.Replace(Grouping.MacroID, spContext.ListID);
            }
            MMTopic.SetTopicAttrVal(newGroupingTopic, MMTopic.TopicAttrs.ListID, spContext.ListID);
            MMTopic.SetTopicAttrVal(newGroupingTopic, MMTopic.TopicAttrs.ListURL, spContext.ListURL);
            MMTopic.SetTopicAttrVal(newGroupingTopic, MMTopic.TopicAttrs.ListType, spContext.ListType.ToString());
            MMTopic.SetTopicAttrVal(newGroupingTopic, MMTopic.TopicAttrs.SiteURL, spContext.SiteURL);
            MMTopic.SetTopicAttrVal(newGroupingTopic, MMTopic.TopicAttrs.SiteID, spContext.SiteID);
            break;
        }
      }
      else
      {
        if (title.Contains(Grouping.MacroValue))
        {
          title = title.Replace(Grouping.MacroValue, definitionValue);
        }
      }
      newGroupingTopic.Title.Text = title;
    }

    /// <summary>
    /// Container kinds use the attribute name for server, site or list IDs as the key, and Filter
    /// and PropertyValue use Criteria; for example, Criteria "Status" with value "Done" gives
    /// "Status=Done". For None, the definition is Criteria alone and the value is ignored.
    /// </summary>
    private static string getGroupingDefinition(Grouping grouping, string value)
    {
      string definition = "";
      if (grouping.GroupType == Grouping.GroupingType.Server)
      {
        definition = MMTopic.TopicAttrs.ServerID.ToString() + __equalsOperator + value;
      }
      else if (grouping.GroupType == Grouping.GroupingType.Site ||
        grouping.GroupType == Grouping.GroupingType.SiteTree)
      {
        definition = MMTopic.TopicAttrs.SiteID.ToString() + __equalsOperator + value;
      }
      else if (grouping.GroupType == Grouping.GroupingType.List)
      {
        definition = MMTopic.TopicAttrs.ListID.ToString() + __equalsOperator + value;
      }
      else if (grouping.GroupType == Grouping.GroupingType.Filter)
      {
        definition = grouping.Criteria + __equalsOperator + value;
      }
      else if (grouping.GroupType == Grouping.GroupingType.PropertyValue)
      {
        definition = grouping.Criteria + __equalsOperator + value;
      }
      else
      {
        definition = grouping.Criteria;
      }
      return definition;
    }

    /// <summary>
    /// Returns the text between the first and second '=', or the whole definition when there is
    /// none; "SiteID=abc" gives "abc", and "a=b=c" gives "b".
    /// </summary>
    private static string getDefinitionValue(string definition)
    {
      string definitionVal = definition;
      if (definition.Contains(__equalsOperator))
      {
        definitionVal = definition.Split(__equalsOperator.ToCharArray())[1];
      }
      return definitionVal;
    }

    #endregion
  }
}
