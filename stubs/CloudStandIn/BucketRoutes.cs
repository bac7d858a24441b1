// Stand-in routes (not the product's code) for the account's backup locations (buckets), which a
// computer links to at its first sign-in (GarviNix BucketManagement, on ServerName; form uname, pwd
// [pvt_key]): /evs/createBucket (nick_name, os, profile) makes a new one, /evs/adoptBucket
// (device_id as listed, server_root, nick_name, os) gives an existing one to this computer under its name,
// /evs/updateBucketName (device_id, nick_name) renames one. A location is the device's folder in
// the engine stand-in's storage of the account (<root>/<user>/home/<device id>, its name in
// .evs_devices/<device id>), which the engine's --list-device lists. Answers
// {"status":"SUCCESS","device_id","nick_name","server_root","os","loc","uid"} or
// {"status":"FAILURE","message":"NAME_EXISTS|..."}.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web.Script.Serialization;

namespace CloudStandIn
{
    public class BucketRoutes : IRouteModule
    {
        private Server server;

        public void Register(Server server)
        {
            this.server = server;
            server.Map("/evs/createbucket", context => Answer(context, Create));
            server.Map("/evs/adoptbucket", context => Answer(context, Adopt));
            server.Map("/evs/updatebucketname", context => Answer(context, Rename));
        }

        private void Answer(HttpListenerContext context, Func<string, Dictionary<string, string>, Dictionary<string, object>> action)
        {
            Dictionary<string, string> form = Server.Form(context, Server.Body(context));
            string user = Value(form, "uname"), password = Value(form, "pwd"), known;
            Dictionary<string, string> accounts = server.Get<Dictionary<string, string>>("accounts");
            bool valid;
            lock (accounts) valid = accounts.TryGetValue(user, out known) && known == password;
            Dictionary<string, object> reply = valid ? action(user, form) : Failure("INVALID_USER");
            Server.Reply(context, 200, new JavaScriptSerializer().Serialize(reply), "application/json");
        }

        private Dictionary<string, object> Create(string user, Dictionary<string, string> form)
        {
            string nick = Value(form, "nick_name");
            if (Devices(user).Any(d => Nick(user, d) == nick))
                return Failure("NAME_EXISTS");
            string device = DateTime.UtcNow.Ticks.ToString().Substring(6) + new Random().Next(10, 99);
            Directory.CreateDirectory(Path.Combine(Home(user), device));
            return Located(user, device, nick, Value(form, "os"));
        }

        private Dictionary<string, object> Adopt(string user, Dictionary<string, string> form)
        {
            string device = Value(form, "device_id");
            // The client wraps the device id it listed in "5c0b" ... "4b5z" (as the engine reads it).
            if (device.Length > 8 && device.StartsWith("5c0b", StringComparison.Ordinal) && device.EndsWith("4b5z", StringComparison.Ordinal))
                device = device.Substring(4, device.Length - 8);
            if (!Devices(user).Contains(device))
                return Failure("DEVICE_NOT_FOUND");
            string nick = Value(form, "nick_name");
            if (Devices(user).Any(d => d != device && Nick(user, d) == nick))
                return Failure("NAME_EXISTS");
            return Located(user, device, nick, Value(form, "os"));
        }

        private Dictionary<string, object> Rename(string user, Dictionary<string, string> form)
        {
            return Adopt(user, form);
        }

        private Dictionary<string, object> Located(string user, string device, string nick, string os)
        {
            string names = Path.Combine(Account(user), ".evs_devices");
            Directory.CreateDirectory(names);
            File.WriteAllText(Path.Combine(names, device), nick, Encoding.UTF8);
            return new Dictionary<string, object> { { "status", "SUCCESS" }, { "device_id", device }, { "nick_name", nick },
                { "server_root", device }, { "os", os }, { "loc", "na" }, { "uid", user } };
        }

        private static Dictionary<string, object> Failure(string message)
        {
            return new Dictionary<string, object> { { "status", "FAILURE" }, { "message", message } };
        }

        private static string Value(Dictionary<string, string> form, string key)
        {
            string value;
            return form.TryGetValue(key, out value) ? value : string.Empty;
        }

        private static string Account(string user)
        {
            string root = Environment.GetEnvironmentVariable("ENGINE_STANDIN_ROOT");
            root = string.IsNullOrEmpty(root) ? Path.Combine(Path.GetTempPath(), "EngineStandIn") : root;
            return Path.Combine(root, user.Trim().ToLowerInvariant());
        }

        private static string Home(string user)
        {
            return Path.Combine(Account(user), "home");
        }

        private static IEnumerable<string> Devices(string user)
        {
            return Directory.Exists(Home(user)) ? Directory.GetDirectories(Home(user)).Select(Path.GetFileName) : Enumerable.Empty<string>();
        }

        private static string Nick(string user, string device)
        {
            string file = Path.Combine(Account(user), ".evs_devices", device);
            return File.Exists(file) ? File.ReadAllText(file, Encoding.UTF8).Trim() : device;
        }
    }
}
