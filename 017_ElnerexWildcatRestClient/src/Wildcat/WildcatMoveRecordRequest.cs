/*
 * Moves records with one PUT to api/items. The JSON body carries the subclass's operation name,
 * the new parent id, and one-element arrays holding the record id and its new name. The response
 * array is mapped through the subclass's CreateRecord, and the first record is returned.
 * MultiRecordRequestData holds the same four fields, named like the body's keys, with a list-based
 * constructor and a single-item constructor.
 */
using System.Collections.Generic;
using System.Net.Http;
using Elnerex.IO.Utilities;
using Elnerex.Wildcat.RestClient.WildcatRest;
using Newtonsoft.Json.Linq;

namespace Elnerex.Wildcat.RestClient.Wildcat
{
    internal class MultiRecordRequestData
    {
        public string operation;
        public string parentId;
        public List<string> ids;
        public List<string> newItemNames;
        public MultiRecordRequestData(string _operation, string _newParentFolderId, List<string> _ids, List<string> _newItemNames)
        {
             operation = _operation;
             parentId = _newParentFolderId;
             ids = _ids;
             newItemNames = _newItemNames;
        }
        /// <summary>
        /// Wraps one id and one name in one-element lists, so ids and newItemNames have equal
        /// length and matching positions.
        /// </summary>
        public MultiRecordRequestData(string _operation, string _newParentFolderId, string _itemId, string _newItemName)
        {
            operation = _operation;
            parentId = _newParentFolderId;
            ids = new List<string>() { _itemId };
            newItemNames = new List<string>() { _newItemName };
        }
    }
    public abstract class WildcatMoveRecordRequest<T> : RestRequest<JArray> where T : WildcatRecord
    {
        private readonly string _recordId;
        private readonly string _newRecordName;
        private readonly string _newParentFolderId;
        private const string _basePath = "api/items";

        protected WildcatMoveRecordRequest(string recordId, string newRecordName, string newParentFolderId,
            RestRequestCallbacks callbacks) : base(callbacks)
        {
            this._recordId = recordId;
            this._newRecordName = newRecordName;
            this._newParentFolderId = newParentFolderId;
        }

        protected abstract T CreateRecord(JObject jObject);
        internal MultiRecordRequestData RequestData { get; set; }
        protected abstract string Operation { get; }
        internal override string Url => _basePath;

        internal override HttpMethod HttpMethod => HttpMethod.Put;


      

        protected override HttpContent CreateContent()
        {
            // The body is built fresh from the stored values on each call, so each array holds
            // exactly one id and one name.
            return HttpContentUtilities.CreateJsonContent(new
            {
                operation = Operation,
                parentId = _newParentFolderId,
                ids = new[] {_recordId},
                newItemNames = new[] { _newRecordName }
            });
        }

        internal override object ConvertResults(JArray jArray)
        {

            var result = jArray.JObjectsToList(CreateRecord);

            return result[0];
        }
    }
}
