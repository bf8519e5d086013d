/*
 * Wraps an Aspose.Words field so the add-in works with its own FieldType and TextNode types
 * instead of the library's. CreateField picks the wrapper class, producing a FieldHyperlink for
 * hyperlink fields. The text-node properties split the field's runs into the code part and the
 * displayed result. Failures in Unlink and in the node scan are logged through the optional Logger
 * rather than thrown.
 */
using System;
using System.Collections.Generic;
using Elnerex.AddInLibrary;
using Aspose.Words;
using Aspose.Words.Fields;

namespace Elnerex.MmWordAddIn.Data
{
	internal class Field
	{
		private Aspose.Words.Fields.Field m_rawField;
		protected DocumentBuilder m_documentBuilder;
		/// <summary>
		/// Protected so that outside code goes through CreateField, which also attaches the Logger.
		/// </summary>
		protected Field(Aspose.Words.Fields.Field rawField, DocumentBuilder builder)
		{
			m_rawField = rawField;
			m_documentBuilder = builder;
		}

		/// <summary>
		/// May be null; every use goes through null-conditional access, so a missing logger only
		/// silences error reports.
		/// </summary>
		internal ILogger Logger { get; set; }

		public FieldType Type => ToFieldType(m_rawField.Type);

		public string DisplayResult => m_rawField.DisplayResult;

		public string Result 
		{
			get { return m_rawField.Result; }
			set { m_rawField.Result = value; }
		}

		/// <summary>
		/// Each access scans the field again and builds new TextNode wrappers, all sharing this
		/// field's DocumentBuilder.
		/// </summary>
		public IEnumerable<TextNode> VisibleTextNodes => GetTextNodes(true);

		public IEnumerable<TextNode> DataTextNodes => GetTextNodes(false);

		/// <summary>
		/// Returns null for null input. The hyperlink test comes first because FieldHyperlink is
		/// also a Field and would otherwise be wrapped as a plain one.
		/// </summary>
		internal static Field CreateField(Aspose.Words.Fields.Field rawField, DocumentBuilder documentBuilder, ILogger logger)
		{
			Field createdField = null;
			if (rawField is Aspose.Words.Fields.FieldHyperlink)
			{
				createdField = FieldHyperlink.CreateField(rawField as Aspose.Words.Fields.FieldHyperlink, documentBuilder, logger);
			}
			else if (rawField != null)
			{
				createdField = new Field(rawField, documentBuilder) {Logger = logger};
			}

			return createdField;
		}

		/// <summary>
		/// Returns false instead of throwing when the library call fails, after logging the
		/// exception.
		/// </summary>
		public bool Unlink()
		{
			bool unlinkResult = true;
			try
			{
				m_rawField.Unlink();
			}
			catch (Exception exp)
			{
				unlinkResult = false; 
				Logger?.LogException(exp);
			}

			return unlinkResult;
		}
		
		/// <summary>
		/// Visible mode collects runs strictly between the separator and the end mark, i.e. the
		/// displayed result, so a field with no separator has no visible runs. Data mode collects
		/// runs between the start mark and the separator, or up to the end mark if there is no
		/// separator. Only direct siblings are walked: if the bounds have different parents the
		/// list is empty, and non-Run nodes are skipped. On an exception, the runs gathered so far
		/// are returned.
		/// </summary>
		private List<TextNode> GetTextNodes(bool visibleNodes)
		{
			List<TextNode> textNodes = new List<TextNode>();
			try
			{
				Node startNode = visibleNodes ? m_rawField.Separator : m_rawField.Start;
				Node endNode = visibleNodes ? m_rawField.End : (m_rawField.Separator ?? m_rawField.End);

				if (startNode?.ParentNode == endNode?.ParentNode)
				{
					for (Node node = startNode?.NextSibling; node != null && node != endNode; node = node.NextSibling)
					{
						if(node is Run)
							textNodes.Add(new TextNode(node as Run, m_documentBuilder){Logger = Logger});
					}
				}
			}
			catch (Exception exp)
			{
				Logger?.LogException(exp);
			}

			return textNodes;
		}

		/// <summary>
		/// FieldType values with no case here, including None and Unknown, map to FieldNone.
		/// </summary>
		internal static Aspose.Words.Fields.FieldType ToAsposeField(FieldType fieldType)
		{
			Aspose.Words.Fields.FieldType asposeFieldType = Aspose.Words.Fields.FieldType.FieldNone;
			switch (fieldType)
			{
				case FieldType.Hyperlink:
					asposeFieldType = Aspose.Words.Fields.FieldType.FieldHyperlink;
					break;
				case FieldType.Page:
					asposeFieldType = Aspose.Words.Fields.FieldType.FieldPage;
					break;
				case FieldType.Private:
					asposeFieldType = Aspose.Words.Fields.FieldType.FieldPrivate;
					break;
				case FieldType.TOC:
					asposeFieldType = Aspose.Words.Fields.FieldType.FieldTOC;
					break;
				case FieldType.TOCEntry:
					asposeFieldType = Aspose.Words.Fields.FieldType.FieldTOCEntry;
					break;
			}

			return asposeFieldType;
		}

		/// <summary>
		/// Any library type other than the six listed becomes Unknown, so converting it back with
		/// ToAsposeField gives FieldNone, not the original type.
		/// </summary>
		private static FieldType ToFieldType(Aspose.Words.Fields.FieldType fieldType)
		{
			FieldType type = FieldType.Unknown;
			switch (fieldType)
			{
				case Aspose.Words.Fields.FieldType.FieldNone:
					type = FieldType.None;
					break;
				case Aspose.Words.Fields.FieldType.FieldHyperlink:
					type = FieldType.Hyperlink;
					break;
				case Aspose.Words.Fields.FieldType.FieldPage:
					type = FieldType.Page;
					break;
				case Aspose.Words.Fields.FieldType.FieldPrivate:
					type = FieldType.Private;
					break;
				case Aspose.Words.Fields.FieldType.FieldTOC:
					type = FieldType.TOC;
					break;
				case Aspose.Words.Fields.FieldType.FieldTOCEntry:
					type = FieldType.TOCEntry;
					break;
			}

			return type;
		}
	}
}
