using System;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

namespace Elnerex.UsageLog.Client.Environment
{
	#region public class TaskPaneInfo

	/// <summary>
	/// This class holds data about the TaskPane window.
	/// </summary>
	[GuidAttribute("19AD8F5D-3469-4B0E-9C94-7E23E43BF621")]
	[ClassInterface(ClassInterfaceType.None)]
	public class TaskPaneInfo : ITaskPaneInfo
	{
		#region data

		/// <summary>
		/// Null until a caller sets the active pane.
		/// </summary>
		private string _activePane;

		#endregion //data

		#region constructor
		

		/// <summary>
		/// Default constructor for the TaskPaneInfo class.
		/// </summary>
		public TaskPaneInfo()
			: this(null)
		{
		}
		/// <summary>
		/// Constructor for the TaskPaneInfo class.
		/// </summary>
		/// <param name="activePane">String identifying the active taskpane (notes, chat, alltasks, misctasks)</param>
		public TaskPaneInfo(string activePane)
		{
			// The pane name is stored as given, with no check against the listed names.
			_activePane = activePane;
		}

		#endregion //constructor

		#region methods

		/// <summary>
		/// Sets the active task pane
		/// </summary>
		/// <param name="activePane">Active task pane</param>
		public void SetActivePane(string activePane)
		{
			_activePane = activePane;
		}

		#endregion //methods

		#region accessors

		/// <summary>
		/// Gets or sets the active task pane
		/// </summary>
		public string ActivePane
		{
			get { return _activePane; }
			set { _activePane = value; }
		}

		#endregion //accessors
	}
	#endregion //public class TaskPaneInfo
}
