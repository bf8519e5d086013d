/*
 * Task states; Undefined is zero, so it is the default value.
 */
namespace Elnerex.Wildcat.RestClient.Cohuman
{
    public enum TaskState
    {
        Undefined,
        Proposed,
        Active,
        Snoozing,
        Finished,
        Closed,
        Archived,
        Deleted,
        Future,
    }
}
