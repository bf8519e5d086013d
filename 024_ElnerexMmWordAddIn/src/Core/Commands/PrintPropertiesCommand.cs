/*
 * Supplies the per-topic writer used when printing custom properties. For each topic with at least
 * one property, it writes the path and topic text as headings, then a two-column table of names
 * and values. A line break separates each topic after the first one written, tracked in an
 * instance flag shared by every action this command returns.
 */
using Elnerex.AddInLibrary;
using Elnerex.AddInLibrary.Data;
using Elnerex.MmWordAddIn.Core.Interfaces;
using Elnerex.MmWordAddIn.Data;
using System;
using System.Drawing;
using System.Linq;

namespace Elnerex.MmWordAddIn.Core.Commands
{
	internal class PrintPropertiesCommand : IInternalPrintCommand
	{
		private bool m_isFirstPage = true;

		public string Name => "PrintProperties";

		public Action<ITopicReader, string> PrintTopic(DocumentWriter writer)
		{
			return new Action<ITopicReader, string>(
				(topicReader, topicPath) =>
				{
					if (topicReader.Properties.Any())
					{
						if (m_isFirstPage)
						{
							m_isFirstPage = false;
						}
						else
						{
							writer.AddBreak(BreakType.LineBreak); // new line
						}

						writer.CurrentParagraph.StyleName = "Heading 9";
						writer.AddText(topicPath);
						writer.EndParagraph(false);

						writer.CurrentParagraph.StyleName = "Heading 3";

						writer.AddText(topicReader.Text);
						writer.EndParagraph(false);

						// Each property fills one row, name cell first and value cell second.
						var table = writer.StartTable();

						foreach (var property in topicReader.Properties)
						{
							table.AddCell();
							writer.AddText(property.Name);

							table.AddCell();
							writer.AddText(property.DisplayValue);

							table.EndRow();
						}

						// End the table
						table = writer.EndTable();

						// Adjust table format
						table.Paragraphs.ForEach(
							p => p.StyleName = "Normal"
							);
						// Only the top, inner horizontal and bottom lines remain, so the table has
						// no vertical borders.
						table.ClearBorders();
						table.SetBorder(BorderType.Top, Color.DimGray, 0.5, LineStyle.Single);
						table.SetBorder(BorderType.Horizontal, Color.DimGray, 0.5, LineStyle.Single);
						table.SetBorder(BorderType.Bottom, Color.DimGray, 0.5, LineStyle.Single);
					}
				});
		}
	}
}
