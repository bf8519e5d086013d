/*
 * Describes a SharePoint location for remote files: besides the base place, it exposes Microsoft
 * Graph and site identifiers, client and token endpoint settings, and an address check.
 */
namespace Elnerex.Wildcat.RestClient.RemoteFiles
{
  public interface ISharePointRemoteFilePlace : IRemoteFilePlace
  {
    string GraphAccessToken { get; }
    string GraphSiteId { get; }
    string Address { get; }
    bool IsSharepointOnline { get; }
    string SiteId { get; }
    string SiteCollectionId { get; }
    string ClientId { get; }
    string TokenCache { get; }
    string TokenUri { get; }
    string RedirectUri { get; }
    string GraphScopes { get; }

    bool IsSiteAddress(string fileAddress, bool checkHostOnly);

    /// <summary>
    /// The task's boolean result reports whether the access token refresh succeeded.
    /// </summary>
    System.Threading.Tasks.Task<bool> RefreshAccessTokenAsync();
  }
}
