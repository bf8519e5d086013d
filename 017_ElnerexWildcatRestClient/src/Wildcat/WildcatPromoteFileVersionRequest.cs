using System.Dynamic;
using System.Net.Http;
using Elnerex.IO.Utilities;
using Newtonsoft.Json.Linq;

namespace Elnerex.Wildcat.RestClient.Wildcat
{
    /// <summary>
    /// Promotes a specific version of a wildcat file. 
    /// </summary>
    public sealed class WildcatPromoteFileVersionRequest : RestRequest<JObject>
    {
        private readonly string _fileId;
        private readonly string _versionId;
        private readonly string _checkouToken;
        private readonly bool _createVersionOnRevert;
        private readonly string _versionComment;

        private const string _basePath = "api/items/version";

        /// <summary>
        /// Create a request to promote a previously saved wildcat file version
        /// </summary>
        /// <param name="fileId">Wildcat id of the file that contains the version being promoted</param>
        /// <param name="versionId">Wildcat id of the version that should be promoted</param>
        /// <param name="checkouToken">The token from the checkout of the file</param>
        /// <param name="versionComment">Optional. Comment for the version that is created when the version is promoted</param>
        /// <param name="createVersionOnRevert">Create a new version for the promoted version</param>
        /// <param name="callbacks">Optional callbacks</param>
        public WildcatPromoteFileVersionRequest(string fileId, string versionId, string checkouToken, 
            bool createVersionOnRevert, string versionComment = null, RestRequestCallbacks callbacks = null) : base(callbacks)
        {
            _fileId = fileId;
            _versionId = versionId;
            // The checkout token comes from a WildcatFile's CheckoutToken, which is set only while
            // that file is checked out.
            _checkouToken = checkouToken;
            _createVersionOnRevert = createVersionOnRevert;
            _versionComment = versionComment;
        }

        /// <summary>
        /// Path segments in order: "promote", the file id, then the version id.
        /// </summary>
        internal override string Url => new UrlQueryBuilder(_basePath).AppendPath("promote", _fileId, _versionId).Url;

        internal override HttpMethod HttpMethod => HttpMethod.Put;

        protected override HttpContent CreateContent()
        {
            // An ExpandoObject lets versionComment be left out of the JSON entirely instead of
            // being sent as null.
            dynamic obj = new ExpandoObject();

            // The flag is sent as the string "true" or "false", not as a JSON boolean.
            obj.createVersionOnRevert = _createVersionOnRevert ? "true" : "false";
            obj.checkoutToken = _checkouToken;
            // A null or empty comment leaves the key out.
            if (!string.IsNullOrEmpty(_versionComment))
                obj.versionComment = _versionComment;

            return HttpContentUtilities.CreateJsonContent(obj);
        }

        /// <summary>
        /// Unlike the other version requests, the response is parsed as the file record
        /// (WildcatFile), not as a WildcatFileVersion.
        /// </summary>
        internal override object ConvertResults(JObject jObject)
        {
            return new WildcatFile(jObject);
        }
    }
}
