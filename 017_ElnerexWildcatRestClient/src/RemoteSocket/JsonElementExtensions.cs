/*
 * Serializes a JsonElement back to UTF-8 JSON, either as a readable stream or as memory. Both
 * methods write through a Utf8JsonWriter, which is disposed, and so flushed, before the output is
 * used.
 */
using System.Buffers;
using System.IO;
using System.Text.Json;

namespace Elnerex.Wildcat.RestClient.RemoteSocket
{
    using Elnerex.Wildcat.RestClient.Utils;


    public static class JsonElementExtensions
    {
        public static Stream GetUtf8Stream(this JsonElement element)
        {
            Stream output = new MemoryStream();
            using (var writer = new Utf8JsonWriter(output))
            {
                element.WriteTo(writer);
            }
            // Rewinds so callers read from the first byte.
            output.Seek(0, SeekOrigin.Begin);
            return output;
        }

        public static System.ReadOnlyMemory<byte> GetUtf8Memory(this JsonElement element)
        {
            var output = new HeapArrayBufferWriter<byte>();
            using (var writer = new Utf8JsonWriter(output))
            {
                element.WriteTo(writer);
            }
            return output.WrittenMemory;
        }
    }
}
