namespace Elnerex.Wildcat.RestClient.RemoteData.Data
{
    // The query view model imports this namespace; the Jira data types it uses (JiraItem, JiraIssue,
    // JiraField) are declared in Elnerex.Wildcat.RestClient.RemoteData beside their other callers.
}
