using System;
using System.Globalization;

namespace DraraVan.Utilities
{
    /// <summary>
    /// Turns field values as the server sends them into dates and numbers.
    /// </summary>
    public static class Conversions
    {
        /// <summary>
        /// Reads "2024-03-01 10:00:00" or "2024-03-01T10:00:00Z"; text that is no date gives
        /// DateTime.MinValue.
        /// </summary>
        public static DateTime ToDateTime(string value)
        {
            DateTime result;
            if (DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out result))
                return result;
            if (DateTime.TryParse(value, out result))
                return result;
            return DateTime.MinValue;
        }

        /// <summary>
        /// Server numbers use "." as the decimal point ("0.5"); a "float;#0.5" value is read after
        /// the "#". Text that is no number gives 0.
        /// </summary>
        public static double ToDouble(string value)
        {
            if (value == null)
                return 0;
            int index = value.IndexOf(";#", StringComparison.Ordinal);
            if (index >= 0)
                value = value.Substring(index + 2);
            double result;
            if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
                return result;
            return 0;
        }
    }
}
