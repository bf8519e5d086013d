/*
 * Wraps one Aspose.Words paragraph so that callers can read and change its format and inspect its
 * content through the add-in's own types instead of Aspose ones. Each public property forwards to
 * a private getter or setter. That method touches m_paragraph inside a try block, logs any
 * exception through the optional Logger and falls back to a neutral value: zero, an empty string,
 * null, BodyText, Left, false or an empty list. Most setters report success as a bool, but the
 * property setters discard it. Tables, lists, fonts, styles, fields and runs are wrapped afresh on
 * every read, and each wrapper gets the same Logger. Static converters map the add-in's outline
 * and alignment enums to Aspose's and back.
 */
using Aspose.Words.Drawing;

using Elnerex.IO.Log;
using Elnerex.MmWordAddIn.Core;

using System;
using System.Collections.Generic;
using System.Linq;

using aw = Aspose.Words;
using awd = Aspose.Words.Drawing;
using awf = Aspose.Words.Fields;
using aws = Aspose.Words.Lists;
using awl = Aspose.Words.Layout;
using awt = Aspose.Words.Tables;


namespace Elnerex.MmWordAddIn.Data
{
    internal class Paragraph : BaseDocumentNode
    {
        /// <summary>
        /// Typed reference to the same paragraph handed to the base. It is set once in the
        /// constructor and lets every member reach paragraph-specific Aspose API without casting.
        /// </summary>
        private aw.Paragraph m_paragraph = null;

        internal Paragraph(aw.Paragraph paragraph, aw.DocumentBuilder docBuilder)
            : base(paragraph, docBuilder)
        {
            m_paragraph = paragraph;
        }

        #region Public Helpers

        public override NodeType NodeType
        {
            get { return NodeType.Paragraph; }
        }

        /// <summary>
        /// The three text checks differ only in the flag pair they pass to AsposeUtils.HasText:
        /// (false, false) here, (false, true) for the fields variant and (true, false) for the
        /// hidden variant.
        /// </summary>
        public bool HasVisibleText
        {
            get { return AsposeUtils.HasText(m_paragraph, false, false); }
        }

        public bool HasVisibleTextOrNonHiddenFields
        {
            get { return AsposeUtils.HasText(m_paragraph, false, true); }
        }

        public bool HasHiddenText
        {
            get { return AsposeUtils.HasText(m_paragraph, true, false); }
        }

        /// <summary>
        /// The table, shape, non-text and emptiness checks call AsposeUtils directly, without a try
        /// block. An exception thrown there therefore reaches the caller instead of being logged
        /// and replaced by false.
        /// </summary>
        public bool HasTable
        {
            get { return AsposeUtils.HasTable(m_paragraph); }
        }

        public bool HasShape
        {
            get { return AsposeUtils.HasShape(m_paragraph); }
        }

        public bool HasNonTextObjects
        {
            get { return AsposeUtils.HasNonTextObjects(m_paragraph); }
        }

        public bool IsEmpty
        {
            get { return AsposeUtils.IsEmpty(m_paragraph); }
        }

        public bool IsTableOfContents
        {
            get { return IsTocParagraph(); }
        }

        public bool IsInTable
        {
            get { return IsParagraphInTable(); }
        }
     
        public bool IsListItem
        {
            get { return IsPararagraphListItem(); }
        }

        public bool IsStartFromStyleSeparator
        {
            get { return IsParagraphStartFromStyleSeparator(); }
        }

        /// <summary>
        /// Indents and spacing are stored in points, as Aspose keeps them. A read that fails
        /// returns 0, so 0 does not prove the paragraph has no indent.
        /// </summary>
        public double LeftIndent
        {
            set { SetLeftIndent(value); }
            get { return GetLeftIndent(); }
        }

        public double RightIndent
        {
            set { SetRightIndent(value); }
            get { return GetRightIndent(); }
        }

        public double SpaceBefore
        {
            set { SetSpace(true, value); }
            get { return GetSpace(true); }
        }

        public double SpaceAfter
        {
            set { SetSpace(false, value); }
            get { return GetSpace(false); }
        }

        /// <summary>
        /// StyleName and Style write the same ParagraphFormat setting by two routes, so whichever
        /// is assigned last wins.
        /// </summary>
        public string StyleName
        {
            set { SetStyle(value); }
            get { return GetStyleName(); }
        }

        public Style Style
        {
            set { SetStyle(value); }
            get { return GetStyle(); }
        }

        public OutlineLevel OutlineLevel
        {
            set { SetOutlineLevel(value); }
            get { return GetOutlineLevel(); }
        }

        public ParagraphAlignment Alignment
        {
            set { SetAlignment(value); }
            get { return GetAlignment(); }
        }

        public Table ParentTable
        {
            get { return GetParentTable(); }
        }

        public List ParentList
        {
            get { return GetParentList(); }
        }

        public ListLevelSettings ListLevel
        {
            get { return GetListLevel(); }
        }

        /// <summary>
        /// Zero-based level of the paragraph inside its list. A read of 0 can mean the first level
        /// or a failed read.
        /// </summary>
        public int ListLevelNumber
        {
            set { SetListLevelNumber(value); }
            get { return GetListLevelNumber(); }
        }

        public Font ParagraphBreakFont
        {
            get { return GetParagraphBreakFont(); }
        }

        /// <summary>
        /// Each read builds a new list of wrappers, so a caller that iterates more than once should
        /// keep the result.
        /// </summary>
        public IEnumerable<TextNode> TextNodes
        {
            get { return GetTextNodes(); }
        }

        public IEnumerable<Field> Fields
        {
            get { return GetFields(); }
        }

        public IEnumerable<string> Bookmarks
        {
            get { return GetBookmarkNames(); }
        }

        /// <summary>
        /// Clears only the paragraph's own formatting through ParagraphFormat.ClearFormatting and
        /// leaves run fonts alone. Returns false and logs if Aspose throws.
        /// </summary>
        public bool ResetFormatting()
        {
            bool bRet = true;
            try
            {
                m_paragraph.ParagraphFormat.ClearFormatting();
            }
            catch(Exception ex)
            {
                bRet = false;
                Logger?.LogException(ex);
            }
            return bRet;
        }

        /// <summary>
        /// Joins the text of the paragraph's runs in document order. It skips runs that AsposeUtils
        /// marks as field data and, unless showHiddenText is true, runs whose font is hidden. For
        /// runs "Hello ", hidden "secret" and "world", it returns "Hello world" by default and
        /// "Hello secretworld" with true.
        /// </summary>
        public string GetText(bool showHiddenText = false)
        {
            var sText = string.Empty;
            try
            {
                // The query is lazy, so any error inside the filter surfaces during string.Join.
                // In that case sText is never assigned and the caller gets an empty string, not
                // partial text.
                var runTexts = m_paragraph.Runs
                                .Cast<aw.Run>()
                                .Where(run => !AsposeUtils.IsFieldData(run)
                                                && (!run.Font.Hidden || showHiddenText))
                                .Select(run => run.GetText());

                sText = string.Join(string.Empty, runTexts);
            }
            catch(Exception ex)
            {
                Logger?.LogException(ex);
            }
            return sText;
        }

        /// <summary>
        /// Converts fieldType once and keeps only the fields in the paragraph's range whose Aspose
        /// type matches. ToList forces the query inside the try, so a failure in conversion or
        /// wrapping yields an empty list, never null or a partial list.
        /// </summary>
        public IEnumerable<Field> GetFields(FieldType fieldType)
        {
            List<Field> fields = null;
            try
            {
                var asposeFieldType = Field.ToAsposeField(fieldType);
                fields = m_paragraph.Range.Fields
                    .Where(field => field.Type == asposeFieldType)
                    .Select(field => Field.CreateField(field, m_documentBuilder, Logger))
                    .ToList();
            }
            catch(Exception ex)
            {
                Logger?.LogException(ex);
                fields = new List<Field>();
            }
            return fields;
        }


        #endregion  // Public Helpers

        #region Paragraph Format Helpers

        /// <summary>
        /// Static so that code holding a raw Aspose paragraph can use it. It writes only when the
        /// value differs, so an equal indent leaves the format untouched. Exceptions propagate from
        /// here; the instance overload catches them.
        /// </summary>
        internal static void SetLeftIndent(aw.Paragraph paragraph, double indent)
        {
            if(paragraph.ParagraphFormat.LeftIndent != indent)
            {
                paragraph.ParagraphFormat.LeftIndent = indent;
            }
        }

        private double GetLeftIndent()
        {
            double leftIndent = 0;
            try
            {
                leftIndent = m_paragraph.ParagraphFormat.LeftIndent;
            }
            catch(Exception ex)
            {
                Logger?.LogException(ex);
            }
            return leftIndent;
        }

        /// <summary>
        /// Routes through the static overload so the compare-before-write rule applies.
        /// SetRightIndent assigns directly with no such check.
        /// </summary>
        private bool SetLeftIndent(double indent)
        {
            bool bRet = true;
            try
            {
                SetLeftIndent(m_paragraph, indent);
            }
            catch(Exception ex)
            {
                bRet = false;
                Logger?.LogException(ex);
            }
            return bRet;
        }

        private double GetRightIndent()
        {
            double rightIndent = 0;
            try
            {
                rightIndent = m_paragraph.ParagraphFormat.RightIndent;
            }
            catch(Exception ex)
            {
                Logger?.LogException(ex);
            }
            return rightIndent;
        }

        private bool SetRightIndent(double indent)
        {
            bool bRet = true;
            try
            {
                m_paragraph.ParagraphFormat.RightIndent = indent;
            }
            catch(Exception ex)
            {
                bRet = false;
                Logger?.LogException(ex);
            }
            return bRet;
        }

        /// <summary>
        /// When before is true this reads SpaceBefore, otherwise SpaceAfter. SetSpace uses the same
        /// switch for writing.
        /// </summary>
        private double GetSpace(bool before)
        {
            double retVal = 0.0;
            try
            {
                retVal = before ? m_paragraph.ParagraphFormat.SpaceBefore : m_paragraph.ParagraphFormat.SpaceAfter;
            }
            catch(Exception ex)
            {
                Logger?.LogException(ex);
            }

            return retVal;
        }

        private bool SetSpace(bool before, double space)
        {
            bool bRet = true;
            try
            {
                if(before)
                {
                    m_paragraph.ParagraphFormat.SpaceBefore = space;
                }
                else
                {
                    m_paragraph.ParagraphFormat.SpaceAfter = space;
                }
            }
            catch(Exception ex)
            {
                bRet = false;
                Logger?.LogException(ex);
            }
            return bRet;
        }

        private string GetStyleName()
        {
            string styleName = string.Empty;
            try
            {
                styleName = m_paragraph.ParagraphFormat.StyleName;
            }
            catch(Exception ex)
            {
                Logger?.LogException(ex);
            }
            return styleName;
        }

        /// <summary>
        /// Assigns by name and returns false, after logging, when Aspose rejects the name.
        /// </summary>
        private bool SetStyle(string styleName)
        {
            bool bRet = true;
            try
            {
                m_paragraph.ParagraphFormat.StyleName = styleName;
            }
            catch(Exception ex)
            {
                Logger?.LogException(ex);
                bRet = false;
            }
            return bRet;
        }

        /// <summary>
        /// Returns null when the paragraph reports no style or the read fails. Otherwise it returns
        /// a new Style wrapper that shares this paragraph's Logger.
        /// </summary>
        private Style GetStyle()
        {
            Style style = null;
            try
            {
                aw.Style asposeStyle = m_paragraph.ParagraphFormat.Style;
                if(asposeStyle != null)
                {
                    style = new Style(asposeStyle) { Logger = Logger };
                }
            }
            catch(Exception ex)
            {
                Logger?.LogException(ex);
            }
            return style;
        }

        /// <summary>
        /// Applies the wrapper's RawStyle. A null style throws inside the try, so the call logs and
        /// returns false, and the current style stays as it was.
        /// </summary>
        private bool SetStyle(Style style)
        {
            bool bRet = true;
            try
            {
                m_paragraph.ParagraphFormat.Style = style.RawStyle;
            }
            catch(Exception ex)
            {
                Logger?.LogException(ex);
                bRet = false;
            }
            return bRet;
        }

        /// <summary>
        /// Public so that callers can use it directly as well as through the OutlineLevel property.
        /// Any failure reads as BodyText.
        /// </summary>
        public OutlineLevel GetOutlineLevel()
        {
            OutlineLevel level = OutlineLevel.BodyText;
            try
            {
                level = ToOutlineLevel(m_paragraph.ParagraphFormat.OutlineLevel);
            }
            catch(Exception ex)
            {
                Logger?.LogException(ex);
            }
            return level;
        }

        /// <summary>
        /// The value goes through ToAsposeOutlineLevel first, so an unmatched value is written as
        /// BodyText rather than rejected.
        /// </summary>
        public bool SetOutlineLevel(OutlineLevel outlineLevel)
        {
            bool bSet = true;
            try
            {
                var level = ToAsposeOutlineLevel(outlineLevel);
                m_paragraph.ParagraphFormat.OutlineLevel = level;
            }
            catch(Exception ex)
            {
                Logger?.LogException(ex);
                bSet = false;
            }
            return bSet;
        }

        /// <summary>
        /// Returns Left both when the read fails and for any Aspose value that has no case in
        /// ToParagraphAlignment.
        /// </summary>
        private ParagraphAlignment GetAlignment()
        {
            var paragraphAlignment = ParagraphAlignment.Left;
            try
            {
                paragraphAlignment = ToParagraphAlignment(m_paragraph.ParagraphFormat.Alignment);
            }
            catch(Exception ex)
            {
                Logger?.LogException(ex);
            }
            return paragraphAlignment;
        }

        /// <summary>
        /// Unlike the other setters it returns nothing, so a failure shows only in the log.
        /// </summary>
        private void SetAlignment(ParagraphAlignment alignment)
        {
            try
            {
                var likeLogoAlignment = ToAsposeParagraphAlignment(alignment);
                m_paragraph.ParagraphFormat.Alignment = likeLogoAlignment;
            }
            catch(Exception ex)
            {
                Logger?.LogException(ex);
            }
        }

        #endregion  // Paragraph Format Helpers

        #region Content Helpers

        /// <summary>
        /// Check if the paragraph is TOC
        /// </summary>
        private bool IsTocParagraph()
        {
            var bIsToc = false;
            try
            {
                // && binds tighter than ||, so the test reads: the style is Toc1 through Toc9, or
                // the range holds exactly one field and that field is a TOC field. The first part
                // needs Toc1..Toc9 to be consecutive StyleIdentifier values. A paragraph styled
                // TOC 3 with no fields is true, and so is a Normal paragraph holding only a TOC
                // field. A TOC field next to a second field fails the count test. A null Fields
                // collection makes the count compare unequal to 1.
                if(m_paragraph.ParagraphFormat.StyleIdentifier >= aw.StyleIdentifier.Toc1
                    && m_paragraph.ParagraphFormat.StyleIdentifier <= aw.StyleIdentifier.Toc9
                    || m_paragraph.Range.Fields?.Count == 1
                    && m_paragraph.Range.Fields.First().Type == aw.Fields.FieldType.FieldTOC)
                {
                    bIsToc = true;
                }
            }
            catch(Exception ex)
            {
                Logger?.LogException(ex);
            }

            return bIsToc;
        }

        /// <summary>
        /// Check if the paragraph is in table
        /// </summary>
        private bool IsParagraphInTable()
        {
            var isPItem = false;
            try
            {
                isPItem = m_paragraph.IsInCell;
            }
            catch(Exception ex)
            {
                Logger?.LogException(ex);
            }
            return isPItem;
        }

        /// <summary>
        /// Check if the paragraph is a list item
        /// </summary>
        private bool IsPararagraphListItem()
        {
            var isPItem = false;
            try
            {
                isPItem = m_paragraph.IsListItem;
            }
            catch(Exception ex)
            {
                Logger?.LogException(ex);
            }
            return isPItem;
        }

        /// <summary>
        /// Check if the paragraph follows a style separator
        /// </summary>
        private bool IsParagraphStartFromStyleSeparator()
        {
            var bsep = false;
            try
            {
                // The as cast gives null when the previous sibling is missing or is not a
                // paragraph, for example a table. Comparing with == true turns that null into
                // false.
                if((m_paragraph.PreviousSibling as aw.Paragraph)?.BreakIsStyleSeparator == true)
                {
                    bsep = true;
                }
            }
            catch(Exception ex)
            {
                Logger?.LogException(ex);
            }

            return bsep;
        }

        private Table GetParentTable()
        {
            Table outTable = null;
            try
            {
                // Only a paragraph inside a cell can have a parent table; any other paragraph
                // returns null without climbing.
                if(m_paragraph.IsInCell)
                {
                    // Climbs ParentNode until a Table is found: for a cell paragraph that is Cell,
                    // then Row, then Table. In nested tables the innermost enclosing table is
                    // returned, and each call builds a new Table wrapper.
                    aw.CompositeNode node = m_paragraph.ParentNode;
                    while(node != null && node.NodeType != aw.NodeType.Table)
                    {
                        node = node.ParentNode;
                    }

                    if(node is aw.Tables.Table)
                    {
                        outTable = new Table(node as awt.Table, m_documentBuilder) { Logger = Logger };
                    }
                }
            }
            catch(Exception ex)
            {
                Logger?.LogException(ex);
            }
            return outTable;
        }

        private List GetParentList()
        {
            List outList = null;
            try
            {
                // ListFormat.List is null for a paragraph that is not a list item, which leaves
                // the result null.
                var awList = m_paragraph.ListFormat?.List;
                if(awList != null)
                {
                    outList = new List(awList) { Logger = Logger };
                }
            }
            catch(Exception ex)
            {
                Logger?.LogException(ex);
            }
            return outList;
        }

        private ListLevelSettings GetListLevel()
        {
            ListLevelSettings listLevel = null;
            try
            {
                // ListLevel is null when the paragraph is not a list item, so callers get null
                // rather than a default level.
                var awListLevel = m_paragraph.ListFormat?.ListLevel;
                if(awListLevel != null)
                {
                    listLevel = new ListLevelSettings(awListLevel) { Logger = Logger };
                }
            }
            catch(Exception ex)
            {
                Logger?.LogException(ex);
            }
            return listLevel;
        }

        private int GetListLevelNumber()
        {
            var number = 0;
            try
            {
                number = m_paragraph.ListFormat.ListLevelNumber;
            }
            catch(Exception ex)
            {
                Logger?.LogException(ex);
            }
            return number;
        }

        private bool SetListLevelNumber(int level)
        {
            bool bRet = true;
            try
            {
                // Returns false and logs if Aspose rejects the level, so the paragraph keeps its
                // previous level.
                m_paragraph.ListFormat.ListLevelNumber = level;
            }
            catch(Exception ex)
            {
                bRet = false;
                Logger?.LogException(ex);
            }
            return bRet;
        }

        private Font GetParagraphBreakFont()
        {
            Font font = null;
            try
            {
                // The font of the paragraph mark itself, not of any run. It is wrapped only when
                // Aspose returns one.
                var asposeFont = m_paragraph.ParagraphBreakFont;
                if(asposeFont != null)
                {
                    font = new Font(asposeFont) { Logger = Logger };
                }
            }
            catch(Exception ex)
            {
                Logger?.LogException(ex);
            }
            return font;
        }

        private List<TextNode> GetTextNodes()
        {
            List<TextNode> textNodes = null;
            try
            {
                // Wraps every run, including the field-data and hidden runs that GetText skips, so
                // TextNodes and GetText can disagree on content.
                textNodes = m_paragraph.Runs.Cast<aw.Run>()
                    .Select(run => new TextNode(run, m_documentBuilder) { Logger = Logger })
                    .ToList();
            }
            catch(Exception ex)
            {
                Logger?.LogException(ex);
                textNodes = new List<TextNode>();
            }
            return textNodes;
        }

        private List<Field> GetFields()
        {
            List<Field> fields = null;
            try
            {
                // Same as GetFields(FieldType) without the type filter. It returns an empty list
                // on any failure.
                fields = m_paragraph.Range.Fields
                    .Select(field => Field.CreateField(field, m_documentBuilder, Logger))
                    .ToList();
            }
            catch(Exception ex)
            {
                Logger?.LogException(ex);
                fields = new List<Field>();
            }
            return fields;
        }

        private List<string> GetBookmarkNames()
        {
            List<string> names = null;
            try
            {
                // Bookmark names come in the order Aspose enumerates them in the paragraph's
                // range. A failure gives an empty list, never null.
                names = m_paragraph.Range.Bookmarks
                    .Select(bkmrk => bkmrk.Name)
                    .ToList();
            }
            catch(Exception ex)
            {
                Logger?.LogException(ex);
                names = new List<string>();
            }
            return names;
        }

        #endregion  // Content Helpers

        #region Static Helpers 

        /// <summary>
        /// Each add-in level maps to the Aspose level of the same name. A value with no case, such
        /// as an undefined integer cast to the enum, falls back to BodyText. ToOutlineLevel is the
        /// inverse, so every named level survives a round trip.
        /// </summary>
        private static aw.OutlineLevel ToAsposeOutlineLevel(OutlineLevel outlineLevel)
        {
            aw.OutlineLevel level = aw.OutlineLevel.BodyText;
            switch(outlineLevel)
            {
                case OutlineLevel.Level1:
                    level = aw.OutlineLevel.Level1;
                    break;
                case OutlineLevel.Level2:
                    level = aw.OutlineLevel.Level2;
                    break;
                case OutlineLevel.Level3:
                    level = aw.OutlineLevel.Level3;
                    break;
                case OutlineLevel.Level4:
                    level = aw.OutlineLevel.Level4;
                    break;
                case OutlineLevel.Level5:
                    level = aw.OutlineLevel.Level5;
                    break;
                case OutlineLevel.Level6:
                    level = aw.OutlineLevel.Level6;
                    break;
                case OutlineLevel.Level7:
                    level = aw.OutlineLevel.Level7;
                    break;
                case OutlineLevel.Level8:
                    level = aw.OutlineLevel.Level8;
                    break;
                case OutlineLevel.Level9:
                    level = aw.OutlineLevel.Level9;
                    break;
                case OutlineLevel.BodyText:
                    level = aw.OutlineLevel.BodyText;
                    break;
            }
            return level;
        }

        private static OutlineLevel ToOutlineLevel(aw.OutlineLevel outlineLevel)
        {
            OutlineLevel level = OutlineLevel.BodyText;
            switch(outlineLevel)
            {
                case aw.OutlineLevel.Level1:
                    level = OutlineLevel.Level1;
                    break;
                case aw.OutlineLevel.Level2:
                    level = OutlineLevel.Level2;
                    break;
                case aw.OutlineLevel.Level3:
                    level = OutlineLevel.Level3;
                    break;
                case aw.OutlineLevel.Level4:
                    level = OutlineLevel.Level4;
                    break;
                case aw.OutlineLevel.Level5:
                    level = OutlineLevel.Level5;
                    break;
                case aw.OutlineLevel.Level6:
                    level = OutlineLevel.Level6;
                    break;
                case aw.OutlineLevel.Level7:
                    level = OutlineLevel.Level7;
                    break;
                case aw.OutlineLevel.Level8:
                    level = OutlineLevel.Level8;
                    break;
                case aw.OutlineLevel.Level9:
                    level = OutlineLevel.Level9;
                    break;
                case aw.OutlineLevel.BodyText:
                    level = OutlineLevel.BodyText;
                    break;
            }
            return level;
        }

        /// <summary>
        /// Each named alignment maps to the Aspose member of the same name, and unmatched values
        /// become Left. ToParagraphAlignment mirrors it, so a named alignment round-trips
        /// unchanged.
        /// </summary>
        private static aw.ParagraphAlignment ToAsposeParagraphAlignment(ParagraphAlignment alignment)
        {
            aw.ParagraphAlignment paragraphAlignment = aw.ParagraphAlignment.Left;
            switch(alignment)
            {
                case ParagraphAlignment.Left:
                    paragraphAlignment = aw.ParagraphAlignment.Left;
                    break;
                case ParagraphAlignment.Center:
                    paragraphAlignment = aw.ParagraphAlignment.Center;
                    break;
                case ParagraphAlignment.Right:
                    paragraphAlignment = aw.ParagraphAlignment.Right;
                    break;
                case ParagraphAlignment.Justify:
                    paragraphAlignment = aw.ParagraphAlignment.Justify;
                    break;
                case ParagraphAlignment.Distributed:
                    paragraphAlignment = aw.ParagraphAlignment.Distributed;
                    break;
                case ParagraphAlignment.ArabicMediumKashida:
                    paragraphAlignment = aw.ParagraphAlignment.ArabicMediumKashida;
                    break;
                case ParagraphAlignment.ArabicHighKashida:
                    paragraphAlignment = aw.ParagraphAlignment.ArabicHighKashida;
                    break;
                case ParagraphAlignment.ArabicLowKashida:
                    paragraphAlignment = aw.ParagraphAlignment.ArabicLowKashida;
                    break;
                case ParagraphAlignment.ThaiDistributed:
                    paragraphAlignment = aw.ParagraphAlignment.ThaiDistributed;
                    break;
            }
            return paragraphAlignment;
        }

        private static ParagraphAlignment ToParagraphAlignment(aw.ParagraphAlignment alignment)
        {
            ParagraphAlignment paragraphAlignment = ParagraphAlignment.Left;
            switch(alignment)
            {
                case aw.ParagraphAlignment.Left:
                    paragraphAlignment = ParagraphAlignment.Left;
                    break;
                case aw.ParagraphAlignment.Center:
                    paragraphAlignment = ParagraphAlignment.Center;
                    break;
                case aw.ParagraphAlignment.Right:
                    paragraphAlignment = ParagraphAlignment.Right;
                    break;
                case aw.ParagraphAlignment.Justify:
                    paragraphAlignment = ParagraphAlignment.Justify;
                    break;
                case aw.ParagraphAlignment.Distributed:
                    paragraphAlignment = ParagraphAlignment.Distributed;
                    break;
                case aw.ParagraphAlignment.ArabicMediumKashida:
                    paragraphAlignment = ParagraphAlignment.ArabicMediumKashida;
                    break;
                case aw.ParagraphAlignment.ArabicHighKashida:
                    paragraphAlignment = ParagraphAlignment.ArabicHighKashida;
                    break;
                case aw.ParagraphAlignment.ArabicLowKashida:
                    paragraphAlignment = ParagraphAlignment.ArabicLowKashida;
                    break;
                case aw.ParagraphAlignment.ThaiDistributed:
                    paragraphAlignment = ParagraphAlignment.ThaiDistributed;
                    break;
            }
            return paragraphAlignment;
        }

        #endregion Static Helpers
    }
}
