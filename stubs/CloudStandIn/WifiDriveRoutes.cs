// Stand-in route (not the product's code) for a Wi-Fi storage device's web storage, which GarviNix's
// WifelmeRaThread uploads a Wi-Fi drive backup's small files to (WebDAV PUT on
// /data/UsbDisk1/Volume1/<path>, the device's fixed address reached through the setting
// WifiDriveUri). The volume is the folder WIFIDRIVE_STANDIN_ROOT (else "WifiDriveStandIn" in the
// temp folder); Basic sign-in with a device account (state "wifidrive.accounts", seeded from
// WIFIDRIVE_STANDIN_ACCOUNTS, lines "user<TAB>password"; with none, the devices' "admin" with an
// empty password).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace CloudStandIn
{
    public class WifiDriveRoutes : IRouteModule
    {
        private const string Volume = "/data/UsbDisk1/Volume1/";

        public void Register(Server server)
        {
            var accounts = server.Get<Dictionary<string, string>>("wifidrive.accounts");
            string seed = Environment.GetEnvironmentVariable("WIFIDRIVE_STANDIN_ACCOUNTS");
            if (!string.IsNullOrEmpty(seed) && File.Exists(seed))
            {
                foreach (string[] parts in File.ReadAllLines(seed).Select(l => l.Split('\t')).Where(p => p.Length >= 2))
                    lock (accounts) accounts[parts[0]] = parts[1];
            }
            Func<string, string, bool> known = (user, password) =>
            {
                string stored;
                lock (accounts)
                {
                    if (accounts.Count == 0)
                        return user == "admin" && password == string.Empty;
                    return user != null && accounts.TryGetValue(user, out stored) && stored == password;
                }
            };

            server.Map(Volume, context =>
            {
                string[] parts = context.Request.Url.AbsolutePath.Substring(Volume.Length - 1).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(Uri.UnescapeDataString).ToArray();
                if (parts.Any(p => p == ".." || p == "."))
                {
                    Server.Reply(context, 400, "bad path");
                    return;
                }
                if (StorageRoutes.SignedIn(context, known) == null)
                {
                    context.Response.AddHeader("WWW-Authenticate", "Basic realm=\"UsbDisk1\"");
                    Server.Reply(context, 401, "sign-in required");
                    return;
                }
                string root = Environment.GetEnvironmentVariable("WIFIDRIVE_STANDIN_ROOT");
                root = string.IsNullOrEmpty(root) ? Path.Combine(Path.GetTempPath(), "WifiDriveStandIn") : root;
                Directory.CreateDirectory(root);
                StorageRoutes.Dav(context, Path.Combine(new[] { root }.Concat(parts).ToArray()));
            });
        }
    }
}
