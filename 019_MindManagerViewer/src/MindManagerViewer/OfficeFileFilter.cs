/*
 * Holds save-dialog filter strings and registry keys for the Office document types, and picks a
 * filter from the installed version found in the registry. GetSaveDialogFilter builds the filter
 * string a save dialog shows. GetSaveFormat later takes that same string and the dialog's 1-based
 * filter index and returns a numeric save format code. The two must stay in step: a filter string
 * that GetSaveFormat does not recognise falls through to a default code. The presence flags are
 * static state set elsewhere. AxOfficeAllowedToUse reads them, and they are false until then.
 */
using Microsoft.Win32;

namespace MindManagerViewer
{
    public static class OfficeFileFilter
    {
        /// <summary>
        /// Each filter pairs a description with an extension pattern separated by "|". The position
        /// of a pair in the string is the filter index that GetSaveFormat switches on.
        /// </summary>
        public const string Word_2007_Filter = "Word Document (*.docx)|*.docx" +
                                                "|Word 97-2003 Document (*.doc)|*.doc" +
                                                "|Rich Text Format (*.rtf)|*.rtf";

        public const string Excel_2007_Filter = "Excel Workbook (*.xlsx)|*.xlsx";

        public const string Powerpoint_2007_Filter = "Powerpoint Document (*.pptx)|*.pptx" +
                                                        "|Powerpoint 97-2003 Document (*.ppt)|*.ppt";

        public const string Visio_Filter = "Visio Document (*.vsd)|*.vsd";

        public const string Word_2003_Filter = "Word Document (*.doc)|*.doc" +
                                                "|Rich Text Format (*.rtf)|*.rtf";

        public const string Excel_2003_Filter = "Excel Workbook (*.xls)|*.xls";

        public const string Powerpoint_2003_Filter = "Powerpoint Document (*.ppt)|*.ppt";

        public const string version2007 = "12.0";
        public const string version2003 = "11.0";

        /// <summary>
        /// Read from the local machine hive. The default value of each key holds the current
        /// versioned ProgID, such as the *_12_VALUE strings below.
        /// </summary>
        public const string REG_WORD_CUR_VERSION = @"Software\Classes\Word.Application\CurVer";
        public const string REG_EXCEL_CUR_VERSION = @"Software\Classes\Excel.Application\CurVer";
        public const string REG_POWERPOINT_CUR_VERSION = @"Software\Classes\PowerPoint.Application\CurVer";
        public const string REG_VISIO_CUR_VERSION = @"Software\Classes\Visio.Application\CurVer";

        public const string WORD_12_VALUE = "Word.Application.12";
        public const string WORD_11_VALUE = "Word.Application.11";
        public const string WORD_10_VALUE = "Word.Application.10";
        public const string EXCEL_12_VALUE = "Excel.Application.12";
        public const string EXCEL_11_VALUE = "Excel.Application.11";
        public const string EXCEL_10_VALUE = "Excel.Application.10";
        public const string POWERPOINT_12_VALUE = "PowerPoint.Application.12";
        public const string POWERPOINT_11_VALUE = "PowerPoint.Application.11";
        public const string POWERPOINT_10_VALUE = "PowerPoint.Application.10";
        public const string VISIO_12_VALUE = "Visio.Application.12";
        public const string VISIO_11_VALUE = "Visio.Application.11";
        public const string VISIO_10_VALUE = "Visio.Application.10";

        public const string GENERAL_PROGID_WORD = "Word.Application";
        public const string GENERAL_PROGID_EXCEL = "Excel.Application";
        public const string GENERAL_PROGID_POWERPOINT = "PowerPoint.Application";
        public const string GENERAL_PROGID_VISIO = "Visio.Application";


        
        /// <summary>
        /// Default false; AxOfficeAllowedToUse allows nothing for a type until its flag is set to
        /// true.
        /// </summary>
        public static bool IsWordPresentIsSystem = false;
        public static bool IsVisioPresentInSystem = false;
        public static bool IsExcelPresentInSystem = false;
        public static bool IsPowerPointPresentInSystem = false;

        /// <summary>
        /// The filter string returned here is what GetSaveFormat later compares against, so both
        /// must use the same constants. A missing version key reads as no version, which picks the
        /// older filter. Unlisted types give null.
        /// </summary>
        public static string GetSaveDialogFilter(DocType fileType)
        {
            string saveFilter = null;
            string curVersionStr = null;

            if (fileType == DocType.MSWordDocument)
            {
                RegistryKey curVersionKey = Registry.LocalMachine.OpenSubKey(REG_WORD_CUR_VERSION);                
                curVersionStr = curVersionKey != null ? curVersionKey.GetValue(string.Empty) as string : null;
                
                // The versioned ProgID strings are compared as text. "Word.Application.12" sorts
                // after the ".11" value and picks the newer filter, while ".11" or ".10" picks the
                // older one.
                if (string.Compare(curVersionStr, WORD_11_VALUE) > 0)
                {
                    saveFilter = Word_2007_Filter;
                }
                else
                {
                    saveFilter = Word_2003_Filter;
                }
            }           
            else if (fileType == DocType.MSExcelDocument)
            {
                RegistryKey curVersionKey = Registry.LocalMachine.OpenSubKey(REG_EXCEL_CUR_VERSION);
                curVersionStr = curVersionKey != null ? curVersionKey.GetValue(string.Empty) as string : null;

                if (string.Compare(curVersionStr, EXCEL_11_VALUE) > 0)
                {
                    saveFilter = Excel_2007_Filter;
                }
                else
                {
                    saveFilter = Excel_2003_Filter;
                }
            }
            else if (fileType == DocType.MSPowerpointDocument)
            {
                RegistryKey curVersionKey = Registry.LocalMachine.OpenSubKey(REG_POWERPOINT_CUR_VERSION);
                curVersionStr = curVersionKey != null ? curVersionKey.GetValue(string.Empty) as string : null;

                if (string.Compare(curVersionStr, POWERPOINT_11_VALUE) > 0)
                {
                    saveFilter = Powerpoint_2007_Filter;
                }
                else
                {
                    saveFilter = Powerpoint_2003_Filter;
                }
            }
            else if (fileType == DocType.MSVisioDocument)
            {
                // The version is read but not used; Visio always gets the single Visio filter.
                RegistryKey curVersionKey = Registry.LocalMachine.OpenSubKey(REG_VISIO_CUR_VERSION);
                curVersionStr = curVersionKey != null ? curVersionKey.GetValue(string.Empty) as string : null;

                saveFilter = Visio_Filter;
            }
            return saveFilter;
        }


        /// <summary>
        /// Maps the filter string and 1-based filter index to a save format code. The same
        /// extension gets the same code under either Word filter: .doc gives 0 and .rtf gives 6,
        /// whether they are entries 2 and 3 or 1 and 2. Types not handled here give 0, and so does
        /// a Word filter string that matches neither Word constant.
        /// </summary>
        public static int GetSaveFormat(DocType fileType, string filterString, int selectedFilterIndex)
        {
            int save = 0;

            if (fileType == DocType.MSWordDocument)
            {
                if (string.Compare(filterString, Word_2007_Filter) == 0)
                {
                    switch (selectedFilterIndex)
                    {
                        case 1:
                            save = 16;
                            break;
                        case 2:
                            save = 0;
                            break;
                        case 3:
                            save = 6;
                            break;
                        default:
                            save = 0;
                            break;
                    }
                }
                else if (string.Compare(filterString, Word_2003_Filter) == 0)
                {
                    switch (selectedFilterIndex)
                    {
                        case 1:
                            save = 0;
                            break;
                        case 2:
                            save = 6;
                            break;
                        default:
                            save = 0;
                            break;
                    }
                }
            }
            else if (fileType == DocType.MSExcelDocument)
            {
                // Only an exact match with the older Excel filter gives -4143; any other string,
                // unrecognised ones included, gives 51.
                save = string.Compare(filterString, Excel_2003_Filter) == 0 ? -4143 : 51;
            }
            else if (fileType == DocType.MSVisioDocument)
            {
                save = 1;
            }
            else if (fileType == DocType.MSPowerpointDocument)
            {
                // With the newer PowerPoint filter, index 1 (.pptx) gives 11 and every other index
                // gives 1. The older filter always gives 1, and an unrecognised filter string
                // leaves 0.
                if (string.Compare(filterString, Powerpoint_2007_Filter) == 0)
                {
                    switch (selectedFilterIndex)
                    {
                        case 1:
                            save = 11;
                            break;
                        case 2:
                            save = 1;
                            break;
                        default:
                            save = 1;
                            break;
                    }
                }
                else if (string.Compare(filterString, Powerpoint_2003_Filter) == 0)
                {
                    switch (selectedFilterIndex)
                    {
                        case 1:
                            save = 1;
                            break;
                        default:
                            save = 1;
                            break;
                    }
                }
            }

            return save;
        }

        /// <summary>
        /// True only when the URL's file type is one of the four Office types and that
        /// application's presence flag is set. Every other type gives false.
        /// </summary>
        public static bool AxOfficeAllowedToUse(string url)
        {
            bool allowed = false;

            DocType type = url.GetFileType();

            switch (type)
            {
                case DocType.MSWordDocument:
                    if (OfficeFileFilter.IsWordPresentIsSystem)
                    {
                        allowed = true;
                    }
                    break;
                case DocType.MSExcelDocument:
                    if (OfficeFileFilter.IsExcelPresentInSystem)
                    {
                        allowed = true;
                    }
                    break;
                case DocType.MSPowerpointDocument:
                    if (OfficeFileFilter.IsPowerPointPresentInSystem)
                    {
                        allowed = true;
                    }
                    break;
                case DocType.MSVisioDocument:
                    if (OfficeFileFilter.IsVisioPresentInSystem)
                    {
                        allowed = true;
                    }
                    break;
            }

            return allowed;
        }
    }

}
