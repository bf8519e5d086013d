/*
 * Lists remote protocol kinds; None is the zero value and therefore the default.
 */
namespace Elnerex.Wildcat.RestClient.RemoteFiles
{
  public enum RemoteProtocols {
    None,
    WebDav,
    Sharepoint
  };

}
