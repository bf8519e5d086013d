// Stands in for the Independentsoft.Webdav library (not served): a WebDAV session with credentials, a resource
// client that lists a collection (PROPFIND Depth 1) and reads a resource's properties (PROPFIND Depth 0) over
// HttpClient, and the DAV property names. Only the members 008's SharepointFetch calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Xml;

namespace Independentsoft.Webdav
{
    /// <summary>The credentials the requests are sent with.</summary>
    public class WebdavSession
    {
        public WebdavSession(ICredentials credentials)
        {
            Credentials = credentials;
        }

        public ICredentials Credentials { get; }
    }

    /// <summary>A DAV property name (namespace and local name).</summary>
    public class PropertyName
    {
        public PropertyName(string name, string nameSpace)
        {
            Name = name;
            Namespace = nameSpace;
        }

        public string Name { get; }
        public string Namespace { get; }
    }

    public static class DavProperty
    {
        public static readonly PropertyName DisplayName = new PropertyName("displayname", "DAV:");
        public static readonly PropertyName ResourceType = new PropertyName("resourcetype", "DAV:");
        public static readonly PropertyName GetContentLength = new PropertyName("getcontentlength", "DAV:");
        public static readonly PropertyName GetLastModified = new PropertyName("getlastmodified", "DAV:");
        public static readonly PropertyName CreationDate = new PropertyName("creationdate", "DAV:");
    }

    /// <summary>A property the server returned: its local name and its text (for resourcetype, the names of its elements).</summary>
    public class Property
    {
        public Property(string name, string nameSpace, string value)
        {
            Name = name;
            Namespace = nameSpace;
            Value = value;
        }

        public string Name { get; }
        public string Namespace { get; }
        public string Value { get; }
    }

    /// <summary>The properties of one resource, by name; a property the server did not return is null.</summary>
    public class PropertyCollection
    {
        private readonly List<Property> m_items;

        internal PropertyCollection(List<Property> items)
        {
            m_items = items;
        }

        public Property this[PropertyName name]
        {
            get { return m_items.FirstOrDefault(p => p.Name == name.Name && p.Namespace == name.Namespace); }
        }

        internal Property[] ToArray() => m_items.ToArray();
    }

    /// <summary>One resource of a listing: its address (absolute, unescaped, without a trailing slash) and properties.</summary>
    public class ResourceInfo
    {
        internal ResourceInfo(string address, PropertyCollection properties)
        {
            Address = address;
            Properties = properties;
        }

        public string Address { get; }
        public PropertyCollection Properties { get; }
    }

    public class Resource
    {
        private readonly WebdavSession m_session;

        public Resource(WebdavSession session)
        {
            m_session = session;
        }

        /// <summary>Lists the collection at the url (itself and its members) with the given properties.</summary>
        public ResourceInfo[] List(string url, PropertyName[] properties)
        {
            return PropFind(url, "1", properties).ToArray();
        }

        /// <summary>All properties of the resource at the url.</summary>
        public Property[] GetProperties(string url)
        {
            ResourceInfo resource = PropFind(url, "0", null).FirstOrDefault();
            return resource == null ? null : resource.Properties.ToArray();
        }

        private List<ResourceInfo> PropFind(string url, string depth, PropertyName[] properties)
        {
            var body = new StringBuilder("<?xml version=\"1.0\" encoding=\"utf-8\"?><D:propfind xmlns:D=\"DAV:\">");
            if (properties == null)
            {
                body.Append("<D:allprop/>");
            }
            else
            {
                body.Append("<D:prop>");
                foreach (PropertyName name in properties)
                {
                    body.AppendFormat("<p:{0} xmlns:p=\"{1}\"/>", name.Name, name.Namespace);
                }
                body.Append("</D:prop>");
            }
            body.Append("</D:propfind>");

            var handler = new HttpClientHandler { Credentials = m_session.Credentials, PreAuthenticate = true };
            using (var client = new HttpClient(handler))
            using (var request = new HttpRequestMessage(new HttpMethod("PROPFIND"), url))
            {
                request.Headers.Add("Depth", depth);
                request.Content = new StringContent(body.ToString(), Encoding.UTF8, "application/xml");
                using (HttpResponseMessage response = client.SendAsync(request).GetAwaiter().GetResult())
                {
                    if ((int)response.StatusCode != 207)
                    {
                        // The error a failed request gives, with the status code in its message.
                        throw new WebException(string.Format("The remote server returned an error: ({0}) {1}.",
                            (int)response.StatusCode, response.ReasonPhrase), WebExceptionStatus.ProtocolError);
                    }
                    // The XML names its own encoding (the header's quoted charset is not read by every runtime).
                    byte[] xml = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                    return ParseMultiStatus(new Uri(url), xml);
                }
            }
        }

        private static List<ResourceInfo> ParseMultiStatus(Uri requestUri, byte[] xml)
        {
            var document = new XmlDocument { XmlResolver = null };
            using (var stream = new System.IO.MemoryStream(xml))
            {
                document.Load(stream);
            }
            var ns = new XmlNamespaceManager(document.NameTable);
            ns.AddNamespace("D", "DAV:");
            var resources = new List<ResourceInfo>();
            foreach (XmlElement response in document.SelectNodes("/D:multistatus/D:response", ns))
            {
                string href = response.SelectSingleNode("D:href", ns)?.InnerText ?? "";
                string address = Uri.UnescapeDataString(new Uri(requestUri, href).GetLeftPart(UriPartial.Path)).TrimEnd('/');
                var items = new List<Property>();
                foreach (XmlElement propstat in response.SelectNodes("D:propstat", ns))
                {
                    string status = propstat.SelectSingleNode("D:status", ns)?.InnerText ?? "";
                    if (status.IndexOf(" 200 ", StringComparison.Ordinal) < 0) continue;
                    XmlNode prop = propstat.SelectSingleNode("D:prop", ns);
                    if (prop == null) continue;
                    foreach (XmlNode node in prop.ChildNodes)
                    {
                        if (!(node is XmlElement element)) continue;
                        string value = element.HasChildNodes && element.ChildNodes.Cast<XmlNode>().All(c => c is XmlElement)
                            ? string.Join(" ", element.ChildNodes.Cast<XmlElement>().Select(c => c.LocalName))
                            : element.InnerText;
                        items.Add(new Property(element.LocalName, element.NamespaceURI, value));
                    }
                }
                resources.Add(new ResourceInfo(address, new PropertyCollection(items)));
            }
            return resources;
        }
    }
}
