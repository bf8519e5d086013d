/*
 * Feedback events for query and send-to actions: selected, succeeded and failed, plus query
 * refreshed.
 */
namespace TelmeTro.MMHelpers
{
    internal enum EmjFeedbackAction
    {
        QuerySelected = 0,
        QuerySucceded = 1,
        QueryFailed = 2,
        QueryRefreshed = 3,
        SendToSelected = 4,
        SendToSucceded = 5,
        SendToFailed = 6,
    }
}
