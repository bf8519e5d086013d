/*
 * Extends the field wrapper with read and write access to a hyperlink's Address, SubAddress and
 * Target, each passed straight through to the Aspose hyperlink field.
 */
using Aspose.Words;
using Aspose.Words.Fields;
using Elnerex.AddInLibrary;

namespace Elnerex.MmWordAddIn.Data
{
	internal class FieldHyperlink : Field
	{
		/// <summary>
		/// Same object as the base class's raw field, kept with its specific type so the hyperlink
		/// properties need no cast.
		/// </summary>
		private Aspose.Words.Fields.FieldHyperlink m_rawHyperlinkField;
		protected FieldHyperlink(Aspose.Words.Fields.FieldHyperlink rawHyperlinkFiled, DocumentBuilder documentBuilder) : base(rawHyperlinkFiled, documentBuilder)
		{
			m_rawHyperlinkField = rawHyperlinkFiled;
		}
		public string Address
		{
			get { return m_rawHyperlinkField.Address; }
			set { m_rawHyperlinkField.Address = value; }
		}

		public string SubAddress
		{
			get { return m_rawHyperlinkField.SubAddress; }
			set { m_rawHyperlinkField.SubAddress = value; }
		}

		public string Target
		{
			get { return m_rawHyperlinkField.Target; }
			set { m_rawHyperlinkField.Target = value; }
		}

		/// <summary>
		/// Returns null for null input; otherwise it attaches the logger, as the base CreateField
		/// does.
		/// </summary>
		internal static FieldHyperlink CreateField(Aspose.Words.Fields.FieldHyperlink rawHyperlinkFiled, DocumentBuilder documentBuilder, ILogger logger)
		{
			FieldHyperlink createdField = null;
			if (rawHyperlinkFiled != null)
			{
				createdField = new FieldHyperlink(rawHyperlinkFiled, documentBuilder)
				{
					Logger = logger
				};
			}

			return createdField;
		}
	}
}
