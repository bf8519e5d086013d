using System;
using System.Collections.Generic;
using System.ComponentModel;

// ReSharper disable once CheckNamespace
namespace Elnerex.MmExcelExportAddIn
{
    /// <summary>
    /// Encapsulate a tree of task data. The data may be sourced by wrapping MM API calls or data already wrapped in another structure.
    /// A delegate is used to poll the sourcing layer for more data at each node.
    /// Data is transformed to text strings are by an optional traverse function. A delegate is needed to invoke external code.
    /// </summary>
    /// <typeparam name="S">The structure to serve as the sourcing layer.</typeparam>
    /// <typeparam name="T">The task data structure to build in the tree.</typeparam>
    internal class Tree<S,T> where S:class where T:class
    {
        /// <summary>
        /// The root sits at row 0, column 0 and holds the data of the object passed to BuildTree.
        /// </summary>
        private TreeNode<S,T> _rootNode = new TreeNode<S,T>(0,0);
        private int _currentNodeCount;
        private readonly int _totalNodeCount;
        #region Constructors

        /// <summary>
        /// Private default constructor indicates an error if invoked.
        /// </summary>
        private Tree()
        {
        }

        /// <summary>
        /// Public constructor that creates a new tree object with the specified maximum node capacity.
        /// </summary>
        /// <param name="nodeCount">The maximum nodes that can be added to the tree.</param>
        /// <param name="useOutlinedLayout"></param>
        public Tree(int nodeCount, bool useOutlinedLayout)
        {
            // Used only as the denominator for progress percentages.
            _totalNodeCount = nodeCount;
            // The layout flag is static, so it is shared by every tree with the same S and T.
            // Constructing another tree changes it for all of them.
            TreeNode<S, T>.UseOutlinedLayout = useOutlinedLayout;
        }
        #endregion

        #region Public members
        public void SetDelegates(Func<S,List<S>> getChildObjects, GetDataDelegate<S,T> getData, Func<T, bool> nodeAddedCallback ) 
        {
            // These delegates are static too. Only one tree per S and T pair can be built at a
            // time without them being overwritten.
            TreeNode<S, T>.GetChildObjects = getChildObjects;
            TreeNode<S, T>.GetData = getData;
            // && short-circuits. CountColumns always returns true, but ReportProgress runs only
            // when the supplied callback returns true for the node's data.
            TreeNode<S,T>.NodeAddedCallback = node=>CountColumns(node) && nodeAddedCallback.Invoke(node.NodeData) && ReportProgress();
        }

        public BackgroundWorker BackgroundWorker { get; set; }

        /// <summary>
        /// Get the column count.
        /// </summary>
        public int ColumnCount { get; private set; }

        /// <summary>
        /// Get the row count.
        /// </summary>
        public int RowCount { get; private set; }
        #endregion

        #region Private Members

        /// <summary>
        /// Increment the count of nodes built and report the current progress in the tree-building task.
        /// </summary>
        private bool ReportProgress()
        {
            // The counter advances even when no worker is attached.
            ++_currentNodeCount;
            if (BackgroundWorker != null)
            {
                BackgroundWorker.ReportProgress(GetBuildTreeProgress(_currentNodeCount));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Calculate the column spread of this tree. Go as far as the deepest node in the tree.
        /// </summary>
        /// <param name="node">The offspring node.</param>
        private bool CountColumns(TreeNode<S, T> node)
        {
            // Nodes arrive parent before child, so a new depth is always exactly one past the
            // current maximum. ColumnCount therefore ends as the deepest column + 1: a root alone
            // gives 1, and a root with children gives 2.
            if(node.Column >= ColumnCount)
            {
                ColumnCount = ColumnCount + 1;
            }
            return true;
        }

        /// <summary>
        /// The progress calculation for the task of building the tree.
        /// </summary>
        /// <param name="currentNodeCount">The number of nodes parsed so far.</param>
        /// <returns></returns>
        private int GetBuildTreeProgress(int currentNodeCount)
        {
            if (_totalNodeCount > 0)
            {
                // Integer percentage. Example: 5 of 40 nodes gives 12.
                return 100 * currentNodeCount / _totalNodeCount;
            }
            return 0;
        }
        #endregion

        #region Public Notable Members

        /// <summary>
        /// BuildTree builds a tree of the MindManager topic hierarchy as TaskData structures. This tree can then
        /// be traversed to create the output.
        /// </summary>
        /// <param name="rootObject">The root MindManager topic.</param>
        public bool BuildTree(S rootObject)
        {
            try
            {
                // The root returns the next free row, which equals the number of rows used, or -1
                // on cancellation. Example, outlined: a root with two leaf children uses rows 0 to
                // 2, giving 3.
                RowCount = _rootNode.BuildTree( rootObject );
            }
            catch (SystemException)
            {
                // A cancelled build still reaches the true return below, with RowCount set to -1.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Traverse processes the tree without exposing the hierarchical relationships, instead providing a
        /// "flattened" sequence to a delegate that can deal with data at a row/column address. The output
        /// routine needn't know or care about the underlying structure, type agnostically reporting each
        /// cell's address as it encounters it.
        /// </summary>
        /// <param name="processNodeData">The delegate that receives the row and column of each node.</param>
        public bool Traverse(ProcessNodeDataDelegate<T> processNodeData)
        {
            // Stored statically before the walk, since every node reads it from the shared field.
            TreeNode<S, T>.ProcessNodeData = processNodeData;
            try
            {
                _rootNode.Traverse();
            }
            catch (SystemException)
            {
                return false;
            }
            return true;
        }
        #endregion
    }
}
