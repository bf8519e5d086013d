using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using Elnerex.AddInLibrary;
using Elnerex.MmWordAddIn.Data;
using AsposeWord = Aspose.Words;
using Font = System.Drawing.Font;

namespace Elnerex.MmWordAddIn.Core
{
    /// <summary>
    /// Prints a Word document through the system's print path (System.Drawing.Printing): the paragraphs' text, page
    /// by page, with the printer, copies, paper, orientation and margins of the print settings. Laying a Word page
    /// out is a renderer's work: this prints the text plainly, a line a paragraph, the headings bold. Where the
    /// system has no printer the job goes to a file (PrintToFile) in the temporary folder.
    /// </summary>
    internal class DocumentPrinter : IDocPrinter
    {
        private readonly AsposeWord.Document m_document;
        private readonly string m_name;

        internal DocumentPrinter(AsposeWord.Document document)
        {
            DataManager.InitDataManager();
            m_document = document;
            m_name = "Document";
        }

        internal DocumentPrinter(string fileName)
        {
            DataManager.InitDataManager();
            using (var inputFile = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                m_document = new AsposeWord.Document(inputFile);
            }
            m_name = Path.GetFileNameWithoutExtension(fileName);
        }

        internal ILogger Logger { get; set; }

        /// <summary>The file the last job went to when the system has no printer.</summary>
        internal static string LastPrintFile { get; private set; }

        public void Print(PrintSettings printSetting = null)
        {
            printSetting = printSetting ?? new PrintSettings();
            var lines = m_document.GetChildNodes(AsposeWord.NodeType.Paragraph, true).OfType<AsposeWord.Paragraph>()
                .Select(p => new KeyValuePair<bool, string>((p.ParagraphFormat.StyleName ?? string.Empty).StartsWith("Heading") || p.ParagraphFormat.StyleName == "Title",
                    System.Text.RegularExpressions.Regex.Replace(p.GetText().TrimEnd('\r', '\n', '\f'), "[\\x00-\\x1f]", " "))).ToList();

            using (var printDocument = new PrintDocument())
            {
                printDocument.DocumentName = m_name;
                var settings = printDocument.PrinterSettings;
                if (!string.IsNullOrEmpty(printSetting.PrinterSettings.PrinterName))
                {
                    settings.PrinterName = printSetting.PrinterSettings.PrinterName;
                }
                if (PrinterSettings.InstalledPrinters.Count == 0 || !settings.IsValid)
                {
                    string folder = Path.Combine(Path.GetTempPath(), "Elnerex.MmWordAddIn.Print");
                    Directory.CreateDirectory(folder);
                    settings.PrintToFile = true;
                    settings.PrintFileName = Path.Combine(folder, m_name + ".ps");
                    LastPrintFile = settings.PrintFileName;
                    Logger?.LogMessage("Printing to file " + settings.PrintFileName);
                }
                settings.Copies = Math.Max((short)1, printSetting.PrinterSettings.CopiesInfo.CopiesCount);
                settings.Collate = printSetting.PrinterSettings.CopiesInfo.Collate;
                var pageSettings = printDocument.DefaultPageSettings;
                pageSettings.Landscape = !printSetting.PageSetup.IsPortrait;
                pageSettings.Margins = printSetting.PageSetup.Margins;
                if (!printSetting.PageSetup.PaperSize.IsEmpty)
                {
                    pageSettings.PaperSize = new PaperSize("Custom", printSetting.PageSetup.PaperSize.Width, printSetting.PageSetup.PaperSize.Height);
                }

                int next = 0;
                using (var font = new Font(FontFamily.GenericSansSerif, 10f))
                using (var boldFont = new Font(FontFamily.GenericSansSerif, 12f, FontStyle.Bold))
                {
                    printDocument.PrintPage += (sender, e) =>
                    {
                        float y = e.MarginBounds.Top;
                        while (next < lines.Count)
                        {
                            Font lineFont = lines[next].Key ? boldFont : font;
                            SizeF size = e.Graphics.MeasureString(lines[next].Value, lineFont);
                            float height = Math.Max(size.Height, lineFont.GetHeight(e.Graphics));
                            if (y + height > e.MarginBounds.Bottom && y > e.MarginBounds.Top)
                            {
                                break;
                            }
                            // Drawn at a point: Mono's print surface draws no text laid out in a rectangle.
                            e.Graphics.DrawString(lines[next].Value, lineFont, Brushes.Black, e.MarginBounds.Left, y);
                            y += height;
                            next++;
                        }
                        e.HasMorePages = next < lines.Count;
                    };
                    printDocument.Print();
                }
            }
        }
    }
}
