/*
 * Reads spreadsheet workbooks through Aspose.Cells and exposes them as grid readers. An
 * ExcelReader is built from either a stream or a file path, and InitializeAsync must succeed
 * before it returns any data: until then the workbook is null, both size limits report 0 and
 * Sheets yields nothing. Sheets wraps the worksheet collection and yields one SheetReader per
 * worksheet, and each one carries the workbook path and the reader's Logger. SheetReader answers
 * per-cell queries for type, typed values, text, HTML, hyperlinks and fill colour. Most of these
 * catch library exceptions, log them and return a fallback value.
 */
using Aspose.Cells;
using Elnerex.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Elnerex.IO.Grid.Excel
{
    /// <summary>
    /// Owns the loaded Workbook from a successful InitializeAsync until Dispose. The stream or path
    /// given to the constructor is only read when loading.
    /// </summary>
    internal class ExcelReader : ExcelBase, IWorkbookReader, IDisposable
    {
        #region Static data

        /// <summary>
        /// File extensions, each lowercase with a leading dot, that callers can match file names
        /// against to pick this reader.
        /// </summary>
        public static readonly string[] c_ExcelExtensions = new string[] { ".xls", ".xlsx", ".xlsm", ".xlsb" };

        /// <summary>
        /// Runs once, before the type is first used, so the ExcelDataManager call happens before
        /// any Workbook is created here.
        /// </summary>
        static ExcelReader()
        {
            ExcelDataManager.Manager();
        }	
		
        #endregion // Static data

        #region Constructors

        /// <summary>
        /// Only stores the stream; nothing is read until InitializeAsync. The stream is not closed
        /// by Dispose.
        /// </summary>
        internal ExcelReader(Stream dataStream)
        {
            m_dataStream = dataStream;
        }

        /// <summary>
        /// Only stores the path; the file is opened by InitializeAsync, so a bad path surfaces
        /// there as a false result.
        /// </summary>
        internal ExcelReader(string filePath)
        {
            m_filePath = filePath;
        }

        #endregion // Constructors

        #region Properties

        /// <summary>
        /// Optional; every logging call uses the null-conditional operator, so a null logger just
        /// drops exceptions silently.
        /// </summary>
        internal Elnerex.IO.Log.ILogger Logger { get; set; }

        #endregion // Properties

        #region IDisposable

        public void Dispose()
        {
            // Disposes the workbook only. The reader can be initialized again afterwards, because
            // InitializeAsync reloads whenever m_workbook is null.
            Dispose(true);
        }

        #endregion

        #region IWorkbookReader

        /// <summary>
        /// Reports the constructor path if one was given. Otherwise it reports the name of a
        /// FileStream. A stream of any other type gives an empty string, and then sheet readers
        /// cannot resolve relative file hyperlinks.
        /// </summary>
        public string Path
        {
            get
            {
                if (!string.IsNullOrEmpty(m_filePath))
                {
                    return m_filePath;
                }
                FileStream fs = (m_dataStream as FileStream);
                return (fs != null ? fs.Name : string.Empty);
            }
        }

        public int MaxColumnIndex
        {
            // Reads the workbook's configured maximum column index, not the extent of the data;
            // returns 0 before initialization or after Dispose.
            get { return m_workbook?.Settings.MaxColumn ?? 0; }
        }

        public int MaxRowIndex
        {
            // Same as MaxColumnIndex but for rows; 0 while no workbook is loaded.
            get { return m_workbook?.Settings.MaxRow ?? 0; }
        }

        public IEnumerable<IGridReader> Sheets
        {
            // Builds a new collection on every access and copies the current Logger into it.
            // Changing Logger later does not affect collections already handed out.
            get { return new SheetCollection(m_workbook?.Worksheets, Path) { Logger = Logger }; }
        }

        /// <summary>
        /// Idempotent once loaded: with a workbook present it returns true without touching the
        /// source. Loading runs on the thread pool, so the caller's thread is not blocked by
        /// parsing a large file.
        /// </summary>
        public virtual async Task<bool> InitializeAsync()
        {
            bool bSuccess = m_workbook != null;
            if (!bSuccess)
            {
                try
                {
                    bSuccess = await Task.Run(() =>
                    {
                        // The stream takes precedence over the path; m_filePath keeps its empty
                        // default when the stream constructor was used.
                        if (m_dataStream != null)
                        {
                            m_workbook = new Workbook(m_dataStream);
                        }
                        else
                        {
                            m_workbook = new Workbook(m_filePath);
                        }
                        // The lambda only reaches this line when the Workbook constructor did not
                        // throw, so success is signalled by completion rather than by a checked
                        // value.
                        return true;
                    });
                }
                catch (Exception e)
                {
                    Logger?.LogException(e);
                    bSuccess = false;
                }
            }
            return bSuccess;
        }

        #endregion // IWorkbookReader

        #region Dispose pattern implementation

        /// <summary>
        /// Only the managed Workbook is released; with disposing false nothing happens, since no
        /// unmanaged state is held directly.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_workbook?.Dispose();
                // Clearing the field makes the size properties return 0 and Sheets enumerate
                // nothing after disposal.
                m_workbook = null;
            }
        }

        #endregion // Dispose pattern implementation

        #region Internal classes

        /// <summary>
        /// Lazy view over an Aspose worksheet collection; a null collection, as when no workbook is
        /// loaded, enumerates as empty instead of throwing.
        /// </summary>
        internal class SheetCollection : IEnumerable<IGridReader>
        {
            internal SheetCollection(WorksheetCollection worksheets, string path)
            {
                m_worksheets = worksheets;
                m_path = path;
            }

            internal Elnerex.IO.Log.ILogger Logger { get; set; }

            /// <summary>
            /// Each enumeration creates fresh SheetReader objects, so two passes over the same
            /// collection give different but equivalent readers.
            /// </summary>
            public IEnumerator<IGridReader> GetEnumerator()
            {
                if (m_worksheets != null)
                {
                    foreach (Worksheet worksheet in m_worksheets)
                    {
                        yield return new SheetReader(worksheet, m_path) { Logger = Logger };
                    }
                }
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            private WorksheetCollection m_worksheets;
            private string m_path = string.Empty;
        }

        /// <summary>
        /// Per-worksheet cell accessor. Row and column are zero-based indices passed straight to
        /// the Aspose Cells indexer.
        /// </summary>
        internal class SheetReader : IGridReader
        {
            internal SheetReader(Worksheet worksheet, string path)
            {
                m_worksheet = worksheet;
                m_path = path;
            }

            internal Elnerex.IO.Log.ILogger Logger { get; set; }

            /// <summary>
            /// Reads the worksheet directly, so it throws if the worksheet is null.
            /// </summary>
            public string Name { get { return m_worksheet.Name; } }

            /// <summary>
            /// MaxDataColumn is the zero-based index of the last column holding data, so adding one
            /// gives a count: a last index of 4 means 5 columns.
            /// </summary>
            public int ColumnsCount { get { return m_worksheet.Cells.MaxDataColumn + 1; } }
            public int RowsCount { get { return m_worksheet.Cells.MaxDataRow + 1; } }

            /// <summary>
            /// Classifies a cell into a GridValueType from its Aspose value type and, for numbers,
            /// its number format. Error is the starting value, so an exception or a value type not
            /// handled below also yields Error.
            /// </summary>
            public GridValueType GetCellValueType(int row, int column)
            {
                GridValueType valueType = GridValueType.Error;
                try
                {
                    Cell cell = m_worksheet.Cells[row, column];
                    Aspose.Cells.Style cellStyle = cell.GetStyle();
                    CellValueType cellValueType = cell.Type;
                    switch (cellValueType)
                    {
                        case CellValueType.IsBool: valueType = GridValueType.Boolean; break;
                        case CellValueType.IsDateTime:
                            {
                                DateTime dateTime = cell.DateTimeValue;
                                // Time-only values are checked first, then date-only, and anything
                                // else is a full DateTime.
                                valueType = (ExcelUtils.IsTimeOnly(dateTime) ? GridValueType.Time : ExcelUtils.IsDateOnly(dateTime) ? GridValueType.Date : GridValueType.DateTime);
                            }
                            break;
                        case CellValueType.IsError:
                        case CellValueType.IsUnknown: valueType = GridValueType.Error; break;
                        case CellValueType.IsNull: valueType = GridValueType.Null; break;
                        case CellValueType.IsNumeric:
                            {
                                // Predefined format numbers decide the type directly: 5 to 8 map
                                // to Currency, 9 and 10 to Percentage, and 49 to String even
                                // though the stored value is numeric.
                                switch (cellStyle.Number)
                                {
                                    case 5:
                                    case 6:
                                    case 7:
                                    case 8:
                                        valueType = GridValueType.Currency;
                                        break;
                                    case 9:
                                    case 10:
                                        valueType = GridValueType.Percentage;
                                        break;
                                    case 49: valueType = GridValueType.String; break; // Text
                                    default:
                                        // Special handling for custom formats
                                        valueType = (ExcelUtils.IsInteger(cell.DoubleValue) ? GridValueType.Integer : GridValueType.Double);
                                        // Custom cell format that must be mapped back to a predefined format?
                                        if (cellStyle.Number == 0 && !string.IsNullOrEmpty(cellStyle.InvariantCustom))
                                        {
                                            // Number 0 with a custom format string means the
                                            // format is not predefined, so the string is parsed to
                                            // detect currency or percentage sections. Currency is
                                            // tested first, so a format with both kinds of section
                                            // reports Currency.
                                            ExcelCellFormat excelCellFormat = new ExcelCellFormat(cellStyle.InvariantCustom);
                                            if ((excelCellFormat.PositiveFormat is ExcelCellFormat.CurrencyFormat) || (excelCellFormat.NegativeFormat is ExcelCellFormat.CurrencyFormat))
                                            {
                                                valueType = GridValueType.Currency;
                                            }
                                            else if ((excelCellFormat.PositiveFormat is ExcelCellFormat.PercentageFormat) || (excelCellFormat.NegativeFormat is ExcelCellFormat.PercentageFormat))
                                            {
                                                valueType = GridValueType.Percentage;
                                            }
                                        }
                                        break;
                                }
                            }
                            break;
                        case CellValueType.IsString: valueType = GridValueType.String; break;
                    }
                }
                catch (Exception e)
                {
                    Logger?.LogException(e);
                }
                return valueType;
            }

            /// <summary>
            /// Returns the native value, boxed. Whole numbers come back as int and other numbers as
            /// double, so callers must handle both types for numeric cells.
            /// </summary>
            public object GetCellValue(int row, int column)
            {
                object cellValue = null;
                try
                {
                    Cell cell = m_worksheet.Cells[row, column];
                    switch (cell.Type)
                    {
                        case CellValueType.IsBool:
                        case CellValueType.IsDateTime:
                        case CellValueType.IsNull:
                        case CellValueType.IsString:
                            cellValue = cell.Value;
                            break;
                        case CellValueType.IsError:
                        case CellValueType.IsUnknown:
                            // Returns the GridValueType.Error enum value itself as a marker
                            // object, not the cell's error text.
                            cellValue = GridValueType.Error;
                            break;
                        case CellValueType.IsNumeric:
                            cellValue = (ExcelUtils.IsInteger(cell.DoubleValue) ? (object)cell.IntValue : (object)cell.DoubleValue);
                            break;
                        default:
                            cellValue = cell.Value;
                            break;
                    }
                }
                catch (Exception e)
                {
                    Logger?.LogException(e);
                }
                return cellValue;
            }

            /// <summary>
            /// CellValueFormatStrategy.None asks for the raw value text without applying the cell's
            /// number format. Any exception yields an empty string.
            /// </summary>
            public string GetCellValueAsString(int row, int column)
            {
                string valueText = string.Empty;
                try {
                    valueText = m_worksheet.Cells[row, column].GetStringValue(CellValueFormatStrategy.None);
                }
                catch (Exception e)
                {
                    Logger?.LogException(e);
                }
                return valueText;
            }

            /// <summary>
            /// Returns the cell's HTML fragment, optionally wrapped in an anchor for the cell's
            /// hyperlink. Links of the Uri and UriOrDocument kinds are kept as is. File links are
            /// made absolute against the workbook's folder, and any other kind is dropped.
            /// </summary>
            public string GetCellValueAsHTML(int row, int column, bool withHyperlinks)
            {
                string valueHTML = string.Empty;
                try
                {
                    valueHTML = m_worksheet.Cells[row, column].GetHtmlString(false);
                    if (withHyperlinks)
                    {
                        string linkValue = GetCellHyperlinkValue(row, column);
                        if (!string.IsNullOrEmpty(linkValue))
                        {
                            HyperLinkType linkType = linkValue.GetHyperLinkType();
                            switch (linkType)
                            {
                                case HyperLinkType.Uri:
                                case HyperLinkType.UriOrDocument: break;
                                case HyperLinkType._File:
                                    {
                                        // A relative file link can only be resolved when the
                                        // workbook path is known; with no path the link is used
                                        // unchanged.
                                        if (!string.IsNullOrEmpty(m_path))
                                        {
                                            // Relative URL? If so, use base URL of Excel file (if possible)
                                            FileUtilities.TryMakeFullPath(System.IO.Path.GetDirectoryName(m_path), linkValue, out linkValue);
                                        }
                                    }
                                   break;
                                   default:
                                    {
                                        linkValue = string.Empty;
                                    }
                                    break;
                            }
                        }
                        if (!string.IsNullOrEmpty(linkValue))
                        {
                            // Only the body content of the fragment is wrapped, so the anchor does
                            // not enclose a full HTML document.
                            string rawHTML = HtmlUtils.GetBodyContent(valueHTML);
                            // The Uri constructor throws on a relative or malformed address. The
                            // catch then returns the fragment already stored in valueHTML, with no
                            // link added.
                            Uri linkUri = new Uri(linkValue);
                            valueHTML = "<a href=\"" + linkUri.AbsoluteUri + "\">" + rawHTML + "</a>";
                        }
                    }
                }
                catch (Exception e)
                {
                    Logger?.LogException(e);
                }
                return valueHTML;
            }

            // Hyperlink methods

            public bool HasCellHyperlinkValue(int row, int column)
            {
                CellArea cellArea = new CellArea() { StartRow = row, StartColumn = column, EndRow = row, EndColumn = column };
                return m_worksheet.Hyperlinks.Any(h => h.Area.Equals(cellArea));
            }

            /// <summary>
            /// Uses the first hyperlink whose area is exactly this cell, or an empty string when
            /// there is none. Unlike most methods here it does not catch exceptions.
            /// </summary>
            public string GetCellHyperlinkValue(int row, int column)
            {
                CellArea cellArea = new CellArea() { StartRow = row, StartColumn = column, EndRow = row, EndColumn = column };
                string linkValue = m_worksheet.Hyperlinks.FirstOrDefault(h => h.Area.Equals(cellArea))?.Address ?? string.Empty;
                if (!string.IsNullOrEmpty(linkValue))
                {
                    // Percent-escapes are decoded, so an address containing %20 comes back with a
                    // space.
                    linkValue = Uri.UnescapeDataString(linkValue);
                }
                return linkValue;
            }

            /// <summary>
            /// Gives display text for text-like cells. Booleans become bool.TrueString or
            /// bool.FalseString, and errors, empty and unknown cells give an empty string.
            /// </summary>
            public string GetCellTextValue(int row, int column)
            {
                string valueText = string.Empty;
                try
                {
                    Cell cell = m_worksheet.Cells[row, column];
                    switch (cell.Type)
                    {
                        case CellValueType.IsDateTime:
                        case CellValueType.IsNumeric:
                        case CellValueType.IsString: valueText = cell.StringValue; break;
                        case CellValueType.IsBool: valueText = (cell.BoolValue ? bool.TrueString : bool.FalseString); break;
                        case CellValueType.IsError:
                        case CellValueType.IsNull:
                        case CellValueType.IsUnknown: valueText = string.Empty; break;
                    }
                }
                catch (Exception e)
                {
                    Logger?.LogException(e);
                }
                return valueText;
            }

            /// <summary>
            /// Converts any cell to an int. Numbers and dates use the library's int conversion,
            /// booleans give 1 or 0, and non-values give 0.
            /// </summary>
            public int GetCellIntegerValue(int row, int column)
            {
                int valueInt = 0;
                try
                {
                    Cell cell = m_worksheet.Cells[row, column];
                    switch (cell.Type)
                    {
                        case CellValueType.IsDateTime:
                        case CellValueType.IsNumeric: valueInt = cell.IntValue; break;
                        case CellValueType.IsBool: valueInt = (cell.BoolValue ? 1 : 0); break;
                        case CellValueType.IsError:
                        case CellValueType.IsNull:
                        case CellValueType.IsUnknown: valueInt = 0; break;
                        case CellValueType.IsString:
                            {
                                // With a parse culture the text is parsed in that culture,
                                // otherwise in the current culture; both use integer-only parsing,
                                // so "12.5" fails here.
                                bool isOk = (m_parseCultureInfo != null ? int.TryParse(cell.GetStringValue(CellValueFormatStrategy.None), NumberStyles.Integer, m_parseCultureInfo, out valueInt) : int.TryParse(cell.GetStringValue(CellValueFormatStrategy.None), out valueInt));
                                if (!isOk)
                                {
                                    double valueReal = 0.0;
                                    bool isDoubleOk = (m_parseCultureInfo != null ? double.TryParse(cell.GetStringValue(CellValueFormatStrategy.None), NumberStyles.Number | NumberStyles.AllowExponent, m_parseCultureInfo, out valueReal) : double.TryParse(cell.GetStringValue(CellValueFormatStrategy.None), out valueReal));
                                    // The fallback double parse accepts decimals and exponents,
                                    // and the cast truncates toward zero: "12.7" gives 12, "-2.5"
                                    // gives -2 and "1e3" gives 1000.
                                    valueInt = (isDoubleOk ? (int)valueReal : 0);
                                }
                            }
                            break;
                    }
                }
                catch (Exception e)
                {
                    Logger?.LogException(e);
                }
                return valueInt;
            }

            /// <summary>
            /// Converts any cell to a double. Booleans give 1 or 0, and errors, empty cells and
            /// unparsable text give 0.0, so a 0 result does not prove the cell held zero.
            /// </summary>
            public double GetCellRealValue(int row, int column)
            {
                double valueReal = 0.0;
                try {
                    Cell cell = m_worksheet.Cells[row, column];
                    switch (cell.Type)
                    {
                        case CellValueType.IsDateTime:
                        // Date cells yield their underlying serial number rather than a converted
                        // date.
                        case CellValueType.IsNumeric: valueReal = cell.DoubleValue; break;
                        case CellValueType.IsBool: valueReal = (cell.BoolValue ? 1 : 0); break;
                        case CellValueType.IsError:
                        case CellValueType.IsNull:
                        case CellValueType.IsUnknown: valueReal = 0.0; break;
                        case CellValueType.IsString:
                            {
                                if (m_parseCultureInfo != null)
                                {
                                    if (!double.TryParse(cell.GetStringValue(CellValueFormatStrategy.None), NumberStyles.Number | NumberStyles.AllowExponent, m_parseCultureInfo, out valueReal))
                                    {
                                        valueReal = 0.0;
                                    }
                                }
                                else if (!double.TryParse(cell.GetStringValue(CellValueFormatStrategy.None), out valueReal))
                                {
                                    valueReal = 0.0;
                                }
                            }
                            break;
                    }
                }
                catch (Exception e)
                {
                    Logger?.LogException(e);
                }                
                return valueReal;
            }

            /// <summary>
            /// Numbers and dates are true when non-zero. Text is tried first as "true" or "false",
            /// ignoring case, then as a number, so "2" is true, "0.0" is false and "yes" is false.
            /// </summary>
            public bool GetCellBooleanValue(int row, int column)
            {
                bool valueBool = false;
                try {
                    Cell cell = m_worksheet.Cells[row, column];
                    switch (cell.Type)
                    {
                        case CellValueType.IsDateTime:
                        case CellValueType.IsNumeric: valueBool = (cell.DoubleValue != 0.0 ? true : false); break;
                        case CellValueType.IsBool: valueBool = cell.BoolValue; break;
                        case CellValueType.IsError:
                        case CellValueType.IsNull:
                        case CellValueType.IsUnknown: valueBool = false; break;
                        case CellValueType.IsString:
                            {
                                bool isOk = bool.TryParse(cell.GetStringValue(CellValueFormatStrategy.None), out valueBool);
                                if (!isOk)
                                {
                                    double valueReal = 0.0;
                                    bool isDoubleOk = (m_parseCultureInfo != null ? double.TryParse(cell.GetStringValue(CellValueFormatStrategy.None), NumberStyles.Number | NumberStyles.AllowExponent, m_parseCultureInfo, out valueReal) : double.TryParse(cell.GetStringValue(CellValueFormatStrategy.None), out valueReal));
                                    valueBool = (isDoubleOk ? valueReal != 0.0 : false);
                                }
                            }
                            break;
                    }
                }
                catch (Exception e)
                {
                    Logger?.LogException(e);
                }                
                return valueBool;
            }

            /// <summary>
            /// Converts any cell to a DateTime. Every fallback, whether from a boolean, an error,
            /// an empty or unknown cell or unparsable text, gives DateTime(0), the same value as
            /// the initial default.
            /// </summary>
            public DateTime GetCellDateTimeValue(int row, int column)
            {
                DateTime valueDT = new DateTime();
                try
                {
                    Cell cell = m_worksheet.Cells[row, column];
                    switch (cell.Type)
                    {
                        case CellValueType.IsDateTime: valueDT = cell.DateTimeValue; break;
                        // Treats the number as an OLE Automation date, so 1.5 becomes noon on 31
                        // December 1899. Values outside the allowed range throw, and the catch
                        // returns the default.
                        case CellValueType.IsNumeric: valueDT = DateTime.FromOADate(cell.DoubleValue); break;
                        case CellValueType.IsBool: valueDT = new DateTime(0); break;
                        case CellValueType.IsError:
                        case CellValueType.IsNull:
                        case CellValueType.IsUnknown: valueDT = new DateTime(0); break;
                        case CellValueType.IsString:
                            {
                                // With a parse culture, AssumeLocal marks zone-less text as local
                                // time; without one, the current culture's default parsing is
                                // used.
                                bool isOk = (m_parseCultureInfo != null ? DateTime.TryParse(cell.GetStringValue(CellValueFormatStrategy.None), m_parseCultureInfo, DateTimeStyles.AssumeLocal, out valueDT) : DateTime.TryParse(cell.GetStringValue(CellValueFormatStrategy.None), out valueDT));
                                if (!isOk) { valueDT = new DateTime(0); }
                            }
                            break;
                    }
                }
                catch (Exception e)
                {
                    Logger?.LogException(e);
                }                
                return valueDT;
            }

            /// <summary>
            /// Returns the numeric value and, when the cell's format section is numeric, its
            /// decimal places through formatDecimalPaces, which is otherwise null.
            /// </summary>
            public double GetCellPercentageValue(int row, int column, out int? formatDecimalPaces)
            {
                double valueReal = GetCellRealValue(row, column);
                formatDecimalPaces = null;
                try
                {
                    Aspose.Cells.Style cellStyle = m_worksheet.Cells[row, column].GetStyle();
                    // A non-zero Number is treated as a predefined format id; zero means the
                    // custom format string is parsed instead.
                    ExcelCellFormat excelCellFormat = ((cellStyle.Number != 0) ? new ExcelCellFormat((ExcelCellFormat.PredefinedFormats)cellStyle.Number) : new ExcelCellFormat(cellStyle.InvariantCustom));
                    // The section is picked by the sign of the value: 0.25 uses the positive
                    // section, -0.25 the negative one, and exactly 0 the zero section.
                    ExcelCellFormat.SectionFormat sectionFormat = (valueReal > 0.0 ? excelCellFormat.PositiveFormat : valueReal < 0.0 ? excelCellFormat.NegativeFormat : excelCellFormat.ZeroFormat);
                    if (sectionFormat is ExcelCellFormat.NumericFormat)
                    {
                        formatDecimalPaces = (sectionFormat as ExcelCellFormat.NumericFormat).DecimalPlaces;
                    }
                }
                catch (Exception e)
                {
                    Logger?.LogException(e);
                }                
                return valueReal;
            }

            /// <summary>
            /// Returns the numeric value and, when the section chosen by the value's sign is a
            /// currency format, a CurrencyFormat describing it; otherwise format stays null.
            /// </summary>
            public double GetCellCurrencyValue(int row, int column, out CurrencyFormat format)
            {
                double valueReal = GetCellRealValue(row, column);
                format = null;
                try
                {
                    Aspose.Cells.Style cellStyle = m_worksheet.Cells[row, column].GetStyle();
                    ExcelCellFormat excelCellFormat = ((cellStyle.Number != 0) ? new ExcelCellFormat((ExcelCellFormat.PredefinedFormats)cellStyle.Number) : new ExcelCellFormat(cellStyle.InvariantCustom));
                    ExcelCellFormat.SectionFormat sectionFormat = (valueReal > 0.0 ? excelCellFormat.PositiveFormat : valueReal < 0.0 ? excelCellFormat.NegativeFormat : excelCellFormat.ZeroFormat);
                    if (sectionFormat is ExcelCellFormat.CurrencyFormat)
                    {
                        ExcelCellFormat.CurrencyFormat posFormat = excelCellFormat.PositiveFormat as ExcelCellFormat.CurrencyFormat;
                        ExcelCellFormat.CurrencyFormat negFormat = excelCellFormat.NegativeFormat as ExcelCellFormat.CurrencyFormat;
                        ExcelCellFormat.CurrencyFormat cellFormat = sectionFormat as ExcelCellFormat.CurrencyFormat;
                        // Symbol and decimal places come from the chosen section. The positive and
                        // negative representations come from their own sections when those are
                        // currency formats, and from the chosen section otherwise. For -5 the
                        // negative section supplies the symbol and decimals.
                        format = new CurrencyFormat() { Symbol = cellFormat.Symbol, DecimalPaces = cellFormat.DecimalPlaces, PositiveRepresentation = (posFormat != null ? posFormat.PositiveRepresentation : cellFormat.PositiveRepresentation), NegativeRepresentation = (negFormat != null ? negFormat.NegativeRepresentation : cellFormat.NegativeRepresentation) };
                    }
                }
                catch (Exception e)
                {
                    Logger?.LogException(e);
                }                
                return valueReal;
            }

            // Colour methods

            public bool HasCellBackgroundColor(int row, int column)
            {
                return m_worksheet.Cells[row, column].GetStyle().ForegroundColor != System.Drawing.Color.Empty;
            }

            /// <summary>
            /// Returns the fill colour without checking it first. An unfilled cell yields whatever
            /// the style reports, which HasCellBackgroundColor compares against Color.Empty.
            /// </summary>
            public System.Drawing.Color GetCellBackgroundColor(int row, int column)
            {
                return m_worksheet.Cells[row, column].GetStyle().ForegroundColor;
            }

            private Worksheet m_worksheet;
            /// <summary>
            /// Culture used when parsing text cells as numbers or dates. The parsers check it for
            /// null and use the current culture in that case.
            /// </summary>
            private CultureInfo m_parseCultureInfo;
            /// <summary>
            /// Workbook path used to resolve relative file hyperlinks; empty when the reader was
            /// built from a stream that is not a FileStream.
            /// </summary>
            private string m_path = string.Empty;
        }

        #endregion // Internal classes

        

        /// <summary>
        /// Null until InitializeAsync succeeds and again after Dispose; the size properties and
        /// Sheets check it for null.
        /// </summary>
        protected Workbook m_workbook;
        /// <summary>
        /// Preferred over m_filePath when loading; set only by the stream constructor.
        /// </summary>
        protected Stream m_dataStream;
        /// <summary>
        /// Defaults to empty so that Path can fall back to the stream's file name.
        /// </summary>
        protected string m_filePath = string.Empty;
    }
}
