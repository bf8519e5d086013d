namespace Elnerex.MmWordAddIn.Core
{
    using Elnerex.MmWordAddIn.Data;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Implements IDisposable, so dispose each reader once reading is finished.
    /// </summary>
    internal interface IDocReader : IDisposable
    {
        /// <summary>
        /// Gets the paragraph style list.
        /// </summary>
        /// <value>The list of paragraph styles.</value>
        List<string> ParagraphStyleList { get; }

        /// <summary>
        /// Gets the list of built in paragraph styles.
        /// </summary>
        /// <value>The list of built in paragraph styles.</value>
        List<string> BuiltInParagraphStyleList { get; }

        /// <summary>
        /// Gets the paragraphs.
        /// </summary>
        /// <value>The paragraphs.</value>
        IEnumerable<Paragraph> AllParagraphs { get; }

        /// <summary>
        /// Counterpart of AllParagraphs limited to top-level paragraphs.
        /// </summary>
        IEnumerable<Paragraph> TopLevelParagraphs { get; }

        /// <summary>
        /// Gets the tables.
        /// </summary>
        /// <value>The tables.</value>
        IEnumerable<Table> AllTables { get; }

        /// <summary>
        /// Counterpart of AllTables limited to top-level tables.
        /// </summary>
        IEnumerable<Table> TopLevelTables { get; }

        /// <summary>
        /// Gets a value whether there is content in the document.
        /// </summary>
        /// <value>Whether there is content in the document.</value>
        bool HasContent { get; }

        /// <summary>
        /// Gets a value whether this document has macros.
        /// </summary>
        bool HasMacros { get; }

        /// <summary>
        /// Gets the page count
        /// </summary>
        /// <value>The page count for this document.</value>
        int PageCount { get;}

        /// <summary>
        /// Returns a new IDocWriter. Since it is IDisposable, the caller should dispose it.
        /// importedNodesCount reports how many of the given nodes were imported.
        /// </summary>
        IDocWriter CreateDocumentFromNodes(IEnumerable<BaseDocumentNode> nodes, bool copyHiddenText, out int importedNodesCount);
    }
}
