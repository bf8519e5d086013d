/*
 * Holds one row mapping a Jira field to a topic field, and turns a set of rows into a JSON object
 * keyed by field id.
 */
using System.Collections.Generic;

namespace Elnerex.Wildcat.RestClient.RemoteData
{
    public class JiraTopicFieldMapping
    {
        public bool IsMapped { get; set; }
        public string FieldId { get; set; }
        public string FieldDisplayName { get; set; }
        public string SelectedTopicField { get; set; }
        public List<string> TopicFieldList { get; set; }

        /// <summary>
        /// Only rows with IsMapped set are used, and a row is skipped when its selected topic field
        /// has no internal name. A repeated FieldId keeps the last row's value. For example,
        /// FieldId "summary" resolving to "title" gives {"summary":"title"}.
        /// </summary>
        public static Newtonsoft.Json.Linq.JObject GetMappedFieldsAsObject(IEnumerable<JiraTopicFieldMapping> fieldMappings)
        {
            var result = new Newtonsoft.Json.Linq.JObject();
            foreach(var mapping in fieldMappings)
            {
                if(mapping.IsMapped)
                {
                    string topicFieldInternalName = TopicField.GetInternalName(mapping.SelectedTopicField);
                    if (string.IsNullOrEmpty(topicFieldInternalName))
                        continue;
                    result[mapping.FieldId] = topicFieldInternalName;
                }
            }
            return result;
        }
    }
}
