/*
 * Builds the ordered list of content items (icon groups, tag groups, task fields, properties and
 * map elements) that an export will include, based on Settings and MapInfo. With the default
 * order, or no saved list, it makes a fresh list in fixed group order: icons, tags, task fields,
 * properties, map elements. With a saved custom list, it keeps the saved items whose setting is
 * still selected, in their saved order, then appends newly selected items the list does not yet
 * contain, in default order. OrderItemFactory turns map data and settings entries into
 * ContentOrderItem values.
 */
using System.Collections.Generic;
using System.Linq;
using Elnerex.AddInLibrary.Data;
using Elnerex.MmWordAddIn.Data;
using Elnerex.MmWordAddIn.Properties;
using Elnerex.MmWordAddIn.UI;

namespace Elnerex.MmWordAddIn.Core
{
	internal class ContentOrderController
	{
		/// <summary>
		/// Starts true, so a new controller ignores any saved order until a caller sets this to
		/// false.
		/// </summary>
		public bool IsDefaultOrder { get; set; } = true;

		/// <summary>
		/// Must be assigned before any list is built, because every Add method and the item-based
		/// IsSelected read its groups.
		/// </summary>
		public ExportSettings Settings { get; set; }

		/// <summary>
		/// Only read when a markers or properties group has IncludedInfo == All; then every group
		/// in the map is used instead of the Selected list.
		/// </summary>
		public MapInfo MapInfo { get; set; }

		/// <summary>
		/// A null or empty saved list falls back to the default order even when IsDefaultOrder is
		/// false. Both paths return a new list and leave the passed list unchanged.
		/// </summary>
		public List<ExportSettings.ContentOrderItem> GetOrderedSelectedItems(List<ExportSettings.ContentOrderItem> items)
		{
			if (IsDefaultOrder || items == null || items.Count == 0)
			{
				items = CreateDefaultOrderedItems();
			}
			else
			{
				items = GetUpdatedOrderedItems(items);
			}

			return items;
		}

		public List<ExportSettings.ContentOrderItem> CreateDefaultOrderedItems()
		{
			var orderedItems = new List<ExportSettings.ContentOrderItem>();
			AddOrderedItems(orderedItems, null);

			return orderedItems;
		}

		/// <summary>
		/// Keeps saved order for items that are still selected, then appends the rest. For example,
		/// a saved [Tag A, Task Priority] with icon group B now selected gives [Tag A, Task
		/// Priority, Icon B], as long as Contains does not match B to an item already kept.
		/// </summary>
		private List<ExportSettings.ContentOrderItem> GetUpdatedOrderedItems(List<ExportSettings.ContentOrderItem> items)
		{
			var orderedItems = items.Where(x => IsSelected(x)).ToList();
			AddNewOrderedItems(orderedItems);

			return orderedItems;
		}

		private void AddNewOrderedItems(List<ExportSettings.ContentOrderItem> orderedItems)
		{
			// Duplicate detection uses List.Contains, so it relies on ContentOrderItem's equality,
			// not on Id alone.
			bool shouldAddItem(ExportSettings.ContentOrderItem item)
			{
				return !orderedItems.Contains(item);
			}

			AddOrderedItems(orderedItems, shouldAddItem);
		}

		/// <summary>
		/// The call order here defines the default order. A null predicate adds every selected item
		/// unfiltered.
		/// </summary>
		private void AddOrderedItems(List<ExportSettings.ContentOrderItem> orderedItems, System.Predicate<ExportSettings.ContentOrderItem> shouldAddItem = null)
		{
			AddIcons(orderedItems, Settings.IconsGroups, shouldAddItem);
			AddTags(orderedItems, Settings.TagsGroups, shouldAddItem);
			AddTaskItems(orderedItems, Settings.Task, shouldAddItem);
			AddProperties(orderedItems, Settings.Properties, shouldAddItem);
			AddMapElementItems(orderedItems, Settings.MapElements, shouldAddItem);
		}

		private void AddIcons(List<ExportSettings.ContentOrderItem> orderedItems, ExportSettings.MarkersGroups iconsInfo, System.Predicate<ExportSettings.ContentOrderItem> shouldAddItem)
		{
			// IncludeType.All takes every group from MapInfo. Any other value takes Settings'
			// Selected list, so for markers an exclude-style value still adds the selected entries
			// here.
			IEnumerable<ExportSettings.ContentOrderItem> items = iconsInfo.IncludedInfo == IncludeType.All
				? MapInfo.IconsGroups.Select(x => OrderItemFactory.CreateIcon(x))
				: iconsInfo.Selected.Select(x => OrderItemFactory.CreateIcon(x));

			// Where is lazy, so the predicate runs while AddRange enumerates the items.
			if (shouldAddItem != null)
			{
				items = items.Where(x => shouldAddItem(x));
			}

			orderedItems.AddRange(items);
		}

		private void AddTags(List<ExportSettings.ContentOrderItem> orderedItems, ExportSettings.MarkersGroups tagsInfo, System.Predicate<ExportSettings.ContentOrderItem> shouldAddItem)
		{
			IEnumerable<ExportSettings.ContentOrderItem> items = tagsInfo.IncludedInfo == IncludeType.All
				? MapInfo.TagsGroups.Select(x => OrderItemFactory.CreateTag(x))
				: tagsInfo.Selected.Select(x => OrderItemFactory.CreateTag(x));

			if (shouldAddItem != null)
			{
				items = items.Where(x => shouldAddItem(x));
			}

			orderedItems.AddRange(items);
		}

		private void AddProperties(List<ExportSettings.ContentOrderItem> orderedItems,ExportSettings.PropertiesInfo propertiesInfo, System.Predicate<ExportSettings.ContentOrderItem> shouldAddItem)
		{
			IEnumerable<ExportSettings.ContentOrderItem> items = propertiesInfo.IncludedInfo == IncludeType.All
				? MapInfo.Properties.Select(x => OrderItemFactory.CreateProperty(x))
				: propertiesInfo.Selected.Select(x => OrderItemFactory.CreateProperty(x));

			if (shouldAddItem != null)
			{
				items = items.Where(x => shouldAddItem(x));
			}

			orderedItems.AddRange(items);
		}

		/// <summary>
		/// Adds the twelve task fields in a fixed order, each gated by its own flag. The three cost
		/// items all share the single Costs flag.
		/// </summary>
		private void AddTaskItems(List<ExportSettings.ContentOrderItem> orderedItems, ExportSettings.TaskInfo taskInfo, System.Predicate<ExportSettings.ContentOrderItem> shouldAddItem)
		{
			AddOrderedItem(taskInfo.IncludedInfo, taskInfo.Priority, Resources.TaskInfoPriority, ExportDataItemType.TaskPriority, orderedItems, shouldAddItem);
			AddOrderedItem(taskInfo.IncludedInfo, taskInfo.Progress, Resources.TaskInfoProgress, ExportDataItemType.TaskProgress, orderedItems, shouldAddItem);
			AddOrderedItem(taskInfo.IncludedInfo, taskInfo.Milestone, Resources.TaskInfoMilestone, ExportDataItemType.TaskMilestone, orderedItems, shouldAddItem);
			AddOrderedItem(taskInfo.IncludedInfo, taskInfo.Resources, Resources.TaskInfoResources, ExportDataItemType.TaskResource, orderedItems, shouldAddItem);
			AddOrderedItem(taskInfo.IncludedInfo, taskInfo.StartDate, Resources.TaskInfoStartDate, ExportDataItemType.TaskStartDate, orderedItems, shouldAddItem);
			AddOrderedItem(taskInfo.IncludedInfo, taskInfo.DueDate, Resources.TaskInfoDueDate, ExportDataItemType.TaskDueDate, orderedItems, shouldAddItem);
			AddOrderedItem(taskInfo.IncludedInfo, taskInfo.Duration, Resources.TaskInfoDuration, ExportDataItemType.TaskDuration, orderedItems, shouldAddItem);
			AddOrderedItem(taskInfo.IncludedInfo, taskInfo.Effort, Resources.TaskInfoEffort, ExportDataItemType.TaskEffort, orderedItems, shouldAddItem);
			AddOrderedItem(taskInfo.IncludedInfo, taskInfo.Dependencies, Resources.TaskInfoDependency, ExportDataItemType.TaskDependency, orderedItems, shouldAddItem);
			// General, resource and total costs are added or skipped together.
			AddOrderedItem(taskInfo.IncludedInfo, taskInfo.Costs, Resources.TaskInfoGeneralCosts, ExportDataItemType.TaskGeneralCost, orderedItems, shouldAddItem);
			AddOrderedItem(taskInfo.IncludedInfo, taskInfo.Costs, Resources.TaskInfoResourceCosts, ExportDataItemType.TaskResourceCost, orderedItems, shouldAddItem);
			AddOrderedItem(taskInfo.IncludedInfo, taskInfo.Costs, Resources.TaskInfoTotalCosts, ExportDataItemType.TaskTotalCost, orderedItems, shouldAddItem);
		}

		private void AddMapElementItems(List<ExportSettings.ContentOrderItem> orderedItems, ExportSettings.MapElementsInfo mapElements, System.Predicate<ExportSettings.ContentOrderItem> shouldAddItem)
		{
			AddOrderedItem(mapElements.IncludedInfo, mapElements.CalloutTopics, Resources.MapElements_Callouts, ExportDataItemType.Callout, orderedItems, shouldAddItem);
			AddOrderedItem(mapElements.IncludedInfo, mapElements.Relationships, Resources.MapElements_Relationships, ExportDataItemType.Relationship, orderedItems, shouldAddItem);
			AddOrderedItem(mapElements.IncludedInfo, mapElements.Links, Resources.MapElements_Hyperlinks, ExportDataItemType.Hyperlink, orderedItems, shouldAddItem);
			AddOrderedItem(mapElements.IncludedInfo, mapElements.Comments, Resources.MapElements_Comments, ExportDataItemType.Comments, orderedItems, shouldAddItem);
		}

		/// <summary>
		/// Task and map-element items carry only a name and type, with no Id. An item is added only
		/// when its setting selects it and the predicate, if any, accepts it.
		/// </summary>
		private void AddOrderedItem(IncludeType includeType, bool shouldInclude, string name, ExportDataItemType type, List<ExportSettings.ContentOrderItem> orderedItems, System.Predicate<ExportSettings.ContentOrderItem> predicate)
		{
			if (IsSelected(includeType, shouldInclude))
			{
				var item = new ExportSettings.ContentOrderItem()
				{
					Name = name,
					ItemType = type
				};

				if (predicate == null || predicate(item))
				{
					orderedItems.Add(item);
				}
			}
		}

		/// <summary>
		/// All selects regardless of the flag. SelectedOnly follows the flag. Any other value
		/// selects nothing. For example, (SelectedOnly, false) gives false and (All, false) gives
		/// true.
		/// </summary>
		private bool IsSelected(IncludeType includeType, bool shouldInclude)
		{
			return includeType == IncludeType.All || (includeType == IncludeType.SelectedOnly && shouldInclude);
		}

		/// <summary>
		/// Decides whether a saved item survives a custom reorder. Icons, tags and properties are
		/// matched by Id against the Selected lists, and the other types are matched by their flag.
		/// </summary>
		private bool IsSelected(ExportSettings.ContentOrderItem contentOrderItem)
		{
			switch (contentOrderItem.ItemType)
			{
				case ExportDataItemType.Icon:
					// Under SelectedOnly, a saved icon group whose Id is no longer in Selected is
					// dropped from the order.
					return Settings.IconsGroups.IncludedInfo == IncludeType.All || (Settings.IconsGroups.IncludedInfo == IncludeType.SelectedOnly && Settings.IconsGroups.Selected.Find(x => x.Id == contentOrderItem.Id) != null);
				case ExportDataItemType.Tag:
					return Settings.TagsGroups.IncludedInfo == IncludeType.All || (Settings.TagsGroups.IncludedInfo == IncludeType.SelectedOnly && Settings.TagsGroups.Selected.Find(x => x.Id == contentOrderItem.Id) != null);
				case ExportDataItemType.TaskPriority:
					return IsSelected(Settings.Task.IncludedInfo, Settings.Task.Priority);
				case ExportDataItemType.TaskProgress:
					return IsSelected(Settings.Task.IncludedInfo, Settings.Task.Progress);
				case ExportDataItemType.TaskMilestone:
					return IsSelected(Settings.Task.IncludedInfo, Settings.Task.Milestone);
				case ExportDataItemType.TaskResource:
					return IsSelected(Settings.Task.IncludedInfo, Settings.Task.Resources);
				case ExportDataItemType.TaskStartDate:
					return IsSelected(Settings.Task.IncludedInfo, Settings.Task.StartDate);
				case ExportDataItemType.TaskDueDate:
					return IsSelected(Settings.Task.IncludedInfo, Settings.Task.DueDate);
				case ExportDataItemType.TaskDuration:
					return IsSelected(Settings.Task.IncludedInfo, Settings.Task.Duration);
				case ExportDataItemType.TaskEffort:
					return IsSelected(Settings.Task.IncludedInfo, Settings.Task.Effort);
				case ExportDataItemType.TaskDependency:
					return IsSelected(Settings.Task.IncludedInfo, Settings.Task.Dependencies);
				case ExportDataItemType.TaskGeneralCost:
				case ExportDataItemType.TaskResourceCost:
				case ExportDataItemType.TaskTotalCost:
					return IsSelected(Settings.Task.IncludedInfo, Settings.Task.Costs);
				case ExportDataItemType.Property:
					return Settings.Properties.IncludedInfo == IncludeType.All || (Settings.Properties.IncludedInfo == IncludeType.SelectedOnly && Settings.Properties.Selected.Find(x => x.Id == contentOrderItem.Id) != null);
				case ExportDataItemType.Callout:
					return IsSelected(Settings.MapElements.IncludedInfo, Settings.MapElements.CalloutTopics);
				case ExportDataItemType.Relationship:
					return IsSelected(Settings.MapElements.IncludedInfo, Settings.MapElements.Relationships);
				// Attachment items are always dropped, and types not listed below are always kept.
				case ExportDataItemType.Attachment:
					return false;
				case ExportDataItemType.Hyperlink:
					return IsSelected(Settings.MapElements.IncludedInfo, Settings.MapElements.Links);
				case ExportDataItemType.Comments:
					return IsSelected(Settings.MapElements.IncludedInfo, Settings.MapElements.Comments);
				default:
					return true;
			}
		}

		internal static class OrderItemFactory
		{
			/// <summary>
			/// Takes its Id from DataUtils.GetPropertyGroupId rather than a stored Id. The display
			/// name combines the property's name and format.
			/// </summary>
			internal static ExportSettings.ContentOrderItem CreateProperty(Elnerex.AddInLibrary.Data.TopicData.Property property)
			{
				return new ExportSettings.ContentOrderItem()
				{
					Id = DataUtils.GetPropertyGroupId(property),
					ItemType = ExportDataItemType.Property,
					Name = WizardUtils.GetPropertyDisplayName(property.Name, property.Format)
				};
			}

			internal static ExportSettings.ContentOrderItem CreateProperty(ExportSettings.Property property)
			{
				return new ExportSettings.ContentOrderItem()
				{
					Id = property.Id,
					ItemType = ExportDataItemType.Property,
					Name = WizardUtils.GetPropertyDisplayName(property.Name, property.Format)
				};
			}

			/// <summary>
			/// Icon and tag factories copy the same fields and differ only in ItemType. Each exists
			/// for both the settings group type and the map's MarkersGroup.
			/// </summary>
			internal static ExportSettings.ContentOrderItem CreateIcon(ExportSettings.MarkersGroup group)
			{
				return new ExportSettings.ContentOrderItem()
				{
					Id = group.Id,
					ItemType = ExportDataItemType.Icon,
					Name = group.Name
				};
			}

			internal static ExportSettings.ContentOrderItem CreateIcon(MarkersGroup group)
			{
				return new ExportSettings.ContentOrderItem()
				{
					Id = group.Id,
					ItemType = ExportDataItemType.Icon,
					Name = group.Name
				};
			}

			internal static ExportSettings.ContentOrderItem CreateTag(ExportSettings.MarkersGroup group)
			{
				return new ExportSettings.ContentOrderItem()
				{
					Id = group.Id,
					ItemType = ExportDataItemType.Tag,
					Name = group.Name
				};
			}

			internal static ExportSettings.ContentOrderItem CreateTag(MarkersGroup group)
			{
				return new ExportSettings.ContentOrderItem()
				{
					Id = group.Id,
					ItemType = ExportDataItemType.Tag,
					Name = group.Name
				};
			}
		}
	}
}
