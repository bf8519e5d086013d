namespace Elnerex.MindManager.Interop
{
    #region Enumerations



    /// <summary>
    /// The different available shapes for floating topics
    /// </summary>
    [TypeIdentifier("1E1D4AF9-6640-49C1-A33B-8CE8B47C9785", "Elnerex.MindManager.Interop.MmFloatingTopicShape")]
    public enum MmFloatingTopicShape
    {
        /// <summary>
        /// An unknown or unset floating topic shape
        /// </summary>
        mmFloatingTopicShapeNone = 1,
        /// <summary>
        /// Rectangle
        /// </summary>
        mmFloatingTopicShapeRectangle = 2,
        /// <summary>
        /// Rounded rectangle
        /// </summary>
        mmFloatingTopicShapeRoundedRectangle = 3,
        /// <summary>
        /// Oval
        /// </summary>
        mmFloatingTopicShapeOval = 4,
        /// <summary>
        /// Highlight
        /// </summary>
        mmFloatingTopicShapeHighlight = 5,
        /// <summary>
        /// Image
        /// </summary>
        mmFloatingTopicShapeImage = 6,
        /// <summary>
        /// Hexagon
        /// </summary>
        mmFloatingTopicShapeHexagon = 7,
        /// <summary>
        /// Octagon
        /// </summary>
        mmFloatingTopicShapeOctagon = 8,
        /// <summary>
        /// Circle
        /// </summary>
        mmFloatingTopicShapeCircle = 9,
        /// <summary>
        /// Line
        /// </summary>
        mmFloatingTopicShapeLine = 10,
        /// <summary>
        /// Diamond.
        /// </summary>
        mmFloatingTopicShapeDiamond = 11,
        /// <summary>
        /// Capsule.
        /// </summary>
        mmFloatingTopicShapeCapsule = 12,
        /// <summary>
        /// Data
        /// </summary>
        mmFloatingTopicShapeData = 13,
        /// <summary>
        /// Database.
        /// </summary>
        mmFloatingTopicShapeDatabase = 14,
        /// <summary>
        /// Predefined process.
        /// </summary>
        mmFloatingTopicShapePredefinedProcess = 15,
        /// <summary>
        /// Document.
        /// </summary>
        mmFloatingTopicShapeDocument = 16,
        // Lowest and highests
        /// <summary>
        /// Lower bound for the enumeration (for error checking)
        /// </summary>
        MM_FLOATING_TOPIC_SHAPE_LOWER_ENUM = 1,
        /// <summary>
        /// Upper bound for the enumeration (for error checking)
        /// </summary>
        MM_FLOATING_TOPIC_SHAPE_UPPER_ENUM = 16,
    }



    /// <summary>
    /// Graphic Formats.
    /// </summary>
    [TypeIdentifier("1E1D4AF9-6640-49C1-A33B-8CE8B47C9785", "Elnerex.MindManager.Interop.MmGraphicType")]
    public enum MmGraphicType
    {
        /// <summary>
        /// BMP
        /// </summary>
        mmGraphicTypeBmp = 0,
        /// <summary>
        /// JPEG
        /// </summary>
        mmGraphicTypeJpeg = 1,
        /// <summary>
        /// GIF
        /// </summary>
        mmGraphicTypeGif = 2,
        /// <summary>
        /// PNG
        /// </summary>
        mmGraphicTypePng = 3,
        /// <summary>
        /// EMF
        /// </summary>
        mmGraphicTypeEmf = 4,
        /// <summary>
        /// These two bound members share values with mmGraphicTypeBmp and mmGraphicTypeEmf, so they
        /// add no new format. A value v is in range when MM_GRAPHIC_TYPE_LOWER_ENUM &lt;= (int)v
        /// &lt;= MM_GRAPHIC_TYPE_UPPER_ENUM, which here means 0 to 4. Because the names are
        /// aliases, ToString or Enum.GetName on 0 or 4 may return either the format name or the
        /// bound name, and a switch cannot list both an alias and its format as separate cases. If
        /// a format is appended, the upper bound must be raised with it, or the new value fails the
        /// range check.
        /// </summary>
        MM_GRAPHIC_TYPE_LOWER_ENUM = 0,
        MM_GRAPHIC_TYPE_UPPER_ENUM = 4,
    }



    /// <summary>
    /// The types of icons that can be applied to a topic
    /// </summary>
    [TypeIdentifier("1E1D4AF9-6640-49C1-A33B-8CE8B47C9785", "Elnerex.MindManager.Interop.MmIconType")]
    public enum MmIconType
    {
        /// <summary>
        /// A stock or distributed icon installed with MindManager.  This icon type is the most commonly used.  The index is available for this type
        /// </summary>
        mmIconTypeStock = 1,

        /// <summary>
        /// An icon created from an external file
        /// </summary>
        mmIconTypeCustom = 2,

        /// <summary>
        /// Automatically assigned as a result of task priority markers.  The priority value is available for this type
        /// </summary>
        mmIconTypeAutomaticTaskPriority = 3,

        /// <summary>
        /// Automatically assigned as a result of task completion markers.  The completion percentage is available for this type
        /// </summary>
        mmIconTypeAutomaticTaskComplete = 4,

        /// <summary>
        /// Automatically assigned icon that represents an embedded document
        /// </summary>
        mmIconTypeAutomaticHyperlink = 5,

        /// <summary>
        /// Automatically assigned icon that represents notes
        /// </summary>
        mmIconTypeAutomaticNotes = 6
    }



    /// <summary>
    /// The standard marker group types
    /// </summary>
    [TypeIdentifier("1E1D4AF9-6640-49C1-A33B-8CE8B47C9785", "Elnerex.MindManager.Interop.MmMapMarkerGroupType")]
    public enum MmMapMarkerGroupType
    {
        /// <summary>
        /// A group which includes the colors to be used as a 'fill color' marker
        /// </summary>
        mmMapMarkerGroupTypeFillColor = 1,

        /// <summary>
        /// A group which includes the colors to be used as a 'text color' marker
        /// </summary>
        mmMapMarkerGroupTypeTextColor = 2,

        /// <summary>
        /// A group which includes the priority icons
        /// </summary>
        mmMapMarkerGroupTypePriority = 3,

        /// <summary>
        /// A group which includes the 10% completion percentage icons
        /// </summary>
        mmMapMarkerGroupTypePercentageComplete = 4,

        /// <summary>
        /// A group holding exactly one icon marker.  Each icon marker in the group has a special "condition" to decide when it should be applied
        /// </summary>
        mmMapMarkerGroupTypeSingleIcon = 5,

        /// <summary>
        /// A standard group which includes actual icons
        /// </summary>
        mmMapMarkerGroupTypeIcon = 6,

        /// <summary>
        /// A standard group which includes resources and have no notion of indexes
        /// </summary>
        mmMapMarkerGroupTypeResource = 7,

        /// <summary>
        /// A standard group which includes categories and have no notion of indexes
        /// </summary>
        mmMapMarkerGroupTypeCategory = 8,

        /// <summary>
        /// A group which includes actual text labels
        /// </summary>
        mmMapMarkerGroupTypeTextLabel = 9,

        /// <summary>
        /// A group holding exactly one text label marker. Each text label marker in the group has a special "condition"
        /// to decide when it should be applied
        /// </summary>
        mmMapMarkerGroupTypeSingleTextLabel = 10,

    }



    /// <summary>
    /// The measurement unit for the user interface
    /// </summary>
    [TypeIdentifier("1E1D4AF9-6640-49C1-A33B-8CE8B47C9785", "Elnerex.MindManager.Interop.MmMeasurementUnit")]
    public enum MmMeasurementUnit
    {
        /// <summary>
        /// Millimeters
        /// </summary>
        mmMeasurementUnitMillimeters = 0,

        /// <summary>
        /// Centimeters
        /// </summary>
        mmMeasurementUnitCentimeters = 1,

        /// <summary>
        /// Inches
        /// </summary>
        mmMeasurementUnitInches = 2,

        /// <summary>
        /// Points
        /// </summary>
        mmMeasurementUnitPoints = 3,

        /// <summary>
        /// Image pixels
        /// </summary>
        mmMeasurementUnitPixels = 4,
        /// <summary>
        /// The bounds alias mmMeasurementUnitMillimeters (0) and mmMeasurementUnitPixels (4).
        /// Because the lower bound is 0, default(MmMeasurementUnit) passes the range check as
        /// millimeters. A unit added after pixels needs MM_MEASUREMENT_UPPER_ENUM raised to match.
        /// Enum.GetValues returns seven entries here although only five units exist.
        /// </summary>
        MM_MEASUREMENT_LOWER_ENUM = 0,
        MM_MEASUREMENT_UPPER_ENUM = 4,
    }



    /// <summary>
    /// Negative currency representation settings.
    /// </summary>
    [TypeIdentifier("1E1D4AF9-6640-49C1-A33B-8CE8B47C9785", "Elnerex.MindManager.Interop.MmNegativeCurrencyRepresentation")]
    public enum MmNegativeCurrencyRepresentation
    {
        /// <summary>
        /// Currency symbol precedes and the amount is enclosed in Parenthesis.
        /// </summary>
        mmNegativeCurrencyParenthesisSymbolNumber = 1,
        /// <summary>
        /// Negative sign precedes the amount.
        /// </summary>
        mmNegativeCurrencySignSymbolNumber = 2,
        /// <summary>
        /// Negative sign precedes the currency sumbol and the amount.
        /// </summary>
        mmNegativeCurrencySymbolSignNumber = 3,
        /// <summary>
        /// Negative sign follows the amount.
        /// </summary>
        mmNegativeCurrencySymbolNumberSign = 4,
        /// <summary>
        /// Currency symbol follows and the amount is enclosed in Parenthesis.
        /// </summary>
        mmNegativeCurrencyParenthesisNumberSymbol = 5,
        /// <summary>
        /// Negative sign precedes both currency symbol and amount.
        /// </summary>
        mmNegativeCurrencySignNumberSymbol = 6,
        /// <summary>
        /// Negative sign precedes both amount and currency symbol.
        /// </summary>
        mmNegativeCurrencyNumberSignSymbol = 7,
        /// <summary>
        /// Negative sign follows both currency symbol and amount.
        /// </summary>
        mmNegativeCurrencyNumberSymbolSign = 8,
        /// <summary>
        /// Negative sign precedes the amount and the currency symbol follows with a space between them.
        /// </summary>
        mmNegativeCurrencySignNumberSpaceSymbol = 9,
        /// <summary>
        /// Negative sign precedes the currency symbol and the amount follows with a space between them. 
        /// </summary>
        mmNegativeCurrencySignSymbolSpaceNumber = 10,
        /// <summary>
        /// The amount precedes and the negative sign follows the carency symbol and space.
        /// </summary>
        mmNegativeCurrencyNumberSpaceSymbolSign = 11,
        /// <summary>
        /// The currency symbol precedes and the negative sign follows the amount and space.
        /// </summary>
        mmNegativeCurrencySymbolSpaceNumberSign = 12,
        /// <summary>
        /// The currency symbol precedes and the negative sign follows the amount with a space between them.
        /// </summary>
        mmNegativeCurrencySymbolSpaceSignNumber = 13,
        /// <summary>
        /// The amount precedes and the negative sign follows the currency symbol with a space between them.
        /// </summary>
        mmNegativeCurrencyNumberSignSpaceSymbol = 14,
        /// <summary>
        /// The currency symbol precedes and the amount is enclosed in Parenthesis with a space between them.
        /// </summary>
        mmNegativeCurrencyParenthesisSymbolSpaceNumber = 15,
        /// <summary>
        /// The amount is enclosed in Parenthesis and the currency sumbol follows with a space between them.
        /// </summary>
        mmNegativeCurrencyParenthesisNumberSpaceSymbol = 16,
        /// <summary>
        /// The range runs from 1 to 16 and aliases the first and last representations, so it covers
        /// all sixteen styles. Zero is not a member. An uninitialised field,
        /// default(MmNegativeCurrencyRepresentation), falls outside the bounds and fails the range
        /// check instead of mapping to a style. A style added at 17 needs the upper bound moved to
        /// 17.
        /// </summary>
        MM_NEGATIVE_CURRENCY_REPRESENTATION_LOWER_ENUM = 1,
        MM_NEGATIVE_CURRENCY_REPRESENTATION_UPPER_ENUM = 16,
    }



    /// <summary>
    /// Notifications dialog options
    /// </summary>
    [TypeIdentifier("1E1D4AF9-6640-49C1-A33B-8CE8B47C9785", "Elnerex.MindManager.Interop.MmNotificationsDialogOptions")]
    public enum MmNotificationsDialogOptions
    {
        /// <summary>
        /// Apply the default settings
        /// </summary>
        mmNotificationsDialogOptionsDefault = 0,

        /// <summary>
        /// Show the close button on the notifications dialog
        /// </summary>
        mmNotificationsDialogOptionsShowCloseButton = 1,

        /// <summary>
        /// Have the notifications dialog close automatically after a few seconds
        /// </summary>
        mmNotificationsDialogOptionsAutoClose = 2,
        /// <summary>
        /// The bounds alias mmNotificationsDialogOptionsDefault (0) and
        /// mmNotificationsDialogOptionsAutoClose (2). The check treats the option as one value from
        /// 0 to 2. With the shown values, a combined value above 2 falls outside the range.
        /// </summary>
        MM_NOTIFICATIONS_DIALOG_OPTIONS_LOWER_ENUM = 0,
        MM_NOTIFICATIONS_DIALOG_OPTIONS_UPPER_ENUM = 2
    }



    /// <summary>
    /// The available numbering level styles in an outline or multimap
    /// </summary>
    [TypeIdentifier("1E1D4AF9-6640-49C1-A33B-8CE8B47C9785", "Elnerex.MindManager.Interop.MmNumberingLevelStyle")]
    public enum MmNumberingLevelStyle
    {
        /// <summary>
        /// Unknown style setting
        /// </summary>
        MmUnknown = 0,

        /// <summary>
        /// Arabic numerals (e.g. 1, 2, 3)
        /// </summary>
        MmArabic = 1,

        /// <summary>
        /// Uppercase letters (e.g. A, B, C)
        /// </summary>
        MmUppercaseLetter = 2,

        /// <summary>
        /// Lowercase letters (e.g. a, b, c)
        /// </summary>
        MmLowercaseLetter = 3,

        /// <summary>
        /// Uppercase Roman numerals (e.g. I, II, III)
        /// </summary>
        MmUppercaseRoman = 4,

        /// <summary>
        /// Lowercase Roman numerals (e.g. i, ii, iii)
        /// </summary>
        MmLowercaseRoman = 5,
        /// <summary>
        /// MmUnknown (0) lies inside the range, so a range check alone does not tell an unset style
        /// apart from a real numbering style. Callers that need an actual style must also reject
        /// MmUnknown. The upper bound aliases MmLowercaseRoman (5).
        /// </summary>
        MM_NUMBERING_LEVEL_STYLE_LOWER_ENUM = 0,
        MM_NUMBERING_LEVEL_STYLE_UPPER_ENUM = 5,
    }



    /// <summary>
    /// Positive currency representation settings.
    /// </summary>
    [TypeIdentifier("1E1D4AF9-6640-49C1-A33B-8CE8B47C9785", "Elnerex.MindManager.Interop.MmPositiveCurrencyRepresentation")]
    public enum MmPositiveCurrencyRepresentation
    {
        /// <summary>
        /// Currency Symbol precedes the amount.
        /// </summary>
        mmPositiveCurrencySymbolNumber = 1,
        /// <summary>
        /// Currency Symbol follows the amount.
        /// </summary>
        mmPositiveCurrencyNumberSymbol = 2,
        /// <summary>
        /// Currency Symbol precedes with a space between it and the amount .
        /// </summary>
        mmPositiveCurrencySymbolSpaceNumber = 3,
        /// <summary>
        /// Currency Symbol follows with a space between it and the amount.
        /// </summary>
        mmPositiveCurrencyNumberSpaceSymbol = 4,
        /// <summary>
        /// The bounds span 1 to 4 and alias the first and last positive styles. As with the
        /// negative representation, 0 is not a member, and a default-initialised value fails the
        /// range check.
        /// </summary>
        MM_POSITIVE_CURRENCY_REPRESENTATION_LOWER_ENUM = 1,
        MM_POSITIVE_CURRENCY_REPRESENTATION_UPPER_ENUM = 4,
    }



    /// <summary>
    /// The available rate unit options for resources
    /// </summary>
    [TypeIdentifier("1E1D4AF9-6640-49C1-A33B-8CE8B47C9785", "Elnerex.MindManager.Interop.MmRateUnit")]
    public enum MmRateUnit
    {
        /// <summary>
        /// The rate is specified per hour
        /// </summary>
        mmRateUnitHour = 1,

        /// <summary>
        /// The rate is specified per day
        /// </summary>
        mmRateUnitDay = 2,

        /// <summary>
        /// The rate is specified per week
        /// </summary>
        mmRateUnitWeek = 3,

        /// <summary>
        /// The rate is specified per the usage of the resource
        /// </summary>
        mmRateUnitUsage = 4,
        /// <summary>
        /// The range is 1 to 4, from mmRateUnitHour to mmRateUnitUsage. Zero and
        /// default(MmRateUnit) fall outside it. Any new rate unit must sit at 5 or above, with the
        /// upper bound moved to match.
        /// </summary>
        MM_RATE_UNIT_LOWER_ENUM = 1,
        MM_RATE_UNIT_UPPER_ENUM = 4,
    }



    /// <summary>
    /// The different ribbon tabs available in MindManager
    /// </summary>
    [TypeIdentifier("1E1D4AF9-6640-49C1-A33B-8CE8B47C9785", "Elnerex.MindManager.Interop.MmRibbonTab")]
    public enum MmRibbonTab
    {
        /// <summary>
        /// Home
        /// </summary>
        mmRibbonTabHome = 1,

        /// <summary>
        /// Topic
        /// </summary>
        mmRibbonTabTopic = 2,

        /// <summary>
        /// Format
        /// </summary>
        mmRibbonTabFormat = 3,

        /// <summary>
        /// Review
        /// </summary>
        mmRibbonTabReview = 4,

        /// <summary>
        /// View
        /// </summary>
        mmRibbonTabView = 5,

        /// <summary>
        /// Tools
        /// </summary>
        mmRibbonTabTools = 6,

        /// <summary>
        /// Export
        /// </summary>
        mmRibbonTabExport = 7,

        /// <summary>
        /// Print Preview
        /// </summary>
        mmRibbonTabPrintPreview = 8,

        /// <summary>
        /// Multimap
        /// </summary>
        mmRibbonTabMultimapView = 9,

        /// <summary>
        /// Map Style
        /// </summary>
        mmRibbonTabMapStyle = 10,

        /// <summary>
        /// Developer
        /// </summary>
        mmRibbonTabDeveloper = 11,

        /// <summary>
        /// Advanced
        /// </summary>
        mmRibbonTabAdvanced = 12,

        /// <summary>
        /// Tasks
        /// </summary>
        mmRibbonTabTask = 13,

        /// <summary>
        /// Scheduling
        /// </summary>
        mmRibbonTabSchedulingView = 14,

        /// <summary>
        /// Design
        /// </summary>
        mmRibbonTabDesign = 15,
        /// <summary>
        /// The bounds alias mmRibbonTabHome (1) and mmRibbonTabDesign (15). Every tab value from 1
        /// to 15 is in use, so a tab can only be appended at 16 with MM_RIBBON_TAB_UPPER_ENUM
        /// raised to 16. Renumbering an existing tab would change the integer passed to the host
        /// for that tab.
        /// </summary>
        MM_RIBBON_TAB_LOWER_ENUM = 1,
        MM_RIBBON_TAB_UPPER_ENUM = 15,
    }



    /// <summary>
    /// The different available shapes for topics
    /// </summary>
    [TypeIdentifier("1E1D4AF9-6640-49C1-A33B-8CE8B47C9785", "Elnerex.MindManager.Interop.MmStandardTopicShape")]
    public enum MmStandardTopicShape
    {
        /// <summary>
        /// An unknown or unset topic shape
        /// </summary>
        mmStandardTopicShapeNone = 1,
        /// <summary>
        /// Line
        /// </summary>
        mmStandardTopicShapeLine = 2,
        /// <summary>
        /// Rectangle
        /// </summary>
        mmStandardTopicShapeRectangle = 3,
        /// <summary>
        /// Rounded rectangle
        /// </summary>
        mmStandardTopicShapeRoundedRectangle = 4,
        /// <summary>
        /// Hexagon
        /// </summary>
        mmStandardTopicShapeHexagon = 5,
        /// <summary>
        /// Octagon
        /// </summary>
        mmStandardTopicShapeOctagon = 6,
        /// <summary>
        /// Circle
        /// </summary>
        mmStandardTopicShapeCircle = 7,
        /// <summary>
        /// Oval
        /// </summary>
        mmStandardTopicShapeOval = 8,
        /// <summary>
        /// Image
        /// </summary>
        mmStandardTopicShapeImage = 9,
        /// <summary>
        /// Diamond.
        /// </summary>
        mmStandardTopicShapeDiamond = 10,
        /// <summary>
        /// Capsule.
        /// </summary>
        mmStandardTopicShapeCapsule = 11,
        /// <summary>
        /// Data.
        /// </summary>
        mmStandardTopicShapeData = 12,
        /// <summary>
        /// Database.
        /// </summary>
        mmStandardTopicShapeDatabase = 13,
        /// <summary>
        /// Predefined process.
        /// </summary>
        mmStandardTopicShapePredefinedProcess = 14,
        /// <summary>
        /// Document.
        /// </summary>
        mmStandardTopicShapeDocument = 15,
        // Lowest and highests
        /// <summary>
        /// Lower bound for the enumeration (for error checking)
        /// </summary>
        MM_STANDARD_TOPIC_SHAPE_LOWER_ENUM = 1,
        /// <summary>
        /// Upper bound for the enumeration (for error checking)
        /// </summary>
        MM_STANDARD_TOPIC_SHAPE_UPPER_ENUM = 15,
    }



    /// <summary>
    /// The stock icons that are available.
    /// </summary>
    [TypeIdentifier("1E1D4AF9-6640-49C1-A33B-8CE8B47C9785", "Elnerex.MindManager.Interop.MmStockIcon")]
    public enum MmStockIcon
    {
        /// <summary>
        /// An unknown stock icon
        /// </summary>
        mmStockIconUnknown = 1,

        /// <summary>
        /// Happy smiley face
        /// </summary>
        mmStockIconSmileyHappy,

        /// <summary>
        /// Neutral smiley face
        /// </summary>
        mmStockIconSmileyNeutral,

        /// <summary>
        /// Sad smiley face
        /// </summary>
        mmStockIconSmileySad,

        /// <summary>
        /// Angry smiley face
        /// </summary>
        mmStockIconSmileyAngry,

        /// <summary>
        /// Screaming smiley face
        /// </summary>
        mmStockIconSmileyScreaming,

        /// <summary>
        /// Clock or time icon
        /// </summary>
        mmStockIconClock,

        /// <summary>
        /// Calendar icon
        /// </summary>
        mmStockIconCalendar,

        /// <summary>
        /// Letter icon
        /// </summary>
        mmStockIconLetter,

        /// <summary>
        /// Email icon
        /// </summary>
        mmStockIconEmail,

        /// <summary>
        /// Mailbox icon
        /// </summary>
        mmStockIconMailbox,

        /// <summary>
        /// Megaphone icon
        /// </summary>
        mmStockIconMegaphone,

        /// <summary>
        /// House icon
        /// </summary>
        mmStockIconHouse,

        /// <summary>
        /// Business card stack icon
        /// </summary>
        mmStockIconRolodex,

        /// <summary>
        /// Green dollar sign icon
        /// </summary>
        mmStockIconDollar,

        /// <summary>
        /// Blue euro sign icon
        /// </summary>
        mmStockIconEuro,

        /// <summary>
        /// Red flag icon
        /// </summary>
        mmStockIconFlagRed,

        /// <summary>
        /// Blue flag icon
        /// </summary>
        mmStockIconFlagBlue,

        /// <summary>
        /// Green flag icon
        /// </summary>
        mmStockIconFlagGreen,

        /// <summary>
        /// Black flag icon
        /// </summary>
        mmStockIconFlagBlack,

        /// <summary>
        /// Orange flag icon
        /// </summary>
        mmStockIconFlagOrange,

        /// <summary>
        /// Yellow flag icon
        /// </summary>
        mmStockIconFlagYellow,

        /// <summary>
        /// Purple flag icon
        /// </summary>
        mmStockIconFlagPurple,

        /// <summary>
        /// Red traffic light
        /// </summary>
        mmStockIconTrafficLightsRed,

        /// <summary>
        /// Red starburst icon
        /// </summary>
        mmStockIconMarker1,

        /// <summary>
        /// Orange X icon
        /// </summary>
        mmStockIconMarker2,

        /// <summary>
        /// Magenta plus icon
        /// </summary>
        mmStockIconMarker3,

        /// <summary>
        /// Green checkmark icon
        /// </summary>
        mmStockIconMarker4,

        /// <summary>
        /// Blue triangle icon
        /// </summary>
        mmStockIconMarker5,

        /// <summary>
        /// Purple square icon
        /// </summary>
        mmStockIconMarker6,

        /// <summary>
        /// Brown circle icon
        /// </summary>
        mmStockIconMarker7,

        /// <summary>
        /// Male figure icon
        /// </summary>
        mmStockIconResource1,

        /// <summary>
        /// Female figure icon
        /// </summary>
        mmStockIconResource2,

        /// <summary>
        /// Closed padlock icon
        /// </summary>
        mmStockIconPadlockLocked,

        /// <summary>
        /// Open padlock icon
        /// </summary>
        mmStockIconPadlockUnlocked,

        /// <summary>
        /// North pointing arrow
        /// </summary>
        mmStockIconArrowUp,

        /// <summary>
        /// East pointing arrow
        /// </summary>
        mmStockIconArrowRight,

        /// <summary>
        /// East-West arrow
        /// </summary>
        mmStockIconTwoEndArrow,

        /// <summary>
        /// Phone icon
        /// </summary>
        mmStockIconPhone,

        /// <summary>
        /// Cell phone icon
        /// </summary>
        mmStockIconCellphone,

        /// <summary>
        /// Camera icon
        /// </summary>
        mmStockIconCamera,

        /// <summary>
        /// Fax icon
        /// </summary>
        mmStockIconFax,

        /// <summary>
        /// Stop sign icon
        /// </summary>
        mmStockIconStop,

        /// <summary>
        /// Exclamation icon
        /// </summary>
        mmStockIconExclamationMark,

        /// <summary>
        /// Question mark icon
        /// </summary>
        mmStockIconQuestionMark,

        /// <summary>
        /// Thumbs up icon
        /// </summary>
        mmStockIconThumbsUp,

        /// <summary>
        /// On hold icon
        /// </summary>
        mmStockIconOnHold,

        /// <summary>
        /// Hourglass icon
        /// </summary>
        mmStockIconHourglass,

        /// <summary>
        /// Emergency icon
        /// </summary>
        mmStockIconEmergency,

        /// <summary>
        /// No entry icon
        /// </summary>
        mmStockIconNoEntry,

        /// <summary>
        /// Bomb icon
        /// </summary>
        mmStockIconBomb,

        /// <summary>
        /// Key icon
        /// </summary>
        mmStockIconKey,

        /// <summary>
        /// Magnifying glasses icon
        /// </summary>
        mmStockIconGlasses,

        /// <summary>
        /// Judge hammer icon
        /// </summary>
        mmStockIconJudgeHammer,

        /// <summary>
        /// Rocket icon
        /// </summary>
        mmStockIconRocket,

        /// <summary>
        /// Scales icon
        /// </summary>
        mmStockIconScales,

        /// <summary>
        /// Blue clockwise circular arrow icon
        /// </summary>
        mmStockIconRedo,

        /// <summary>
        /// Lightbulb icon
        /// </summary>
        mmStockIconLightbulb,

        /// <summary>
        /// Coffee cup icon
        /// </summary>
        mmStockIconCoffeeCup,

        /// <summary>
        /// Two feet icon
        /// </summary>
        mmStockIconTwoFeet,

        /// <summary>
        /// Meeting icon
        /// </summary>
        mmStockIconMeeting,

        /// <summary>
        /// Checkmark icon
        /// </summary>
        mmStockIconCheck,

        /// <summary>
        /// Note icon
        /// </summary>
        mmStockIconNote,

        /// <summary>
        /// Thumbs down icon
        /// </summary>
        mmStockIconThumbsDown,

        /// <summary>
        /// West pointing arrow
        /// </summary>
        mmStockIconArrowLeft,

        /// <summary>
        /// South pointing arrow
        /// </summary>
        mmStockIconArrowDown,

        /// <summary>
        /// Book icon
        /// </summary>
        mmStockIconBook,

        /// <summary>
        /// Magnifying glass icon
        /// </summary>
        mmStockIconMagnifyingGlass,

        /// <summary>
        /// Broken/unconnected link icon
        /// </summary>
        mmStockIconBrokenConnection,

        /// <summary>
        /// Information (i) icon
        /// </summary>
        mmStockIconInformation,

        /// <summary>
        /// Folder icon
        /// </summary>
        mmStockIconFolder,
        /// <summary>
        /// The lower bound is 2, not 1, so mmStockIconUnknown (1) fails the range check, and only
        /// real icons from mmStockIconSmileyHappy (2) to mmStockIconFolder (71) pass. Only
        /// mmStockIconUnknown has an explicit value. Every later icon takes the previous value plus
        /// one, so inserting or reordering a member shifts the number of every icon after it and
        /// breaks values already exchanged with the host. For example, one icon inserted before
        /// mmStockIconFolder would move Folder to 72, while the upper bound stayed at 71 and
        /// excluded it. New icons belong after mmStockIconFolder, with the upper bound raised by
        /// one for each.
        /// </summary>
        MM_STOCK_ICON_LOWER_ENUM = 2,
        MM_STOCK_ICON_UPPER_ENUM = 71,
    }



    /// <summary>
    /// Enum of evaluated user interface theme colors (e.g. returned by MmApplication.EvaluateSystemColor)
    /// </summary>
    [TypeIdentifier("1E1D4AF9-6640-49C1-A33B-8CE8B47C9785", "Elnerex.MindManager.Interop.MmSystemColor")]
    public enum MmSystemColor
    {
        /// <summary>
        /// The beginning of the Dialog background gradient.
        /// </summary>
        mmSystemColorDialogBackgroundBegin = 1,

        /// <summary>
        /// The end of the Dialog background gradient.
        /// </summary>
        mmSystemColorDialogBackgroundEnd = 2,

        /// <summary>
        /// Color of the Property sheet background.
        /// </summary>
        mmSystemColorPropertySheetBackground = 3,

        /// <summary>
        /// Border and divider color of group boxes.
        /// </summary>
        mmSystemColorGroupBoxBorder = 4,

        /// <summary>
        /// This is the color used to represent a control type hyperlink.
        /// </summary>
        mmSystemColorHotLite = 5,

        /// <summary>
        /// A lightish cream or tan color in UI themes.
        /// </summary>
        mmSystemColorCreamy = 6,

        /// <summary>
        /// Color of menu item when it is highlighted or hovered over.
        /// </summary>
        mmSystemColorMenuHighlight = 7,

        /// <summary>
        /// Color of the background when the mouse hovers over an inactive tab.
        /// </summary>
        mmSystemColorInactiveTab = 8,

        /// <summary>
        /// Color of a tab border.
        /// </summary>
        mmSystemColorTabBorder = 9,

        /// <summary>
        /// Color of the background of the Task pane.
        /// </summary>
        mmSystemColorTaskPaneBackground = 10,
        /// <summary>
        /// Color of the background of the Menu.
        /// </summary>
        mmSystemColorMenuBackground = 11,
        /// <summary>
        /// Color of the Task pane tab background.
        /// </summary>
        mmSystemColorTaskPaneTabBackground = 12,
        /// <summary>
        /// Bright background color for controls.
        /// </summary>
        mmSystemColorRibbonBrightBackground = 13,
        /// <summary>
        /// Color of the background on a lighter toolbar.
        /// </summary>
        mmSystemColorToolbarLightBackground = 14,
        /// <summary>
        /// Color of the background on a darker toolbar, typically the main window toolbar.
        /// </summary>
        mmSystemColorToolbarDarkBackground = 15,
        /// <summary>
        /// Light reversed text on the ribbon background
        /// </summary>
        mmSystemColorRibbonText = 16,
        /// <summary>
        /// Dark reversed text on the ribbon background
        /// </summary>
        mmSystemColorRibbonDarkText = 17,
        /// <summary>
        /// Alert color for validation tooltips and surfaces.
        /// </summary>
        mmSysColorValidationAlert = 18,
        /// <summary>
        /// Background color of the Ribbon Wizard page and backstage region of the page that contains the page selector buttons
        /// </summary>
        mmSysColorRibbonWizardSelectorBackground = 19,
        /// <summary>
        /// Text color of the Ribbon Wizard page selector buttons
        /// </summary>
        mmSysColorRibbonWizardSelectorTextColor = 20,
        /// <summary>
        /// Background color of the Ribbon Wizard page backstage selector button when highlighted or pressed
        /// </summary>
        mmSysColorRibbonWizardSelectorHighlightedBackground = 21,
        /// <summary>
        /// Text color of the Ribbon Wizard page backstage selector button when highlighted or pressed
        /// </summary>
        mmSysColorRibbonWizardSelectorHighlightedTextColor = 22,
        /// <summary>
        /// Background color of the Ribbon Wizard edit page
        /// </summary>
        mmSysColorRibbonWizardPageBackground = 23,
        /// <summary>
        /// The range is 1 to 23 and covers both the mmSystemColor and mmSysColor named members,
        /// because the two prefixes share one numbering. The upper bound aliases
        /// mmSysColorRibbonWizardPageBackground. A colour added at 24 needs the upper bound moved
        /// to 24 as well.
        /// </summary>
        MM_SYSTEM_COLOR_LOWER_ENUM = 1,
        MM_SYSTEM_COLOR_UPPER_ENUM = 23,
    }



    /// <summary>
    /// Enumeration providing options to the UI environment when calling MmTaskPane::PreTranslateInput
    /// </summary>
    [TypeIdentifier("1E1D4AF9-6640-49C1-A33B-8CE8B47C9785", "Elnerex.MindManager.Interop.MmTaskPanePreTranslateInputType")]
    public enum MmTaskPanePreTranslateInputType
    {
        /// <summary>
        /// The pretranslation of input is handled normally by the UI environment
        /// </summary>
        mmTaskPaneStandardPreTranslateInput = 0,

        /// <summary>
        /// Tell the UI environment it must forcibly handle the input as though it was captured by the task pane. 
        /// Especially required for Print Preview input handling in the 3rd step of Export and Print.
        /// </summary>
        mmTaskPaneForcedPreTranslateInput = 1,
        /// <summary>
        /// The bounds alias the standard (0) and forced (1) input types. The default value 0 is
        /// therefore a valid, standard request, so an uninitialised field still passes the range
        /// check and selects normal handling.
        /// </summary>
        MM_TASK_PANE_PRETRANSLATE_INPUT_TYPE_LOWER_ENUM = 0,
        MM_TASK_PANE_PRETRANSLATE_INPUT_TYPE_UPPER_ENUM = 1
    }



    /// <summary>
    /// The different task priority options available
    /// </summary>
    [TypeIdentifier("1E1D4AF9-6640-49C1-A33B-8CE8B47C9785", "Elnerex.MindManager.Interop.MmTaskPriority")]
    public enum MmTaskPriority
    {
        /// <summary>
        /// No priority setting
        /// </summary>
        mmTaskPriorityNone = 0,

        /// <summary>
        /// Priority 1 (highest priority)
        /// </summary>
        mmTaskPriority1 = 1,

        /// <summary>
        /// Priority 2
        /// </summary>
        mmTaskPriority2 = 2,

        /// <summary>
        /// Priority 3
        /// </summary>
        mmTaskPriority3 = 3,

        /// <summary>
        /// Priority 4
        /// </summary>
        mmTaskPriority4 = 4,

        /// <summary>
        /// Priority 5 (normal)
        /// </summary>
        mmTaskPriority5 = 5,

        /// <summary>
        /// Priority 6
        /// </summary>
        mmTaskPriority6 = 6,

        /// <summary>
        /// Priority 7
        /// </summary>
        mmTaskPriority7 = 7,

        /// <summary>
        /// Priority 8
        /// </summary>
        mmTaskPriority8 = 8,

        /// <summary>
        /// Priority 9 (lowest priority)
        /// </summary>
        mmTaskPriority9 = 9,
        /// <summary>
        /// The range runs from 0 to 9 and includes mmTaskPriorityNone, so a range check accepts "no
        /// priority". Code that needs a real priority must also test for values from 1 to 9. Lower
        /// numbers mean higher priority: 1 is highest, 5 is normal and 9 is lowest. Comparing
        /// priorities by their integer value therefore runs opposite to their importance, and None
        /// (0) sorts ahead of priority 1.
        /// </summary>
        MM_TASK_PRIORITY_LOWER_ENUM = 0,
        MM_TASK_PRIORITY_UPPER_ENUM = 9
    }



    #endregion // Enumerations
}
