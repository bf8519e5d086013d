/*
 * Socket.IO JSON serializer that passes text through instead of parsing it. Serialize wraps the
 * first argument's ToString in brackets, and Deserialize converts the raw JSON string with
 * Convert.ChangeType.
 */
using SocketIOClient.JsonSerializer;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Elnerex.Wildcat.RestClient.RemoteSocket
{
    class RemoteSocketClientJsonSerializer : IJsonSerializer
    {
        public T Deserialize<T>(string json)
        {
            T obj = default(T);

            try
            {
                // Succeeds for string or IConvertible targets; when the conversion throws, the
                // catch leaves default(T), for example null for a class.
                obj = (T)Convert.ChangeType(json, typeof(T));
            }
            catch { }

            return obj;
        }

        public T Deserialize<T>(string json, IList<byte[]> incomingBytes)
        {
            return Deserialize<T>(json);
        }

        public JsonSerializeResult Serialize(object[] data)
        {
            var jsonSerializeResult = new JsonSerializeResult
            {
                Json = string.Empty,
                Bytes = new List<byte[]>(),
            };

            if (data?.Count() > 0)
            {
                jsonSerializeResult.Json = data.First()?.ToString() ?? string.Empty;
                jsonSerializeResult.Json = "[" + jsonSerializeResult.Json + "]";
            }

            return jsonSerializeResult;
        }
    }
}
