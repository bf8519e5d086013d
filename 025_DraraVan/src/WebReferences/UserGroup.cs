// Client proxy for the SharePoint Users and Groups web service (_vti_bin/usergroup.asmx), in the form wsdl.exe gives a web reference:
// one synchronous method, one Async method and one Completed event per operation.
using System;
using System.ComponentModel;
using System.Data;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml;

namespace DraraVan.WSSUserGroup
{
    [WebServiceBinding(Name = "UserGroupSoap", Namespace = "http://schemas.microsoft.com/sharepoint/soap/directory/")]
    public class UserGroup : SoapHttpClientProtocol
    {
        const string cNamespace = "http://schemas.microsoft.com/sharepoint/soap/directory/";

        public event GetUserLoginFromEmailCompletedEventHandler GetUserLoginFromEmailCompleted;
        public event GetUserCollectionFromSiteCompletedEventHandler GetUserCollectionFromSiteCompleted;
        public event GetGroupCollectionFromSiteCompletedEventHandler GetGroupCollectionFromSiteCompleted;

        [SoapDocumentMethod("http://schemas.microsoft.com/sharepoint/soap/directory/GetUserLoginFromEmail", RequestNamespace = cNamespace, ResponseNamespace = cNamespace, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public XmlNode GetUserLoginFromEmail(XmlNode emailXml)
        {
            object[] results = Invoke("GetUserLoginFromEmail", new object[] { emailXml });
            return (XmlNode)results[0];
        }

        public void GetUserLoginFromEmailAsync(XmlNode emailXml, object userState)
        {
            InvokeAsync("GetUserLoginFromEmail", new object[] { emailXml }, onGetUserLoginFromEmailCompleted, userState);
        }

        void onGetUserLoginFromEmailCompleted(object arg)
        {
            InvokeCompletedEventArgs e = (InvokeCompletedEventArgs)arg;
            if (GetUserLoginFromEmailCompleted != null)
                GetUserLoginFromEmailCompleted(this, new GetUserLoginFromEmailCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
        }

        [SoapDocumentMethod("http://schemas.microsoft.com/sharepoint/soap/directory/GetUserCollectionFromSite", RequestNamespace = cNamespace, ResponseNamespace = cNamespace, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public XmlNode GetUserCollectionFromSite()
        {
            object[] results = Invoke("GetUserCollectionFromSite", new object[] {  });
            return (XmlNode)results[0];
        }

        public void GetUserCollectionFromSiteAsync(object userState)
        {
            InvokeAsync("GetUserCollectionFromSite", new object[] {  }, onGetUserCollectionFromSiteCompleted, userState);
        }

        void onGetUserCollectionFromSiteCompleted(object arg)
        {
            InvokeCompletedEventArgs e = (InvokeCompletedEventArgs)arg;
            if (GetUserCollectionFromSiteCompleted != null)
                GetUserCollectionFromSiteCompleted(this, new GetUserCollectionFromSiteCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
        }

        [SoapDocumentMethod("http://schemas.microsoft.com/sharepoint/soap/directory/GetGroupCollectionFromSite", RequestNamespace = cNamespace, ResponseNamespace = cNamespace, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public XmlNode GetGroupCollectionFromSite()
        {
            object[] results = Invoke("GetGroupCollectionFromSite", new object[] {  });
            return (XmlNode)results[0];
        }

        public void GetGroupCollectionFromSiteAsync(object userState)
        {
            InvokeAsync("GetGroupCollectionFromSite", new object[] {  }, onGetGroupCollectionFromSiteCompleted, userState);
        }

        void onGetGroupCollectionFromSiteCompleted(object arg)
        {
            InvokeCompletedEventArgs e = (InvokeCompletedEventArgs)arg;
            if (GetGroupCollectionFromSiteCompleted != null)
                GetGroupCollectionFromSiteCompleted(this, new GetGroupCollectionFromSiteCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
        }
    }

    public delegate void GetUserLoginFromEmailCompletedEventHandler(object sender, GetUserLoginFromEmailCompletedEventArgs e);

    public class GetUserLoginFromEmailCompletedEventArgs : AsyncCompletedEventArgs
    {
        readonly object[] results;

        internal GetUserLoginFromEmailCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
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

    public delegate void GetUserCollectionFromSiteCompletedEventHandler(object sender, GetUserCollectionFromSiteCompletedEventArgs e);

    public class GetUserCollectionFromSiteCompletedEventArgs : AsyncCompletedEventArgs
    {
        readonly object[] results;

        internal GetUserCollectionFromSiteCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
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

    public delegate void GetGroupCollectionFromSiteCompletedEventHandler(object sender, GetGroupCollectionFromSiteCompletedEventArgs e);

    public class GetGroupCollectionFromSiteCompletedEventArgs : AsyncCompletedEventArgs
    {
        readonly object[] results;

        internal GetGroupCollectionFromSiteCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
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
