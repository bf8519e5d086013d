// Client proxy for the SharePoint Imaging web service (_vti_bin/imaging.asmx), in the form wsdl.exe gives a web reference:
// one synchronous method, one Async method and one Completed event per operation.
using System;
using System.ComponentModel;
using System.Data;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml;

namespace DraraVan.WSSImaging
{
    [WebServiceBinding(Name = "ImagingSoap", Namespace = "http://schemas.microsoft.com/sharepoint/soap/ois/")]
    public class Imaging : SoapHttpClientProtocol
    {
        const string cNamespace = "http://schemas.microsoft.com/sharepoint/soap/ois/";

        public event DownloadCompletedEventHandler DownloadCompleted;

        [SoapDocumentMethod("http://schemas.microsoft.com/sharepoint/soap/ois/Download", RequestNamespace = cNamespace, ResponseNamespace = cNamespace, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public XmlNode Download(string strListName, string strFolder, string[] itemFileNames, uint type, bool fFetchOriginalIfNotAvailable)
        {
            object[] results = Invoke("Download", new object[] { strListName, strFolder, itemFileNames, type, fFetchOriginalIfNotAvailable });
            return (XmlNode)results[0];
        }

        public void DownloadAsync(string strListName, string strFolder, string[] itemFileNames, uint type, bool fFetchOriginalIfNotAvailable, object userState)
        {
            InvokeAsync("Download", new object[] { strListName, strFolder, itemFileNames, type, fFetchOriginalIfNotAvailable }, onDownloadCompleted, userState);
        }

        void onDownloadCompleted(object arg)
        {
            InvokeCompletedEventArgs e = (InvokeCompletedEventArgs)arg;
            if (DownloadCompleted != null)
                DownloadCompleted(this, new DownloadCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
        }
    }

    public delegate void DownloadCompletedEventHandler(object sender, DownloadCompletedEventArgs e);

    public class DownloadCompletedEventArgs : AsyncCompletedEventArgs
    {
        readonly object[] results;

        internal DownloadCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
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
