using System;

namespace Elnerex.AddInLibrary.Data
{
    /// <summary>A relationship between two map objects.</summary>
    public class RelationshipInfo
    {
        public RelationshipInfo(string id)
        {
            Id = id;
        }

        public string Id { get; set; }
        public string Name { get; set; }
        public string Object1Id { get; set; }
        public string Object2Id { get; set; }
        public MapObjectType Object1Type { get; set; }
        public MapObjectType Object2Type { get; set; }
        public RelationshipConnectionType? Connection1Type { get; set; }
        public RelationshipConnectionType? Connection2Type { get; set; }
    }

    /// <summary>A map marker group (icons or tags) of a map.</summary>
    public class MarkersGroup
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }
}

namespace Elnerex.AddInLibrary.Data
{
    /// <summary>A run of a topic's text with its own font.</summary>
    public partial class FontRange
    {
        public int Start { get; set; }
        public int Length { get; set; }
        public string Name { get; set; }
        public float? Size { get; set; }
        public bool? Bold { get; set; }
        public bool? Italic { get; set; }
        public bool? Underline { get; set; }
        public bool? Strikethrough { get; set; }
        public System.Drawing.Color? Color { get; set; }
    }
}

namespace Elnerex.AddInLibrary.Data
{
    /// <summary>A topic's font: each value as the topic sets it, or null where the topic keeps its style's default.</summary>
    public class FontWithDefault
    {
        public FormatValue<string> Name { get; set; } = new FormatValue<string>();
        public FormatValue<float> Size { get; set; } = new FormatValue<float>();
        public FormatValue<bool> Bold { get; set; } = new FormatValue<bool>();
        public FormatValue<bool> Italic { get; set; } = new FormatValue<bool>();
        public FormatValue<bool> Underline { get; set; } = new FormatValue<bool>();
        public FormatValue<bool> Strikethrough { get; set; } = new FormatValue<bool>();
        public FormatValue<System.Drawing.Color> TextColor { get; set; } = new FormatValue<System.Drawing.Color>();
        /// <summary>Whether the font has its style's defaults to fall back on.</summary>
        public bool CanHaveDefaults { get; set; } = true;
        public System.Collections.Generic.List<FontRange> Ranges { get; set; } = new System.Collections.Generic.List<FontRange>();
    }

    /// <summary>A file attached to a topic.</summary>
    public class AttachmentInfo
    {
        public string Id { get; set; }
        public string FileName { get; set; }
        public string Path { get; set; }
    }
}
