// Stands in for the cloud service's HTML5 viewer template endpoint that 012's ViewerTemplateManager calls,
// on 127.0.0.1: GET <base>api/v23/viewer answers the JSON {"version": "...", "url": "..."} of the template it
// holds, and GET <url> serves the template file itself (HTML with the placeholders the export fills in).
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace Elnerex.Stubs.HtmlViewerTemplateService
{
    public class TemplateServer
    {
        private readonly HttpListener _listener = new HttpListener();

        public TemplateServer(int port, string templatePath, Version version)
        {
            Address = new Uri(string.Format("http://127.0.0.1:{0}/", port));
            _listener.Prefixes.Add(Address.ToString());
            TemplatePath = templatePath;
            Version = version;
        }

        /// <summary>The base address (the host's cloud URL option).</summary>
        public Uri Address { get; private set; }
        public string TemplatePath { get; set; }
        public Version Version { get; set; }
        /// <summary>How many times the template file was downloaded.</summary>
        public int Downloads { get; private set; }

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
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Answer(context);
                }
                catch (Exception error)
                {
                    Console.WriteLine("template service: " + error.Message);
                }
                finally
                {
                    context.Response.Close();
                }
            }
        }

        private void Answer(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath;
            string templateUrl = new Uri(Address, "viewer/" + Path.GetFileName(TemplatePath)).ToString();
            Console.WriteLine("template service: {0} {1}", context.Request.HttpMethod, path);
            if (context.Request.HttpMethod == "GET" && path == "/api/v23/viewer")
            {
                string json = string.Format("{{\"version\": \"{0}\", \"url\": \"{1}\"}}", Version, templateUrl);
                Write(context.Response, "application/json", Encoding.UTF8.GetBytes(json));
            }
            else if (context.Request.HttpMethod == "GET" && path == new Uri(templateUrl).AbsolutePath)
            {
                Downloads++;
                Write(context.Response, "text/html; charset=utf-8", File.ReadAllBytes(TemplatePath));
            }
            else
            {
                context.Response.StatusCode = 404;
            }
        }

        private static void Write(HttpListenerResponse response, string contentType, byte[] content)
        {
            response.ContentType = contentType;
            response.ContentLength64 = content.Length;
            response.OutputStream.Write(content, 0, content.Length);
        }
    }
}
