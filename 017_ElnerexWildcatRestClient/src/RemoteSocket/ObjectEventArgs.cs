/*
 * Event arguments carrying one arbitrary object, set once at construction.
 */
using System;

namespace Elnerex.Wildcat.RestClient.RemoteSocket
{
    public class ObjectEventArgs : EventArgs
    {
        public ObjectEventArgs(object obj)
        {
            Object = obj;
        }

        public object Object { get; }
    }
}
