using System.Globalization;

namespace Elnerex.IO.Grid
{
    /// <summary>
    /// Settings of a delimited-text reader or writer.
    /// </summary>
    public interface ICSVSettings
    {
        char ColumnSeparator { get; set; }
    }

    /// <summary>
    /// Settings of a delimited-text reader.
    /// </summary>
    public interface ICSVReadSettings
    {
        /// <summary>
        /// The culture numbers and dates are parsed in; null for the current one.
        /// </summary>
        CultureInfo CultureInfo { get; set; }
    }
}
