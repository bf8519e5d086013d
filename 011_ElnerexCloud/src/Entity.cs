/*
 * Models the JSON objects the cloud returns and accepts: capture items, the signed-in user, and
 * share targets that are either users or teams. Newtonsoft.Json fills them through the
 * [JsonProperty] names, including protected setters. The collaborate types override Id and
 * GetFieldIdName, so one base class serves both user_id and team_id payloads.
 */
using System;
using Newtonsoft.Json;

namespace Elnerex.Cloud
{
    public class CaptureItem : Entity
    {
        [JsonProperty(PropertyName = Constants.FieldType)]
        public string Type { get; protected set; }

        [JsonProperty(PropertyName = Constants.FieldSource)]
        public string Source { get; protected set; }

        [JsonProperty(PropertyName = Constants.FieldText)]
        public string Text { get; protected set; }

        [JsonProperty(PropertyName = Constants.FieldNote)]
        public string Note { get; protected set; }

        [JsonProperty(PropertyName = Constants.FieldLink)]
        public string Link { get; protected set; }

        [JsonProperty(PropertyName = Constants.FieldAttachment)]
        public string Attachment { get; protected set; }

        /// <summary>
        /// Required.AllowNull means the created_at key must be present in the JSON but may be null.
        /// If the key is missing, Newtonsoft.Json throws a JsonSerializationException.
        /// </summary>
        [JsonProperty(Constants.FieldCreated, Required = Required.AllowNull)]
        public DateTime? Created { get; protected set; }

        /// <summary>
        /// This is the only constructor, so Newtonsoft.Json builds the item through it by matching
        /// parameter names to JSON names. Id and Created are then set through their protected
        /// setters.
        /// </summary>
        public CaptureItem(string type, string source, string text, string note, string link, string attachment)
        {
            Type = type;
            Source = source;
            Text = text;
            Note = note;
            Link = link;
            Attachment = attachment;
        }
    }

    public class CloudUser : Entity
    {
        [JsonProperty(PropertyName = Constants.FieldEmail)]
        public string Email { get; protected set; }

        [JsonProperty(PropertyName = Constants.FieldName)]
        public string Name { get; protected set; }

        /// <summary>
        /// Reads the JSON username field into a property named Login.
        /// </summary>
        [JsonProperty(PropertyName = Constants.FieldUsername)]
        public string Login { get; protected set; }

        [JsonProperty(PropertyName = Constants.FieldParentalControls)]
        public ParentalControls ParentalControls { get; set; }
    }

    public class ParentalControls
    {
        [JsonProperty(PropertyName = Constants.FieldSnap)]
        public bool? Snap { get; set; }
    }

    public abstract class CollaborateItem : Entity
    {
        [JsonProperty(PropertyName = Constants.FieldName)]
        public string Name { get; protected set; }

        [JsonProperty(PropertyName = Constants.FieldStatus)]
        public string Status { get; protected set; }

        [JsonProperty(PropertyName = Constants.FieldRequestKey)]
        public string RequestKey { get; protected set; }

        /// <summary>
        /// Case-sensitive match against the literal accepted, so any other status, or none, gives
        /// false. The property is not serialized.
        /// </summary>
        [JsonIgnore]
        public bool Accepted { get { return Status == "accepted"; } }
    }

    /// <summary>
    /// The user with whom one could share a captured item.
    /// </summary>
    public class CollaborateUser : CollaborateItem
    {
        /// <summary>
        /// Overrides the base mapping so a user's Id is read from user_id rather than id.
        /// </summary>
        [JsonProperty(PropertyName = Constants.FieldUserId)]
        public override string Id { get; protected set; }

        [JsonProperty(PropertyName = Constants.FieldEmail)]
        public string Email { get; protected set; }

        /// <summary>
        /// Names the multipart part that carries this Id when a capture is shared with the user.
        /// </summary>
        internal override string GetFieldIdName() { return Constants.FieldUserId; }
    }

    public class CollaborateTeam : CollaborateItem
    {
        /// <summary>
        /// Read from team_id, the same name GetFieldIdName below returns for sharing with the team.
        /// </summary>
        [JsonProperty(PropertyName = Constants.FieldTeamId)]
        public override string Id { get; protected set; }

        [JsonProperty(PropertyName = Constants.FieldOwnerUserId)]
        public string OwnerId { get; protected set; }

        [JsonProperty(PropertyName = Constants.FieldOwnerName)]
        public string OwnerName { get; protected set; }

        [JsonProperty(PropertyName = Constants.FieldOwnerEmail)]
        public string OwnerEmail { get; protected set; }

        internal override string GetFieldIdName() { return Constants.FieldTeamId; }
    }

    public abstract class Entity
    {
        [JsonProperty(PropertyName = Constants.FieldId)]
        public virtual string Id { get; protected set; }

        /// <summary>
        /// Part name used by entities that do not override it.
        /// </summary>
        internal virtual string GetFieldIdName() { return Constants.FieldId; }
    }
}
