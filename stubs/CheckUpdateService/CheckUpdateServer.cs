// Stands in for the update-check SOAP service that 007's CheckUpdateClient calls: HelloWorld,
// AuthenticateClient (the LoggerSecurity handshake) and IsProductUpdateAvailable, on 127.0.0.1.
// It holds the latest version of each product it knows; a product id names its version after its
// last space ("Product 15.0.100"), and an update is available when the latest version is newer.
// It answers in the form the client writes its requests (wrapper element, optional Body with
// "...Field" members named after the fields), so it reads what the client sends and the client reads what it answers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Elnerex.Stubs.LoggerSecurity;

namespace Elnerex.Stubs.CheckUpdateService
{
    public class CheckUpdateServer
    {
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly XNamespace Service = "http://Elnerex.org/";

        private readonly HttpListener _listener = new HttpListener();
        private readonly Dictionary<string, Version> _latestVersions = new Dictionary<string, Version>(StringComparer.OrdinalIgnoreCase);

        public CheckUpdateServer(int port)
        {
            Address = new Uri(string.Format("http://127.0.0.1:{0}/CheckUpdateService.asmx", port));
            _listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
        }

        public Uri Address { get; private set; }

        /// <summary>Lines "product latestVersion"; blank lines and lines starting with # are skipped.</summary>
        public void LoadProducts(string path)
        {
            foreach (string line in File.ReadAllLines(path))
            {
                string text = line.Trim();
                if (text.Length == 0 || text.StartsWith("#")) continue;
                int space = text.LastIndexOf(' ');
                SetLatestVersion(text.Substring(0, space).Trim(), text.Substring(space + 1));
            }
        }

        public void SetLatestVersion(string product, string version)
        {
            _latestVersions[product] = new Version(version);
        }

        public void Start()
        {
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            _listener.Close();
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = _listener.GetContext(); }
                catch (Exception) { return; }
                try { Answer(context); }
                catch (Exception e) { Console.WriteLine(e.Message); context.Response.StatusCode = 500; }
                context.Response.Close();
            }
        }

        private void Answer(HttpListenerContext context)
        {
            XDocument request = XDocument.Load(context.Request.InputStream);
            XElement call = request.Root.Element(Soap + "Body").Elements().First();
            XElement body = call.Element(Service + "Body");
            Func<string, string> read = name => (body ?? call).Elements()
                .Where(e => e.Name.LocalName == name || e.Name.LocalName == name + "Field").Select(e => e.Value).FirstOrDefault();

            var results = new List<KeyValuePair<string, string>>();
            string operation = call.Name.LocalName;
            Console.WriteLine("{0} {1}", DateTime.Now.ToString("s"), operation);
            if (operation == "HelloWorld")
            {
                results.Add(Result("HelloWorldResult", "Hello World"));
            }
            else if (operation == "AuthenticateClient")
            {
                byte[] serverResponse, serverChallenge;
                LoggerSecurityServer.ProcessClientChallenge(Convert.FromBase64String(read("clientChallengeMessage") ?? ""),
                                                            out serverResponse, out serverChallenge);
                results.Add(Result("serverChallenge", Convert.ToBase64String(serverChallenge)));
                results.Add(Result("serverResponse", Convert.ToBase64String(serverResponse)));
            }
            else if (operation == "IsProductUpdateAvailable")
            {
                bool authenticated = LoggerSecurityServer.Authenticate(read("originalMessage"),
                                                                      Convert.FromBase64String(read("clientResponse") ?? ""));
                bool available = authenticated && IsUpdateAvailable(read("productID"));
                Console.WriteLine("  {0} for {1}: {2}", read("productID"), read("userID"), authenticated ? available.ToString() : "refused");
                results.Add(Result("IsProductUpdateAvailableResult", available ? "true" : "false"));
            }
            else
            {
                context.Response.StatusCode = 404;
                return;
            }

            // The answer takes the request's form: members in a Body element with the namespace and
            // "Field" suffix its members had, or straight under the wrapper.
            XElement wrapper = new XElement(Service + (operation + "Response"));
            XElement holder = wrapper;
            XNamespace memberNamespace = Service;
            string suffix = "";
            if (body != null)
            {
                holder = new XElement(Service + "Body");
                wrapper.Add(holder);
                XElement member = body.Elements().FirstOrDefault();
                memberNamespace = member != null ? member.Name.Namespace : Service;
                suffix = member != null && member.Name.LocalName.EndsWith("Field") ? "Field" : "";
            }
            foreach (var result in results)
            {
                string name = suffix.Length == 0 ? result.Key : char.ToLowerInvariant(result.Key[0]) + result.Key.Substring(1) + suffix;
                holder.Add(new XElement(memberNamespace + name, result.Value));
            }
            XDocument answer = new XDocument(new XElement(Soap + "Envelope", new XElement(Soap + "Body", wrapper)));
            byte[] bytes = new UTF8Encoding(false).GetBytes(answer.ToString(SaveOptions.DisableFormatting));
            context.Response.ContentType = "text/xml; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        }

        private static KeyValuePair<string, string> Result(string name, string value)
        {
            return new KeyValuePair<string, string>(name, value);
        }

        private bool IsUpdateAvailable(string productID)
        {
            if (string.IsNullOrEmpty(productID)) return false;
            int space = productID.LastIndexOf(' ');
            Version latest, given;
            return space > 0
                && _latestVersions.TryGetValue(productID.Substring(0, space).Trim(), out latest)
                && Version.TryParse(productID.Substring(space + 1), out given)
                && latest > given;
        }
    }
}
