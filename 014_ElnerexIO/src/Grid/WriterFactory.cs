using System;
using System.Linq;
using System.Runtime.InteropServices;

using Elnerex.IO.Grid.Excel;
using Elnerex.IO.Log;

namespace Elnerex.IO.Grid
{
    /// <summary>
    /// Factory pattern implementation creating <see cref="IGridWriter" /> objects.
    /// </summary>
    [ComVisible(false)]
    public static class WriterFactory
    {
        /// <summary>
        /// Build a grid writer from the specified format.
        /// </summary>
        /// <param name="format">The grid format.</param>
        /// <param name="path">The file path.</param>
        /// <param name="logger">The logger.</param>
        /// <returns>An instance that implements <see cref="IGridWriter" />.</returns>
        public static IGridWriter BuildWriter(WriteFormat format, string path, ILogger logger)
        {
            // Stays null for formats with no case; only exceptions are logged.
            IGridWriter writer = null;
            try
            {
                switch (format)
                {
                    case WriteFormat.Excel:
                        writer = new ExcelWriter(path) { Logger = logger };
                        break;
                    case WriteFormat.Csv:
                        writer = new CSVWriter(path) { Logger = logger };
                        break;
                }
            }
            catch (Exception e)
            {
                // Writer construction errors are logged when a logger exists, and null is
                // returned.
                if (logger != null)
                {
                    logger.LogException(e);
                }
            }
            return writer;
        }
    }
}
