/*
 * Writes one topic data value at a time into a document through IDocWriter. ExportValue switches
 * on the item's data type and hands the value to a private exporter; each exporter sets a
 * paragraph style, writes text, images or hyperlinks, and then adds a separator. The separator
 * comes from InsertSemicolon or InsertIconsSemicolon, so each exporter's lastElement and
 * groupItems flags decide whether items are joined by commas, by semicolons or by new paragraphs.
 * When CanUseHiddenInfo allows it, several exporters also write hidden text, or a field holding
 * serialized ExportInfo, for later import. Several exporters change the font color, underline,
 * hidden flag or locale inside RAIIGuard scopes, which apply the change at the start and undo it
 * when the scope ends.
 */
using Elnerex.AddInLibrary;
using Elnerex.AddInLibrary.Data;
using static Elnerex.AddInLibrary.Data.TopicData;
using Elnerex.Data;
using Elnerex.MmWordAddIn.Data;
using Elnerex.MmWordAddIn.Friend;
using Elnerex.MmWordAddIn.Properties;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Icon = Elnerex.AddInLibrary.Data.TopicData.Icon;

namespace Elnerex.MmWordAddIn.Core
{
    /// <summary>
    /// The class holds no mutable static state: its only shared data are the constants and the
    /// serializer settings below, so its methods can be called in any order.
    /// </summary>
    internal static class ExportUtils
    {
        /// <summary>
        /// These prefixes are written as hidden text after each resource name by ExportResources,
        /// for example " Rate:50" followed by the rate unit entry.
        /// </summary>
        internal const string cResourceRatePrefix = "Rate:";
        internal const string cResourceRateUnitPrefix = "RateUnit:";
        internal const string cResourceLoadPrefix = "Load:";

        /// <summary>
        /// This is the first word of the field code written by SaveExportInfo, and the serialized
        /// ExportInfo follows it after one space.
        /// </summary>
        internal const string cFieldPrivate = "PRIVATE";

        /// <summary>
        /// Stored as the SubType of a dependency's ExportInfo, which is otherwise marked as a
        /// Relationship in the same way as the plain relationships written by ExportRelationship.
        /// </summary>
        internal const string cDependencyExportLabel = "Dependency";

        /// <summary>
        /// Buffer size used both for the attachment file stream and for the copy into it in
        /// ExportAttachments.
        /// </summary>
        private const int c_bufferSize = 4 * 1024; // 4KB

        /// <summary>
        /// With these settings null properties are left out and no indentation is written, so the
        /// JSON stays on one line inside the field code.
        /// </summary>
        private static readonly Newtonsoft.Json.JsonSerializerSettings
            c_serializeSettings = new Newtonsoft.Json.JsonSerializerSettings()
            {
                NullValueHandling = NullValueHandling.Ignore,
                Formatting = Newtonsoft.Json.Formatting.None
            };


        /// <summary>
        /// Exports a map topic data to the specified word document.
        /// </summary>
        /// <param name="writer">The writer of the document.</param>
        /// <param name="dataValue">The data to export to doc.</param>
        /// <param name="map">The map reader</param>
        /// <param name="topic">The topic reader</param>
        /// <param name="settings">The export settings.</param>
        /// <param name="bookmarks">Bookmarks set</param>
        /// <param name="canUseCustomStyle">if false, there will not custom styles set in exported text</param>
        /// <returns>
        /// True if exported successfully, otherwise False.
        /// </returns>
        internal static bool ExportValue(IDocWriter writer, DataValueProperty dataValue, IMapReader map, 
            ITopicReader topic, ExportSettings settings, HashSet<string> bookmarks, bool canUseCustomStyle = true)
        {
            bool result = true;
            // Any exception from a cast or an exporter is caught and reported as false; text
            // written before the failure stays in the document, because nothing here removes it.
            try
            {
                // dataValue carries both the value and its DataItem, so a null dataValue or a null
                // DataItem throws here and the method returns false.
                object value = dataValue.Value;
                var exportType = dataValue.DataItem.Type;
                // The value's runtime type must match the item type. Direct casts such as
                // (Priority), (int) and (double) throw on a mismatch or on null, while the 'as'
                // casts turn a mismatch into null, which is then passed on to the exporter.
                switch (exportType)
                {
                    case ExportDataItemType.TaskPriority:
                        ExportTaskPriority(writer, map, (Priority)value, settings, canUseCustomStyle);
                        break;
                    case ExportDataItemType.TaskProgress:
                        ExportTaskProgress(writer, map, (int)value, settings, canUseCustomStyle);
                        break;
                    case ExportDataItemType.TaskDependency:
                        // topic.Id identifies the exported topic, and that id decides which side
                        // of the dependency the topic is on.
                        ExportDependency(writer, value as TaskInfo.Dependency, topic.Id, settings, bookmarks);
                        break;
                    case ExportDataItemType.Icon:
                        ExportIcons(writer, map, topic, value as List<Icon>, settings, canUseCustomStyle);
                        break;
                    case ExportDataItemType.Tag:
                        var tags = value as List<string>;
                        // When tags is null, lastIndex is 0, the ?. call skips the loop, and only
                        // the Tag style is set. For ["a","b"], Paragraph layout gives "a, b; ",
                        // Table layout gives "a, b", and List layout gives "a, b" followed by a
                        // paragraph end.
                        int lastIndex = tags?.Count() - 1 ?? 0;
                        StyleUtils.SetParagraphStyle(writer, CustomStyle.Tag, settings);
                        tags?.ForEach((tag, index) =>
                        {
                            writer.AddText(tag);
                            InsertSemicolon(writer, settings, lastIndex == index, true);
                        });
                        break;
                    case ExportDataItemType.Hyperlink:
                        ExportHyperlink(writer, map, value as Hyperlink, settings, bookmarks);
                        break;
                    case ExportDataItemType.Attachment:
                        ExportAttachments(writer, topic, settings, value as IEnumerable<AttachmentInfo>);
                        break;
                    case ExportDataItemType.Property:
                        ExportProperty(writer, value as Property, settings);
                        break;
                    case ExportDataItemType.Comments:
                        ExportComments(writer, value as IEnumerable<Comment>, dataValue.DataItem.Title, settings);
                        break;
                    case ExportDataItemType.Relationship:
                        ExportRelationship(writer, map, value as RelationshipInfo, topic.Id, settings, bookmarks);
                        break;
                    case ExportDataItemType.TaskStartDate:
                    case ExportDataItemType.TaskDueDate:
                        ExportDate(writer, value as DateTime?, settings,
                            dataValue.DataItem.Type == ExportDataItemType.TaskStartDate
                            ? CustomStyle.StartDate : CustomStyle.EndDate);
                        break;
                    case ExportDataItemType.TaskDuration:
                    case ExportDataItemType.TaskEffort:
                        ExportDuration(writer, (double)value, settings,
                            dataValue.DataItem.Type == ExportDataItemType.TaskDuration
                            ? CustomStyle.Duration : CustomStyle.Effort);
                        break;
                    case ExportDataItemType.TaskGeneralCost:
                    case ExportDataItemType.TaskResourceCost:
                    case ExportDataItemType.TaskTotalCost:
                        ExportCost(writer, dataValue, settings);
                        break;
                    case ExportDataItemType.TaskMilestone:
                        ExportStringValue(writer, dataValue, settings);
                        break;
                    case ExportDataItemType.TaskResource:
                        ExportResources(writer, dataValue, settings);
                        break;
                    // Nothing is written here for these two types, and the method still returns
                    // true.
                    case ExportDataItemType.Topic:
                    case ExportDataItemType.Notes:
                        //Plain text common behavior
                        break;
                    // Any other type whose value is a string is written as plain text, with the
                    // style from ToCustomStyle if there is one; a value that is not a string is
                    // dropped without error.
                    default:
                        if (value is string)
                        {
                            //custom data item, we should just export it as a string
                            ExportStringValue(writer, dataValue, settings);
                        }
                        break;
                }
            }
            catch (Exception)
            {
                result = false;
            }
            return result;
        }


        /// <summary>
        /// Writes a hyperlink as blue, single-underlined text, or writes plain text when the link
        /// is a bookmark whose target is not in bookmarks. A null bookmarks set counts as
        /// containing every target, so in that case the link is always written.
        /// </summary>
        internal static void InsertHyperlink(IDocWriter writer, string displayText, string url, bool isBookmark,
            ExportSettings settings, HashSet<string> bookmarks = null)
        {
            // target topic wasn't exported
            if (isBookmark && !(bookmarks?.Contains(url) ?? true))
            {
                writer.AddText(displayText);
            }
            else
            {
                // The current color and underline are kept so that the guard can restore them
                // after the link, leaving the text that follows unaffected.
                var color = writer.CurrentFont.Color;
                var underline = writer.CurrentFont.Underline;
                using (new RAIIGuard(
                    () =>
                    {
                        writer.CurrentFont.Color = Color.Blue;
                        writer.CurrentFont.Underline = Underline.Single;
                    },
                    () =>
                    {
                        writer.CurrentFont.Color = color;
                        writer.CurrentFont.Underline = underline;
                    }))
                {
                    writer.InsertHyperlink(displayText, url, isBookmark);
                }
            }
        }

        /// <summary>
        /// Wraps the already formatted number in the resource format for the unit. For example,
        /// "2.5" with Hours gives the hours format with "2.5" at {0}. A unit that is not listed
        /// yields an empty string, so the number is lost.
        /// </summary>
        internal static string GetFormattedDuration(TaskDurationUnit durationUnit, string text)
        {
            string result = string.Empty;
            switch (durationUnit)
            {
                case TaskDurationUnit.Minutes:
                    result = String.Format(Resources.TaskDurationMinutesFormat, text);
                    break;
                case TaskDurationUnit.Hours:
                    result = String.Format(Resources.TaskDurationHoursFormat, text);
                    break;
                case TaskDurationUnit.Days:
                    result = String.Format(Resources.TaskDurationDaysFormat, text);
                    break;
                case TaskDurationUnit.Weeks:
                    result = String.Format(Resources.TaskDurationWeeksFormat, text);
                    break;
                case TaskDurationUnit.Months:
                    result = String.Format(Resources.TaskDurationMonthFormat, text);
                    break;
            }
            return result;
        }

        /// <summary>
        /// Picks the resource sentence for a dependency type, seen from either the predecessor side
        /// or the successor side. Any other type gives an empty string, which makes
        /// ExportDependency write nothing.
        /// </summary>
        internal static string GetDependencyDescription(TaskDependency dependency, bool isPredecessor)
        {
            string resourceString = string.Empty;
            switch (dependency)
            {
                case TaskDependency.FinishToStart:
                    resourceString = isPredecessor ?
                        Resources.DependencyFtSPredecessor : Resources.DependencyFtSSuccessor;
                    break;
                case TaskDependency.StartToFinish:
                    resourceString = isPredecessor ?
                        Resources.DependencyStFPredecessor : Resources.DependencyStFSuccessor;
                    break;
                case TaskDependency.StartToStart:
                    resourceString = isPredecessor ?
                        Resources.DependencyStSPredecessor : Resources.DependencyStSSuccessor;
                    break;
                case TaskDependency.FinishToFinish:
                    resourceString = isPredecessor ?
                        Resources.DependencyFtFPredecessor : Resources.DependencyFtFSuccessor;
                    break;
            }
            return resourceString;
        }

        /// <summary>
        /// Splits a format string at the {0}, {1} and {2} placeholders and drops empty pieces. For
        /// example, "before {0} after" gives "before " and " after", and a format that starts or
        /// ends with a placeholder yields no empty piece at that end. A null format gives no parts.
        /// </summary>
        internal static IEnumerable<string> GetResourceStringParts(string formatString)
        {
            return (formatString ?? string.Empty).Split(new[] { "{0}", "{1}", "{2}" }, 
                StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Returns the label shown before the other end of a relationship: the predecessor label
        /// when the exported topic is the relationship's first object, otherwise the successor
        /// label.
        /// </summary>
        internal static string GetRelationshipLabel(bool isPredecessor)
        {
            return isPredecessor ?
                Resources.RelationshipPredecessorLabel : Resources.RelationshipSuccessorLabel;
        }

        /// <summary>
        /// Rewrites a hyperlink whose SubAddress is an xpointer to a topic id. With no Address,
        /// SubAddress is reduced to the bare id. Otherwise the id is decoded to a GUID, Address
        /// becomes a map URI built by PathToUrl, and SubAddress is cleared. A null SubAddress, or
        /// one with any other start, leaves the hyperlink unchanged.
        /// </summary>
        internal static void FixHyperlinkToTopic(IMapReader mapReader, FieldHyperlink hyperlink)
        {
            const string c_xpointerLinkToTopicPrefix = "xpointer(/descendant-or-self::ap:Topic[@OId='";

            if (hyperlink.SubAddress?.StartsWith(c_xpointerLinkToTopicPrefix, StringComparison.OrdinalIgnoreCase) ?? false)
            {
                // extracting topic id from such string: xpointer(/descendant-or-self::ap:Topic[@OId='BpKPYH+MLUC1LaH31+ziLQ']) wdAnchorTypeTopic
                int endOfOIdIndex = hyperlink.SubAddress.IndexOf('\'', c_xpointerLinkToTopicPrefix.Length);
                string topicId = endOfOIdIndex > 0 ?
                    hyperlink.SubAddress.Substring(c_xpointerLinkToTopicPrefix.Length, endOfOIdIndex - c_xpointerLinkToTopicPrefix.Length) :
                    hyperlink.SubAddress.Substring(c_xpointerLinkToTopicPrefix.Length);

                if (string.IsNullOrEmpty(hyperlink.Address))
                {
                    hyperlink.SubAddress = topicId;
                }
                else
                {
                    // An id that decodes to the empty GUID leaves both Address and SubAddress as
                    // they were.
                    Guid topicGuid = GuidUtilities.GuidFromBase64(topicId);
                    if (!GuidUtilities.IsEmpty(topicGuid))
                    {
                        string curAddress = hyperlink.Address;
                        // A relative address is resolved against the map's path, or against the
                        // current hyperlink base when Path is empty; curAddress receives whatever
                        // TryMakeFullPath produces.
                        if (!FileUtilities.IsAbsolutePath(hyperlink.Address))
                        {
                            FileUtilities.TryMakeFullPath(string.IsNullOrEmpty(mapReader.Path) ?
                                mapReader.CurrentHyperlinkBase : mapReader.Path, hyperlink.Address, out curAddress);
                        }
                        hyperlink.Address = PathToUrl(curAddress, topicGuid);
                        hyperlink.SubAddress = null;
                    }
                }
            }
        }

        /// <summary>
        /// Writes the ExportInfo as JSON inside a field whose code is "PRIVATE" plus a space plus
        /// the JSON and whose result text is empty, then returns the inserted field.
        /// </summary>
        internal static Field SaveExportInfo(ExportInfo exportInfo, IDocWriter writer)
        {
            string json = JsonConvert.SerializeObject(exportInfo, c_serializeSettings);
            return writer.InsertField($"{cFieldPrivate} {json}", string.Empty);
        }

        /// <summary>
        /// Hidden data is written only when both flags are set: the settings must allow hidden info
        /// and the template must keep the map style.
        /// </summary>
        internal static bool CanUseHiddenInfo(ExportSettings settings)
        {
            return settings.AllowHiddenInfo && settings.TemplateStyle.UseMapStyle;
        }

        /// <summary>
        /// Inserts the image as a square whose width and height both equal the current font size,
        /// so its size follows the surrounding text.
        /// </summary>
        private static Shape ExportImage(IDocWriter writer, Stream image)
        {
            double imageSize = writer.CurrentFont.Size;
            return writer.AddImage(image, imageSize, imageSize);
        }

        /// <summary>
        /// Writes the priority as an icon, as text, or as both, then adds an icon separator that
        /// marks it as the last element.
        /// </summary>
        private static void ExportTaskPriority(IDocWriter writer, IMapReader map, Priority priority, ExportSettings settings, bool canUseCustomStyle = true)
        {
            // Both flags default to true when settings or IconsStyleInfo is null, so icon and text
            // are then both written.
            var hasText = settings?.IconsStyleInfo?.RepresentationType.HasFlag(IconsRepresentation.Text) ?? true;
            var hasIcon = settings?.IconsStyleInfo?.RepresentationType.HasFlag(IconsRepresentation.Image) ?? true;
            if (canUseCustomStyle)
            {
                // isPrefix is true when icons go before or after the topic text rather than next
                // to it; it is passed with the Priority style to SetParagraphStyle.
                bool isPrefix = settings.IconsStyleInfo.IconsPosition.Equals(IconsLayout.AfterTopicText) ||
                                settings.IconsStyleInfo.IconsPosition.Equals(IconsLayout.BeforeTopicText);
                StyleUtils.SetParagraphStyle(writer, CustomStyle.Priority, settings, isPrefix);
            }

            if (hasIcon)
            {
                // The icon stream is disposed right after the image is inserted.
                using (Stream icon = map.GetPriorityIconImage(priority))
                {
                    ExportImage(writer, icon);
                    if (hasText)
                    {
                        // A space separates the icon from the text only when both are shown.
                        writer.AddText(" ");
                    }
                }
            }

            if (hasText)
            {
                string priorityString = ConversionUtils.PriorityToString(priority);
                writer.AddText(priorityString);
            }

            InsertIconsSemicolon(writer, settings, true);
        }

        /// <summary>
        /// Uses the same layout as ExportTaskPriority, but with the progress icon and a resource
        /// text built from the progress number.
        /// </summary>
        private static void ExportTaskProgress(IDocWriter writer, IMapReader map, int progress, ExportSettings settings, bool canUseCustomStyle = true)
        {
            var hasText = settings?.IconsStyleInfo?.RepresentationType.HasFlag(IconsRepresentation.Text) ?? true;
            var hasIcon = settings?.IconsStyleInfo?.RepresentationType.HasFlag(IconsRepresentation.Image) ?? true;
            if (canUseCustomStyle)
            {
                bool isPrefix = settings.IconsStyleInfo.IconsPosition.Equals(IconsLayout.AfterTopicText) ||
                                settings.IconsStyleInfo.IconsPosition.Equals(IconsLayout.BeforeTopicText);
                StyleUtils.SetParagraphStyle(writer, CustomStyle.Progress, settings, isPrefix);
            }
            if (hasIcon)
            {
                using (Stream icon = map.GetProgressIconImage(progress))
                {
                    ExportImage(writer, icon);
                    if (hasText)
                    {
                        writer.AddText(" ");
                    }
                }
            }

            if (hasText)
            {
                // Values outside 0 to 100 are written as 0. For example, 150 and -1 both fill the
                // format with 0, while 40 fills it with 40.
                string progressString = string.Format(
                    Resources.ProgressNumber, progress >= 0 && progress <= 100 ? progress : 0);
                writer.AddText(progressString);
            }

            InsertIconsSemicolon(writer, settings, true);
        }

        /// <summary>
        /// Writes a task dependency as a sentence around a bookmark link to the other task. When
        /// the exported topic is Object1 it counts as the predecessor, and the link points at
        /// Object2 and shows Object2's text; otherwise the link points at Object1.
        /// </summary>
        private static void ExportDependency(IDocWriter writer, TaskInfo.Dependency dependency, string srcTopicId, ExportSettings settings, HashSet<string> bookmarks)
        {
            bool isPredecessor = srcTopicId == dependency.Object1Id;
            var parts = GetResourceStringParts(GetDependencyDescription(dependency.Type, isPredecessor));
            // With no parts, which happens for an unknown dependency type, nothing is written, not
            // even a separator.
            if (parts.Any())
            {
                StyleUtils.SetParagraphStyle(writer, CustomStyle.Dependency, settings);
                // The locale is set directly rather than inside a guard, so it stays in effect for
                // the text written after this item.
                writer.CurrentFont.LocaleId = CultureInfo.CurrentUICulture.LCID;
                // inserting text part before hyperlink
                writer.AddText(parts.First());
                // insert hyperlink
                string text = isPredecessor ? dependency.Object2Text : dependency.Object1Text;
                string targetLink = isPredecessor ? dependency.Object2Id : dependency.Object1Id;
                InsertHyperlink(writer, text, targetLink, true, settings, bookmarks);
                // inserting text part after hyperlink
                parts.Skip(1).ForEach(part => writer.AddText(part));
                // The hidden field always records Object1 as Parent and Object2 as PointTo,
                // whichever side the exported topic is on, and it marks the entry with the
                // dependency label.
                if (CanUseHiddenInfo(settings))
                {
                    // add hidden info for maps import
                    SaveExportInfo(new ExportInfo
                    {
                        MapObjectType = MapObjectType.Relationship,
                        SubType = cDependencyExportLabel,
                        Id = dependency.Id,
                        Parent = dependency.Object1Id,
                        PointTo = dependency.Object2Id
                    }, writer);
                }

                InsertSemicolon(writer, settings, true);
            }
        }

        /// <summary>
        /// Writes each icon as an image, a name, or both, and when hidden info is allowed it adds
        /// the icon's signature as hidden text after "; ". Separators come from
        /// InsertIconsSemicolon, with the last icon flagged. A null icons list throws at Count, and
        /// ExportValue then returns false.
        /// </summary>
        private static void ExportIcons(IDocWriter writer, IMapReader map, ITopicReader topic, List<Icon> icons, ExportSettings settings, bool canUseCustomStyle = true)
        {
            if (canUseCustomStyle)
            {
                bool isPrefix = settings.IconsStyleInfo.IconsPosition.Equals(IconsLayout.AfterTopicText) ||
                                settings.IconsStyleInfo.IconsPosition.Equals(IconsLayout.BeforeTopicText);
                StyleUtils.SetParagraphStyle(writer, CustomStyle.Icon, settings, isPrefix);
            }

            int lastIndex = icons.Count - 1;

            bool hasIcon = settings?.IconsStyleInfo?.RepresentationType.HasFlag(IconsRepresentation.Image) ?? true;
            bool hasText = settings?.IconsStyleInfo?.RepresentationType.HasFlag(IconsRepresentation.Text) ?? true;

            icons.ForEach((icon, index) =>
            {
                if (hasIcon)
                {
                    // DataUtils.GetIconImage resolves the image from the map, the topic id and the
                    // icon, and the stream is disposed once the image is inserted.
                    using (Stream iconImage = DataUtils.GetIconImage(map, topic.Id, icon))
                    {
                        ExportImage(writer, iconImage);
                        if (hasIcon & hasText)
                        {
                            writer.AddText(" ");
                        }
                    }
                }
                if (hasText)
                {
                    writer.AddText(icon.Name);
                }
                if (CanUseHiddenInfo(settings))
                {
                    // The guard turns the hidden flag on for the signature and afterwards sets it
                    // to false, rather than back to its earlier value.
                    using (new RAIIGuard(() => writer.CurrentFont.Hidden = true,
                        () => writer.CurrentFont.Hidden = false))
                    {
                        writer.AddText("; ");
                        writer.AddText(icon.Signature);
                    }
                }

                InsertIconsSemicolon(writer, settings, index == lastIndex);
            });
        }

        /// <summary>
        /// Writes a topic hyperlink. Links to topics in this map become bookmarks on the target
        /// topic id. Other links become file or web addresses, which are turned into map URIs when
        /// the target topic id decodes to a non-empty GUID.
        /// </summary>
        private static void ExportHyperlink(IDocWriter writer, IMapReader map, Hyperlink link, ExportSettings settings, HashSet<string> bookmarks)
        {
            bool isBookmark = DataUtils.IsLinkToLocalTopic(link);

            string address = string.Empty;
            if (isBookmark)
            {
                // if link points to a topic from the same maps, export it as a bookmark
                address = link.TargetTopicId;
            }
            else
            {
                // Url is used unless it is empty or the link targets a topic, in which case
                // Address is taken instead.
                string sourceAddress = string.IsNullOrEmpty(link.Url) || DataUtils.IsLinkToTopic(link) ? link.Address : link.Url;
                if (FileUtilities.IsAbsolutePath(sourceAddress))
                {
                    address = sourceAddress;
                }
                else
                {
                    // A relative address is made full against the map's path, falling back to the
                    // current hyperlink base when Path is empty; address receives whatever
                    // TryMakeFullPath gives back.
                    FileUtilities.TryMakeFullPath(string.IsNullOrEmpty(map.Path) ? map.CurrentHyperlinkBase : 
                        map.Path, sourceAddress, out address);
                }

                if (!string.IsNullOrEmpty(link.TargetTopicId))
                {
                    Guid topicGuid = GuidUtilities.GuidFromBase64(link.TargetTopicId);
                    if (!GuidUtilities.IsEmpty(topicGuid))
                    {
                        address = PathToUrl(address, topicGuid);
                    }
                }
            }

            StyleUtils.SetParagraphStyle(writer, CustomStyle.Hyperlink, settings);
            InsertHyperlink(writer, link.Name, address, isBookmark, settings, bookmarks);
            // Hyperlinks are written as grouped last elements, so each one ends with "; " in
            // Paragraph layout, with a paragraph end in List layout, and with nothing in Table
            // layout.
            InsertSemicolon(writer, settings, true, true);
        }

        /// <summary>
        /// Turns a local or network path into a map URI with the topic GUID as its fragment. For
        /// C:\Maps\a b.mmap it gives the triple-slash prefix, then "C:/Maps/a%20b.mmap#oid=", then
        /// the GUID in braces and upper case. A UNC path such as \\srv\share\m gets the shorter
        /// prefix followed by //srv/share/m. Paths of two characters or fewer, and paths of any
        /// other form, come back unchanged.
        /// </summary>
        static string PathToUrl(string localPath, Guid guid)
        {
            string result = localPath;
            if ((localPath?.Length ?? 0) > 2)
            {
                string uriPrefix = string.Empty;
                if (char.IsLetter(localPath[0]) && localPath[1] == ':')
                {
                    // map is located on logical drive
                    uriPrefix = "mj-map:///";
                }
                else if (localPath.Substring(0, 2) == @"\\")
                {
                    // network path
                    uriPrefix = "mj-map:";
                }
                if (!string.IsNullOrEmpty(uriPrefix))
                {
                    // Backslashes become slashes before escaping, so spaces and other characters
                    // not allowed in a URI are percent-encoded while the slashes stay as they are.
                    string escapedLocalPath = Uri.EscapeUriString(localPath.Replace('\\', '/'));
                    result = $"{uriPrefix}{escapedLocalPath}#oid={guid.ToString("B").ToUpper()}";
                }
            }
            return result;
        }

        /// <summary>
        /// Exports topic attachments.
        /// </summary>
        /// <remarks>
        /// Each attachment is exported as a link to the relevant file. Attachment files are copied to 
        /// a directory named after the result file followed by the attachments folder suffix.
        /// If this directory doesn't exists, it will be created.
        /// </remarks>
        /// <param name="writer">The doc writer.</param>
        /// <param name="topic">The attachment keeper.</param>
        /// <param name="settings">The export settings.</param>
        /// <param name="attachments">The attachments.</param>
        private static void ExportAttachments(IDocWriter writer, ITopicReader topic, ExportSettings settings, IEnumerable<AttachmentInfo> attachments)
        {
            // The folder name is the result file path plus " - " plus the resource suffix.
            // CreateDirectory creates the folder when it is missing and returns the existing one
            // otherwise.
            string folder = settings.ResultFile + " - " + Resources.AttachmentsFolderSuffix;
            if (Directory.CreateDirectory(folder).Exists)
            {
                // lastIndex is 0 for null attachments, and the ?. call then skips the loop.
                int lastIndex = attachments?.Count() - 1 ?? 0;
                attachments?.ForEach((info, index) =>
                {
                    using (Stream stream = topic.GetAttachment(info.Id))
                    {
                        //Check and create unique file name
                        string fileName = FileUtilities.MakeUniqueFilename(folder, info.FileName);

                        // Each copy gets a unique name in the folder, so attachments with the same
                        // file name do not overwrite each other. The stream is opened for
                        // asynchronous writes with the 4 KB buffer.
                        using (var fileStream = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.Read, c_bufferSize, true))
                        {
                            // The copy starts first and runs while the hyperlink and separator are
                            // written. The link targets the full path of the copy but shows the
                            // original file name.
                            Task task = stream.CopyToAsync(fileStream, c_bufferSize);

                            StyleUtils.SetParagraphStyle(writer, CustomStyle.Attachments, settings);
                            InsertHyperlink(writer, info.FileName, fileName, false, settings);
                            InsertSemicolon(writer, settings, index == lastIndex, false);

                            // Waiting before the using blocks end keeps both streams open until
                            // the copy finishes; a failed copy throws here, and ExportValue
                            // returns false.
                            task.Wait();
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Writes a property value according to its format under the Property style, then a
        /// separator. Formats that are not listed write no text but still get the separator.
        /// </summary>
        private static void ExportProperty(IDocWriter writer, Property property, ExportSettings settings)
        {
            StyleUtils.SetParagraphStyle(writer, CustomStyle.Property, settings);
            switch (property.Format)
            {
                case PropertyFormat.HyperlinkPropertyValue:
                    // The display value is used both as the link text and as the link target.
                    InsertHyperlink(writer, property.DisplayValue, property.DisplayValue, false, settings);
                    break;
                case PropertyFormat.ColorPropertyValue:
                    if (!string.IsNullOrEmpty(property.DisplayValue))
                    {
                        // A color display value such as FF0000 is written as #FF0000, and an empty
                        // one writes nothing.
                        string colorString = "#" + property.DisplayValue;
                        writer.AddText(colorString);
                    }
                    break;
                case PropertyFormat.NumericPropertyValue:
                    // The raw value is formatted with the current culture, so 1.5 may come out as
                    // 1,5.
                    writer.AddText(String.Format("{0}", property.Value));
                    break;
                case PropertyFormat.RichTextPropertyValue:
                    if (property.Value != null)
                    {
                        var stringValue = property.Value.ToString();
                        // Outside Paragraph layout each line break becomes a space, so "a\r\nb\nc"
                        // becomes "a b c". CRLF is replaced first so that it yields one space, not
                        // two.
                        if (settings.TopicLayout != TopicInfoLayout.Paragraph)
                        {
                            // replace end of lines with whitespaces to show a text value as single line in a doc
                            stringValue = stringValue.Replace("\r\n", " ");
                            stringValue = stringValue.Replace('\n', ' ');
                        }
                        writer.AddText(stringValue ?? "");
                    }
                    break;
                case PropertyFormat.TextPropertyValue:
                case PropertyFormat.DatePropertyValue:
                case PropertyFormat.DateTimePropertyValue:
                case PropertyFormat.TimePropertyValue:
                case PropertyFormat.BooleanPropertyValue:
                case PropertyFormat.ListPropertyValue:
                case PropertyFormat.TabUrlPropertyValue:

                case PropertyFormat.MsProjectId:
                case PropertyFormat.MmlId:
                case PropertyFormat.Reference:
                case PropertyFormat.FileReference:
                    //Text is exported as displayed
                    writer.AddText(property.DisplayValue ?? "");
                    break;
            }
            InsertSemicolon(writer, settings, true, false);
        }

        /// <summary>
        /// Writes each non-blank comment as its text followed by a header holding the author, the
        /// email or "-", and the date. An empty list writes nothing. A null list gives lastIndex 0,
        /// but the ?. call then skips the loop.
        /// </summary>
        private static void ExportComments(IDocWriter writer, IEnumerable<Comment> comments, string title, ExportSettings settings)
        {
            int lastIndex = comments?.Count() - 1 ?? 0;
            if (lastIndex >= 0)
            {
                // The group title is repeated before every comment after the first only when
                // comments have a prefix, the layout is List and the order is not the default.
                // Otherwise groupName is empty and no title is written.
                string groupName = StyleUtils.HasPrefix(ExportDataItemType.Comments, settings) &&
                                   settings.TopicLayout == TopicInfoLayout.List &&
                                   !settings.OrderInfo.IsDefaultOrder ? title : string.Empty;
                comments?.ForEach((comment, index) =>
                {
                    if (!string.IsNullOrWhiteSpace(comment.Text))
                    {
                        if (index > 0 && !string.IsNullOrEmpty(groupName))
                        {
                            StyleUtils.SetParagraphStyle(writer, CustomStyle.TopicInfo, settings);
                            writer.AddText(groupName);
                            writer.AddText(": ");
                        }
                        StyleUtils.SetParagraphStyle(writer, CustomStyle.CommentContent, settings);
                        // Paragraph layout keeps inner line breaks, while other layouts join the
                        // lines with spaces. Because the text is not blank, the trimmed value
                        // always has a last character.
                        string value = settings.TopicLayout == TopicInfoLayout.Paragraph ?
                            comment.Text.Trim() : GeneralUtils.RemoveNewLines(comment.Text.Trim(), " ");
                        // Text that does not end in punctuation gets a full stop, so "Done"
                        // becomes "Done." while "Done!" stays as it is.
                        if (!char.IsPunctuation(value[value.Length - 1]))
                        {
                            value += ".";
                        }
                        writer.AddText(value);

                        if (writer.CurrentParagraph.IsInTable && settings.TemplateStyle.UseMapStyle)
                        {
                            // The paragraph is captured before EndParagraph, so MoveTo can return
                            // the writer to it before the header style is applied.
                            var paragraph = writer.CurrentParagraph;
                            writer.EndParagraph();
                            writer.MoveTo(paragraph);
                        }

                        StyleUtils.SetParagraphStyle(writer, CustomStyle.CommentHeader, settings);

                        var curLcid = CultureInfo.CurrentCulture.LCID;
                        var fontLcid = writer.CurrentFont.LocaleId;
                        using (new RAIIGuard(
                            // setting locale of current text to the current user's culture 
                            // to avoid incorrect date formatting in different cultures
                            () => { if (fontLcid != curLcid) writer.CurrentFont.LocaleId = curLcid; },
                            () => { if (fontLcid != curLcid) writer.CurrentFont.LocaleId = fontLcid; }))
                        {
                            // An empty email is shown as "-", so the header always has three
                            // space-separated parts.
                            var email = string.IsNullOrEmpty(comment.Email) ? "-" : comment.Email;
                            writer.AddText($" {comment.Author} {email} {comment.Date}");
                            // Because the date is written inside the guard, it is formatted under
                            // the current culture's locale.
                            InsertSemicolon(writer, settings, index == lastIndex, false);
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Writes a relationship as an optional name, a predecessor or successor label, and a
        /// bookmark link to the other end, whose text comes from GetRelationshipPointInfo. A null
        /// relationship writes nothing, not even a separator.
        /// </summary>
        private static void ExportRelationship(IDocWriter writer, IMapReader mapReader, RelationshipInfo relationship, string srcTopicId, ExportSettings settings, HashSet<string> bookmarks)
        {
            if (relationship != null)
            {
                // A name such as "Uses" gives "Uses - " before the label, and an empty name adds
                // nothing.
                string name = string.IsNullOrEmpty(relationship.Name) ? 
                    string.Empty : relationship.Name + " - ";
                bool isPredecessor = relationship.Object1Id == srcTopicId;
                string prefix = GetRelationshipLabel(isPredecessor);
                string relationshipPoint = isPredecessor ? relationship.Object2Id : relationship.Object1Id;

                string pointInfo = GetRelationshipPointInfo(mapReader, relationshipPoint);

                StyleUtils.SetParagraphStyle(writer, CustomStyle.Relationship, settings);
                writer.CurrentFont.LocaleId = CultureInfo.CurrentUICulture.LCID;

                writer.AddText(name + prefix + " ");
                InsertHyperlink(writer, pointInfo, relationshipPoint, true, settings, bookmarks);
                // As with dependencies, the hidden field stores Object1 as Parent and Object2 as
                // PointTo whichever side the topic is on, but here no SubType is set.
                if (CanUseHiddenInfo(settings))
                {
                    SaveExportInfo(new ExportInfo()
                    {
                        MapObjectType = MapObjectType.Relationship,
                        Id = relationship.Id,
                        Parent = relationship.Object1Id,
                        PointTo = relationship.Object2Id
                    }, writer);
                }
                InsertSemicolon(writer, settings, true, false);
            }
        }

        /// <summary>
        /// Finds the map object by id and returns its display text: the topic's text, the
        /// background object's name, or the boundary format filled with the parent topic's text. A
        /// missing object, or an object of another type, gives an empty string, and the link is
        /// then written with empty display text.
        /// </summary>
        private static string GetRelationshipPointInfo(IMapReader mapReader, string pointId)
        {
            string result = string.Empty;
            using (var point = mapReader.FindMapObject(pointId))
            {
                switch (point?.MapObjectType)
                {
                    case MapObjectType.Topic:
                        result = (point as ITopicReader).Text;
                        break;
                    case MapObjectType.Background:
                        result = (point as IBackgroundObject).Name;
                        break;
                    case MapObjectType.Boundary:
                        // The parent topic reader is disposed after its text is read, just as the
                        // found object itself is.
                        using (var topic = (point as IBoundary).ParentTopic)
                        {
                            result = String.Format(Resources.BoundaryInfoFormat, topic.Text);
                        }
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Writes a date in the current culture's short date pattern. A null date writes an empty
        /// string but still adds the separator.
        /// </summary>
        private static void ExportDate(IDocWriter writer, DateTime? date, ExportSettings settings, CustomStyle style)
        {
            StyleUtils.SetParagraphStyle(writer, style, settings);

            var curLcid = CultureInfo.CurrentCulture.LCID;
            var fontLcid = writer.CurrentFont.LocaleId;
            using (new RAIIGuard(
                // setting locale of current text to the current user's culture 
                // to avoid incorrect date formatting in different cultures
                () => { if (fontLcid != curLcid) writer.CurrentFont.LocaleId = curLcid; }, 
                () => { if (fontLcid != curLcid) writer.CurrentFont.LocaleId = fontLcid; }))
            {
                string result = date.HasValue ? date.Value.ToString("d") : string.Empty;
                writer.AddText(result);
                InsertSemicolon(writer, settings, true, false);
            }
        }

        /// <summary>
        /// Rounds to three decimals and formats with the current culture before wrapping the result
        /// in the unit's format; for example, 2.34567 in Days gives "2.346" inside the days format.
        /// The locale is set directly and is not restored.
        /// </summary>
        private static void ExportDuration(IDocWriter writer, double duration, ExportSettings settings, CustomStyle style)
        {
            StyleUtils.SetParagraphStyle(writer, style, settings);
            string result = Math.Round(duration, 3).ToString();
            result = GetFormattedDuration(settings.Task.DurationUnit, result);
            writer.CurrentFont.LocaleId = CultureInfo.CurrentUICulture.LCID;
            writer.AddText(result);
            InsertSemicolon(writer, settings, true, false);
        }

        /// <summary>
        /// Writes a cost formatted with its currency format and then, when hidden info is allowed,
        /// the raw number as hidden text. The value must be a KeyValuePair of amount and format;
        /// anything else throws, and ExportValue returns false.
        /// </summary>
        private static void ExportCost(IDocWriter writer, DataValueProperty dataValue, ExportSettings settings)
        {
            CustomStyle style = ToCustomStyle(dataValue.DataItem.Type);
            if (style != CustomStyle.None)
            {
                StyleUtils.SetParagraphStyle(writer, style, settings);
            }
            double value = ((KeyValuePair<double, Elnerex.Data.CurrencyFormat>)dataValue.Value).Key;
            Elnerex.Data.CurrencyFormat format = ((KeyValuePair<double, Elnerex.Data.CurrencyFormat>)dataValue.Value).Value;
            string result = FormatUtils.FormatCurrencyValue(value, format);

            var curLcid = CultureInfo.CurrentCulture.LCID;
            var fontLcid = writer.CurrentFont.LocaleId;
            using (new RAIIGuard(
                // setting locale of current text to the current user's culture 
                // to avoid incorrect number formatting in different cultures
                () => { if (fontLcid != curLcid) writer.CurrentFont.LocaleId = curLcid; },
                () => { if (fontLcid != curLcid) writer.CurrentFont.LocaleId = fontLcid; }))
            {
                writer.AddText(result);

                if (CanUseHiddenInfo(settings))
                {
                    // add hidden info for maps importing
                    using (new RAIIGuard(
                        () => writer.CurrentFont.Hidden = true,
                        () => writer.CurrentFont.Hidden = false))
                    {
                        // The raw value is interpolated with the current culture, so 1234.5 is
                        // hidden as "1234.5" or "1234,5" depending on that culture. No space
                        // separates it from the visible amount.
                        result = $"{value}";
                        writer.AddText(result);
                    }
                }

                InsertSemicolon(writer, settings, true, false);
            }
        }

        /// <summary>
        /// Writes resource names joined by ", ", each followed by hidden rate, rate unit and load
        /// entries when hidden info is allowed. A null list throws at Count, and ExportValue then
        /// returns false.
        /// </summary>
        private static void ExportResources(IDocWriter writer, DataValueProperty dataValue, ExportSettings settings)
        {
            var resources = dataValue.Value as List<Resource>;
            CustomStyle style = ToCustomStyle(dataValue.DataItem.Type);
            if (style != CustomStyle.None)
            {
                StyleUtils.SetParagraphStyle(writer, style, settings);
            }

            var curLcid = CultureInfo.CurrentCulture.LCID;
            var fontLcid = writer.CurrentFont.LocaleId;
            using (new RAIIGuard(
                // setting locale of current text to the current user's culture 
                // to avoid incorrect number formatting in different cultures
                () =>  { if (fontLcid != curLcid) writer.CurrentFont.LocaleId = curLcid; },
                () => { if (fontLcid != curLcid) writer.CurrentFont.LocaleId = fontLcid; }))
            {
                int resourcesCount = resources.Count();
                resources.ForEach((res, index) =>
                {
                    writer.AddText(res.Name);
                    if (CanUseHiddenInfo(settings))
                    {
                        using (new RAIIGuard(
                            () => writer.CurrentFont.Hidden = true,
                            () => writer.CurrentFont.Hidden = false))
                        {
                            // The rate unit is written only together with a rate, while the load
                            // is written on its own whenever it has a value.
                            if (res.Rate.HasValue)
                            {
                                writer.AddText($" {cResourceRatePrefix}{res.Rate}");
                                writer.AddText($" {cResourceRateUnitPrefix}{res.RateUnit}");
                            }
                            if (((double?)res.Load).HasValue)
                            {
                                writer.AddText($" {cResourceLoadPrefix}{res.Load}");
                            }
                        }
                    }
                    // No comma follows the last resource; the layout separator is written once,
                    // after the whole list.
                    if (index < resourcesCount - 1)
                    {
                        writer.AddText(", ");
                    }
                });
            }

            InsertSemicolon(writer, settings, true, false);
        }

        /// <summary>
        /// Writes a string value under the style for its type. When ToCustomStyle gives None, as it
        /// does for custom data items, the current style is kept.
        /// </summary>
        private static void ExportStringValue(IDocWriter writer, DataValueProperty dataValue, ExportSettings settings)
        {
            CustomStyle style = ToCustomStyle(dataValue.DataItem.Type);
            if (style != CustomStyle.None)
            {
                StyleUtils.SetParagraphStyle(writer, style, settings);
            }

            writer.AddText(dataValue.Value as string);
            InsertSemicolon(writer, settings, true, false);
        }

        /// <summary>
        /// Inserts a delimiter between elements after the last item added
        /// </summary>
        /// <remarks>
        /// The delimiter inserted depends on the topic layout type.
        /// </remarks>
        /// <param name="writer"></param>
        /// <param name="settings"></param>
        /// <param name="lastElement">True if this is the last element of a given list</param>
        /// <param name="groupItems">True if the item was grouped with the previous one</param>
        private static void InsertSemicolon(IDocWriter writer, ExportSettings settings, bool lastElement, bool groupItems = false)
        {
            // Null settings fall back to the Table layout.
            var layout = settings?.TopicLayout ?? TopicInfoLayout.Table;
            InsertSemicolon(writer, layout, lastElement, groupItems);
        }

        /// <summary>
        /// Inserts a delimiter between elements after the current item
        /// </summary>
        /// <remarks>
        /// The delimiter inserted depends on the topic layout type.
        /// </remarks>
        /// <param name="writer"></param>
        /// <param name="layout">Topic layout</param>
        /// <param name="lastElement">True if this is the last element of a given list</param>
        /// <param name="groupItems">True if the item was grouped with the previous one</param>
        private static void InsertSemicolon(IDocWriter writer, TopicInfoLayout layout, bool lastElement, bool groupItems = false)
        {
            // Table layout writes nothing after the last item, and ", " or a new paragraph after
            // the others. List layout writes ", " between grouped items and a new paragraph in
            // every other case. Paragraph layout writes ", " between grouped items and "; " after
            // the last item or an ungrouped one. Any other layout adds nothing.
            switch (layout)
            {
                case TopicInfoLayout.Table:
                    // Tables use "End of Paragraph" char as a separator
                    if (!lastElement)
                    {
                        if (groupItems)
                        {
                            writer.AddText(", ");
                        }
                        else
                        {
                            writer.EndParagraph();
                        }
                    }
                    break;
                case TopicInfoLayout.List:
                    // Lists use List Bullet style as a separator between items
                    if (groupItems && !lastElement)
                    {
                        writer.AddText(", ");
                    }
                    else
                    {
                        writer.EndParagraph();
                    }
                    break;
                case TopicInfoLayout.Paragraph:
                    // Use semicolons as a separator
                    if (lastElement || !groupItems)
                    {
                        writer.AddText("; ");
                    } else {
                        writer.AddText(", ");
                    }
                    break;
            }
        }

        /// <summary>
        /// Inserts a delimiter after the current icon item
        /// </summary>
        /// <remarks>
        /// The delimiter inserted depends on the icon layout type.
        /// </remarks>
        /// <param name="writer"></param>
        /// <param name="settings"></param>
        /// <param name="lastElement">True if this is the last element of a given list</param>
        private static void InsertIconsSemicolon(IDocWriter writer, ExportSettings settings, bool lastElement)
        {
            // Null settings default to the BeforeTopicText placement.
            var placement = (IconsLayout)(settings?.IconsStyleInfo.IconsPosition ?? IconsLayout.BeforeTopicText);
            switch (placement)
            {
                case IconsLayout.BeforeTopicText:
                case IconsLayout.AfterTopicText:
                    // For icons before or after the topic text, a separator is used after the last
                    // icon or whenever names are shown: Paragraph rules for BeforeTopicText and
                    // List rules for AfterTopicText, always grouped. Between icons shown only as
                    // images, a space is written instead.
                    if (lastElement || settings.IconsStyleInfo.RepresentationType.HasFlag(IconsRepresentation.Text))
                    {
                        var layout = placement == IconsLayout.BeforeTopicText ?
                            TopicInfoLayout.Paragraph : TopicInfoLayout.List;
                        InsertSemicolon(writer, layout, lastElement, true);
                    }
                    else
                    {
                        writer.AddText(" ");
                    }
                    break;
                case IconsLayout.NextToTopicTextTopRight:
                case IconsLayout.NextToTopicTextTopLeft:
                case IconsLayout.NextToTopicTextBottomRight:
                    // Use whitespace as a separator between each icon
                    if (lastElement)
                        break;
                    var sep = settings.IconsStyleInfo.RepresentationType.HasFlag(
                        IconsRepresentation.Text) ? ", " : " ";
                    writer.AddText(sep);
                    break;
            }
        }

        /// <summary>
        /// Maps a data item type to its custom style. Any type that is not listed, such as a custom
        /// data item, gives None, which callers treat as no style change.
        /// </summary>
        private static CustomStyle ToCustomStyle(ExportDataItemType exportType)
        {
            CustomStyle result = CustomStyle.None;
            switch (exportType)
            {
                case ExportDataItemType.Topic:
                    result = CustomStyle.TopicInfo;
                    break;
                case ExportDataItemType.TaskPriority:
                    result = CustomStyle.Priority;
                    break;
                case ExportDataItemType.TaskProgress:
                    result = CustomStyle.Progress;
                    break;
                case ExportDataItemType.TaskStartDate:
                    result = CustomStyle.StartDate;
                    break;
                case ExportDataItemType.TaskDueDate:
                    result = CustomStyle.EndDate;
                    break;
                case ExportDataItemType.TaskDuration:
                    result = CustomStyle.Duration;
                    break;
                case ExportDataItemType.TaskEffort:
                    result = CustomStyle.Effort;
                    break;
                case ExportDataItemType.TaskMilestone:
                    result = CustomStyle.Milestone;
                    break;
                case ExportDataItemType.TaskResource:
                    result = CustomStyle.Resource;
                    break;
                case ExportDataItemType.TaskDependency:
                    result = CustomStyle.Dependency;
                    break;
                case ExportDataItemType.TaskGeneralCost:
                    result = CustomStyle.GeneralCost;
                    break;
                case ExportDataItemType.TaskResourceCost:
                    result = CustomStyle.ResourceCost;
                    break;
                case ExportDataItemType.TaskTotalCost:
                    result = CustomStyle.TotalCost;
                    break;
                case ExportDataItemType.Property:
                    result = CustomStyle.Property;
                    break;
                case ExportDataItemType.Tag:
                    result = CustomStyle.Tag;
                    break;
                case ExportDataItemType.Icon:
                    result = CustomStyle.Icon;
                    break;
                case ExportDataItemType.Hyperlink:
                    result = CustomStyle.Hyperlink;
                    break;
                case ExportDataItemType.Relationship:
                    result = CustomStyle.Relationship;
                    break;
                case ExportDataItemType.Notes:
                    result = CustomStyle.Notes;
                    break;
                case ExportDataItemType.Attachment:
                    result = CustomStyle.Attachments;
                    break;
                case ExportDataItemType.Image:
                    result = CustomStyle.TopicImage;
                    break;
                case ExportDataItemType.Callout:
                    result = CustomStyle.Callout;
                    break;
            }
            return result;
        }
    }
}
