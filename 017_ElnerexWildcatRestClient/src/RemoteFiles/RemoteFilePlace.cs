using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace Elnerex.Wildcat.RestClient.RemoteFiles
{
    /// <summary>
    /// Represents a location a remote file is stored, and temporarily locally cached.
    /// </summary>
    public interface IRemoteFilePlace
    {
        /// <summary>
        /// Current user who is logged in.
        /// </summary>
        RemoteUser CurrentUser { get; set; }

        /// <summary>
        /// Fired when session changed or is beginning.
        /// </summary>
        event EventHandler SessionChanged;

        /// <summary>
        /// Called when user log outs by pressing the button.
        /// </summary>
        event EventHandler UiLoggedOut;

        /// <summary>
        /// The access token
        /// </summary>
        String AccessToken { get; set; }

        /// <summary>
        /// The refresh token
        /// </summary>
        String RefreshToken { get; set; }

        /// <summary>
        /// Root path in cloud space
        /// </summary>
        String Address { get; set; }

        /// <summary>
        /// Share link of file or folder.
        /// </summary>
        String ShareUrl { get; set; }

        /// <summary>
        /// Logins by UI.
        /// </summary>
        Boolean Login();

        /// <summary>
        /// Logins with from code with specified username and password
        /// </summary>
        Boolean Login(string domain, string username, string password);

        /// <summary>
        /// Logouts this instance.
        /// </summary>
        void Logout();

        /// <summary>
        /// Open Browse Folder dialog to select a file.
        /// </summary>
        /// <returns>Selected file or null if no file has selected</returns>
        RemoteFile BrowseFile();

        /// <summary>
        /// Opens the browse file dialog.
        /// </summary>
        /// <returns>
        /// Returns selected file.
        /// </returns>
        RemoteItem BrowseSaveFile(ref string filename, out bool selectedExistingFile);

        /// <summary>
        /// Shares remote file with a ... person.
        /// </summary>
        /// <param name="fileId">The file identifier.</param>
        void ShareFile(String fileId);

        /// <summary>
        /// Is it supported to lock and unlock files by this type of remote file place?
        /// </summary>
        bool IsLockSupported { get; }

        /// <summary>
        /// Is it supported to lock and unlock files manually by this type of remote file place?
        /// </summary>
        bool IsManualLockSupported { get; }

        /// <summary>
        /// Is it supported to check-in and check-out files by this type of remote file place?
        /// </summary>
        bool IsCheckOutSupported { get; }

        /// <summary>
        /// Check out is required.
        /// Some file store, such as SharePoint Online, does not support check out, but requires it to upload files.
        /// This property tells that if it is required to call CheckOutFile before uploading.
        /// </summary>
        bool IsCheckOutRequired { get; }

        // Is it supported to override a checkout done by another user?
        bool IsOverrideSupported { get; }

        // Is it supported to discard a checkout if the user cannot perform a regular checkin (for instance due to lost server response or that he haven't done any changes)
        bool IsDiscardCheckOutSupported { get; }
        // Check if it is any version support
        bool IsVersionSupported { get; }




        /// <summary>
        /// Gets the current user info asynchronous.
        /// </summary>
        Task<RemoteUser> GetCurrentUserInfoAsync();

        /// <summary>
        /// Gets the file metadata asynchronous.
        /// </summary>
        Task<RemoteFile> GetFileInfoAsync(String fileId, Boolean buildPathCollection);

        /// <summary>
        /// Gets the folder metadata asynchronous.
        /// </summary>
        Task<RemoteItem> GetFolderInfoAsync(String folderId, Boolean buildPathCollection);

        /// <summary>
        /// Gets folder items asynchronous.
        /// </summary>
        Task<List<RemoteItem>> GetFolderItemsAsync(String folderId, Boolean buildPathCollection);

        /// <summary>
        /// Creates asynchronous a new file in specified folder.
        /// </summary>
        Task<RemoteFile> CreateFileAsync(String path, String folderId, String filename);

        /// <summary>
        /// Uploads the file asynchronous.
        /// </summary>
        Task<RemoteFile> UploadFileAsync(String path, String fileId);

        /// <summary>
        /// Downloads the file asynchronous.
        /// </summary>
        Task<Boolean> DownloadFileAsync(String path, String fileId);

        /// <summary>
        /// Locks file asynchronous.
        /// </summary>
        Task<Boolean> LockFileAsync(String fileId);

        /// <summary>
        /// Unlocks file asynchronous.
        /// </summary>
        Task<Boolean> UnlockFileAsync(String fileId);

        /// <summary>
        /// Checks in file asynchronous.
        /// </summary>
        Task<Boolean> CheckInFileAsync(String fileId, String comment = "");

        /// <summary>
        /// Checks out file.
        /// </summary>
        Task<Boolean> CheckOutFileAsync(String fileId);

        /// <summary>
        /// Discard check out asynchronous.
        /// </summary>
        Task<Boolean> DiscardCheckOutAsync(String fileId);

        /// <summary>
        /// Deletes file asynchronous.
        /// </summary>
        Task<Boolean> DeleteFileAsync(String itemId, String name);

        /// <summary>
        /// Deletes folder asynchronous.
        /// </summary>
        Task<Boolean> DeleteFolderAsync(String itemId, String name);

        /// <summary>
        /// Creates the folder asynchronous.
        /// </summary>
        Task<RemoteItem> CreateFolderAsync(String name, String parentId);

        /// <summary>
        /// Renames file asynchronous.
        /// </summary>
        Task<Boolean> RenameFileAsync(String itemId, String newName, String oldName);

        /// <summary>
        /// Renames folder asynchronous.
        /// </summary>
        Task<Boolean> RenameFolderAsync(String itemId, String newName, String oldName);

        /// <summary>
        /// Perform initialization.
        /// </summary>
        Task<Boolean> InitAsync();
    }
}
