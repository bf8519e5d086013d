/*
 * Groups two OAuth error code strings as shared public constants.
 */
namespace Elnerex.Wildcat.RestClient.RemoteFiles
{
  public static class MsalErrorAdd
  {
    public const string AccessDenied = "access_denied";
    public const string ConsentRequired = "consent_required";
  }
}
