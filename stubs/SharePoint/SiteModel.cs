// Stands in for a SharePoint server's content: webs, lists with their fields and views, items
// (list items, documents, pictures, folders), users and groups, held in memory for
// SharePointServer. CAML queries (Where/OrderBy, folder scope) are evaluated here, and update
// batches (New/Update/Delete) change the items.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

namespace SharePointStub
{
    public class SPUser
    {
        public int ID; public string Name = ""; public string Login = ""; public string Email = "";
        public string Lookup { get { return ID + ";#" + Name; } }
    }

    public class SPFile
    {
        public byte[] Content;
    }

    public class SPWeb
    {
        public string Path;          // server-relative, "" for the root web, "projects/" for a sub-web
        public string Title;
        public string Description;
        public List<SPUser> Users = new List<SPUser>();
        public List<SPUser> Groups = new List<SPUser>();
        public List<SPList> Lists = new List<SPList>();
        public List<SPWeb> SubWebs = new List<SPWeb>();

        public SPWeb(XmlElement e, string parentPath, string seedDir, SPWeb parent = null)
        {
            Path = parentPath + (e.GetAttribute("Url").Length > 0 ? e.GetAttribute("Url") + "/" : "");
            Title = e.GetAttribute("Title");
            Description = e.GetAttribute("Description");
            if (parent != null)
            {
                Users = parent.Users;
                Groups = parent.Groups;
            }
            foreach (XmlElement c in e.ChildNodes.OfType<XmlElement>())
            {
                if (c.Name == "User" || c.Name == "Group")
                    (c.Name == "User" ? Users : Groups).Add(new SPUser { ID = int.Parse(c.GetAttribute("ID")), Name = c.GetAttribute("Name"), Login = c.GetAttribute("LoginName"), Email = c.GetAttribute(c.Name == "User" ? "Email" : "Description") });
                else if (c.Name == "List")
                    Lists.Add(new SPList(this, c, seedDir));
                else if (c.Name == "Site")
                    SubWebs.Add(new SPWeb(c, Path, seedDir, this));
            }
        }

        public IEnumerable<SPWeb> AllWebs()
        {
            yield return this;
            foreach (SPWeb w in SubWebs)
                foreach (SPWeb x in w.AllWebs())
                    yield return x;
        }

        /// <summary>The deepest web whose path starts the given server path ("/projects/").</summary>
        public SPWeb Find(string absolutePath)
        {
            string p = absolutePath.TrimStart('/');
            return AllWebs().Where(w => p.StartsWith(w.Path, StringComparison.OrdinalIgnoreCase)).OrderByDescending(w => w.Path.Length).First();
        }

        public SPList GetList(string name)
        {
            SPList list = Lists.FirstOrDefault(l => string.Equals(l.ID, name, StringComparison.OrdinalIgnoreCase)
                || string.Equals(l.ID.Trim('{', '}'), name.Trim('{', '}'), StringComparison.OrdinalIgnoreCase)
                || string.Equals(l.Title, name, StringComparison.OrdinalIgnoreCase));
            if (list == null)
                throw new Exception("List does not exist: " + name);
            return list;
        }

        public SPFile FindFile(string serverPath)
        {
            foreach (SPWeb w in AllWebs())
                foreach (SPList l in w.Lists)
                    foreach (SPItem i in l.Items)
                        if (i.Content != null && string.Equals(i.FileRef, serverPath, StringComparison.OrdinalIgnoreCase))
                            return new SPFile { Content = i.Content };
            return null;
        }
    }

    public class SPField
    {
        public string Name; public string Type; public XmlElement Xml;
        public bool IsText { get { return Type == "Text" || Type == "Note" || Type == "Choice" || Type == "MultiChoice"; } }
    }

    public class SPView
    {
        public string ID; public string DisplayName; public string Url; public bool IsDefault;
        public string ServerUrl;     // server-relative page address, as the view's Url attribute gives it
        public string Query = ""; public List<string> ViewFields = new List<string>(); public int RowLimit = 100;

        public string ToXml(bool full)
        {
            string head = "<View Name=\"" + ID + "\" DisplayName=\"" + SharePointServer.esc(DisplayName) + "\" Url=\"" + SharePointServer.esc(ServerUrl) + "\"" + (IsDefault ? " DefaultView=\"TRUE\"" : "");
            if (!full)
                return head + " />";
            return head + "><Query>" + Query + "</Query><ViewFields>" + string.Concat(ViewFields.Select(f => "<FieldRef Name=\"" + f + "\" />")) + "</ViewFields><RowLimit Paged=\"TRUE\">" + RowLimit + "</RowLimit></View>";
        }
    }

    public class SPItem
    {
        public int ID;
        public Dictionary<string, string> Values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public string Dir;          // server-relative folder holding the item
        public bool IsFolder;
        public byte[] Content;
        public SPList List;

        public string Leaf { get { return List.IsLibrary || IsFolder ? Get("FileLeafRef") : ID + "_.000"; } }
        public string FileRef { get { return Dir + "/" + Leaf; } }
        public string Title { get { return Get("Title").Length > 0 ? Get("Title") : Get("FileLeafRef"); } }
        public string Get(string name)
        {
            string v;
            return Values.TryGetValue(name, out v) ? v : "";
        }

        /// <summary>The value as the server sends it in a row (lookups as "id;#value").</summary>
        public string Raw(string name)
        {
            switch (name)
            {
                case "ID": return ID.ToString();
                case "FileRef": return ID + ";#" + FileRef;
                case "FileDirRef": return ID + ";#" + Dir;
                case "FSObjType": return ID + ";#" + (IsFolder ? "1" : "0");
                case "FileLeafRef": return ID + ";#" + Leaf;
                case "ContentType": return IsFolder ? "Folder" : List.ContentType;
                case "BaseName": return IsFolder ? Leaf : System.IO.Path.GetFileNameWithoutExtension(Leaf);
                case "DocIcon": return IsFolder ? "" : System.IO.Path.GetExtension(Leaf).TrimStart('.');
            }
            return Get(name);
        }

        public string ToRow(IEnumerable<string> names)
        {
            StringBuilder sb = new StringBuilder("<z:row xmlns:z=\"" + SharePointServer.RowNs + "\"");
            foreach (string n in names.Distinct(StringComparer.OrdinalIgnoreCase))
            {
                string v = Raw(n);
                if (v.Length > 0)
                    sb.Append(" ows_" + n + "=\"" + SharePointServer.esc(v) + "\"");
            }
            return sb.Append(" />").ToString();
        }
    }

    public class SPList
    {
        public SPWeb Web;
        public string ID, Title, Description, Url, Template;
        public List<SPField> Fields = new List<SPField>();
        public List<SPView> Views = new List<SPView>();
        public List<SPItem> Items = new List<SPItem>();
        int _nextID = 1;

        public bool IsLibrary { get { return Template == "101" || Template == "109" || Template == "119"; } }
        public string Root { get { return Web.Path + Url; } }
        public string ContentType
        {
            get
            {
                switch (Template)
                {
                    case "107": case "171": return "Task";
                    case "1100": return "Issue";
                    case "106": return "Event";
                    case "101": return "Document";
                    case "109": return "Picture";
                    case "103": return "Link";
                    case "104": return "Announcement";
                    default: return "Item";
                }
            }
        }
        public string DefaultViewUrl { get { return "/" + Root + (IsLibrary ? "/Forms/" : "/") + Views.First(v => v.IsDefault).Url; } }

        static readonly string[] sStandardFields =
        {
            "ID|Counter", "Title|Text", "Created|DateTime", "Modified|DateTime", "Author|User", "Editor|User",
            "ContentType|Computed", "FileRef|Lookup", "FileDirRef|Lookup", "FSObjType|Lookup", "FileLeafRef|File", "Attachments|Attachments"
        };

        public SPList(SPWeb web, XmlElement e, string seedDir)
        {
            Web = web;
            Title = e.GetAttribute("Title");
            Description = e.GetAttribute("Description");
            Template = e.GetAttribute("ServerTemplate");
            Url = e.GetAttribute("Url");
            using (MD5 md5 = MD5.Create())
                ID = "{" + new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(web.Path + Title))).ToString().ToUpperInvariant() + "}";
            XmlDocument fd = new XmlDocument();
            foreach (string s in sStandardFields)
            {
                string[] p = s.Split('|');
                XmlElement f = fd.CreateElement("Field");
                f.SetAttribute("Name", p[0]); f.SetAttribute("StaticName", p[0]); f.SetAttribute("DisplayName", p[0] == "Author" ? "Created By" : p[0] == "Editor" ? "Modified By" : p[0]); f.SetAttribute("Type", p[1]);
                if (p[0] != "Title") f.SetAttribute("ReadOnly", "TRUE");
                Fields.Add(new SPField { Name = p[0], Type = p[1], Xml = f });
            }
            foreach (XmlElement f in e.GetElementsByTagName("Field"))
            {
                Fields.RemoveAll(x => x.Name == f.GetAttribute("Name"));
                Fields.Add(new SPField { Name = f.GetAttribute("Name"), Type = f.GetAttribute("Type"), Xml = f });
            }
            int viewNo = 0;
            foreach (XmlElement v in e.GetElementsByTagName("View"))
            {
                SPView view = new SPView { ID = viewID(++viewNo), DisplayName = v.GetAttribute("DisplayName"), Url = v.GetAttribute("Url"), IsDefault = v.GetAttribute("Default") == "TRUE" };
                XmlElement q = v["Query"];
                view.Query = q == null ? "" : q.InnerXml;
                foreach (XmlElement r in v.GetElementsByTagName("FieldRef"))
                    if (r.ParentNode.Name == "ViewFields")
                        view.ViewFields.Add(r.GetAttribute("Name"));
                Views.Add(view);
            }
            if (!Views.Any(v => v.Url == "AllItems.aspx"))
                Views.Add(new SPView { ID = viewID(++viewNo), DisplayName = "All Items", Url = "AllItems.aspx", ViewFields = Fields.Where(f => f.Xml.GetAttribute("ReadOnly") != "TRUE").Select(f => f.Name).ToList() });
            if (!Views.Any(v => v.IsDefault))
                Views.First().IsDefault = true;
            foreach (SPView view in Views)
                view.ServerUrl = "/" + Root + (IsLibrary ? "/Forms/" : "/") + view.Url;
            foreach (XmlElement r in e.GetElementsByTagName("Row"))
            {
                SPItem item = new SPItem { ID = _nextID++, List = this, IsFolder = r.GetAttribute("FSObjType") == "1" };
                foreach (XmlAttribute a in r.Attributes)
                    if (a.Name != "Folder" && a.Name != "File" && a.Name != "FSObjType" && a.Name != "Text")
                        item.Values[a.Name] = a.Value;
                item.Dir = Root + (r.GetAttribute("Folder").Length > 0 ? "/" + r.GetAttribute("Folder") : "");
                if (r.GetAttribute("File").Length > 0)
                    item.Content = File.ReadAllBytes(Path.Combine(seedDir, r.GetAttribute("File")));
                else if (r.HasAttribute("Text"))
                    item.Content = Encoding.UTF8.GetBytes(r.GetAttribute("Text"));
                stamp(item, web.Users[0], true);
                if (r.HasAttribute("Created")) item.Values["Created"] = r.GetAttribute("Created");
                if (r.HasAttribute("Modified")) item.Values["Modified"] = r.GetAttribute("Modified");
                Items.Add(item);
            }
        }

        string viewID(int n)
        {
            return "{" + ID.Trim('{', '}').Substring(0, 30) + n.ToString("X6") + "}";
        }

        static void stamp(SPItem item, SPUser user, bool created)
        {
            string now = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            if (created) { item.Values["Created"] = now; item.Values["Author"] = user.Lookup; }
            item.Values["Modified"] = now;
            item.Values["Editor"] = user.Lookup;
        }

        public SPView GetView(string id)
        {
            return Views.FirstOrDefault(v => string.Equals(v.ID, id, StringComparison.OrdinalIgnoreCase)) ?? Views.First(v => v.IsDefault);
        }

        public string ToListXml(bool withFields)
        {
            string head = "<List ID=\"" + ID + "\" Title=\"" + SharePointServer.esc(Title) + "\" Description=\"" + SharePointServer.esc(Description)
                + "\" DefaultViewUrl=\"" + SharePointServer.esc(DefaultViewUrl) + "\" BaseType=\"" + (IsLibrary ? "1" : "0") + "\" ServerTemplate=\"" + Template
                + "\" WebFullUrl=\"/" + SharePointServer.esc(Web.Path.TrimEnd('/')) + "\" Version=\"1\" Hidden=\"False\" EnableVersioning=\"False\" ItemCount=\"" + Items.Count + "\"";
            if (!withFields)
                return head + " />";
            return head + "><Fields>" + string.Concat(Fields.Select(f => f.Xml.OuterXml)) + "</Fields><RegionalSettings><TimeZone>0</TimeZone></RegionalSettings></List>";
        }

        #region Reading
        public string GetItems(string viewName, XmlElement query, XmlElement queryOptions, string rowLimit, SPUser me)
        {
            XmlElement where = query == null ? null : query["Where"];
            XmlElement orderBy = query == null ? null : query["OrderBy"];
            if (query == null || (where == null && orderBy == null))
            {
                SPView view = viewName.Length > 0 ? GetView(viewName) : null;
                if (view != null && view.Query.Length > 0)
                {
                    XmlDocument d = new XmlDocument();
                    d.LoadXml("<Query>" + view.Query + "</Query>");
                    where = d.DocumentElement["Where"];
                    orderBy = d.DocumentElement["OrderBy"];
                }
            }
            string folder = "";
            bool recursive = false;
            if (queryOptions != null)
            {
                XmlElement f = queryOptions.GetElementsByTagName("Folder").OfType<XmlElement>().FirstOrDefault();
                folder = f == null ? "" : f.InnerText.Trim('/');
                XmlElement va = queryOptions.GetElementsByTagName("ViewAttributes").OfType<XmlElement>().FirstOrDefault();
                recursive = va != null && va.GetAttribute("Scope").StartsWith("Recursive");
            }
            string scope = folder.Length > 0 && folder.StartsWith(Root, StringComparison.OrdinalIgnoreCase) ? folder : Root;
            IEnumerable<SPItem> items = Items.Where(i => recursive
                ? (string.Equals(i.Dir, scope, StringComparison.OrdinalIgnoreCase) || i.Dir.StartsWith(scope + "/", StringComparison.OrdinalIgnoreCase))
                : string.Equals(i.Dir, scope, StringComparison.OrdinalIgnoreCase));
            if (where != null)
                items = items.Where(i => Caml.Matches(firstElement(where), i, this, me));
            if (orderBy != null)
                foreach (XmlElement f in orderBy.ChildNodes.OfType<XmlElement>().Reverse())
                {
                    string name = f.GetAttribute("Name");
                    bool desc = f.GetAttribute("Ascending").ToUpperInvariant() == "FALSE";
                    items = desc ? items.OrderByDescending(i => Caml.Sortable(i, name, this)) : items.OrderBy(i => Caml.Sortable(i, name, this));
                }
            int limit;
            if (int.TryParse(rowLimit, out limit) && limit > 0)
                items = items.Take(limit);
            List<SPItem> result = items.ToList();
            string[] names = Fields.Select(f => f.Name).Concat(new[] { "BaseName", "DocIcon" }).ToArray();
            return SharePointServer.RowsetHead + "<rs:data ItemCount=\"" + result.Count + "\">" + string.Concat(result.Select(i => i.ToRow(names))) + "</rs:data></listitems>";
        }

        internal static XmlElement firstElement(XmlElement e)
        {
            return e.ChildNodes.OfType<XmlElement>().First();
        }

        public string Download(string folder, IEnumerable<string> names)
        {
            string dir = Root + (folder.Length > 0 ? "/" + folder.Trim('/') : "");
            StringBuilder sb = new StringBuilder("<Files>");
            foreach (string name in names)
            {
                SPItem item = Items.FirstOrDefault(i => i.Content != null && string.Equals(i.Dir, dir, StringComparison.OrdinalIgnoreCase) && string.Equals(i.Leaf, name, StringComparison.OrdinalIgnoreCase));
                sb.Append("<File name=\"" + SharePointServer.esc(name) + "\" found=\"" + (item != null ? "true" : "false") + "\">" + (item == null ? "" : Convert.ToBase64String(item.Content)) + "</File>");
            }
            return sb.Append("</Files>").ToString();
        }
        #endregion

        #region Writing
        /// <summary>Runs the batch's methods; each gives a Result with its error code and the item's row.</summary>
        public string Update(XmlElement batch, SPUser me)
        {
            StringBuilder sb = new StringBuilder("<Results xmlns=\"http://schemas.microsoft.com/sharepoint/soap/\">");
            string rootFolder = batch.GetAttribute("RootFolder").Trim('/');
            string[] names = Fields.Select(f => f.Name).Concat(new[] { "BaseName", "DocIcon" }).ToArray();
            foreach (XmlElement method in batch.GetElementsByTagName("Method"))
            {
                string cmd = method.GetAttribute("Cmd");
                Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (XmlElement f in method.GetElementsByTagName("Field"))
                    values[f.GetAttribute("Name")] = f.InnerText;
                SPItem item = null;
                string error = "0x00000000";
                string message = "";
                if (cmd == "New")
                {
                    item = new SPItem { ID = _nextID++, List = this, IsFolder = values.ContainsKey("FSObjType") && values["FSObjType"].EndsWith("1") };
                    SPItem parent = Items.FirstOrDefault(i => i.IsFolder && string.Equals(i.FileRef, rootFolder, StringComparison.OrdinalIgnoreCase));
                    item.Dir = parent != null ? parent.FileRef : Root;
                    set(item, values);
                    if (item.IsFolder && item.Get("FileLeafRef").Length == 0)
                        item.Values["FileLeafRef"] = values.ContainsKey("BaseName") ? values["BaseName"] : item.Get("Title");
                    stamp(item, me, true);
                    Items.Add(item);
                }
                else
                {
                    int id;
                    int.TryParse(values.ContainsKey("ID") ? values["ID"] : "", out id);
                    item = Items.FirstOrDefault(i => i.ID == id);
                    if (item == null)
                    {
                        error = "0x81020016";
                        message = "Item does not exist. It may have been deleted by another user.";
                    }
                    else if (cmd == "Delete")
                    {
                        Items.RemoveAll(i => i == item || i.Dir.StartsWith(item.FileRef + "/", StringComparison.OrdinalIgnoreCase));
                    }
                    else
                    {
                        set(item, values);
                        stamp(item, me, false);
                    }
                }
                sb.Append("<Result ID=\"" + method.GetAttribute("ID") + "," + cmd + "\"><ErrorCode>" + error + "</ErrorCode>");
                if (message.Length > 0)
                    sb.Append("<ErrorText>" + message + "</ErrorText>");
                if (item != null && cmd != "Delete" && error == "0x00000000")
                    sb.Append(item.ToRow(names));
                sb.Append("</Result>");
            }
            return sb.Append("</Results>").ToString();
        }

        void set(SPItem item, Dictionary<string, string> values)
        {
            foreach (KeyValuePair<string, string> v in values)
            {
                SPField field = Fields.FirstOrDefault(f => string.Equals(f.Name, v.Key, StringComparison.OrdinalIgnoreCase));
                if (field == null && v.Key != "BaseName")
                    continue;
                if (field != null && field.Xml.GetAttribute("ReadOnly") == "TRUE" && v.Key != "FileLeafRef")
                    continue;
                if (v.Key == "BaseName")
                    item.Values["FileLeafRef"] = v.Value;
                else
                    item.Values[field.Name] = v.Value;
            }
        }
        #endregion
    }

    /// <summary>Evaluates a CAML Where element against an item.</summary>
    public static class Caml
    {
        public static bool Matches(XmlElement e, SPItem item, SPList list, SPUser me)
        {
            switch (e.LocalName)
            {
                case "And": return e.ChildNodes.OfType<XmlElement>().All(c => Matches(c, item, list, me));
                case "Or": return e.ChildNodes.OfType<XmlElement>().Any(c => Matches(c, item, list, me));
            }
            XmlElement fieldRef = e["FieldRef"];
            string name = fieldRef.GetAttribute("Name");
            string raw = item.Raw(name);
            string[] values = raw.Split(new[] { ";#" }, StringSplitOptions.RemoveEmptyEntries);
            if (e.LocalName == "IsNull") return raw.Length == 0;
            if (e.LocalName == "IsNotNull") return raw.Length > 0;
            XmlElement valueNode = e["Value"];
            string type = valueNode.GetAttribute("Type");
            string wanted = valueNode["UserID"] != null ? me.Name : valueNode.InnerText;
            SPField field = list.Fields.FirstOrDefault(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));
            if (field != null && (field.Type == "DateTime" || type == "DateTime"))
            {
                DateTime a, b;
                if (!parseDate(raw, out a) || !parseDate(wanted, out b)) return e.LocalName == "Neq";
                return compare(e.LocalName, a.CompareTo(b));
            }
            double x, y;
            if ((type == "Number" || type == "Integer" || type == "Counter" || type == "Currency") && double.TryParse(raw, NumberStyles.Float, CultureInfo.InvariantCulture, out x) && double.TryParse(wanted, NumberStyles.Float, CultureInfo.InvariantCulture, out y))
                return compare(e.LocalName, x.CompareTo(y));
            if (e.LocalName == "Contains") return raw.IndexOf(wanted, StringComparison.OrdinalIgnoreCase) >= 0;
            if (e.LocalName == "BeginsWith") return values.Any(v => v.StartsWith(wanted, StringComparison.OrdinalIgnoreCase));
            if (e.LocalName == "Eq") return values.Any(v => string.Equals(v, wanted, StringComparison.OrdinalIgnoreCase)) || string.Equals(raw, wanted, StringComparison.OrdinalIgnoreCase);
            if (e.LocalName == "Neq") return !values.Any(v => string.Equals(v, wanted, StringComparison.OrdinalIgnoreCase));
            return compare(e.LocalName, string.Compare(raw, wanted, StringComparison.OrdinalIgnoreCase));
        }

        static bool compare(string op, int c)
        {
            switch (op)
            {
                case "Eq": return c == 0;
                case "Neq": return c != 0;
                case "Gt": return c > 0;
                case "Geq": return c >= 0;
                case "Lt": return c < 0;
                case "Leq": return c <= 0;
                default: return c == 0;
            }
        }

        static bool parseDate(string s, out DateTime d)
        {
            return DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out d);
        }

        /// <summary>Numbers and dates sort before text, each in its own order.</summary>
        public static Tuple<int, double, string> Sortable(SPItem item, string name, SPList list)
        {
            string raw = item.Raw(name);
            double d;
            DateTime t;
            if (double.TryParse(raw, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return Tuple.Create(0, d, "");
            if (parseDate(raw, out t)) return Tuple.Create(0, (double)t.Ticks, "");
            return Tuple.Create(1, 0.0, raw.ToUpperInvariant());
        }
    }
}
