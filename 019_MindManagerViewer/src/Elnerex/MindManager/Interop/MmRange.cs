namespace Elnerex.MindManager.Interop
{
    using System.Runtime.InteropServices;
    
    /// <summary>
    /// Specifies ranges of topics for which actions can be performed, or the topic level range of settings.
    /// </summary>
    [TypeIdentifier("1E1D4AF9-6640-49C1-A33B-8CE8B47C9785", "Elnerex.MindManager.Interop.MmRange")]
    public enum MmRange
    {
        /// <summary>
        /// All objects.
        /// </summary>
        mmRangeAll = 1,

        /// <summary>
        /// All topics.
        /// </summary>
        mmRangeAllTopics = 2,

        /// <summary>
        /// All boundaries.
        /// </summary>
        mmRangeAllBoundaries = 3,

        /// <summary>
        /// All relationships.
        /// </summary>
        mmRangeAllRelationships = 4,

        /// <summary>
        /// All background objects.
        /// </summary>
        mmRangeAllBackgroundObjects = 5,

        /// <summary>
        /// All data model objects.
        /// </summary>
        mmRangeAllDataModelObjectsSets = 6,
        
        /// <summary>
        /// The first enum value.
        /// </summary>
        MM_RANGE_LOWER_ENUM = mmRangeAll,

        /// <summary>
        /// The last enum value.
        /// </summary>
        MM_RANGE_UPPER_ENUM = mmRangeAllDataModelObjectsSets
    }
}
