// Stands in for the Box.V2 SDK: the models and exceptions 017's BoxPlace reads (JSON as the Box
// REST API sends it, snake_case; items told apart by their "type").
using System;
using System.Collections.Generic;
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Box.V2.Models
{
    public class BoxEntity
    {
        public string Id { get; set; }
        public string Type { get; set; }
    }

    public class BoxItem : BoxEntity
    {
        public string Name { get; set; }
        public long? Size { get; set; }
        public DateTimeOffset? CreatedAt { get; set; }
        public DateTimeOffset? ModifiedAt { get; set; }
        public BoxUser OwnedBy { get; set; }
        public BoxFolder Parent { get; set; }
        public BoxCollection<BoxFolder> PathCollection { get; set; }
    }

    public class BoxFile : BoxItem
    {
        public BoxItemPermission Permissions { get; set; }
        public BoxFileLock Lock { get; set; }
    }

    public class BoxFolder : BoxItem
    {
        public BoxItemPermission Permissions { get; set; }
    }

    public class BoxUser : BoxEntity
    {
        public string Login { get; set; }
        public string Name { get; set; }
    }

    public class BoxItemPermission
    {
        public bool CanDownload { get; set; }
        public bool CanUpload { get; set; }
        public bool CanComment { get; set; }
        public bool CanRename { get; set; }
        public bool CanDelete { get; set; }
        public bool CanShare { get; set; }
        public bool CanSetShareAccess { get; set; }
    }

    public class BoxFileLock : BoxEntity
    {
        public BoxUser CreatedBy { get; set; }
        public DateTimeOffset? CreatedAt { get; set; }
        public bool IsDownloadPrevented { get; set; }
    }

    public class BoxCollection<T>
    {
        public int TotalCount { get; set; }
        public int Limit { get; set; }
        public int Offset { get; set; }
        public List<T> Entries { get; set; } = new List<T>();
    }

    public class BoxCollaboration : BoxEntity
    {
        public string Role { get; set; }
        public string Status { get; set; }
        public BoxUser AccessibleBy { get; set; }
        public BoxUser CreatedBy { get; set; }
    }

    public class BoxRequestEntity
    {
        public string Id { get; set; }
    }

    public class BoxFileRequest
    {
        [JsonIgnore]
        public string Id { get; set; }
        public string Name { get; set; }
        public BoxRequestEntity Parent { get; set; }
    }

    public class BoxFolderRequest
    {
        [JsonIgnore]
        public string Id { get; set; }
        public string Name { get; set; }
        public BoxRequestEntity Parent { get; set; }
    }

    public class BoxFileLockRequest
    {
        public BoxFileLock Lock { get; set; }
    }

    public class BoxError
    {
        public string Code { get; set; }
        public string Message { get; set; }
        public int Status { get; set; }
    }

    /// <summary>
    /// Reads a BoxItem as the file or folder its "type" names.
    /// </summary>
    internal class BoxItemConverter : JsonConverter
    {
        public override bool CanWrite => false;

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(BoxItem);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var json = JObject.Load(reader);
            var type = (string)json["type"];
            var target = type == "file" ? typeof(BoxFile) : type == "folder" ? typeof(BoxFolder) : typeof(BoxItem);
            var item = (BoxItem)Activator.CreateInstance(target);
            serializer.Populate(json.CreateReader(), item);
            return item;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }
}

namespace Box.V2.Exceptions
{
    using Box.V2.Models;

    public class BoxException : Exception
    {
        public BoxException(string message = null) : base(message)
        {
        }
    }

    public class BoxAPIException : BoxException
    {
        public BoxAPIException(string message, BoxError error, HttpStatusCode statusCode) : base(message)
        {
            Error = error;
            StatusCode = statusCode;
        }

        public BoxError Error { get; }
        public HttpStatusCode StatusCode { get; }
    }

    public class BoxConflictException<T> : BoxAPIException
    {
        public BoxConflictException(string message, BoxError error, HttpStatusCode statusCode) : base(message, error, statusCode)
        {
        }
    }

    public class BoxSessionInvalidatedException : BoxException
    {
        public BoxSessionInvalidatedException() : base("The session is invalidated: sign in again.")
        {
        }
    }
}
