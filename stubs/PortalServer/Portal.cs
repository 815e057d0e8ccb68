// Stand-in for the portal's API server, web server and device-token server: one small HTTP
// server on 127.0.0.1 that answers the app's calls from its in-memory Store.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PortalServer
{
    /// <summary>
    /// One request as the routes read it: its method, path segments, query and form values and body.
    /// </summary>
    public class Call
    {
        public string Method;
        public string[] Path;
        public NameValueCollection Values = new NameValueCollection();
        public string Body;
        public HttpListenerRequest Request;

        public string this[string name] { get { return Values[name]; } }

        public string Header(string name) { return Request.Headers[name]; }

        public JObject Json { get { return string.IsNullOrWhiteSpace(Body) || Body.TrimStart()[0] != '{' ? new JObject() : JObject.Parse(Body); } }

        public bool Is(string method, params string[] path)
        {
            if (Method != method || Path.Length != path.Length) return false;
            for (int i = 0; i < path.Length; i++)
            {
                if (path[i] != "*" && !string.Equals(path[i], Path[i], StringComparison.OrdinalIgnoreCase)) return false;
            }
            return true;
        }
    }

    /// <summary>
    /// What a route answers: a status and a body of JSON, text, HTML or PNG, or a redirect.
    /// </summary>
    public class Reply
    {
        public int Status = 200;
        public string ContentType = "application/json";
        public byte[] Body = new byte[0];
        public string Location;
        public string Cookie;

        public static Reply Json(int status, object value)
        {
            return new Reply { Status = status, Body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(value)) };
        }

        public static Reply Message(int status, string message)
        {
            return Json(status, new { Message = message });
        }

        public static Reply Text(int status, string text)
        {
            return new Reply { Status = status, ContentType = "text/plain", Body = Encoding.UTF8.GetBytes(text) };
        }

        public static Reply Page(string title, string body)
        {
            var html = "<html><head><title>" + WebUtility.HtmlEncode(title) + "</title></head><body><h1>" + WebUtility.HtmlEncode(title) + "</h1>" + body + "</body></html>";
            return new Reply { ContentType = "text/html", Body = Encoding.UTF8.GetBytes(html) };
        }

        public static Reply Png(byte[] png)
        {
            return new Reply { ContentType = "image/png", Body = png };
        }

        public static Reply Redirect(string location)
        {
            return new Reply { Status = 302, Location = location };
        }
    }

    /// <summary>
    /// The portal stand-in: starts on a free port of 127.0.0.1 and serves until stopped.
    /// </summary>
    public partial class Portal : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly Dictionary<string, Account> sessions = new Dictionary<string, Account>();
        public Store Store { get; private set; }
        public string BaseUrl { get; private set; }
        public Action<string> Log = Console.WriteLine;
        /// <summary>A test's own answer to a call, taken before the routes' when it is not null.</summary>
        public Func<Call, Reply> Override;

        public Portal()
        {
            Reseed();
        }

        /// <summary>Forgets every change and session, and loads the seed again.</summary>
        public void Reseed()
        {
            Store = Store.Load(Path.Combine(AppContext.BaseDirectory, "seed.json"));
            sessions.Clear();
            Override = null;
        }

        public void Start()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            BaseUrl = "http://127.0.0.1:" + port;
            listener.Prefixes.Add(BaseUrl + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true, Name = "portal" }.Start();
        }

        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(state => Handle(context));
            }
        }

        void Handle(HttpListenerContext context)
        {
            Reply reply;
            var call = new Call { Method = context.Request.HttpMethod, Request = context.Request };
            try
            {
                var raw = context.Request.RawUrl;
                int q = raw.IndexOf('?');
                var path = q < 0 ? raw : raw.Substring(0, q);
                call.Path = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).Select(Uri.UnescapeDataString).ToArray();
                if (q >= 0) call.Values.Add(HttpUtility.ParseQueryString(raw.Substring(q + 1)));
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    call.Body = reader.ReadToEnd();
                }
                if ((context.Request.ContentType ?? string.Empty).StartsWith("application/x-www-form-urlencoded"))
                {
                    call.Values.Add(HttpUtility.ParseQueryString(call.Body));
                }
                lock (Store.Sync)
                {
                    reply = (Override == null ? null : Override(call)) ?? Route(call);
                }
            }
            catch (Exception e)
            {
                reply = Json500(e);
            }
            Log(string.Format("portal: {0} {1} -> {2}", call.Method, context.Request.RawUrl, reply.Status));
            try
            {
                var response = context.Response;
                response.StatusCode = reply.Status;
                response.ContentType = reply.ContentType;
                if (reply.Location != null) response.RedirectLocation = reply.Location;
                if (reply.Cookie != null) response.Headers.Add("Set-Cookie", reply.Cookie);
                response.ContentLength64 = reply.Body.Length;
                response.OutputStream.Write(reply.Body, 0, reply.Body.Length);
                response.Close();
            }
            catch (Exception)
            {
            }
        }

        static Reply Json500(Exception e)
        {
            return Reply.Json(500, new { ExceptionMessage = e.Message });
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
