/*
 * Lists the kinds of sync definition; None is 0, so an unset field of this type reads as None.
 */
namespace TelmeTro.Data
{
    public enum SyncDefinitionType
    {
        None = 0,
        SharePointList = 1,
        MyTasks = 2,
        Issues = 3,
        MyCalendar = 4,
        SharePointSearch = 5,
        SharePointDocuments = 6,
        SiteExplorer = 7,
        Images = 8,
        Dashboard = 9,
        SharePointCustomList = 10,
        ImportResources = 11,
        ImportCategories = 12,
    }
}
