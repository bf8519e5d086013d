using System.Collections.Generic;
using Elnerex.AddInLibrary.Data;

namespace Elnerex.MmExcel.Core
{
    /// <summary>
    /// Topic contents tree
    /// </summary>
    internal class ExportTopicsTree
    {
		/// <summary>
		/// Tree root node
		/// </summary>
		internal Node Root { get; } = new Node();

		/// <summary>
		/// Hierarchy node
		/// </summary>
		internal class Node
		{
			/// <summary>
			/// Data object
			/// </summary>
			internal TopicData Data { get; set; } = new TopicData(string.Empty);

			/// <summary>
			/// Parent node
			/// </summary>
			internal Node Parent { get; set; }

			/// <summary>
			/// Sibling callout parent node
			/// </summary>
			internal Node CalloutParent { get; set; }

			/// <summary>
			/// For callouts: the hierarchic level
			/// </summary>
			internal int Level { get; set; }

			/// <summary>
			/// Nodes collection
			/// </summary>
			internal List<Node> SubNodes { get; set; } = new List<Node>();

			/// <summary>
			/// Callouts collection
			/// </summary>
			internal List<Node> CalloutNodes { get; set; } = new List<Node>();
		}
	}
}
