// Client proxy for the SharePoint Views web service (_vti_bin/views.asmx), in the form wsdl.exe gives a web reference:
// one synchronous method, one Async method and one Completed event per operation.
using System;
using System.ComponentModel;
using System.Data;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml;

namespace DraraVan.WSSViews
{
    [WebServiceBinding(Name = "ViewsSoap", Namespace = "http://schemas.microsoft.com/sharepoint/soap/")]
    public class Views : SoapHttpClientProtocol
    {
        const string cNamespace = "http://schemas.microsoft.com/sharepoint/soap/";

        public event GetViewCollectionCompletedEventHandler GetViewCollectionCompleted;
        public event GetViewCompletedEventHandler GetViewCompleted;

        [SoapDocumentMethod("http://schemas.microsoft.com/sharepoint/soap/GetViewCollection", RequestNamespace = cNamespace, ResponseNamespace = cNamespace, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public XmlNode GetViewCollection(string listName)
        {
            object[] results = Invoke("GetViewCollection", new object[] { listName });
            return (XmlNode)results[0];
        }

        public void GetViewCollectionAsync(string listName, object userState)
        {
            InvokeAsync("GetViewCollection", new object[] { listName }, onGetViewCollectionCompleted, userState);
        }

        void onGetViewCollectionCompleted(object arg)
        {
            InvokeCompletedEventArgs e = (InvokeCompletedEventArgs)arg;
            if (GetViewCollectionCompleted != null)
                GetViewCollectionCompleted(this, new GetViewCollectionCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
        }

        [SoapDocumentMethod("http://schemas.microsoft.com/sharepoint/soap/GetView", RequestNamespace = cNamespace, ResponseNamespace = cNamespace, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public XmlNode GetView(string listName, string viewName)
        {
            object[] results = Invoke("GetView", new object[] { listName, viewName });
            return (XmlNode)results[0];
        }

        public void GetViewAsync(string listName, string viewName, object userState)
        {
            InvokeAsync("GetView", new object[] { listName, viewName }, onGetViewCompleted, userState);
        }

        void onGetViewCompleted(object arg)
        {
            InvokeCompletedEventArgs e = (InvokeCompletedEventArgs)arg;
            if (GetViewCompleted != null)
                GetViewCompleted(this, new GetViewCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
        }
    }

    public delegate void GetViewCollectionCompletedEventHandler(object sender, GetViewCollectionCompletedEventArgs e);

    public class GetViewCollectionCompletedEventArgs : AsyncCompletedEventArgs
    {
        readonly object[] results;

        internal GetViewCollectionCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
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

    public delegate void GetViewCompletedEventHandler(object sender, GetViewCompletedEventArgs e);

    public class GetViewCompletedEventArgs : AsyncCompletedEventArgs
    {
        readonly object[] results;

        internal GetViewCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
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
