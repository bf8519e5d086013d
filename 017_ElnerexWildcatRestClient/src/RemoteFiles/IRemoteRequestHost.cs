using System.Threading;
using System.Windows.Forms;

namespace Elnerex.Wildcat.RestClient.RemoteFiles
{
    /// <summary>
    /// Who runs a request against a place: the window its dialogs belong to and the token that
    /// cancels the request.
    /// </summary>
    public interface IRemoteRequestHost
    {
        IWin32Window HostWindow { get; }

        CancellationToken GetCancellationToken();
    }
}
