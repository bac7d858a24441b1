// Stand-in route (not the product's code) for the storage server's folder listing that the WPF
// program's restore tree reads (AuthList through HttpConnect.ExecuteRESTAPI), over the folder the
// engine stand-in keeps the account's backed-up files in (<root>/<user>/home/..., see
// StorageRoutes):
// - POST /sc/evs/browseFolder (uid, pwd, p = the folder, "/" for the top; json=yes): the folder's
//   entries as {"contents":[{"resname","restype" (0 folder, 1 file),"size","ver","lmd"}]},
//   lmd in the server's (Pacific) time "yyyy/MM/dd HH:mm:ss", ver the stored versions of a file
//   (<root>/<user>/.evs_versions/home/<path>/<n> and the current one); a wrong password gives
//   {"message":"FAILURE"} with status 401.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Web.Script.Serialization;

namespace CloudStandIn
{
    public class BrowseRoutes : IRouteModule
    {
        public void Register(Server server)
        {
            var accounts = server.Get<Dictionary<string, string>>("accounts");
            server.Map("/sc/evs/browseFolder", context =>
            {
                Dictionary<string, string> form = Server.Form(context, Server.Body(context));
                string user, password, stored, folder;
                form.TryGetValue("uid", out user);
                form.TryGetValue("pwd", out password);
                bool known;
                lock (accounts)
                    known = user != null && accounts.TryGetValue(user, out stored) && stored == password;
                var serializer = new JavaScriptSerializer();
                if (!known)
                {
                    Server.Reply(context, 401, serializer.Serialize(new Dictionary<string, string> { { "message", "FAILURE" } }), "application/json");
                    return;
                }
                form.TryGetValue("p", out folder);
                string[] parts = (folder ?? string.Empty).Split(new[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries)
                    .Where(p => p != "." && p != "..").ToArray();
                string home = StorageRoutes.Home(user);
                DirectoryInfo dir = new DirectoryInfo(Path.Combine(new[] { home }.Concat(parts).ToArray()));
                var contents = new List<Dictionary<string, string>>();
                if (dir.Exists)
                {
                    foreach (FileSystemInfo entry in dir.EnumerateFileSystemInfos().OrderBy(e => e.Name, StringComparer.Ordinal))
                    {
                        if (entry.Name.StartsWith(".evs_", StringComparison.Ordinal) || entry.Name.EndsWith(".evs_part", StringComparison.Ordinal)
                            || entry.Name.EndsWith(".ldb", StringComparison.Ordinal))
                            continue;
                        bool isFile = entry is FileInfo;
                        string versions = Path.Combine(new[] { Path.GetDirectoryName(home), ".evs_versions", "home" }.Concat(parts).Concat(new[] { entry.Name }).ToArray());
                        contents.Add(new Dictionary<string, string>
                        {
                            { "resname", entry.Name },
                            { "restype", isFile ? "1" : "0" },
                            { "size", isFile ? ((FileInfo)entry).Length.ToString(CultureInfo.InvariantCulture) : "0" },
                            { "ver", isFile ? (1 + (Directory.Exists(versions) ? Directory.GetFiles(versions).Length : 0)).ToString(CultureInfo.InvariantCulture) : "0" },
                            { "lmd", PacificTime(entry.LastWriteTimeUtc) }
                        });
                    }
                }
                Server.Reply(context, 200, serializer.Serialize(new Dictionary<string, object> { { "contents", contents } }), "application/json");
            });
        }

        private static string PacificTime(DateTime utc)
        {
            foreach (string id in new[] { "Pacific Standard Time", "America/Los_Angeles" })
            {
                try
                {
                    utc = TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(utc, DateTimeKind.Utc), TimeZoneInfo.FindSystemTimeZoneById(id));
                    break;
                }
                catch (Exception)
                {
                }
            }
            return utc.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture);
        }
    }
}
