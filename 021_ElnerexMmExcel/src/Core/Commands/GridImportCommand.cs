/*
 * Imports a rectangular block of spreadsheet cells into a mind map as a tree of topics. The nested
 * calculator maps sheet rows and columns to grid coordinates, where X picks a layout column and Y
 * walks the records, following the orientation and the absolute or relative reference model.
 * ExecuteAsync first builds an in-memory ImportTopicsTree level by level and row by row. It then
 * replays that tree into the map inside an async transaction, clearing the root topic and writing
 * subtopics depth-first. Both phases advance one shared progress counter set up by InitProgress,
 * and on x86 or unknown architectures the transaction is committed every 500 topics.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Elnerex.AddInLibrary;
using Elnerex.AddInLibrary.Data;
using static Elnerex.AddInLibrary.Data.TopicData;
using Elnerex.Data;
using Elnerex.IO.Grid;
using Elnerex.IO.Grid.Excel;
using Elnerex.IO.Log;
using Elnerex.MmExcel.AddIn;
using Elnerex.MmExcel.Core.ImportViews;
using Elnerex.MmExcel.Properties;
using Elnerex.UI;

namespace Elnerex.MmExcel.Core.Commands
{
	internal class GridImportCommand: CommandBase
	{
		/// <summary>
		/// The cell calculator is built here from the reader and settings, so the working range is
		/// fixed for the command's lifetime and reflects the grid size at construction time.
		/// </summary>
		internal GridImportCommand(IWorkbookReader workbookReader, IGridReader gridReader, ITopicWriter rootTopic, IMapWriter mapWriter, ImportSettings settings)
		{
			m_workbook = workbookReader;
			m_reader = gridReader;
			m_writer = mapWriter;
			m_settings = settings;
			m_rootTopic = rootTopic;
			m_calculator = new CellIndexCalcualtor(m_reader, m_settings.Layout.Orientation, m_settings.Source.Range);
		}

		/// <summary>
		/// Progress is reported through these events: a total step count first, then clamped step
		/// positions with the topic text, then an end notification.
		/// </summary>
		internal delegate void ProgressStartHandler(int stepsCount);
		internal delegate void ProgressHandler(int step, string stepMessage);
		internal delegate void ProgressEndHandler();
		/// <summary>
		/// Raised after each intermediate transaction commit made by FillTopicAsync once the topic
		/// limit is reached.
		/// </summary>
		internal delegate void CommitHandler();

		internal event ProgressStartHandler ProgressStart;
		internal event ProgressHandler Progress;
		internal event ProgressEndHandler ProgressEnd;
		internal event CommitHandler Commit;

		internal IApplication Application { get; set; }
		internal ITempFileCollection TempCollection { get; set; }
		internal string TempDirectory => GetTempDirectory();
		/// <summary>
		/// True once at least one intermediate commit has happened during the last ExecuteAsync,
		/// meaning the import can no longer be rolled back as a single transaction.
		/// </summary>
		internal bool IsRollbackDeltaLimitReached => m_rollbackDeltaLimitReached;
		internal bool SaveSettings { get; set; } = true;
		internal bool BlockMapRedrawing { get; set; } = true;

		/// <summary>
		/// Builds the topic tree and then writes it into the map. With no levels or a
		/// non-normalized working range nothing happens and the result stays true. The writer must
		/// also be an IMapReader or the import reports false. Cancellation is rethrown, but the
		/// finally block still marks the root topic, so a canceled or failed run leaves
		/// ImportCanceled and a successful one leaves ImportFinished.
		/// </summary>
		internal override async Task<bool> ExecuteAsync(CancellationToken cancellationToken)
		{
			var res = true;

			try
			{
				// Reset on every run so IsRollbackDeltaLimitReached only reflects commits made by
				// this execution.
				m_rollbackDeltaLimitReached = false;

				var layout = m_settings.Layout;

				if (layout.Levels.Any())
				{
					var workingRange = m_calculator.WorkingRange;

					if (workingRange.Normalized)
					{
						// Progress is sized for both phases, tree building and map filling,
						// because buildTreeOnly is false.
						InitProgress(workingRange, buildTreeOnly: false);

						res = m_writer is IMapReader;
						if (res)
						{
							var tree = await BuildTreeAsync(layout, workingRange, cancellationToken);
							res = tree != null;

							if (res)
							{
								res = await FillMapAsync(tree, m_rootTopic, cancellationToken);
							}
						}

						if (res)
						{
							FinishProgress();
						}
					}
				}
			}
			catch (OperationCanceledException)
			{
				res = false;
				throw;
			}
			catch (Exception exc)
			{
				Logger?.LogException(exc);
				res = false;
			}
			finally
			{
				// Runs for success, failure and cancellation alike, so the root topic's state
				// always records the outcome whenever a root topic was supplied.
				if (m_rootTopic != null)
				{
					SetRootTopicState(m_rootTopic, res ? BusinessVariations.ImportFinished : BusinessVariations.ImportCanceled);
				}

				if (!res)
				{
					Logger?.LogError("Import was unsuccessful.");
				}
			}

			return res;
		}

		/// <summary>
		/// Builds only the in-memory tree, without touching the map. Progress is sized for a single
		/// pass. Any non-cancellation exception is logged and turns into a null result, which
		/// callers must check.
		/// </summary>
		internal async Task<ImportTopicsTree> BuildTreeAsync(CancellationToken cancellationToken)
		{
			ImportTopicsTree res = null;

			try
			{
				var layout = m_settings.Layout;

				if (layout.Levels.Any())
				{
					var workingRange = m_calculator.WorkingRange;

					if (workingRange.Normalized)
					{
						InitProgress(workingRange, buildTreeOnly: true);

						res = await BuildTreeAsync(layout, workingRange, cancellationToken);

						FinishProgress();
					}
				}
			}
			catch (OperationCanceledException)
			{
				throw;
			}
			catch (Exception exc)
			{
				Logger?.LogException(exc);
				res = null;
			}
			finally
			{
				if (res == null)
				{
					Logger?.LogError("Import Tree creating was unsuccessful.");
				}
			}

			return res;
		}

		/// <summary>
		/// Picks the first selected topic or the visible central topic. Returns null when nothing
		/// is selected or when the chosen topic does not implement ITopicWriter.
		/// </summary>
		internal static ITopicWriter GetRootTopic(IMapReader mapReader, bool useSelectedTopicAsRoot)
		{
			ITopicWriter rootTopic = null;

			if (useSelectedTopicAsRoot)
			{
				var selectedTopics = mapReader.SelectedTopics;
				if (selectedTopics.Any())
				{
					rootTopic = selectedTopics.FirstOrDefault() as ITopicWriter;
				}
			}
			else
			{
				rootTopic = mapReader.VisibleCentralTopic as ITopicWriter;
			}

			return rootTopic;
		}

		internal static bool SetRootTopicBusinessType(ITopicWriter topicWriter)
		{
			var rootTopic = new ExcelImportBussinessTopic(topicWriter);
			return rootTopic.SetupImportBusinessType();
		}

		internal static bool SetRootTopicState(ITopicWriter topicWriter, BusinessVariations variation)
		{
			var rootTopic = new ExcelImportBussinessTopic(topicWriter);
			return rootTopic.SetupImportBusinessVariation(variation);
		}

		/// <summary>
		/// Translates between sheet coordinates and grid coordinates. In Vertical orientation grid
		/// X is the sheet column and Y the row; in Horizontal orientation they are swapped. All
		/// ranges here are in grid coordinates.
		/// </summary>
		internal class CellIndexCalcualtor
		{
			internal CellIndexCalcualtor(IGridReader reader, GridOrientation orientation, ImportSource.ImportRange importRange)
			{
				Orientation = orientation;
				// A missing import range falls back to absolute references and, through the empty
				// string below, to the whole used grid.
				Model = importRange?.ReferenceModel ?? CellReferenceModel.Absolute;
				MaxRange = CalculateMaxRange(reader, orientation);
				AbsoluteWorkingRange = CalculateAbsoluteWorkingRange(importRange?.Range ?? string.Empty, MaxRange, orientation);
				WorkingRange = CalculateWorkingRange(AbsoluteWorkingRange, Model);
			}

			internal GridOrientation Orientation { get; private set; }
			internal CellReferenceModel Model { get; private set; }
			internal GridCellRange MaxRange { get; private set; }
			internal GridCellRange AbsoluteWorkingRange { get; private set; }
			internal GridCellRange WorkingRange { get; private set; }

			/// <summary>
			/// With relative references the cell is first shifted by the absolute working range's
			/// origin, which turns a zero-based relative index back into a sheet position, and then
			/// the axes are swapped according to the orientation.
			/// </summary>
			internal void CellToRowColumn(GridCellIndex cell, out int row, out int column)
			{
				if (Model == CellReferenceModel.Relative)
				{
					cell.Offset(AbsoluteWorkingRange.Left, AbsoluteWorkingRange.Top);
				}

				CalculateCellRowColumn(cell, Orientation, out row, out column);
			}

			/// <summary>
			/// Returns the sheet label of the line a grid cell sits on: the column name in Vertical
			/// orientation and the row name in Horizontal orientation. Any other orientation yields
			/// an empty string.
			/// </summary>
			internal string CellColumnName(GridCellIndex cell)
			{
				var name = string.Empty;

				var r = 0;
				var c = 0;
				CellToRowColumn(cell, out r, out c);

				switch (Orientation)
				{
					case GridOrientation.Vertical:
						name = ExcelUtils.ColumnName(c);
						break;
					case GridOrientation.Horizontal:
						name = ExcelUtils.RowName(r);
						break;
				}

				return name;
			}

			private static void CalculateCellRowColumn(int x, int y, GridOrientation orientation, out int row, out int column)
			{
				switch (orientation)
				{
					case GridOrientation.Vertical:
						column = x;
						row = y;
						break;
					case GridOrientation.Horizontal:
						column = y;
						row = x;
						break;
					// Unknown orientations collapse to the origin rather than throwing.
					default:
						column = 0;
						row = 0;
						break;
				}
			}

			private static void CalculateCellRowColumn(GridCellIndex cell, GridOrientation orientation, out int row, out int column)
			{
				CalculateCellRowColumn(cell.X, cell.Y, orientation, out row, out column);
			}

			/// <summary>
			/// Inverse of CalculateCellRowColumn. For example, row 9 and column 3 give X 3, Y 9
			/// when Vertical and X 9, Y 3 when Horizontal.
			/// </summary>
			private static void CalculateCellIndex(int row, int column, GridOrientation orientation, out int x, out int y)
			{
				switch (orientation)
				{
					case GridOrientation.Vertical:
						x = column;
						y = row;
						break;
					case GridOrientation.Horizontal:
						y = column;
						x = row;
						break;
					default:
						x = 0;
						y = 0;
						break;
				}
			}

			private static GridCellIndex CalculateCellIndex(int row, int column, GridOrientation orientation)
			{
				int x;
				int y;
				CalculateCellIndex(row, column, orientation, out x, out y);
				return new GridCellIndex(x, y);
			}

			/// <summary>
			/// The full used grid, as zero-based inclusive corners. A Vertical sheet with 5 columns
			/// and 100 rows gives (0,0)-(4,99). An empty sheet clamps to (0,0)-(0,0) because of
			/// Math.Max.
			/// </summary>
			private static GridCellRange CalculateMaxRange(IGridReader reader, GridOrientation orientation)
			{
				var maxRange = new GridCellRange();

				switch (orientation)
				{
					case GridOrientation.Vertical:
						maxRange = new GridCellRange(0, 0, Math.Max(reader.ColumnsCount - 1, 0), Math.Max(reader.RowsCount - 1, 0));
						break;
					case GridOrientation.Horizontal:
						maxRange = new GridCellRange(0, 0, Math.Max(reader.RowsCount - 1, 0), Math.Max(reader.ColumnsCount - 1, 0));
						break;
				}

				return maxRange;
			}

			/// <summary>
			/// Parses the user's range into sheet indices, converts both corners into grid
			/// coordinates and clips the result to the maximum range. When the text is empty,
			/// cannot be parsed or lies fully outside the grid, the whole maximum range is used
			/// instead.
			/// </summary>
			private static GridCellRange CalculateAbsoluteWorkingRange(string importRange, GridCellRange maxRange, GridOrientation orientation)
			{
				var absoluteWorkingRange = new GridCellRange();

				var defined = false;
				if (!string.IsNullOrEmpty(importRange))
				{
					var top = 0;
					var left = 0;
					var bottom = 0;
					var right = 0;
					if (ExcelUtils.RangeIndices(importRange, out left, out top, out right, out bottom))
					{
						// Corners are converted separately. Left 1, top 1, right 3, bottom 9
						// become (1,1)-(3,9) when Vertical and (1,1)-(9,3) when Horizontal.
						absoluteWorkingRange = new GridCellRange(CalculateCellIndex(top, left, orientation), CalculateCellIndex(bottom, right, orientation));

						if (GridCellRange.HasIntersection(absoluteWorkingRange, maxRange))
						{
							absoluteWorkingRange = GridCellRange.Intersect(GridCellRange.Normalize(absoluteWorkingRange), maxRange);
							defined = true;
						}
					}
				}

				if (!defined)
				{
					absoluteWorkingRange = maxRange;
				}

				return absoluteWorkingRange;
			}

			/// <summary>
			/// Relative references move the range to the origin while keeping its size, so an
			/// absolute (2,5)-(6,20) becomes (0,0)-(4,15). Absolute references keep the range
			/// unchanged.
			/// </summary>
			private static GridCellRange CalculateWorkingRange(GridCellRange absoluteRange, CellReferenceModel model)
			{
				return model == CellReferenceModel.Relative
					? new GridCellRange(0, 0, absoluteRange.Right - absoluteRange.Left, absoluteRange.Bottom - absoluteRange.Top)
					: absoluteRange;
			}
		}

		private int m_progressStepCount;
		private int m_progressStep;

		/// <summary>
		/// Counts one step per level per data row. The header row is excluded when it lies inside
		/// the range. Full imports count twice, once for building and once for filling, plus two
		/// service steps. For example, 3 levels and 10 rows with a header give 3*9*2+2 = 56 steps.
		/// </summary>
		private void InitProgress(GridCellRange workingRange, bool buildTreeOnly)
		{
			var headerIndex = m_settings.HeaderGridIndex;
			var levelsCount = m_settings.Layout.Levels.Count();
			var rowsCount = (headerIndex >= workingRange.Top && headerIndex < workingRange.Bottom) ? workingRange.Height - 1 : workingRange.Height;
			var fillTopicsCount = levelsCount * rowsCount * (buildTreeOnly ? 1 : 2);

			var serviceStepsCount = 2;

			m_progressStepCount = fillTopicsCount + serviceStepsCount;
			m_progressStep = 0;

			ProgressStart?.Invoke(m_progressStepCount);
		}

		/// <summary>
		/// The reported step is clamped to the total, so extra advances never report past 100
		/// percent.
		/// </summary>
		private void NextProgressStep(int stepsCount = 1, string message = null)
		{
			m_progressStep += stepsCount;
			Progress?.Invoke(Math.Min(m_progressStep, m_progressStepCount), message ?? string.Empty);
		}

		private void FinishProgress()
		{
			ProgressEnd?.Invoke();
		}

		/// <summary>
		/// Runs synchronously and returns a completed task. For each level in layout order it walks
		/// every row of the working range at that level's grid column, skipping the header row and,
		/// when asked, empty cells. Each row yields a node that gathers its data columns and is
		/// attached to a parent from the previous processed level that owns a cell on the same row.
		/// </summary>
		private Task<ImportTopicsTree> BuildTreeAsync(ImportLayout layout, GridCellRange workingRange, CancellationToken cancellationToken)
		{
			var tree = new ImportTopicsTree();
			var headerIndex = m_settings.HeaderGridIndex;

			// Holds the nodes of the last level that lay inside the working range. A level whose
			// column is outside the range leaves this unchanged, so the next level attaches to the
			// earlier one.
			var parentNodes = new List<ImportTopicsTree.Node>() { tree.Root };
			layout.Levels.ForEach((level, levelIndex) =>
			{
				var topicCellStart = new GridCellIndex(level.GridIndex, workingRange.Top);
				var contains = workingRange.Contains(topicCellStart);
				if (contains)
				{
					var topicNodes = new List<ImportTopicsTree.Node>();

					foreach (var y in Enumerable.Range(0, workingRange.Height))
					{
						var topicCell = GridCellIndex.Offset(topicCellStart, 0, y);

						var headerRow = topicCell.Y == headerIndex;
						if (!headerRow && (!level.SkipEmptyCells || IsCellNonEmpty(topicCell)))
						{
							var node = new ImportTopicsTree.Node();
							node.Data.Level = levelIndex;
							node.Data.Text = ReadTopicText(topicCell);
							node.Cells.Add(topicCell);

							// Data columns are read from the same row as the topic cell, and their
							// headers from the header row in the same grid column.
							level.Data?.ForEach(data =>
							{
								var dataCell = new GridCellIndex(data.GridIndex, workingRange.Top + y);
								var headerCell = new GridCellIndex(data.GridIndex, headerIndex);

								if (workingRange.Contains(dataCell))
								{
									// Properties and topic columns keep this true, so their cells
									// are recorded even when empty. Notes, dates and links record
									// their cell only when it holds a value.
									var cellIsNonEmpty = true;

									switch (data.Type)
									{
										case ImportColumnType.Property:
											node.Data.Properties.Add(ReadProperty(dataCell, headerCell, data as ImportLayout.PropertyColumn));
											break;
										case ImportColumnType.Note:
											cellIsNonEmpty = IsCellNonEmpty(dataCell);
											if (cellIsNonEmpty)
											{
												node.Data.Notes.Add(ReadNote(dataCell, headerCell, data as ImportLayout.NoteColumn));
											}
											break;
										case ImportColumnType.TaskStartDate:
										case ImportColumnType.TaskDueDate:
											cellIsNonEmpty = IsCellNonEmpty(dataCell);
											if (cellIsNonEmpty)
											{
												var date = ReadTaskDate(dataCell, headerCell, data as ImportLayout.TaskDateColumn);
												// A default DateTime is treated as no date, so the
												// task field stays unset.
												if (date != default(DateTime))
												{
													if (data.Type == ImportColumnType.TaskStartDate)
													{
														node.Data.Task.StartDate = date;
													}
													else
													{
														node.Data.Task.DueDate = date;
													}
												}
											}
											break;
										case ImportColumnType.Link:
											cellIsNonEmpty = IsCellNonEmpty(dataCell);
											if (cellIsNonEmpty)
											{
												var hyperlink = ReadHyperlink(dataCell, headerCell, data as ImportLayout.HyperlinkColumn);
												if (hyperlink != null)
												{
													node.Data.Hyperlinks.Add(hyperlink);
												}
											}
											break;
										case ImportColumnType.Topic:
											break;
									}

									// These cells are used later to find children, which look for
									// a parent owning the cell in the parent level's column on
									// their own row.
									if (cellIsNonEmpty && !node.HasCell(dataCell))
									{
										node.Cells.Add(dataCell);
									}
								}
							});

							NextProgressStep(1, node.Data.Text);
							cancellationToken.ThrowIfCancellationRequested();

							// For the first level the only candidate is the tree root. TakeWhile
							// yields the root only when it heads the list, and later levels fall
							// through to the row-matching search.
							var parent = parentNodes.TakeWhile(n => n.IsRoot).FirstOrDefault();
							if (parent == null)
							{
								// The parent is the node whose own level column contains a cell on
								// this row. If the parent row was skipped, for example because it
								// was empty, no parent matches and the node is dropped.
								parent = parentNodes.FirstOrDefault(n =>
								{
									var prevLevel = layout.Levels.ElementAtOrDefault(n.Data.Level);
									var found = prevLevel != null;

									if (found)
									{
										var cell = new GridCellIndex(prevLevel.GridIndex, topicCell.Y);
										found = n.HasCell(cell);
									}

									return found;
								});
							}

							if (parent != null)
							{
								// When duplicates are not allowed, a node with equal data under
								// the same parent absorbs this row's cells instead of adding a
								// sibling. Those merged cells let later rows' children still find
								// it as their parent.
								var duplicatedNode = level.AllowDuplicates ? null : topicNodes.FirstOrDefault(n => ReferenceEquals(n.Parent, parent) && n.EqualsData(node.Data));

								if (duplicatedNode == null)
								{
									node.Parent = parent;
									parent.SubNodes.Add(node);
									topicNodes.Add(node);
								}
								else
								{
									duplicatedNode.Cells = duplicatedNode.Cells.Union(node.Cells).ToList();
								}
							}
						}
					}

					parentNodes = topicNodes;
				}

				return contains;
			});

			return Task.FromResult(tree);
		}

		/// <summary>
		/// Error cells count as empty, just like blank ones.
		/// </summary>
		private bool IsCellNonEmpty(GridCellIndex cell)
		{
			var r = 0;
			var c = 0;
			m_calculator.CellToRowColumn(cell, out r, out c);

			var cellType = m_reader.GetCellValueType(r, c);
			return cellType != GridValueType.Empty
				&& cellType != GridValueType.Error;
		}

		private string ReadTopicText(GridCellIndex cell)
		{
			var r = 0;
			var c = 0;
			m_calculator.CellToRowColumn(cell, out r, out c);
			return m_reader.GetCellTextValue(r, c);
		}

		/// <summary>
		/// The property name comes from the header cell text and falls back to a resource title
		/// when it is blank. The value is read according to the column format. Empty or error cells
		/// leave Value unset for every format except Priority and FilePath, which can still take a
		/// value from cell formatting or a hyperlink.
		/// </summary>
		private Property ReadProperty(GridCellIndex dataCell, GridCellIndex headerCell, ImportLayout.PropertyColumn data)
		{
			var row = 0;
			var column = 0;
			m_calculator.CellToRowColumn(dataCell, out row, out column);

			var headerRow = 0;
			var headerColumn = 0;
			m_calculator.CellToRowColumn(headerCell, out headerRow, out headerColumn);

			var res = new Property()
			{
				Name = m_reader.GetCellTextValue(headerRow, headerColumn),
				Format = data.Format,
			};

			if (string.IsNullOrEmpty(res.Name?.Trim()))
			{
				res.Name = Resources.ColumnTitle_Property;
			}

			var cellType = m_reader.GetCellValueType(row, column);

			switch (data.Format)
			{
				case PropertyFormat.Text:
				case PropertyFormat.Duration:
				case PropertyFormat.Rating:
				case PropertyFormat.Cost:
				case PropertyFormat.Number:
					if (cellType != GridValueType.Empty && cellType != GridValueType.Error)
					{
						// A hyperlink other than the _Email type takes precedence over the
						// displayed text. File links are resolved against the workbook's
						// directory.
						if (m_reader.HasCellHyperlinkValue(row, column) && ExcelUtils.GetHyperLinkType(m_reader.GetCellHyperlinkValue(row, column)) != HyperLinkType._Email)
						{
							var hyperlink = m_reader.GetCellHyperlinkValue(row, column);
							if (ExcelUtils.GetHyperLinkType(hyperlink) == HyperLinkType._File)
							{
								string fullPathHyperlink;
								FileUtilities.TryMakeFullPath(Path.GetDirectoryName(m_workbook.Path), hyperlink, out fullPathHyperlink);
								hyperlink = fullPathHyperlink;
							}
							res.Value = hyperlink;
						}
						else
						{
							res.Value = m_reader.GetCellTextValue(row, column);
						}
					}
					break;
				case PropertyFormat.Priority:
					{
						// An explicit background color is used even when the cell is empty.
						// Otherwise the cell text is parsed as an HTML color, and a parse failure
						// leaves Value unset. The color is stored as an ARGB integer.
						Color cellBackground = Color.Empty;
						var fillCellBackground = true;
						if (m_reader.HasCellBackgroundColor(row, column))
						{
							cellBackground = m_reader.GetCellBackgroundColor(row, column);
						}
						else
						{
							try
							{
								fillCellBackground = cellType != GridValueType.Empty && cellType != GridValueType.Error;
								if (fillCellBackground)
								{
									cellBackground = ColorTranslator.FromHtml(m_reader.GetCellTextValue(row, column));
								}
							}
							catch (Exception)
							{
								fillCellBackground = false;
							}
						}

						if (fillCellBackground)
						{
							res.Value = cellBackground.ToArgb();
						}
					}
					break;
				case PropertyFormat.Date:
					if (cellType != GridValueType.Empty && cellType != GridValueType.Error)
					{
						res.Value = m_reader.GetCellDateTimeValue(row, column).Date;
					}
					break;
				case PropertyFormat.TimeOfDay:
					if (cellType != GridValueType.Empty && cellType != GridValueType.Error)
					{
						// Only the time of day is kept, anchored on DataUtils.MinimumTime.
						res.Value = DataUtils.MinimumTime + m_reader.GetCellDateTimeValue(row, column).TimeOfDay;
					}
					break;
				case PropertyFormat.DateTime:
					if (cellType != GridValueType.Empty && cellType != GridValueType.Error)
					{
						// A cell typed as a bare time is anchored the same way as TimeOfDay,
						// rather than stored as a full date and time.
						if (cellType == GridValueType.TimeOfDay)
						{
							res.Value = DataUtils.MinimumTime + m_reader.GetCellDateTimeValue(row, column).TimeOfDay;
						}
						else
						{
							res.Value = m_reader.GetCellDateTimeValue(row, column);
						}
					}
					break;
				case PropertyFormat.Flag:
					if (cellType != GridValueType.Empty && cellType != GridValueType.Error)
					{
						res.Value = m_reader.GetCellBooleanValue(row, column);
					}
					break;
				case PropertyFormat.Integer:
					if (cellType != GridValueType.Empty && cellType != GridValueType.Error)
					{
						res.Value = m_reader.GetCellIntegerValue(row, column);
					}
					break;
				case PropertyFormat.Real:
					if (cellType != GridValueType.Empty && cellType != GridValueType.Error)
					{
						res.Value = m_reader.GetCellRealValue(row, column);
					}
					break;
				case PropertyFormat.Currency:
					if (cellType != GridValueType.Empty && cellType != GridValueType.Error)
					{
						CurrencyFormat currencyFormat = null;
						// Currency formatting is copied onto the property only when the reader
						// reports a format.
						res.Value = m_reader.GetCellCurrencyValue(row, column, out currencyFormat);

						if (currencyFormat != null)
						{
							res.FormattingOptions = new Property.CurrencyFormattingOptions
							{
								CurrencySymbol = currencyFormat.Symbol,
								DecimalPlaces = currencyFormat.DecimalPaces,
								PositiveRepresentation = currencyFormat.PositiveRepresentation,
								NegativeRepresentation = currencyFormat.NegativeRepresentation,
							};
						}
					}
					break;
				case PropertyFormat.Percentage:
					if (cellType != GridValueType.Empty && cellType != GridValueType.Error)
					{
						int? decimalPlaces = default(int?);
						res.Value = m_reader.GetCellPercentageValue(row, column, out decimalPlaces);
						if (decimalPlaces != null && decimalPlaces.HasValue)
						{
							res.FormattingOptions = new Property.PercentageFormattingOptions
							{
								DecimalPlaces = decimalPlaces.Value,
							};
						}
					}
					break;
				case PropertyFormat.FilePath:
					{
						// A hyperlink is taken even from an empty-looking cell. Only _File
						// hyperlinks are expanded to a full path, and plain text is kept as
						// written.
						string filePath = string.Empty;
						var fileHyperlink = false;
						if (m_reader.HasCellHyperlinkValue(row, column))
						{
							filePath = m_reader.GetCellHyperlinkValue(row, column);
							fileHyperlink = ExcelUtils.GetHyperLinkType(filePath) == HyperLinkType._File;
						}
						else if (cellType != GridValueType.Empty && cellType != GridValueType.Error)
						{
							filePath = m_reader.GetCellTextValue(row, column);
						}

						if (!string.IsNullOrEmpty(filePath))
						{
							if (fileHyperlink)
							{
								string fullFilePath;
								FileUtilities.TryMakeFullPath(Path.GetDirectoryName(m_workbook.Path), filePath, out fullFilePath);
								filePath = fullFilePath;
							}

							res.Value = filePath;
						}
					}
					break;
			}

			return res;
		}

		/// <summary>
		/// Plain text is always stored. For the Rtf content type the reader supplies HTML,
		/// including the link when it is not of the _Email type. Otherwise a link of a different
		/// type wraps the whole note text in an anchor.
		/// </summary>
		private NoteInfo ReadNote(GridCellIndex dataCell, GridCellIndex headerCell, ImportLayout.NoteColumn data)
		{
			var row = 0;
			var column = 0;
			m_calculator.CellToRowColumn(dataCell, out row, out column);

			var res = new NoteInfo()
			{
				PlainText = m_reader.GetCellTextValue(row, column),
			};

			var containsHyperLink = m_reader.HasCellHyperlinkValue(row, column)
				&& ExcelUtils.GetHyperLinkType(m_reader.GetCellHyperlinkValue(row, column)) != HyperLinkType._Email;
			if (data.ContentType == NoteContentType.Rtf)
			{
				var htmlText = m_reader.GetCellValueAsHTML(row, column, containsHyperLink);
				res.SetText(FormattedTextType.Html, htmlText);
			}
			else if (containsHyperLink)
			{
				var hyperLinkValue = m_reader.GetCellHyperlinkValue(row, column);
				if (ExcelUtils.GetHyperLinkType(hyperLinkValue) == HyperLinkType._File)
				{
					string fullHyperLinkValue;
					FileUtilities.TryMakeFullPath(Path.GetDirectoryName(m_workbook.Path), hyperLinkValue, out fullHyperLinkValue);
					hyperLinkValue = fullHyperLinkValue;
				}

				// A value that can't be parsed as an absolute URI leaves the note as plain text. The
				// note text is HTML-encoded before it is wrapped in the anchor.
				Uri uri;
				if (Uri.TryCreate(hyperLinkValue, UriKind.Absolute, out uri))
				{
					var noteText = WebUtility.HtmlEncode(res.PlainText);
					var linkedText = $"<a href=\"{uri.AbsoluteUri}\">{noteText}</a>";
					res.SetText(FormattedTextType.Html, linkedText);
				}
			}

			return res;
		}

		/// <summary>
		/// Returns the cell's date and time as the reader gives it. The caller discards a default
		/// value.
		/// </summary>
		private DateTime ReadTaskDate(GridCellIndex dataCell, GridCellIndex headerCell, ImportLayout.TaskDateColumn data)
		{
			var row = 0;
			var column = 0;
			m_calculator.CellToRowColumn(dataCell, out row, out column);

			return m_reader.GetCellDateTimeValue(row, column);
		}

		/// <summary>
		/// The URL comes from the cell hyperlink when there is one and from the cell text
		/// otherwise, and is then normalized by link type. _Email hyperlinks and _Invalid values
		/// give an empty URL and so no link, while _Email text is kept as written. Other types pass
		/// through unchanged.
		/// </summary>
		private Hyperlink ReadHyperlink(GridCellIndex dataCell, GridCellIndex headerCell, ImportLayout.HyperlinkColumn data)
		{
			Hyperlink res = null;

			var row = 0;
			var column = 0;
			m_calculator.CellToRowColumn(dataCell, out row, out column);

			var cellText = m_reader.GetCellTextValue(row, column);
			var containsHyperLink = m_reader.HasCellHyperlinkValue(row, column);

			var url = containsHyperLink ? m_reader.GetCellHyperlinkValue(row, column) : cellText;
			if (!string.IsNullOrEmpty(url))
			{
				var linkType = ExcelUtils.GetHyperLinkType(url);
				switch (linkType)
				{
					case HyperLinkType._Email:
						url = containsHyperLink ? string.Empty : cellText;
						break;
					case HyperLinkType._File:
						string fullPath;
						FileUtilities.TryMakeFullPath(Path.GetDirectoryName(m_workbook.Path), url, out fullPath);
						url = fullPath;
						break;
					case HyperLinkType.Network:
						url = new Uri(url).AbsoluteUri;
						break;
					case HyperLinkType.Email:
						url = EmailUtilities.BuildEmailUri(url);
						break;
					case HyperLinkType._Invalid:
						url = string.Empty;
						break;
				}
			}

			if (!string.IsNullOrEmpty(url))
			{
				res = new Hyperlink()
				{
					Url = url,
				};

				// The cell text is stored as the link name only when it differs from the final
				// URL, ignoring case.
				if (!cellText.Equals(url, StringComparison.OrdinalIgnoreCase))
				{
					res.Name = cellText;
				}
			}

			return res;
		}

		/// <summary>
		/// Uses the two service progress steps: one before and one after clearing the root topic.
		/// It then writes the tree and, on success, stores the import settings on the root topic.
		/// The root's business type is set in the finally block, so it is applied even when filling
		/// fails or is canceled.
		/// </summary>
		private async Task<bool> FillMapTransactionWorkerAsync(ImportTopicsTree tree, ITopicWriter rootTopicWriter, CancellationToken cancellationToken)
		{
			var res = true;

			try
			{
				// Reset so the commit interval counts only topics written by this fill.
				m_processedTopicsCount = 0;
				NextProgressStep();

				res = InitRootTopic(rootTopicWriter);

				if (res)
				{
					NextProgressStep();

					res = await FillTopicAsync(tree.Root, rootTopicWriter, cancellationToken);

					if (res && SaveSettings)
					{
						using (var importSettings = new TopicSettingsSerializer(rootTopicWriter) { Logger = Logger })
						{
							importSettings.Serialize(m_settings);
						}
					}
				}
			}
			catch (OperationCanceledException)
			{
				throw;
			}
			catch (Exception exc)
			{
				Logger?.LogException(exc);
				res = false;
			}
			finally
			{
				SetRootTopicBusinessType(rootTopicWriter);
			}

			return res;
		}

		/// <summary>
		/// Runs the fill inside a map transaction. Window drawing is suspended around the work and
		/// resumed by the guard's disposal, and the work itself runs on a thread-pool task.
		/// m_transaction is exposed only while the transaction runs, so FillTopicAsync can commit
		/// partway through.
		/// </summary>
		private async Task<bool> FillMapAsync(ImportTopicsTree tree, ITopicWriter rootTopicWriter, CancellationToken cancellationToken)
		{
			var res = true;

			TransactionDoWorkAsyncEventHandler worker = async map =>
			{
				try
				{
					res = map is IMapReader;
					if (res)
					{
						// Without an IApplicationWindows main window the handle is IntPtr.Zero and
						// is still passed to the suspend and resume calls.
						var handle = (Application as IApplicationWindows)?.MainWindow?.Handle ?? IntPtr.Zero;
						using (var mapRedrawingGuard = new RAIIGuard(() => NativeWindowUtils.SuspendDrawing(handle), () => NativeWindowUtils.ResumeDrawing(handle, false)))
						{
							res = await Task.Run(() => FillMapTransactionWorkerAsync(tree, rootTopicWriter, cancellationToken), cancellationToken);
						}
					}
				}
				catch (OperationCanceledException)
				{
					throw;
				}
				catch (Exception exc)
				{
					Logger?.LogException(exc);
					res = false;
				}
			};

			using (var transaction = m_writer.CreateAsyncTransaction(Resources.ExcelImportTransactionCaption))
			{
				try
				{
					EstimateTransactionLimit();

					m_transaction = transaction;
					m_transaction.DoWorkAsync += worker;
					// The transaction's own result replaces whatever the worker stored in res.
					res = await m_transaction.StartAsync();
					if (!res)
					{
						// A false result caused by cancellation is turned back into an
						// OperationCanceledException, so ExecuteAsync marks the import as
						// canceled.
						cancellationToken.ThrowIfCancellationRequested();
					}
				}
				finally
				{
					// The handler is detached and the field cleared even when starting fails, so
					// no later fill can commit through a disposed transaction.
					m_transaction.DoWorkAsync -= worker;
					m_transaction = null;
				}
			}

			return res;
		}

		private async Task<bool> FillTopicAsync(ImportTopicsTree.Node node, ITopicWriter topicWriter, CancellationToken cancellationToken)
		{
			var res = true;

			// Depth-first: children are written before the node's own text and views. If a
			// subtopic can't be created, the remaining siblings are skipped. The res result of a
			// child's fill is the hasSubtopic value here, so a failed child stops its siblings
			// too, and the node's own result turns false so the failure reaches the import.
			foreach (var subNode in node.SubNodes)
			{
				var hasSubtopic = true;

				using (var subtopicWriter = topicWriter.CreateSubTopic(subNode.Data.Text))
				{
					hasSubtopic = subtopicWriter != null;
					if (hasSubtopic)
					{
						hasSubtopic = await FillTopicAsync(subNode, subtopicWriter, cancellationToken);
					}
				}

				if (!hasSubtopic)
				{
					res = false;
					break;
				}
			}

			// The root node maps to the existing root topic, so it gets no text, views or progress
			// step of its own.
			if (res && !node.IsRoot)
			{
				cancellationToken.ThrowIfCancellationRequested();

				var reader = topicWriter as ITopicReader;
				// Text is assigned only when it differs, which avoids rewriting unchanged topics.
				if (reader?.Text != node.Data.Text)
				{
					topicWriter.Text = node.Data.Text;
				}

				var views = TopicViewFactory.CreateViews(node, topicWriter, m_settings);
				res = views.ForEach(view =>
				{
					cancellationToken.ThrowIfCancellationRequested();
					return view.Render();
				});

				var level = m_settings.Layout.Levels.ElementAtOrDefault(node.Data.Level);
				// Advances by the number of rows merged into this node. A node that absorbed three
				// duplicate rows moves progress by 3, which matches the three build steps those
				// rows produced.
				var topicStep = node.Cells.Where(c => c.X == level.GridIndex).Count();
				NextProgressStep(topicStep, node.Data.Text);

				m_processedTopicsCount++;
				// On x86 or unknown architectures every 500th topic commits the work done so far.
				// A commit that fails stops the fill. For example, 1200 topics commit after topic
				// 500 and after topic 1000.
				if (res && (m_processedTopicsCount % m_rollbackDeltaTopicsLimit == 0))
				{
					res = m_transaction?.Commit() ?? true;
					if (res)
					{
						m_rollbackDeltaLimitReached = true;
						Commit?.Invoke();
					}
				}
			}

			return res;
		}

		/// <summary>
		/// Clears formulas, properties and subtopics of the import root, stopping at the first call
		/// that returns false. Exceptions are logged and reported as false.
		/// </summary>
		private bool InitRootTopic(ITopicWriter topicWriter)
		{
			var res = false;

			try
			{
				res = topicWriter.RemoveFormulas()
					&& topicWriter.RemoveProperties()
					&& topicWriter.RemoveSubTopics();
			}
			catch (Exception exc)
			{
				Logger?.LogException(exc);
				res = false;
			}

			return res;
		}

		/// <summary>
		/// Creates a unique import directory on first use and caches it afterwards. While
		/// TempCollection is null it returns an empty string and tries again on the next access.
		/// </summary>
		private string GetTempDirectory()
		{
			if (string.IsNullOrEmpty(m_tempDirectory) && TempCollection != null)
			{
				m_tempDirectory = TempCollection.GetUniqueDirectory(TempCollection.TempDir, "import");
			}

			return m_tempDirectory;
		}

		/// <summary>
		/// Called before every transaction. Without an Application the limit stays int.MaxValue,
		/// which in practice means no intermediate commits.
		/// </summary>
		private void EstimateTransactionLimit()
		{
			m_rollbackDeltaTopicsLimit = c_rollbackDeltaTopicsNoLimit;

			if (Application != null)
			{
				switch (Application.Architecture)
				{
					case ApplicationArchitecture.Unknown:
					case ApplicationArchitecture.x86:
						m_rollbackDeltaTopicsLimit = c_rollbackDeltaTopicsLimitForx86;
						break;
					case ApplicationArchitecture.x64:
						m_rollbackDeltaTopicsLimit = c_rollbackDeltaTopicsLimitForx64;
						break;
				}
			}
		}

		/// <summary>
		/// Counts every node below the given list recursively, so two nodes with three children
		/// each give 2+3+3 = 8.
		/// </summary>
		private static int EstimateTopicsCount(List<ImportTopicsTree.Node> treeNodes)
		{
			Func<List<ImportTopicsTree.Node>, int> counter = null;
			counter = nodes =>
			{
				var count = nodes.Count();
				nodes.ForEach(n =>
				{
					count += counter(n.SubNodes);
				});
				return count;
			};

			return counter(treeNodes);
		}

		private readonly IWorkbookReader m_workbook;
		private readonly IGridReader m_reader;
		private readonly IMapWriter m_writer;
		private readonly ITopicWriter m_rootTopic;
		private readonly CellIndexCalcualtor m_calculator;
		/// <summary>
		/// The initializer is replaced by the settings passed to the constructor.
		/// </summary>
		private readonly ImportSettings m_settings = new ImportSettings();
		private int m_processedTopicsCount;
		private IAsyncTransaction m_transaction;
		private bool m_rollbackDeltaLimitReached;
		/// <summary>
		/// int.MaxValue acts as no limit because the processed topic count never realistically
		/// reaches it.
		/// </summary>
		private const int c_rollbackDeltaTopicsNoLimit = int.MaxValue;
		private const int c_rollbackDeltaTopicsLimitForx86 = 500;
		private const int c_rollbackDeltaTopicsLimitForx64 = int.MaxValue;
		private int m_rollbackDeltaTopicsLimit = c_rollbackDeltaTopicsNoLimit;
		private string m_tempDirectory = string.Empty;
	}
}
