using System.IO;
using Elnerex.MmWordAddIn.Data;

namespace Elnerex.MmWordAddIn.Core
{
    using System;

    /// <summary>
    /// Writes content at a cursor position. The Move methods set where the next AddText, AddImage,
    /// list, table or field call lands. CurrentParagraph, CurrentFont and CurrentList describe that
    /// position. Lists and tables open and close in pairs: StartList with EndList, and StartTable
    /// with EndTable. Bookmarks are paired by name through StartBookmark and EndBookmark. Most
    /// members report success as a bool, so check the result before relying on the document state.
    /// This type is IDisposable, so whoever creates a writer should dispose it.
    /// </summary>
    internal interface IDocWriter : IDisposable
    {
        /// <summary>
        /// Gets the CurrentList.
        /// </summary>
        /// <value>The CurrentList.</value>
        List CurrentList { get; }

        /// <summary>
        /// Gets or sets the index of the current list level.
        /// </summary>
        /// <value>The index of the current list level.</value>
        int CurrentListLevelNumber { get; set; }

        /// <summary>
        /// Gets the current font.
        /// </summary>
        /// <value>The current font.</value>
        Font CurrentFont { get; }

        /// <summary>
        /// Gets the current paragraph.
        /// </summary>
        /// <value>The current paragraph.</value>
        Paragraph CurrentParagraph { get; }

        /// <summary>
        /// Gets the page format.
        /// </summary>
        /// <value>The page format.</value>
        PageFormat PageFormat { get; }

        /// <summary>
        /// Gets the cell format.
        /// </summary>
        /// <value>The cell format.</value>
        CellFormat CellFormat { get; }

        /// <summary>
        /// Adds the text.
        /// </summary>
        /// <param name="text">The text to add.</param>
        /// <returns>True if the text was added.</returns>
        bool AddText(string text);

        /// <summary>
        /// Adds html.
        /// </summary>
        /// <param name="html">The html to add.</param>
        /// <param name="useParagraphStyle">if set to True uses the paragraph style when adding the html.</param>
        /// <returns>True if the html was added.</returns>
        bool AddHtml(string html, bool useParagraphStyle = false);

        /// <summary>
        /// Adds the image.
        /// </summary>
        /// <param name="stream">The image stream.</param>
        /// <param name="width">The requested width.</param>
        /// <param name="height">The requested height.</param>
        /// <returns>A shape for the new image.</returns>
        Shape AddImage(Stream stream, double width = 0, double height = 0);

        /// <summary>
        /// Adds a break element.
        /// </summary>
        /// <param name="breakType">The break type.</param>
        /// <returns>True if the break was added.</returns>
        bool AddBreak(BreakType breakType);

        /// <summary>
        /// Adds the line.
        /// </summary>
        /// <returns>True if a break was added.</returns>
        bool AddLine();

        /// <summary>
        /// Ends the paragraph.
        /// </summary>
        /// <param name="keepIndent">if set to true retains the indentation.</param>
        /// <returns>True if the paragraph was ended.</returns>
        bool EndParagraph(bool keepIndent = false);

        /// <summary>
        /// Saves the specified file path.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <returns>True if the document was saved.</returns>
        bool Save(string filePath, SaveFormat saveFormat);

        /// <summary>
        /// Starts the list.
        /// </summary>
        /// <param name="listType">Type of the list.</param>
        /// <returns>The started list.</returns>
        List StartList(ListType listType);

        /// <summary>
        /// Sets the list.
        /// </summary>
        /// <param name="list">The list.</param>
        /// <param name="level">The level.</param>
        /// <returns></returns>
        bool SetList(List list, int level = 0);

        /// <summary>
        /// Ends the list.
        /// </summary>
        /// <returns>True if the current list was ended.</returns>
        bool EndList();

        /// <summary>
        /// Increases the list level.
        /// </summary>
        /// <returns>True if the level was increased.</returns>
        bool IncreaseListLevel();

        /// <summary>
        /// Decreases the list level.
        /// </summary>
        /// <returns>True if the level was decreased.</returns>
        bool DecreaseListLevel();

        /// <summary>
        /// Starts the table.
        /// </summary>
        /// <returns>The new table.</returns>
        Table StartTable();

        /// <summary>
        /// Ends the table.
        /// </summary>
        /// <returns>The current table.</returns>
        Table EndTable();

        /// <summary>
        /// Starts a bookmark.
        /// </summary>
        /// <param name="name">The bookmark name.</param>
        /// <returns>True is the bookmark was added.</returns>
        bool StartBookmark(string name);

        /// <summary>
        /// Ends the bookmark.
        /// </summary>
        /// <param name="name">The bookmark name.</param>
        /// <returns>True if the bookmark was ended.</returns>
        bool EndBookmark(string name);

        /// <summary>
        /// Inserts a hyperlink.
        /// </summary>
        /// <param name="displayText">The display text.</param>
        /// <param name="urlOrBookmark">The URL or bookmark.</param>
        /// <param name="isBookmark">if set to True url is a bookmark.</param>
        /// <returns>The field.</returns>
        Field InsertHyperlink(string displayText, string urlOrBookmark, bool isBookmark);

        /// <summary>
        /// Inserts the table of contents.
        /// </summary>
        /// <param name="format">The format.</param>
        /// <returns>The TOC field. The TOC field's value is the TOC itself.</returns>
        Field InsertTableOfContents(string format);

        /// <summary>
        /// Inserts a field with specified field code.
        /// </summary>
        /// <param name="fieldCode">The field code.</param>
        /// <param name="fieldValue">The field value.</param>
        Field InsertField(string fieldCode, string fieldValue);

        /// <summary>
        /// Updates the fields.
        /// </summary>
        /// <returns>True if the fields are updated.</returns>
        bool UpdateFields();

        /// <summary>
        /// Moves to the specified header/footer.
        /// </summary>
        /// <param name="headerFooterType">The header footer type.</param>
        /// <returns>True if the cursor has moved to the header/footer.</returns>
        bool MoveToHeaderFooter(HeaderFooterType headerFooterType);

        /// <summary>
        /// Copies a style from another document.
        /// </summary>
        /// <param name="docReader">The document reader for the document where the style is located.</param>
        /// <param name="srcStyleName">Name of the source style.</param>
        /// <param name="newStyleName">Optional name for the new style. If not specified the source style name will be used.</param>
        /// <returns>True if the style was copied.</returns>
        bool CopyStyleFrom(IDocReader docReader, string srcStyleName, string newStyleName = null);

        /// <summary>
        /// Copies the style.
        /// </summary>
        /// <param name="srcStyleName">Name of the source style.</param>
        /// <param name="newStyleName">New name of the style.</param>
        /// <returns>True if the style was copied.</returns>
        bool CopyStyle(string srcStyleName, string newStyleName);

        /// <summary>
        /// Determines whether this document has a style with the specified name.
        /// </summary>
        /// <param name="styleName">Name of the style.</param>
        /// <returns></returns>
        bool HasStyle(string styleName);

        /// <summary>
        /// Gets the style.
        /// </summary>
        /// <param name="styleName">Name of the style.</param>
        /// <returns>The style.</returns>
        Style GetStyle(string styleName);

        /// <summary>
        /// Inserts the style separator for lists.
        /// </summary>
        /// <returns>True if the style separator was inserted.</returns>
        bool InsertStyleSeparator();

        /// <summary>
        /// Places the cursor at the given node so that the following writes go there. The bool
        /// tells whether the move happened. If it is false, later writes still target the previous
        /// position, so check it before inserting content.
        /// </summary>
        bool MoveTo(BaseDocumentNode node);

        /// <summary>
        /// Moves to the beginning of the document.
        /// </summary>
        /// <returns>True if cursor is moved.</returns>
        bool MoveToDocumentStart();

        /// <summary>
        /// Moves to the end of the document.
        /// </summary>
        /// <returns>True if the cursor is moved.</returns>
        bool MoveToDocumentEnd();

        /// <summary>
        /// Moves to the top level parent node.
        /// </summary>
        /// <returns>True if the cursor is moved.</returns>
        bool MoveToTopLevelParent();

        /// <summary>
        /// Clears all the body content from the document.
        /// </summary>
        /// <returns>True if the content is removed.</returns>
        bool ClearDocumentBody();

        /// <summary>
        /// Resets table formatting.
        /// </summary>
        /// <returns>True if formatting is reset.</returns>
        bool ResetTableFormatting();

        /// <summary>
        /// Returns a new writer that holds count pages starting at index. For example, index 2 with
        /// count 3 asks for three consecutive pages beginning at page index 2. The result is a
        /// separate IDisposable object, so dispose it independently of this writer.
        /// </summary>
        IDocWriter ExtractPages(int index, int count);

        /// <summary>
        /// Gives a reader over this writer's document, for example to pass to CopyStyleFrom or to
        /// read PageCount. The reader is IDisposable too, so dispose it when you are finished with
        /// it.
        /// </summary>
        IDocReader GetDocumentReader();

        /// <summary>
        /// Removes the macros from the document.
        /// </summary>
        void RemoveMacros();
    }
}
