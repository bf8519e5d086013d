/*
 * Bridges the add-in's own print settings and System.Drawing.Printing: it copies the copy count,
 * collation and printer name into a PrinterSettings, fills in a missing paper size with a default
 * chosen from the measurement units, and offers entry points that print notes, properties or an
 * outline of the active map. Each entry point reads the active map, wraps a print command or the
 * outline in an executor, and hands both to MapPrinter, disposing the executor and the map once
 * printing returns.
 */
namespace Elnerex.MmWordAddIn.Core
{
    using System.Drawing;
    using System.Drawing.Printing;
    using System.Linq;
    using AddInLibrary;
    using Commands;
    using Data;
    using Printers;

    internal static class PrintUtils
    {
        internal static PrinterSettings CreatePrinterSettings(PrintSettings printSettings)
        {
            return new PrinterSettings
            {
                Collate = printSettings.PrinterSettings.CopiesInfo.Collate,
                Copies = printSettings.PrinterSettings.CopiesInfo.CopiesCount,
                PrinterName = printSettings.PrinterSettings.PrinterName
            };
        }

        /// <summary>
        /// Inch units default to Letter and any other units to A4; a paper size that is already set
        /// is passed through as a custom width and height.
        /// </summary>
        internal static PaperSize GetPaperSize(PrintSettings settings, IApplicationOptions options)
        {
            if (settings.PageSetup.PaperSize.IsEmpty)
            {
                if (options.MeasurementUnits == Elnerex.AddInLibrary.Data.MeasurementUnits.Inches)
                {
                    return new PaperSize { RawKind = (int)PaperKind.Letter };
                }

                return new PaperSize { RawKind = (int)PaperKind.A4 };
            }

            return new PaperSize { Width = settings.PageSetup.PaperSize.Width, Height = settings.PageSetup.PaperSize.Height };
        }

        internal static void UpdatePaperSize(PrintSettings printSettings, WordAddIn addIn)
        {
            if (printSettings.PageSetup.PaperSize.IsEmpty)
            {
                using (var options = addIn.Application.ApplicationOptions)
                {
                    PaperSize paperSize = GetPaperSize(printSettings, options);
                    // A size built only from RawKind has a kind but no dimensions, so standard
                    // kinds take their width and height from the printer's own list of sizes; a
                    // custom size already carries them.
                    if (paperSize.Kind == PaperKind.Custom)
                    {
                        printSettings.PageSetup.PaperSize = new Size(paperSize.Width, paperSize.Height);
                    }
                    else
                    {
                        var size = new PrinterSettings { PrinterName = printSettings.PrinterSettings.PrinterName }
                            .PaperSizes
                            .Cast<PaperSize>()
                            .Where(ps => ps.Kind == paperSize.Kind)
                            .FirstOrDefault();
                        // If the printer lists no size of that kind, the paper size is left empty.
                        if (size != null)
                        {
                            printSettings.PageSetup.PaperSize = new Size(size.Width, size.Height);
                        }
                    }
                }
            }
        }

        internal static void PrintNotes(WordAddIn addIn, bool isWholeMap, bool isQuickPrint)
        {
            // With no active map nothing is printed; the map is released when printing ends.
            using (var map = addIn.Application.ActiveMap)
            {
                if (map != null)
                {
                    var command = new PrintCommand(map, isWholeMap, new PrintNotesCommand());
                    using (var executor = new SimplePrintExecutor(addIn, command))
                    {
                        var printer = new MapPrinter(map, executor);
                        printer.PrintMap(isQuickPrint);
                    }
                }
            }
        }

        /// <summary>
        /// Converts hundredths of an inch, the unit PaperSize uses, at 72 points per inch: 850
        /// gives 612.0 points.
        /// </summary>
        internal static double InchesToPoints(int inchesHundreds)
        {
            return (inchesHundreds * 72.0) / 100.0;
        }

        internal static void PrintProperties(WordAddIn addIn, bool isWholeMap, bool isQuickPrint)
        {
            using (var map = addIn.Application.ActiveMap)
            {
                if (map != null)
                {
                    var command = new PrintCommand(map, isWholeMap, new PrintPropertiesCommand());
                    using (var executor = new SimplePrintExecutor(addIn, command))
                    {
                        var printer = new MapPrinter(map, executor);
                        printer.PrintMap(isQuickPrint);
                    }
                }
            }
        }

        internal static void PrintOutline(WordAddIn addIn, bool isQuickPrint)
        {
            using (var map = addIn.Application.ActiveMap)
            {
                if (map != null)
                {
                    // The outline path builds its executor from the map itself rather than from a
                    // print command, and passes on the add-in's logger.
                    using (var executor = new OutlinePrintExecutor(addIn, map) { Logger = addIn.Logger })
                    {
                        var printer = new MapPrinter(map, executor);
                        printer.PrintMap(isQuickPrint);
                    }
                }
            }
        }
    }
}
