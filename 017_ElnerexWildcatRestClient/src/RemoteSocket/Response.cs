/*
 * Holds an event name and the raw bytes of its payload; a null payload becomes empty memory and a
 * null name becomes an empty string.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using SocketIOClient.JsonSerializer;
using SocketIOClient;

namespace Elnerex.Wildcat.RestClient.RemoteSocket
{
    public class Response
    {
        public Response(ReadOnlyMemory<byte>? value, string eventName = null)
        {
            Value = value.GetValueOrDefault();
            EventName = eventName ?? string.Empty;
        }

        public string EventName { get; }
        public ReadOnlyMemory<byte> Value { get; }
    }
}
