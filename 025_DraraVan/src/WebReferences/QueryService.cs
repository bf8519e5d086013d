// Client proxy for the SharePoint search web service (_vti_bin/search.asmx), in the form wsdl.exe gives a web reference:
// one synchronous method, one Async method and one Completed event per operation.
using System;
using System.ComponentModel;
using System.Data;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml;

namespace DraraVan.WSSSearch
{
    [WebServiceBinding(Name = "QueryServiceSoap", Namespace = "urn:Microsoft.Search")]
    public class QueryService : SoapHttpClientProtocol
    {
        const string cNamespace = "urn:Microsoft.Search";

        public event QueryCompletedEventHandler QueryCompleted;
        public event GetSearchMetadataCompletedEventHandler GetSearchMetadataCompleted;

        [SoapDocumentMethod("urn:Microsoft.Search/Query", RequestNamespace = cNamespace, ResponseNamespace = cNamespace, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string Query(string queryXml)
        {
            object[] results = Invoke("Query", new object[] { queryXml });
            return (string)results[0];
        }

        public void QueryAsync(string queryXml, object userState)
        {
            InvokeAsync("Query", new object[] { queryXml }, onQueryCompleted, userState);
        }

        void onQueryCompleted(object arg)
        {
            InvokeCompletedEventArgs e = (InvokeCompletedEventArgs)arg;
            if (QueryCompleted != null)
                QueryCompleted(this, new QueryCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
        }

        [SoapDocumentMethod("urn:Microsoft.Search/GetSearchMetadata", RequestNamespace = cNamespace, ResponseNamespace = cNamespace, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public DataSet GetSearchMetadata()
        {
            object[] results = Invoke("GetSearchMetadata", new object[] {  });
            return (DataSet)results[0];
        }

        public void GetSearchMetadataAsync(object userState)
        {
            InvokeAsync("GetSearchMetadata", new object[] {  }, onGetSearchMetadataCompleted, userState);
        }

        void onGetSearchMetadataCompleted(object arg)
        {
            InvokeCompletedEventArgs e = (InvokeCompletedEventArgs)arg;
            if (GetSearchMetadataCompleted != null)
                GetSearchMetadataCompleted(this, new GetSearchMetadataCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
        }
    }

    public delegate void QueryCompletedEventHandler(object sender, QueryCompletedEventArgs e);

    public class QueryCompletedEventArgs : AsyncCompletedEventArgs
    {
        readonly object[] results;

        internal QueryCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public string Result
        {
            get
            {
                RaiseExceptionIfNecessary();
                return (string)results[0];
            }
        }
    }

    public delegate void GetSearchMetadataCompletedEventHandler(object sender, GetSearchMetadataCompletedEventArgs e);

    public class GetSearchMetadataCompletedEventArgs : AsyncCompletedEventArgs
    {
        readonly object[] results;

        internal GetSearchMetadataCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public DataSet Result
        {
            get
            {
                RaiseExceptionIfNecessary();
                return (DataSet)results[0];
            }
        }
    }
}
