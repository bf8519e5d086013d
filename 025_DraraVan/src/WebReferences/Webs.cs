// Client proxy for the SharePoint Webs web service (_vti_bin/webs.asmx), in the form wsdl.exe gives a web reference:
// one synchronous method, one Async method and one Completed event per operation.
using System;
using System.ComponentModel;
using System.Data;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml;

namespace DraraVan.WSSWebs
{
    [WebServiceBinding(Name = "WebsSoap", Namespace = "http://schemas.microsoft.com/sharepoint/soap/")]
    public class Webs : SoapHttpClientProtocol
    {
        const string cNamespace = "http://schemas.microsoft.com/sharepoint/soap/";

        public event GetWebCompletedEventHandler GetWebCompleted;
        public event GetWebCollectionCompletedEventHandler GetWebCollectionCompleted;

        [SoapDocumentMethod("http://schemas.microsoft.com/sharepoint/soap/GetWeb", RequestNamespace = cNamespace, ResponseNamespace = cNamespace, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public XmlNode GetWeb(string webUrl)
        {
            object[] results = Invoke("GetWeb", new object[] { webUrl });
            return (XmlNode)results[0];
        }

        public void GetWebAsync(string webUrl, object userState)
        {
            InvokeAsync("GetWeb", new object[] { webUrl }, onGetWebCompleted, userState);
        }

        void onGetWebCompleted(object arg)
        {
            InvokeCompletedEventArgs e = (InvokeCompletedEventArgs)arg;
            if (GetWebCompleted != null)
                GetWebCompleted(this, new GetWebCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
        }

        [SoapDocumentMethod("http://schemas.microsoft.com/sharepoint/soap/GetWebCollection", RequestNamespace = cNamespace, ResponseNamespace = cNamespace, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public XmlNode GetWebCollection()
        {
            object[] results = Invoke("GetWebCollection", new object[] {  });
            return (XmlNode)results[0];
        }

        public void GetWebCollectionAsync(object userState)
        {
            InvokeAsync("GetWebCollection", new object[] {  }, onGetWebCollectionCompleted, userState);
        }

        void onGetWebCollectionCompleted(object arg)
        {
            InvokeCompletedEventArgs e = (InvokeCompletedEventArgs)arg;
            if (GetWebCollectionCompleted != null)
                GetWebCollectionCompleted(this, new GetWebCollectionCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
        }
    }

    public delegate void GetWebCompletedEventHandler(object sender, GetWebCompletedEventArgs e);

    public class GetWebCompletedEventArgs : AsyncCompletedEventArgs
    {
        readonly object[] results;

        internal GetWebCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public XmlNode Result
        {
            get
            {
                RaiseExceptionIfNecessary();
                return (XmlNode)results[0];
            }
        }
    }

    public delegate void GetWebCollectionCompletedEventHandler(object sender, GetWebCollectionCompletedEventArgs e);

    public class GetWebCollectionCompletedEventArgs : AsyncCompletedEventArgs
    {
        readonly object[] results;

        internal GetWebCollectionCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public XmlNode Result
        {
            get
            {
                RaiseExceptionIfNecessary();
                return (XmlNode)results[0];
            }
        }
    }
}
