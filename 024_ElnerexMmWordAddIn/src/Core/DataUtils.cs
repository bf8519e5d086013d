/*
 * Collects and shapes mind-map data for export to Word. The gathering helpers choose which topics
 * count: the central topic or its subtopics, floating topics, the selection, and what the filter
 * and export settings allow. The extraction helpers turn one topic's task data, icons, tags,
 * links, attachments, properties, comments, relationships and callouts into a
 * `DataValueProperties` list, then order it by the user's chosen order. A depth-first walk over
 * the chosen branches also gathers the map's distinct icon groups, tag groups and properties for
 * the settings lists. Many map readers are disposable, so each helper disposes the topics it drops
 * and hands the ones it returns to the caller.
 */
using Aspose.Words;
using Elnerex.AddInLibrary;
using Elnerex.AddInLibrary.Data;
using static Elnerex.AddInLibrary.Data.TopicData;
using Elnerex.Data;
using Elnerex.MmWordAddIn.Data;
using Elnerex.MmWordAddIn.Properties;
using Elnerex.Shell;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Elnerex.MmWordAddIn.Core
{
    /// <summary>
    /// Stateless helpers. Each method works only on the map reader, topic and settings passed to
    /// it, so callers may use them in any order.
    /// </summary>
    internal static class DataUtils
    {
        #region Public Methods

        /// <summary>
        /// A map is supported unless `IsSlideDeck` reports a Notebook or Sheet map type.
        /// </summary>
        internal static bool IsMapSupported(this IMapReader map)
        {
            return !IsSlideDeck(map);
        }

        #region Data Gathering

        /// <summary>
        /// A local link has no external address but names a target topic. A link with both an
        /// address and a target id is not local, though `IsLinkToTopic` still accepts it.
        /// </summary>
        internal static bool IsLinkToLocalTopic(Elnerex.AddInLibrary.Data.TopicData.Hyperlink link)
        {
            return string.IsNullOrEmpty(link.Address) && !string.IsNullOrEmpty(link.TargetTopicId);
        }

        internal static bool IsLinkToTopic(Elnerex.AddInLibrary.Data.TopicData.Hyperlink link)
        {
            return !string.IsNullOrEmpty(link.TargetTopicId);
        }

        /// <summary>
        /// The topic is looked up by id and disposed before returning. It is available only if it
        /// exists, its type passes `IsExportableTopicType`, and it survives the filter: either all
        /// topics are exported or the topic is not filtered out. If a non-empty selection is given,
        /// the topic's own id or one of its ancestors must also be in that selection. With a null
        /// or empty selection, every topic that passes the first checks counts as available.
        /// </summary>
        internal static bool IsTopicAvailable(IMapReader map, string topicId, ExportSettings settings, IEnumerable<string> selectedTopicsIds = null)
        {
            var isAvailable = false;

            using (var topic = map.FindTopic(topicId))
            {
                if (topic != null && IsExportableTopicType(topic.Type, settings))
                {
                    // Null settings behave like "export all topics", so filtered-out topics still
                    // count.
                    if ((settings?.AllTopics ?? true) || !topic.Filtered)
                    {
                        // Example: with selection {A}, a grandchild of A is available through the
                        // ancestor walk, while a topic in a sibling branch of A is not.
                        isAvailable = selectedTopicsIds != null && selectedTopicsIds.Any()
                            ? selectedTopicsIds.Any(id => id == topicId) || IsAncestorInCollection(topic, selectedTopicsIds)
                            : true;
                    }
                }
            }

            return isAvailable;
        }

        /// <summary>
        /// When all map elements are included, every type is exportable. Otherwise regular,
        /// detached and choice-point topics always are, floating and callout topics follow their
        /// own flags, and any other type is excluded.
        /// </summary>
        internal static bool IsExportableTopicType(TopicType type, ExportSettings settings)
        {
            var isExportable = settings.MapElements.IncludedInfo == IncludeType.All;
            if (!isExportable)
            {
                switch (type)
                {
                    case TopicType.RegularTopic:
                    case TopicType.DetachedTopic:
                    case TopicType.ChoicePoint:
                        isExportable = true;
                        break;
                    case TopicType.FloatingTopic:
                        isExportable = settings.MapElements.FloatingTopics;
                        break;
                    case TopicType.CalloutTopic:
                        isExportable = settings.MapElements.CalloutTopics;
                        break;
                }
            }

            return isExportable;
        }

        /// <summary>
        /// When filtered topics are left out, the visible central topic is used instead of the full
        /// one.
        /// </summary>
        internal static ITopicReader GetCentralTopic(IMapReader map, ExportSettings settings)
        {
            if (!settings.AllTopics)
            {
                return map.VisibleCentralTopic;
            }

            return map.CentralTopic;
        }

        /// <summary>
        /// Null settings mean all subtopics, including filtered ones. Otherwise only the unfiltered
        /// `SubTopics` are returned.
        /// </summary>
        internal static IEnumerable<ITopicReader> GetSubTopics(ITopicReader topic, ExportSettings settings)
        {
            IEnumerable<ITopicReader> subTopics = null;

            if (settings?.AllTopics ?? true)
            {
                subTopics = topic.AllSubTopics;
            }
            else
            {
                subTopics = topic.SubTopics;
            }

            return subTopics;
        }

        /// <summary>
        /// Returns an empty list when floating topics are not wanted. Null settings include every
        /// floating topic.
        /// </summary>
        internal static IEnumerable<ITopicReader> GetFloatingTopics(IMapReader map, ExportSettings settings)
        {
            var returnVal = new List<ITopicReader>();

            if (settings?.IsFloatingTopicsRequied ?? true)
            {
                var allTopics = settings?.AllTopics ?? true;
                returnVal.AddRange(allTopics ? map.AllFloatingTopics : map.FloatingTopics);
            }

            return returnVal;
        }

        /// <summary>
        /// Same rule as the floating-topic helper, applied to one topic's callouts: an empty list
        /// when callouts are off, and all callouts when topics are not filtered.
        /// </summary>
        internal static IEnumerable<ITopicReader> GetCalloutTopics(ITopicReader topic, ExportSettings settings)
        {
            var returnVal = new List<ITopicReader>();

            if (settings?.IsCalloutTopicsRequied ?? true)
            {
                var allCallouts = settings?.AllTopics ?? true;
                returnVal.AddRange(allCallouts ? topic.AllCalloutTopics : topic.CalloutTopics);
            }

            return returnVal;
        }

        /// <summary>
        /// Overload for callouts attached to a relationship line rather than to a topic.
        /// </summary>
        internal static IEnumerable<ITopicReader> GetCalloutTopics(IRelationship relationship, ExportSettings settings)
        {
            var returnVal = new List<ITopicReader>();

            if (settings?.IsCalloutTopicsRequied ?? true)
            {
                var allCallouts = settings?.AllTopics ?? true;
                returnVal.AddRange(allCallouts ? relationship.AllCalloutTopics : relationship.CalloutTopics);
            }

            return returnVal;
        }

        /// <summary>
        /// All of the topic's relationships are returned whenever relationships are wanted. The
        /// topic filter setting is not consulted here.
        /// </summary>
        internal static IEnumerable<RelationshipInfo> GetRelationships(ITopicReader topic, ExportSettings settings)
        {
            var returnVal = new List<RelationshipInfo>();

            if (settings?.IsRelationshipsRequired ?? true)
            {
                returnVal.AddRange(topic.AllRelationships);
            }

            return returnVal;
        }

        /// <summary>
        /// `&amp;&amp;` binds tighter than `||`. So with null settings, or no task settings, every
        /// dependency is returned. Otherwise task info must be required and either all task fields
        /// or dependencies must be selected.
        /// </summary>
        internal static IEnumerable<TaskInfo.Dependency> GetDependencies(ITopicReader topic, ExportSettings settings)
        {
            var returnVal = new List<TaskInfo.Dependency>();

            if (settings?.Task == null || settings.IsTaskInfoRequired && (settings.Task.IncludedInfo.Equals(IncludeType.All) || settings.Task.Dependencies))
            {
                returnVal.AddRange(topic.AllDependencies);
            }

            return returnVal;
        }

        /// <summary>
        /// Returns the root topics whose subtrees an export walks: either the topmost selected
        /// topics or the central and floating roots.
        /// </summary>
        internal static List<ITopicReader> GetTopicsBranches(IMapReader mapReader, ExportSettings settings, bool selectedTopics)
        {
            List<ITopicReader> returnRes = null;

            if (selectedTopics)
            {
                returnRes = GetSelectedTopicsBranches(mapReader);
            }
            else
            {
                returnRes = CreateTopicsBranches(mapReader, settings);
            }

            return returnRes;
        }

        /// <summary>
        /// Keeps only selected topics with no selected ancestor, so no subtree is walked twice.
        /// Example: selecting A, its child B and an unrelated C returns A and C, and B is disposed.
        /// The caller owns and must dispose the returned topics.
        /// </summary>
        internal static List<ITopicReader> GetSelectedTopicsBranches(IMapReader mapReader)
        {
            var returnRes = new List<ITopicReader>();
            var tempTopics = new List<ITopicReader>();

            try
            {
                var selectedTopics = mapReader.SelectedTopics;
                foreach (var topic in selectedTopics)
                {
                    // A selected topic whose ancestor is also selected is covered by that
                    // ancestor's branch.
                    var isAncestor = IsAncestorInCollection(topic, selectedTopics);
                    if (!isAncestor)
                    {
                        returnRes.Add(topic);
                        continue;
                    }

                    tempTopics.Add(topic);
                }
            }
            finally
            {
                // Objects created by SelectedTopics property should be disposed manually
                tempTopics.ForEach(t => t.Dispose());
            }

            return returnRes;
        }

        #endregion //Data Gathering



        #region Data Extraction

        /// <summary>
        /// Key used to tell properties apart: the name, a dot, then the format enum's name. Two
        /// properties with the same name but different formats get different keys.
        /// </summary>
        internal static string GetPropertyGroupId(this Property property)
        {
            return property.Name + "." + property.Format.ToString();
        }

        /// <summary>
        /// Task fields come first and the other sections are merged after them, but the final order
        /// is set by `SortExportItems`. Task and icon data are fetched with the non-inline layout
        /// here.
        /// </summary>
        internal static DataValueProperties GetTopicInfo(IMapReader map, ITopicReader topic, ExportSettings settings)
        {
            var returnVal = GetTaskInfo(map, topic, settings, false);
            returnVal.Merge(GetTopicIconsInfo(map, topic, settings, false));
            returnVal.Merge(GetTagsInfo(map, topic, settings));
            returnVal.Merge(GetLinksInfo(map, topic, settings));
            returnVal.Merge(GetAttachmentsInfo(topic, settings));
            returnVal.Merge(GetPropertiesInfo(topic, settings));
            returnVal.Merge(GetCommentsInfo(topic, settings));
            returnVal.Merge(GetRelationshipsInfo(topic, settings));
            returnVal.Merge(GetCalloutTopicsInfo(topic, settings));
            SortExportItems(returnVal, settings);

            return returnVal;
        }

        /// <summary>
        /// Each item's sort index becomes its position in the user's ordered list, matched on both
        /// id and item type. Items missing from a non-null list get -1 from `FindIndex` and keep
        /// their current index. If the ordered list is null, the fallback `int.MaxValue` is
        /// assigned to every item. Example: with the list [Tag group g1, Hyperlink], the g1 tag
        /// entry gets 0 and each hyperlink gets 1. The collection's own `Sort` then orders the
        /// items.
        /// </summary>
        internal static void SortExportItems(DataValueProperties exportItems, ExportSettings settings)
        {
            exportItems.ForEach(kvp =>
            {
                var exportItem = kvp.DataItem;
                var sortIndex = settings.OrderInfo.OrderedExportItems?.FindIndex(orderItem => orderItem.Id == exportItem.Id && orderItem.ItemType == exportItem.Type) ?? int.MaxValue;
                if (sortIndex >= 0)
                {
                    exportItem.SortIndex = sortIndex;
                }
            });

            exportItems.Sort();
        }

        /// <summary>
        /// The non-inline call emits the block fields: dates, duration, effort, milestone, costs,
        /// resources and dependencies. Priority and progress go to whichever call has
        /// `inlineLayout` equal to "icons placed after, before or under the topic text". They
        /// therefore appear in exactly one of the inline and non-inline calls for a given setting.
        /// Nothing is returned when task info is off or the topic has no task.
        /// </summary>
        internal static DataValueProperties GetTaskInfo(IMapReader map, ITopicReader topic, ExportSettings settings, bool inlineLayout)
        {
            var res = new DataValueProperties();
            if (settings.IsTaskInfoRequired)
            {
                var taskInfo = topic.Task;
                if (taskInfo != null)
                {
                    var isAll = settings.Task.IncludedInfo.Equals(IncludeType.All);

                    if (!inlineLayout)
                    {
                        // A topic with no milestone value is treated as not a milestone.
                        var topicMilestone = taskInfo.Milestone ?? false;
                        var isExportStart = isAll || settings.Task.StartDate;
                        var hasStartDate = isExportStart && taskInfo.StartDate.HasValue;
                        if (hasStartDate)
                        {
                            var exportDataItem = new ExportDataItem(ExportDataItemType.TaskStartDate, Resources.TaskInfoStartDate);
                            var itemValue = new DataValueProperty(exportDataItem, taskInfo.StartDate);
                            res.Add(itemValue);
                        }

                        var isExportDue = isAll || settings.Task.DueDate;
                        if (isExportDue && taskInfo.DueDate.HasValue)
                        {
                            // Duration is read in hours only for this check. If there is no
                            // duration or no hour value, it stays 0.
                            var duration = 0D;
                            taskInfo.Duration?.TryGetValue(TaskDurationUnit.Hour, out duration);
                            // For a milestone with a start date and zero duration, the due date
                            // would repeat the start date, so it is skipped. Example: a milestone
                            // starting on some day with 0 hours shows only the start date. With 8
                            // hours it shows both dates.
                            var skipDueDate = topicMilestone && hasStartDate && duration == 0D;
                            if (!skipDueDate)
                            {
                                var exportDataItem = new ExportDataItem(ExportDataItemType.TaskDueDate, Resources.TaskInfoDueDate);
                                var itemValue = new DataValueProperty(exportDataItem, taskInfo.DueDate);
                                res.Add(itemValue);
                            }
                        }

                        double duration2 = 0D;
                        if (isAll || settings.Task.Duration)
                        {
                            // Duration and effort are emitted in the unit chosen in the settings,
                            // and only when the task can supply a value in that unit.
                            if (taskInfo.Duration?.TryGetValue(settings.Task.DurationUnit, out duration2) ?? false)
                            {
                                var exportDataItem = new ExportDataItem(ExportDataItemType.TaskDuration, Resources.TaskInfoDuration);
                                var itemValue = new DataValueProperty(exportDataItem, duration2);
                                res.Add(itemValue);
                            }
                        }

                        var effort = 0D;
                        if (isAll || settings.Task.Effort)
                        {
                            if (taskInfo.Effort?.TryGetValue(settings.Task.DurationUnit, out effort) ?? false)
                            {
                                var exportDataItem = new ExportDataItem(ExportDataItemType.TaskEffort, Resources.TaskInfoEffort);
                                var itemValue = new DataValueProperty(exportDataItem, effort);
                                res.Add(itemValue);
                            }
                        }

                        if ((isAll || settings.Task.Milestone) && topicMilestone)
                        {
                            var exportDataItem = new ExportDataItem(ExportDataItemType.TaskMilestone, Resources.TaskInfoMilestone);
                            var itemValue = new DataValueProperty(exportDataItem, Resources.TaskInfoMilestone);
                            res.Add(itemValue);
                        }

                        if (isAll || settings.Task.Costs)
                        {
                            if (taskInfo.GeneralCost.HasValue)
                            {
                                var exportDataItem = new ExportDataItem(ExportDataItemType.TaskGeneralCost, Resources.TaskInfoGeneralCosts);
                                // Each cost is paired with the task's currency format so the
                                // writer can format the amount.
                                var itemValue = new DataValueProperty(exportDataItem, new KeyValuePair<double, CurrencyFormat>(taskInfo.GeneralCost.Value, taskInfo.CostFormat));
                                res.Add(itemValue);
                            }
                        }

                        if (isAll || settings.Task.Costs)
                        {
                            if (taskInfo.ResourcesCost.HasValue)
                            {
                                var exportDataItem = new ExportDataItem(ExportDataItemType.TaskResourceCost, Resources.TaskInfoResourceCosts);
                                var itemValue = new DataValueProperty(exportDataItem, new KeyValuePair<double, CurrencyFormat>(taskInfo.ResourcesCost.Value, taskInfo.CostFormat));
                                res.Add(itemValue);
                            }
                        }

                        if (isAll || settings.Task.Costs)
                        {
                            if (taskInfo.TotalCost.HasValue)
                            {
                                var exportDataItem = new ExportDataItem(ExportDataItemType.TaskTotalCost, Resources.TaskInfoTotalCosts);
                                var itemValue = new DataValueProperty(exportDataItem, new KeyValuePair<double, CurrencyFormat>(taskInfo.TotalCost.Value, taskInfo.CostFormat));
                                res.Add(itemValue);
                            }
                        }

                        if (isAll || settings.Task.Resources)
                        {
                            if (taskInfo.Resources?.Any() ?? false)
                            {
                                var exportDataItem = new ExportDataItem(ExportDataItemType.TaskResource, Resources.TaskInfoResources);
                                var itemValue = new DataValueProperty(exportDataItem, taskInfo.Resources);
                                res.Add(itemValue);
                            }
                        }

                        if (isAll || settings.Task.Dependencies)
                        {
                            if (taskInfo.Dependencies?.Any() ?? false)
                            {
                                // Each dependency becomes its own entry, and all of them share the
                                // same prefix label.
                                taskInfo.Dependencies.ForEach(dependency =>
                                {
                                    var dependencyPrefix = GetPrefix(settings.DocumentFormatting.IncludeDependecyPrefix, settings.DocumentFormatting.DependecyPrefix, Resources.DependencyPrefix);

                                    var exportDataItem = new ExportDataItem(ExportDataItemType.TaskDependency, dependencyPrefix);
                                    var itemValue = new DataValueProperty(exportDataItem, dependency);
                                    res.Add(itemValue);
                                });
                            }
                        }
                    }

                    // True when icons are laid out as a block next to or under the text. This
                    // decides which layout call emits priority and progress.
                    var tmpIsBlockIcons = settings.IconsStyleInfo.IconsPosition.Equals(IconsLayout.AfterTopicText) || settings.IconsStyleInfo.IconsPosition.Equals(IconsLayout.BeforeTopicText) || settings.IconsStyleInfo.IconsPosition.Equals(IconsLayout.UnderTopicText);
                    if (inlineLayout == tmpIsBlockIcons)
                    {
                        if (isAll || settings.Task.Priority)
                        {
                            if (taskInfo.Priority.HasValue && taskInfo.Priority != Priority.None)
                            {
                                var exportDataItem = new ExportDataItem(ExportDataItemType.TaskPriority, Resources.TaskInfoPriority);
                                var itemValue = new DataValueProperty(exportDataItem, taskInfo.Priority.Value);
                                res.Add(itemValue);
                            }
                        }

                        if (isAll || settings.Task.Progress)
                        {
                            if (taskInfo.Progress.HasValue)
                            {
                                var exportDataItem = new ExportDataItem(ExportDataItemType.TaskProgress, Resources.TaskInfoProgress);
                                var itemValue = new DataValueProperty(exportDataItem, taskInfo.Progress.Value);
                                res.Add(itemValue);
                            }
                        }
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Groups the topic's icons into one entry per icon group, whose value is a list of icons.
        /// It runs in the call whose `inlineLayout` matches the block-icon test, the same rule that
        /// places priority and progress. Only the first icon of a group is checked against the
        /// group selection. Later icons of an accepted group are appended to that group's list
        /// directly.
        /// </summary>
        internal static DataValueProperties GetTopicIconsInfo(IMapReader map, ITopicReader topic, ExportSettings settings, bool inlineLayout)
        {
            var res = new DataValueProperties();
            var isBlockIcons = settings.IconsStyleInfo.IconsPosition.Equals(IconsLayout.AfterTopicText) ||
                               settings.IconsStyleInfo.IconsPosition.Equals(IconsLayout.BeforeTopicText) ||
                               settings.IconsStyleInfo.IconsPosition.Equals(IconsLayout.UnderTopicText);
            if (settings.IsIconsRequied && isBlockIcons == inlineLayout)
            {
                topic.Icons.ForEach(icon =>
                {
                    // Finds an entry already created for this icon's group during this call.
                    var iconsGroupItem = res.FirstOrDefault(kvp => kvp.DataItem.Id == icon.GroupId);
                    var imagesList = iconsGroupItem?.Value as List<Elnerex.AddInLibrary.Data.TopicData.Icon>;

                    if (imagesList != null)
                    {
                        imagesList.Add(icon);
                    }
                    else
                    {
                        // A group left out by the selection gets no entry, so every icon of that
                        // group repeats this check and is skipped again.
                        var isAll = settings?.IconsGroups.IncludedInfo.Equals(IncludeType.All) ?? true;
                        if (isAll || (settings.IconsGroups.IncludedInfo.Equals(IncludeType.SelectedOnly) && settings.IconsGroups.Selected.Any(m => m.Id == icon.GroupId)))
                        {
                            using (var iconGroup = map.GetIconsGroup(icon.GroupId))
                            {
                                // If the map cannot resolve the group, the entry has an empty name
                                // and uses the icon's own group id.
                                var exportDataItem = new ExportDataItem(ExportDataItemType.Icon, iconGroup?.Group.Name ?? string.Empty, iconGroup?.Group.Id ?? icon.GroupId);
                                var itemValue = new DataValueProperty(exportDataItem, new List<Elnerex.AddInLibrary.Data.TopicData.Icon> { icon });
                                res.Add(itemValue);
                            }
                        }
                    }
                });
            }

            return res;
        }

        /// <summary>
        /// Builds one entry per tag group, whose value is the list of tag names. A tag whose group
        /// the map cannot find is filed under the default group (empty id) through `GetTagGroup`.
        /// As a result, the stored id can differ from the tag's own group id.
        /// </summary>
        internal static DataValueProperties GetTagsInfo(IMapReader map, ITopicReader topic, ExportSettings settings)
        {
            var returnVal = new DataValueProperties();
            if (settings?.IsTagsRequied ?? true)
            {
                topic.Tags?.ForEach(tag =>
                {
                    // This fast lookup matches on the tag's own group id. It misses tags that were
                    // moved into the default group.
                    var tagsGroupItem = returnVal.FirstOrDefault(kvp => tag.GroupId == kvp.DataItem.Id);
                    var tagsList = tagsGroupItem?.Value as List<string>;

                    if (tagsList != null)
                    {
                        tagsList.Add(tag.Name);
                    }
                    else
                    {
                        var isAll = settings?.TagsGroups.IncludedInfo.Equals(IncludeType.All) ?? true;
                        // The group selection is checked against the tag's own group id, not the
                        // resolved one.
                        if (isAll || (settings.TagsGroups.IncludedInfo.Equals(IncludeType.SelectedOnly) && settings.TagsGroups.Selected.Any(g => g.Id == tag.GroupId)))
                        {
                            using (var tmpMapGroup = GetTagGroup(map, tag.GroupId, true))
                            {
                                var itemGroupId = tmpMapGroup?.Group.Id ?? tag.GroupId;
                                // This second lookup, by the resolved id, merges tags from several
                                // unknown groups into the one default-group entry. Example: tags
                                // in unknown groups g7 and g8 both end up in the list of the entry
                                // with id "".
                                var existingTags = returnVal.FirstOrDefault(kvp => kvp.DataItem.Id == itemGroupId)?.Value as List<string>;
                                if (existingTags != null)
                                {
                                    existingTags.Add(tag.Name);
                                }
                                else
                                {
                                    var exportDataItem = new ExportDataItem(ExportDataItemType.Tag, tmpMapGroup?.Group.Name ?? string.Empty, itemGroupId);
                                    var tagValues = new List<string> { tag.Name };
                                    returnVal.Add(new DataValueProperty(exportDataItem, tagValues));
                                }
                            }
                        }
                    }
                });
            }

            return returnVal;
        }

        /// <summary>
        /// One hyperlink entry per link. Every entry carries the same prefix, from `GetPrefix`.
        /// </summary>
        internal static DataValueProperties GetLinksInfo(IMapReader map, ITopicReader topic, ExportSettings settings)
        {
            var res = new DataValueProperties();
            if (settings.IsLinksRequired)
            {
                var documentFormatting = settings.DocumentFormatting;

                var linkPrefix = GetPrefix(documentFormatting.IncludeLinkPrefix, documentFormatting.LinkPrefix, Resources.LinkPrefix);

                var topicLinks = topic.Hyperlinks;
                topicLinks?.ForEach(link =>
                {
                    var exportDataItem = new ExportDataItem(ExportDataItemType.Hyperlink, linkPrefix);
                    res.Add(new DataValueProperty(exportDataItem, link));
                });
            }

            return res;
        }

        /// <summary>
        /// Unlike most sections, null settings export no attachments here, because the check is `==
        /// true`. All attachments travel as one entry.
        /// </summary>
        internal static DataValueProperties GetAttachmentsInfo(ITopicReader topic, ExportSettings settings)
        {
            var res = new DataValueProperties();
            if (settings?.IsAttachmentsRequired == true)
            {
                var topicAttachments = topic.Attachments;
                if (topicAttachments != null && topicAttachments.Any())
                {
                    var exportDataItem = new ExportDataItem(ExportDataItemType.Attachment, Resources.AttachmentPrefix);
                    res.Add(new DataValueProperty(exportDataItem, topicAttachments));
                }
            }

            return res;
        }

        /// <summary>
        /// Hidden properties are never exported. When only selected properties are wanted, a match
        /// on the name alone is enough. The entry id is the name-and-format key, so same-named
        /// properties with different formats can be ordered separately.
        /// </summary>
        internal static DataValueProperties GetPropertiesInfo(ITopicReader topic, ExportSettings settings)
        {
            var returnVal = new DataValueProperties();
            if (settings?.IsPropertiesRequied ?? true)
            {
                topic.Properties?.ForEach(prop =>
                {
                    var isAll = settings?.Properties.IncludedInfo.Equals(IncludeType.All) ?? true;
                    if (isAll || settings.Properties.IncludedInfo.Equals(IncludeType.SelectedOnly) && settings.Properties.Selected.Any(p => p.Name == prop.Name))
                    {
                        if (!prop.Hidden)
                        {
                            var exportDataItem = new ExportDataItem(ExportDataItemType.Property, prop.Name, GetPropertyGroupId(prop));
                            returnVal.Add(new DataValueProperty(exportDataItem, prop));
                        }
                    }
                });
            }

            return returnVal;
        }

        /// <summary>
        /// All comments of the topic travel as one entry. A topic with no comments adds nothing.
        /// </summary>
        internal static DataValueProperties GetCommentsInfo(ITopicReader topic, ExportSettings settings)
        {
            var returnVal = new DataValueProperties();
            if (settings?.IsCommentsRequired ?? true)
            {
                var comments = topic.Comments;
                if (comments != null && comments.Any())
                {
                    var exportDataItem = new ExportDataItem(ExportDataItemType.Comments, Resources.CommentsTitle);
                    returnVal.Add(new DataValueProperty(exportDataItem, comments));
                }
            }

            return returnVal;
        }

        /// <summary>
        /// One entry per relationship, taken from `GetRelationships`. The prefix is worked out once
        /// and shared by all entries.
        /// </summary>
        internal static DataValueProperties GetRelationshipsInfo(ITopicReader topic, ExportSettings settings)
        {
            var res = new DataValueProperties();
            var documentFormatting = settings.DocumentFormatting;

            var relationshipPrefix = GetPrefix(documentFormatting.IncludeRelationshipPrefix, documentFormatting.RelationshipPrefix, Resources.RelationshipPrefix);
            var relationships = GetRelationships(topic, settings);
            relationships?.ForEach(rel =>
            {
                var exportDataItem = new ExportDataItem(ExportDataItemType.Relationship, relationshipPrefix);
                res.Add(new DataValueProperty(exportDataItem, rel));
            });

            return res;
        }

        /// <summary>
        /// Callout topics are stored as entry values and are not disposed here. The entries keep
        /// using them after this method returns.
        /// </summary>
        internal static DataValueProperties GetCalloutTopicsInfo(ITopicReader topic, ExportSettings settings)
        {
            var res = new DataValueProperties();

            var documentFormatting = settings.DocumentFormatting;
            var calloutPrefix = GetPrefix(documentFormatting.IncludeCalloutPrefix, documentFormatting.CalloutPrefix, Resources.CalloutPrefix);
            var callouts = GetCalloutTopics(topic, settings);
            callouts?.ForEach(callout =>
            {
                var exportDataItem = new ExportDataItem(ExportDataItemType.Callout, calloutPrefix);
                res.Add(new DataValueProperty(exportDataItem, callout));
            });

            return res;
        }

        /// <summary>
        /// Same as the topic overload, for callouts attached to a relationship.
        /// </summary>
        internal static DataValueProperties GetCalloutTopicsInfo(IRelationship relationship, ExportSettings settings)
        {
            var res = new DataValueProperties();

            var documentFormatting = settings.DocumentFormatting;
            var calloutPrefix = GetPrefix(documentFormatting.IncludeCalloutPrefix, documentFormatting.CalloutPrefix, Resources.CalloutPrefix);
            var callouts = GetCalloutTopics(relationship, settings);
            callouts?.ForEach(callout =>
            {
                var exportDataItem = new ExportDataItem(ExportDataItemType.Callout, calloutPrefix);
                res.Add(new DataValueProperty(exportDataItem, callout));
            });

            return res;
        }

        /// <summary>
        /// Walks every root branch depth first and keeps the first visible property for each
        /// name-and-format key. The roots are wrapped in a using block so they are released after
        /// the walk. The result is sorted with the shell's logical string compare, so digit runs
        /// compare as numbers: "Item2" sorts before "Item10".
        /// </summary>
        internal static List<Property> GetProperties(IMapReader reader, ExportSettings settings, bool selectedBranchesOnly)
        {
            var res = new List<Property>();

            using (var topics = new DisposableCollection<ITopicReader>(DataUtils.GetTopicsBranches(reader, settings, selectedBranchesOnly)))
            {
                topics.ForEach(t => TraverseTopicDFS(t, settings, FillProperties(reader, res)));
            }

            res.Sort((x1, x2) => WinShellApi.StrCmpLogicalW(DataUtils.GetPropertyGroupId(x1), DataUtils.GetPropertyGroupId(x2)));

            return res;
        }

        internal static List<MarkersGroup> GetIconsGroups(IMapReader reader, ExportSettings settings, bool selectedBranchesOnly)
        {
            return GetMarkerGroups(reader, settings, selectedBranchesOnly, FillIcons);
        }

        internal static List<MarkersGroup> GetTagsGroups(IMapReader reader, ExportSettings settings, bool selectedBranchesOnly)
        {
            return GetMarkerGroups(reader, settings, selectedBranchesOnly, FillTags);
        }

        /// <summary>
        /// `fillMarkersAction` is a factory. It receives the reader and the shared result list and
        /// returns the per-topic action that adds groups not seen before. The same list therefore
        /// collects groups from all branches, and the groups are then sorted logically by name.
        /// </summary>
        internal static List<MarkersGroup> GetMarkerGroups(IMapReader reader, ExportSettings settings, bool selectedBranchesOnly, Func<IMapReader, List<MarkersGroup>, Action<ITopicReader>> fillMarkersAction)
        {
            var res = new List<MarkersGroup>();

            using (var topics = new DisposableCollection<ITopicReader>(DataUtils.GetTopicsBranches(reader, settings, selectedBranchesOnly)))
            {
                topics.ForEach(t => TraverseTopicDFS(t, settings, fillMarkersAction(reader, res)));
            }

            res.Sort((x1, x2) => WinShellApi.StrCmpLogicalW(x1.Name, x2.Name));

            return res;
        }

        /// <summary>
        /// Gives every value of `TemplateStyleItem` an entry. Notes use a fixed resource string.
        /// All other items ask a temporary document reader for the default style name, based on
        /// whether the map's style is used.
        /// </summary>
        internal static Dictionary<TemplateStyleItem, string> GetDefaultTemplateStyleItems(bool useMapStyle)
        {
            var res = new Dictionary<TemplateStyleItem, string>();
            using (var documentReader = new DocumentReader())
            {
                foreach (TemplateStyleItem styleItem in Enum.GetValues(typeof(TemplateStyleItem)))
                {
                    if (styleItem != TemplateStyleItem.Notes)
                    {
                        res[styleItem] = documentReader.GetDefaultStyleName(styleItem, useMapStyle);
                    }
                    else
                    {
                        res[styleItem] = Resources.PageTemplateStyle_NotesFirstItem;
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Looks first for the icon in its group's image set and then in images stored on the
        /// topic. The result is null if neither has one, and the caller owns the returned stream.
        /// </summary>
        internal static Stream GetIconImage(IMapReader map, string topicId, Elnerex.AddInLibrary.Data.TopicData.Icon icon)
        {
            Stream res = null;
            res = map.GetGroupIconImage(icon.GroupId, icon.Signature);
            if (res == null)
            {
                res = map.GetTopicIconImage(topicId, icon.Signature);
            }
            return res;
        }

        /// <summary>
        /// Tells whether a topic has anything to export. The cheapest checks run first and stop at
        /// the first hit. Next come task, icon, tag and property data, each merged in only while
        /// nothing has been found, and last subtopics and callouts. Any exception is swallowed,
        /// leaving the result as it was when the exception was thrown.
        /// </summary>
        internal static bool HasExportInfo(ITopicReader topic, ExportSettings settings, bool checkText)
        {
            // Trailing whitespace is trimmed and line breaks are replaced with spaces. So text
            // made only of line breaks counts as empty, while "a" followed by a newline counts as
            // text.
            var res = checkText ? !string.IsNullOrEmpty(GeneralUtils.RemoveNewLines(topic.AllText.TrimEnd(), " ")) : false;
            try
            {
                res = res || (settings.IsImagesRequired && (topic as ITopicImage).HasImage) ||
                    (settings.IsCommentsRequired && topic.HasComments) ||
                    (settings.IsLinksRequired && topic.HasHyperlinks) ||
                    (settings.IsNotesRequied && !(topic as INotes).IsEmpty) ||
                    (settings.IsAttachmentsRequired && topic.HasAttachments) ||
                    DataUtils.GetRelationships(topic, settings).Any();
                if (!res)
                {
                    // The topic's map reader is opened only for this step and is disposed along
                    // with the collected infos.
                    using (var topicMap = topic.Map)
                    {
                        using (var infos = DataUtils.GetTaskInfo(topicMap, topic, settings, false))
                        {
                            res = infos.Any();
                            if (!res)
                            {
                                infos.Merge(DataUtils.GetTopicIconsInfo(topicMap, topic, settings, false));
                                res = infos.Any();
                                if (!res)
                                {
                                    infos.Merge(DataUtils.GetTagsInfo(topicMap, topic, settings));
                                    res = infos.Any();
                                    if (!res)
                                    {
                                        infos.Merge(DataUtils.GetPropertiesInfo(topic, settings));
                                        res = infos.Any();
                                    }
                                }
                            }
                        }
                    }

                    if (!res)
                    {
                        using (var subTopics = new DisposableCollection<ITopicReader>(DataUtils.GetSubTopics(topic, settings)))
                        {
                            res = subTopics.Any();
                        }
                    }

                    if (!res)
                    {
                        using (var callouts = new DisposableCollection<ITopicReader>(DataUtils.GetCalloutTopics(topic, settings)))
                        {
                            res = callouts.Any();
                        }
                    }
                }
            }
            catch
            { }

            return res;
        }

        /// <summary>
        /// Example: with the prefix off, the result is always "". With it on and a custom value of
        /// "See:", the result is "See:". With it on and an empty custom value, the resource default
        /// is used.
        /// </summary>
        internal static string GetPrefix(bool usePrefix, string customPrefix, string defaultPrefix)
        {
            if (!usePrefix)
            {
                return string.Empty;
            }

            if (!string.IsNullOrEmpty(customPrefix))
            {
                return customPrefix;
            }

            return defaultPrefix;
        }
        #endregion //Data Extraction

        #endregion //Public Methods

        #region Private Methods

        /// <summary>
        /// Walks up the parent chain, one level per recursive call, comparing parent ids with the
        /// collection. Each parent is disposed after its check. The walk ends when the parent is
        /// not an `ITopicReader`. An empty or null collection returns false right away.
        /// </summary>
        private static bool IsAncestorInCollection(ITopicReader topic, IEnumerable<ITopicReader> collection)
        {
            var res = false;

            if (collection != null && collection.Any())
            {
                using (var parent = topic.Parent)
                {
                    if (parent is ITopicReader)
                    {
                        res = collection.Any(t => t.Id == parent.Id);
                        if (!res)
                        {
                            res = IsAncestorInCollection(parent as ITopicReader, collection);
                        }
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Same upward walk as above, matching parent ids against a plain list of ids.
        /// </summary>
        private static bool IsAncestorInCollection(ITopicReader topic, IEnumerable<string> topicsIds)
        {
            var res = false;

            if (topicsIds != null && topicsIds.Any())
            {
                using (var parent = topic.Parent)
                {
                    if (parent is ITopicReader)
                    {
                        res = topicsIds.Any(id => id == parent.Id);
                        if (!res)
                        {
                            res = IsAncestorInCollection(parent as ITopicReader, topicsIds);
                        }
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// For an ordinary map, the central topic is the single root. For a flowchart, the central
        /// topic's subtopics become the roots, and the central topic itself is disposed. Floating
        /// topics are then added as extra roots.
        /// </summary>
        private static List<ITopicReader> CreateTopicsBranches(IMapReader mapReader, ExportSettings settings)
        {
            var res = new List<ITopicReader>();
            var tempTopics = new List<ITopicReader>();

            try
            {
                var centralTopic = GetCentralTopic(mapReader, settings);
                if (centralTopic != null)
                {
                    if (!mapReader.Flowchart)
                    {
                        res.Add(centralTopic);
                    }
                    else
                    {
                        var subTopics = GetSubTopics(centralTopic, settings);
                        res.AddRange(subTopics);
                        tempTopics.Add(centralTopic);
                    }
                }

                var floatingTopics = GetFloatingTopics(mapReader, settings);
                if (floatingTopics != null && floatingTopics.Any())
                {
                    // Floating topics whose id is already among the roots go under key false and
                    // are disposed, so no root appears twice. `ToLookup` runs before `AddRange`,
                    // so it compares only against the roots collected so far.
                    var floatingLookup = floatingTopics.ToLookup(ft => res.All(ct => ct.Id != ft.Id));
                    res.AddRange(floatingLookup[true]);
                    tempTopics.AddRange(floatingLookup[false]);
                }
            }
            finally
            {
                tempTopics.ForEach(t => t.Dispose());
            }

            return res;
        }

        /// <summary>
        /// Notebook and Sheet map types count as slide decks and are reported as unsupported.
        /// </summary>
        private static bool IsSlideDeck(IMapReader map)
        {
            var res = false;

            var mapType = map?.Type ?? default(MapType);
            if (mapType == MapType.Notebook || mapType == MapType.Sheet)
            {
                res = true;
            }

            return res;
        }

        /// <summary>
        /// Pre-order walk: the action runs on the topic, then on its subtopics, then on its
        /// callouts, then on the callouts of its relationships. Child readers are disposed once
        /// their subtrees are done, and the settings decide whether filtered topics are included.
        /// </summary>
        private static void TraverseTopicDFS(ITopicReader topic, ExportSettings settings, Action<ITopicReader> action)
        {
            action(topic);
            using (var subTopics = new DisposableCollection<ITopicReader>(DataUtils.GetSubTopics(topic, settings)))
            {
                subTopics.ForEach(t => TraverseTopicDFS(t, settings, action));
            }

            using (var callouts = new DisposableCollection<ITopicReader>(DataUtils.GetCalloutTopics(topic, settings)))
            {
                callouts.ForEach(t => TraverseTopicDFS(t, settings, action));
            }

            var relationships = DataUtils.GetRelationships(topic, settings);
            relationships.ForEach(relInfo =>
            {
                // A relationship is listed on both of its end topics. Following it only from its
                // first end visits its callouts once.
                if (topic.Id == relInfo.Object1Id)
                {
                    using (var map = topic.Map)
                    {
                        using (var relObj = map.FindMapObject(relInfo.Id) as IRelationship)
                        {
                            if (relObj != null && relObj.IsValid)
                            {
                                using (var callouts = new DisposableCollection<ITopicReader>(DataUtils.GetCalloutTopics(relObj, settings)))
                                {
                                    callouts.ForEach(t => TraverseTopicDFS(t, settings, action));
                                }
                            }
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Returns a per-topic action that adds the group of each icon whose group id is not yet in
        /// the shared list. Groups the map cannot resolve are skipped.
        /// </summary>
        private static Action<ITopicReader> FillIcons(IMapReader reader, List<MarkersGroup> res)
        {
            return topicReader =>
            {
                var grups = topicReader.Icons.Where(i => !res.Any(g => g.Id == i.GroupId));
                grups.ForEach(i =>
                {
                    using (var tmpGrp = reader.GetIconsGroup(i.GroupId))
                    {
                        if (tmpGrp != null)
                        {
                            res.Add(tmpGrp.Group);
                        }
                    }
                });
            };
        }

        /// <summary>
        /// `hasDefaultGroup` is captured once per returned action, so it is shared across every
        /// topic in the walk. The first tag from an unknown group falls back to the default group
        /// and adds it. After that the fallback is switched off, so the default group is added only
        /// once. Example: tags in unknown groups g1 and then g2 add the default group once, and g2
        /// adds nothing. Without the flag, g2 would match no listed id and would add the default
        /// group a second time.
        /// </summary>
        private static Action<ITopicReader> FillTags(IMapReader reader, List<MarkersGroup> res)
        {
            var hasDefaultGroup = false;
            return topicReader =>
            {
                var groups = topicReader.Tags.Where(i => !res.Any(g => g.Id == i.GroupId));
                groups.ForEach(i =>
                {
                    using (var tmpGrp = GetTagGroup(reader, i.GroupId, !hasDefaultGroup))
                    {
                        if (tmpGrp != null)
                        {
                            res.Add(tmpGrp.Group);
                            hasDefaultGroup |= tmpGrp.Group.Id == string.Empty;
                        }
                    }
                });
            };
        }

        /// <summary>
        /// Adds each visible property whose name-and-format key is not yet in the shared list, so
        /// the first property seen for each key is the one kept.
        /// </summary>
        private static Action<ITopicReader> FillProperties(IMapReader reader, List<Property> res)
        {
            return topicReader =>
            {
                topicReader.Properties.Where(cp => !cp.Hidden && !res.Any(p => GetPropertyGroupId(p) == GetPropertyGroupId(cp))).ForEach(cp =>
                {
                    res.Add(cp);
                });
            };
        }

        /// <summary>
        /// Returns the group with the given id. If there is none and fallback is allowed, it
        /// returns the default group with the empty id, which may also be null.
        /// </summary>
        private static IGroupReader GetTagGroup(IMapReader mapReader, string groupId, bool addDynamicTagsToDefaultGroup)
        {
            var res = mapReader.GetTagsGroup(groupId);
            if (res == null && addDynamicTagsToDefaultGroup)
            {
                res = mapReader.GetTagsGroup(string.Empty);
            }
            return res;
        }

        #endregion
    }
}
