namespace Elnerex.MmWordAddIn.Data
{
    /// <summary>
    /// Defines the types of nodes within a document.
    /// </summary>
    public enum NodeType
    {
        /// <summary>
        /// Any node.
        /// </summary>
        Any,
        
        /// <summary>
        /// An unknown node type.
        /// </summary>
        Unknown,
        
        /// <summary>
        /// A table node.
        /// </summary>
        Table,
        
        /// <summary>
        /// A row node.
        /// </summary>
        Row,
        
        /// <summary>
        /// A cell node.
        /// </summary>
        Cell,

        /// <summary>
        /// A paragraph node.
        /// </summary>
        Paragraph,

        /// <summary>
        /// A shape node.
        /// </summary>
        Shape,

        /// <summary>
        /// A text node.
        /// </summary>
        Text
    }
}
