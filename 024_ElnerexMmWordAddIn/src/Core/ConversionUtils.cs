/*
 * Static converters that turn a nullable Priority into a localized display string and convert
 * lengths among millimetres, points and pixels, using 25.4 mm and 72 points per inch. A further
 * converter maps the add-in's numbering level style onto a list number style. Each method depends
 * only on its arguments and the resource strings.
 */
using System;
using Elnerex.AddInLibrary.Data;
using Elnerex.MmWordAddIn.Data;
using Elnerex.MmWordAddIn.Properties;

namespace Elnerex.MmWordAddIn.Core
{
    static class ConversionUtils
    {
        private static double c_millimetersPerInch = 25.4;
        private static int c_pointsPerInch = 72;

        #region Conversion methods

        /// <summary>
        /// Null, Priority.None and any value without a case return Resources.PriorityNone. Stars_n
        /// formats Resources.PriorityNumber with n, so Stars_3 yields that pattern with 3 filled
        /// in.
        /// </summary>
        internal static string PriorityToString(Priority? priority)
        {
            string priorityString = Resources.PriorityNone;

            if (priority != null)
            {
                switch (priority.Value)
                {
                    case Priority.None:
                        break;
                    case Priority.Stars_1:
                        priorityString = String.Format(Resources.PriorityNumber,1);
                        break;
                    case Priority.Stars_2:
                        priorityString = String.Format(Resources.PriorityNumber, 2);
                        break;
                    case Priority.Stars_3:
                        priorityString = String.Format(Resources.PriorityNumber, 3);
                        break;
                    case Priority.Stars_4:
                        priorityString = String.Format(Resources.PriorityNumber, 4);
                        break;
                    case Priority.Stars_5:
                        priorityString = String.Format(Resources.PriorityNumber, 5);
                        break;
                    case Priority.Stars_6:
                        priorityString = String.Format(Resources.PriorityNumber, 6);
                        break;
                    case Priority.Stars_7:
                        priorityString = String.Format(Resources.PriorityNumber, 7);
                        break;
                    case Priority.Stars_8:
                        priorityString = String.Format(Resources.PriorityNumber, 8);
                        break;
                    case Priority.Stars_9:
                        priorityString = String.Format(Resources.PriorityNumber, 9);
                        break;
                }
            }

            return priorityString;
        }
        
        internal static double MillimetrsToPoints(double mms)
        {
            // Divides by 25.4 to get inches, then multiplies by 72: 25.4 mm gives 72 points, and
            // 10 mm gives about 28.35 points.
            return mms / c_millimetersPerInch * c_pointsPerInch;
        }

        internal static double PointsToMillimetrs(double points)
        {
            // This is the inverse of MillimetrsToPoints: 72 points gives 25.4 mm, and 36 points
            // gives 12.7 mm.
            return points / c_pointsPerInch * c_millimetersPerInch;
        }

        internal static int PointsToPixels(double points, int dpi)
        {
            // Converts to inches, scales by dpi and rounds up, so a partial pixel becomes a whole
            // one: 10 points at 96 dpi is 13.33, returned as 14. Negative inputs round toward
            // zero.
            return (int)Math.Ceiling(points / c_pointsPerInch * dpi);
        }

        internal static ListNumberStyle ToListNumberStyle(NumberingLevelStyle numberingStyle)
        {
            // Arabic is the starting value, so any numbering style without a case also maps to
            // Arabic.
            var listNumberStyle = ListNumberStyle.Arabic;
            // Each named style maps to the list style of the same name.
            switch (numberingStyle)
            {
                case NumberingLevelStyle.Arabic:
                    listNumberStyle = ListNumberStyle.Arabic;
                    break;
                case NumberingLevelStyle.UppercaseLetter:
                    listNumberStyle = ListNumberStyle.UppercaseLetter;
                    break;
                case NumberingLevelStyle.LowercaseLetter:
                    listNumberStyle = ListNumberStyle.LowercaseLetter;
                    break;
                case NumberingLevelStyle.UppercaseRoman:
                    listNumberStyle = ListNumberStyle.UppercaseRoman;
                    break;
                case NumberingLevelStyle.LowercaseRoman:
                    listNumberStyle = ListNumberStyle.LowercaseRoman;
                    break;
                default:
                    break;
            }
            return listNumberStyle;
        }

        #endregion
    }
}
