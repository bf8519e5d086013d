/*
 * Base for a view that writes one export column into a grid. The constructor keeps the column, map
 * reader, grid writer and export settings in protected fields for subclasses, which supply Render
 * and BuildTitle. RenderHeader writes Title into the header at the column's index, then applies
 * the header colors and fonts from settings. It stops at the first writer call that returns false.
 * ColumnIndex is read from the column on each use, so the column must be non-null.
 */
using System.Drawing;
using Elnerex.AddInLibrary;
using Elnerex.IO.Grid;

namespace Elnerex.MmExcel.Core.ExportViews
{
	internal abstract class DataColumnView
	{
		// Column header title.
		internal string Title { get; set; } = string.Empty;

		#region Abstract methods

		// Write file into EXCEL sheet
		internal abstract bool Render();

		// Build title for current column
		internal abstract string BuildTitle();
		#endregion

		#region Constructors

		/// <summary>
		/// Basic cpnstructor
		/// </summary>
		/// <param name="column"></param>
		/// <param name="reader"></param>
		/// <param name="writer"></param>
		/// <param name="settings"></param>
		internal DataColumnView(ExportDataColumn column, IMapReader reader, IGridWriter writer, ExportSettings settings)
		{
			m_column = column;
			m_writer = writer;
			m_reader = reader;
			m_settings = settings;
		}

		#endregion

		#region Proparties


		internal ILogger Logger { get; set; } = null;

		

		/// <summary>
		/// Gets assembled export column
		/// </summary>
		internal ExportDataColumn Column => m_column;
		protected readonly ExportDataColumn m_column;

		// Grid writer instance
		protected readonly IGridWriter m_writer;

		protected readonly IMapReader m_reader;

		// Export settings instance.
		protected readonly ExportSettings m_settings;

		// Column index
		internal int ColumnIndex => m_column.ColumnIndex;

		#region virtual properties

		/// <summary>
		/// True if no data to write.
		/// </summary>
		internal virtual bool ContentEmpty => false;

		#endregion
		#endregion

		#region Protected methods

		/// <summary>
		/// Render grid table's header for the current column
		/// </summary>
		/// <returns>Render result</returns>
		internal bool RenderHeader()
		{
			// typically to write header title
			bool result = true;
			// A null Header or a false Build skips all header output and returns true.
			if (m_settings.Header?.Build ?? false)
			{
				result = m_writer.SetHeaderTitle(ColumnIndex, Title);
				// A writer without color support still receives the title.
				if (result && m_writer.SupportsColors)
				{
					if (result && (m_settings.Header.FillColor.HasValue))
					{
						// Transparent marks "use the default", which DataUtils derives from the
						// map reader; any other color is written as given, and a null fill leaves
						// the background untouched.
						Color headerBackgroundColor = (m_settings.Header.FillColor.Value == Color.Transparent) ? DataUtils.GetHeaderDefaultFillColor(m_reader) : m_settings.Header.FillColor.Value;
						result = m_writer.SetHeaderBackgroundColor(ColumnIndex, headerBackgroundColor);
					}
					if (result && (m_settings.Header.LineColor.HasValue))
					{
						Color headerBorderColor = (m_settings.Header.LineColor.Value == Color.Transparent) ? DataUtils.GetHeaderDefaultLineColor(m_reader) : m_settings.Header.LineColor.Value;
						result = m_writer.SetHeaderBorderColor(ColumnIndex, headerBorderColor);
					}
					if (result && (m_settings.Header.TextColor.HasValue))
					{
						Color headerTextColor = (m_settings.Header.TextColor.Value == Color.Transparent) ? DataUtils.GetHeaderDefaultTextColor(m_reader) : m_settings.Header.TextColor.Value;
						result = m_writer.SetHeaderTextColor(ColumnIndex, headerTextColor);
					}
				}
				if (result && m_writer.SupportsFonts)
				{
					// The font call runs when either a name or a size is set; the other one is
					// passed through even if empty or null.
					if (result && (!string.IsNullOrEmpty(m_settings.Header.FontName) || m_settings.Header.FontSize.HasValue))
					{
						result = m_writer.SetHeaderFont(ColumnIndex, m_settings.Header.FontName, m_settings.Header.FontSize);
					}
					if (result && (m_settings.Header.FontStyleAttributes.HasValue))
					{
						// The style flags become four booleans: Bold | Underline gives true,
						// false, false, true.
						result = m_writer.SetHeaderFontStyle(ColumnIndex, (m_settings.Header.FontStyleAttributes.Value & FontStyle.Bold) != 0, (m_settings.Header.FontStyleAttributes.Value & FontStyle.Italic) != 0, (m_settings.Header.FontStyleAttributes.Value & FontStyle.Strikeout) != 0, (m_settings.Header.FontStyleAttributes.Value & FontStyle.Underline) != 0);
					}
				}
			}

			// False means a writer call failed, and every later step was skipped.
			return result;
		}

		#endregion
	}
}
