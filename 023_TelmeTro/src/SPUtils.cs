// Written for the build: the rest of SPUtils the part's files call (the first commit lacks the class), from its callers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using DraraVan.Columns;
using DraraVan.Connectors;
using DraraVan.Utilities;
using TelmeTro.SiteConnections;
using Comparisons = DraraVan.Connectors.Predicate.Comparisons;

namespace TelmeTro
{
    public static partial class SPUtils
    {
        /// <summary>Which of an item's forms a link opens.</summary>
        public enum SPItemUriType { ViewUri, EditUri }

        /// <summary>The site at the URL. The sign-in is the site's own (Windows credentials first unless told
        /// otherwise); the Office 365 sign-in is not used here.</summary>
        public static Site GetGALVOMEXSite(IActivityReporter reporter, string siteUrl, bool tryWindowsCredentialsFirst = true)
        {
            return new Site(reporter, tryWindowsCredentialsFirst ? BaseConnector.LoginTypes.Windows : BaseConnector.LoginTypes.Unknown, new Uri(siteUrl));
        }

        public static Site GetGALVOMEXSite(IActivityReporter reporter, SPSiteConnection siteConnection)
        {
            return GetGALVOMEXSite(reporter, siteConnection.SiteUrl, siteConnection.TryWindowsCredentialsFirst);
        }

        public static string GetGALVOMEXErrorMessage(BaseConnector connector)
        {
            return connector == null ? string.Empty : connector.Message;
        }

        public static string GetSiteUriString(Site site)
        {
            return site == null || site.Uri == null ? string.Empty : site.Uri.ToString();
        }

        /// <summary>The server part of the site's URL (scheme and host).</summary>
        public static string GetServerDisplayName(BaseConnector connector)
        {
            Uri uri = connector.Uri;
            return uri == null ? string.Empty : uri.GetLeftPart(UriPartial.Authority);
        }

        /// <summary>The IDs of the sites from the list's site up to the top, joined by the delimiter (the site info kept per ID).</summary>
        public static string BuildSiteIDTreePath(BaseConnector connector, char[] delimiter, SortedList<string, Data.SPPartialSiteInfo> siteInfos)
        {
            var ids = new List<string>();
            for (BaseConnector c = connector is Site ? connector : connector.Container; c is Site; c = c.Container)
            {
                string id = string.IsNullOrEmpty(c.ID) ? GetSiteUriString((Site)c) : c.ID;
                ids.Insert(0, id);
                if (siteInfos != null && !siteInfos.ContainsKey(id))
                    siteInfos.Add(id, new Data.SPPartialSiteInfo(id, c.DisplayName, GetSiteUriString((Site)c)));
            }
            return string.Join(delimiter[0].ToString(), ids);
        }

        public static List GetListByID(Site site, string listID)
        {
            return site == null ? null : site.Lists.Find(l => l.ID == listID);
        }

        public static List.ListTypes GetListType(List list)
        {
            return list == null ? List.ListTypes.Unknown : list.ListType;
        }

        public static string GetListTypeDisplay(List.ListTypes listType)
        {
            return listType.ToString();
        }

        /// <summary>What one item of the list type is called (task, issue, event ...).</summary>
        public static string GetItemTypeDisplay(List.ListTypes listType)
        {
            switch (listType)
            {
                case List.ListTypes.Tasks: return "task";
                case List.ListTypes.Issues: return "issue";
                case List.ListTypes.Calendar: return "event";
                case List.ListTypes.Announcements: return "announcement";
                case List.ListTypes.Hyperlinks: return "link";
                case List.ListTypes.Documents: return "document";
                case List.ListTypes.Images: return "picture";
                default: return "item";
            }
        }

        /// <summary>The item's ID within its list ("listID?itemID"), unique across the map part's lists.</summary>
        public static string CreateQualifiedServerID(string listID, Item spItem)
        {
            // the list ID and the item ID, joined as they stand: its readers (TopicDeletor, SPItemRetriever) take the item ID
            // as what follows the list ID / its closing brace
            return listID + spItem.ID;
        }

        /// <summary>"site / list" (the site list path a topic is labelled with); with the server when asked.</summary>
        public static string CreateSharePointPath(List spList, bool includeServer)
        {
            string site = spList.Container == null ? string.Empty : spList.Container.DisplayName;
            string path = site + " / " + spList.DisplayName;
            return includeServer ? GetServerDisplayName(spList) + " / " + path : path;
        }

        public static string GetIdentityUri(Item spItem)
        {
            return spItem.DisplayUri == null ? string.Empty : spItem.DisplayUri.ToString();
        }

        public static string GetItemURL(Item spItem, SPItemUriType uriType)
        {
            Uri uri = uriType == SPItemUriType.EditUri ? spItem.EditUri : spItem.DisplayUri;
            return uri == null ? string.Empty : uri.ToString();
        }

        /// <summary>Documents and pictures link to the file itself; other items to their edit or view form.</summary>
        public static string GetItemURL(List.ListTypes listType, Item spItem, bool editUrl)
        {
            if ((listType == List.ListTypes.Documents || listType == List.ListTypes.Images) && spItem.FileUri != null)
                return spItem.FileUri.ToString();
            return GetItemURL(spItem, editUrl ? SPItemUriType.EditUri : SPItemUriType.ViewUri);
        }

        public static string GetItemTitle(Item spItem, List.ListTypes listType)
        {
            if ((listType == List.ListTypes.Documents || listType == List.ListTypes.Images) && !string.IsNullOrEmpty(spItem.FileName))
                return spItem.FileName;
            return spItem.DisplayName;
        }

        /// <summary>The item's folder below the list root; empty for an item in the root.</summary>
        public static string GetSPFolderPath(Item spItem)
        {
            string parent = spItem.ParentFileReference ?? string.Empty;
            var list = spItem.ContainingList;
            string root = list == null ? string.Empty : (list.RootPath ?? string.Empty);
            return parent.StartsWith(root, StringComparison.OrdinalIgnoreCase) ? parent.Substring(root.Length).Trim('/') : parent;
        }

        /// <summary>The local folder for the list's picture thumbnails.</summary>
        public static string GetThumbnailDir(List spList)
        {
            string dir = Path.Combine(MMUtils.GetPath(MMUtils.SPAIDirectory.Images, true), "Thumbnails", spList.ID.Trim('{', '}'));
            Directory.CreateDirectory(dir);
            return dir + Path.DirectorySeparatorChar;
        }

        /// <summary>SharePoint's "no date" value.</summary>
        public static DateTime GetSPNullDate()
        {
            return DateTime.MinValue;
        }

        public static bool IsSPDateNull(DateTime spDateTime)
        {
            return spDateTime == GetSPNullDate();
        }

        /// <summary>Removes the "ID;#" prefixes of lookup and person values ("3;#Ann;#5;#Bob" gives "Ann, Bob" / "Ann;Bob").</summary>
        public static string StripSPID(string spValue, bool commaSeparated)
        {
            if (string.IsNullOrEmpty(spValue) || spValue.IndexOf(";#", StringComparison.Ordinal) < 0)
                return spValue ?? string.Empty;
            string[] parts = spValue.Split(new[] { ";#" }, StringSplitOptions.None);
            var values = new List<string>();
            for (int i = 0; i < parts.Length; i++)
            {
                int id;
                if (int.TryParse(parts[i], out id) && i + 1 < parts.Length)
                    continue;
                if (parts[i].Length > 0)
                    values.Add(parts[i]);
            }
            return string.Join(commaSeparated ? ", " : ";", values);
        }

        public static bool ShouldAddToTopic(FieldSwitch fieldSwitch)
        {
            return fieldSwitch.InView && fieldSwitch.FromService;
        }

        public static bool IsReadOnlyColumn(BaseColumn column)
        {
            return column.ReadOnly || column is Computed;
        }

        public static bool IsSPCalculatedProperty(BaseColumn column)
        {
            return column is Computed;
        }

        public static bool IsSPNumberProperty(BaseColumn column)
        {
            return column is NumberBase;
        }

        public static bool IsSPUserProperty(BaseColumn column)
        {
            return column is PersonOrGroup;
        }

        /// <summary>The choices of the schema's column of that name; null when it has none.</summary>
        public static List<string> GetColumnChoices(IDictionary<string, BaseColumn> schema, string columnName)
        {
            BaseColumn column;
            if (schema == null || !schema.TryGetValue(columnName, out column)) return null;
            return (column as Choice)?.Choices;
        }

        public static BaseColumn GetColumn(IDictionary<string, BaseColumn> schema, string columnName)
        {
            if (schema == null) return null;
            BaseColumn column;
            if (schema.TryGetValue(columnName, out column)) return column;
            return schema.Values.FirstOrDefault(c => c.DisplayName == columnName);
        }

        /// <summary>The well-known column of that name, with its SharePoint type.</summary>
        public static BaseColumn GetBaseColumn(SPColumnName columnName)
        {
            string name = columnName.ToString();
            switch (columnName)
            {
                case SPColumnName.Created:
                case SPColumnName.Modified:
                case SPColumnName.DueDate:
                case SPColumnName.EventDate:
                case SPColumnName.EndDate:
                case SPColumnName.ImageCreateDate:
                    return new DateAndTime(name);
                case SPColumnName.AssignedTo:
                case SPColumnName.Author:
                case SPColumnName.Editor:
                case SPColumnName.CheckoutUser:
                    return new PersonOrGroup(name);
                case SPColumnName.PercentComplete:
                    return new Number(name);
                case SPColumnName.Priority:
                case SPColumnName.Status:
                case SPColumnName.Category:
                case SPColumnName.Categories:
                    return new Choice(name);
                default:
                    return new SingleText(name);
            }
        }

        /// <summary>The well-known column of that name; a plain text column for any other name.</summary>
        public static BaseColumn GetBaseColumn(string columnName)
        {
            SPColumnName known;
            if (Enum.TryParse(columnName, out known) && known != SPColumnName.Unknown)
                return GetBaseColumn(known);
            return new SingleText(columnName);
        }

        public static GeneralDataType GetDataType(BaseColumn column)
        {
            if (column is DateAndTime) return GeneralDataType.Date;
            if (column is NumberBase) return GeneralDataType.Numeric;
            if (column is YesNo) return GeneralDataType.Boolean;
            if (column == null) return GeneralDataType.Unknown;
            return GeneralDataType.Text;
        }

        public static List<Comparisons> GetComparisons(GeneralDataType dataType)
        {
            switch (dataType)
            {
                case GeneralDataType.Boolean:
                    return new List<Comparisons> { Comparisons.Equals, Comparisons.NotEquals };
                case GeneralDataType.Text:
                    return new List<Comparisons> { Comparisons.Equals, Comparisons.NotEquals, Comparisons.Like, Comparisons.BeginsWith, Comparisons.IsNull, Comparisons.IsNotNull };
                default:
                    return new List<Comparisons> { Comparisons.Equals, Comparisons.NotEquals, Comparisons.LessThan, Comparisons.LessThanOrEqual,
                        Comparisons.GreaterThan, Comparisons.GreaterThanOrEqual, Comparisons.IsNull, Comparisons.IsNotNull };
            }
        }

        public static Comparisons GetDefaultComparison(GeneralDataType dataType)
        {
            return dataType == GeneralDataType.Text ? Comparisons.Like : Comparisons.Equals;
        }

        private static readonly Dictionary<Comparisons, string> s_comparisonTexts = new Dictionary<Comparisons, string>
        {
            { Comparisons.Equals, "is equal to" }, { Comparisons.NotEquals, "is not equal to" },
            { Comparisons.LessThan, "is less than" }, { Comparisons.LessThanOrEqual, "is less than or equal to" },
            { Comparisons.GreaterThan, "is greater than" }, { Comparisons.GreaterThanOrEqual, "is greater than or equal to" },
            { Comparisons.Like, "contains" }, { Comparisons.BeginsWith, "begins with" },
            { Comparisons.IsNull, "is empty" }, { Comparisons.IsNotNull, "is not empty" }
        };

        /// <summary>How the comparison reads; dates read before / after.</summary>
        public static string ComparisonToText(GeneralDataType dataType, Comparisons comparison)
        {
            if (dataType == GeneralDataType.Date)
            {
                if (comparison == Comparisons.LessThan) return "is before";
                if (comparison == Comparisons.GreaterThan) return "is after";
            }
            string text;
            return s_comparisonTexts.TryGetValue(comparison, out text) ? text : comparison.ToString();
        }

        public static Comparisons TextToComparison(string text)
        {
            if (text == "is before") return Comparisons.LessThan;
            if (text == "is after") return Comparisons.GreaterThan;
            foreach (var pair in s_comparisonTexts)
                if (pair.Value == text) return pair.Key;
            return Comparisons.Unknown;
        }

        private static readonly string[] s_dateRangeKeyWords =
        {
            Predicate.cLastMonth, Predicate.cLastWeek, Predicate.cYesterday, Predicate.cToday, Predicate.cTomorrow,
            Predicate.cThisWeek, Predicate.cNextWeek, Predicate.cThisMonth, Predicate.cNextMonth
        };

        public static bool IsDateRangeKeyWord(string value)
        {
            return s_dateRangeKeyWords.Contains(value);
        }

        /// <summary>Adds the predicate to the query, joined with And.</summary>
        public static void AddPredicate(Query query, Predicate predicate)
        {
            query.AddPredicate(Query.Conjunctions.And, predicate);
        }

        /// <summary>Adds "column contains keyword", joined with Or to the other keywords.</summary>
        public static void AddTextPredicate(Query query, BaseColumn column, string keyword)
        {
            query.AddPredicate(Query.Conjunctions.Or, new Predicate(column, Comparisons.Like, keyword));
        }

        /// <summary>The query's keywords, one each, as one text (quoted when asked).</summary>
        public static string GetKeywordSet(string keywords, bool quoted)
        {
            var words = (keywords ?? string.Empty).Split(new[] { ' ', ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
            return string.Join(" ", quoted ? words.Select(w => "\"" + w + "\"") : words);
        }

        /// <summary>Whether the item's text column holds HTML (markup the plain text lacks).</summary>
        public static bool HasHtmlContent(Item spItem, string columnName, string textXHtml)
        {
            return !string.IsNullOrEmpty(textXHtml) && Regex.IsMatch(textXHtml, "<[a-zA-Z][^>]*>");
        }

        /// <summary>Relative links (src="/..." and href="/...") become absolute on the item's server.</summary>
        public static string ReplaceRelativeUrl(Item spItem, string textXHtml)
        {
            Uri uri = spItem.DisplayUri;
            if (uri == null || string.IsNullOrEmpty(textXHtml)) return textXHtml;
            string server = uri.GetLeftPart(UriPartial.Authority);
            return Regex.Replace(textXHtml, "(src|href)=\"/", "$1=\"" + server + "/");
        }

        /// <summary>Pictures the notes cannot show (not on the item's server) become their links.</summary>
        public static void ReplaceUnsupportedImgTags(Item spItem, Elnerex.MindManager.Interop.Notes notes)
        {
            string text = notes.TextXHTML;
            if (string.IsNullOrEmpty(text)) return;
            notes.TextXHTML = Regex.Replace(text, "<img[^>]*src=\"([^\"]+)\"[^>]*>", m => m.Groups[1].Value.StartsWith("http", StringComparison.OrdinalIgnoreCase) ? m.Value : "<a href=\"" + m.Groups[1].Value + "\">" + m.Groups[1].Value + "</a>");
            notes.Commit();
        }
    }
}
