// Stand-in routes (not the product's code) for an account's web storage and the storage
// server's listing page, over the same folder the engine stand-in keeps the account's files in
// (ENGINE_STANDIN_ROOT, else "EngineStandIn" in the temp folder; <root>/<user>/home/...):
// - the account server's home page "/" (the sign-in's proxy check);
// - WebDAV on /<user>/<path> (GarviNix WebDavOperations: PROPFIND with Depth 0, DELETE; also GET, PUT,
//   MKCOL), Basic sign-in with the account's password (state "accounts");
// - POST /cgi-bin/localdb_list_files_server[_long].cgi (user, passwd), GarviNix UtilLDB.RecreateLDB:
//   writes the account's listing to /filelist_final.ldb (which the engine stand-in lists, searches
//   and counts among none of the account's files), one header line per folder
//   "/home/sites/<host>/<user>/<folder>" followed by a line per file in the form UtilLDB's
//   FormatLine reads: "-rw-r--r-- 1 evs evs <size> <yyyy-MM-dd HH:mm:ss.fffffffff> +0000 <name>".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace CloudStandIn
{
    public class StorageRoutes : IRouteModule
    {
        private const string Listing = "filelist_final.ldb";

        private static string Root
        {
            get
            {
                string root = Environment.GetEnvironmentVariable("ENGINE_STANDIN_ROOT");
                return string.IsNullOrEmpty(root) ? Path.Combine(Path.GetTempPath(), "EngineStandIn") : root;
            }
        }

        /// <summary>The account's files: the engine stand-in's "home" module of the user.</summary>
        internal static string Home(string user)
        {
            return Path.Combine(Root, user.Trim().ToLowerInvariant(), "home");
        }

        public void Register(Server server)
        {
            var accounts = server.Get<Dictionary<string, string>>("accounts");
            Func<string, string, bool> known = (user, password) =>
            {
                string stored;
                lock (accounts) return user != null && accounts.TryGetValue(user, out stored) && stored == password;
            };

            server.Map("/cgi-bin/localdb_list_files_server", context =>
            {
                Dictionary<string, string> form = Server.Form(context, Server.Body(context));
                string user, password;
                form.TryGetValue("user", out user);
                form.TryGetValue("passwd", out password);
                if (!known(user, password))
                {
                    Server.Reply(context, 200, "FAILURE");
                    return;
                }
                WriteListing(user, context.Request.Url.Host);
                Server.Reply(context, 200, "SUCCESS");
            });

            server.Map("/", context =>
            {
                string[] parts = context.Request.Url.AbsolutePath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(Uri.UnescapeDataString).ToArray();
                if (parts.Length == 0 || parts.Any(p => p == ".." || p == ".") || !Directory.Exists(Home(parts[0])))
                {
                    Server.Reply(context, parts.Length == 0 ? 200 : 404, parts.Length == 0 ? "account server" : "no route " + context.Request.Url.AbsolutePath);
                    return;
                }
                string signedIn = SignedIn(context, known);
                if (!string.Equals(signedIn, parts[0], StringComparison.OrdinalIgnoreCase))
                {
                    context.Response.AddHeader("WWW-Authenticate", "Basic realm=\"storage\"");
                    Server.Reply(context, 401, "sign-in required");
                    return;
                }
                string path = Path.Combine(new[] { Home(parts[0]) }.Concat(parts.Skip(1)).ToArray());
                Dav(context, path);
            });
        }

        /// <summary>The account a Basic sign-in names, when its password is right.</summary>
        internal static string SignedIn(HttpListenerContext context, Func<string, string, bool> known)
        {
            string header = context.Request.Headers["Authorization"];
            if (header == null || !header.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
                return null;
            string pair = Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6).Trim()));
            int colon = pair.IndexOf(':');
            if (colon < 0)
                return null;
            string user = pair.Substring(0, colon);
            return known(user, pair.Substring(colon + 1)) ? user : null;
        }

        /// <summary>The WebDAV methods on a file or folder of this machine.</summary>
        internal static void Dav(HttpListenerContext context, string path)
        {
            bool isFile = File.Exists(path), isFolder = Directory.Exists(path);
            switch (context.Request.HttpMethod.ToUpperInvariant())
            {
                case "PROPFIND":
                    if (!isFile && !isFolder)
                        Server.Reply(context, 404, "not found");
                    else
                        Server.Reply(context, 207, "<?xml version=\"1.0\" encoding=\"utf-8\"?><D:multistatus xmlns:D=\"DAV:\"><D:response><D:href>" +
                            WebUtility.HtmlEncode(context.Request.Url.AbsolutePath) + "</D:href><D:propstat><D:prop><D:getcontentlength>" +
                            (isFile ? new FileInfo(path).Length : 0) + "</D:getcontentlength></D:prop><D:status>HTTP/1.1 200 OK</D:status></D:propstat></D:response></D:multistatus>",
                            "application/xml");
                    break;
                case "DELETE":
                    if (isFile)
                        File.Delete(path);
                    else if (isFolder)
                        Directory.Delete(path, true);
                    Server.Reply(context, isFile || isFolder ? 204 : 404, string.Empty);
                    break;
                case "GET":
                    if (isFile)
                        Server.Reply(context, 200, File.ReadAllBytes(path), "application/octet-stream");
                    else
                        Server.Reply(context, 404, "not found");
                    break;
                case "PUT":
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    using (FileStream file = File.Create(path))
                        context.Request.InputStream.CopyTo(file);
                    Server.Reply(context, isFile ? 204 : 201, string.Empty);
                    break;
                case "MKCOL":
                    Directory.CreateDirectory(path);
                    Server.Reply(context, 201, string.Empty);
                    break;
                default:
                    Server.Reply(context, 405, "method not allowed");
                    break;
            }
        }

        private static void WriteListing(string user, string host)
        {
            string home = Home(user);
            // An account with nothing backed up gets its (empty) listing too.
            Directory.CreateDirectory(home);
            StringBuilder listing = new StringBuilder();
            foreach (string folder in new[] { home }.Concat(Directory.GetDirectories(home, "*", SearchOption.AllDirectories)).OrderBy(f => f, StringComparer.Ordinal))
            {
                List<FileInfo> files = new DirectoryInfo(folder).GetFiles().Where(f => f.Name != Listing && f.Name != "filelist.ldb")
                    .OrderBy(f => f.Name, StringComparer.Ordinal).ToList();
                if (files.Count == 0)
                    continue;
                string rel = folder.Substring(home.Length).Replace('\\', '/').Trim('/');
                listing.Append("/home/sites/").Append(host).Append('/').Append(user).Append('/').Append(rel).Append('\n');
                foreach (FileInfo file in files)
                    listing.Append("-rw-r--r-- 1 evs evs ").Append(file.Length.ToString(CultureInfo.InvariantCulture)).Append(' ')
                        .Append(file.LastWriteTimeUtc.ToString("yyyy-MM-dd HH:mm:ss.fffffff00", CultureInfo.InvariantCulture)).Append(" +0000 ")
                        .Append(file.Name).Append('\n');
            }
            File.WriteAllText(Path.Combine(home, Listing), listing.ToString(), new UTF8Encoding(false));
        }
    }
}
