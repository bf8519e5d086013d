/*
 * An ApplicationException subtype that carries only a message string.
 */
using System;

namespace Elnerex.Wildcat.RestClient.RemoteSocket
{
    public class RemoteSocketClientException : ApplicationException
    {
        public RemoteSocketClientException(string message) : base(message)
        {

        }
    }
}
