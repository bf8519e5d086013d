using System;
using System.Collections.Generic;

// ReSharper disable once CheckNamespace
namespace Elnerex.MmExcelExportAddIn
{
    /// <summary>
    /// Encapsulate a task data node for a spreadsheet form outline output. This node's parent will be the parent node's
    /// subtopic in the MindManager tree. The x in the tree is a measure of the subtopic level (or depth or hierarchical level).
    /// Each node also records the number of rows this node's subtree occupies if laid out in a spreadsheet.
    /// </summary>
    internal class TreeNode<S, T> where S : class where T : class
    {
        /// <summary>
        /// Static constructor sets defaults for the static fields.
        /// </summary>
        static TreeNode()
        {
            // The outlined layout is the default until a Tree constructor sets the flag.
            TreeNode<S, T>.UseOutlinedLayout=true;
        }

        #region Constructors

        /// <summary>
        /// Private constructor hides data members that can't be set.
        /// </summary>
        private TreeNode()
        {
        }

        /// <summary>
        /// Public constructor checks to make sure that critical data members are set.
        /// </summary>
        /// <param name="row">The node's row.</param>
        /// <param name="column">The node's column.</param>
        public TreeNode(int row,int column)
        {
            Row=row;
            Column=column;
        }

        #endregion

        #region Public members

        /// <summary>
        /// Get or set the GetData delegate providing normalized data.
        /// </summary>
        public static GetDataDelegate<S,T> GetData { get; set; }
        /// <summary>
        /// Also called when the parent object is null, and its result is enumerated, so it must
        /// return a list.
        /// </summary>
        public static Func<S,List<S>> GetChildObjects { get; set; }

        /// <summary>
        /// Get or set the delegate for invoking the code for reporting node addition.
        /// </summary>
        public static NodeAddedCallback<S, T> NodeAddedCallback { get; set; }

        /// <summary>
        /// Get or set a delegate invoker that provides the cancellation state.
        /// </summary>
        public static Func<bool> IsCancellationPending { get; set; }

        /// <summary>
        /// Get or set the delegate invoker that processes a node's data.
        /// </summary>
        public static ProcessNodeDataDelegate<T> ProcessNodeData { get; set; }

        /// <summary>
        /// Gets or sets a value determining whether to use the Outlined layout. 
        /// Outlining means no blank row after the center block. 
        /// None outlining means a blank row between siblings. (Other layouts.)
        /// </summary>
        public static bool UseOutlinedLayout { get; set; }

        /// <summary>
        /// Get the row of a node object.
        /// </summary>
        public int Row { get; private set; }

        /// <summary>
        /// Get the column of a node object.
        /// </summary>
        public int Column { get; private set; }

        /// <summary>
        /// Get the number of rows occupied by this node.
        /// </summary>
        public int RowCount { get; private set; }

        /// <summary>
        /// Get the data held by this node.
        /// </summary>
        public T NodeData { get; private set; }

        /// <summary>
        /// Check whether this node's delegate invokers have necessary delegates.
        /// </summary>
        /// <returns>A value indicating whether the delegate invokers are well-formed.</returns>
        public static bool VerifyDelegates()
        {
            // Only the three build delegates are checked. IsCancellationPending and
            // ProcessNodeData are not.
            return GetData != null && GetChildObjects != null && NodeAddedCallback != null;
        }
        #endregion

        #region Private members

        private readonly List<TreeNode<S,T>> _childNodes = new List<TreeNode<S, T>>();

        #endregion

        #region Notable implementation methods

        /// <summary>
        /// Build the tree recursively.
        /// </summary>
        /// <param name="parentObject">This node's MindManager topic.</param>
        /// <returns>The row index for the next case.</returns>
        public int BuildTree(S parentObject)
        {
            VerifyDelegates();
            if (IsCancellationPending != null && IsCancellationPending())
            {
                // -1 propagates up through every ancestor and stops the whole build.
                return -1;
            }

            NodeData = parentObject != null ? GetData(parentObject) : null;
            // Runs before the children are built, so nodes are reported in pre-order, parent
            // before descendants.
            NodeAddedCallback(this);

            int rowIndex = this.Row;

            // In the outlined layout children start on the row after their parent. Otherwise the
            // first child shares its parent's row.
            if (UseOutlinedLayout)
            {
                rowIndex++;
            }

            foreach (var childObject in GetChildObjects(parentObject))
            {
                var childNode = new TreeNode<S, T>(rowIndex, Column + 1);
                // Each child returns the next free row, so siblings and their subtrees occupy
                // consecutive rows.
                rowIndex = childNode.BuildTree(childObject);
                if (rowIndex == -1)
                {
                    return -1;
                }
                // A child is attached only after its subtree is complete.
                _childNodes.Add(childNode);
            }

            // Example, outlined: a parent at row 2 with two leaf children places them on rows 3
            // and 4, returns 5 and has RowCount 3. Non-outlined: the same parent places them on
            // rows 2 and 3, returns 4 and has RowCount 2, and each leaf has RowCount 0.
            RowCount = rowIndex - Row;

            if (!UseOutlinedLayout)
            {
                // In the non-outlined layout a leaf still takes one row, so the next sibling
                // starts below it.
                if(rowIndex == Row)
                {
                    rowIndex++;
                }
            }

            return rowIndex;
        }

        /// <summary>
        /// Process the tree by invoking the Traverse delegate for each node.
        /// </summary>
        public void Traverse()
        {
            // Pre-order: a parent's cells are filled before its children's.
            ProcessNodeData(NodeData, Row, Column, RowCount);
            foreach (var node in _childNodes)
            {
                node.Traverse();
            }
        }
        #endregion

    }
}
