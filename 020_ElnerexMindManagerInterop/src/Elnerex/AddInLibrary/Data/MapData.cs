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
