// Stands in for a SharePoint server (its SOAP web services under _vti_bin and the REST search
// under _api/search/query) on 127.0.0.1. Sites, lists, fields, views, items, files, users and
// groups are kept in memory, seeded from an XML file (site.xml); queries filter the items,
// updates change them. Sign-in is not checked: every caller is the site's first user.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Text;
using System.Threading;
using System.Xml;

namespace SharePointStub
{
    public class SharePointServer : IDisposable
    {
        const string cSoapNs = "http://schemas.xmlsoap.org/soap/envelope/";
        const string cSPNs = "http://schemas.microsoft.com/sharepoint/soap/";
        const string cRowNs = "#RowsetSchema";
        const string cDataNs = "urn:schemas-microsoft-com:rowset";
        const string cODataNs = "http://schemas.microsoft.com/ado/2007/08/dataservices";
        public const string ServerVersion = "16.0.0.4000";

        readonly HttpListener _listener = new HttpListener();
        readonly object _lock = new object();
        public SPWeb RootWeb { get; private set; }
        public int Port { get; private set; }
        public string Url { get { return "http://127.0.0.1:" + Port + "/"; } }

        /// <summary>Loads the seed file and listens on 127.0.0.1 (port 0 takes a free port).</summary>
        public SharePointServer(string seedFile, int port)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(seedFile);
            RootWeb = new SPWeb(doc.DocumentElement, "", Path.GetDirectoryName(Path.GetFullPath(seedFile)));
            if (port == 0)
            {
                TcpListener l = new TcpListener(IPAddress.Loopback, 0);
                l.Start();
                port = ((IPEndPoint)l.LocalEndpoint).Port;
                l.Stop();
            }
            Port = port;
            _listener.Prefixes.Add(Url);
        }

        public void Start()
        {
            _listener.Start();
            Thread t = new Thread(loop) { IsBackground = true, Name = "SharePointStub" };
            t.Start();
        }

        public void Dispose()
        {
            try { _listener.Stop(); _listener.Close(); } catch (Exception) { }
        }

        void loop()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = _listener.GetContext(); }
                catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(_ => handle(ctx));
            }
        }

        void handle(HttpListenerContext ctx)
        {
            HttpListenerResponse resp = ctx.Response;
            try
            {
                resp.Headers["MicrosoftSharePointTeamServices"] = ServerVersion;
                string path = Uri.UnescapeDataString(ctx.Request.Url.AbsolutePath);
                int vti = path.IndexOf("/_vti_bin/", StringComparison.OrdinalIgnoreCase);
                int api = path.IndexOf("/_api/search/query", StringComparison.OrdinalIgnoreCase);
                if (vti >= 0 && ctx.Request.HttpMethod == "POST")
                {
                    string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
                    SPWeb web = RootWeb.Find(path.Substring(0, vti + 1));
                    string reply;
                    lock (_lock)
                        reply = soap(web, body);
                    write(resp, 200, "text/xml; charset=utf-8", Encoding.UTF8.GetBytes(reply));
                }
                else if (vti >= 0)
                {
                    write(resp, 200, "text/html", Encoding.UTF8.GetBytes("<html><body>" + path + "</body></html>"));
                }
                else if (api >= 0)
                {
                    SPWeb web = RootWeb.Find(path.Substring(0, api + 1));
                    string reply;
                    lock (_lock)
                        reply = search(web, ctx.Request.Url.Query.TrimStart('?'));
                    write(resp, 200, "application/atom+xml; charset=utf-8", Encoding.UTF8.GetBytes(reply));
                }
                else
                {
                    SPFile file;
                    lock (_lock)
                        file = RootWeb.FindFile(path.TrimStart('/'));
                    if (file == null)
                        write(resp, 404, "text/plain", Encoding.UTF8.GetBytes("Not found: " + path));
                    else
                        write(resp, 200, "application/octet-stream", file.Content);
                }
            }
            catch (Exception ex)
            {
                try { write(resp, 500, "text/xml; charset=utf-8", Encoding.UTF8.GetBytes(fault(ex.Message))); } catch (Exception) { }
            }
        }

        static void write(HttpListenerResponse resp, int status, string contentType, byte[] data)
        {
            resp.StatusCode = status;
            resp.ContentType = contentType;
            resp.ContentLength64 = data.Length;
            resp.OutputStream.Write(data, 0, data.Length);
            resp.OutputStream.Close();
        }

        static string fault(string message)
        {
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"" + cSoapNs + "\"><soap:Body><soap:Fault>"
                + "<faultcode>soap:Server</faultcode><faultstring>" + SecurityElement.Escape(message) + "</faultstring></soap:Fault></soap:Body></soap:Envelope>";
        }

        #region SOAP
        string soap(SPWeb web, string body)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(body);
            XmlElement op = null;
            foreach (XmlNode n in doc.GetElementsByTagName("Body", cSoapNs)[0].ChildNodes)
                if (n is XmlElement) { op = (XmlElement)n; break; }
            Func<string, XmlElement> arg = name => op.ChildNodes.OfType<XmlElement>().FirstOrDefault(e => e.LocalName == name);
            Func<string, string> text = name => { XmlElement e = arg(name); return e == null ? "" : e.InnerText; };
            Func<string, XmlElement> inner = name => { XmlElement e = arg(name); return e == null ? null : e.ChildNodes.OfType<XmlElement>().FirstOrDefault(); };

            string result;
            switch (op.LocalName)
            {
                case "GetWeb": result = "<Web Title=\"" + esc(web.Title) + "\" Url=\"" + esc(Url + web.Path) + "\" Description=\"" + esc(web.Description) + "\" />"; break;
                case "GetWebCollection":
                    result = "<Webs>" + string.Concat(web.SubWebs.Select(w => "<Web Title=\"" + esc(w.Title) + "\" Url=\"" + esc(Url + w.Path) + "\" />")) + "</Webs>";
                    break;
                case "GetListCollection": result = "<Lists>" + string.Concat(web.Lists.Select(l => l.ToListXml(false))) + "</Lists>"; break;
                case "GetList": result = web.GetList(text("listName")).ToListXml(true); break;
                case "GetListItems":
                    result = web.GetList(text("listName")).GetItems(text("viewName"), inner("query"), arg("queryOptions"), text("rowLimit"), web.Users[0]);
                    break;
                case "UpdateListItems": result = web.GetList(text("listName")).Update(inner("updates"), web.Users[0]); break;
                case "GetViewCollection": result = "<Views>" + string.Concat(web.GetList(text("listName")).Views.Select(v => v.ToXml(false))) + "</Views>"; break;
                case "GetView": result = web.GetList(text("listName")).GetView(text("viewName")).ToXml(true); break;
                case "GetUserLoginFromEmail":
                    StringBuilder sb = new StringBuilder("<GetUserLoginFromEmail>");
                    foreach (XmlElement u in arg("emailXml").GetElementsByTagName("User"))
                    {
                        SPUser user = web.Users.FirstOrDefault(x => string.Equals(x.Email, u.GetAttribute("Email"), StringComparison.OrdinalIgnoreCase));
                        sb.Append("<User Email=\"" + esc(u.GetAttribute("Email")) + "\"" + (user == null ? "" : " Login=\"" + esc(user.Login) + "\" DisplayName=\"" + esc(user.Name) + "\" SiteUser=\"1\"") + " />");
                    }
                    result = sb.Append("</GetUserLoginFromEmail>").ToString();
                    break;
                case "GetUserCollectionFromSite":
                    result = "<GetUserCollectionFromSite><Users>" + string.Concat(web.Users.Select(u => "<User ID=\"" + u.ID + "\" Name=\"" + esc(u.Name) + "\" LoginName=\"" + esc(u.Login) + "\" Email=\"" + esc(u.Email) + "\" />")) + "</Users></GetUserCollectionFromSite>";
                    break;
                case "GetGroupCollectionFromSite":
                    result = "<GetGroupCollectionFromSite><Groups>" + string.Concat(web.Groups.Select(g => "<Group ID=\"" + g.ID + "\" Name=\"" + esc(g.Name) + "\" Description=\"" + esc(g.Email) + "\" />")) + "</Groups></GetGroupCollectionFromSite>";
                    break;
                case "Download":
                    result = web.GetList(text("strListName")).Download(text("strFolder"), arg("itemFileNames").ChildNodes.OfType<XmlElement>().Select(e => e.InnerText));
                    break;
                default:
                    return fault("Operation not supported: " + op.LocalName);
            }
            string ns = op.NamespaceURI;
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"" + cSoapNs + "\"><soap:Body>"
                + "<" + op.LocalName + "Response xmlns=\"" + ns + "\"><" + op.LocalName + "Result>" + result + "</" + op.LocalName + "Result></"
                + op.LocalName + "Response></soap:Body></soap:Envelope>";
        }
        #endregion

        #region REST search
        /// <summary>
        /// querytext='words' matches items whose text fields hold every word (and none of the -words); a querytemplate's
        /// title:"x*", title:"*x*", title="x" or title&lt;&gt;"x" filters on the title.
        /// </summary>
        string search(SPWeb web, string query)
        {
            string queryText = param(query, "querytext");
            string template = param(query, "querytemplate");
            string[] words = queryText.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            StringBuilder rows = new StringBuilder();
            int count = 0;
            foreach (SPWeb w in web.AllWebs())
                foreach (SPList list in w.Lists)
                    foreach (SPItem item in list.Items)
                    {
                        string all = string.Join(" ", list.Fields.Where(f => f.IsText).Select(f => item.Get(f.Name)));
                        if (!words.All(x => x.StartsWith("-") ? all.IndexOf(x.Substring(1), StringComparison.OrdinalIgnoreCase) < 0 : all.IndexOf(x, StringComparison.OrdinalIgnoreCase) >= 0))
                            continue;
                        if (!titleMatches(item.Title, template))
                            continue;
                        count++;
                        rows.Append("<d:element><d:Cells>");
                        cell(rows, "Title", item.Title);
                        cell(rows, "Path", Url + item.FileRef);
                        cell(rows, "ContentType", list.ContentType);
                        cell(rows, "Description", item.Get("Body"));
                        cell(rows, "FileExtension", Path.GetExtension(item.FileRef).TrimStart('.'));
                        cell(rows, "LastModifiedTime", item.Get("Modified"));
                        rows.Append("</d:Cells></d:element>");
                    }
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?><d:query xmlns:d=\"" + cODataNs + "\"><d:PrimaryQueryResult><d:RelevantResults>"
                + "<d:RowCount>" + count + "</d:RowCount><d:Table><d:Rows>" + rows + "</d:Rows></d:Table></d:RelevantResults></d:PrimaryQueryResult></d:query>";
        }

        static void cell(StringBuilder sb, string key, string value)
        {
            sb.Append("<d:element><d:Key>" + key + "</d:Key><d:Value>" + esc(value) + "</d:Value></d:element>");
        }

        static string param(string query, string name)
        {
            foreach (string part in query.Split('&'))
                if (part.StartsWith(name + "=", StringComparison.OrdinalIgnoreCase))
                    return Uri.UnescapeDataString(part.Substring(name.Length + 1)).Trim('\'').Replace("''", "'");
            return "";
        }

        static bool titleMatches(string title, string template)
        {
            int i = template.IndexOf("title", StringComparison.OrdinalIgnoreCase);
            if (i < 0)
                return true;
            string rest = template.Substring(i + 5);
            bool not = rest.StartsWith("<>");
            bool exact = rest.StartsWith("=");
            string value = rest.TrimStart(':', '=', '<', '>').Trim('"');
            title = title ?? "";
            if (not) return !string.Equals(title, value, StringComparison.OrdinalIgnoreCase);
            if (exact) return string.Equals(title, value, StringComparison.OrdinalIgnoreCase);
            if (value.StartsWith("*")) return title.IndexOf(value.Trim('*'), StringComparison.OrdinalIgnoreCase) >= 0;
            return title.StartsWith(value.TrimEnd('*'), StringComparison.OrdinalIgnoreCase);
        }
        #endregion

        internal static string esc(string s)
        {
            return SecurityElement.Escape(s ?? "");
        }

        internal static string RowsetHead { get { return "<listitems xmlns:s=\"uuid:BDC6E3F0-6DA3-11d1-A2A3-00AA00C14882\" xmlns:dt=\"uuid:C2F41010-65B3-11d1-A29F-00AA00C14882\" xmlns:rs=\"" + cDataNs + "\" xmlns:z=\"" + cRowNs + "\">"; } }
        internal static string RowNs { get { return cRowNs; } }
    }
}
