/*
 * Declares get and set access to a WebDAV property's name, namespace and value.
 */
namespace Elnerex.Wildcat.RestClient.RemoteFiles
{
  public interface IWebDavProperty
  {
    string GetDecodedValue();
    string GetName();
    void SetName(string name);
    void SetNamespace(string nameSpace);
    string GetValue();
    void SetValue(string value);
  }
}
