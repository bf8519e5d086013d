/*
 * Describes one level of a grouping tree: its kind, a display name that may hold the %…% macros, a
 * criteria string, map-part identifiers, a no-match flag and an optional child set of groupings.
 * It holds plain settable data only, so a whole tree can be stored as XML through the GroupingSet
 * that contains it.
 */
using System;

namespace TelmeTro
{
  [Serializable()]
  public class Grouping
  {

    /// <summary>
    /// GroupingManager treats Server, Site, SiteTree and List as container kinds, valued from the
    /// SharePoint context, while Filter and PropertyValue group by item data.
    /// </summary>
    public enum GroupingType { None, Server, Site, SiteTree, List, Filter, PropertyValue};

    // macros
    public const string MacroName = "%Name%";
    public const string MacroURL = "%URL%";
    public const string MacroID = "%ID%";
    public const string MacroValue = "%Value%";
    public const string MacroSite = "%Site%";
    public const string MacroList = "%List%";

    // special properties
    public const string PropNameObjectType = "ObjectType";

    private GroupingType groupType;
    public GroupingType GroupType
    {
      get { return groupType; }
      set { groupType = value; }
    }

    private string displayName;
    public string DisplayName
    {
      get { return displayName; }
      set { displayName = value; }
    }
    private string criteria;
    public string Criteria
    {
      get { return criteria; }
      set { criteria = value; }
    }

    private string mapPartID;
    public string MapPartID
    {
      get { return mapPartID; }
      set { mapPartID = value; }
    }

    private string childMapPartOverRide;
    public string ChildMapPartOverRide
    {
      get { return childMapPartOverRide; }
      set { childMapPartOverRide = value; }
    }

    private bool excludeItemsWithNoMatch;
    public bool ExcludeItemsWithNoMatch
    {
      get { return excludeItemsWithNoMatch; }
      set { excludeItemsWithNoMatch = value; }
    }

    private GroupingSet subGroupings;
    public GroupingSet SubGroupings
    {
      get { return subGroupings; }
      set { subGroupings = value; }
    }

    /// <summary>
    /// The child set is created on first use, so SubGroupings stays null until a child is added,
    /// and readers check for null as well as a zero Count.
    /// </summary>
    public void AddSubGrouping(Grouping grping)
    {
      if (subGroupings == null)
      {
        subGroupings = new GroupingSet();
      }
      subGroupings.Add(grping);
    }
  }
}
