namespace Elnerex.MindManager.Interop
{
    using System;
    using System.Runtime.InteropServices;
    
    /// <summary>
    /// Feedback action.
    /// </summary>
    [TypeIdentifier("1E1D4AF9-6640-49C1-A33B-8CE8B47C9785", "Elnerex.MindManager.Interop.MmFeedbackActions")]
    public enum MmFeedbackActions
    {
        /// <summary>
        /// Online Feedback was launched.
        /// </summary>
        MmFeedbackActionLaunched = 0,

        /// <summary>
        /// Online Feedback was closed.
        /// </summary>
        MmFeedbackActionClosed = 1,

        /// <summary>
        /// Online Feedback was enabled.
        /// </summary>
        MmFeedbackActionFeedbackEnabled = 2,

        /// <summary>
        /// Online Feedback was disabled.
        /// </summary>
        MmFeedbackActionFeedbackDisabled = 3,

        /// <summary>
        /// Selected to send map to MindManager Map, MindManager for the web, MindManager for iPad
        /// </summary>
        MmFeedbackActionMapExportSelected = 4,

        /// <summary>
        /// A map was successfully sent to MindManager Map, MindManager for the web, MindManager for iPad
        /// </summary>
        MmFeedbackActionMapExportSucceeded = 5,

        /// <summary>
        /// A send to MindManager Map, MindManager for iPad attempt was unsuccessful.
        /// </summary>
        MmFeedbackActionMapExportFailed = 6,

        /// <summary>
        /// Selected to import a map from MindManager for Windows or MindManager for the web.
        /// </summary>
        MmFeedbackActionMapImportSelected = 7,

        /// <summary>
        /// A map from MindManager for Window or MindManager for the web was  successfully imported.
        /// </summary>
        MmFeedbackActionMapImportSucceeded = 8,

        /// <summary>
        /// An import had been unsuccessful.
        /// </summary>
        MmFeedbackActionMapImportFailed = 9,

        /// <summary>
        /// An add-in was enabled.
        /// </summary>
        MmFeedbackActionAddInEnabled = 10,

        /// <summary>
        /// An add-in was disabled.
        /// </summary>
        MmFeedbackActionAddInDisabled = 11,

        /// <summary>
        /// A map was opened.
        /// </summary>
        MmFeedbackActionMapOpened = 12,

        /// <summary>
        /// A map was started.
        /// </summary>
        MmFeedbackActionMapStarted = 13,

        /// <summary>
        /// A map was saved.
        /// </summary>
        MmFeedbackActionMapSaved = 14,

        /// <summary>
        /// A map was edited.
        /// </summary>
        MmFeedbackActionMapEdited = 15,

        /// <summary>
        /// A map was searched.
        /// </summary>
        MmFeedbackActionMapSearched = 16,

        /// <summary>
        /// A map was searched.
        /// </summary>
        /// <remarks>As of 9.0, this value is deprecated.  <see cref="MmFeedbackActionMapSearched"/>
        /// should be used in its place.</remarks>
        MmFeedbackActionMapsSearched = 17,

        /// <summary>
        /// A registration had been attempted.
        /// </summary>
        MmFeedbackActionRegistrationAttempted = 18,

        /// <summary>
        /// A registration had been successful.
        /// </summary>
        MmFeedbackActionRegistrationSucceeded = 19,

        /// <summary>
        /// A registration was removed.
        /// </summary>
        MmFeedbackActionRegistrationRemoved = 20,

        /// <summary>
        /// A registration attempt had failed.
        /// </summary>
        MmFeedbackActionRegistrationFailed = 21,

        /// <summary>
        /// A trial period extension was attempted.
        /// </summary>
        MmFeedbackActionTrialPeriodExtensionAttempted = 22,

        /// <summary>
        /// A trial period extension was successful.
        /// </summary>
        MmFeedbackActionTrialPeriodExtensionSucceeded = 23,

        /// <summary>
        /// A trial period extension was unsuccessful.
        /// </summary>
        MmFeedbackActionTrialPeriodExtensionFailed = 24,

        /// <summary>
        /// A limited trial enterprise feature activation attempted to begin.
        /// </summary>
        MmFeedbackActionTrialEnterpriseFeaturesActivationAttempted = 25,

        /// <summary>
        /// A limited trial enterprise feature activation was successful.
        /// </summary>
        MmFeedbackActionTrialEnterpriseFeaturesActivationSucceeded = 26,

        /// <summary>
        /// A limited trial enterprise feature activation was unsuccessful.
        /// </summary>
        MmFeedbackActionTrialEnterpriseFeaturesActivationFailed = 27,

        /// <summary>
        /// The color scheme was updated.
        /// </summary>
        MmFeedbackActionColorSchemeUpdated = 28,

        /// <summary>
        /// Select Add to add a Remote Place.
        /// </summary>
        MmFeedbackActionRemotePlaceAddSelected = 29,

        /// <summary>
        /// Add a remote place was successful.
        /// </summary>
        MmFeedbackActionRemotePlaceAddSucceeded = 30,

        /// <summary>
        /// Failure to add a remote place.
        /// </summary>
        MmFeedbackActionRemotePlaceAddFailed = 31,

        /// <summary>
        /// User exited out to add the remote place.
        /// </summary>
        MmFeedbackActionRemotePlaceAddCanceled = 32,

        /// <summary>
        /// Select Remove to remove a remote place.
        /// </summary>
        MmFeedbackActionRemotePlaceRemoveSelected = 33,

        /// <summary>
        /// Removal of remote place was successful.
        /// </summary>
        MmFeedbackActionRemotePlaceRemoveSucceeded = 34,

        /// <summary>
        /// Removal of remote place failed.
        /// </summary>
        MmFeedbackActionRemotePlaceRemoveFailed = 35,

        /// <summary>
        /// Task Start Date are added or modified.
        /// </summary>
        MmFeedbackActionTaskStartDate = 36,

        /// <summary>
        /// Task Due Date are added or modified.
        /// </summary>
        MmFeedbackActionTaskDueDate = 37,

        /// <summary>
        /// Task Duration are added or modified.
        /// </summary>
        MmFeedbackActionTaskDuration = 38,

        /// <summary>
        /// Task Effort are added or modified.
        /// </summary>
        MmFeedbackActionTaskEffort = 39,

        /// <summary>
        /// Task Priority are added or modified.
        /// </summary>
        MmFeedbackActionTaskPriority = 40,

        /// <summary>
        /// Task Progress are added or modified.
        /// </summary>
        MmFeedbackActionTaskProgress = 41,

        /// <summary>
        /// Task Resources are added or modified.
        /// </summary>
        MmFeedbackActionTaskResources = 42,

        /// <summary>
        /// Task Milestone is added or modified.
        /// </summary>
        MmFeedbackActionTaskMilestone = 43,

        /// <summary>
        /// Task Roll Up is modifed.
        /// </summary>
        MmFeedbackActionTaskRollUpTaskInfo = 44,

        /// <summary>
        /// Image - Background Image is added or modified.
        /// </summary>
        MmFeedbackActionBackgroundImage = 45,

        /// <summary>
        /// Image is added or modified.
        /// </summary>
        MmFeedbackActionImage = 46,

        /// <summary>
        /// Icon Group is added or modified.
        /// </summary>
        MmFeedbackActionIconGroup = 48,

        /// <summary>
        /// Tag Group is added or modified.
        /// </summary>
        MmFeedbackActionTagGroup = 49,

        /// <summary>
        /// Map Part is added or modified.
        /// </summary>
        MmFeedbackActionMapPart = 50,

        /// <summary>
        /// Shape is added or modified.
        /// </summary>
        MmFeedbackActionShape = 51,

        /// <summary>
        /// Topic is added or modified.
        /// </summary>
        MmFeedbackActionTopics = 52,

        /// <summary>
        /// Note is added or modified.
        /// </summary>
        MmFeedbackActionNoteAdded = 53,

        /// <summary>
        /// Default Template is changed.
        /// </summary>
        MmFeedbackActionDefaultTemplateChanged = 54,

        /// <summary>
        /// Magic Markup Rules is added as new.
        /// </summary>
        MmFeedbackActionMagicMarkupRulesAddedNew = 55,

        /// <summary>
        /// Magic Markup Rules is added from a library.
        /// </summary>
        MmFeedbackActionMagicMarkupRulesAddedFromLibrary = 56,

        /// <summary>
        /// Magic Markup trigger is added.
        /// </summary>
        MmFeedbackActionMagicMarkupTriggerAdded = 57,

        /// <summary>
        /// Magic Markup Rules effect is added.
        /// </summary>
        MmFeedbackActionMagicMarkupEffectAdded = 58,

        /// <summary>
        /// Note is viewed.
        /// </summary>
        MmFeedbackActionNoteViewed = 59,

        /// <summary>
        /// Tag is added.
        /// </summary>
        MmFeedbackActionTagAdded = 60,

        /// <summary>
        /// Tag is removed. 
        /// </summary>
        MmFeedbackActionTagRemoved = 61,

        /// <summary>
        /// Tag is edited.
        /// </summary>
        MmFeedbackActionTagEditied = 62,

        /// <summary>
        /// Tag is applied.
        /// </summary>
        MmFeedbackActionTagApplied = 63,

        /// <summary>
        /// Attachment is added.
        /// </summary>
        MmFeedbackActionAttachmentAdded = 64,

        /// <summary>
        /// Attachment is opened.
        /// </summary>
        MmFeedbackActionAttachmentOpened = 65,

        /// <summary>
        /// Hyperlink is added.
        /// </summary>
        MmFeedbackActionHyperlinkAdded = 66,

        /// <summary>
        /// Hyperlink is opened.
        /// </summary>
        MmFeedbackActionHyperlinkOpened = 67,

        /// <summary>
        /// Property is added.
        /// </summary>
        MmFeedbackActionPropertyAdded = 68,

        /// <summary>
        /// Property is edited.
        /// </summary>
        MmFeedbackActionPropertyEditied = 69,

        /// <summary>
        /// Property is removed.
        /// </summary>
        MmFeedbackActionPropertyRemoved = 70,

        /// <summary>
        /// Map roll up gets added.
        /// </summary>
        MmFeedbackActionMapRollUpAdded = 71,

        /// <summary>
        /// Map roll up gets refreshed.
        /// </summary>
        MmFeedbackActionMapRollUpRefreshed = 72,

        /// <summary>
        /// Tasks > Tasks is selected.
        /// </summary>
        MmFeedbackActionElnerexTasksQuerySelected = 73,

        /// <summary>
        /// Execute any Map.Tasks property.
        /// </summary>
        MmFeedbackActionElnerexTasksQuerySucceeded = 74,

        /// <summary>
        /// Execute any Map.Tasks property.
        /// </summary>
        MmFeedbackActionElnerexTasksQueryFailed = 75,

        /// <summary>
        /// Tasks > Assign is selected.
        /// </summary>
        MmFeedbackActionElnerexTasksSendToSelected = 76,

        /// <summary>
        /// Tasks > Assign successfully send to cloud.
        /// </summary>
        MmFeedbackActionElnerexTasksSendToSucceeded = 77,

        /// <summary>
        /// Failure executing Tasks > Assign.
        /// </summary>
        MmFeedbackActionElnerexTasksSendToFailed = 78,

        /// <summary>
        /// Tasks > Assign canceled by user.
        /// </summary>
        MmFeedbackActionElnerexTasksSendToCanceled = 79,

        /// <summary>
        /// Tasks add-in updated/refreshed.
        /// </summary>
        MmFeedbackActionElnerexTasksRefreshed = 80,

        /// <summary>
        /// Co-edit session started.
        /// </summary>
        MmFeedbackActionCoeditSessionStarted = 81,

        /// <summary>
        /// Co-edit session joined.
        /// </summary>
        MmFeedbackActionCoeditSessionJoined = 82,

        /// <summary>
        /// Co-edit session requested.
        /// </summary>
        MmFeedbackActionCoeditSessionRequested = 83,

        /// <summary>
        /// Co-edit session request accepted.
        /// </summary>
        MmFeedbackActionCoeditSessionRequestAccepted = 84,

        /// <summary>
        /// Co-edit session request refused.
        /// </summary>
        MmFeedbackActionCoeditSessionRequestRefused = 85,

        /// <summary>
        /// Indicate than an icon was added to a topic.
        /// </summary>
        MmFeedbackActionIconApplied = 86,

        /// <summary>
        /// Indicate than all icons were cleared from a topic.
        /// </summary>
        MmFeedbackActionIconCleared = 87,

        /// <summary>
        /// Indicates that a license was validate successfully
        /// </summary>
        MmFeedbackActionLicenseCheckSuccess = 88,

        /// <summary>
        /// Indicates that a license validation has failed
        /// </summary>
        MmFeedbackActionLicenseCheckFailure = 89,

        /// <summary>
        /// Indicates that an error occurred while validating access to a license
        /// </summary>
        MmFeedbackActionLicenseCheckError = 90,

        /// <summary>
        /// Deck has been opened
        /// </summary>
        MmFeedbackActionDeckOpened = 91,

        /// <summary>
        /// Deck has been created
        /// </summary>
        MmFeedbackActionDeckStarted = 92,

        /// <summary>
        /// Deck has been saved
        /// </summary>
        MmFeedbackActionDeckSaved = 93,

        /// <summary>
        /// A deck has been edited
        /// </summary>
        MmFeedbackActionDeckEdited = 94,

        /// <summary>
        /// The global settings'Show Slide' checkbox was enabled
        /// </summary>
        MmFeedbackActionMapSlidesGlobalSettingEnabled = 95,

        /// <summary>
        /// The global settings'Show Slide' checkbox was disabled
        /// </summary>
        MmFeedbackActionMapSlidesGlobalSettingDisabled = 96,

        /// <summary>
        /// The map setting'Show Slide' checkbox was enabled
        /// </summary>
        MmFeedbackActionMapSlidesMapSettingEnabled = 97,

        /// <summary>
        /// The map setting'Show Slide' checkbox was disabled
        /// </summary>
        MmFeedbackActionMapSlidesMapSettingDisabled = 98,

        /// <summary>
        /// Selected to send a deck to Office
        /// </summary>
        MmFeedbackActionDeckExportSelected = 99,

        /// <summary>
        /// A deck was successfully sent to Office
        /// </summary>
        MmFeedbackActionDeckExportSucceeded = 100,

        /// <summary>
        /// A send to Office attempt was unsuccessful.
        /// </summary>
        MmFeedbackActionDeckExportFailed = 101,

        /// <summary>
        /// A license has successfully been activated
        /// </summary>
        MmFeedbackActionLicenseActivationSucceeded = 102,

        /// <summary>
        /// A map has been closed
        /// </summary>
        MmFeedbackActionMapClosed = 103,

        /// <summary>
        /// A map has been published
        /// </summary>
        MmFeedbackActionMapPublished = 104,

        /// <summary>
        /// A map publish has been updated
        /// </summary>
        MmFeedbackActionMapPublishUpdated = 105,

        /// <summary>
        /// A map has been unpublished
        /// </summary>
        MmFeedbackActionMapUnpublished = 106,

        /// <summary>
        /// A deck has been closed
        /// </summary>
        MmFeedbackActionDeckClosed = 107,

        /// <summary>
        /// A deck has been published
        /// </summary>
        MmFeedbackActionDeckPublished = 108,

        /// <summary>
        /// A deck publish has been updated
        /// </summary>
        MmFeedbackActionDeckPublishUpdated = 109,

        /// <summary>
        /// A deck has been unpublished
        /// </summary>
        MmFeedbackActionDeckUnpublished = 110,

        /// <summary>
        /// User has copied "Live Map Link"
        /// </summary>
        MmFeedbackActionCoeditLinkCopied = 111,

        /// <summary>
        /// The first enum value.
        /// </summary>
        MM_FEEDBACK_ACTIONS_LOWER_ENUM = MmFeedbackActionLaunched,

        /// <summary>
        /// The last enum value.
        /// </summary>
        MM_FEEDBACK_ACTIONS_UPPER_ENUM = MmFeedbackActionCoeditLinkCopied,
    }
}
