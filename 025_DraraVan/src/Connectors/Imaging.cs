namespace DraraVan.Connectors {
    using DraraVan.Utilities;
    using DraraVan.WSSImaging;
    using System;
    using System.IO;
    using System.Xml;
    using System.Collections.Generic;

    /// <summary>
    /// Downloads picture-library images one folder per web service call; each async completion
    /// writes the returned files and then starts the next queued folder until the queue is empty.
    /// </summary>
    public class Imaging : DraraVan.Connectors.BaseConnector {
        public delegate void DraraVanFolderImagesCallback(object sender, string localPath);

        public event DraraVan.Connectors.BaseConnector.DraraVanSharePointCallback DownloadCompleted;
        public event DraraVan.Connectors.Imaging.DraraVanFolderImagesCallback FolderImagesCompleted;

        public const string cFound = "found";

        private List<string> mFilters = new List<string>();
        /// <summary>
        /// Set only by the constructor that takes a list; the download and path methods dereference
        /// it, so they need that constructor.
        /// </summary>
        private List mList;
        private string _localPath = "";
        private uint _imageType;
        /// <summary>
        /// Queue of folders still to download; the completion callback pops the head, so order here
        /// is download order.
        /// </summary>
        List<Item> _folders = new List<Item>();

        public List<string> Filters {
            get {
                return mFilters;
            }
            set {
                mFilters = value;
            }
        }

        public string PictureRootUrl {
            get {
                // Keeps only the last segment of the folder-relative URL, e.g. "sites/a/Pictures"
                // gives "Pictures"; a URL with no slash is returned whole.
                string url = mList.FolderRelativeUrl;
                int indx = url.LastIndexOf("/");
                if (indx != -1) {
                    url = url.Substring(indx + 1);
                }
                return url;
            }
        }

        public string LocalPath {
            get {
                return _localPath;
            }
        }

        public Imaging(IActivityReporter activityReporter, LoginTypes loginType, Uri uri)
            : base(activityReporter, loginType, uri) {
        }

        public Imaging(IActivityReporter activityReporter, LoginTypes loginType, Uri uri, XmlNode l) : base(activityReporter, loginType, uri) {
            build(l.Attributes);
        }

        public Imaging(IActivityReporter activityReporter, LoginTypes loginType, Uri uri, string id)
            : base(activityReporter, loginType, uri, id) {
        }

        public Imaging(IActivityReporter activityReporter, Site site, string id)
            : base(activityReporter, site, id) {
        }

        public Imaging(IActivityReporter activityReporter, List list)
            : base(activityReporter, list.Container, list.ID) {
            mList = list;
            // Login type and URI come from the list so the web service calls go to the list's own
            // site.
            mLoginType = mList.LoginType;
            mUri = mList.Uri;
        }

        private void build(XmlAttributeCollection attributes) {
            Logger.EnteringMethod();
            if (attributes == null) {
                Logger.LogError("attributes == null");
                Logger.ExitingMethod();
                return;
            }

            XmlNode idNode = attributes.GetNamedItem(cID);
            XmlNode titleNode = attributes.GetNamedItem(cTitle);
            XmlNode descriptionNode = attributes.GetNamedItem(cDescription);
            XmlNode baseTypeNode = attributes.GetNamedItem("BaseType");
            XmlNode serverTemplateNode = attributes.GetNamedItem("ServerTemplate");
            XmlNode versionNode = attributes.GetNamedItem("Version");
            XmlNode defaultViewUrlNode = attributes.GetNamedItem("DefaultViewUrl");
            XmlNode webFullUrlNode = attributes.GetNamedItem("WebFullUrl");

            mID = idNode == null ? "" : idNode.Value;
            mDisplayName = titleNode == null ? "" : titleNode.Value;
            mDescription = descriptionNode == null ? "" : descriptionNode.Value;

            Logger.ExitingMethod();
        }

        /// <summary>
        /// A folder qualifies only if at least one direct child is a file; a folder holding only
        /// subfolders is skipped but still walked.
        /// </summary>
        private bool isGoodFolder(Item folder) {
            if (folder.SubItems.Count == 0) {
                return false;
            }
            foreach (Item item in folder.SubItems) {
                if (!item.CanContainSubItems) {
                    return true;
                }
            }
            return false;
        }

        private void buildFolderList(Item folder) {
            if (isGoodFolder(folder)) {
                _folders.Add(folder);
            }

            foreach (Item item in folder.SubItems) {
                // Only non-empty subfolders are walked, so empty branches add nothing to the
                // queue.
                if (item.CanContainSubItems && (item.SubItems.Count > 0)) {
                    buildFolderList(item);
                }
            }
        }

        public bool DownloadThumbnails(string localPath) {
            Message = "Download Thumbnails...";

            _localPath = localPath;
            // A trailing backslash is needed because the relative path is appended by plain
            // concatenation later.
            if (!_localPath.EndsWith("\\")) {
                _localPath += "\\";
            }

            _folders.Clear();
            foreach (Item item in mList.Items) {
                if (item.CanContainSubItems) {
                    buildFolderList(item);
                }
            }

            // Image type 1 asks the service for thumbnails; DownloadImages passes 0 for full
            // images.
            _imageType = 1u;

            return download();
        }

        public bool DownloadThumbnails(string localPath, List<Item> items) {
            Message = "Download Thumbnails...";

            // An empty selection returns false without starting any download or raising
            // DownloadCompleted.
            if (items.Count == 0) {
                return false;
            }


            _localPath = localPath;
            if (!_localPath.EndsWith("\\")) {
                _localPath += "\\";
            }

            // sort to folders
            SortedList<string, Item> folders = new SortedList<string, Item>();
            foreach (Item item in items) {
                Item folder = null;
                if (folders.ContainsKey(item.ParentFileReference)) {
                    folder = folders[item.ParentFileReference];
                }
                else {
                    SortedList<string, string> values = new SortedList<string, string>();
                    values[cFileRef] = item.ParentFileReference;
                    folder = new Item(mActivityReporter, mList, values);
                    folders[item.ParentFileReference] = folder;
                }
                folder.SubItems.Add(item);
            }

            _folders.Clear();
            foreach (KeyValuePair<string, Item> kvp in folders) {
                _folders.Add(kvp.Value);
            }

            _imageType = 1u;

            if (_folders.Count == 0) {
                return false;
            }

            // The first folder is taken off the queue here and the rest are chained from the
            // completion callback.
            Item folder1 = _folders[0];
            _folders.RemoveAt(0);

            return download(folder1);

        }

        public bool DownloadImages(string localPath) {
            Message = "Download Images...";

            _localPath = localPath;
            if (!_localPath.EndsWith("\\")) {
                _localPath += "\\";
            }

            _folders.Clear();
            foreach (Item item in mList.Items) {
                if (item.CanContainSubItems) {
                    buildFolderList(item);
                }
            }

            _imageType = 0u;
            return download();
        }

        private bool passFilters(string filename) {
            if (mFilters.Count == 0) {
                return true;
            }

            foreach (string filter in mFilters) {
                string s = filter.ToLower();
                if (filename.ToLower().EndsWith(s)) {
                    return true;
                }
            }
            return false;
        }

        public string[] BuildRootItemFileNames() {
            List<string> fileNames = new List<string>();

            foreach (Item item in mList.Items) {
                if (!item.CanContainSubItems && passFilters(item.FileName)) {
                    fileNames.Add(item.FileName);
                }
            }
            return fileNames.ToArray();
        }

        public string BuildListPath(Item folder) {
            // Strips the site path and the first segment (the list), e.g. site "/sites/a" and
            // reference "/sites/a/Pictures/2020/x" give "2020/x"; a reference with no further
            // slash gives "". The reference must start with the site path or Substring throws.
            string path = folder.FileReference.Substring(mUri.AbsolutePath.Length);
            int indx = path.IndexOf("/");
            if (indx != -1) {
                path = path.Substring(indx + 1);
            }
            else {
                path = "";
            }
            return path;
        }

        public string[] BuildItemFileNames(Item folder) {
            List<string> fileNames = new List<string>();

            foreach (Item item in folder.SubItems) {
                if (!item.CanContainSubItems && passFilters(item.FileName)) {
                    fileNames.Add(item.FileName);
                }
            }
            return fileNames.ToArray();
        }

        private bool download() {
            DraraVan.WSSImaging.Imaging imagingSoap = new DraraVan.WSSImaging.Imaging();
            setAuthentication(imagingSoap);
            imagingSoap.Url = generateURL(mUri, cWSSImagingASMX);
            imagingSoap.Proxy = generateProxy();
            imagingSoap.DownloadCompleted += new DownloadCompletedEventHandler(callback_DownloadCompleted);

            string listname = mList.DisplayName;

            try {
                // Root-level files are fetched first; their callback then starts the folder queue.
                string[] itemFileNames = BuildRootItemFileNames();

                if (itemFileNames.Length > 0) {

                    // The user-state string is the relative target path that the callback uses for
                    // the local folder.
                    imagingSoap.DownloadAsync(listname, "", itemFileNames, _imageType, false, listname + "/");

                }
                else {
                    // With no root files the first folder starts directly and its result is
                    // returned instead.
                    if (_folders.Count > 0) {
                        Item folder = _folders[0];
                        _folders.RemoveAt(0);
                        return download(folder);
                    }

                    if (DownloadCompleted != null) {
                        DownloadCompleted(this);
                    }
                }
            } catch (Exception e) {
                Logger.LogException(e);
                if (e.InnerException != null) {
                    Logger.LogException(e.InnerException);
                }
                mSuccess = false;
            } finally {
                // Dispose here runs before the async call completes; the completion is still
                // delivered through the registered handler.
                if (imagingSoap != null) {
                    imagingSoap.Dispose();
                    imagingSoap = null;
                }
            }

            // Returns whether the request was started without error, not the outcome of the
            // download, which arrives in the callback.
            return mSuccess;
        }

        private bool download(Item folder) {
            DraraVan.WSSImaging.Imaging imagingSoap = new DraraVan.WSSImaging.Imaging();
            setAuthentication(imagingSoap);
            imagingSoap.Url = generateURL(mUri, cWSSImagingASMX);
            imagingSoap.Proxy = generateProxy();
            imagingSoap.DownloadCompleted += new DownloadCompletedEventHandler(callback_DownloadCompleted);

            string listname = mList.DisplayName;

            try {
                string listPath = BuildListPath(folder);
                string path = listname + "/";
                if (listPath.Length > 0) {
                    path += listPath + "/";
                }
                string[] itemFileNames = BuildItemFileNames(folder);

                if (itemFileNames.Length > 0) {
                    imagingSoap.DownloadAsync(listname, listPath, itemFileNames, _imageType, false, path);
                }
                else {
                    // An empty folder ends the run only when nothing is queued; otherwise the
                    // next queued folder is started directly.
                    if (_folders.Count > 0) {
                        Item next = _folders[0];
                        _folders.RemoveAt(0);
                        return download(next);
                    }
                    if ((_folders.Count == 0) && (DownloadCompleted != null)) {
                        DownloadCompleted(this);
                    }
                }
            } catch (Exception e) {
                Logger.LogException(e);
                if (e.InnerException != null) {
                    Logger.LogException(e.InnerException);
                }
                mSuccess = false;
            } finally {
                if (imagingSoap != null) {
                    imagingSoap.Dispose();
                    imagingSoap = null;
                }
            }

            return mSuccess;
        }

        /// <summary>
        /// Runs once per service call; a failure writing one folder is logged and does not stop the
        /// remaining folders.
        /// </summary>
        void callback_DownloadCompleted(object sender, DownloadCompletedEventArgs e) {
            string path = "";

            try {
                path = e.UserState as string;
                writeImages(path, e.Result);
            } catch (Exception ex) {
                mSuccess = false;
                Logger.LogException(ex);
                if (ex.InnerException != null) {
                    Logger.LogException(ex.InnerException);
                }
            }

            if (FolderImagesCompleted != null) {
                // The local folder path is reported even when writing failed, so listeners see
                // every folder.
                string subpath = _localPath + path;
                subpath = subpath.Replace('/', '\\');
                FolderImagesCompleted(this, subpath);
            }

            if (_folders.Count > 0) {
                Item folder = _folders[0];
                _folders.RemoveAt(0);
                // Chains the next folder; DownloadCompleted is raised only after the last one.
                download(folder);
            }
            else if (DownloadCompleted != null) {
                DownloadCompleted(this);
            }

            if (mSuccess) {
                Message = cDone;
            }
        }

        private void writeImages(string path, XmlNode files) {
            foreach (XmlNode picture in files) {
                XmlAttributeCollection attributes = picture.Attributes;

                XmlNode foundNode = attributes.GetNamedItem(cFound);
                // Entries the service marks found="false" are skipped; entries without the
                // attribute are written.
                if ((foundNode != null) && (foundNode.Value.ToLower() == "false")) {
                    continue;
                }

                XmlNode nameNode = attributes.GetNamedItem("name");

                if (nameNode != null) {
                    string name = nameNode.Value;
                    string encodedImage = picture.InnerText;

                    string temp = _localPath + path;
                    temp = temp.Replace("/", "\\");
                    writeImage(temp, name, encodedImage);
                }
            }
        }

        private void writeImage(string thePath, string fileName, string encodedImage) {
            //ensure path
            try {
                if (!Directory.Exists(thePath)) {
                    Directory.CreateDirectory(thePath);
                }
            } catch (Exception e1) {
                mActivityReporter.Message = e1.Message;
                return;
            }

            // The file name comes from the service response, so the combined path is checked to
            // stay inside the target folder before anything is deleted or written.
            string path = thePath + "\\" + fileName;
            try {
                if (!isInsideFolder(thePath, path)) {
                    mActivityReporter.Message = "Invalid file name: " + fileName;
                    return;
                }
                // An existing file is replaced whole, not appended to.
                if (File.Exists(path)) {
                    File.Delete(path);
                }
            } catch (Exception e) {
                mActivityReporter.Message = e.Message;
                return;
            }

            // Invalid base64 throws here, outside the try blocks, and reaches the callback's
            // handler, so the remaining files in that response are not written.
            byte[] byteContent = Convert.FromBase64String(encodedImage);
            using (FileStream fs = File.Create(path)) {
                using (BinaryWriter bw = new BinaryWriter(fs)) {
                    bw.Write(byteContent);
                }
            }
        }

        private static bool isInsideFolder(string folder, string path) {
            string root = Path.GetFullPath(folder);
            // The trailing separator stops a sibling such as "C:\pics2" from matching root
            // "C:\pics"; the comparison ignores case as Windows paths do.
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString())) {
                root += Path.DirectorySeparatorChar;
            }
            return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }
    }
}
