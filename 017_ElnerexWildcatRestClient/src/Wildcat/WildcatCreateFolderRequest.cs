using System.Collections.Generic;
using System.Net.Http;
using Elnerex.IO.Utilities;
using Newtonsoft.Json.Linq;

namespace Elnerex.Wildcat.RestClient.Wildcat
{
    /// <summary>
    /// POST api/items
    /// Creates a folder in the given parent folder.
    /// The body of the POST request is:
    ///  	parentId: guid of the parent folder
    ///  	name: name for the new folder
    ///  	type: folder
    /// Return type is the folder item.
    /// </summary>
    public sealed class WildcatCreateFolderRequest : RestRequest<JObject>
    {
        private readonly string _parentFolderId;
        private readonly string _folderName;

        public WildcatCreateFolderRequest(string parentFolderId, string folderName, RestRequestCallbacks callbacks = null)
            : base(callbacks)
        {
            _parentFolderId = parentFolderId;
            _folderName = folderName;
        }


        private const string _basePath = "api/items";
        internal override string Url => _basePath;


        internal override HttpMethod HttpMethod => HttpMethod.Post;

        internal override object ConvertResults(JObject jObject)
        {
            // The response body is the created folder item, so it is wrapped directly as a
            // WildcatFolder.
            return new WildcatFolder(jObject);
        }

        protected override HttpContent CreateContent()
        {
            // Sent as a form-encoded body, not JSON, unlike the rename and move requests; the type
            // field is always "folder".
            Dictionary<string, string> content = new Dictionary<string, string>
                                                 {
                                                     {
                                                         "parentId", _parentFolderId
                                                     },
                                                     {
                                                         "name", _folderName
                                                     },
                                                     {
                                                         "type", "folder"
                                                     }
                                                 };

            // A null parent id or name is still added as a key with a null value; no check is made
            // here.
            return new FormUrlEncodedContent(content);
        }
    }
}
