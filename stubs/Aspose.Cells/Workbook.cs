// Stands in for Aspose.Cells (paid key, not used): the workbook, held as a ClosedXML workbook; csv and
// html are read and written by plain code (TextSheets.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ClosedXML.Excel;

namespace Aspose.Cells
{
    public class Workbook : IDisposable
    {
        internal XLWorkbook Xl { get; private set; }

        public Workbook()
        {
            Xl = new XLWorkbook();
            Xl.AddWorksheet("Sheet1");
            Worksheets = new WorksheetCollection(this);
        }

        public Workbook(string path) : this(path, null) { }

        public Workbook(Stream stream) : this(stream, null) { }

        public Workbook(string path, LoadOptions options)
        {
            using (var stream = File.OpenRead(path))
            {
                Load(stream, options, path);
            }
        }

        public Workbook(Stream stream, LoadOptions options)
        {
            Load(stream, options, (stream as FileStream)?.Name);
        }

        public WorksheetCollection Worksheets { get; private set; }

        public WorkbookSettings Settings { get; } = new WorkbookSettings();

        public Style CreateStyle()
        {
            return new Style();
        }

        /// <summary>
        /// Saves by the file's extension: .csv and .txt as delimited text, anything else as xlsx.
        /// </summary>
        public void Save(string path)
        {
            var extension = Path.GetExtension(path).ToLowerInvariant();
            if (extension == ".csv" || extension == ".txt")
                Save(path, new TxtSaveOptions());
            else
                Save(path, null);
        }

        public void Save(string path, SaveOptions options)
        {
            if (options is TxtSaveOptions txtOptions)
            {
                TextSheets.SaveCsv(Worksheets[0], path, txtOptions);
                return;
            }
            foreach (var worksheet in Worksheets)
                worksheet.PlacePictures();
            Xl.SaveAs(path);
        }

        public void Dispose()
        {
            Xl?.Dispose();
            Xl = null;
        }

        private void Load(Stream stream, LoadOptions options, string path)
        {
            var data = new MemoryStream();
            stream.CopyTo(data);
            data.Position = 0;
            var format = options?.LoadFormat ?? LoadFormat.Auto;
            if (format == LoadFormat.Auto)
                format = FileFormatUtil.Detect(data, path);
            data.Position = 0;
            switch (format)
            {
                case LoadFormat.Xlsx:
                    Xl = new XLWorkbook(data);
                    break;
                case LoadFormat.Csv:
                case LoadFormat.Tsv:
                    Xl = new XLWorkbook();
                    var txtOptions = options as TxtLoadOptions ?? new TxtLoadOptions { Separator = format == LoadFormat.Tsv ? '\t' : ',' };
                    TextSheets.LoadCsv(Xl.AddWorksheet("Sheet1"), data, txtOptions);
                    break;
                case LoadFormat.Html:
                    Xl = new XLWorkbook();
                    TextSheets.LoadHtml(Xl.AddWorksheet("Sheet1"), data, (options as HtmlLoadOptions)?.Encoding);
                    break;
                default:
                    throw new CellsException("This file format is not supported: " + format);
            }
            Worksheets = new WorksheetCollection(this);
        }
    }

    public class WorkbookSettings
    {
        /// <summary>The last zero-based row index a sheet may have.</summary>
        public int MaxRow => XLHelper.MaxRowNumber - 1;

        /// <summary>The last zero-based column index a sheet may have.</summary>
        public int MaxColumn => XLHelper.MaxColumnNumber - 1;
    }

    public class WorksheetCollection : IEnumerable<Worksheet>
    {
        private readonly Workbook m_workbook;
        private readonly List<Worksheet> m_sheets;

        internal WorksheetCollection(Workbook workbook)
        {
            m_workbook = workbook;
            m_sheets = workbook.Xl.Worksheets.Select(ws => new Worksheet(ws)).ToList();
        }

        public int Count => m_sheets.Count;

        public Worksheet this[int index] => m_sheets[index];

        /// <summary>
        /// The sheet of that name (ignoring case), or null.
        /// </summary>
        public Worksheet this[string name] => m_sheets.FirstOrDefault(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase));

        /// <summary>
        /// Adds a sheet named "SheetN" and returns its index.
        /// </summary>
        public int Add()
        {
            var number = m_sheets.Count + 1;
            while (this["Sheet" + number] != null)
                number++;
            m_sheets.Add(new Worksheet(m_workbook.Xl.AddWorksheet("Sheet" + number)));
            return m_sheets.Count - 1;
        }

        public IEnumerator<Worksheet> GetEnumerator() => m_sheets.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
