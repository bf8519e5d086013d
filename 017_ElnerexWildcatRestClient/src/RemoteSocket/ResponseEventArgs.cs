/*
 * Event arguments carrying one Response object, set once at construction.
 */
using System;

namespace Elnerex.Wildcat.RestClient.RemoteSocket
{
    public class ResponseEventArgs : EventArgs
    {
        public ResponseEventArgs(Response response)
        {
            Response = response;
        }

        public Response Response { get; }
    }
}
