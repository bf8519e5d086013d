namespace Elnerex.Wildcat.RestClient.RemoteFiles
{
    /// <summary>
    /// Responsponsible for explaining the error codes returned by the RemoteFilePlace. Usually these error codes
    /// are some intenal http codes. This interface transalate these to friendly exaplanations.
    /// </summary>
    public interface RemoteFilePlaceErrorHandling
    {
        /// <summary>
        /// Gets the friendly error.
        /// </summary>
        string GetFriendlyError(object code);
    }
}
