/*
 * Describes one map object for JSON export: its object type, a subtype, its id, its parent, a
 * crosslink target and a description. Every property is optional when deserializing. The object
 * type is written by enum name rather than by number.
 */
using Elnerex.AddInLibrary.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Elnerex.MmWordAddIn.Data
{
    internal class ExportInfo
    {
        [JsonProperty(Required = Required.Default)]
        [JsonConverter(typeof(StringEnumConverter))]
        internal MapObjectType MapObjectType { get; set; }

        [JsonProperty(Required = Required.Default)]
        internal string SubType { get; set; }

        [JsonProperty(Required = Required.Default)]
        internal string Id { get; set; }

        [JsonProperty(Required = Required.Default)]
        internal string Parent { get; set; }

        // mapped CrossLink
        [JsonProperty(Required = Required.Default)]
        internal string PointTo { get; set; }

        // Topic, Callout, Boundary
        [JsonProperty(Required = Required.Default)]
        internal string Description { get; set; }

        /// <summary>
        /// These label constants are not part of the JSON, since Json.NET ignores constants.
        /// </summary>
        internal const string TopicStartLabel = @"TopicStart";

        internal const string TopicInfoEndLabel = @"TopicInfoEnd";
    }
}
