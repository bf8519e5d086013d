// Elnerex.AddInLibrary.Data enumerations: the host-independent names that the add-ins use and that MmUtils
// converts to and from the host's enums (written from their callers).
namespace Elnerex.AddInLibrary.Data
{
    public enum ApplicationArchitecture { Unknown, X86, Amd64, x86 = X86, x64 = Amd64 }

    public enum MapType { Map, MapTemplate, MapPart, Style, MarkersSet, SmartRulesTemplate, SlideDeck, SlideDeckTemplate, preview = SlideDeck, show = SlideDeckTemplate, Notebook = 20, Sheet }

    public enum Priority { None, Priority1, Priority2, Priority3, Priority4, Priority5, Priority6, Priority7, Priority8, Priority9,
        // The Word add-in's names.
        Stars_1 = Priority1, Stars_2, Stars_3, Stars_4, Stars_5, Stars_6, Stars_7, Stars_8, Stars_9 }

    public enum PropertyFormat
    {
        Undefined = -1,
        Text = 0, Color, Date, Time, DateAndTime, MaskedField, MultiLineText, Boolean, Integer, Currency, Percentage,
        FileOrFolderLink, List, Real, Custom, Number,
        // The names the Excel add-in's import and export use for the same formats (and the formats only it knows).
        PLAIN_TEXT = Text, text = Text, number = Number, integer = Integer, fixedPoint = Real, percentage = Percentage,
        date = Date, time = Time, dateTime = DateAndTime, url = FileOrFolderLink, scientificPoint = Custom, duration = MaskedField,
        formula = MultiLineText, DateCompact = Date, TimeCompact = Time, DateTimeCompact = DateAndTime, TimeOfDay = Time,
        DateTime = DateAndTime, FilePath = FileOrFolderLink, File = FileOrFolderLink, Flag = Boolean, MultipleChoice = List,
        SingleChoice = 100, Image, Duration, Rating, Cost, Priority,
        // The names the Word add-in's export uses (and the kinds only it knows).
        TextPropertyValue = Text, ColorPropertyValue = Color, DatePropertyValue = Date, TimePropertyValue = Time,
        DateTimePropertyValue = DateAndTime, RichTextPropertyValue = MultiLineText, BooleanPropertyValue = Boolean,
        NumericPropertyValue = Number, HyperlinkPropertyValue = FileOrFolderLink, ListPropertyValue = List,
        TabUrlPropertyValue = 200, MsProjectId, MmlId, Reference, FileReference
    }

    public enum TaskDependency { None, FinishToStart, StartToFinish, StartToStart, FinishToFinish, NoDependency = None }

    public enum TaskDurationUnit { Hour, Day, Week, Month, Minute, Elapsed_hours, None = -1, AutoScale = 100, Hours = Hour, Workdays = Day, Weeks = Week, Months = Month, Minutes = Minute, Days = Day, WorkDays = Day, Unknown = None }

    public enum RelationshipConnectionType { NoArrow, Arrow, OpenArrow, StealthArrow, DiamondArrow, OvalArrow, end = Arrow }

    public enum RateUnit { Auto, Hour, Day, Week, Usage }

    public enum MapObjectType { Unknown, Topic, Relationship, Boundary, MapObjectsSet, BackgroundObject, Background = BackgroundObject }

    public enum TopicType { CentralTopic, MainTopic, Subtopic, FloatingTopic, Callout, DetachedTopic, ChoicePoint, RegularTopic = Subtopic, CalloutTopic = Callout }

    /// <summary>Where an add-in's log goes (the file name part of its log).</summary>
    public enum LogCategory { MmAddIn, Html }

    public enum FileDialogType { Open, Save, FileSave = Save }

    public enum FormattedTextType { Plain, RichText, Html, InlineNote = Html }

    public enum NoteContentType { PLAIN_TEXT, Rtf, Html }
}

namespace Elnerex.AddInLibrary.Data
{
    /// <summary>The host's roll-up functions of a custom property over its subtopics.</summary>
    public enum AutoCalcFunction
    {
        None, Sum, Average, Min, Max, Count,
        // The host's own names of the roll-ups.
        Off = None, none = None, sumChildrenValues = Sum, averageDates = Average,
        sumChildrenValuesCumulative = 10, sumChildDurations, sumChildDurationsCumulative
    }
}
