/*
 * Holds per-map switches deciding which kinds of content and which task fields are included, each
 * flag starting as true so everything is on until cleared, together with lists of properties and
 * of icon and tag marker groups.
 */
using System.Collections.Generic;
using Elnerex.AddInLibrary;
using Elnerex.AddInLibrary.Data;
using static Elnerex.AddInLibrary.Data.TopicData;

namespace Elnerex.MmWordAddIn.Core
{
    internal class MapInfo
    {
        internal bool FloatingTopics { get; set; } = true;
        internal bool Callouts { get; set; } = true;
        internal bool Relationships { get; set; } = true;
        internal bool Notes { get; set; } = true;
        internal bool Links { get; set; } = true;
        internal bool Comments { get; set; } = true;
        internal bool Images { get; set; } = true;
        internal bool TaskPriority { get; set; } = true;
        internal bool TaskProrgess { get; set; } = true;
        internal bool TaskMilestone { get; set; } = true;
        internal bool TaskResources { get; set; } = true;
        internal bool TaskStartDate { get; set; } = true;
        internal bool TaskDueDate { get; set; } = true;
        internal bool TaskDuration { get; set; } = true;
        internal bool TaskEffort { get; set; } = true;
        internal bool TaskDependency { get; set; } = true;
        internal bool TaskCosts { get; set; } = true;
        /// <summary>
        /// The three lists start empty rather than null, so callers can add to them or iterate them
        /// without a null check.
        /// </summary>
        internal List<Property> Properties { get; set; } = new List<Property>();
        internal List<MarkersGroup> IconsGroups { get; set; } = new List<MarkersGroup>();
        internal List<MarkersGroup> TagsGroups { get; set; } = new List<MarkersGroup>();
        internal bool TasksCostsVisible { get; set; } = true;
    }
}
