/*
 * Wraps one Aspose.Words Run so the add-in can read and change its text, reach its font and parent
 * paragraph, and ask whether it belongs to field data. The Text, Font and ParentParagraph
 * accessors catch and log exceptions through Logger. Text falls back to an empty string, and Font
 * and ParentParagraph fall back to null. Each read of Font or ParentParagraph creates a new
 * wrapper.
 */
namespace Elnerex.MmWordAddIn.Data
{
    using System;
    using Core;

    /// <summary>
    /// Represent a (Aspose.Words.Run) inside a document
    /// Each node has a type identified by the NodeType field
    /// </summary>
    internal class TextNode : BaseDocumentNode
    {
        private Aspose.Words.Run m_rawRun;

        internal TextNode(Aspose.Words.Run run, Aspose.Words.DocumentBuilder builder) : base(run, builder)
        {
            this.m_rawRun = run;
        }

        public override NodeType NodeType => NodeType.Text;

        /// <summary>
        /// Delegates to AsposeUtils with the raw run, with no exception handling of its own.
        /// </summary>
        public bool IsFieldData => AsposeUtils.IsFieldData(this.m_rawRun);

        public string Text { get => GetText(); set => SetText(value); }

        public Font Font => this.GetFont();

        public Paragraph ParentParagraph => this.GetParentParagraph();

        private string GetText()
        {
            var text = string.Empty;
            try
            {
                text = this.m_rawRun.Text;
            }
            catch (Exception e)
            {
                Logger?.LogException(e);
            }

            return text;
        }

        private void SetText(string text)
        {
            try
            {
                // Replaces the whole text of the run; the run's font settings stay as they were.
                this.m_rawRun.Text = text;
            }
            catch (Exception e)
            {
                Logger?.LogException(e);
            }
        }

        private Font GetFont()
        {
            Font font = null;
            try
            {
                font = new Font(this.m_rawRun.Font);
            }
            catch (Exception e)
            {
                Logger?.LogException(e);
            }

            return font;
        }

        private Paragraph GetParentParagraph()
        {
            Paragraph paragraph = null;
            try
            {
                var para = this.m_rawRun.ParentParagraph;
                // A run that is not inside a paragraph has no parent, so null is returned instead
                // of a wrapper.
                if (para != null)
                {
                    paragraph = new Paragraph(para, m_documentBuilder) { Logger = Logger };
                }
            }
            catch (Exception e)
            {
                Logger?.LogException(e);
            }

            return paragraph;
        }
    }
}
