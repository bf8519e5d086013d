using Box.V2.Models;

namespace Elnerex.Wildcat.RestClient.RemoteFiles
{
    /// <summary>
    /// Internal copy of the service's item permissions, so the rest of the client can hold
    /// permission flags as plain settable values.
    /// </summary>
    internal class BoxItemPermissionEx
    {
        /// <summary>
        /// All flags start false, meaning no permissions.
        /// </summary>
        internal BoxItemPermissionEx()
        {

        }

        /// <summary>
        /// Copies each flag once; later changes on either object do not affect the other. A null
        /// source throws.
        /// </summary>
        internal BoxItemPermissionEx(BoxItemPermission src)
        {
            this.CanDownload = src.CanDownload;
            this.CanUpload = src.CanUpload;
            this.CanComment = src.CanComment;
            this.CanRename = src.CanRename;
            this.CanDelete = src.CanDelete;
            this.CanShare = src.CanShare;
            this.CanSetShareAccess = src.CanSetShareAccess;
        }

        /// <summary>
        /// Lets a service permission object be assigned directly where this type is expected.
        /// </summary>
        public static implicit operator BoxItemPermissionEx(BoxItemPermission src)
        {
            return new BoxItemPermissionEx(src);
        }

        //
        // Summary:
        //     Specifies if the current user can download this item
        internal bool CanDownload { get; set; }
        //
        // Summary:
        //     Specifies if the current user can upload to this item
        internal bool CanUpload { get; set; }
        //
        // Summary:
        //     Indicates if the current user can comment on this item
        internal bool CanComment { get; set; }
        //
        // Summary:
        //     Specifies if the current user can rename this item
        internal bool CanRename { get; set; }
        //
        // Summary:
        //     Specifies if the current user can delete this item
        internal bool CanDelete { get; set; }
        //
        // Summary:
        //     Specifies if the current user can share this item
        internal bool CanShare { get; set; }
        //
        // Summary:
        //     Specifies if the current user can change the access level of an existing shared
        //     link on this item
        internal bool CanSetShareAccess { get; set; }
    }
}
