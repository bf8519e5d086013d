namespace TelmeTro
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using Elnerex.MindManager.Interop;

    /// <summary>
    /// TrackingBiDireactionalProperties is class that is intended for tracking renaming.
    /// MM constantly renames new elements, so Connector renames them also in the SharePoint after tracking.
    /// During this tracking we can double sync some props, such as categories. We compare original values
    /// with the new ones and if changes are detected we sync them.
    /// </summary>
    internal class TrackingBiDireactionalProperties
    {
        public string Guid { get; }

        public string Title { get; }
        public MmTaskPriority? Priority{ get; }

        public int? Complete{ get; }

        public DateTime? StartDate{ get; }

        public DateTime? DueDate{ get; }

        public string Categories{ get; }

        public string Resources{ get; }

        private List<string> OriginalCategoryTags { get; }

        /// <summary>
        /// OriginalCustomProperties is the original properties we receive when tracking new parts
        /// of MM map for propogation to SharePoint. We comapre it with the new ones
        /// and fill ChangedCustomProperties with difference.
        /// </summary>
        private List<CustomPropertyInfo> OriginalCustomProperties{ get; set; }

        /// <summary>
        /// ChangedCustomProperties keeps new values of custom properties
        /// when original values were changed.
        /// </summary>
        public List<CustomPropertyInfo> ChangedCustomProperties{ get; private set; }

        public bool IsTextLabelChanged{ get; private set; }

        public int BeforeChanges{ get; set; }
        
        /// <summary>
        /// Takes a snapshot of the topic when tracking starts. The task COM object is wrapped so
        /// that it is released when the using block ends.
        /// </summary>
        public TrackingBiDireactionalProperties(Topic aTopic)
        {
            using (var wrapper = Elnerex.ComUtilities.CreateComObjectWrapper(aTopic.Task))
            {
                Task mmTask = wrapper.Item;

                Guid = aTopic.Guid;
                Title = aTopic.Title.Text;

                Priority = mmTask.Priority;
                Complete = mmTask.Complete;
                StartDate = mmTask.StartDate;
                DueDate = mmTask.DueDate;
                Categories = mmTask.Categories;
                Resources= mmTask.Resources;
            }

            OriginalCategoryTags = global::TelmeTro.MMHelpers.MMTopic.GetSPCategoriesFromCustomProperty(aTopic).ToList();

            OriginalCustomProperties = MMCustomProperties.GetCustomPropertiesInfo(aTopic, true);
        }

        /// <summary>
        /// Method compares original properties with the new ones and return
        /// true if some item has been changed.
        /// </summary>
        public bool IsChanged(Topic aTopic)
        {
            // Each check runs only while no difference has been found, so later task fields are
            // not read once one differs. A snapshot field that was null is skipped, so a field
            // that was unset at snapshot time never counts as changed, even if it is set now.
            bool isChanged = false;

            if (!isChanged && Title != null)
            {
                isChanged = Title != aTopic.Title.Text;
            }

            if (!isChanged)
            {
                // The task wrapper is opened only when the title matched, which avoids a COM
                // access when the answer is already known.
                using (var wrapper = Elnerex.ComUtilities.CreateComObjectWrapper(aTopic.Task))
                {
                    Task mmTask = wrapper.Item;

                    if (!isChanged && Priority != null)
                    {
                        isChanged = Priority != mmTask.Priority;
                    }

                    if (!isChanged && Complete != null)
                    {
                        isChanged = Complete != mmTask.Complete;
                    }

                    if (!isChanged && StartDate != null)
                    {
                        isChanged = StartDate != mmTask.StartDate;
                    }

                    if (!isChanged && DueDate != null)
                    {
                        isChanged = DueDate != mmTask.DueDate;
                    }

                    if (!isChanged && Categories != null)
                    {
                        isChanged = Categories != mmTask.Categories;
                    }

                    if (!isChanged && Resources != null)
                    {
                        isChanged = Resources != mmTask.Resources;
                    }
                }
            }

            // The category tag comparison always runs, whatever isChanged is, so that
            // IsTextLabelChanged is refreshed on every call.
            List<string> currentCategoryTags = global::TelmeTro.MMHelpers.MMTopic.GetSPCategoriesFromCustomProperty(aTopic).ToList();

            int originalTagCount = OriginalCategoryTags?.Count ?? 0;
            int currentTagCount = currentCategoryTags?.Count ?? 0;

            // A different count alone marks the tags as changed, for example 2 original tags
            // against 3 current ones.
            IsTextLabelChanged = originalTagCount != currentTagCount;

            // With equal counts, each original tag is looked up in the current list.
            if (!IsTextLabelChanged && originalTagCount > 0)
            {
                foreach (string originalCategoryTag in OriginalCategoryTags)
                {
                    if (currentCategoryTags.FindIndex(t => t == originalCategoryTag) < 0)
                    {
                        IsTextLabelChanged = true;
                        break;
                    }
                }
            }

            isChanged = isChanged || IsTextLabelChanged;

            // Custom properties are compared only when the snapshot had some. Otherwise
            // ChangedCustomProperties keeps its previous value, which is null if it was never set.
            // When they are compared, each call replaces the list.
            if (OriginalCustomProperties?.Any() == true)
            {
                var changedCustomProperties = MMCustomProperties.GetCustomPropertiesInfo(aTopic, true);

                ChangedCustomProperties = new List<CustomPropertyInfo>();

                foreach (CustomPropertyInfo originPropInfo in OriginalCustomProperties)
                {
                    // Properties are matched by Uri. One that no longer exists is not reported,
                    // and one added since the snapshot is ignored.
                    CustomPropertyInfo changedPropInfo =
                        changedCustomProperties?.FirstOrDefault(item => item.Uri == originPropInfo.Uri);

                    // Values are compared through IsObjectsEqual, so boxed values compare by value
                    // and not by reference.
                    if (changedPropInfo != null && !IsObjectsEqual(originPropInfo.Value, changedPropInfo.Value))
                    {
                        ChangedCustomProperties.Add(changedPropInfo);
                    }
                }

                isChanged = isChanged || ChangedCustomProperties.Any();
            }

            return isChanged;
        }

        /// <summary>
        /// Merges the result of another tracking of the same topic into this one. It acts only when
        /// the Guids match, and a null argument is compared as an empty Guid.
        /// </summary>
        public void SyncChangedCustomProperties(TrackingBiDireactionalProperties trackingProperties)
        {
            if (Guid == (trackingProperties?.Guid ?? string.Empty))
            {
                if (ChangedCustomProperties == null)
                {
                    // There were no changes during the first tracking. Simply copy changed props
                    ChangedCustomProperties = trackingProperties.ChangedCustomProperties;
                }
                else
                {
                    trackingProperties.ChangedCustomProperties?.ForEach(changedPropInfo =>
                    {
                        CustomPropertyInfo origPropInfo =
                            OriginalCustomProperties.FirstOrDefault(item => item.Uri == changedPropInfo.Uri);

                        if (origPropInfo != null)
                        {
                            // Here we should compare original psop info with the latest change.
                            // If info are same then simply remove it, as we don't need any changes.
                            // Otherwise we should sync values in the changed props info collection.
                            if (IsObjectsEqual(changedPropInfo.Value, origPropInfo.Value))
                            {
                                ChangedCustomProperties.Remove(changedPropInfo);
                            }
                            else
                            {
                                // This instance's entry with the same Uri takes the latest value,
                                // or the latest change is added when there is no such entry.
                                CustomPropertyInfo existingPropInfo =
                                    ChangedCustomProperties.FirstOrDefault(item => item.Uri == changedPropInfo.Uri);

                                if (existingPropInfo != null)
                                {
                                    existingPropInfo.Value = changedPropInfo.Value;
                                }
                                else
                                {
                                    ChangedCustomProperties.Add(changedPropInfo);
                                }
                            }
                        }
                    });
                }
            }
        }

        /// <summary>
        /// This is a null-safe equality: two nulls are equal, and a null never equals a non-null
        /// value.
        /// </summary>
        private static bool IsObjectsEqual(object val1, object val2)
        {
            return (val1 == null ? val2 == null : val1.Equals(val2));
        }
    }
}
