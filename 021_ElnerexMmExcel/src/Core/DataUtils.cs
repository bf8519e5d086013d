/*
 * Maps export and import format choices to file extensions, labels and reader or writer formats,
 * classifies property formats and roll-up functions, clamps dates to a fixed range, and walks a
 * map's topic trees to gather distinct properties, icon groups and tag groups. Topic branches come
 * from RequestTopicBranches, which prefers selected topics that have no selected ancestor and
 * otherwise falls back to the central topic's branches and floating topics, as the export settings
 * ask. The branch readers it returns belong to the caller; the Get... gatherers recurse through
 * each branch's subtopics and, unless settings turn them off, its callouts, then dispose the
 * readers. EstimatePropertyFormat merges counts of observed value formats pairwise through
 * CanImplicitlyConvert until one format remains or no pair can merge. The constants at the end
 * feed the string properties at the top.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Elnerex.AddInLibrary.Data;
using static Elnerex.AddInLibrary.Data.TopicData;
using Elnerex.AddInLibrary;
using System.Linq;
using Elnerex.IO.Grid;

namespace Elnerex.MmExcel.Core
{
    internal static partial class DataUtils
    {
        /// <summary>
        /// Base string on which ImportBusinessTopicUri and ImportBusinessErrorUri are built; the
        /// constant ends without a slash.
        /// </summary>
        internal static String BaseBusinessUri
        {
            get { return c_baseBusinessUri; }
        }
        internal static String ImportBusinessTopicUri
        {
            // The suffix constants begin with a slash, so joining them to the base gives exactly
            // one separator between base and path.
            get { return BaseBusinessUri + c_importTopicUri; }
        }
        internal static String ImportBusinessErrorUri
        {
            get { return BaseBusinessUri + c_importErrorUri; }
        }
        /// <summary>
        /// Export and import use separate namespace base strings, both taken unchanged from the
        /// constants at the end.
        /// </summary>
        internal static String SerializationExportNamespaceBaseUri
        {
            get { return c_serializationExportNamespaceBaseUri; }
        }
        internal static String SerializationImportNamespaceBaseUri
        {
            get { return c_serializationImportNamespaceBaseUri; }
        }
        internal static String SerializationFormatValue
        {
            get { return c_serializationFormatValue; }
        }
        internal static String SerializationVersionValue
        {
			get { return c_serializationVersionValue; }
        }
        internal static String SerializationFormatAttributeName
        {
			get { return c_serializationFormatAttributeName; }
        }
        internal static String SerializationVersionAttributeName
        {
			get { return c_serializationVersionAttributeName; }
        }
        internal static String SerializationSettingsAttributeName
        {
			get { return c_serializationSettingsAttributeName; }
        }
        /// <summary>
        /// Extensions carry no leading dot ("mmxp", "xlsx", "xls", "csv"), so building a file name
        /// needs a "." joined in front.
        /// </summary>
        internal static String PresetFileExtension
        {
            get { return c_presetFileExtension; }
        }
        internal static String ExcelFileExtension
        {
            get { return c_excelFileExtension; }
        }
        internal static String ExcelOldFileExtension
        {
            get { return c_oldExcelFileExtension; }
        }
        internal static String CSVFileExtension
        {
            get { return c_cvsFileExtension; }
        }
        /// <summary>
        /// Exact negation of IsOutputRelationship, so a null connection type, which counts as
        /// output, is never an input.
        /// </summary>
        internal static bool IsInputRelationship(RelationshipConnectionType? connectionType)
        {
            return !IsOutputRelationship(connectionType);
        }
        internal static bool IsOutputRelationship(RelationshipConnectionType? connectionType)
        {
            // GetValueOrDefault turns null into end, so null and end both count as output, and any
            // other connection type counts as input.
            return connectionType.GetValueOrDefault(RelationshipConnectionType.end) == RelationshipConnectionType.end;
        }
        internal static bool IsBidirectionalRelationship(RelationshipConnectionType? connection1Type,
            RelationshipConnectionType? connection2Type)
        {

            // True when both ends point the same way under IsOutputRelationship: null with end
            // gives true (both output), end with any non-end type gives false.
            return IsOutputRelationship(connection1Type) == IsOutputRelationship(connection2Type);
        }
        internal static bool IsNumericalProperty(PropertyFormat format)
        {
            bool isNumerical = false;

            // Only integer, fixedPoint, percentage and number count as numerical; every other
            // format, scientificPoint included, falls through and returns false.
            // AccessibleAutoCalcFunctions, and through it SupportsAutoCalcFuntions, depend on this
            // list.
            switch (format)
            {
                case PropertyFormat.integer:
                case PropertyFormat.fixedPoint:
                case PropertyFormat.percentage:
				case PropertyFormat.number:
                    isNumerical = true;
                    break;
            }

            return isNumerical;
        }
        internal static Boolean HasFormattingOptions(PropertyFormat format)
        {
            bool hasFormattingOptions = false;

            // Six formats report formatting options; number is numerical under IsNumericalProperty
            // yet is not listed here, and any unlisted format returns false.
            switch (format)
            {
                case PropertyFormat.text:
                case PropertyFormat.url:
                case PropertyFormat.integer:
                case PropertyFormat.fixedPoint:
                case PropertyFormat.percentage:
                case PropertyFormat.scientificPoint:
                    hasFormattingOptions = true;
                    break;
            }

            return hasFormattingOptions;
        }
        internal static String GetExportFormatFileExtension(ExportFormat format)
        {
            // An export format other than Excel or CSV yields an empty string rather than an
            // exception.
            String extension = String.Empty;
            switch (format)
            {
                case ExportFormat.Excel:
                    extension = c_excelFileExtension;
                    break;

                case ExportFormat.CSV:
                    extension = c_cvsFileExtension;
                    break;
            }
            return extension;
        }
        internal static String GetFeedbackLabel(ExportFormat exportFormat)
        {
            // Both GetFeedbackLabel overloads share the same two label constants; a format outside
            // Excel and CSV gives an empty label.
            String result = String.Empty;
            switch (exportFormat)
            {
                case ExportFormat.Excel:
                    result = c_excelFeedBackLabelName;
                    break;

                case ExportFormat.CSV:
                    result = c_csvFeedBackLabelName;
                    break;
            }
            return result;
        }
        internal static String GetFeedbackLabel(ImportFormat importFormat)
        {
            String result = String.Empty;
            switch (importFormat)
            {
                case ImportFormat.Excel:
                    result = c_excelFeedBackLabelName;
                    break;

                case ImportFormat.CSV:
                    result = c_csvFeedBackLabelName;
                    break;
            }
            return result;
        }
        /// <summary>
        /// Returns the selected branches when selectedBranchesOnly is set and the selection is not
        /// empty; otherwise it returns the central topic branches and floating topics that the
        /// settings require. The returned readers stay open and the caller must dispose them, as
        /// the Get... methods below do. Example: selectedBranchesOnly true with nothing selected
        /// still falls back to the central-topic branches.
        /// </summary>
        internal static IEnumerable<ITopicReader> RequestTopicBranches(IMapReader reader, ExportSettings settings, bool selectedBranchesOnly)
        {
            IEnumerable<ITopicReader> res = RequestSelectedTopicBranches(reader, selectedBranchesOnly);
            // The private overload returns an empty list when the flag is off, so this Any check
            // is what triggers the fallback; settings must be non-null by then, because
            // RequestCentralTopicBranches reads its flags directly.
            if (res == null || !res.Any())
            {
                res = RequestCentralTopicBranches(reader, settings);
            }

            return res;
        }
        /// <summary>
        /// Gathers properties from the central topic and from every floating topic, with no regard
        /// to selection or settings; passing null settings makes FillPropertyInfo include callouts.
        /// When two properties share a name and format, the first one found is kept, and the
        /// central topic tree is scanned first.
        /// </summary>
        internal static IEnumerable<Property> GetAllProperties(IMapReader reader)
        {
            List<Property> res = new List<Property>();
            // The using disposes the central reader only after its whole tree has been scanned.
            using (ITopicReader centralTopic = reader.VisibleCentralTopic)
            {
                FillPropertyInfo(centralTopic, null, res);
            }
            IEnumerable<ITopicReader> floatingTopics = reader.FloatingTopics;
            // Floating readers are disposed in a second pass, after all of them have been scanned.
            floatingTopics.ForEach(t => FillPropertyInfo(t,null, res));
            floatingTopics.ForEach(t => t.Dispose());
            return res;
        }
        /// <summary>
        /// Works like GetAllProperties but over RequestTopicBranches, so the selection and the
        /// settings' central, floating and callout flags decide which topics count; each branch
        /// reader is disposed after the scan.
        /// </summary>
        internal static IEnumerable<Property> GetRequestedProperties(IMapReader reader, ExportSettings settings,
            bool selectedBranchesOnly)
        {
            List<Property> res = new List<Property>();
            IEnumerable<ITopicReader> topicBranches = RequestTopicBranches(reader, settings, selectedBranchesOnly);
            topicBranches.ForEach(t => FillPropertyInfo(t, settings, res));
            topicBranches.ForEach(t => t.Dispose());
            return res;
        }
        /// <summary>
        /// Collects each distinct icon group used anywhere in the requested branches, resolving
        /// group ids through the map reader; branch choice and disposal match
        /// GetRequestedProperties.
        /// </summary>
        internal static IEnumerable<MarkersGroup> GetRequestedIconsGroups(IMapReader reader, ExportSettings settings, bool selectedBranchesOnly)
        {
            List<MarkersGroup> res = new List<MarkersGroup>();
            IEnumerable<ITopicReader> topicBranches = RequestTopicBranches(reader, settings, selectedBranchesOnly);
            topicBranches.ForEach(t => FillIconGroupInfo(reader, t, settings, res));
            topicBranches.ForEach(t => t.Dispose());
            return res;
        }
        /// <summary>
        /// Tag counterpart of GetRequestedIconsGroups, resolving tag group ids through
        /// GetTagsGroup.
        /// </summary>
        internal static IEnumerable<MarkersGroup> GetRequestedTagsGroups(IMapReader reader, ExportSettings settings,
            bool selectedBranchesOnly)
        {
            List<MarkersGroup> res = new List<MarkersGroup>();
            IEnumerable<ITopicReader> topicBranches = RequestTopicBranches(reader, settings, selectedBranchesOnly);
            topicBranches.ForEach(t => FillTagGroupInfo(reader, t, settings, res));
            topicBranches.ForEach(t => t.Dispose());
            return res;
        }
        /// <summary>
        /// Takes the central topic's default fill color unless GraphicsUtils deems it transparent,
        /// in which case Color.Transparent is returned; the central reader is disposed either way.
        /// </summary>
        internal static Color GetHeaderDefaultFillColor(IMapReader reader)
        {
            Color headerColor = Color.Transparent;
            using (ITopicReader centralReader = reader.VisibleCentralTopic)
            {
                Color translucentColor = centralReader.FillColor.Default;
                if(!GraphicsUtils.IsTransparent(translucentColor))
                {
                    headerColor = translucentColor;
                }
            }
            return headerColor;
        }
        /// <summary>
        /// Same pattern as the fill color, read from the central topic's default text color.
        /// </summary>
        internal static Color GetHeaderDefaultTextColor(IMapReader reader)
        {
            Color headerColor = Color.Transparent;
            using (ITopicReader centralReader = reader.VisibleCentralTopic)
            {
                Color translucentColor = centralReader.TextColor.Default;
                if (!GraphicsUtils.IsTransparent(translucentColor))
                {
                    headerColor = translucentColor;
                }
            }
            return headerColor;
        }
        /// <summary>
        /// Same pattern again, read from the central topic's default line color.
        /// </summary>
        internal static Color GetHeaderDefaultLineColor(IMapReader reader)
        {
            Color headerColor = Color.Transparent;
            using (ITopicReader centralReader = reader.VisibleCentralTopic)
            {
                Color translucentColor = centralReader.LineColor.Default;
                if (!GraphicsUtils.IsTransparent(translucentColor))
                {
                    headerColor = translucentColor;
                }
            }
            return headerColor;
        }
        /// <summary>
        /// Key used to dedupe properties: a property named "Cost" in number format gives
        /// "Cost.number", so the same name in two formats counts as two properties.
        /// </summary>
        internal static String GetPropertyGroupId(Property property)
        {
            return property.Name + "." + property.Format;
        }
        internal static bool IsInheritPropertyFormat(AutoCalcFunction autoCalc)
        {
            bool isInherit = false;

            // The four sum functions return true; none, averageDates and any other function return
            // false.
            switch (autoCalc)
            {
                case AutoCalcFunction.sumChildrenValues:
                case AutoCalcFunction.sumChildrenValuesCumulative:
                case AutoCalcFunction.sumChildDurations:
                case AutoCalcFunction.sumChildDurationsCumulative:
                    isInherit = true;
                    break;

                case AutoCalcFunction.none:
                case AutoCalcFunction.averageDates:
                    isInherit = false;
                    break;
            }

            return isInherit;
        }
        internal static PropertyFormat DefaultPropertyFormat(AutoCalcFunction autoCalc)
        {
            PropertyFormat format = PropertyFormat.number;

            // Starts from number, which the four sum functions, none and any unlisted function
            // keep; only averageDates switches the default to percentage.
            switch (autoCalc)
            {
                case AutoCalcFunction.sumChildrenValues:
                case AutoCalcFunction.sumChildrenValuesCumulative:
                case AutoCalcFunction.sumChildDurations:
                case AutoCalcFunction.sumChildDurationsCumulative:
                    format = PropertyFormat.number;
                    break;

                case AutoCalcFunction.averageDates:
                    format = PropertyFormat.percentage;
                    break;

                case AutoCalcFunction.none:
                    break;
            }

            return format;
        }
        /// <summary>
        /// The roll-ups a property of the format can have: the numerical formats take every one, the others none.
        /// </summary>
        internal static IEnumerable<AutoCalcFunction> AccessibleAutoCalcFunctions(PropertyFormat format)
        {
            // Non-numerical formats get an empty array, never null, so callers can enumerate the
            // result directly.
            return IsNumericalProperty(format)
                ? new[] { AutoCalcFunction.Sum, AutoCalcFunction.Average, AutoCalcFunction.Min, AutoCalcFunction.Max, AutoCalcFunction.Count }
                : new AutoCalcFunction[0];
        }
        internal static bool SupportsAutoCalcFuntions(PropertyFormat format)
        {
            // The list is empty exactly for non-numerical formats, so this gives the same answer
            // as IsNumericalProperty(format).
            return DataUtils.AccessibleAutoCalcFunctions(format)?.Any() ?? false;
        }
        internal static PropertyFormat ToPropertyFormat(GridValueType type)
        {
            PropertyFormat format = PropertyFormat.text;
            // Boolean and Double both map to number and Numeric maps to fixedPoint; any grid type
            // not listed falls back to text.
            switch (type)
            {
                case GridValueType.Boolean:
                    format = PropertyFormat.number;
                    break;
                case GridValueType.Double:
                    format = PropertyFormat.number;
                    break;
                case GridValueType.Numeric:
                    format = PropertyFormat.fixedPoint;
                    break;
                case GridValueType.Integer:
                    format = PropertyFormat.integer;
                    break;
                case GridValueType.Text:
                    format = PropertyFormat.text;
                    break;
                case GridValueType.Duration:
                    format = PropertyFormat.duration;
                    break;
                case GridValueType.Time:
                    format = PropertyFormat.time;
                    break;
                case GridValueType.Date:
                    format = PropertyFormat.date;
                    break;
                case GridValueType.DateTime:
                    format = PropertyFormat.dateTime;
                    break;
            }
            return format;
        }
        /// <summary>
        /// Picks one format for a column from a map of format to value count. Null or empty input
        /// gives text and a single entry gives its own key. Several entries are merged pairwise
        /// until one remains; if two or more remain that cannot be merged further, the result is
        /// text.
        /// </summary>
        internal static PropertyFormat EstimatePropertyFormat(IDictionary<PropertyFormat, int> valueTypes)
        {
            PropertyFormat type = PropertyFormat.text;

            if ((valueTypes != null) && (valueTypes.Any()))
            {
                if (valueTypes.Count > 1)
                {
                    // Works on a new dictionary, so entries can be removed and re-added without
                    // touching the caller's map.
                    Dictionary<PropertyFormat, int> valueTypesDic = valueTypes.ToDictionary(vt => vt.Key, vt => vt.Value);
                    bool repeatConvert = false;
                    // Each pass scans pairs in enumeration order and stops at the first pair where
                    // either format can convert to the other. After one merge both loops exit at
                    // once, because the dictionary has changed, and the do-while starts over until
                    // one entry remains or a full pass merges nothing.
                    do
                    {
                        repeatConvert = false;

                        for (int i = 0; i < valueTypesDic.Count - 1 && !repeatConvert; i++)
                        {
                            KeyValuePair<PropertyFormat, int> vt1 = valueTypesDic.ElementAt(i);

                            for (int j = i + 1; j < valueTypesDic.Count && !repeatConvert; j++)
                            {
                                KeyValuePair<PropertyFormat, int> vt2 = valueTypesDic.ElementAt(j);

                                PropertyFormat wide1 = type;
                                PropertyFormat wide2 = type;

                                bool is1to2CanConvert = CanImplicitlyConvert(vt1.Key, vt2.Key, out wide1);
                                bool is2to1CanConvert = CanImplicitlyConvert(vt2.Key, vt1.Key, out wide2);
                                repeatConvert = is1to2CanConvert || is2to1CanConvert;

                                if (repeatConvert)
                                {
                                    KeyValuePair<PropertyFormat, int> convertedType;
                                    if (is1to2CanConvert && is2to1CanConvert)
                                    {
                                        // When each format can become the other, the one with the
                                        // smaller count is converted; on a tie vt1 is converted.
                                        // Example {number:10, fixedPoint:2}: fixedPoint is
                                        // converted, the target is number, and the result is
                                        // {number:12}.
                                        convertedType = vt1.Value > vt2.Value ? vt2 : vt1;
                                    }
                                    else
                                    {
                                        // Only one direction works, so that side is converted.
                                        // Example {integer:5, number:3}: integer converts to
                                        // number, giving {number:8}.
                                        convertedType = is1to2CanConvert ? vt1 : vt2;
                                    }
                                    KeyValuePair<PropertyFormat, int> nonConvertedType = convertedType.Key == vt1.Key ? vt2 : vt1;
                                    // The widened format is normally the other key, but
                                    // CanImplicitlyConvert can name a third one: percentage into
                                    // integer widens to number.
                                    PropertyFormat wideType = (convertedType.Key == vt1.Key ? wide1 : wide2);
                                    // Counts are summed into the widened key, adding any count
                                    // that key already holds and skipping a side equal to it so
                                    // nothing is counted twice. Example {percentage:2, integer:4,
                                    // number:1}, when percentage and integer merge first: number
                                    // becomes 1+2+4 = 7.
                                    int typeValueCount = valueTypesDic.GetValueOrDefault(wideType, 0) + (wideType == convertedType.Key ? 0 : convertedType.Value)
                                        + (wideType == nonConvertedType.Key ? 0 : nonConvertedType.Value);
                                    // Both source keys are removed before the total is stored, so
                                    // a widened key equal to one of them is written back with the
                                    // combined count.
                                    valueTypesDic.Remove(nonConvertedType.Key);
                                    valueTypesDic.Remove(convertedType.Key);
                                    valueTypesDic[wideType] = typeValueCount;
                                }
                            }
                        }
                    }
                    while (repeatConvert && valueTypesDic.Count > 1);
                    // A dictionary still holding several formats, such as {date:3, integer:1}
                    // where neither converts to the other, leaves the text default.
                    if (valueTypesDic.Count == 1)
                    {
                        type = valueTypesDic.First().Key;
                    }
                }
                else
                {
                    type = valueTypes.First().Key;
                }
            }

            return type;
        }
        internal static DateTime? ClampDate(DateTime? date)
        {
            // A null input returns default(DateTime), midnight of year 1, rather than null, and
            // that value is not clamped.
            DateTime? result = new DateTime();
            if (date.HasValue)
            {
                result = ClampDate(date.Value);
            }
            return result;
        }
        /// <summary>
        /// In-range values keep their time of day; a value outside the range snaps to the nearest
        /// bound's day at midnight. For example, 10:00 on a day before MinimumTime becomes
        /// MinimumTime's day at 00:00.
        /// </summary>
        internal static DateTime ClampDate(DateTime date)
        {
            if (date >= DataUtils.MinimumTime)
            {
                if (date <= DataUtils.MaximumTime)
                {
                    return date;
                }
                return (DataUtils.MaximumTime.Date);
            }
            return (DataUtils.MinimumTime.Date);
        }
        /// <summary>
        /// Keeps the time of day when clamping. Below the minimum, which falls at midnight, the
        /// result is MinimumTime's day at the same time. Above the maximum it is MaximumTime less
        /// one day plus the time of day; because MaximumTime sits at 23:59:59, an input at 10:00:00
        /// comes out as 09:59:59 on MaximumTime's day, which stays below the bound.
        /// </summary>
        internal static DateTime ClampTime(DateTime date)
        {
            if (date >= DataUtils.MinimumTime)
            {
                if (date <= DataUtils.MaximumTime)
                {
                    return date;
                }
                return(DataUtils.MaximumTime - new TimeSpan(1, 0, 0, 0) + date.TimeOfDay);
            }
            return (DataUtils.MinimumTime + date.TimeOfDay);
        }
        /// <summary>
        /// Plain clamp: a value outside the range takes the bound itself, time part included.
        /// </summary>
        internal static DateTime ClampDateTime(DateTime date)
        {
            if (date >= DataUtils.MinimumTime)
            {
                if (date <= DataUtils.MaximumTime)
                {
                    return date;
                }
                return DataUtils.MaximumTime;
            }
            return DataUtils.MinimumTime;
        }
        /// <summary>
        /// Only slide-deck map types are rejected; a null map has a null type, matches no case and
        /// so counts as supported.
        /// </summary>
        internal static bool IsMapSupported(IMapReader map)
        {
            return !IsSlideDeck(map);
        }
        /// <summary>
        /// Bounds shared by all three Clamp methods: MinimumTime falls at midnight and MaximumTime
        /// one second before the end of its day, both with unspecified DateTimeKind.
        /// </summary>
        internal static DateTime MinimumTime { get; } = new DateTime(1970, 1, 2);
        internal static DateTime MaximumTime { get; } = new DateTime(3000, 12, 30, 23, 59, 59);
        private static bool IsSlideDeck(IMapReader map)
        {
            bool result = false;
            MapType? type = map?.Type;
            // preview and show are the only types treated as slide decks; null and all other types
            // fall through to false.
            switch (type)
            {
                case MapType.preview:
                case MapType.show:
                    result = true;
                    break;
            }
            return result;
        }
        /// <summary>
        /// Public entry with no fallback: an empty selection yields an empty list, and the caller
        /// owns any returned readers.
        /// </summary>
        internal static IEnumerable<ITopicReader> RequestSelectedTopicBranches(IMapReader reader)
        {
            return RequestSelectedTopicBranches(reader, true);
        }
        internal static WriteFormat GetWriteFormat(ExportFormat export)
        {
            // Unlisted values fall back to Excel; the three converters below use the same Excel
            // default.
            WriteFormat format = WriteFormat.Excel;
            switch (export)
            {
                case ExportFormat.Excel:
                    format = WriteFormat.Excel;
                    break;

                case ExportFormat.CSV:
                    format = WriteFormat.Csv;
                    break;
            }
            return format;
        }
        internal static ExportFormat GetExportFormat(WriteFormat write)
        {
            ExportFormat format = ExportFormat.Excel;
            switch (write)
            {
                case WriteFormat.Excel:
                    format = ExportFormat.Excel;
                    break;

                case WriteFormat.Csv:
                    format = ExportFormat.CSV;
                    break;
            }
            return format;
        }
        internal static ReadFormat GetReadFormat(ImportFormat import)
        {
            ReadFormat format = ReadFormat.Excel;
            switch (import)
            {
                case ImportFormat.Excel:
                    format = ReadFormat.Excel;
                    break;

                case ImportFormat.CSV:
                    format = ReadFormat.Csv;
                    break;
            }
            return format;
        }
        internal static ImportFormat GetImportFormat(ReadFormat read)
        {
            ImportFormat format = ImportFormat.Excel;
            switch (read)
            {
                case ReadFormat.Excel:
                    format = ImportFormat.Excel;
                    break;

                case ReadFormat.Csv:
                    format = ImportFormat.CSV;
                    break;
            }
            return format;
        }
        /// <summary>
        /// With the flag off, nothing is read and an empty list comes back, which makes
        /// RequestTopicBranches fall back. Otherwise a selected topic is kept only when no ancestor
        /// of it is also selected. For example, selecting a topic and its grandchild keeps only the
        /// topic, whose branch already contains the grandchild.
        /// </summary>
        private static IEnumerable<ITopicReader> RequestSelectedTopicBranches(IMapReader reader, bool selectedBranchesOnly)
        {
            List<ITopicReader> res = new List<ITopicReader>();
            if (selectedBranchesOnly)
            {
                List<ITopicReader> disposeRest = new List<ITopicReader>();
                try
                {
                    IEnumerable<ITopicReader> selectedTopicsReaders = reader.SelectedTopics;
                    foreach (ITopicReader selectedTopicReader in selectedTopicsReaders)
                    {
                        if (!IsAncestorInCollection(selectedTopicReader, selectedTopicsReaders))
                        {
                            res.Add(selectedTopicReader);
                        }
                        else
                        {
                            disposeRest.Add(selectedTopicReader);
                        }
                    }
                }
                finally
                {
                    // Rejected readers are disposed even if enumeration throws; kept readers pass
                    // to the caller.
                    disposeRest.ForEach(t => t.Dispose());
                }
            }
            return res;
        }
        /// <summary>
        /// settings must be non-null, since its flags are read directly.
        /// </summary>
        private static IEnumerable<ITopicReader> RequestCentralTopicBranches(IMapReader reader, ExportSettings settings)
        {
            List<ITopicReader> res = new List<ITopicReader>();
            List<ITopicReader> disposeRest = new List<ITopicReader>();
            try
            {
                ITopicReader centralTopic = reader.VisibleCentralTopic;
                if (centralTopic != null)
                {
                    // With a required central topic on a map that is not a flowchart, the central
                    // topic itself is the single branch; otherwise its direct subtopics become the
                    // branches and the central reader is disposed in finally.
                    if (settings.IsCentralTopicRequied && !reader.Flowchart)
                    {
                        res.Add(centralTopic);
                    }
                    else
                    {
                        res.AddRange(centralTopic.SubTopics);
                        disposeRest.Add(centralTopic);
                    }
                }
                if (settings.IsFloatingTopicsRequied)
                {
                    IEnumerable<ITopicReader> floatingTopics = reader.FloatingTopics;
                    if (floatingTopics != null)
                    {
                        // ToLookup runs at once, so each floating topic is checked by Id only
                        // against the central entries already in res: the true group is new and is
                        // returned, the false group is already present and is disposed.
                        ILookup<bool, ITopicReader> resFindResult = floatingTopics.ToLookup(ft => res.All(ct => ct.Id != ft.Id));
                        res.AddRange(resFindResult[true]);
                        disposeRest.AddRange(resFindResult[false]);
                    }
                }
            }
            finally
            {
                disposeRest.ForEach(t => t.Dispose());
            }
            return res;
        }
        /// <summary>
        /// Walks up the parent chain one level per call and reports whether any ancestor's Id
        /// matches an item in the collection; the topic itself is not compared. The walk stops at
        /// the first parent that is not a topic, a null parent included.
        /// </summary>
        private static bool IsAncestorInCollection(ITopicReader topic, IEnumerable<ITopicReader> collection)
        {
            bool isAncestor = false;

            // Each parent reader stays open through the deeper recursive calls and is disposed as
            // they unwind.
            using (IMapObject parent = topic.Parent)
            {
                if (parent is ITopicReader)
                {
                    //if parent is already is in a collection
                    isAncestor = collection.FirstOrDefault(s => s.Id == parent.Id) != null;

                    if (!isAncestor)
                    {
                        //check recursive
                        isAncestor = IsAncestorInCollection(parent as ITopicReader, collection);
                    }
                }
            }
            return isAncestor;
        }
        /// <summary>
        /// Depth-first: the topic's own properties first, then each subtopic tree, then its
        /// callouts. A property that is not hidden is added only if no collected property shares
        /// its name-and-format key, so the first occurrence in this order wins. Null settings
        /// include callouts.
        /// </summary>
        private static void FillPropertyInfo(ITopicReader topic, ExportSettings settings, List<Property> properties)
        {
            IEnumerable<Property> topicProperties = topic.Properties;
            topicProperties.
                Where(cp => (!cp.Hidden) && (!properties.Any(p => GetPropertyGroupId(p) == GetPropertyGroupId(cp))))
                .ForEach(cp => properties.Add(cp));

            IEnumerable<ITopicReader> subTopics = topic.SubTopics;
            subTopics.ForEach(t => FillPropertyInfo(t, settings, properties));
            // Subtopic readers are disposed only after every subtree has been scanned.
            subTopics.ForEach(t => t.Dispose());

            if (settings?.IsCalloutsRequied ?? true)
            {
                IEnumerable<ITopicReader> callOutTopics = topic.CalloutTopics;
                callOutTopics.ForEach(t => FillPropertyInfo(t, settings, properties));
                callOutTopics.ForEach(t => t.Dispose());
            }
        }
        /// <summary>
        /// For each icon whose group Id is not yet collected, the group is looked up through the
        /// map reader; a null result adds nothing, so that Id is looked up again for later icons.
        /// Traversal order and the callout rule match FillPropertyInfo.
        /// </summary>
        private static void FillIconGroupInfo(IMapReader reader, ITopicReader topic, ExportSettings settings,
            List<MarkersGroup> iconGroups)
        {
            topic.Icons.
                Where(i => (!iconGroups.Any(g => g.Id == i.GroupId))).
                ForEach(i => {
                    // The group reader is disposed right after its Group value has been added to
                    // the list.
                    using (IGroupReader groupReader = reader.GetIconsGroup(i.GroupId))
                    {
                        if (groupReader != null)
                        {
                            iconGroups.Add(groupReader.Group);
                        }
                    }
                });
            IEnumerable<ITopicReader> subTopics = topic.SubTopics;
            subTopics.ForEach(t => FillIconGroupInfo(reader, t, settings, iconGroups));
            subTopics.ForEach(t => t.Dispose());

            if (settings?.IsCalloutsRequied ?? true)
            {
                IEnumerable<ITopicReader> callOutTopics = topic.CalloutTopics;
                callOutTopics.ForEach(t => FillIconGroupInfo(reader, t, settings, iconGroups));
                callOutTopics.ForEach(t => t.Dispose());
            }
        }
        /// <summary>
        /// Tag version of FillIconGroupInfo: same dedupe by group Id, same null handling and
        /// traversal, with lookups through GetTagsGroup.
        /// </summary>
        private static void FillTagGroupInfo(IMapReader reader, ITopicReader topic, ExportSettings settings,
            List<MarkersGroup> tagGroups)
        {
            topic.Tags.
                Where(t => (!tagGroups.Any(g => g.Id == t.GroupId))).
                ForEach(t =>
                {
                    using (IGroupReader groupReader = reader.GetTagsGroup(t.GroupId))
                    {
                        if (groupReader != null)
                        {
                            tagGroups.Add(groupReader.Group);
                        }
                    }
                });

            IEnumerable<ITopicReader> subTopics = topic.SubTopics;
            subTopics.ForEach(t => FillTagGroupInfo(reader, t, settings, tagGroups));
            subTopics.ForEach(t => t.Dispose());

            if (settings?.IsCalloutsRequied ?? true)
            {
                IEnumerable<ITopicReader> callOutTopics = topic.CalloutTopics;
                callOutTopics.ForEach(t => FillTagGroupInfo(reader, t, settings, tagGroups));
                callOutTopics.ForEach(t => t.Dispose());
            }
        }
        /// <summary>
        /// Reports whether values of one format can be read as another, and which format then holds
        /// both; wide starts as the target. Equal formats always convert, and a source format with
        /// no case here, such as url, converts to nothing else.
        /// </summary>
        private static bool CanImplicitlyConvert(PropertyFormat from, PropertyFormat to, out PropertyFormat wide)
        {
            wide = to;
            bool canConvert = from == to;
            if (!canConvert)
            {
                switch (from)
                {
                    case PropertyFormat.percentage:
                        canConvert = to == PropertyFormat.number ||
                            to == PropertyFormat.integer ||
                            to == PropertyFormat.fixedPoint ||
                            to == PropertyFormat.text;
                        // percentage into integer is the one pair that widens to a third format:
                        // wide becomes number, so EstimatePropertyFormat merges a
                        // percentage-and-integer mix into number.
                        if (canConvert && to == PropertyFormat.integer)
                            wide = PropertyFormat.number;
                        break;
                    case PropertyFormat.number:
                        canConvert = to == PropertyFormat.fixedPoint ||
                                     to == PropertyFormat.text;
                        break;
                    case PropertyFormat.fixedPoint:
                        canConvert = to == PropertyFormat.number ||
                                     to == PropertyFormat.text;
                        break;
                    case PropertyFormat.integer:
                        canConvert = to == PropertyFormat.number ||
                                     to == PropertyFormat.text;
                        break;
                    case PropertyFormat.duration:
                        canConvert = to == PropertyFormat.text;
                        break;
                    case PropertyFormat.date:
                        // Date and dateTime both convert toward time, so a date-and-time mix
                        // resolves to time, because time itself converts only to text.
                        canConvert = to == PropertyFormat.time ||
                                     to == PropertyFormat.text;
                        break;
                    case PropertyFormat.dateTime:
                        canConvert = to == PropertyFormat.time ||
                                     to == PropertyFormat.text;
                        break;
                    case PropertyFormat.time:
                    case PropertyFormat.formula:
                    case PropertyFormat.scientificPoint:
                        canConvert = to == PropertyFormat.text;
                        break;
                    // Text converts only toward url, so a mix of text and url values resolves to
                    // url.
                    case PropertyFormat.text:
                        canConvert = to == PropertyFormat.url;
                        break;
                }
            }
            return canConvert;
        }

        /// <summary>
        /// Extensions are stored without a leading dot; c_cvsFileExtension backs CSVFileExtension
        /// and the CSV case of GetExportFormatFileExtension.
        /// </summary>
        private const String c_oldExcelFileExtension = "xls";
        private const String c_excelFileExtension = "xlsx";
        private const String c_cvsFileExtension = "csv";
        private const String c_presetFileExtension = "mmxp";
        /// <summary>
        /// Labels returned by both GetFeedbackLabel overloads.
        /// </summary>
        private const String c_excelFeedBackLabelName = "Excel";
        private const String c_csvFeedBackLabelName = "Spreadsheet (CVS)";

        /// <summary>
        /// Namespace bases returned unchanged by the two serialization namespace properties.
        /// </summary>
        private const String c_serializationExportNamespaceBaseUri = "http://schemas.vendor.example/MindManager/MmExcel/2019/Export";
        private const String c_serializationImportNamespaceBaseUri = "http://schemas.vendor.example/MindManager/MmExcel/2019/Import";
        /// <summary>
        /// Values and attribute names returned unchanged by the serialization properties at the
        /// top.
        /// </summary>
        private const String c_serializationFormatValue = "JSON";
        private const String c_serializationVersionValue = "1";
        private const String c_serializationFormatAttributeName = "Format";
        private const String c_serializationVersionAttributeName = "Version";
        private const String c_serializationSettingsAttributeName = "Settings";

        /// <summary>
        /// Base joined with the two suffix constants below by ImportBusinessTopicUri and
        /// ImportBusinessErrorUri.
        /// </summary>
        private const String c_baseBusinessUri = "http://www.vendor.example/MindManager/MmExcel/2019";
        private const String c_importTopicUri = "/Import/RootTopic";
        private const String c_importErrorUri = "/Import/Error";

    }
}
