using System;
using Newtonsoft.Json.Linq;

namespace Elnerex.Wildcat.RestClient.Cohuman
{
    /// <summary>
    /// A Cohuman project. A task without a project passes null here, which leaves every field
    /// unset (Id 0).
    /// </summary>
    public class CohumanProjectData
    {
        internal CohumanProjectData(JObject jObject)
        {
            if (jObject == null)
            {
                return;
            }
            Id = (int?)jObject["id"] ?? 0;
            Name = (string)jObject["name"];
            Path = (string)jObject["path"];
            CreatedAt = (DateTime?)jObject["created_at"];
        }

        public int Id { get; private set; }
        public string Name { get; private set; }
        public string Path { get; private set; }
        public DateTime? CreatedAt { get; private set; }
    }
}
