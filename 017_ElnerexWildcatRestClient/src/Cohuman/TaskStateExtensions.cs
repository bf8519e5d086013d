/*
 * Maps between TaskState values and the lowercase state names used in the Cohuman JSON, in both
 * directions. A state read with TaskStateFromString can therefore be written back unchanged with
 * TaskStateToString.
 */
namespace Elnerex.Wildcat.RestClient.Cohuman
{
    internal static class TaskStateExtensions
	{
		#region private static fields

		private const string _proposed = "proposed";
		private const string _active = "active";
		private const string _snoozing = "snoozing";
		private const string _finished = "finished";
		private const string _closed = "closed";
		private const string _archived = "archived";
		private const string _deleted = "deleted";
		private const string _future = "future";

		#endregion

		#region public static methods

		/// <summary>
		/// Returns null for any value that has no name here, such as TaskState.Undefined.
		/// </summary>
		public static string TaskStateToString(this TaskState state)
		{
			switch (state)
			{
				case TaskState.Proposed: return _proposed;
				case TaskState.Active: return _active;
				case TaskState.Snoozing: return _snoozing;
				case TaskState.Finished: return _finished;
				case TaskState.Closed: return _closed;
				case TaskState.Archived: return _archived;
				case TaskState.Deleted: return _deleted;
				case TaskState.Future: return _future;

			}
			return null;
		}

		/// <summary>
		/// Matching is exact and case-sensitive: "active" gives Active, while "Active", null or an
		/// unknown name gives Undefined.
		/// </summary>
		public static TaskState TaskStateFromString(this string stateString)
		{
			switch (stateString)
			{
				case _proposed: return TaskState.Proposed;
				case _active: return TaskState.Active;
				case _snoozing: return TaskState.Snoozing;
				case _finished: return TaskState.Finished;
				case _closed: return TaskState.Closed;
				case _archived: return TaskState.Archived;
				case _deleted: return TaskState.Deleted;
				case _future: return TaskState.Future;
			}
			return TaskState.Undefined;
		}

		#endregion
	}
}
