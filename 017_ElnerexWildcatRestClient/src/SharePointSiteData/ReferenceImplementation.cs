using System.CodeDom.Compiler;
using System.Xml.Serialization;
using System.Web.Services.Protocols;
using System.Web.Services;

namespace Elnerex.Wildcat.RestClient.SharePointSiteData {
    [GeneratedCodeAttribute("System.Web.Services", "4.6.1586.0")]
    public delegate void EnumerateFolderCompletedEventHandler(object sender, EnumerateFolderCompletedEventArgs e);

    [GeneratedCodeAttribute("System.Web.Services", "4.6.1586.0")]
    public delegate void GetAttachmentsCompletedEventHandler(object sender, GetAttachmentsCompletedEventArgs e);

    [GeneratedCodeAttribute("System.Web.Services", "4.6.1586.0")]
    public delegate void GetChangesCompletedEventHandler(object sender, GetChangesCompletedEventArgs e);

    [GeneratedCodeAttribute("System.Web.Services", "4.6.1586.0")]
    public delegate void GetChangesExCompletedEventHandler(object sender, GetChangesExCompletedEventArgs e);

    [GeneratedCodeAttribute("System.Web.Services", "4.6.1586.0")]
    public delegate void GetContentCompletedEventHandler(object sender, GetContentCompletedEventArgs e);

    [GeneratedCodeAttribute("System.Web.Services", "4.6.1586.0")]
    public delegate void GetContentExCompletedEventHandler(object sender, GetContentExCompletedEventArgs e);

    [GeneratedCodeAttribute("System.Web.Services", "4.6.1586.0")]
    public delegate void GetListCollectionCompletedEventHandler(object sender, GetListCollectionCompletedEventArgs e);

    [GeneratedCodeAttribute("System.Web.Services", "4.6.1586.0")]
    public delegate void GetListCompletedEventHandler(object sender, GetListCompletedEventArgs e);

    [GeneratedCodeAttribute("System.Web.Services", "4.6.1586.0")]
    public delegate void GetListItemsCompletedEventHandler(object sender, GetListItemsCompletedEventArgs e);

    [GeneratedCodeAttribute("System.Web.Services", "4.6.1586.0")]
    public delegate void GetSiteAndWebCompletedEventHandler(object sender, GetSiteAndWebCompletedEventArgs e);

    [GeneratedCodeAttribute("System.Web.Services", "4.6.1586.0")]
    public delegate void GetSiteCompletedEventHandler(object sender, GetSiteCompletedEventArgs e);

    [GeneratedCodeAttribute("System.Web.Services", "4.6.1586.0")]
    public delegate void GetSiteUrlCompletedEventHandler(object sender, GetSiteUrlCompletedEventArgs e);

    [GeneratedCodeAttribute("System.Web.Services", "4.6.1586.0")]
    public delegate void GetURLSegmentsCompletedEventHandler(object sender, GetURLSegmentsCompletedEventArgs e);

    [GeneratedCodeAttribute("System.Web.Services", "4.6.1586.0")]
    public delegate void GetWebCompletedEventHandler(object sender, GetWebCompletedEventArgs e);
}
