using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Elnerex.Wildcat.RestClient.RemoteData
{
    /// <summary>
    /// An id and a display name, as the Jira dialogs list projects, filters, users and options.
    /// </summary>
    public class JiraItem
    {
        public string id { get; set; }
        public string name { get; set; }

        public override string ToString()
        {
            return name;
        }
    }

    /// <summary>
    /// One comment of an issue.
    /// </summary>
    public class JiraComment
    {
        public string Author { get; set; }
        public string Body { get; set; }
        public DateTime? Created { get; set; }
    }

    /// <summary>
    /// One field of an issue: its id, display name and the raw JSON value the service holds.
    /// </summary>
    public class JiraField
    {
        public JiraField(string id)
        {
            Id = id;
        }

        public string Id { get; }
        public string Name { get; set; }
        public JToken Value { get; set; }
        public string IconUrl { get; set; }

        /// <summary>
        /// The value converted to T, or default(T) when it is missing or does not convert.
        /// </summary>
        public T GetValueAs<T>()
        {
            try
            {
                return Value == null || Value.Type == JTokenType.Null ? default(T) : Value.ToObject<T>();
            }
            catch (Exception)
            {
                return default(T);
            }
        }

        public void SetValueAs<T>(T value)
        {
            Value = value == null ? JValue.CreateNull() : JToken.FromObject(value);
        }

        /// <summary>
        /// The texts the value shows: a plain value itself, an object its name (or value, or
        /// displayName), an array each of its elements so.
        /// </summary>
        public List<string> GetTextValues()
        {
            if (Value is JArray array)
            {
                return array.Select(GetText).Where(t => t != null).ToList();
            }
            var text = GetText(Value);
            return text == null ? new List<string>() : new List<string> { text };
        }

        /// <summary>
        /// Writes texts back in the shape the value had: an array stays an array, an object keeps
        /// its name or value key.
        /// </summary>
        public void SetTextValues(List<string> texts)
        {
            if (Value is JArray array)
            {
                var first = array.First as JObject;
                Value = new JArray(texts.Select(t => first == null ? (JToken)t : MakeObject(first, t)));
            }
            else if (Value is JObject obj)
            {
                Value = MakeObject(obj, texts[0]);
            }
            else
            {
                Value = texts[0];
            }
        }

        private static JObject MakeObject(JObject shape, string text)
        {
            return new JObject { [shape.ContainsKey("value") ? "value" : "name"] = text };
        }

        private static string GetText(JToken token)
        {
            if (token == null || token.Type == JTokenType.Null)
            {
                return null;
            }
            if (token is JObject obj)
            {
                return (string)(obj["name"] ?? obj["value"] ?? obj["displayName"]);
            }
            return token.ToString();
        }
    }

    /// <summary>
    /// An issue as the mapping reads it: the standard parts, its comments and every field by id.
    /// </summary>
    public class JiraIssue
    {
        public JiraIssue(string id)
        {
            Id = id;
            Comments = new List<JiraComment>();
            Fields = new Dictionary<string, JiraField>();
        }

        /// <summary>
        /// Reads an issue answer of the service (fields, and the field names when "names" was
        /// expanded).
        /// </summary>
        public JiraIssue(JObject issueObject) : this((string)issueObject["id"])
        {
            Key = (string)issueObject["key"];
            var fields = issueObject["fields"] as JObject ?? new JObject();
            var names = issueObject["names"] as JObject;
            Summary = (string)fields["summary"];
            Description = fields["description"]?.Type == JTokenType.String ? (string)fields["description"] : fields["description"]?.ToString();
            int priority;
            if (int.TryParse((string)(fields["priority"] as JObject)?["id"], out priority))
            {
                Priority = priority;
            }
            // An unassigned issue carries "assignee": null.
            Assignee = (string)(fields["assignee"] as JObject)?["displayName"];
            AssigneeId = (string)(fields["assignee"] as JObject)?["accountId"];
            foreach (var comment in (fields["comment"]?["comments"] as JArray) ?? new JArray())
            {
                Comments.Add(new JiraComment
                {
                    Author = (string)(comment["author"] as JObject)?["displayName"],
                    Body = comment["body"]?.Type == JTokenType.String ? (string)comment["body"] : comment["body"]?.ToString(),
                    Created = (DateTime?)comment["created"]
                });
            }
            foreach (var property in fields.Properties())
            {
                Fields[property.Name] = new JiraField(property.Name)
                {
                    Name = (string)names?[property.Name] ?? property.Name,
                    Value = property.Value,
                    IconUrl = (string)(property.Value as JObject)?["iconUrl"]
                };
            }
        }

        public string Id { get; }
        public string Key { get; set; }
        public string Summary { get; set; }
        public string Description { get; set; }
        public int Priority { get; set; }
        public string Assignee { get; set; }
        public string AssigneeId { get; set; }
        public List<JiraComment> Comments { get; }
        public Dictionary<string, JiraField> Fields { get; }

        public JiraField GetField(string id)
        {
            JiraField field;
            return Fields.TryGetValue(id, out field) ? field : null;
        }
    }
}
