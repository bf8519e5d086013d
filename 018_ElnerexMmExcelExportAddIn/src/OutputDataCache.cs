using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

// ReSharper disable once CheckNamespace
namespace Elnerex.MmExcelExportAddIn
{
    /// <summary>
    /// Handles caching and output of task data for a MindManager document. 
    /// </summary>
    internal class OutputDataCache
    {
        private readonly LayoutType _layoutType;
        private readonly int _rowCount;
        private readonly int _columnCount;
        /// <summary>
        /// Width of the topic-level block, including the blank column 0. Task columns start at this
        /// index, and custom attribute columns follow them.
        /// </summary>
        private readonly int _baseColumnCount;
        private readonly bool _addHeader;
        private readonly bool _addTaskInfo;
        private readonly bool _addCustomProperties;
        private Dictionary<TaskData.TaskProperty, string> _taskHeaders;
        /// <summary>
        /// This order fixes both the task column order and the task header order. The list belongs
        /// to this instance, so removing Effort affects only this cache.
        /// </summary>
        private readonly List<TaskData.TaskProperty> _taskInfoColumns = new List<TaskData.TaskProperty>
        {
            TaskData.TaskProperty.Priority,
            TaskData.TaskProperty.Progress,
            TaskData.TaskProperty.StartDate,
            TaskData.TaskProperty.DueDate,
            TaskData.TaskProperty.Duration,
            TaskData.TaskProperty.Effort,
            TaskData.TaskProperty.Milestone,
            TaskData.TaskProperty.Resources
        };
        private string[,] _dataGrid;
        private CustomAttributeNames _customAttributeNames;

        #region Constructor

        /// <summary>
        /// Hidden because it is not valid to create this object without arguments.
        /// </summary>
        private OutputDataCache()
        {
        }

        /// <summary>
        /// Create an output cache object with the specified row and column capacities.
        /// </summary>
        /// <param name="exportSettings">The exportSettings for this export operation.</param>
        /// <param name="taskHeaders"></param>
        /// <param name="customAttributeNames"></param>
        /// <param name="rowCount">The row capacity for the cache.</param>
        /// <param name="columnCount">The column capacity for the cache.</param>
        public OutputDataCache(ExportSettings exportSettings, Dictionary<TaskData.TaskProperty, string> taskHeaders, CustomAttributeNames customAttributeNames, int rowCount, int columnCount)
        {
            _layoutType = exportSettings.LayoutType;
            _taskHeaders = taskHeaders;
            _addHeader = exportSettings.AddHeader;
            _addTaskInfo = exportSettings.AddTaskInfo;
            _addCustomProperties = exportSettings.AddCustomProperties;
            _customAttributeNames = customAttributeNames;
            _rowCount = rowCount;
            // Example: columnCount 4 with task info (8 columns, or 7 without Effort) and 3 custom
            // names gives a grid 4 + 8 + 3 = 15 columns wide.
            _baseColumnCount = _columnCount = columnCount;

            // size the dataGrid
            if(_addTaskInfo)
            {
                // Effort is removed before counting, so grid width, cell filling and header
                // writing all use the same list.
                if(!exportSettings.IncludeTaskEffort)
                {
                    _taskInfoColumns.Remove(TaskData.TaskProperty.Effort);
                }
                _columnCount += _taskInfoColumns.Count;
            }

            // Custom names widen the grid whenever the collection is non-null, whatever
            // _addCustomProperties says.
            if(_customAttributeNames != null)
            {
                _columnCount += _customAttributeNames.Count;
            }

            _dataGrid = new string[_rowCount, _columnCount];
        }

        #endregion

        #region Public methods
        /// <summary>
        /// Fill a block of the data grid with text for a particular topic.
        /// </summary>
        /// <param name="topicData">The topic data containing the text.</param>
        /// <param name="row">The row for the block.</param>
        /// <param name="column">The starting column for the block.</param>
        /// <param name="rowCount">The number of rows in the block.</param>
        public bool FillDataGridCells(TopicData topicData, int row, int column, int rowCount)
        {
            // A node without data leaves its cells null, which still counts as success.
            if (topicData == null)
            {
                return true;
            }
            try
            {
                // Quotes are doubled here because the writer wraps every non-null cell in quotes.
                string text = ConvertString(topicData.Text);
                _dataGrid[row, column] = text;
                
                // Add text to subsequent cells if we're using the PivotLayout.
                if(_layoutType == LayoutType.PivotLayout)
                {
                    // In the pivot layout the text fills every row the topic spans. Example: row 5
                    // with rowCount 3 fills rows 5, 6 and 7.
                    for (int i = 1; i < rowCount; i++)
                    {
                        _dataGrid[row + i, column] = text;
                    }
                }

                if (_addTaskInfo)
                {
                    // In the outlined layout every topic gets task cells. In other layouts only
                    // topics spanning zero rows (leaves) get them, on their own row.
                    if (_layoutType == LayoutType.OutlinedLayout || rowCount == 0)
                    {
                        if (_addTaskInfo && topicData.TaskData != null)
                        {
                            TaskData taskData = topicData.TaskData;

                            int taskColumn = _baseColumnCount;
                            for (int i = 0; i < _taskInfoColumns.Count; i++)
                            {
                                text = taskData.GetTaskPropertyString(_taskInfoColumns[i]);
                                // Only Resources has its quotes doubled. The other task properties
                                // are written exactly as GetTaskPropertyString returns them.
                                if (_taskInfoColumns[i] == TaskData.TaskProperty.Resources)
                                {
                                    text = ConvertString(text);
                                }
                                _dataGrid[row, taskColumn] = text;
                                taskColumn++;
                            }
                        }
                    }
                }
                
                if (_addCustomProperties)
                {
                    // The custom attribute offset must match the constructor: base columns, then
                    // task columns if included.
                    int attributeColumn = _baseColumnCount;
                    if (_addTaskInfo)
                    {
                        attributeColumn += _taskInfoColumns.Count;
                    }

                    if (topicData.CustomAttributes != null)
                    {
                        // Names are compared lower-cased. On one topic, the first attribute with a
                        // given name wins, and later ones differing only in case are skipped.
                        var namesOutput = new HashSet<string>();

                        foreach (KeyValuePair<string, string> customAttribute in topicData.CustomAttributes)
                        {
                            string lowerCaseAttributeName = customAttribute.Key.ToLower();
                            if(!namesOutput.Contains(lowerCaseAttributeName))
                            {
                                namesOutput.Add(lowerCaseAttributeName);
                                // Every lower-cased name seen in the export must be in
                                // _customAttributeNames. Any resulting exception is caught below
                                // and turns into false.
                                int i = _customAttributeNames.IndexOfName(lowerCaseAttributeName);
                                // A null value leaves the cell null, so that field is written
                                // empty.
                                _dataGrid[row, attributeColumn + i] = customAttribute.Value == null ? null : ConvertString(customAttribute.Value);
                            }
                        }
                    }
                }
            }
            catch (SystemException)
            {
                // Covers index errors when row or column falls outside the grid, and null text
                // passed to ConvertString.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Write the cached data to a .csv spreadsheet file.
        /// </summary>
        /// <param name="filePath">The path of the file to be written.</param>
        /// <param name="codePage">The code page with which to encode the data before writing.</param>
        /// <param name="fieldSeparator">The character to use as a field separator.</param>
        /// <param name="nodeLevelHeaderFormat">A string with a {0} format specifier for the level number.</param>
        public bool WriteDataToCsvFile(string filePath, int codePage, string fieldSeparator, string nodeLevelHeaderFormat)
        {
            bool success = true;
            // Column 0 is never written to the file or given a header.
            const int columnsWithNoData = 1;
            // In the outlined layout, row 0 holds only the root in column 0. Column 0 is skipped,
            // so that row would be blank and is skipped too.
            int firstRowNumber = this._layoutType == LayoutType.OutlinedLayout ? 1 : 0;
            StreamWriter outputFile = null;
            try
            {
                // An unknown code page throws here. The caller then gets false, and no file is
                // created.
                Encoding encoding = Encoding.GetEncoding(codePage);

                int excelVersion =  ExcelExportUtilities.GetExcelVersion();
                // When GetExcelVersion returns 0 or 12 or more, the code page is ignored and UTF-8
                // is used. A StreamWriter given Encoding.UTF8 writes a byte order mark.
                if (excelVersion == 0 || excelVersion >= 12)
                {
                    encoding = Encoding.UTF8;
                }

                // false overwrites any existing file.
                outputFile = new StreamWriter(filePath, false, encoding);

                if(_addHeader)
                {
                    // Level headers cover the base columns minus blank column 0. Example:
                    // _baseColumnCount 4 gives "Level 1" to "Level 3".
                    WriteHeaderRecord( outputFile, _baseColumnCount - columnsWithNoData,fieldSeparator, nodeLevelHeaderFormat  );
                }

                for (int row = firstRowNumber; row < _rowCount; row++)
                {
                    // Start from column 1 because column 0 is just blank.
                    for (int column = columnsWithNoData; column < _columnCount; column++)
                    {
                        string cellData = _dataGrid[row, column];
                        if (cellData != null)
                        {
                            // Non-null cells are always quoted, and their inner quotes were
                            // already doubled.
                            outputFile.Write("\"" + cellData + "\"");
                        }
                        // The separator follows every field, including the last, so each record
                        // ends with a separator.
                        outputFile.Write(fieldSeparator);
                    }
                    // CRLF is written regardless of the platform's newline.
                    outputFile.Write("\r\n");
                }
            }
            catch (SystemException)
            {
                success = false;
            }
            finally
            {
                if(outputFile != null)
                {
                    outputFile.Close();
                    // The writer is closed before deletion so the file is not held open. A file is
                    // removed only if it was actually opened.
                    if (!success)
                    {
                        // Bad output, so don't leave a corrupt file behind.
                        File.Delete(filePath);
                    }
                }
            }
            return success;
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Write the TaskInfo column headers to the export file.
        /// </summary>
        /// <param name="outputFile">The file in which to write the headers.</param>
        /// <param name="fieldSeparator"></param>
        private void WriteTaskInfoHeaders(StreamWriter outputFile,string fieldSeparator)
        {
            int taskServiceColumnCount = _taskInfoColumns.Count;
            for (int i = 0; i < taskServiceColumnCount; i++)
            {
                // _taskHeaders must hold every property in _taskInfoColumns. A missing key throws
                // KeyNotFoundException, which WriteDataToCsvFile catches, returning false. Task
                // headers are written unquoted.
                string header = _taskHeaders[_taskInfoColumns[i]];
                outputFile.Write(header + fieldSeparator);
            }
        }

        /// <summary>
        /// Write the custom attribute column headers to the export file.
        /// </summary>
        /// <param name="outputFile">The file in which to write the headers.</param>
        /// <param name="fieldSeparator"></param>
        private void WriteCustomAttributesHeaders(StreamWriter outputFile,string fieldSeparator)
        {
            // Each unique (case insensitive) name encourtered in the export is an entry in the column names collection.
            // If the names were sorted alphabetically, the columns would be in alphabetical order. But, the order of 
            // names in the collection  and the order to columns on the row is based on the parent to child order 
            // encountered in the export.
            
            string[] sortedNames = _customAttributeNames.GetNamesSortedByIndex();
            foreach (string name in sortedNames)
            {
                outputFile.Write("\""+ name + "\""+ fieldSeparator);
            }
        }

        /// <summary>
        /// Write the line of column headers to the export file.
        /// </summary>
        /// <param name="outputFile">The file in which to write the headers.</param>
        /// <param name="levelCount"></param>
        /// <param name="fieldSeparator"></param>
        /// <param name="levelColumnFormat"></param>
        private void WriteHeaderRecord(StreamWriter outputFile, int levelCount,string fieldSeparator, string levelColumnFormat)
        {
            if (!_addHeader)
            {
                return;
            }

            // There is one level column for the topic text. (Level i.) The data is right-aligned. The futher
            // out a topic is (higher level), the further to the right in the spreadsheet.

            for (int level = 0; level < levelCount; level++)
            {
                // Example: "Level {0}" with level 0 writes "Level 1".
                outputFile.Write(string.Format(levelColumnFormat, (level + 1)) + fieldSeparator);
            }

            if (_addTaskInfo)
            {
                WriteTaskInfoHeaders(outputFile,fieldSeparator);
            }

            if (_addCustomProperties && _customAttributeNames != null && _customAttributeNames.Count > 0)
            {
                WriteCustomAttributesHeaders(outputFile,fieldSeparator);
            }

            outputFile.Write("\r\n");
        }

        /// <summary>
        /// Replace speaking marks with pairs of speaking marks.
        /// </summary>
        /// <param name="sourceString">The original string.</param>
        /// <returns>The converted string</returns>
        private static string ConvertString(string sourceString)
        {
            return sourceString.Replace("\"", "\"\"");
        }

        #endregion
    }
}
