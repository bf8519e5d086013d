using System;
using System.IO;
using System.Linq;
using System.Text;
using Elnerex.AddInLibrary;
using Elnerex.MmWordAddIn.Data;
using AsposeWord = Aspose.Words;
using AsposeWordLists = Aspose.Words.Lists;

namespace Elnerex.MmWordAddIn.Core
{
    internal class DocumentWriter : IDocWriter, IDisposable
    {
        #region Fields

        private const double c_defaultTableIndent = 5.0;
        private AsposeWord.Document m_document;
        private AsposeWord.DocumentBuilder m_documentBuilder;

        #endregion
        #region Constructors

        internal DocumentWriter()
        {
            // The data manager is initialised before any document object is created, in every
            // constructor.
            DataManager.InitDataManager();

            m_document = new AsposeWord.Document();
            m_documentBuilder = new AsposeWord.DocumentBuilder(m_document);
        }

        internal DocumentWriter(string filePath)
        {
            DataManager.InitDataManager();

            // FileShare.ReadWrite lets the file be opened while another process holds it open for
            // writing. The stream closes after loading, and from then on the document lives in
            // memory.
            using (var inputFile = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                m_document = new AsposeWord.Document(inputFile);
            }
            m_documentBuilder = new AsposeWord.DocumentBuilder(m_document);
        }

        /// <summary>
        /// This uses the given document instance directly, so changes made through this writer show
        /// up in the caller's document.
        /// </summary>
        internal DocumentWriter(AsposeWord.Document rawDocument)
        {
            DataManager.InitDataManager();

            m_document = rawDocument;
            m_documentBuilder = new AsposeWord.DocumentBuilder(m_document);
        }
        #endregion
        #region Methods

        internal ILogger Logger { get; set; }
        #endregion

        #region IDocWriter implementation

        public List CurrentList => GetCurrentList();

        public int CurrentListLevelNumber { get => GetListLevelNumber(); set => SetListLevelNumber(value); }

        public Font CurrentFont => GetFont();

        public Paragraph CurrentParagraph => GetParagraph();

        public PageFormat PageFormat => GetPageFormat();

        public CellFormat CellFormat => GetCellFormat();

        /// <summary>
        /// Appends a text to the current position of the document builder.
        /// </summary>
        /// <param name="text">The text to be inserted.</param>
        /// <returns></returns>
        public bool AddText(string text)
        {
            var success = true;

            try
            {
                // Text goes in at the cursor with the builder's current font.
                m_documentBuilder.Write(text);
            }
            catch (Exception e)
            {
                Logger?.LogException(e);
                success = false;
            }

            return success;
        }

        /// <summary>
        /// Parses the html string and insert into the document.
        /// </summary>
        /// <param name="html">The htmL string to be appended</param>
        /// <param name="useParagraphStyle">Indicate whether current paragraph style is to be used for inserted content.</param>
        /// <returns></returns>
        public bool AddHtml(string html, bool useParagraphStyle = false)
        {
            var success = true;

            try
            {
                // The paragraph's left indent is cleared before inserting so the HTML content lays
                // out from the margin. It is then added back to every inserted paragraph and
                // table. For example, with a 36pt indent, an inserted table at LeftIndent 5 ends
                // at 41.
                var sourcePara = m_documentBuilder.CurrentParagraph;
                // This records the sibling before the insert. If it is still the sibling
                // afterwards, nothing was placed ahead of the source paragraph, and the walk
                // starts at the source paragraph itself.
                var lastNode = sourcePara.PreviousSibling;
                var originIndent = sourcePara.ParagraphFormat.LeftIndent;
                Paragraph.SetLeftIndent(sourcePara, 0.0);
                m_documentBuilder.InsertHtml(html, useParagraphStyle);
                var destPara = m_documentBuilder.CurrentParagraph;
                // The indent is added back only if the HTML ended in the same container it started
                // in. If the cursor finished elsewhere, such as inside a table cell, the inserted
                // nodes are left at zero indent.
                var isNecessaryAdjustIndent = originIndent > 0.0 && sourcePara != null && destPara != null
                    && destPara.ParentNode == sourcePara.ParentNode;
                // The walk starts either at the source paragraph or at the first node inserted
                // before it. It moves forward through siblings and adjusts only paragraphs and tables.
                for (var node = lastNode == sourcePara.PreviousSibling ? sourcePara : (lastNode?.NextSibling ?? sourcePara.ParentNode.FirstChild);
                    node != null && isNecessaryAdjustIndent; node = node.NextSibling)
                {
                    switch (node.NodeType)
                    {
                        case AsposeWord.NodeType.Table:
                            var table = node as AsposeWord.Tables.Table;
                            table.LeftIndent += originIndent;
                            break;
                        case AsposeWord.NodeType.Paragraph:
                            var paragraph = node as AsposeWord.Paragraph;
                            paragraph.ParagraphFormat.LeftIndent += originIndent;
                            break;
                        default:
                            break;
                    }

                    // The walk stops after the paragraph holding the cursor has been adjusted, so
                    // content after the insertion keeps its own indent.
                    if (node == destPara)
                    {
                        isNecessaryAdjustIndent = false;
                    }
                }

            }
            catch (Exception e)
            {
                Logger?.LogException(e);
                success = false;
            }

            return success;
        }

        /// <summary>
        /// Inserts an image at the current position. The new document node may be a paragraph or a table cell.
        /// </summary>
        /// <param name="stream">The stream of image data</param>
        /// <param name="width">Preferred width of image.</param>
        /// <param name="height">Preferred height of image.</param>
        /// <returns>a wrapper of inserted document node.</returns>
        public Shape AddImage(Stream stream, double width = 0.0, double height = 0.0)
        {
            Shape shape = null;
            try
            {
                AsposeWord.Drawing.Shape imageSp = null;
                // Both dimensions must be positive to apply a size. Otherwise the image keeps its
                // own size.
                if (width > 0.0 && height > 0.0)
                {
                    imageSp = m_documentBuilder.InsertImage(stream, width, height);
                }
                else
                {
                    imageSp = m_documentBuilder.InsertImage(stream);
                }

                // A null shape is returned both when insertion fails and when no shape was
                // produced.
                if (imageSp != null)
                {
                    shape = new Shape(imageSp, m_documentBuilder) { Logger = this.Logger };
                }
            }
            catch (Exception e)
            {
                Logger?.LogException(e);
            }

            return shape;
        }

        /// <summary>
        /// Ends the paragraph. If it's in a table cell, a new paragraph is created.
        /// </summary>
        /// <param name="keepIndent">True will keep the left indent of previous paragraph.</param>
        /// <returns>True if succeeds, False otherwise.</returns>
        public bool EndParagraph(bool keepIndent = false)
        {
            bool success = true;
            try
            {
                // The indent is read before the break because the break moves the cursor into a
                // new paragraph.
                var indent = m_documentBuilder.CurrentParagraph?.ParagraphFormat.LeftIndent ?? 0.0;
                m_documentBuilder.InsertBreak(AsposeWord.BreakType.ParagraphBreak);
                // Indent is restored only outside lists, because in a list the list level controls
                // the indentation.
                if (keepIndent && m_documentBuilder.ListFormat.List == null)
                {
                    Paragraph.SetLeftIndent(m_documentBuilder.CurrentParagraph, indent);
                }
            }
            catch (Exception e)
            {
                Logger?.LogException(e);
                success = false;
            }

            return success;
        }

        /// <summary>
        /// Save the document to a file with specified save format.
        /// </summary>
        /// <param name="filePath">The path of the file to be saved.</param>
        /// <param name="saveFormat">The save format.</param>
        /// <returns></returns>
        public bool Save(string filePath, SaveFormat saveFormat)
        {
            var success = true;
            try
            {
                AsposeWord.Saving.SaveOptions saveOptions = null;
                // ToAsposeSaveFormat maps only Unknown through Html. Every other value of
                // SaveFormat arrives here as Unknown, so the longer case list below is reached
                // only if that mapping grows.
                var format = ToAsposeSaveFormat(saveFormat);
                switch (format)
                {
                    case AsposeWord.SaveFormat.Doc:
                    case AsposeWord.SaveFormat.Dot:
                    case AsposeWord.SaveFormat.Rtf:
                        saveOptions = AsposeWord.Saving.SaveOptions.CreateSaveOptions(format);
                        break;
                    case AsposeWord.SaveFormat.Docx:
                    case AsposeWord.SaveFormat.Docm:
                    case AsposeWord.SaveFormat.Dotx:
                    case AsposeWord.SaveFormat.Dotm:
                        // This changes the document's compatibility settings themselves, not just
                        // this save, so later saves in any format carry them as well.
                        m_document.CompatibilityOptions.OptimizeFor(AsposeWord.Settings.MsWordVersion.Word2013);
                        saveOptions = new AsposeWord.Saving.OoxmlSaveOptions(format)
                        {
                            Compliance = AsposeWord.Saving.OoxmlCompliance.Iso29500_2008_Transitional
                        };
                        break;
                    case AsposeWord.SaveFormat.Html:
                        saveOptions = new AsposeWord.Saving.HtmlSaveOptions(format)
                        {
                             ResourceFolder = Path.GetDirectoryName(filePath),
                             Encoding = Encoding.UTF8
                        };
                        break;
                    case AsposeWord.SaveFormat.HtmlFixed:
                    case AsposeWord.SaveFormat.FlatOpc:
                    case AsposeWord.SaveFormat.FlatOpcMacroEnabled:
                    case AsposeWord.SaveFormat.FlatOpcTemplate:
                    case AsposeWord.SaveFormat.FlatOpcTemplateMacroEnabled:
                    case AsposeWord.SaveFormat.WordML:
                    case AsposeWord.SaveFormat.Pdf:
                    case AsposeWord.SaveFormat.Xps:
                    case AsposeWord.SaveFormat.XamlFixed:
                    case AsposeWord.SaveFormat.Svg:
                    case AsposeWord.SaveFormat.OpenXps:
                    case AsposeWord.SaveFormat.Ps:
                    case AsposeWord.SaveFormat.Pcl:
                    case AsposeWord.SaveFormat.Mhtml:
                    case AsposeWord.SaveFormat.Epub:
                    case AsposeWord.SaveFormat.Odt:
                    case AsposeWord.SaveFormat.Ott:
                    case AsposeWord.SaveFormat.Text:
                    case AsposeWord.SaveFormat.XamlFlow:
                    case AsposeWord.SaveFormat.XamlFlowPack:
                    case AsposeWord.SaveFormat.Markdown:
                    case AsposeWord.SaveFormat.Tiff:
                    case AsposeWord.SaveFormat.Png:
                    case AsposeWord.SaveFormat.Bmp:
                    case AsposeWord.SaveFormat.Emf:
                    case AsposeWord.SaveFormat.Jpeg:
                    case AsposeWord.SaveFormat.Gif:
                        saveOptions = AsposeWord.Saving.SaveOptions.CreateSaveOptions(format);
                        break;
                    case AsposeWord.SaveFormat.Unknown:
                    // For Unknown, saveOptions stays null and is passed to Save as is.
                    default:
                        break;
                };

                // Exceptions from saving are caught and reported as false. The file may still be
                // partly written.
                m_document.Save(filePath, saveOptions);
            }
            catch (Exception e)
            {
                success = false;
                Logger?.LogException(e);
            }

            return success;
        }

        /// <summary>
        /// Inserts a page break or a line break at the current position.
        /// </summary>
        /// <param name="breakType"></param>
        /// <returns></returns>
        public bool AddBreak(BreakType breakType)
        {
            var success = true;
            try
            {
                var insertBreakType = ToAsposeBreakType(breakType);
                // An unmapped break type becomes a page break.
                m_documentBuilder.InsertBreak(insertBreakType);
            }
            catch (Exception e)
            {
                success = false;
                Logger?.LogException(e);
            }

            return success;
        }

        /// <summary>
        /// Inserts a horizontal rule at the current position.
        /// </summary>
        /// <returns></returns>
        public bool AddLine()
        {
            var success = true;
            try
            {
                // The rule is inserted at the cursor.
                m_documentBuilder.InsertHorizontalRule();
            }
            catch (Exception e)
            {
                success = false;
                Logger?.LogException(e);
            }

            return success;
        }

        /// <summary>
        /// Applies a list format for paragraphs which are constructed afterwards.
        /// </summary>
        /// <param name="listType"></param>
        /// <returns>the started list.</returns>
        public List StartList(ListType listType)
        {
            List newList = null;
            try
            {
                var template = ToAsposeListTemplate(listType);
                // Each call adds a new list to the document, so numbering restarts even if the
                // template is the same.
                var asposeList = m_document.Lists.Add(template);
                if (asposeList != null)
                {
                    newList = new List(asposeList) { Logger = this.Logger };
                    // Any active list is cleared first and the indent reset, so the new list does
                    // not inherit the previous list's indentation.
                    EndList();
                    Paragraph.SetLeftIndent(m_documentBuilder.CurrentParagraph, 0.0);
                    m_documentBuilder.ListFormat.List = asposeList;
                }
            }
            catch (Exception e)
            {
                newList = null;
                Logger?.LogException(e);
            }

            return newList;
        }

        /// <summary>
        /// Applies a list format for paragraphs which are constructed afterwards.
        /// </summary>
        /// <param name="list">The list</param>
        /// <param name="level">The list level</param>
        /// <returns>True if succeeds, False otherwise.</returns>
        public bool SetList(List list, int level = 0)
        {
            var success = true;
            try
            {
                // The list is reassigned only when it actually differs. Passing null therefore
                // ends the current list.
                if (m_documentBuilder.ListFormat.List != list?.RawList)
                {
                    EndList();
                    Paragraph.SetLeftIndent(m_documentBuilder.CurrentParagraph, 0.0);
                    m_documentBuilder.ListFormat.List = list?.RawList;
                }

                // The level applies only while the builder is producing list items. For plain
                // paragraphs the level is ignored.
                if (m_documentBuilder.ListFormat.IsListItem && m_documentBuilder.ListFormat.ListLevelNumber != level)
                {
                    m_documentBuilder.ListFormat.ListLevelNumber = level;
                }
            }
            catch (Exception e)
            {
                success = false;
                Logger?.LogException(e);
            }

            return success;
        }

        /// <summary>
        /// Cancels the current list format for paragraphs which are constructed afterwards.
        /// </summary>
        /// <returns>True if succeeds, False otherwise.</returns>
        public bool EndList()
        {
            var success = true;
            // When no list is active, nothing is changed and true is returned, including the
            // indent left as is.
            if (m_documentBuilder.ListFormat.List != null)
            {
                try
                {
                    m_documentBuilder.ListFormat.List = null;
                    // The indent is cleared after the list is removed, so the next plain paragraph
                    // does not keep the list item's indentation.
                    Paragraph.SetLeftIndent(m_documentBuilder.CurrentParagraph, 0.0);
                }
                catch (Exception e)
                {
                    success = false;
                    Logger?.LogException(e);
                }
            }

            return success;
        }

        /// <summary>
        /// Increases the current list level.
        /// The type of current paragraph must be list item; 
        /// otherwise document builder ListFormat has no effect.
        /// </summary>
        /// <returns>True if succeeds, False otherwise.</returns>
        public bool IncreaseListLevel()
        {
            var success = true;
            try
            {
                // Outside a list item this does nothing and still returns true.
                if (m_documentBuilder.ListFormat.IsListItem)
                {
                    m_documentBuilder.ListFormat.ListIndent();
                }
            }
            catch (Exception e)
            {
                success = false;
                Logger?.LogException(e);
            }

            return success;
        }

        /// <summary>
        /// Decreases the current list level.
        /// The type of current paragraph must be list item; 
        /// otherwise document builder ListFormat has no effect.
        /// </summary>
        /// <returns>True if succeeds, False otherwise.</returns>
        public bool DecreaseListLevel()
        {
            var success = true;
            try
            {
                // Outside a list item this does nothing and still returns true.
                if (m_documentBuilder.ListFormat.IsListItem)
                {
                    m_documentBuilder.ListFormat.ListOutdent();
                }
            }
            catch (Exception e)
            {
                success = false;
                Logger?.LogException(e);
            }
            return success;
        }

        /// <summary>
        /// Starts a new table and its first row.
        /// </summary>
        /// <returns>The started new table.</returns>
        public Table StartTable()
        {
            Table table = null;
            try
            {
                // StartTable only begins the table. Rows and cells come from later calls on the
                // returned wrapper and the builder.
                table = new Table(m_documentBuilder.StartTable(), m_documentBuilder) { Logger = this.Logger };
            }
            catch (Exception e)
            {
                Logger?.LogException(e);
            }
            return table;
        }

        /// <summary>
        /// Ends the current row if it is in the table; and then ends the table and move the cursor.
        /// </summary>
        /// <returns>The ended table.</returns>
        public Table EndTable()
        {
            Table table = null;
            try
            {

                // EndTable also closes the current row, and the cursor then moves past the table.
                table = new Table(m_documentBuilder.EndTable(), m_documentBuilder) { Logger = this.Logger };
            }
            catch (Exception e)
            {
                Logger?.LogException(e);
            }

            return table;
        }

        /// <summary>
        /// Inserts the bookmark at required position.
        /// </summary>
        /// <param name="name">The bookmark name</param>
        /// <returns>True if succeeds, False otherwise.</returns>
        public bool StartBookmark(string name)
        {
            var success = true;
            try
            {
                // Each StartBookmark needs an EndBookmark with the same name for the bookmark to
                // cover a range.
                m_documentBuilder.StartBookmark(name);
            }
            catch (Exception e)
            {
                success = false;
                Logger?.LogException(e);
            }

            return success;
        }

        /// <summary>
        /// Ends the bookmark at required position.
        /// </summary>
        /// <param name="name">The bookmark name</param>
        /// <returns>True if succeeds, False otherwise.</returns>
        public bool EndBookmark(string name)
        {
            var success = true;
            try
            {
                m_documentBuilder.EndBookmark(name);
            }
            catch (Exception e)
            {
                success = false;
                Logger?.LogException(e);
            }

            return success;
        }

        /// <summary>
        /// Inserts the hyperlink at required position.
        /// </summary>
        /// <param name="displayText">Text which will be displayed as a hyperlink.</param>
        /// <param name="urlOrBookmark">Path to the document or bookmark name.</param>
        /// <param name="isBookmark">
        /// True to insert a bookmark hyperlink; 
        /// False to insert a hyperlink to another document.
        /// </param>
        /// <returns></returns>
        public Field InsertHyperlink(string displayText, string urlOrBookmark, bool isBookmark)
        {
            Field field = null;
            try
            {
                // With isBookmark true, urlOrBookmark is treated as a bookmark name in this
                // document.
                field = Field.CreateField(m_documentBuilder.InsertHyperlink(displayText, urlOrBookmark, isBookmark),
                    m_documentBuilder, Logger);
            }
            catch (Exception e)
            {
                Logger?.LogException(e);
            }

            return field;
        }

        /// <summary>
        /// Inserts table od content field with a format.
        /// </summary>
        /// <param name="format"></param>
        /// <returns></returns>
        public Field InsertTableOfContents(string format)
        {
            Field field = null;
            try
            {
                field = Field.CreateField(m_documentBuilder.InsertTableOfContents(format),
                    m_documentBuilder, Logger);
            }
            catch (Exception e)
            {
                Logger?.LogException(e);
            }

            return field;
        }

        /// <summary>
        /// Helper method to insert any field and set its result.
        /// </summary>
        /// <param name="fieldCode">The field text, e.g. "REF BookMarkName".</param>
        /// <param name="fieldValue">Value to be optionally placed after field code. (optional)</param>
        /// <returns>The inserted field.</returns>
        public Field InsertField(string fieldCode, string fieldValue)
        {
            Field field = null;
            try
            {
                field = Field.CreateField(m_documentBuilder.InsertField(fieldCode, fieldValue),
                    m_documentBuilder, Logger);
            }
            catch (Exception e)
            {
                Logger?.LogException(e);
            }

            return field;
        }

        /// <summary>
        /// Updates all IReferenceable fields in a range or in a Document.
        /// </summary>
        /// <returns>True if succeeds, False otherwise.</returns>
        public bool UpdateFields()
        {
            var success = true;
            try
            {
                // Fields take their results only after this update. Until then, inserted fields
                // keep the values given at insertion.
                m_document.UpdateFields();
            }
            catch (Exception e)
            {
                success = false;
                Logger?.LogException(e);
            }

            return success;
        }

        /// <summary>
        /// Moves to the specified header or footer of the current section. 
        /// If the specified header or footer does not exist, this method creates and links it.
        /// </summary>
        /// <param name="headerFooterType">The header or footer type.</param>
        /// <returns>True if succeeds, False otherwise.</returns>
        public bool MoveToHeaderFooter(HeaderFooterType headerFooterType)
        {
            var succueed = true;

            try
            {
                AsposeWord.HeaderFooterType asposeHeaderFooter = ToAsposeHeaderFooter(headerFooterType);
                // If the requested header or footer is missing in the current section, the builder
                // creates it. Later writes then go there until the cursor is moved back.
                m_documentBuilder.MoveToHeaderFooter(asposeHeaderFooter);

            }
            catch (Exception e)
            {
                succueed = false; ;
                Logger?.LogException(e);
            }

            return succueed;
        }

        public bool CopyStyleFrom(IDocReader docReader, string srcStyleName, string newStyleName = null)
        {
            var success = true;

            try
            {
                // Only DocumentReader instances expose their document. Any other reader yields no
                // source style.
                var asposeDocReader = docReader as DocumentReader;
                var asposeStyle = asposeDocReader?.m_document.Styles[srcStyleName];

                // AddCopy adds the copy under a name chosen by the library. The copy is renamed
                // only when a new name is given.
                var targetStyle = m_document.Styles.AddCopy(asposeStyle);

                if (!string.IsNullOrEmpty(newStyleName))
                {
                    targetStyle.Name = newStyleName;
                }
            }
            catch (Exception e)
            {
                success = false;
                Logger?.LogException(e);
            }

            return success;
        }

        public bool CopyStyle(string srcStyleName, string newStyleName)
        {
            var success = true;

            try
            {
                var asposeStyle = m_document.Styles[srcStyleName];
                // Unlike CopyStyleFrom, this always renames the copy, even when newStyleName is
                // null or empty.
                m_document.Styles.AddCopy(asposeStyle).Name = newStyleName;
            }
            catch (Exception e)
            {
                success = false;
                Logger?.LogException(e);
            }

            return success;
        }

        public bool HasStyle(string styleName)
        {
            var hasStyle = false;

            try
            {
                // Style names are compared exactly, including case.
                hasStyle = m_document.Styles.Any(style => style.Name == styleName);
            }
            catch (Exception e)
            {
                Logger?.LogException(e);
            }

            return hasStyle;
        }

        /// <summary>
        /// Gets the style. if name if null or does not exist, default paragraph style is returned.
        /// </summary>
        /// <param name="styleName">Name of the style.</param>
        /// <returns>the style</returns>
        public Style GetStyle(string styleName)
        {
            Style style = null;
            try
            {
                
                style = new Style(m_document.Styles[styleName]) { Logger = this.Logger };
            }
            catch (Exception e)
            {
                Logger?.LogException(e);
            }

            return style;
        }

        /// <summary>
        /// Inserts a paragraph and meanwhile a new style with same character and paragraph styles as current paragraph.
        /// </summary>
        /// <returns>True if succeeds, False otherwise.</returns>
        public bool InsertStyleSeparator()
        {
            var success = true;
            try
            {
                // Success means the separator moved the cursor into a different paragraph. If the
                // cursor stayed in the same one, false is returned.
                var currentPara = m_documentBuilder.CurrentParagraph;
                m_documentBuilder.InsertStyleSeparator();
                var newPara = m_documentBuilder.CurrentParagraph;
                success = currentPara != newPara;
                if (success)
                {
                    // This empties the text of the first run in the new paragraph, so it starts
                    // with no text while keeping that run.
                    var firstRun = newPara.Runs?.FirstOrDefault() as AsposeWord.Run;
                    if (!string.IsNullOrEmpty(firstRun?.Text))
                    {
                        firstRun.Text = string.Empty;
                    }
                }
            }
            catch (Exception e)
            {
                success = false;
                Logger?.LogException(e);
            }

            return success;
        }

        public bool MoveTo(BaseDocumentNode node)
        {
            var success = true;
            try
            {
                // The target must be a node of this same document.
                m_documentBuilder.MoveTo(node.GetNode());
            }
            catch (Exception e)
            {
                success = false;
                Logger?.LogException(e);
            }

            return success;
        }

        /// <summary>
        /// Moves the cursor the start of the document.
        /// </summary>
        /// <returns>True if succeeds, False otherwise.</returns>
        public bool MoveToDocumentStart()
        {
            var success = true;
            try
            {
                m_documentBuilder.MoveToDocumentStart();
            }
            catch (Exception e)
            {
                success = false;
                Logger?.LogException(e);
            }

            return success;
        }

        /// <summary>
        /// Moves the cursor the end of the document.
        /// </summary>
        /// <returns>True if succeeds, False otherwise.</returns>
        public bool MoveToDocumentEnd()
        {
            var success = true;
            try
            {
                m_documentBuilder.MoveToDocumentEnd();
            }
            catch (Exception e)
            {
                success = false;
                Logger?.LogException(e);
            }

            return success;
        }

        /// <summary>
        /// Moves to the top level parent node whose parent is not document, section or body.
        /// </summary>
        /// <returns>True if succeeds, False otherwise.</returns>
        public bool MoveToTopLevelParent()
        {
            var success = false;
            try
            {
                // If the builder has no current node, the current paragraph is used as the
                // starting point instead.
                AsposeWord.Node sourceNode = m_documentBuilder.CurrentNode != null ? m_documentBuilder.CurrentNode : m_documentBuilder.CurrentParagraph;
                // This climbs until the parent is a Body, Section or Document, which leaves
                // sourceNode on a block-level node of the body. For example, a run inside a table
                // cell resolves to the enclosing table.
                for (AsposeWord.CompositeNode parentNode = sourceNode?.ParentNode; sourceNode != null && parentNode != null && parentNode.NodeType != AsposeWord.NodeType.Body
                    && parentNode.NodeType != AsposeWord.NodeType.Section
                    && parentNode.NodeType != AsposeWord.NodeType.Document; sourceNode = parentNode, parentNode = parentNode.ParentNode)
                {
                    // do nothing
                }
                // This returns false without moving when neither a node nor a paragraph was
                // available to start from.
                if (sourceNode != null)
                {
                    m_documentBuilder.MoveTo(sourceNode);
                    success = true;
                }
            }
            catch (Exception e)
            {
                Logger?.LogException(e);
            }

            return success;
        }

        /// <summary>
        /// Clears the document body, generally except last section's last paragraph.
        /// </summary>
        /// <returns>True if succeeds, False otherwise.</returns>
        public bool ClearDocumentBody()
        {
            var success = true;
            try
            {
                // Only body content is removed. Sections, their page setup, and their headers and
                // footers remain.
                var sections = m_document.Sections;
                sections?.ForEach(section =>
                {
                    (section as AsposeWord.Section)?.Body?.RemoveAllChildren();
                });

                // After RemoveAllChildren every body is empty. EnsureMinimum puts back the minimal
                // structure, so the builder has a paragraph to move to.
                m_document.EnsureMinimum();
                m_documentBuilder.MoveToDocumentStart();
            }
            catch (Exception e)
            {
                success = false;
                Logger?.LogException(e);
            }

            return success;
        }

        /// <summary>
        /// Removes the row formatting and paragraph in cell formatting.
        /// </summary>
        /// <returns>True if succeeds, False otherwise.</returns>
        public bool ResetTableFormatting()
        {
            var success = true;
            try
            {
                // Both cell and row formatting are cleared, so the next table starts from defaults
                // instead of the previous table's settings.
                m_documentBuilder.CellFormat.ClearFormatting();
                m_documentBuilder.RowFormat.ClearFormatting();
            }
            catch (Exception e)
            {
                success = false;
                Logger?.LogException(e);
            }

            return success;
        }

        /// <summary>
        /// Creates a new document that contains a subset of the pages of the current one.
        /// </summary>
        /// <param name="index">Start index of document pages put into the subset document. Zero based.</param>
        /// <param name="count">The count of pages put into the subset document.</param>
        /// <returns></returns>
        public IDocWriter ExtractPages(int index, int count)
        {
            IDocWriter newDoc = null;
            try
            {
                // Index is zero-based. For example, index 2 with count 3 takes the third to fifth
                // pages. The result is a separate document wrapped in its own writer.
                var asposeDoc = m_document.ExtractPages(index, count);
                if (asposeDoc != null)
                {
                    newDoc = new DocumentWriter(asposeDoc) { Logger = this.Logger };
                }
            }
            catch (Exception e)
            {
                Logger?.LogException(e);
            }
            return newDoc;
        }

        /// <summary>
        /// Gets the associated document reader.
        /// </summary>
        /// <returns></returns>
        public IDocReader GetDocumentReader()
        {
            IDocReader reader = null;
            try
            {
                // The reader shares this writer's document and starts at the builder's current
                // node.
                reader = new DocumentReader(m_document, m_documentBuilder.CurrentNode) { Logger = this.Logger };
            }
            catch (Exception e)
            {
                Logger?.LogException(e);
            }
            return reader;
        }

        /// <summary>
        /// Removes any Macros from the document.
        /// </summary>
        public void RemoveMacros()
        {
            try
            {
                // Macros are removed from the document in memory. This affects later saves only.
                m_document.RemoveMacros();
            }
            catch (Exception e)
            {
                Logger?.LogException(e);
            }
        }

        /// <summary>
        /// Prints the document.
        /// </summary>
        /// <param name="printSetting">The print settings</param>
        public void Print(PrintSettings printSetting = null)
        {
            // This is not wrapped in try/catch, so printing errors reach the caller.
            var printer = new DocumentPrinter(m_document) { Logger = this.Logger };
            printer.Print(printSetting);
        }

        private static AsposeWordLists.ListTemplate ToAsposeListTemplate(ListType listType)
        {
            // Any list type not handled below falls back to NumberArabicDot.
            var listTemplate = AsposeWordLists.ListTemplate.NumberArabicDot;
            switch (listType)
            {
                case ListType.BulletDefault:
                    listTemplate = AsposeWordLists.ListTemplate.BulletDefault;
                    break;
                case ListType.BulletCircle:
                    listTemplate = AsposeWordLists.ListTemplate.BulletCircle;
                    break;
                case ListType.BulletSquare:
                    listTemplate = AsposeWordLists.ListTemplate.BulletSquare;
                    break;
                case ListType.BulletDiamonds:
                    listTemplate = AsposeWordLists.ListTemplate.BulletDiamonds;
                    break;
                case ListType.BulletArrowHead:
                    listTemplate = AsposeWordLists.ListTemplate.BulletArrowHead;
                    break;
                case ListType.BulletTick:
                    listTemplate = AsposeWordLists.ListTemplate.BulletTick;
                    break;
                case ListType.NumberDefault:
                    listTemplate = AsposeWordLists.ListTemplate.NumberDefault;
                    break;
                case ListType.NumberArabicParenthesis:
                    listTemplate = AsposeWordLists.ListTemplate.NumberArabicParenthesis;
                    break;
                case ListType.NumberUppercaseRomanDot:
                    listTemplate = AsposeWordLists.ListTemplate.NumberUppercaseRomanDot;
                    break;
                case ListType.NumberUppercaseLetterDot:
                    listTemplate = AsposeWordLists.ListTemplate.NumberUppercaseLetterDot;
                    break;
                case ListType.NumberLowercaseLetterParenthesis:
                    listTemplate = AsposeWordLists.ListTemplate.NumberLowercaseLetterParenthesis;
                    break;
                case ListType.NumberLowercaseLetterDot:
                    listTemplate = AsposeWordLists.ListTemplate.NumberLowercaseLetterDot;
                    break;
                case ListType.NumberLowercaseRomanDot:
                    listTemplate = AsposeWordLists.ListTemplate.NumberLowercaseRomanDot;
                    break;
                case ListType.OutlineNumbers:
                    listTemplate = AsposeWordLists.ListTemplate.OutlineNumbers;
                    break;
                case ListType.OutlineLegal:
                    listTemplate = AsposeWordLists.ListTemplate.OutlineLegal;
                    break;
                case ListType.OutlineBullets:
                    listTemplate = AsposeWordLists.ListTemplate.OutlineBullets;
                    break;
                case ListType.OutlineHeadingsArticleSection:
                    listTemplate = AsposeWordLists.ListTemplate.OutlineHeadingsArticleSection;
                    break;
                case ListType.OutlineHeadingsLegal:
                    listTemplate = AsposeWordLists.ListTemplate.OutlineHeadingsLegal;
                    break;
                case ListType.OutlineHeadingsNumbers:
                    listTemplate = AsposeWordLists.ListTemplate.OutlineHeadingsNumbers;
                    break;
                case ListType.OutlineHeadingsChapter:
                    listTemplate = AsposeWordLists.ListTemplate.OutlineHeadingsChapter;
                    break;
            }
            return listTemplate;
        }

        private static AsposeWord.HeaderFooterType ToAsposeHeaderFooter(HeaderFooterType headerFooter)
        {
            // Any header or footer type not handled below falls back to HeaderPrimary.
            var headerFooterType = AsposeWord.HeaderFooterType.HeaderPrimary;
            switch (headerFooter)
            {
                case HeaderFooterType.HeaderEven:
                    headerFooterType = AsposeWord.HeaderFooterType.HeaderEven;
                    break;
                case HeaderFooterType.HeaderPrimary:
                    headerFooterType = AsposeWord.HeaderFooterType.HeaderPrimary;
                    break;
                case HeaderFooterType.FooterEven:
                    headerFooterType = AsposeWord.HeaderFooterType.FooterEven;
                    break;
                case HeaderFooterType.FooterPrimary:
                    headerFooterType = AsposeWord.HeaderFooterType.FooterPrimary;
                    break;
                case HeaderFooterType.HeaderFirst:
                    headerFooterType = AsposeWord.HeaderFooterType.HeaderFirst;
                    break;
                case HeaderFooterType.FooterFirst:
                    headerFooterType = AsposeWord.HeaderFooterType.FooterFirst;
                    break;
            }
            return headerFooterType;
        }

        private static AsposeWord.BreakType ToAsposeBreakType(BreakType breakType)
        {
            // Any break type other than LineBreak results in a page break.
            var asposeBreakType = AsposeWord.BreakType.PageBreak;
            switch (breakType)
            {
                case BreakType.PageBreak:
                    asposeBreakType = AsposeWord.BreakType.PageBreak;
                    break;
                case BreakType.LineBreak:
                    asposeBreakType = AsposeWord.BreakType.LineBreak;
                    break;
            }

            return asposeBreakType;
        }

        private static AsposeWord.SaveFormat ToAsposeSaveFormat(SaveFormat saveFormat)
        {
            // Values without a case map to Unknown.
            var asposeSaveFormat = AsposeWord.SaveFormat.Unknown;
            switch (saveFormat)
            {
                case SaveFormat.Unknown:
                    asposeSaveFormat = AsposeWord.SaveFormat.Unknown;
                    break;
                case SaveFormat.Doc:
                    asposeSaveFormat = AsposeWord.SaveFormat.Doc;
                    break;
                case SaveFormat.Dot:
                    asposeSaveFormat = AsposeWord.SaveFormat.Dot;
                    break;
                case SaveFormat.Docx:
                    asposeSaveFormat = AsposeWord.SaveFormat.Docx;
                    break;
                case SaveFormat.Docm:
                    asposeSaveFormat = AsposeWord.SaveFormat.Docm;
                    break;
                case SaveFormat.Dotx:
                    asposeSaveFormat = AsposeWord.SaveFormat.Dotx;
                    break;
                case SaveFormat.Dotm:
                    asposeSaveFormat = AsposeWord.SaveFormat.Dotm;
                    break;
                case SaveFormat.Rtf:
                    asposeSaveFormat = AsposeWord.SaveFormat.Rtf;
                    break;
                case SaveFormat.HtmlFixed:
                    asposeSaveFormat = AsposeWord.SaveFormat.HtmlFixed;
                    break;
                case SaveFormat.Html:
                    asposeSaveFormat = AsposeWord.SaveFormat.Html;
                    break;
                default:
                    break;
            }
            return asposeSaveFormat;
        }

        /// <summary>
        /// Gets the current list being applied.
        /// </summary>
        /// <returns>the current list; if current paragraph is not list, null is returned.</returns>
        private List GetCurrentList()
        {
            List list = null;
            try
            {
                var currentList = m_documentBuilder.ListFormat.List;
                if (currentList != null)
                {
                    // A new wrapper is created on every access, so two reads of CurrentList are
                    // different objects around the same list.
                    list = new Data.List(currentList) { Logger = this.Logger };
                }
            }
            catch (Exception e)
            {
                Logger?.LogException(e);
            }

            return list;
        }

        /// <summary>
        /// Gets the list level of current paragragh; if it's not in a list, zero is returned.
        /// </summary>
        /// <returns></returns>
        private int GetListLevelNumber()
        {
            var level = 0;
            try
            {
                // Outside a list this returns whatever level the builder reports, which the
                // summary describes as zero.
                level = m_documentBuilder.ListFormat.ListLevelNumber;
            }
            catch (Exception e)
            {
                Logger?.LogException(e);
            }

            return level;
        }

        /// <summary>
        /// Sets the list level of current paragragh; it's not in a list, operation has no effect.
        /// </summary>
        /// <returns>True if succeeds, False otherwise.</returns>
        private bool SetListLevelNumber(int level)
        {
            var success = true;

            try
            {
                // The level is set only for list items. Otherwise the call does nothing and still
                // reports success.
                if (m_documentBuilder.ListFormat.IsListItem && m_documentBuilder.ListFormat.ListLevelNumber != level)
                {
                    m_documentBuilder.ListFormat.ListLevelNumber = level;
                }
            }
            catch (Exception e)
            {
                success = false;
                Logger?.LogException(e);
            }
            return success;
        }

        /// <summary>
        /// Gets the font which affects the text inserted at current position of document builder cursor.
        /// </summary>
        /// <returns></returns>
        private Font GetFont()
        {
            Font font = null;
            try
            {
                // The wrapper holds the builder's live font, so changes apply to text written
                // afterwards.
                font = new Font(m_documentBuilder.Font) { Logger = this.Logger };
            }
            catch (Exception e)
            {
                Logger?.LogException(e);
            }

            return font;
        }

        /// <summary>
        /// Gets the paragraph constructed at current document cursor
        /// </summary>
        /// <returns></returns>
        private Paragraph GetParagraph()
        {
            Paragraph paragraph = null;
            try
            {
                // A new wrapper is created on each access, around whatever paragraph the cursor is
                // in at that moment.
                paragraph = new Paragraph(m_documentBuilder.CurrentParagraph, m_documentBuilder)
                { Logger = this.Logger };
            }
            catch (Exception e)
            {
                Logger?.LogException(e);
            }

            return paragraph;
        }

        /// <summary>
        /// Gets the PageFormat
        /// </summary>
        /// <returns></returns>
        private PageFormat GetPageFormat()
        {
            PageFormat pageFormat = null;
            try
            {
                // The page setup is the one at the builder's cursor, which is the current
                // section's.
                pageFormat = new PageFormat(m_documentBuilder.PageSetup) { Logger = this.Logger };
            }
            catch (Exception e)
            {
                Logger?.LogException(e);
            }

            return pageFormat;
        }

        /// <summary>
        /// Gets the CellFormat at current cursor.
        /// </summary>
        /// <returns></returns>
        private CellFormat GetCellFormat()
        {
            CellFormat cellFormat = null;
            try
            {
                // The wrapper holds the builder's live cell format, which applies to cells
                // inserted afterwards.
                cellFormat = new CellFormat(m_documentBuilder.CellFormat) { Logger = Logger };
            }
            catch (Exception e)
            {
                Logger?.LogException(e);
            }

            return cellFormat;
        }
        #endregion

        #region IDisposable implementation
        ///<summary>
        ///Provide an object with an ability to free up the memory that was allocated by aspose words
        ///</summary>
        protected virtual void Dispose(bool disposing)
        {
            // Dispose only drops references to the document, the builder and the logger. A
            // disposed writer throws on further use.
            if (disposing)
            {
                m_document = null;
                m_documentBuilder = null;
                Logger = null;
            }
        }

        /// <summary>
        /// There is no finalizer, so Dispose(false) is never called here.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        #endregion
    }
}
