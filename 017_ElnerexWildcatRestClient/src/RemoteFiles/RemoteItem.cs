using System;
using System.Collections.Generic;

namespace Elnerex.Wildcat.RestClient.RemoteFiles
{
    /// <summary>
    /// A user of a remote file place (owner of an item, holder of a lock, the signed-in user).
    /// </summary>
    public class RemoteUser : RemoteBase
    {
        public RemoteUser(string id) : base(id)
        {
        }

        public string Login { get; set; }
    }

    /// <summary>
    /// An item named by its id or by the URL made of it (RemoteFileUtils.CreateUrl); RawItemId is
    /// the service's own id either way.
    /// </summary>
    public class RemoteBriefItem : RemoteBase
    {
        public RemoteBriefItem(string idOrUrl) : base(idOrUrl)
        {
        }

        public string RawItemId => RemoteFileUtils.GetRawItemId(Id);
    }

    /// <summary>
    /// A file or folder with its metadata as a place reports it.
    /// </summary>
    public class RemoteItem : RemoteBriefItem
    {
        /// <summary>
        /// Optional parts of an item a caller asks for.
        /// </summary>
        [Flags]
        public enum EmjFields
        {
            None = 0,
            Permissions = 1
        }

        public RemoteItem(string idOrUrl) : base(idOrUrl)
        {
        }

        public RemotePermissions Permissions { get; set; } = new RemotePermissions();
        public List<RemoteBase> PathCollection { get; set; }
        public string ParentId { get; set; }
        public DateTime? CreatedAt { get; set; }
        public DateTime? ModifiedAt { get; set; }
        public ulong Size { get; set; }
        public RemoteUser Owner { get; set; }
    }

    public class RemoteFile : RemoteItem
    {
        public RemoteFile(string idOrUrl) : base(idOrUrl)
        {
        }

        public RemoteLock Lock { get; set; }
    }

    public class RemoteFolder : RemoteItem
    {
        public RemoteFolder(string idOrUrl) : base(idOrUrl)
        {
        }
    }

    public class RemoteLock
    {
        public bool IsLocked { get; set; }
        public bool IsLockedByCurrentUser { get; set; }
        public RemoteUser Owner { get; set; }
    }

    public class RemotePermissions
    {
        public bool CanOpen { get; set; }
        public bool CanEdit { get; set; }
        public bool CanRename { get; set; }
        public bool CanDelete { get; set; }
    }

    public static class RemoteFileUtils
    {
        /// <summary>
        /// The URL an item of a place is known by: scheme://id (e.g. mj-box://12345).
        /// </summary>
        public static string CreateUrl(string id, string scheme)
        {
            return scheme + "://" + id;
        }

        internal static string GetRawItemId(string idOrUrl)
        {
            if (idOrUrl == null)
            {
                return null;
            }
            int index = idOrUrl.IndexOf("://", StringComparison.Ordinal);
            return index < 0 ? idOrUrl : idOrUrl.Substring(index + 3).TrimEnd('/');
        }
    }

    /// <summary>
    /// Raised when an item of the same name already stands where one is created or renamed.
    /// </summary>
    public class RemoteNameConflictException : Exception
    {
        public RemoteNameConflictException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    public enum EmjErrorType
    {
        StandardError,
        TemporaryError,
        RateLimitError
    }

    /// <summary>
    /// A failure of a place explained: its kind, its code and a description for the user.
    /// </summary>
    public interface IRemoteErrorInfo
    {
        EmjErrorType Type { get; }
        string Code { get; }
        string Description { get; }
    }

    public enum EmjOpenFileMode
    {
        Open,
        Import
    }
}
