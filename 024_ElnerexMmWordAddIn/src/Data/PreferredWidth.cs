/*
 * Holds a preferred width as an immutable pair of kind and number, and converts it to and from the
 * Aspose.Words PreferredWidth and PreferredWidthType. The public constructor lets callers build a
 * width, and the internal one copies one from an Aspose object. The CellFormat and Table setters
 * write a width back through ToAsposePreferredWidth.
 */
#region

using Aspose.Words.Tables;

#endregion

namespace Elnerex.MmWordAddIn.Data
{
    internal class PreferredWidth
    {
        public PreferredWidth(PreferredWidthType type, double value)
        {
            Value = value;
            Type = type;
        }

        internal PreferredWidth(Aspose.Words.Tables.PreferredWidth prefWidth)
        {
            Value = prefWidth.Value;
            Type = ToPreferredWidthType(prefWidth.Type);
        }

        public PreferredWidthType Type { get; }

        public double Value { get; }

        /// <summary>
        /// Value is ignored for Auto. For example, Percent with Value 50 becomes
        /// PreferredWidth.FromPercent(50), and Points with 72 becomes FromPoints(72). A Type
        /// outside the three cases leaves res null.
        /// </summary>
        internal Aspose.Words.Tables.PreferredWidth ToAsposePreferredWidth()
        {
            Aspose.Words.Tables.PreferredWidth res = null;
            switch (Type)
            {
                case PreferredWidthType.Auto:
                    res = Aspose.Words.Tables.PreferredWidth.Auto;
                    break;
                case PreferredWidthType.Percent:
                    res = Aspose.Words.Tables.PreferredWidth.FromPercent(Value);
                    break;
                case PreferredWidthType.Points:
                    res = Aspose.Words.Tables.PreferredWidth.FromPoints(Value);
                    break;
            }

            return res;
        }

        /// <summary>
        /// Auto is the starting value, so both the empty Auto case and any unmapped value yield
        /// Auto.
        /// </summary>
        internal static Aspose.Words.Tables.PreferredWidthType ToAsposePreferredWidthType(PreferredWidthType type)
        {
            var res = Aspose.Words.Tables.PreferredWidthType.Auto;
            switch (type)
            {
                case PreferredWidthType.Percent:
                    res = Aspose.Words.Tables.PreferredWidthType.Percent;
                    break;
                case PreferredWidthType.Points:
                    res = Aspose.Words.Tables.PreferredWidthType.Points;
                    break;
                case PreferredWidthType.Auto:
                    break;
            }

            return res;
        }

        /// <summary>
        /// Mirror of the method above, used by the internal constructor. Unknown Aspose kinds
        /// become Auto.
        /// </summary>
        internal static PreferredWidthType ToPreferredWidthType(Aspose.Words.Tables.PreferredWidthType type)
        {
            var res = PreferredWidthType.Auto;
            switch (type)
            {
                case Aspose.Words.Tables.PreferredWidthType.Percent:
                    res = PreferredWidthType.Percent;
                    break;
                case Aspose.Words.Tables.PreferredWidthType.Points:
                    res = PreferredWidthType.Points;
                    break;
                case Aspose.Words.Tables.PreferredWidthType.Auto:
                    break;
            }

            return res;
        }
    }
}
