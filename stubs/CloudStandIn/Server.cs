// Stand-in for the product's cloud servers (not the product's code): one HTTP server bound to
// 127.0.0.1 that keeps its state in memory. Each area adds its routes in a class of its own that
// implements IRouteModule; the server finds them at start. The programs reach it through their
// settings (server names and ports pointed at this machine), never through changed addresses.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

namespace CloudStandIn
{
    public interface IRouteModule
    {
        void Register(Server server);
    }

    public class Server : IDisposable
    {
        public delegate void Handler(HttpListenerContext context);

        private readonly List<KeyValuePair<string, Handler>> routes = new List<KeyValuePair<string, Handler>>();
        private HttpListener listener;
        public int Port { get; private set; }
        public readonly Dictionary<string, object> State = new Dictionary<string, object>();

        public Server()
        {
            foreach (Type type in typeof(Server).Assembly.GetTypes()
                .Where(t => typeof(IRouteModule).IsAssignableFrom(t) && !t.IsInterface && !t.IsAbstract))
                ((IRouteModule)Activator.CreateInstance(type)).Register(this);
        }

        /// <summary>Adds a route: the longest path prefix that a request's path starts with wins.</summary>
        public void Map(string pathPrefix, Handler handler)
        {
            routes.Add(new KeyValuePair<string, Handler>(pathPrefix.ToLowerInvariant(), handler));
        }

        public T Get<T>(string key) where T : class, new()
        {
            lock (State)
            {
                object value;
                if (!State.TryGetValue(key, out value)) State[key] = value = new T();
                return (T)value;
            }
        }

        public void Start(int port)
        {
            Port = port;
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(Loop) { IsBackground = true }.Start();
        }

        private void Loop()
        {
            while (listener != null && listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(_ => Serve(context));
            }
        }

        private void Serve(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath.ToLowerInvariant();
            var route = routes.Where(r => path.StartsWith(r.Key)).OrderByDescending(r => r.Key.Length).FirstOrDefault();
            try
            {
                if (route.Value == null) Reply(context, 404, "no route " + path);
                else route.Value(context);
            }
            catch (Exception ex)
            {
                try { Reply(context, 500, ex.ToString()); } catch (Exception) { }
            }
        }

        public static string Body(HttpListenerContext context)
        {
            using (var reader = new StreamReader(context.Request.InputStream, context.Request.ContentEncoding ?? Encoding.UTF8))
                return reader.ReadToEnd();
        }

        /// <summary>The form fields of a request: its query string and, for a form post, its body.</summary>
        public static Dictionary<string, string> Form(HttpListenerContext context, string body = null)
        {
            var fields = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string key in context.Request.QueryString.AllKeys.Where(k => k != null))
                fields[key] = context.Request.QueryString[key];
            if (body != null && body.Contains("="))
            {
                var parsed = System.Web.HttpUtility.ParseQueryString(body);
                foreach (string key in parsed.AllKeys.Where(k => k != null))
                    fields[key] = parsed[key];
            }
            return fields;
        }

        public static void Reply(HttpListenerContext context, int status, string body, string contentType = "text/plain")
        {
            Reply(context, status, Encoding.UTF8.GetBytes(body ?? ""), contentType);
        }

        public static void Reply(HttpListenerContext context, int status, byte[] body, string contentType)
        {
            context.Response.StatusCode = status;
            context.Response.ContentType = contentType;
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.OutputStream.Close();
        }

        public void Dispose()
        {
            var l = listener;
            listener = null;
            if (l != null) l.Close();
        }

        /// <summary>CloudStandIn [port]: serves until the process is ended.</summary>
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8085;
            var server = new Server();
            server.Start(port);
            Console.WriteLine("cloud stand-in on http://127.0.0.1:" + port + "/");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
