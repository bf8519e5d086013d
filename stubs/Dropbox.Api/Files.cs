// Stands in for the Dropbox.Api SDK: files/get_metadata with its metadata types, and the error
// unions of the files, users and sharing routes that 017's DropboxErrorInfo reads.
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Dropbox.Api.Files
{
    public class FilesUserRoutes
    {
        private readonly DropboxClient _client;

        internal FilesUserRoutes(DropboxClient client)
        {
            _client = client;
        }

        public async Task<Metadata> GetMetadataAsync(string path)
        {
            var json = (JObject)await _client.RpcAsync<GetMetadataError>("files/get_metadata", new JObject { ["path"] = path });
            Metadata result = (string)json[".tag"] == "folder" ? new FolderMetadata() : (Metadata)new FileMetadata { Size = (ulong?)json["size"] ?? 0 };
            result.Id = (string)json["id"];
            result.Name = (string)json["name"];
            result.PathLower = (string)json["path_lower"];
            result.PathDisplay = (string)json["path_display"];
            return result;
        }
    }

    public abstract class Metadata
    {
        public string Id { get; internal set; }
        public string Name { get; internal set; }
        public string PathLower { get; internal set; }
        public string PathDisplay { get; internal set; }
        public bool IsFolder => this is FolderMetadata;
        public FolderMetadata AsFolder => this as FolderMetadata;
        public bool IsFile => this is FileMetadata;
        public FileMetadata AsFile => this as FileMetadata;
    }

    public class FolderMetadata : Metadata { }

    public class FileMetadata : Metadata
    {
        public ulong Size { get; internal set; }
    }

    public class LookupError : DropboxUnion
    {
        public bool IsNotFile => Is("not_file");
        public bool IsNotFolder => Is("not_folder");
        public bool IsNotFound => Is("not_found");
        public bool IsMalformedPath => Is("malformed_path");
        public bool IsRestrictedContent => Is("restricted_content");
    }

    public class WriteError : DropboxUnion
    {
        public bool IsConflict => Is("conflict");
        public bool IsDisallowedName => Is("disallowed_name");
        public bool IsInsufficientSpace => Is("insufficient_space");
        public bool IsMalformedPath => Is("malformed_path");
        public bool IsNoWritePermission => Is("no_write_permission");
    }

    public class UploadWriteFailed : DropboxUnion
    {
        public WriteError Reason => Json?["reason"] == null ? null : Create<WriteError>(Json["reason"]);
    }

    public class DownloadError : DropboxUnion
    {
        public bool IsPath => Is("path");
        public Variant<LookupError> AsPath => As<LookupError>("path");
    }

    public class UploadError : DropboxUnion
    {
        public bool IsPath => Is("path");
        public Variant<UploadWriteFailed> AsPath => As<UploadWriteFailed>("path");
    }

    public class UploadSessionFinishError : DropboxUnion
    {
        public bool IsPath => Is("path");
        public Variant<WriteError> AsPath => As<WriteError>("path");
        public bool IsLookupFailed => Is("lookup_failed");
        public Variant<UploadSessionLookupError> AsLookupFailed => As<UploadSessionLookupError>("lookup_failed");
        public bool IsTooManyWriteOperations => Is("too_many_write_operations");
        public bool IsTooManySharedFolderTargets => Is("too_many_shared_folder_targets");
    }

    public class UploadSessionLookupError : DropboxUnion
    {
        public bool IsNotFound => Is("not_found");
        public bool IsIncorrectOffset => Is("incorrect_offset");
        public bool IsNotClosed => Is("not_closed");
        public bool IsClosed => Is("closed");
    }

    public class UploadSessionOffsetError : DropboxUnion { }

    public class GetMetadataError : DropboxUnion
    {
        public bool IsPath => Is("path");
        public Variant<LookupError> AsPath => As<LookupError>("path");
    }

    public class ListFolderError : DropboxUnion
    {
        public bool IsPath => Is("path");
        public Variant<LookupError> AsPath => As<LookupError>("path");
    }

    public class ListFolderContinueError : DropboxUnion
    {
        public bool IsPath => Is("path");
        public Variant<LookupError> AsPath => As<LookupError>("path");
        public bool IsReset => Is("reset");
    }

    public class CreateFolderError : DropboxUnion
    {
        public bool IsPath => Is("path");
        public Variant<WriteError> AsPath => As<WriteError>("path");
    }

    public class DeleteError : DropboxUnion
    {
        public bool IsPathLookup => Is("path_lookup");
        public Variant<LookupError> AsPathLookup => As<LookupError>("path_lookup");
        public bool IsPathWrite => Is("path_write");
        public Variant<WriteError> AsPathWrite => As<WriteError>("path_write");
        public bool IsTooManyWriteOperations => Is("too_many_write_operations");
        public bool IsTooManyFiles => Is("too_many_files");
    }

    public class RelocationError : DropboxUnion
    {
        public bool IsCantCopySharedFolder => Is("cant_copy_shared_folder");
        public bool IsCantMoveFolderIntoItself => Is("cant_move_folder_into_itself");
        public bool IsCantNestSharedFolder => Is("cant_nest_shared_folder");
        public bool IsDuplicatedOrNestedPaths => Is("duplicated_or_nested_paths");
        public bool IsFromLookup => Is("from_lookup");
        public Variant<LookupError> AsFromLookup => As<LookupError>("from_lookup");
        public bool IsFromWrite => Is("from_write");
        public Variant<WriteError> AsFromWrite => As<WriteError>("from_write");
        public bool IsTo => Is("to");
        public Variant<WriteError> AsTo => As<WriteError>("to");
        public bool IsTooManyFiles => Is("too_many_files");
    }
}

namespace Dropbox.Api.Users
{
    public class GetAccountError : DropboxUnion
    {
        public bool IsNoAccount => Is("no_account");
    }
}

namespace Dropbox.Api.Sharing
{
    public class ListFolderMembersContinueError : DropboxUnion
    {
        public bool IsAccessError => Is("access_error");
        public bool IsInvalidCursor => Is("invalid_cursor");
    }

    public class SharingFileAccessError : DropboxUnion
    {
        public bool IsIsFolder => Is("is_folder");
        public bool IsNoPermission => Is("no_permission");
        public bool IsInvalidFile => Is("invalid_file");
        public bool IsInsideOsxPackage => Is("inside_osx_package");
        public bool IsInsidePublicFolder => Is("inside_public_folder");
    }

    public class SharedFolderAccessError : DropboxUnion
    {
        public bool IsNotAMember => Is("not_a_member");
        public bool IsInvalidId => Is("invalid_id");
        public bool IsUnmounted => Is("unmounted");
        public bool IsEmailUnverified => Is("email_unverified");
    }

    public class SharingUserError : DropboxUnion
    {
        public bool IsEmailUnverified => Is("email_unverified");
    }

    public class ShareFolderErrorBase : DropboxUnion
    {
        public bool IsEmailUnverified => Is("email_unverified");
        public bool IsTeamPolicyDisallowsMemberPolicy => Is("team_policy_disallows_member_policy");
        public bool IsDisallowedSharedLinkPolicy => Is("disallowed_shared_link_policy");
        public bool IsBadPath => Is("bad_path");
    }

    public class ShareFolderError : ShareFolderErrorBase
    {
        public bool IsNoPermission => Is("no_permission");
    }

    public class ListFileMembersError : DropboxUnion
    {
        public bool IsAccessError => Is("access_error");
        public Variant<SharingFileAccessError> AsAccessError => As<SharingFileAccessError>("access_error");
        public bool IsUserError => Is("user_error");
        public Variant<SharingUserError> AsUserError => As<SharingUserError>("user_error");
    }

    public class ListFileMembersContinueError : ListFileMembersError
    {
        public bool IsInvalidCursor => Is("invalid_cursor");
    }

    public class AddMemberSelectorError : DropboxUnion
    {
        public bool IsGroupNotOnTeam => Is("group_not_on_team");
        public bool IsGroupDeleted => Is("group_deleted");
        public bool IsInvalidEmail => Is("invalid_email");
        public bool IsInvalidDropboxId => Is("invalid_dropbox_id");
        public bool IsAutomaticGroup => Is("automatic_group");
        public bool IsUnverifiedDropboxId => Is("unverified_dropbox_id");
    }

    public class AddFolderMemberError : DropboxUnion
    {
        public bool IsAccessError => Is("access_error");
        public Variant<SharedFolderAccessError> AsAccessError => As<SharedFolderAccessError>("access_error");
        public bool IsNoPermission => Is("no_permission");
        public bool IsTeamFolder => Is("team_folder");
        public bool IsInsufficientPlan => Is("insufficient_plan");
        public bool IsCantShareOutsideTeam => Is("cant_share_outside_team");
        public bool IsTooManyInvitees => Is("too_many_invitees");
        public bool IsTooManyPendingInvites => Is("too_many_pending_invites");
        public bool IsTooManyMembers => Is("too_many_members");
        public bool IsRateLimit => Is("rate_limit");
        public bool IsEmailUnverified => Is("email_unverified");
        public bool IsBadMember => Is("bad_member");
        public Variant<AddMemberSelectorError> AsBadMember => As<AddMemberSelectorError>("bad_member");
    }
}
