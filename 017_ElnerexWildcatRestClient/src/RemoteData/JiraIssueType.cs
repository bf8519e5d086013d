/*
 * Turns one issue type's JSON into a JiraIssueType with an id, a name and a list of field
 * metadata. Each property of the "fields" object becomes one JiraFieldMeta, and the property's key
 * becomes that field's Id. Any allowedValues entries become JiraItem choices. HasField later
 * checks for a field by that same key.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Elnerex.Wildcat.RestClient.RemoteData
{
    public class JiraIssueType
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public List<JiraFieldMeta> Fields;

        public JiraIssueType(JObject jobject)
        {
            Id = jobject["id"]?.ToString();
            Name = jobject["name"]?.ToString();

            Fields = new List<JiraFieldMeta>();
            foreach (var kp in jobject["fields"] as JObject)
            {
                JiraFieldMeta fieldMeta = new JiraFieldMeta();
                fieldMeta.Id = kp.Key;
                JObject val = kp.Value as JObject;
                fieldMeta.Name = val["name"]?.ToString() ?? "";
                fieldMeta.IsRequired = val["required"]?.ToObject<bool>() ?? false;
                fieldMeta.HasDefault = val["hasDefaultValue"]?.ToObject<bool>() ?? false;
                // The type comes from the nested schema.type value; when it is missing the type is
                // "", which makes the field a text field.
                fieldMeta.FieldType = val["schema"]?["type"]?.ToString() ?? "";

                // A field with no allowedValues array still gets an empty list.
                fieldMeta.AllowedValues = new List<JiraItem>();
                JArray allowedValuesArray = val["allowedValues"] as JArray;
                if (allowedValuesArray != null)
                {
                    foreach (JToken avToken in allowedValuesArray)
                    {
                        JObject jObject = avToken as JObject;
                        JiraItem item = new JiraItem();
                        item.id = jObject["id"]?.ToString() ?? "";
                        item.name = jObject["name"]?.ToString();
                        // When "name" is missing or empty, the "value" property is used instead,
                        // so {"id":"3","value":"High"} gives the name "High".
                        if (string.IsNullOrEmpty(item.name))
                        {
                            item.name = jObject["value"]?.ToString() ?? "";
                        }
                        fieldMeta.AllowedValues.Add(item);
                    }
                }
                Fields.Add(fieldMeta);
            }
        }

        public bool HasField(string id)
        {
            // Scans the fields in order with a case-sensitive compare and returns false when
            // Fields is empty.
            foreach (JiraFieldMeta fieldMeta in Fields)
            {
                if (fieldMeta.Id == id)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
