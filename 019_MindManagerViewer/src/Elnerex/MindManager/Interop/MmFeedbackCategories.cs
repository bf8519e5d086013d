namespace Elnerex.MindManager.Interop
{
    using System.Runtime.InteropServices;
    
    /// <summary>
    /// Feedback category.
    /// </summary>
    [TypeIdentifier("1E1D4AF9-6640-49C1-A33B-8CE8B47C9785", "Elnerex.MindManager.Interop.MmFeedbackCategories")]
    public enum MmFeedbackCategories
    {
        /// <summary>
        /// No category; reserved for future use.
        /// </summary>
        MmFeedbackCategoryNone = 0,

        /// <summary>
        /// User activities.
        /// </summary>
        MmFeedbackCategoryActivities = 1,

        /// <summary>
        /// Map templates.
        /// </summary>
        MmFeedbackCategoryMapTemplates = 2,

        /// <summary>
        /// Map exports.
        /// </summary>
        MmFeedbackCategoryMapExports = 3,

        /// <summary>
        /// Map imports.
        /// </summary>
        MmFeedbackCategoryMapImports = 4,

        /// <summary>
        /// Map objects.
        /// </summary>
        MmFeedbackCategoryMapObjects = 5,

        /// <summary>
        /// Add-ins
        /// </summary>
        MmFeedbackCategoryAddIns = 6,

        /// <summary>
        /// Color schemes.
        /// </summary>
        MmFeedbackCategoryColorSchemes = 7,

        /// <summary>
        /// Remote places.
        /// </summary>
        MmFeedbackCategoryRemotePlaces = 8,

        /// <summary>
        /// Side panes.
        /// </summary>
        MmFeedbackCategorySidePanes = 9,

        /// <summary>
        /// User interface - the ribbon.
        /// </summary>
        MmFeedbackCategoryUIRibbon = 10,

        /// <summary>
        /// User interface - the status bar.
        /// </summary>
        MmFeedbackCategoryUIStatusBar = 11,

        /// <summary>
        /// User interface - the Quick Access Toolbar (QAT).
        /// </summary>
        MmFeedbackCategoryUIQAT = 12,

        /// <summary>
        /// User interface - the Context Menu.
        /// </summary>
        MmFeedbackCategoryUIContextMenu = 13,

        /// <summary>
        /// User interface - the Accelerator keys.
        /// </summary>
        MmFeedbackCategoryUIAccelerator = 14,

        /// <summary>
        /// User interface - the general buttons.
        /// </summary>
        MmFeedbackCategoryUIButtons = 15,

        /// <summary>
        /// User interface - the Quick Add buttons.
        /// </summary>
        MmFeedbackCategoryUIQuickAddButtons = 16,

        /// <summary>
        /// User interface - the Map Layout gallery.
        /// </summary>
        MmFeedbackCategoryUIMapLayoutGallery = 17,

        /// <summary>
        /// Magic Markup.
        /// </summary>
        MmFeedbackCategoryMagicMarkup = 18,

        /// <summary>
        /// Topic Formatting options.
        /// </summary>
        MmFeedbackCategoryTopicFormattingOptions = 19,

        /// <summary>
        /// Tutorials.
        /// </summary>
        MmFeedbackCategoryTutorials = 20,
         
        /// <summary>
        /// Elnerex Tasks.
        /// </summary>
        MmFeedbackCategoryElnerexTasks = 21,

        /// <summary>
        ///Co-edit.
        /// </summary>
        MmFeedbackCategoryCoedit = 22,
        
        /// <summary>
        /// License check
        /// </summary>
        MmFeedbackCategoryLicense = 23,
        
        /// <summary>
        /// Deck exports.
        /// </summary>
        MmFeedbackCategoryDeckExports = 24,

        /// <summary>
        /// First enum value.
        /// </summary>
        MM_FEEDBACK_CATEGORIES_LOWER_ENUM = MmFeedbackCategoryNone,

        /// <summary>
        /// Last enum value.
        /// </summary>
        MM_FEEDBACK_CATEGORIES_UPPER_ENUM = MmFeedbackCategoryDeckExports,
    }
}
