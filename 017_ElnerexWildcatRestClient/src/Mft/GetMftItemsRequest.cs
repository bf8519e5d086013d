using System.Net.Http;
using Elnerex.IO.Utilities;
using Newtonsoft.Json.Linq;

namespace Elnerex.Wildcat.RestClient.Mft
{
    /// <summary>
    /// Lists the map catalogue: the categories and maps under one category, or at the top when no
    /// category is given. The answer is a GetMftItemsResuls.
    /// </summary>
    public sealed class GetMftItemsRequest : RestRequest<JArray>
    {
        private const string _basePath = "api/mft/items";
        private readonly string _categoryItemRef;
        private readonly string _language;

        public GetMftItemsRequest(string categoryItemRef, string language, RestRequestCallbacks callbacks = null) : base(callbacks)
        {
            _categoryItemRef = categoryItemRef;
            _language = language;
        }

        internal override string Url
        {
            get
            {
                var builder = new UrlQueryBuilder(_basePath);
                if (!string.IsNullOrEmpty(_categoryItemRef))
                {
                    builder.AppendQueryItem("category", _categoryItemRef);
                }
                if (!string.IsNullOrEmpty(_language))
                {
                    builder.AppendQueryItem("language", _language);
                }
                return builder.Url;
            }
        }

        internal override HttpMethod HttpMethod => HttpMethod.Get;

        internal override object ConvertResults(JArray jArray)
        {
            return new GetMftItemsResuls(jArray);
        }
    }
}
