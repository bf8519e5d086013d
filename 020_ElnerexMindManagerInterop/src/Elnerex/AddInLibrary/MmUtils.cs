/*
 * Translates between MindManager interop enums and the add-in's own Data enums, and wraps common
 * reads from the interop object model: icon signatures, custom properties, formulas, map marker
 * groups, tags, relationships, task dependencies, task resources and currency formats. Each enum
 * converter is a switch that starts from a fixed default, so a value without a case maps to that
 * default rather than throwing. The lookup helpers walk COM collections and pass the items they do
 * not keep to ComUtilities.Release. The item a lookup returns goes to the caller, who then owns
 * its release. Icon signatures are written by IconUniversalSignature.ToString and read back by
 * Parse. Resource lists are joined and split so that a single resource containing commas survives
 * the round trip.
 */
using System;
using System.Collections.Generic;
using Elnerex.MindManager.Interop;
using System.Linq;
using Elnerex.AddInLibrary.Data;
using Elnerex.Data;
using System.Text.RegularExpressions;

namespace Elnerex.AddInLibrary
{
    /// <summary>
    /// Provides standard routines and types conversion for AddInLibrary.
    /// </summary>
    internal static class MmUtils
    {
        /// <summary>
        /// Converts MmArchitectureType to ApplicationArchitecture.
        /// </summary>
        /// <param name="architectureType">Architecture to convert.</param>
        /// <returns>Converted value.</returns>
        internal static ApplicationArchitecture ToApplicationArchitecture(MmArchitectureType architectureType)
        {
            // Unknown is the result for every MmArchitectureType other than the two cases below;
            // no input value throws.
            ApplicationArchitecture architecture = ApplicationArchitecture.Unknown;

            // Only X86 and AMD64 have counterparts in ApplicationArchitecture, so any other
            // architecture value skips both cases and keeps Unknown.
            switch (architectureType)
            {
                case MmArchitectureType.mmArchitectureX86:
                    architecture = ApplicationArchitecture.X86;
                    break;
                case MmArchitectureType.mmArchitectureAMD64:
                    architecture = ApplicationArchitecture.Amd64;
                    break;
            }

            return architecture;
        }

        /// <summary>
        /// Converts MmDocumentType to MapType.
        /// </summary>
        /// <param name="type">Type to convert.</param>
        /// <returns>Converted value.</returns>
        internal static MapType ToMapType(MmDocumentType type)
        {
            // Map is both the result for mmDocumentTypeMap and the fallback for unlisted document
            // types, so the return value alone cannot tell a real map from an unrecognised type.
            MapType convertedType = MapType.Map;

            switch (type)
            {
                case MmDocumentType.mmDocumentTypeMap:
                    convertedType = MapType.Map;
                    break;
                case MmDocumentType.mmDocumentTypeMapTemplate:
                    convertedType = MapType.MapTemplate;
                    break;
                case MmDocumentType.mmDocumentTypeMapPart:
                    convertedType = MapType.MapPart;
                    break;
                case MmDocumentType.mmDocumentTypeStyle:
                    convertedType = MapType.Style;
                    break;
                case MmDocumentType.mmDocumentTypeMarkersSet:
                    convertedType = MapType.MarkersSet;
                    break;
                // The MagicMarkup template type is carried over as SmartRulesTemplate; the names
                // differ between the two enums, so a search by name will not pair them.
                case MmDocumentType.mmDocumentTypeMagicMarkupTemplate:
                    convertedType = MapType.SmartRulesTemplate;
                    break;
                case MmDocumentType.mmDocumentTypeSlideDeck:
                    convertedType = MapType.SlideDeck;
                    break;
                case MmDocumentType.mmDocumentTypeSlideDeckTemplate:
                    convertedType = MapType.SlideDeckTemplate;
                    break;
            }

            return convertedType;
        }

        /// <summary>
        /// Converts MmTaskPriority to Priority.
        /// </summary>
        /// <param name="priority">Priority to convert.</param>
        /// <returns>Converted value.</returns>
        internal static Data.Priority ToPriority(MmTaskPriority priority)
        {
            // None is both the explicit result for mmTaskPriorityNone and the fallback for any
            // value outside None and levels 1 to 9.
            Data.Priority convertedType = Data.Priority.None;

            // Each of the ten cases maps level n to level n. Passing the result to the opposite
            // ToPriority overload, which the compiler picks from the argument's enum type, returns
            // the original value.
            switch (priority)
            {
                case MmTaskPriority.mmTaskPriorityNone:
                    convertedType = Data.Priority.None;
                    break;
                case MmTaskPriority.mmTaskPriority1:
                    convertedType = Data.Priority.Priority1;
                    break;
                case MmTaskPriority.mmTaskPriority2:
                    convertedType = Data.Priority.Priority2;
                    break;
                case MmTaskPriority.mmTaskPriority3:
                    convertedType = Data.Priority.Priority3;
                    break;
                case MmTaskPriority.mmTaskPriority4:
                    convertedType = Data.Priority.Priority4;
                    break;
                case MmTaskPriority.mmTaskPriority5:
                    convertedType = Data.Priority.Priority5;
                    break;
                case MmTaskPriority.mmTaskPriority6:
                    convertedType = Data.Priority.Priority6;
                    break;
                case MmTaskPriority.mmTaskPriority7:
                    convertedType = Data.Priority.Priority7;
                    break;
                case MmTaskPriority.mmTaskPriority8:
                    convertedType = Data.Priority.Priority8;
                    break;
                case MmTaskPriority.mmTaskPriority9:
                    convertedType = Data.Priority.Priority9;
                    break;
            }

            return convertedType;
        }

        /// <summary>
        /// Converts Priority to MmTaskPriority.
        /// </summary>
        /// <param name="priority">Priority to convert.</param>
        /// <returns>Converted value.</returns>
        internal static MmTaskPriority ToPriority(Data.Priority priority)
        {
            // Data.Priority values outside the ten listed cases fall back to mmTaskPriorityNone,
            // the same fallback the opposite overload uses.
            MmTaskPriority convertedType = MmTaskPriority.mmTaskPriorityNone;

            switch (priority)
            {
                case Data.Priority.None:
                    convertedType = MmTaskPriority.mmTaskPriorityNone;
                    break;
                case Data.Priority.Priority1:
                    convertedType = MmTaskPriority.mmTaskPriority1;
                    break;
                case Data.Priority.Priority2:
                    convertedType = MmTaskPriority.mmTaskPriority2;
                    break;
                case Data.Priority.Priority3:
                    convertedType = MmTaskPriority.mmTaskPriority3;
                    break;
                case Data.Priority.Priority4:
                    convertedType = MmTaskPriority.mmTaskPriority4;
                    break;
                case Data.Priority.Priority5:
                    convertedType = MmTaskPriority.mmTaskPriority5;
                    break;
                case Data.Priority.Priority6:
                    convertedType = MmTaskPriority.mmTaskPriority6;
                    break;
                case Data.Priority.Priority7:
                    convertedType = MmTaskPriority.mmTaskPriority7;
                    break;
                case Data.Priority.Priority8:
                    convertedType = MmTaskPriority.mmTaskPriority8;
                    break;
                case Data.Priority.Priority9:
                    convertedType = MmTaskPriority.mmTaskPriority9;
                    break;
            }

            return convertedType;
        }

        /// <summary>
        /// Converts MmCustomPropertyFormatType to PropertyFormat.
        /// </summary>
        /// <param name="type">Type to convert.</param>
        /// <returns>Converted value.</returns>
        internal static PropertyFormat ToPropertyFormat(MmCustomPropertyFormatType type)
        {
            // Text is the fallback, so an unlisted interop format type reads back as plain text.
            PropertyFormat convertedType = PropertyFormat.Text;

            // All fifteen listed formats map one to one by name, so a listed value converted here
            // comes back unchanged from the PropertyFormat overload.
            switch (type)
            {
                case MmCustomPropertyFormatType.mmCustomPropertyFormatTypeText:
                    convertedType = PropertyFormat.Text;
                    break;
                case MmCustomPropertyFormatType.mmCustomPropertyFormatTypeColor:
                    convertedType = PropertyFormat.Color;
                    break;
                case MmCustomPropertyFormatType.mmCustomPropertyFormatTypeDate:
                    convertedType = PropertyFormat.Date;
                    break;
                case MmCustomPropertyFormatType.mmCustomPropertyFormatTypeTime:
                    convertedType = PropertyFormat.Time;
                    break;
                case MmCustomPropertyFormatType.mmCustomPropertyFormatTypeDateAndTime:
                    convertedType = PropertyFormat.DateAndTime;
                    break;
                case MmCustomPropertyFormatType.mmCustomPropertyFormatTypeMaskedField:
                    convertedType = PropertyFormat.MaskedField;
                    break;
                case MmCustomPropertyFormatType.mmCustomPropertyFormatTypeMultiLineText:
                    convertedType = PropertyFormat.MultiLineText;
                    break;
                case MmCustomPropertyFormatType.mmCustomPropertyFormatTypeBoolean:
                    convertedType = PropertyFormat.Boolean;
                    break;
                case MmCustomPropertyFormatType.mmCustomPropertyFormatTypeInteger:
                    convertedType = PropertyFormat.Integer;
                    break;
                case MmCustomPropertyFormatType.mmCustomPropertyFormatTypeCurrency:
                    convertedType = PropertyFormat.Currency;
                    break;
                case MmCustomPropertyFormatType.mmCustomPropertyFormatTypePercentage:
                    convertedType = PropertyFormat.Percentage;
                    break;
                case MmCustomPropertyFormatType.mmCustomPropertyFormatTypeFileOrFolderLink:
                    convertedType = PropertyFormat.FileOrFolderLink;
                    break;
                case MmCustomPropertyFormatType.mmCustomPropertyFormatTypeList:
                    convertedType = PropertyFormat.List;
                    break;
                case MmCustomPropertyFormatType.mmCustomPropertyFormatTypeReal:
                    convertedType = PropertyFormat.Real;
                    break;
                case MmCustomPropertyFormatType.mmCustomPropertyFormatTypeCustom:
                    convertedType = PropertyFormat.Custom;
                    break;
            }

            return convertedType;
        }

        /// <summary>
        /// Converts PropertyFormat to MmCustomPropertyFormatType.
        /// </summary>
        /// <param name="type">Type to convert.</param>
        /// <returns>Converted value.</returns>
        internal static MmCustomPropertyFormatType ToPropertyFormat(PropertyFormat type)
        {
            // The reverse conversion uses the same Text fallback, so an unlisted PropertyFormat
            // becomes mmCustomPropertyFormatTypeText.
            MmCustomPropertyFormatType convertedType = MmCustomPropertyFormatType.mmCustomPropertyFormatTypeText;

            switch (type)
            {
                case PropertyFormat.Text:
                    convertedType = MmCustomPropertyFormatType.mmCustomPropertyFormatTypeText;
                    break;
                case PropertyFormat.Color:
                    convertedType = MmCustomPropertyFormatType.mmCustomPropertyFormatTypeColor;
                    break;
                case PropertyFormat.Date:
                    convertedType = MmCustomPropertyFormatType.mmCustomPropertyFormatTypeDate;
                    break;
                case PropertyFormat.Time:
                    convertedType = MmCustomPropertyFormatType.mmCustomPropertyFormatTypeTime;
                    break;
                case PropertyFormat.DateAndTime:
                    convertedType = MmCustomPropertyFormatType.mmCustomPropertyFormatTypeDateAndTime;
                    break;
                case PropertyFormat.MaskedField:
                    convertedType = MmCustomPropertyFormatType.mmCustomPropertyFormatTypeMaskedField;
                    break;
                case PropertyFormat.MultiLineText:
                    convertedType = MmCustomPropertyFormatType.mmCustomPropertyFormatTypeMultiLineText;
                    break;
                case PropertyFormat.Boolean:
                    convertedType = MmCustomPropertyFormatType.mmCustomPropertyFormatTypeBoolean;
                    break;
                case PropertyFormat.Integer:
                    convertedType = MmCustomPropertyFormatType.mmCustomPropertyFormatTypeInteger;
                    break;
                case PropertyFormat.Currency:
                    convertedType = MmCustomPropertyFormatType.mmCustomPropertyFormatTypeCurrency;
                    break;
                case PropertyFormat.Percentage:
                    convertedType = MmCustomPropertyFormatType.mmCustomPropertyFormatTypePercentage;
                    break;
                case PropertyFormat.FileOrFolderLink:
                    convertedType = MmCustomPropertyFormatType.mmCustomPropertyFormatTypeFileOrFolderLink;
                    break;
                case PropertyFormat.List:
                    convertedType = MmCustomPropertyFormatType.mmCustomPropertyFormatTypeList;
                    break;
                case PropertyFormat.Real:
                    convertedType = MmCustomPropertyFormatType.mmCustomPropertyFormatTypeReal;
                    break;
                case PropertyFormat.Custom:
                    convertedType = MmCustomPropertyFormatType.mmCustomPropertyFormatTypeCustom;
                    break;
            }

            return convertedType;
        }

        /// <summary>
        /// Converts MmPositiveCurrencyRepresentation to PositiveCurrencyRepresentation.
        /// </summary>
        /// <param name="format">Format to convert.</param>
        /// <returns>Converted value.</returns>
        internal static PositiveCurrencyRepresentation ToPositiveCurrencyRepresentation(MmPositiveCurrencyRepresentation format)
        {
            // SymbolNumber is both the first case and the fallback for unlisted values; each of
            // the four cases pairs members with the same suffix.
            PositiveCurrencyRepresentation convertedFormat = PositiveCurrencyRepresentation.SymbolNumber;

            switch (format)
            {
                case MmPositiveCurrencyRepresentation.mmPositiveCurrencySymbolNumber:
                    convertedFormat = PositiveCurrencyRepresentation.SymbolNumber;
                    break;

                case MmPositiveCurrencyRepresentation.mmPositiveCurrencyNumberSymbol:
                    convertedFormat = PositiveCurrencyRepresentation.NumberSymbol;
                    break;

                case MmPositiveCurrencyRepresentation.mmPositiveCurrencySymbolSpaceNumber:
                    convertedFormat = PositiveCurrencyRepresentation.SymbolSpaceNumber;
                    break;

                case MmPositiveCurrencyRepresentation.mmPositiveCurrencyNumberSpaceSymbol:
                    convertedFormat = PositiveCurrencyRepresentation.NumberSpaceSymbol;
                    break;
            }

            return convertedFormat;
        }

        /// <summary>
        /// Converts PositiveCurrencyRepresentation to MmPositiveCurrencyRepresentation.
        /// </summary>
        /// <param name="format">Format to convert.</param>
        /// <returns>Converted value.</returns>
        internal static MmPositiveCurrencyRepresentation ToPositiveCurrencyRepresentation(PositiveCurrencyRepresentation format)
        {
            // Mirrors the converter above with the same four pairs and the same SymbolNumber
            // fallback, so listed values survive a round trip through both.
            MmPositiveCurrencyRepresentation convertedFormat = MmPositiveCurrencyRepresentation.mmPositiveCurrencySymbolNumber;

            switch (format)
            {
                case PositiveCurrencyRepresentation.SymbolNumber:
                    convertedFormat = MmPositiveCurrencyRepresentation.mmPositiveCurrencySymbolNumber;
                    break;

                case PositiveCurrencyRepresentation.NumberSymbol:
                    convertedFormat = MmPositiveCurrencyRepresentation.mmPositiveCurrencyNumberSymbol;
                    break;

                case PositiveCurrencyRepresentation.SymbolSpaceNumber:
                    convertedFormat = MmPositiveCurrencyRepresentation.mmPositiveCurrencySymbolSpaceNumber;
                    break;

                case PositiveCurrencyRepresentation.NumberSpaceSymbol:
                    convertedFormat = MmPositiveCurrencyRepresentation.mmPositiveCurrencyNumberSpaceSymbol;
                    break;
            }

            return convertedFormat;
        }

        /// <summary>
        /// Converts MmNegativeCurrencyRepresentation to NegativeCurrencyRepresentation.
        /// </summary>
        /// <param name="format">Format to convert.</param>
        /// <returns>Converted value.</returns>
        internal static NegativeCurrencyRepresentation ToNegativeCurrencyRepresentation(MmNegativeCurrencyRepresentation format)
        {
            // ParenthesisSymbolNumber is the fallback for unlisted values and also has its own
            // case, so the result alone does not show whether the input was recognised.
            NegativeCurrencyRepresentation convertedFormat = NegativeCurrencyRepresentation.ParenthesisSymbolNumber;

            // Sixteen layouts are mapped one to one; each interop member pairs with the Data
            // member that has the same suffix after the prefix.
            switch (format)
            {
                case MmNegativeCurrencyRepresentation.mmNegativeCurrencyParenthesisSymbolNumber:
                    convertedFormat = NegativeCurrencyRepresentation.ParenthesisSymbolNumber;
                    break;

                case MmNegativeCurrencyRepresentation.mmNegativeCurrencySignSymbolNumber:
                    convertedFormat = NegativeCurrencyRepresentation.SignSymbolNumber;
                    break;

                case MmNegativeCurrencyRepresentation.mmNegativeCurrencySymbolSignNumber:
                    convertedFormat = NegativeCurrencyRepresentation.SymbolSignNumber;
                    break;

                case MmNegativeCurrencyRepresentation.mmNegativeCurrencySymbolNumberSign:
                    convertedFormat = NegativeCurrencyRepresentation.SymbolNumberSign;
                    break;

                case MmNegativeCurrencyRepresentation.mmNegativeCurrencyParenthesisNumberSymbol:
                    convertedFormat = NegativeCurrencyRepresentation.ParenthesisNumberSymbol;
                    break;

                case MmNegativeCurrencyRepresentation.mmNegativeCurrencySignNumberSymbol:
                    convertedFormat = NegativeCurrencyRepresentation.SignNumberSymbol;
                    break;

                case MmNegativeCurrencyRepresentation.mmNegativeCurrencyNumberSignSymbol:
                    convertedFormat = NegativeCurrencyRepresentation.NumberSignSymbol;
                    break;

                case MmNegativeCurrencyRepresentation.mmNegativeCurrencyNumberSymbolSign:
                    convertedFormat = NegativeCurrencyRepresentation.NumberSymbolSign;
                    break;

                case MmNegativeCurrencyRepresentation.mmNegativeCurrencySignNumberSpaceSymbol:
                    convertedFormat = NegativeCurrencyRepresentation.SignNumberSpaceSymbol;
                    break;

                case MmNegativeCurrencyRepresentation.mmNegativeCurrencySignSymbolSpaceNumber:
                    convertedFormat = NegativeCurrencyRepresentation.SignSymbolSpaceNumber;
                    break;

                case MmNegativeCurrencyRepresentation.mmNegativeCurrencyNumberSpaceSymbolSign:
                    convertedFormat = NegativeCurrencyRepresentation.NumberSpaceSymbolSign;
                    break;

                case MmNegativeCurrencyRepresentation.mmNegativeCurrencySymbolSpaceNumberSign:
                    convertedFormat = NegativeCurrencyRepresentation.SymbolSpaceNumberSign;
                    break;

                case MmNegativeCurrencyRepresentation.mmNegativeCurrencySymbolSpaceSignNumber:
                    convertedFormat = NegativeCurrencyRepresentation.SymbolSpaceSignNumber;
                    break;

                case MmNegativeCurrencyRepresentation.mmNegativeCurrencyNumberSignSpaceSymbol:
                    convertedFormat = NegativeCurrencyRepresentation.NumberSignSpaceSymbol;
                    break;

                case MmNegativeCurrencyRepresentation.mmNegativeCurrencyParenthesisSymbolSpaceNumber:
                    convertedFormat = NegativeCurrencyRepresentation.ParenthesisSymbolSpaceNumber;
                    break;

                case MmNegativeCurrencyRepresentation.mmNegativeCurrencyParenthesisNumberSpaceSymbol:
                    convertedFormat = NegativeCurrencyRepresentation.ParenthesisNumberSpaceSymbol;
                    break;
            }

            return convertedFormat;
        }

        /// <summary>
        /// Converts NegativeCurrencyRepresentation to MmNegativeCurrencyRepresentation.
        /// </summary>
        /// <param name="format">Format to convert.</param>
        /// <returns>Converted value.</returns>
        internal static MmNegativeCurrencyRepresentation ToNegativeCurrencyRepresentation(NegativeCurrencyRepresentation format)
        {
            // Reverses the converter above with the same sixteen pairs and the same parenthesis
            // fallback. GetCostFormat uses the forward direction when it builds a CurrencyFormat.
            MmNegativeCurrencyRepresentation convertedFormat = MmNegativeCurrencyRepresentation.mmNegativeCurrencyParenthesisSymbolNumber;

            switch (format)
            {
                case NegativeCurrencyRepresentation.ParenthesisSymbolNumber:
                    convertedFormat = MmNegativeCurrencyRepresentation.mmNegativeCurrencyParenthesisSymbolNumber;
                    break;

                case NegativeCurrencyRepresentation.SignSymbolNumber:
                    convertedFormat = MmNegativeCurrencyRepresentation.mmNegativeCurrencySignSymbolNumber;
                    break;

                case NegativeCurrencyRepresentation.SymbolSignNumber:
                    convertedFormat = MmNegativeCurrencyRepresentation.mmNegativeCurrencySymbolSignNumber;
                    break;

                case NegativeCurrencyRepresentation.SymbolNumberSign:
                    convertedFormat = MmNegativeCurrencyRepresentation.mmNegativeCurrencySymbolNumberSign;
                    break;

                case NegativeCurrencyRepresentation.ParenthesisNumberSymbol:
                    convertedFormat = MmNegativeCurrencyRepresentation.mmNegativeCurrencyParenthesisNumberSymbol;
                    break;

                case NegativeCurrencyRepresentation.SignNumberSymbol:
                    convertedFormat = MmNegativeCurrencyRepresentation.mmNegativeCurrencySignNumberSymbol;
                    break;

                case NegativeCurrencyRepresentation.NumberSignSymbol:
                    convertedFormat = MmNegativeCurrencyRepresentation.mmNegativeCurrencyNumberSignSymbol;
                    break;

                case NegativeCurrencyRepresentation.NumberSymbolSign:
                    convertedFormat = MmNegativeCurrencyRepresentation.mmNegativeCurrencyNumberSymbolSign;
                    break;

                case NegativeCurrencyRepresentation.SignNumberSpaceSymbol:
                    convertedFormat = MmNegativeCurrencyRepresentation.mmNegativeCurrencySignNumberSpaceSymbol;
                    break;

                case NegativeCurrencyRepresentation.SignSymbolSpaceNumber:
                    convertedFormat = MmNegativeCurrencyRepresentation.mmNegativeCurrencySignSymbolSpaceNumber;
                    break;

                case NegativeCurrencyRepresentation.NumberSpaceSymbolSign:
                    convertedFormat = MmNegativeCurrencyRepresentation.mmNegativeCurrencyNumberSpaceSymbolSign;
                    break;

                case NegativeCurrencyRepresentation.SymbolSpaceNumberSign:
                    convertedFormat = MmNegativeCurrencyRepresentation.mmNegativeCurrencySymbolSpaceNumberSign;
                    break;

                case NegativeCurrencyRepresentation.SymbolSpaceSignNumber:
                    convertedFormat = MmNegativeCurrencyRepresentation.mmNegativeCurrencySymbolSpaceSignNumber;
                    break;

                case NegativeCurrencyRepresentation.NumberSignSpaceSymbol:
                    convertedFormat = MmNegativeCurrencyRepresentation.mmNegativeCurrencyNumberSignSpaceSymbol;
                    break;

                case NegativeCurrencyRepresentation.ParenthesisSymbolSpaceNumber:
                    convertedFormat = MmNegativeCurrencyRepresentation.mmNegativeCurrencyParenthesisSymbolSpaceNumber;
                    break;

                case NegativeCurrencyRepresentation.ParenthesisNumberSpaceSymbol:
                    convertedFormat = MmNegativeCurrencyRepresentation.mmNegativeCurrencyParenthesisNumberSpaceSymbol;
                    break;
            }

            return convertedFormat;
        }

        /// <summary>
        /// Converts MmDependencyType to TaskDependency.
        /// </summary>
        /// <param name="dependency">Dependency to convert.</param>
        /// <returns>Converted value.</returns>
        internal static TaskDependency ToTaskDependency(MmDependencyType dependency)
        {
            // None is returned for MmDependencyNone and for any unlisted dependency kind.
            // GetDependency rejects MmDependencyNone before calling this, so from there only the
            // four timing kinds arrive.
            TaskDependency convertedDependency = TaskDependency.None;

            switch (dependency)
            {
                case MmDependencyType.MmDependencyNone:
                    convertedDependency = TaskDependency.None;
                    break;

                case MmDependencyType.MmDependencyFinishToStart:
                    convertedDependency = TaskDependency.FinishToStart;
                    break;

                case MmDependencyType.MmDependencyStartToFinish:
                    convertedDependency = TaskDependency.StartToFinish;
                    break;

                case MmDependencyType.MmDependencyStartToStart:
                    convertedDependency = TaskDependency.StartToStart;
                    break;

                case MmDependencyType.MmDependencyFinishToFinish:
                    convertedDependency = TaskDependency.FinishToFinish;
                    break;
            }

            return convertedDependency;
        }

        /// <summary>
        /// Converts TaskDependency to MmDependencyType.
        /// </summary>
        /// <param name="dependency">Dependency to convert.</param>
        /// <returns>Converted value.</returns>
        internal static MmDependencyType ToMmTaskDependency(TaskDependency dependency)
        {
            // Falls back to MmDependencyNone. The four timing kinds map by identical names, so
            // they round-trip through ToTaskDependency.
            MmDependencyType convertedDependency = MmDependencyType.MmDependencyNone;

            switch (dependency)
            {
                case TaskDependency.None:
                    convertedDependency = MmDependencyType.MmDependencyNone;
                    break;

                case TaskDependency.FinishToStart:
                    convertedDependency = MmDependencyType.MmDependencyFinishToStart;
                    break;

                case TaskDependency.StartToFinish:
                    convertedDependency = MmDependencyType.MmDependencyStartToFinish;
                    break;

                case TaskDependency.StartToStart:
                    convertedDependency = MmDependencyType.MmDependencyStartToStart;
                    break;

                case TaskDependency.FinishToFinish:
                    convertedDependency = MmDependencyType.MmDependencyFinishToFinish;
                    break;
            }

            return convertedDependency;
        }

        /// <summary>
        /// Converts MmDurationUnit to TaskDurationUnit.
        /// </summary>
        /// <param name="unit">Unit to convert.</param>
        /// <returns>Converted value.</returns>
        internal static TaskDurationUnit ToTaskDurationUnit(MmDurationUnit unit)
        {
            // Day is the fallback, so an unlisted interop unit is read as days. The cases appear
            // in the same order as the c_allUnits array: hour, day, week, month, minute.
            TaskDurationUnit convertedUnit = TaskDurationUnit.Day;

            switch (unit)
            {
                case MmDurationUnit.mmDurationUnitHour:
                    convertedUnit = TaskDurationUnit.Hour;
                    break;

                case MmDurationUnit.mmDurationUnitDay:
                    convertedUnit = TaskDurationUnit.Day;
                    break;

                case MmDurationUnit.mmDurationUnitWeek:
                    convertedUnit = TaskDurationUnit.Week;
                    break;

                case MmDurationUnit.mmDurationUnitMonth:
                    convertedUnit = TaskDurationUnit.Month;
                    break;

                case MmDurationUnit.mmDurationUnitMinute:
                    convertedUnit = TaskDurationUnit.Minute;
                    break;
            }

            return convertedUnit;
        }

        /// <summary>
        /// Converts TaskDurationUnit to MmDurationUnit.
        /// </summary>
        /// <param name="unit">Unit to convert.</param>
        /// <returns>Converted value.</returns>
        internal static MmDurationUnit ToMmDurationUnit(TaskDurationUnit unit)
        {
            // Reverse of ToTaskDurationUnit with the same Day fallback; the five listed units
            // round-trip exactly.
            MmDurationUnit convertedUnit = MmDurationUnit.mmDurationUnitDay;

            switch (unit)
            {
                case TaskDurationUnit.Hour:
                    convertedUnit = MmDurationUnit.mmDurationUnitHour;
                    break;

                case TaskDurationUnit.Day:
                    convertedUnit = MmDurationUnit.mmDurationUnitDay;
                    break;

                case TaskDurationUnit.Week:
                    convertedUnit = MmDurationUnit.mmDurationUnitWeek;
                    break;

                case TaskDurationUnit.Month:
                    convertedUnit = MmDurationUnit.mmDurationUnitMonth;
                    break;

                case TaskDurationUnit.Minute:
                    convertedUnit = MmDurationUnit.mmDurationUnitMinute;
                    break;
            }

            return convertedUnit;
        }

        /// <summary>
        /// Converts MmConnectionShape to RelationshipConnectionType.
        /// </summary>
        /// <param name="shape">Shape to convert.</param>
        /// <returns>Converted value.</returns>
        internal static RelationshipConnectionType ToRelationshipConnectionType(MmConnectionShape shape)
        {
            // NoArrow is the fallback for unlisted shapes, and the six arrow styles map one to one
            // by name. GetRelationship and GetDependency apply this to both ends of a
            // relationship.
            RelationshipConnectionType convertedShape = RelationshipConnectionType.NoArrow;

            switch (shape)
            {
                case MmConnectionShape.mmConnectionShapeNoArrow:
                    convertedShape = RelationshipConnectionType.NoArrow;
                    break;

                case MmConnectionShape.mmConnectionShapeArrow:
                    convertedShape = RelationshipConnectionType.Arrow;
                    break;

                case MmConnectionShape.mmConnectionShapeOpenArrow:
                    convertedShape = RelationshipConnectionType.OpenArrow;
                    break;

                case MmConnectionShape.mmConnectionShapeStealthArrow:
                    convertedShape = RelationshipConnectionType.StealthArrow;
                    break;

                case MmConnectionShape.mmConnectionShapeDiamondArrow:
                    convertedShape = RelationshipConnectionType.DiamondArrow;
                    break;

                case MmConnectionShape.mmConnectionShapeOvalArrow:
                    convertedShape = RelationshipConnectionType.OvalArrow;
                    break;
            }

            return convertedShape;
        }

        /// <summary>
        /// Converts RelationshipConnectionType to MmConnectionShape.
        /// </summary>
        /// <param name="shape">Shape to convert.</param>
        /// <returns>Converted value.</returns>
        internal static MmConnectionShape ToMmRelationshipConnectionType(RelationshipConnectionType shape)
        {
            // Reverse mapping with the same NoArrow fallback, so an unlisted
            // RelationshipConnectionType becomes mmConnectionShapeNoArrow.
            MmConnectionShape convertedShape = MmConnectionShape.mmConnectionShapeNoArrow;

            switch (shape)
            {
                case RelationshipConnectionType.NoArrow:
                    convertedShape = MmConnectionShape.mmConnectionShapeNoArrow;
                    break;

                case RelationshipConnectionType.Arrow:
                    convertedShape = MmConnectionShape.mmConnectionShapeArrow;
                    break;

                case RelationshipConnectionType.OpenArrow:
                    convertedShape = MmConnectionShape.mmConnectionShapeOpenArrow;
                    break;

                case RelationshipConnectionType.StealthArrow:
                    convertedShape = MmConnectionShape.mmConnectionShapeStealthArrow;
                    break;

                case RelationshipConnectionType.DiamondArrow:
                    convertedShape = MmConnectionShape.mmConnectionShapeDiamondArrow;
                    break;

                case RelationshipConnectionType.OvalArrow:
                    convertedShape = MmConnectionShape.mmConnectionShapeOvalArrow;
                    break;
            }

            return convertedShape;
        }

        /// <summary>
        /// Maps four add-in feedback categories to interop categories; any other value yields
        /// MmFeedbackCategoryNone. Import maps to the MapImports interop category.
        /// </summary>
        internal static MmFeedbackCategories ToFeedbackCategorie(FeedbackCategories feedbackCategorie)
        {
            MmFeedbackCategories convertedCategorie = MmFeedbackCategories.MmFeedbackCategoryNone;

            switch (feedbackCategorie)
            {
                case FeedbackCategories.MapExport:
                    convertedCategorie = MmFeedbackCategories.MmFeedbackCategoryMapExports;
                    break;
                case FeedbackCategories.DeckExport:
                    convertedCategorie = MmFeedbackCategories.MmFeedbackCategoryDeckExports;
                    break;
                case FeedbackCategories.Import:
                    convertedCategorie = MmFeedbackCategories.MmFeedbackCategoryMapImports;
                    break;
                case FeedbackCategories.UIButton:
                    convertedCategorie = MmFeedbackCategories.MmFeedbackCategoryUIButtons;
                    break;
            }

            return convertedCategorie;
        }

        /// <summary>
        /// Maps nine export and import outcomes to interop feedback actions. Any FeedbackActions
        /// value without a case becomes MmFeedbackActionLaunched, and the three Import actions map
        /// to the MapImport interop actions.
        /// </summary>
        internal static MmFeedbackActions ToFeedbackAction(FeedbackActions feedbackAction)
        {
            MmFeedbackActions convertedAction = MmFeedbackActions.MmFeedbackActionLaunched;

            switch (feedbackAction)
            {
                case FeedbackActions.MapExportSelected:
                    convertedAction = MmFeedbackActions.MmFeedbackActionMapExportSelected;
                    break;
                case FeedbackActions.MapExportSucceeded:
                    convertedAction = MmFeedbackActions.MmFeedbackActionMapExportSucceeded;
                    break;
                case FeedbackActions.MapExportFailed:
                    convertedAction = MmFeedbackActions.MmFeedbackActionMapExportFailed;
                    break;
                case FeedbackActions.DeckExportSelected:
                    convertedAction = MmFeedbackActions.MmFeedbackActionDeckExportSelected;
                    break;
                case FeedbackActions.DeckExportSucceeded:
                    convertedAction = MmFeedbackActions.MmFeedbackActionDeckExportSucceeded;
                    break;
                case FeedbackActions.DeckExportFailed:
                    convertedAction = MmFeedbackActions.MmFeedbackActionDeckExportFailed;
                    break;
                case FeedbackActions.ImportSelected:
                    convertedAction = MmFeedbackActions.MmFeedbackActionMapImportSelected;
                    break;
                case FeedbackActions.ImportSucceeded:
                    convertedAction = MmFeedbackActions.MmFeedbackActionMapImportSucceeded;
                    break;
                case FeedbackActions.ImportFailed:
                    convertedAction = MmFeedbackActions.MmFeedbackActionMapImportFailed;
                    break;
            }

            return convertedAction;
        }

        /// <summary>
        /// Converts MmDocumentObjectType to MapObjectType.
        /// </summary>
        /// <param name="objectType">Object type to convert.</param>
        /// <returns>Converted value.</returns>
        internal static MapObjectType ToMapObjectType(MmDocumentObjectType objectType)
        {
            // Unknown covers any document object type without a case. The interop data-model
            // objects set is named MapObjectsSet on the add-in side.
            MapObjectType convertedType = MapObjectType.Unknown;

            switch (objectType)
            {
                case MmDocumentObjectType.mmDocumentObjectTypeRelationship:
                    convertedType = MapObjectType.Relationship;
                    break;
                case MmDocumentObjectType.mmDocumentObjectTypeDataModelObjectsSet:
                    convertedType = MapObjectType.MapObjectsSet;
                    break;
                case MmDocumentObjectType.mmDocumentObjectTypeTopic:
                    convertedType = MapObjectType.Topic;
                    break;
                case MmDocumentObjectType.mmDocumentObjectTypeBoundary:
                    convertedType = MapObjectType.Boundary;
                    break;
                case MmDocumentObjectType.mmDocumentObjectTypeBackgroundObject:
                    convertedType = MapObjectType.BackgroundObject;
                    break;
            }

            return convertedType;
        }

        /// <summary>
        /// Converts MmRateUnit to RateUnit.
        /// </summary>
        /// <param name="rateUnit">Rate unit to convert.</param>
        /// <returns>Converted value.</returns>
        internal static RateUnit ToRateUnit(MmRateUnit rateUnit)
        {
            // Auto is returned for any interop unit not listed. No case in this switch produces
            // Auto, so Auto arises only as this fallback.
            RateUnit convertedRateUnit = RateUnit.Auto;

            switch (rateUnit)
            {
                case MmRateUnit.mmRateUnitHour:
                    convertedRateUnit = RateUnit.Hour;
                    break;

                case MmRateUnit.mmRateUnitDay:
                    convertedRateUnit = RateUnit.Day;
                    break;

                case MmRateUnit.mmRateUnitWeek:
                    convertedRateUnit = RateUnit.Week;
                    break;

                case MmRateUnit.mmRateUnitUsage:
                    convertedRateUnit = RateUnit.Usage;
                    break;
            }

            return convertedRateUnit;
        }

        /// <summary>
        /// Converts RateUnit to MmRateUnit.
        /// </summary>
        /// <param name="rateUnit">Rate unit to convert.</param>
        /// <returns>Converted value.</returns>
        internal static MmRateUnit ToMmRateUnit(RateUnit rateUnit)
        {
            // Hour serves as the fallback and as the result for RateUnit.Hour, which has no case
            // of its own. Auto also lands here, so converting Auto and then back through
            // ToRateUnit yields Hour rather than Auto.
            MmRateUnit convertedRateUnit = MmRateUnit.mmRateUnitHour;

            switch (rateUnit)
            {
                case RateUnit.Day:
                    convertedRateUnit = MmRateUnit.mmRateUnitDay;
                    break;

                case RateUnit.Week:
                    convertedRateUnit = MmRateUnit.mmRateUnitWeek;
                    break;

                case RateUnit.Usage:
                    convertedRateUnit = MmRateUnit.mmRateUnitUsage;
                    break;
            }

            return convertedRateUnit;
        }

        /// <summary>
        /// Predefined MmDurationUnit values.
        /// </summary>
        internal static readonly MmDurationUnit[] c_allUnits = new MmDurationUnit[]
                                                                   {
                                                                       MmDurationUnit.mmDurationUnitHour,
                                                                       MmDurationUnit.mmDurationUnitDay,
                                                                       MmDurationUnit.mmDurationUnitWeek,
                                                                       MmDurationUnit.mmDurationUnitMonth,
                                                                       MmDurationUnit.mmDurationUnitMinute
                                                                   };

        /// <summary>
        /// Represents universal icon signature.
        /// </summary>
        internal sealed class IconUniversalSignature
        {
            /// <summary>
            /// Gets signature for a custom icon (icon from collection or local file).
            /// </summary>
            /// <remarks>
            /// Null when StockIcon property is set.
            /// </remarks>
            internal string CustomIcon { get; private set; } = string.Empty;

            #region Constructors

            /// <summary>
            /// Constructor.
            /// </summary>
            private IconUniversalSignature()
            {
            }

            /// <summary>
            /// Constructor.
            /// </summary>
            /// <param name="icon">Icon for which to construct.</param>
            internal IconUniversalSignature(Icon icon)
            {
                // icon?.Type turns a null icon into a null type, which reaches the default branch
                // and throws ArgumentException, as an unsupported type does. Only one property is
                // assigned: a stock icon leaves CustomIcon at its empty initial value, and a
                // custom icon leaves StockIcon null.
                switch (icon?.Type)
                {
                    case MmIconType.mmIconTypeStock:
                        StockIcon = icon.StockIcon;
                        break;
                    case MmIconType.mmIconTypeCustom:
                        // CustomIconSignature is stored as returned; if it is null, ToString still
                        // writes an empty part for it because string concatenation treats null as
                        // empty.
                        CustomIcon = icon.CustomIconSignature;
                        break;
                    default:
                        throw new ArgumentException("Unsupported icon type");
                }
            }

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="icon">Icon for which to construct.</param>
            internal IconUniversalSignature(MapMarkerIcon icon)
            {
                // Same logic as the Icon overload, applied to a map marker's icon. Both overloads
                // set only the two properties that ToString and Parse read, so a signature from
                // either overload is written the same way.
                switch (icon?.Type)
                {
                    case MmIconType.mmIconTypeStock:
                        StockIcon = icon.StockIcon;
                        break;
                    case MmIconType.mmIconTypeCustom:
                        CustomIcon = icon.CustomIconSignature;
                        break;
                    default:
                        throw new ArgumentException("Unsupported icon type");
                }
            }

            #endregion

            #region Object overrides

            /// <summary>
            /// Gets non-null value for a stock icon.
            /// </summary>
            /// <remarks>
            /// Null when CustomIcon property is set.
            /// </remarks>
            internal MmStockIcon? StockIcon { get; private set; }

            /// <summary>
            /// Gets string representation of the object.
            /// </summary>
            /// <returns>String representation of the object.</returns>
            public override string ToString()
            {
                // The stock icon is written by its enum member name, which is the form Enum.Parse
                // in Parse reads back.
                string stockIcon = StockIcon.HasValue ? StockIcon.Value.ToString() : string.Empty;
                string customIcon = CustomIcon;

                // Produces ["stock", "custom"] with a single space after the comma; for example, a
                // custom icon with signature abc gives ["", "abc"]. Either part may be empty, but
                // Parse needs this exact layout of quotes, comma and brackets.
                return "[\"" + stockIcon + "\", \"" + customIcon + "\"]";
            }

            /// <summary>
            /// Parses string to restore the instance based on the previuosly geterated string representation.
            /// </summary>
            /// <param name="value">String representation of the ImmIconSignature.</param>
            /// <returns>New instance of the signature.</returns>
            public static IconUniversalSignature Parse(string value)
            {
                // The private constructor leaves StockIcon null and CustomIcon empty, so the
                // parsed values below are the only state the instance gets.
                IconUniversalSignature signature = new IconUniversalSignature();

                // Group 1 accepts only word characters, which fits an enum member name. Group 2
                // accepts any run of non-whitespace, so a custom signature containing whitespace
                // does not match and Parse throws. Any whitespace after the comma is accepted, and
                // the pattern is not anchored, so text around the brackets is ignored.
                Match match = Regex.Match(value, "\\[\"(\\w*)\",\\s*\"(\\S*)\"\\]");

                if (match.Success)
                {
                    string stockIcon = match.Groups[1].Value;
                    string customIcon = match.Groups[2].Value;

                    // An empty stock part leaves StockIcon null; for ["", "abc"] only CustomIcon
                    // is set, to abc.
                    if (!String.IsNullOrEmpty(stockIcon))
                    {
                        // Enum.Parse throws ArgumentException when the name is not a member of
                        // MmStockIcon.
                        signature.StockIcon = (MmStockIcon)Enum.Parse(typeof(MmStockIcon), stockIcon);
                    }

                    // Always assigned, even when empty, so a stock signature parses back with an
                    // empty CustomIcon, as the constructor would leave it.
                    signature.CustomIcon = customIcon;
                }
                else
                {
                    // Input that does not match the pattern is rejected rather than turned into an
                    // empty signature; a null value makes Regex.Match throw ArgumentNullException
                    // before this point.
                    throw new ArgumentException("Invalid IconUniversalSignature string representation.");
                }

                // Depending on which parts the string held, the result may have StockIcon set,
                // CustomIcon non-empty, both, or neither. Parse does not enforce the
                // one-or-the-other rule the constructors keep.
                return signature;
            }

            #endregion
        }

        /// <summary>
        /// Finds a custom property by name.
        /// </summary>
        /// <param name="collection">Collection of properties to search in.</param>
        /// <param name="name">Custom property name to find.</param>
        /// <returns>Custom property or null.</returns>
        internal static CustomProperty FindCustomProperty(CustomPropertyCollection collection, string name)
        {
            // Stays null when no name matches, including when the collection is empty.
            CustomProperty property = null;

            // Properties are enumerated one by one. Each non-matching property is released at
            // once, while the match is returned unreleased and becomes the caller's to release.
            foreach (CustomProperty customProperty in collection.Cast<CustomProperty>())
            {
                // Names are compared ordinally ignoring case, so MyProp and MYPROP match; the
                // first match in collection order wins.
                if (string.Compare(customProperty.CustomPropertyName, name, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    property = customProperty;
                    break;
                }
                else
                {
                    ComUtilities.Release(customProperty);
                }
            }

            // When the loop ends without a match, every visited property has already been released
            // and null is returned.
            return property;
        }

        /// <summary>
        /// Finds a formula by its text.
        /// </summary>
        /// <param name="collection">Collection of formulas to search in.</param>
        /// <param name="formulaText">Formula text to find.</param>
        /// <returns>Formula or null.</returns>
        internal static Formula FindFormula(Formulas collection, string formulaText)
        {
            // Stays null when no formula text matches.
            Formula formula = null;

            foreach (Formula collectionFormula in collection.Cast<Formula>())
            {
                // Formula text is compared ordinally and case-insensitively, the same rule
                // FindCustomProperty uses for names. Only the first match is returned, and it is
                // left for the caller to release.
                if (string.Compare(collectionFormula.Text, formulaText, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    formula = collectionFormula;
                    break;
                }
                else
                {
                    ComUtilities.Release(collectionFormula);
                }
            }

            return formula;
        }

        /// <summary>
        /// Find a corresponding map marker to the icon.
        /// </summary>
        /// <param name="document">Document to find a map marker in.</param>
        /// <param name="icon">Icon to find.</param>
        /// <returns>Map marker or null.</returns>
        internal static MapMarker FindIconMapMarker(Document document, Icon icon)
        {
            // The found marker is not released here: it goes to the caller, who owns it.
            // GetIconMapMarkerLabel, for instance, releases it after reading the label.
            MapMarker marker = null;
            MapMarkerGroups groups = null;

            try
            {
                groups = document.MapMarkerGroups;

                // Stock icons are looked up by their stock value and every other icon type by its
                // custom signature. When the document has no marker groups, the result is null
                // instead of an exception.
                marker = icon.Type == MmIconType.mmIconTypeStock ? (groups != null ? groups.FindStockIconMarker(icon.StockIcon) : null) : (groups != null ? groups.FindCustomIconMarker(icon.CustomIconSignature) : null);
            }
            finally
            {
                // Runs also when FindStockIconMarker or FindCustomIconMarker throws; groups can
                // still be null here when document.MapMarkerGroups returned null.
                ComUtilities.Release(groups);
                groups = null;
            }

            // A null result means either the document has no marker groups or no marker matches
            // the icon; callers cannot tell which.
            return marker;
        }

        /// <summary>
        /// Reads the level of a priority marker. The intermediate MapMarkerPriority object is
        /// released in finally even when a read throws, and the exception still reaches the caller.
        /// The marker passed in stays the caller's.
        /// </summary>
        internal static MmTaskPriority GetPriority(MapMarker marker)
        {
            MmTaskPriority priority = MmTaskPriority.mmTaskPriorityNone;
            MapMarkerPriority priorityMarker = null;

            try
            {
                priorityMarker = marker.Priority;
                // The level is read into a local before the MapMarkerPriority object is released,
                // so the returned enum does not depend on that object.
                priority = priorityMarker.Priority;
            }
            finally
            {
                ComUtilities.Release(priorityMarker);
                priorityMarker = null;
            }

            return priority;
        }

        /// <summary>
        /// Reads the value of a percentage marker. -1 is only the initial value; when both reads
        /// succeed, the result is the Percentage property, and the MapMarkerPercentage object is
        /// released in finally.
        /// </summary>
        internal static int GetProgress(MapMarker marker)
        {
            int progress = -1;
            MapMarkerPercentage completeMarker = null;

            try
            {
                completeMarker = marker.Percentage;
                // The integer is returned as the interop reports it, with no range check or
                // scaling.
                progress = completeMarker.Percentage;
            }
            finally
            {
                ComUtilities.Release(completeMarker);
                completeMarker = null;
            }

            return progress;
        }

        /// <summary>
        /// Gets a universal icon signature.
        /// </summary>
        /// <param name="icon">Icon to get the signature for.</param>
        /// <returns>Universal icon signature.</returns>
        internal static string GetIconUniversalSignature(Icon icon)
        {
            // Empty string for any icon type other than stock or custom; for those two, the text
            // comes from IconUniversalSignature.ToString. A null icon throws at icon.Type before
            // the switch.
            string result = String.Empty;

            // Filtering by type here keeps the IconUniversalSignature constructor, which throws
            // for other types, from ever seeing them.
            switch (icon.Type)
            {
                case MmIconType.mmIconTypeStock:
                case MmIconType.mmIconTypeCustom:
                    result = new IconUniversalSignature(icon).ToString();
                    break;
            }

            return result;
        }

        /// <summary>
        /// Gets a universal icon signature.
        /// </summary>
        /// <param name="marker">Marker that holds the icon to get the signature for.</param>
        /// <returns>Universal icon signature.</returns>
        internal static string GetIconUniversalSignature(MapMarker marker)
        {
            // The marker's icon object is fetched and released inside this method; only the
            // resulting string leaves it.
            string result = String.Empty;
            MapMarkerIcon icon = null;

            try
            {
                icon = marker.Icon;

                // Uses the same type filter as the Icon overload, so an unsupported icon gives an
                // empty string instead of the constructor's ArgumentException.
                switch (icon.Type)
                {
                    case MmIconType.mmIconTypeStock:
                    case MmIconType.mmIconTypeCustom:
                        result = new IconUniversalSignature(icon).ToString();
                        break;
                }
            }
            finally
            {
                ComUtilities.Release(icon);
                icon = null;
            }

            return result;
        }

        /// <summary>
        /// Returns the label of the map marker that matches the icon, or the icon's own name when
        /// no marker is found. The marker from FindIconMapMarker is released in finally, since only
        /// its label is kept.
        /// </summary>
        internal static string GetIconMapMarkerLabel(Document document, Icon icon)
        {
            string result = string.Empty;
            MapMarker marker = null;

            try
            {
                marker = MmUtils.FindIconMapMarker(document, icon);
                // marker?.Label ?? icon.Name also falls back to the icon name when a marker exists
                // but its Label is null.
                result = marker?.Label ?? icon.Name;
            }
            finally
            {
                ComUtilities.Release(marker);
                marker = null;
            }

            return result;
        }

        /// <summary>
        /// Gets information about an icon.
        /// </summary>
        /// <param name="document">Document to find a map marker in.</param>
        /// <param name="icon">Icon to describe.</param>
        /// <returns>Icon information.</returns>
        internal static TopicData.Icon GetIconInfo(Document document, Icon icon)
        {
            // Combines three reads of the same icon: the display name through the document's
            // markers, the group id directly from the icon, and the universal signature string.
            // The icon itself is not released here.
            return new TopicData.Icon
                       {
                           Name = GetIconMapMarkerLabel(document, icon),
                           GroupId = icon.GroupId,
                           Signature = GetIconUniversalSignature(icon)
                       };
        }

        /// <summary>
        /// Gets information about an icon.
        /// </summary>
        /// <param name="topic">Topic whose document holds the map marker.</param>
        /// <param name="icon">Icon to describe.</param>
        /// <returns>Icon information.</returns>
        internal static TopicData.Icon GetIconInfo(Topic topic, Icon icon)
        {
            // topic.Document is wrapped so that the document reference is disposed when the using
            // block ends, after the icon information has been built.
            using (ComObjectWrapper<Document> document = ComUtilities.CreateComObjectWrapper(topic.Document))
            {
                // Returning from inside the using block still disposes the document wrapper once
                // GetIconInfo has finished with it.
                return GetIconInfo(document.Item, icon);
            }
        }

        /// <summary>
        /// Gets a label from a first visible topic that is connected to a relationship.
        /// </summary>
        /// <param name="relationship">Relationship to get the label from.</param>
        /// <param name="visibleOnly">True to read only unfiltered callout topics.</param>
        /// <returns>Valid string or empty string.</returns>
        internal static string GetRelationshipLabel(Relationship relationship, bool visibleOnly)
        {
            // Stays empty when the callout collection is null, invalid or empty, or when its first
            // topic is invalid.
            string label = string.Empty;

            // visibleOnly selects UnfilteredCalloutTopics, otherwise AllCalloutTopics; the
            // collection is wrapped so that it is disposed on leaving the block.
            using (ComObjectWrapper<Topics> topics = ComUtilities.CreateComObjectWrapper(visibleOnly ? relationship.UnfilteredCalloutTopics : relationship.AllCalloutTopics))
            {
                // A null collection and an invalid collection both count as having no label.
                if (topics.Item?.IsValid ?? false)
                {
                    // Only the first callout topic is read. FirstOrDefault gives null for an empty
                    // collection, which the IsValid check below turns into an empty label.
                    using (ComObjectWrapper<Topic> topic = ComUtilities.CreateComObjectWrapper(topics.Item.Cast<Topic>().FirstOrDefault()))
                    {
                        if (topic.Item?.IsValid ?? false)
                        {
                            // The text of that first callout is the relationship's label; any
                            // further callouts are ignored.
                            label = topic.Item.Text;
                        }
                    }
                }
            }

            return label;
        }

        /// <summary>
        /// Gets information about a relationship.
        /// </summary>
        /// <param name="relationship">Relationship to get the information from.</param>
        /// <param name="readOnlyVisibleLabel">Provide visible label.</param>
        /// <returns>Relationship information.</returns>
        internal static RelationshipInfo GetRelationship(Relationship relationship, bool readOnlyVisibleLabel)
        {
            // Both connected objects are wrapped for disposal around the object initializer. Their
            // Item is dereferenced without a null check, so both ends must be connected or a
            // NullReferenceException follows.
            using (ComObjectWrapper<IDocumentObject> object1 = ComUtilities.CreateComObjectWrapper(relationship.ConnectedObject1))

            using (ComObjectWrapper<IDocumentObject> object2 = ComUtilities.CreateComObjectWrapper(relationship.ConnectedObject2))

            return new RelationshipInfo(relationship.Guid)
            {
                Name = GetRelationshipLabel(relationship, readOnlyVisibleLabel),
                Object1Id = object1.Item.Guid,
                Object2Id = object2.Item.Guid,
                Object1Type = ToMapObjectType(object1.Item.Type),
                Object2Type = ToMapObjectType(object2.Item.Type),
                Connection1Type = ToRelationshipConnectionType(relationship.Shape1),
                Connection2Type = ToRelationshipConnectionType(relationship.Shape2)
            };
        }

        /// <summary>
        /// Gets information about a dependency.
        /// </summary>
        /// <param name="relationship">Relationship to get the information from.</param>
        /// <param name="readOnlyVisibleLabel">Provide visible label.</param>
        /// <returns>Dependency</returns>
        internal static TopicData.TaskInfo.Dependency GetDependency(Relationship relationship, bool readOnlyVisibleLabel)
        {
            // Stays null unless both ends are topics and the relationship carries a dependency
            // type, so plain relationships between topics are filtered out here.
            TopicData.TaskInfo.Dependency dependency = null;

            using (ComObjectWrapper<IDocumentObject> object1 = ComUtilities.CreateComObjectWrapper(relationship.ConnectedObject1))
            {
                using (ComObjectWrapper<IDocumentObject> object2 = ComUtilities.CreateComObjectWrapper(relationship.ConnectedObject2))
                {
                    // The checks run in order: the first end is a topic, the second end is a
                    // topic, then the dependency type is not None. A null Item on either end fails
                    // its check instead of throwing.
                    if (object1.Item?.Type == MmDocumentObjectType.mmDocumentObjectTypeTopic)
                    {
                        if (object2.Item?.Type == MmDocumentObjectType.mmDocumentObjectTypeTopic)
                        {
                            if (relationship.DependencyType != MmDependencyType.MmDependencyNone)
                            {
                                // The text of each end is read through an as Topic cast, which
                                // relies on the type checks above. The connection shapes use the
                                // same conversion as GetRelationship.
                                dependency = new TopicData.TaskInfo.Dependency(relationship.Guid)
                                    {
                                        Name = GetRelationshipLabel(relationship, readOnlyVisibleLabel),
                                        Type = ToTaskDependency(relationship.DependencyType),
                                        Object1Id = object1.Item.Guid,
                                        Object2Id = object2.Item.Guid,
                                        Object1Text = (object1.Item as Topic).Text,
                                        Object2Text = (object2.Item as Topic).Text,
                                        Connection1Type = ToRelationshipConnectionType(relationship.Shape1),
                                        Connection2Type = ToRelationshipConnectionType(relationship.Shape2)
                                    };
                            }
                        }
                    }
                }
            }

            // Callers must handle a null result; GetDependencies does so by skipping it.
            return dependency;
        }

        /// <summary>
        /// Gets dependencies to or from a topic.
        /// </summary>
        /// <param name="topic">Topic to get the dependencies from.</param>
        /// <param name="all">True to get all dependencies, false for visible ones.</param>
        /// <returns>Collection of dependencies.</returns>
        internal static List<TopicData.TaskInfo.Dependency> GetDependencies(Topic topic, bool all)
        {
            // Always returns a list; it is empty when the relationship collection is invalid or
            // holds no dependencies.
            List<TopicData.TaskInfo.Dependency> dependencies = new List<TopicData.TaskInfo.Dependency>();

            // all picks AllRelationships, otherwise UnfilteredRelationships.
            using (ComObjectWrapper<Relationships> relationships = ComUtilities.CreateComObjectWrapper(all ? topic.AllRelationships : topic.UnfilteredRelationships))
            {
                // A null or invalid relationship collection skips the loop entirely.
                if (relationships.Item?.IsValid ?? false)
                {
                    foreach (Relationship relationship in relationships.Item.Cast<Relationship>())
                    {
                        try
                        {
                            // !all is passed as readOnlyVisibleLabel, so the visible set gets
                            // labels from unfiltered callouts and the full set gets labels from
                            // all callouts. Null results, from relationships that are not
                            // dependencies, are dropped.
                            TopicData.TaskInfo.Dependency dependency = GetDependency(relationship, !all);

                            if (dependency != null)
                            {
                                dependencies.Add(dependency);
                            }
                        }
                        finally
                        {
                            // Each relationship is released in finally, even if GetDependency
                            // throws; only the Dependency built from it is kept.
                            ComUtilities.Release(relationship);
                        }
                    }
                }
            }

            return dependencies;
        }

        /// <summary>
        /// Splits a task resource string to get collection of individual resources.
        /// </summary>
        /// <param name="resources">Resource string like text1,text2; text3, text4 OR text1,text2, text3; text4.</param>
        /// <returns>Collection of individual resources.</returns>
        internal static IEnumerable<string> SplitTaskResources(string resources)
        {
            // A semicolon wins whenever one is present: "a, b; c, d" splits on ';' into "a, b" and
            // "c, d", while "a, b, c" has no ';' and splits on ',' into a, b and c. A null string
            // throws at IndexOf.
            char splitter = resources.IndexOf(';') >= 0 ? ';' : ',';

            // Pieces are trimmed and empty ones dropped, so "a;; b;" yields a and b, and an empty
            // input yields nothing. The result is a lazy query, evaluated when enumerated.
            return resources.Split(splitter).Select(resource => resource?.Trim()).Where(resource => !String.IsNullOrEmpty(resource));
        }

        /// <summary>
        /// Joins collection of task resources.
        /// </summary>
        /// <param name="resources">Collection of individual resources.</param>
        /// <returns>Resource string like text1,text2; text3, text4 OR text1,text2, text3; text4.</returns>
        internal static string JoinTaskResources(IEnumerable<string> resources)
        {
            // skip null entries
            string[] cleanResources = resources.Where(resource => resource != null).ToArray();

            // normal delimiter
            string normalized = string.Join("; ", cleanResources).TrimEnd();
            
            // single resource case (single ',', no ';')
            if (cleanResources.Length == 1 &&
                normalized.IndexOf(',') >= 0 &&
                !normalized.EndsWith(";"))
            {
                // add ';' to be recognized as many resources
                normalized += ";";
            }

            // Worked example: ["a", "b"] becomes "a; b". ["x, y"] becomes "x, y;", which
            // SplitTaskResources splits on ';' back into the single resource "x, y" instead of x
            // and y. A single resource without a comma, such as "x", stays as is, and an empty
            // input gives an empty string.
            return normalized;
        }

        #region Icons

        /// <summary>
        /// Gets icons group ids.
        /// </summary>
        /// <param name="document">Document to get from.</param>
        /// <returns>Collection of icons group ids.</returns>
        internal static IEnumerable<string> GetMapMarkerIconsGroupsIds(Document document)
        {

            // Single-icon groups are reported with an empty id, the same value
            // GetMapMarkerIconsGroup treats as a request for the single-icon group. Icon groups
            // report their GroupId, and other group types are skipped.
            List<string> groupIds = new List<string>();
            MapMarkerGroups groups = null;

            try
            {
                groups = document.MapMarkerGroups;

                // A null or invalid group collection gives an empty list; the collection itself is
                // released in the outer finally.
                if (groups != null && groups.IsValid)
                {
                    foreach (MapMarkerGroup group in groups.Cast<MapMarkerGroup>())
                    {
                        try
                        {
                            if (group.Type == MmMapMarkerGroupType.mmMapMarkerGroupTypeSingleIcon)
                            {
                                // The empty string stands for the single-icon group, which the
                                // lookup methods find by type instead of by id.
                                groupIds.Add(String.Empty);
                            }
                            else if (group.Type == MmMapMarkerGroupType.mmMapMarkerGroupTypeIcon)
                            {
                                groupIds.Add(group.GroupId);
                            }
                        }
                        finally
                        {
                            // Each group is released after its type and id are read, whether or
                            // not it was added to the list.
                            ComUtilities.Release(group);
                        }
                    }
                }
            }
            finally
            {
                ComUtilities.Release(groups);
                groups = null;
            }

            return groupIds;
        }

        /// <summary>
        /// Gets icons groups.
        /// </summary>
        /// <param name="document">Document to get from.</param>
        /// <returns>Collection of icons groups.</returns>
        internal static List<MarkersGroup> GetMapMarkerIconsGroups(Document document)
        {
            // Same filtering as GetMapMarkerIconsGroupsIds, but each entry also carries the group
            // name; the empty id again marks the single-icon group.
            List<MarkersGroup> groups = new List<MarkersGroup>();

            // The collection is wrapped for disposal, while each enumerated group is released
            // explicitly in the finally below.
            using (ComObjectWrapper<MapMarkerGroups> markers = ComUtilities.CreateComObjectWrapper(document.MapMarkerGroups))
            {
                if (markers.Item?.IsValid ?? false)
                {
                    foreach (MapMarkerGroup group in markers.Item.Cast<MapMarkerGroup>())
                    {
                        try
                        {
                            if (group.Type == MmMapMarkerGroupType.mmMapMarkerGroupTypeSingleIcon)
                            {
                                groups.Add(new MarkersGroup { Id = String.Empty, Name = group.Name });
                            }
                            else if (group.Type == MmMapMarkerGroupType.mmMapMarkerGroupTypeIcon)
                            {
                                groups.Add(new MarkersGroup { Id = group.GroupId, Name = group.Name });
                            }
                        }
                        finally
                        {
                            ComUtilities.Release(group);
                        }
                    }
                }
            }

            return groups;
        }

        #endregion

        #region Tags

        /// <summary>
        /// Gets tags group ids.
        /// </summary>
        /// <param name="document">Document to get from.</param>
        /// <returns>Collection of tags group ids.</returns>
        internal static IEnumerable<string> GetMapMarkerTagsGroupsIds(Document document)
        {

            // Tag counterpart of GetMapMarkerIconsGroupsIds: single text-label groups give an
            // empty id and text-label groups give their GroupId; all other group types are
            // skipped.
            List<string> groupIds = new List<string>();
            MapMarkerGroups groups = null;

            try
            {
                groups = document.MapMarkerGroups;

                // A null or invalid collection yields an empty list.
                if (groups != null && groups.IsValid)
                {
                    foreach (MapMarkerGroup group in groups.Cast<MapMarkerGroup>())
                    {
                        try
                        {
                            if (group.Type == MmMapMarkerGroupType.mmMapMarkerGroupTypeSingleTextLabel)
                            {
                                groupIds.Add(String.Empty);
                            }
                            else if (group.Type == MmMapMarkerGroupType.mmMapMarkerGroupTypeTextLabel)
                            {
                                groupIds.Add(group.GroupId);
                            }
                        }
                        finally
                        {
                            ComUtilities.Release(group);
                        }
                    }
                }
            }
            finally
            {
                ComUtilities.Release(groups);
                groups = null;
            }

            return groupIds;
        }

        /// <summary>
        /// Gets tags groups.
        /// </summary>
        /// <param name="document">Document to get from.</param>
        /// <returns>Collection of tags groups.</returns>
        internal static List<MarkersGroup> GetMapMarkerTagsGroups(Document document)
        {
            // Tag counterpart of GetMapMarkerIconsGroups, pairing ids with names under the same
            // empty-id rule that GetMapMarkerTagsGroup uses.
            List<MarkersGroup> groups = new List<MarkersGroup>();

            using (ComObjectWrapper<MapMarkerGroups> markers = ComUtilities.CreateComObjectWrapper(document.MapMarkerGroups))
            {
                if (markers.Item?.IsValid ?? false)
                {
                    foreach (MapMarkerGroup group in markers.Item.Cast<MapMarkerGroup>())
                    {
                        try
                        {
                            if (group.Type == MmMapMarkerGroupType.mmMapMarkerGroupTypeSingleTextLabel)
                            {
                                groups.Add(new MarkersGroup { Id = String.Empty, Name = group.Name });
                            }
                            else if (group.Type == MmMapMarkerGroupType.mmMapMarkerGroupTypeTextLabel)
                            {
                                groups.Add(new MarkersGroup { Id = group.GroupId, Name = group.Name });
                            }
                        }
                        finally
                        {
                            ComUtilities.Release(group);
                        }
                    }
                }
            }

            return groups;
        }

        /// <summary>
        /// Adds tag to a group.
        /// </summary>
        /// <param name="group">Group to use.</param>
        /// <param name="tagName">Tag name.</param>
        /// <returns>Tag info.</returns>
        internal static TopicData.Tag AddTagToGroup(MapMarkerGroup group, string tagName)
        {
            // Null when the new marker is null or invalid. The tag name is read back from the
            // created marker's Label rather than taken from tagName, so it shows the label the
            // group actually holds.
            TopicData.Tag result = null;

            // The created marker is wrapped so that it is disposed after its label is read; the
            // group passed in remains the caller's.
            using (ComObjectWrapper<MapMarker> marker = ComUtilities.CreateComObjectWrapper(group.AddTextLabelMarker(tagName)))
            {
                if (marker.Item?.IsValid ?? false)
                {
                    result = new TopicData.Tag
                           {
                               GroupId = group.GroupId,
                               Name = marker.Item.Label
                           };
                }
            }

            return result;
        }

        /// <summary>
        /// Finds a tag by its name in a specific group.
        /// </summary>
        /// <param name="group">Group to search in.</param>
        /// <param name="tagName">Tag name to find.</param>
        /// <returns>Tag info.</returns>
        internal static TopicData.Tag FindTag(MapMarkerGroup group, string tagName)
        {
            // Stays null when no valid marker in the group has exactly this label.
            TopicData.Tag result = null;

            // Every enumerated marker is released in finally, including the match, because the
            // result keeps only the group id and label.
            foreach (MapMarker marker in group.Cast<MapMarker>())
            {
                try
                {
                    if (marker != null && marker.IsValid)
                    {
                        // Labels are compared with ==, an ordinal case-sensitive match, unlike the
                        // case-insensitive search in FindCustomProperty.
                        if (marker.Label == tagName)
                        {
                            result = new TopicData.Tag
                                         {
                                             GroupId = group.GroupId,
                                             Name = marker.Label
                                         };
                            break;
                        }
                    }
                }
                finally
                {
                    ComUtilities.Release(marker);
                }
            }

            return result;
        }

        #endregion

        #region MapMarker Groups

        /// <summary>
        /// Gets a map marker group for a specific group id.
        /// </summary>
        /// <param name="document">Document to get from.</param>
        /// <param name="groupId">Group id to search for.</param>
        /// <returns>Map marker group or null.</returns>
        internal static MapMarkerGroup GetMapMarkerIconsGroup(Document document, string groupId)
        {
            // The returned group is not released here; the caller owns it. Groups that do not
            // match are released as the loop passes them.
            MapMarkerGroup result = null;
            MapMarkerGroups groups = null;

            try
            {
                // A null or empty groupId asks for the single-icon group, mirroring the empty id
                // from GetMapMarkerIconsGroupsIds. Any other value is matched against GroupId
                // alone, without checking the group type.
                bool isSingle = String.IsNullOrEmpty(groupId);
                groups = document.MapMarkerGroups;

                if (groups != null && groups.IsValid)
                {
                    foreach (MapMarkerGroup group in groups.Cast<MapMarkerGroup>())
                    {
                        if (isSingle ? group.Type == MmMapMarkerGroupType.mmMapMarkerGroupTypeSingleIcon : group.GroupId == groupId)
                        {
                            result = group;
                            break;
                        }
                        
                        // Reached only for non-matching groups; the break above skips it, so the
                        // match stays usable by the caller.
                        ComUtilities.Release(group);
                    }
                }
            }
            finally
            {
                ComUtilities.Release(groups);
                groups = null;
            }

            return result;
        }

        /// <summary>
        /// Gets a map marker group for a specific group id.
        /// </summary>
        /// <param name="document">Document to get from.</param>
        /// <param name="groupId">Group id to search for.</param>
        /// <returns>Map marker group or null.</returns>
        internal static MapMarkerGroup GetMapMarkerTagsGroup(Document document, string groupId)
        {
            // Tag version of GetMapMarkerIconsGroup with the same ownership rule: the matched
            // group is returned unreleased.
            MapMarkerGroup result = null;

            using (ComObjectWrapper<MapMarkerGroups> markers = ComUtilities.CreateComObjectWrapper(document.MapMarkerGroups))
            {
                // An empty id selects the single text-label group; a non-empty id is compared with
                // GroupId regardless of the group type.
                bool isSingle = String.IsNullOrEmpty(groupId);

                if (markers.Item?.IsValid ?? false)
                {
                    foreach (MapMarkerGroup group in markers.Item.Cast<MapMarkerGroup>())
                    {
                        if (isSingle ? group.Type == MmMapMarkerGroupType.mmMapMarkerGroupTypeSingleTextLabel : group.GroupId == groupId)
                        {
                            result = group;
                            break;
                        }

                        ComUtilities.Release(group);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Gets a priority map marker group if any.
        /// </summary>
        /// <param name="document">Document to get from.</param>
        /// <returns>Map marker group or null.</returns>
        internal static MapMarkerGroup GetMapMarkerPrioritiesGroup(Document document)
        {
            // Returns the first group of priority type, or null if there is none or the collection
            // is invalid; the caller releases the returned group.
            MapMarkerGroup result = null;
            MapMarkerGroups groups = null;

            try
            {
                groups = document.MapMarkerGroups;

                if (groups != null && groups.IsValid)
                {
                    foreach (MapMarkerGroup group in groups.Cast<MapMarkerGroup>())
                    {
                        if (group.Type == MmMapMarkerGroupType.mmMapMarkerGroupTypePriority)
                        {
                            result = group;
                            break;
                        }

                        ComUtilities.Release(group);
                    }
                }
            }
            finally
            {
                ComUtilities.Release(groups);
                groups = null;
            }

            return result;
        }

        /// <summary>
        /// Gets a progress map marker group if any.
        /// </summary>
        /// <param name="document">Document to get from.</param>
        /// <returns>Map marker group or null.</returns>
        internal static MapMarkerGroup GetMapMarkerProgressGroup(Document document)
        {
            // Percentage-complete counterpart of GetMapMarkerPrioritiesGroup, with the same
            // first-match and ownership rules.
            MapMarkerGroup result = null;
            MapMarkerGroups groups = null;

            try
            {
                groups = document.MapMarkerGroups;

                if (groups != null && groups.IsValid)
                {
                    foreach (MapMarkerGroup group in groups.Cast<MapMarkerGroup>())
                    {
                        if (group.Type == MmMapMarkerGroupType.mmMapMarkerGroupTypePercentageComplete)
                        {
                            result = group;
                            break;
                        }

                        ComUtilities.Release(group);
                    }
                }
            }
            finally
            {
                ComUtilities.Release(groups);
                groups = null;
            }

            return result;
        }
        #endregion

        #region Cost

        /// <summary>
        /// Gets document currency format.
        /// </summary>
        /// <param name="document">Document to get the format from.</param>
        /// <returns>Cost format or null.</returns>
        internal static CurrencyFormat GetCostFormat(Document document)
        {
            // Null when the document has no calendar or the calendar is invalid; the calendar is
            // released in finally after its four currency settings are read.
            CurrencyFormat result = null;
            Calendar calendar = null;

            try
            {
                calendar = document.Calendar;

                if (calendar != null && calendar.IsValid)
                {
                    string symbol = calendar.CurrencySymbol;
                    int decimalPlaces = calendar.DecimalPlaces;
                    MmPositiveCurrencyRepresentation positiveFormat = calendar.PositiveCurrencyRepresentation;
                    MmNegativeCurrencyRepresentation negativeFormat = calendar.NegativeCurrencyRepresentation;
                    // The four settings are read into locals and passed to the overload, which
                    // makes no interop calls of its own.
                    result = GetCostFormat(symbol, decimalPlaces, positiveFormat, negativeFormat);
                }
            }
            finally
            {
                ComUtilities.Release(calendar);
                calendar = null;
            }

            return result;
        }

        /// <summary>
        /// Constructs CurrencyFormat.
        /// </summary>
        /// <param name="symbol">Currency symbol.</param>
        /// <param name="decimalPlaces">Decimal places.</param>
        /// <param name="positiveFormat">Positive format.</param>
        /// <param name="negativeFormat">Negative format.</param>
        /// <returns>Format.</returns>
        internal static CurrencyFormat GetCostFormat(string symbol, int decimalPlaces, MmPositiveCurrencyRepresentation positiveFormat, MmNegativeCurrencyRepresentation negativeFormat)
        {
            // Symbol and decimal places are assigned as given. Both representations pass through
            // the converters above, so unlisted values fall back to SymbolNumber and
            // ParenthesisSymbolNumber.
            return new CurrencyFormat
                       {
                           Symbol = symbol,
                           DecimalPaces = decimalPlaces,
                           PositiveRepresentation = ToPositiveCurrencyRepresentation(positiveFormat),
                           NegativeRepresentation = ToNegativeCurrencyRepresentation(negativeFormat)
                       };
        }

        #endregion
    }
}
