/*
 * Converts between Jira issues and JSON topic objects in both directions. TranslateIssue copies
 * the fixed issue fields when the mapping object is empty or names them. It then sends each mapped
 * issue field through the JiraField-to-topic TranslateField and sorts the results into tags,
 * icons, properties or start and due dates. TranslateTopic goes the other way: it gathers
 * properties, tags, icons and dates from a topic and rebuilds each one with the topic-to-JiraField
 * TranslateField. That rebuild starts from the matching field of the original issue.
 * AddCountProperty replaces a topic's properties with a single read-only result count.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Elnerex.Wildcat.RestClient.RemoteData
{
    public class JiraMapping
    {
        #region Jira Issue -> Topic

        /// <summary>
        /// fieldMappings maps Jira field ids to topic targets such as "tag", "icon",
        /// "propertyDate", "startDate" or "dueDate". For example, {"summary": ..., "labels": "tag"}
        /// produces "text" and a tag built from labels, but no assignee, description or link,
        /// because the mapping is not empty and does not name them.
        /// </summary>
        public static JObject TranslateIssue(JiraIssue issue, JObject fieldMappings, string baseUrl)
        {
            JObject topicObject = new JObject();
            topicObject["id"] = issue.Id;

            if (!fieldMappings.HasValues || fieldMappings.ContainsKey("assignee"))
            {
                // The assignee is stored as a one-element resources array holding an object with
                // its name and id.
                JArray resources = new JArray();
                JObject assignee = new JObject();
                assignee["name"] = issue.Assignee;
                assignee["id"] = issue.AssigneeId;
                resources.Add(assignee);
                topicObject["resources"] = resources;
            }
            if (!fieldMappings.HasValues || fieldMappings.ContainsKey("summary"))
            {
                topicObject["text"] = issue.Summary;
            }
            if (!fieldMappings.HasValues || fieldMappings.ContainsKey("description"))
            {
                topicObject["notesHtml"] = issue.Description;
            }
            if (!fieldMappings.HasValues || fieldMappings.ContainsKey("priority"))
            {
                topicObject["priority"] = issue.Priority;
            }
            if (!fieldMappings.HasValues || fieldMappings.ContainsKey("issuekey"))
            {
                // The "/browse/" separator is added here, so a baseUrl that ends in a slash
                // produces a double slash in the link.
                topicObject["link"] = baseUrl + "/browse/" + issue.Key;
                topicObject["linkTitle"] = issue.Key;
            }
            if (!fieldMappings.HasValues || fieldMappings.ContainsKey("comment"))
            {
                JArray comments = new JArray();
                foreach (var comment in issue.Comments)
                {
                    JObject topicComment = new JObject();
                    topicComment["author"] = comment.Author;
                    topicComment["text"] = comment.Body;
                    topicComment["created"] = comment.Created;
                    comments.Add(topicComment);
                }
                topicObject["comments"] = comments;
            }

            JArray topicProperties = new JArray();
            JArray topicTags = new JArray();
            JArray topicIcons = new JArray();
            JObject topicStartDate = new JObject();
            JObject topicDueDate = new JObject();

            // Only issue fields whose ids appear in fieldMappings are translated, so an empty
            // mapping adds no fields here, even though it copies every fixed field above.
            // "comment" is skipped because comments were already built above. A target that
            // matches none of the branches is translated and then dropped.
            foreach (var kvp in issue.Fields)
            {
                if (fieldMappings.ContainsKey(kvp.Key) && kvp.Key != "comment")
                {
                    var topicField = fieldMappings[kvp.Key].ToString();
                    var topicProp = TranslateField(kvp.Value, topicField);

                    if (topicField == "tag")
                    {
                        topicTags.Add(topicProp);
                    }
                    else if (topicField == "icon")
                    {
                        topicIcons.Add(topicProp);
                    }
                    else if (topicField.StartsWith("property"))
                    {
                        topicProperties.Add(topicProp);
                    }
                    else if (topicField.StartsWith("startDate"))
                    {
                        // If more than one field maps to startDate, the last one visited replaces
                        // the earlier ones; the same holds for dueDate.
                        topicStartDate = topicProp;
                    }
                    else if (topicField.StartsWith("dueDate"))
                    {
                        topicDueDate = topicProp;
                    }

                }
            }
            // These three arrays are always written, even when empty.
            topicObject["properties"] = topicProperties;
            topicObject["icons"] = topicIcons;
            topicObject["tags"] = topicTags;

            // The date objects start empty, so startDate and dueDate are only written when some
            // field was mapped to them.
            if (topicStartDate.HasValues)
            {
                topicObject["startDate"] = topicStartDate;
            }
            if (topicDueDate.HasValues)
            {
                topicObject["dueDate"] = topicDueDate;
            }

            return topicObject;
        }

        /// <summary>
        /// Replaces any existing properties array instead of appending to it.
        /// </summary>
        public static void AddCountProperty(JObject topicObject, int count)
        {
            JArray properties = new JArray();

            JObject countProperty = new JObject();
            countProperty["id"] = "resultCount";
            countProperty["name"] = "Total Results";
            countProperty["readOnly"] = true;
            countProperty["type"] = "number";
            countProperty["value"] = count;

            properties.Add(countProperty);
            topicObject["properties"] = properties;
        }


        #endregion

        #region Topic -> Jira Issue


        /// <summary>
        /// Builds a new issue with the topic's id that holds only the fields present in the topic.
        /// originalIssue supplies each field's name and prior value, so it must not be null when
        /// the topic carries any fields with an id.
        /// </summary>
        public static JiraIssue TranslateTopic(JObject topicObject, JiraIssue originalIssue)
        {
            JiraIssue issue = new JiraIssue(topicObject["id"].ToString());
            if (topicObject.ContainsKey("resources") && topicObject["resources"].HasValues)
            {
                // Only the first resource is used. It may be a plain string, taken as the name, or
                // an object whose missing name or id becomes "".
                var assignee = topicObject["resources"].First();
                if (assignee != null && assignee.Type == JTokenType.String)
                {
                    issue.Assignee = assignee.ToString();
                }
                else
                {
                    string name = assignee["name"]?.ToString() ?? "";
                    string id = assignee["id"]?.ToString() ?? "";
                    issue.Assignee = name;
                    issue.AssigneeId = id;
                }
            }
            issue.Summary = topicObject["text"]?.ToString();
            if (topicObject.ContainsKey("priority"))
            {
                // The priority token has to convert to an int.
                issue.Priority = topicObject["priority"].ToObject<int>();
            }

            // Properties, tags, icons and both dates are pooled into one list so they all go
            // through the same field translation.
            List<JToken> topicFields = new List<JToken>();
            if (topicObject.ContainsKey("properties"))
            {
                foreach (var field in topicObject["properties"])
                {
                    topicFields.Add(field);
                }
            }
            if (topicObject.ContainsKey("tags"))
            {
                foreach (var field in topicObject["tags"])
                {
                    topicFields.Add(field);
                }
            }
            if (topicObject.ContainsKey("icons"))
            {
                foreach (var field in topicObject["icons"])
                {
                    topicFields.Add(field);
                }
            }
            if (topicObject.ContainsKey("startDate"))
            {
                topicFields.Add(topicObject["startDate"]);
            }
            if (topicObject.ContainsKey("dueDate"))
            {
                topicFields.Add(topicObject["dueDate"]);
            }

            foreach (var tokenField in topicFields)
            {
                // Entries that are not objects, or that have no "id", are ignored.
                if (tokenField is JObject)
                {
                    var field = tokenField as JObject;
                    if (field.ContainsKey("id"))
                    {
                        string topicFieldId = field["id"].ToString();
                        JiraField jiraField = originalIssue.GetField(topicFieldId);

                        JiraField parsedField = TranslateField(field, jiraField);
                        issue.Fields.Add(parsedField.Id, parsedField);
                    }
                }
            }
            return issue;
        }

        /// <summary>
        /// The new field starts with the original's name and value, so anything the topic does not
        /// set keeps its old value. The topic entry can take one of three shapes: a "values" array,
        /// an object "value", or a plain value, where the entry itself stands in when there is no
        /// "value".
        /// </summary>
        private static JiraField TranslateField(JObject topicField, JiraField originalField)
        {
            JiraField field = new JiraField(topicField["id"].ToString());
            if (originalField != null)
            {
                // For updating a JiraField
                field.Name = originalField.Name;
                // DeepClone keeps later edits to this field from changing the original issue's
                // token.
                field.Value = originalField?.Value.DeepClone();
            }
            if (topicField.ContainsKey("values"))
            {
                // Every "text" entry is collected, and the first date, datetime or number entry
                // sets the value and ends the loop. For example, [{"text":"a"},{"text":"b"}]
                // becomes text values ["a","b"], and [{"number":3},{"number":4}] becomes 3.0.
                List<string> texts = new List<string>();
                foreach (var item in topicField["values"])
                {
                    if (item is JObject)
                    {
                        var obj = item as JObject;
                        if (obj.ContainsKey("text"))
                        {
                            string text = obj["text"]?.ToString();
                            texts.Add(text);
                        }
                        else if (obj.ContainsKey("date"))
                        {
                            field.SetValueAs<DateTime?>(obj["date"]?.ToObject<DateTime>());
                            break; // First value only
                        }
                        else if (obj.ContainsKey("datetime"))
                        {
                            field.SetValueAs<DateTime?>(obj["datetime"]?.ToObject<DateTime>());
                            break; // First value only
                        }
                        else if (obj.ContainsKey("number"))
                        {
                            field.SetValueAs<double?>(obj["number"]?.ToObject<double>());
                            break; // First value only
                        }
                    }
                }
                // Text values are only applied when at least one was found, so an empty array
                // leaves the copied value in place.
                if (texts.Count > 0)
                {
                    field.SetTextValues(texts);
                }
            }
            else if (topicField.ContainsKey("value") && topicField["value"] is JObject)
            {
                var topicValue = topicField["value"] as JObject;
                if (topicValue.ContainsKey("text"))
                {
                    var text = topicValue["text"]?.ToString();
                    field.Value = text;
                }
                else if (topicValue.ContainsKey("date"))
                {
                    field.SetValueAs<DateTime?>(topicValue["date"]?.ToObject<DateTime>());
                }
                else if (topicValue.ContainsKey("datetime"))
                {
                    field.SetValueAs<DateTime?>(topicValue["datetime"]?.ToObject<DateTime>());
                }
                else if (topicValue.ContainsKey("number"))
                {
                    field.SetValueAs<double?>(topicValue["number"]?.ToObject<double>());
                }
            }
            else
            {
                // The first branch already takes any JObject "value", so here a plain "value" is
                // the token tested below, or topicField itself when there is none.
                JToken topicToken = topicField;
                if (topicField.ContainsKey("value"))
                {
                    topicToken = topicField["value"];
                }

                // Only string, date and float tokens are handled. An integer token, or the whole
                // entry object when there is no "value", leaves the copied value unchanged.
                if (topicToken.Type == JTokenType.String)
                {
                    var str = topicToken.ToString();
                    field.Value = str;
                }
                else if (topicToken.Type == JTokenType.Date)
                {
                    field.SetValueAs<DateTime?>(topicToken.ToObject<DateTime>());
                }
                else if (topicToken.Type == JTokenType.Float)
                {
                    field.SetValueAs<double?>(topicToken.ToObject<double>());
                }
            }
            return field;
        }


        #endregion

        #region JiraField -> Topic

        // Map to topic values - Text, Date, Number
        private static JObject TranslateField(JiraField jiraField, string topicField)
        {
            // Every property starts as type "string" with id, name and a read-only flag, and the
            // topicField target then picks the value shape. For example, "propertyNumber" yields
            // type "number" with values [the field's double or null].
            JObject topicProp = new JObject();
            topicProp["id"] = jiraField.Id;
            topicProp["name"] = jiraField.Name;
            topicProp["readOnly"] = IsReadOnlyField(jiraField.Id);
            topicProp["type"] = "string";

            JArray topicValues = new JArray();
            if (topicField == "propertyDate")
            {
                topicValues.Add(jiraField.GetValueAs<DateTime?>());
                topicProp["type"] = "date";
            }
            else if (topicField == "propertyDateTime")
            {
                topicValues.Add(jiraField.GetValueAs<DateTime?>());
                topicProp["type"] = "datetime";
            }
            else if (topicField == "propertyNumber" || topicField == "propertyNumber")
            {
                topicValues.Add(jiraField.GetValueAs<Nullable<double>>());
                topicProp["type"] = "number";
            }
            else
            {
                // For tag, icon, plain property and any other target, each text value becomes an
                // entry. Icons pair the text with the field's icon URL.
                foreach (var text in jiraField.GetTextValues())
                {
                    if (topicField == "icon")
                    {
                        JObject iconVal = new JObject();
                        iconVal["text"] = text;
                        iconVal["iconUrl"] = jiraField.IconUrl;
                        topicValues.Add(iconVal);
                    }
                    else
                    {
                        topicValues.Add(text);
                    }
                }
            }

            // Start and due dates use a single "value" instead of "values", and the topicValues
            // built above are discarded for them. On the way back that DateTime is a date token,
            // so the topic-to-JiraField TranslateField reads it through its plain-value date
            // branch.
            if (topicField == "startDate" || topicField == "dueDate")
            {
                topicProp["type"] = "date";
                topicProp["value"] = jiraField.GetValueAs<DateTime?>();
            }
            else
            {
                topicProp["values"] = topicValues;
            }

            return topicProp;
        }

        /// <summary>
        /// Exactly these eight field ids are flagged read-only; any other id is reported as
        /// writable.
        /// </summary>
        private static bool IsReadOnlyField(string fieldId)
        {
            return (fieldId == "status")
                         || (fieldId == "issuetype")
                         || (fieldId == "project")
                         || (fieldId == "created")
                         || (fieldId == "updated")
                         || (fieldId == "lastViewed")
                         || (fieldId == "votes")
                         || (fieldId == "user");
        }

        #endregion
    }
}
