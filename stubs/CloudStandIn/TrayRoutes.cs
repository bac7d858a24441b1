// Stand-in routes (not the product's code) for the vendor pages the tray (BackupTray) calls: the web
// sign-in token of the account links (/sc/getserverlogin, .../getserverloginrsync: uname, pwd,
// op_type; "SUCCESS:<token>" for a known account, each token kept in the state "web.tokens" with
// its user, op_type and, for a share, the filePaths and folderPaths it links) and, under the notify page, the version check (check_version: the release in the state "release",
// version and link; without one the caller's own version). The error report under the notify page
// is AccountRoutes' mailed report; the encryption key set-up is SignInRoutes'.
using System;
using System.Collections.Generic;

namespace CloudStandIn
{
    public class TrayRoutes : IRouteModule
    {
        public void Register(Server server)
        {
            var accounts = server.Get<Dictionary<string, string>>("accounts");
            var tokens = server.Get<List<Dictionary<string, string>>>("web.tokens");
            var release = server.Get<Dictionary<string, string>>("release");

            Func<string, string, bool> known = (user, password) =>
            {
                string stored;
                lock (accounts) return user != null && accounts.TryGetValue(user, out stored) && stored == password;
            };

            Server.Handler webLogin = context =>
            {
                Dictionary<string, string> form = Server.Form(context, Server.Body(context));
                string user, password, operation;
                form.TryGetValue("uname", out user);
                form.TryGetValue("pwd", out password);
                form.TryGetValue("op_type", out operation);
                if (!known(user, password))
                {
                    Server.Reply(context, 200, "FAILURE:invalid username or password");
                    return;
                }
                string token = Guid.NewGuid().ToString("N");
                string files, folders;
                form.TryGetValue("filePaths", out files);
                form.TryGetValue("folderPaths", out folders);
                lock (tokens) tokens.Add(new Dictionary<string, string> { { "token", token }, { "user", user }, { "op_type", operation ?? "" }, { "filePaths", files ?? "" }, { "folderPaths", folders ?? "" } });
                Server.Reply(context, 200, "SUCCESS:" + token);
            };
            server.Map("/sc/getserverlogin", webLogin);
            server.Map("/sc/getserverloginrsync", webLogin);

            server.Map("/sc/cgi-bin/notify_email_brivedor/check_version", context =>
            {
                Dictionary<string, string> form = Server.Form(context, Server.Body(context));
                string version, link = string.Empty;
                lock (release)
                {
                    if (!release.TryGetValue("version", out version))
                        form.TryGetValue("version", out version);
                    release.TryGetValue("link", out link);
                }
                Server.Reply(context, 200, "<item version=\"" + version + "\" link=\"" + link + "\"/>", "text/xml");
            });
        }
    }
}
