// Stand-in routes (not the product's code) for the account server that 018 GarviNix signs in to
// (Authentication.Cont_login, page /evs/validateAccount) and the e-mail report page
// (SendMail, /sc/cgi-bin/Notify_email_brivedor). Accounts live in memory, in the state
// "accounts" (user -> password), seeded from ACCOUNT_STANDIN_FILE (lines "user<TAB>password");
// every account is an active "ibwin" account on a non-dedup server. Mailed reports are kept in
// the state "mail.reports", one form (EMAIL, SUBJECT, CONTENT) each.
using System;
using System.Collections.Generic;
using System.IO;
using System.Web.Script.Serialization;

namespace CloudStandIn
{
    public class AccountRoutes : IRouteModule
    {
        public void Register(Server server)
        {
            var serializer = new JavaScriptSerializer();
            var accounts = server.Get<Dictionary<string, string>>("accounts");
            string seed = Environment.GetEnvironmentVariable("ACCOUNT_STANDIN_FILE");
            if (!string.IsNullOrEmpty(seed) && File.Exists(seed))
            {
                foreach (string line in File.ReadAllLines(seed))
                {
                    string[] parts = line.Split('\t');
                    if (parts.Length >= 2)
                        lock (accounts) accounts[parts[0]] = parts[1];
                }
            }

            server.Map("/evs/validateAccount", context =>
            {
                Dictionary<string, string> form = Server.Form(context, Server.Body(context));
                string user, password, known;
                form.TryGetValue("uname", out user);
                form.TryGetValue("pwd", out password);
                bool valid;
                lock (accounts) valid = user != null && accounts.TryGetValue(user, out known) && known == password;
                var reply = new Dictionary<string, string> { { "username", user ?? "" } };
                if (valid)
                {
                    reply["status"] = "SUCCESS";
                    reply["acctype"] = "ibwin";
                    reply["webdavserver"] = context.Request.Url.Authority;
                    reply["dedup"] = "0";
                    reply["accstatus"] = "";
                    reply["blocked"] = "0";
                }
                else
                {
                    reply["status"] = "FAILURE";
                    reply["message"] = "MSG_EVS_LOGIN_ERR_USER_PWD";
                }
                Server.Reply(context, 200, serializer.Serialize(reply), "application/json");
            });

            server.Map("/sc/cgi-bin/notify_email_brivedor", context =>
            {
                var reports = server.Get<List<Dictionary<string, string>>>("mail.reports");
                lock (reports) reports.Add(Server.Form(context, Server.Body(context)));
                Server.Reply(context, 200, "SUCCESS");
            });
        }
    }
}
