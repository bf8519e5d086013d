// Client proxy for the SharePoint Lists web service (_vti_bin/lists.asmx), in the form wsdl.exe gives a web reference:
// one synchronous method, one Async method and one Completed event per operation.
using System;
using System.ComponentModel;
using System.Data;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml;

namespace DraraVan.WSSLists
{
    [WebServiceBinding(Name = "ListsSoap", Namespace = "http://schemas.microsoft.com/sharepoint/soap/")]
    public class Lists : SoapHttpClientProtocol
    {
        const string cNamespace = "http://schemas.microsoft.com/sharepoint/soap/";

        public event GetListCollectionCompletedEventHandler GetListCollectionCompleted;
        public event GetListCompletedEventHandler GetListCompleted;
        public event GetListItemsCompletedEventHandler GetListItemsCompleted;
        public event UpdateListItemsCompletedEventHandler UpdateListItemsCompleted;

        [SoapDocumentMethod("http://schemas.microsoft.com/sharepoint/soap/GetListCollection", RequestNamespace = cNamespace, ResponseNamespace = cNamespace, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public XmlNode GetListCollection()
        {
            object[] results = Invoke("GetListCollection", new object[] {  });
            return (XmlNode)results[0];
        }

        public void GetListCollectionAsync(object userState)
        {
            InvokeAsync("GetListCollection", new object[] {  }, onGetListCollectionCompleted, userState);
        }

        void onGetListCollectionCompleted(object arg)
        {
            InvokeCompletedEventArgs e = (InvokeCompletedEventArgs)arg;
            if (GetListCollectionCompleted != null)
                GetListCollectionCompleted(this, new GetListCollectionCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
        }

        [SoapDocumentMethod("http://schemas.microsoft.com/sharepoint/soap/GetList", RequestNamespace = cNamespace, ResponseNamespace = cNamespace, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public XmlNode GetList(string listName)
        {
            object[] results = Invoke("GetList", new object[] { listName });
            return (XmlNode)results[0];
        }

        public void GetListAsync(string listName, object userState)
        {
            InvokeAsync("GetList", new object[] { listName }, onGetListCompleted, userState);
        }

        void onGetListCompleted(object arg)
        {
            InvokeCompletedEventArgs e = (InvokeCompletedEventArgs)arg;
            if (GetListCompleted != null)
                GetListCompleted(this, new GetListCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
        }

        [SoapDocumentMethod("http://schemas.microsoft.com/sharepoint/soap/GetListItems", RequestNamespace = cNamespace, ResponseNamespace = cNamespace, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public XmlNode GetListItems(string listName, string viewName, XmlNode query, XmlNode viewFields, string rowLimit, XmlNode queryOptions, string webID)
        {
            object[] results = Invoke("GetListItems", new object[] { listName, viewName, query, viewFields, rowLimit, queryOptions, webID });
            return (XmlNode)results[0];
        }

        public void GetListItemsAsync(string listName, string viewName, XmlNode query, XmlNode viewFields, string rowLimit, XmlNode queryOptions, string webID, object userState)
        {
            InvokeAsync("GetListItems", new object[] { listName, viewName, query, viewFields, rowLimit, queryOptions, webID }, onGetListItemsCompleted, userState);
        }

        void onGetListItemsCompleted(object arg)
        {
            InvokeCompletedEventArgs e = (InvokeCompletedEventArgs)arg;
            if (GetListItemsCompleted != null)
                GetListItemsCompleted(this, new GetListItemsCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
        }

        [SoapDocumentMethod("http://schemas.microsoft.com/sharepoint/soap/UpdateListItems", RequestNamespace = cNamespace, ResponseNamespace = cNamespace, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public XmlNode UpdateListItems(string listName, XmlNode updates)
        {
            object[] results = Invoke("UpdateListItems", new object[] { listName, updates });
            return (XmlNode)results[0];
        }

        public void UpdateListItemsAsync(string listName, XmlNode updates, object userState)
        {
            InvokeAsync("UpdateListItems", new object[] { listName, updates }, onUpdateListItemsCompleted, userState);
        }

        void onUpdateListItemsCompleted(object arg)
        {
            InvokeCompletedEventArgs e = (InvokeCompletedEventArgs)arg;
            if (UpdateListItemsCompleted != null)
                UpdateListItemsCompleted(this, new UpdateListItemsCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
        }
    }

    public delegate void GetListCollectionCompletedEventHandler(object sender, GetListCollectionCompletedEventArgs e);

    public class GetListCollectionCompletedEventArgs : AsyncCompletedEventArgs
    {
        readonly object[] results;

        internal GetListCollectionCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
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

    public delegate void GetListCompletedEventHandler(object sender, GetListCompletedEventArgs e);

    public class GetListCompletedEventArgs : AsyncCompletedEventArgs
    {
        readonly object[] results;

        internal GetListCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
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

    public delegate void GetListItemsCompletedEventHandler(object sender, GetListItemsCompletedEventArgs e);

    public class GetListItemsCompletedEventArgs : AsyncCompletedEventArgs
    {
        readonly object[] results;

        internal GetListItemsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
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

    public delegate void UpdateListItemsCompletedEventHandler(object sender, UpdateListItemsCompletedEventArgs e);

    public class UpdateListItemsCompletedEventArgs : AsyncCompletedEventArgs
    {
        readonly object[] results;

        internal UpdateListItemsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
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
