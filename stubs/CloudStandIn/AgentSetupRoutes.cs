// Stand-in routes (not the product's code) for the servers of AgentDynamicSetup: agent-api's
// account environment and install branding, the package server's MSI files and setup-app-resolver's
// customer list. They answer from a data folder (AGENT_SETUP_STANDIN_DATA, default "agent-setup"
// beside the exe):
//   packages/<version>/<file>.msi   the installers; the newest version is the account's version
//   branding/colour.txt, logo.png, icon.png   the install branding (all optional)
//   customers.txt   lines "user<TAB>password<TAB>customer id<TAB>customer name"
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Web.Script.Serialization;

namespace CloudStandIn
{
    public class AgentSetupRoutes : IRouteModule
    {
        private static string DataFolder
        {
            get { return Environment.GetEnvironmentVariable("AGENT_SETUP_STANDIN_DATA") ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "agent-setup"); }
        }

        public void Register(Server server)
        {
            var serializer = new JavaScriptSerializer();
            server.Map("/production/agent/requestforaccountenvironment", context =>
            {
                server.Get<HashSet<string>>("agent-setup.integrators").Add(IntegratorOf(context, serializer));
                string packages = Path.Combine(DataFolder, "packages");
                string version = Directory.Exists(packages)
                    ? Directory.GetDirectories(packages).Select(Path.GetFileName).OrderBy(v => new Version(v)).LastOrDefault() : null;
                Server.Reply(context, 200, serializer.Serialize(new Dictionary<string, string>
                {
                    { "EnvironmentStatus", context.Request.Url.AbsolutePath.Split('/')[1] },
                    { "Version", version }
                }), "application/json");
            });
            server.Map("/production/agent/requestforinstallagentbrandingicons", context =>
            {
                IntegratorOf(context, serializer);
                string branding = Path.Combine(DataFolder, "branding");
                string address = "http://" + context.Request.Url.Authority + "/branding/";
                var reply = new Dictionary<string, string>();
                if (File.Exists(Path.Combine(branding, "colour.txt")))
                    reply["AccountHeaderColor"] = File.ReadAllText(Path.Combine(branding, "colour.txt")).Trim();
                if (File.Exists(Path.Combine(branding, "logo.png")))
                    reply["AccountHeaderLogo"] = address + "logo.png";
                if (File.Exists(Path.Combine(branding, "icon.png")))
                    reply["IntegratorrTrayIconBlobAddress"] = address + "icon.png";
                Server.Reply(context, 200, reply.Count == 0 ? "" : serializer.Serialize(reply), "application/json");
            });
            server.Map("/branding/", context => ServeFile(context, Path.Combine(DataFolder, "branding"), "/branding/"));
            server.Map("/installers/fabric/msi/", context => ServeFile(context, Path.Combine(DataFolder, "packages"), "/installers/Fabric/MSI/"));
            server.Map("/api/utils/customers", context =>
            {
                var login = serializer.Deserialize<Dictionary<string, string>>(Server.Body(context));
                string file = Path.Combine(DataFolder, "customers.txt");
                var customers = (File.Exists(file) ? File.ReadAllLines(file) : new string[0])
                    .Select(l => l.Split('\t'))
                    .Where(f => f.Length == 4 && f[0] == login["Username"] && f[1] == login["Password"])
                    .ToDictionary(f => f[2], f => f[3]);
                if (customers.Count == 0)
                    Server.Reply(context, 401, "Unauthorized");
                else
                    Server.Reply(context, 200, serializer.Serialize(customers), "application/json");
            });
        }

        private static string IntegratorOf(HttpListenerContext context, JavaScriptSerializer serializer)
        {
            var request = serializer.Deserialize<Dictionary<string, string>>(Server.Body(context));
            if (request == null || string.IsNullOrEmpty(request["integratorEmail"]))
                throw new ArgumentException("integratorEmail is missing");
            return request["integratorEmail"];
        }

        private static void ServeFile(HttpListenerContext context, string folder, string prefix)
        {
            string relative = context.Request.Url.AbsolutePath.Substring(prefix.Length).Replace("..", "");
            string path = Path.Combine(folder, relative);
            if (File.Exists(path))
                Server.Reply(context, 200, File.ReadAllBytes(path), "application/octet-stream");
            else
                Server.Reply(context, 404, "not found: " + relative);
        }
    }
}
