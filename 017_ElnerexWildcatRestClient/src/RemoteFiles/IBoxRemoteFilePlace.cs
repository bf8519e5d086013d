using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Elnerex.Wildcat.RestClient.RemoteFiles
{
    /// <summary>
    /// A remote file place whose requests run for a host (its window, its cancellation): the
    /// operations BoxPlace offers and the browse dialog calls.
    /// </summary>
    public interface IBoxRemoteFilePlace
    {
        RemoteUser CurrentUser { get; }
        event EventHandler SessionChanged;
        event EventHandler UiLoggedOut;
        string AccessToken { get; }
        string RefreshToken { get; }

        bool IsLockSupported { get; }
        bool IsManualLockSupported { get; }
        bool IsCheckOutSupported { get; }
        bool IsCheckOutRequired { get; }
        bool IsOverrideSupported { get; }
        bool IsDiscardCheckOutSupported { get; }
        bool IsVersionSupported { get; }
        int MaxConcurrencyCount { get; }

        bool Login(IRemoteRequestHost host);
        bool Login(string domain, string username, string password, IRemoteRequestHost host);
        Task<bool> InitAsync(IRemoteRequestHost host);
        void Logout(IRemoteRequestHost host);
        Task<bool> RefreshAccessTokenAsync();

        RemoteFile OpenFile(IRemoteRequestHost host, EmjOpenFileMode mode = EmjOpenFileMode.Open, List<string> fileExtensions = null);
        RemoteItem SaveFile(ref string filename, out bool selectedExistingFile, IRemoteRequestHost host = null, List<string> fileExtensions = null);
        void ShareFile(string fileId, IRemoteRequestHost host);
        void ManagePermissions(string fileId, IRemoteRequestHost host);

        Task<RemoteFile> CreateFileAsync(string path, string folderIdOrUrl, string filename, IRemoteRequestHost host);
        Task<RemoteFile> UploadFileAsync(string path, string fileIdOrUrl, IRemoteRequestHost host);
        Task<bool> DownloadFileAsync(string path, string fileIdOrUrl, IRemoteRequestHost host);
        Task<bool> LockFileAsync(string fileIdOrUrl, IRemoteRequestHost host);
        Task<bool> UnlockFileAsync(string fileIdOrUrl, IRemoteRequestHost host);
        Task<RemoteFile> CheckInFileAsync(string fileIdOrUrl, string comment, IRemoteRequestHost host);
        Task<bool> CheckOutFileAsync(string fileIdOrUrl, IRemoteRequestHost host);
        Task<bool> DiscardCheckOutAsync(string fileIdOrUrl, IRemoteRequestHost host);
        bool ValidatePathName(ref string pathName, bool isFileName = true);

        Task<RemoteUser> GetCurrentUserInfoAsync(IRemoteRequestHost host);
        Task<RemoteFile> GetFileInfoAsync(string fileIdOrUrl, RemoteItem.EmjFields requiredFields, IRemoteRequestHost host);
        Task<RemoteFolder> GetFolderInfoAsync(string folderIdOrUrl, RemoteItem.EmjFields requiredFields, IRemoteRequestHost host);
        Task<List<RemoteItem>> GetFolderItemsAsync(string folderIdOrUrl, RemoteItem.EmjFields requiredFields, IRemoteRequestHost host);
        Task<List<RemoteItem>> GetFolderBriefItemsAsync(RemoteItem folder, RemoteItem.EmjFields requiredFields,
                                                        Func<RemoteBriefItem, bool> filterAction, Action<RemoteItem> processAction,
                                                        IRemoteRequestHost host);
        Task<bool> DeleteFileAsync(string itemIdOrUrl, string name, IRemoteRequestHost host);
        Task<bool> DeleteFolderAsync(string itemIdOrUrl, string name, IRemoteRequestHost host);
        Task<RemoteFolder> CreateFolderAsync(string name, string parentIdOrUrl, IRemoteRequestHost host);
        Task<bool> RenameFileAsync(string itemIdOrUrl, string newName, string oldName, IRemoteRequestHost host);
        Task<bool> RenameFolderAsync(string itemIdOrUrl, string newName, string oldName, IRemoteRequestHost host);

        IRemoteErrorInfo GetErrorInfo(object code);
    }
}
