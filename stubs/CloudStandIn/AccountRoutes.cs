// Stand-in routes (not the product's code) for the account server that GarviNix signs in to
// (Authentication.Cont_login, page /evs/validateAccount) and the e-mail report page
// (SendMail, /sc/cgi-bin/Notify_email_brivedor). Accounts live in memory, in the state
// "accounts" (user -> password), seeded from ACCOUNT_STANDIN_FILE (lines
// "user<TAB>password[<TAB>state]"); every account is an "ibwin" account on a non-dedup server
// unless its state is dedup.
// The state "account.states" (user -> state) marks an account cancelled, expired, maintenance or
// blocked, which refuses its sign-in, mobileonly (type "MOBILEONLY") or newkey (no encryption key
// set yet; the account's key and its set-up are SignInRoutes'); personal, business, paid or unpaid
// names the plan of an "IBSYNC" account. The state "account.keytypes"
// (user -> DEFAULT or PRIVATE) names the encryption an account was configured with, over
// SignInRoutes' record of its key. Each sign-in's form is
// kept in the state "signins", mailed reports in "mail.reports", one form (EMAIL, SUBJECT,
// CONTENT) each.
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
            var states = server.Get<Dictionary<string, string>>("account.states");
            var signins = server.Get<List<Dictionary<string, string>>>("signins");
            var keyTypes = server.Get<Dictionary<string, string>>("account.keytypes");
            string seed = Environment.GetEnvironmentVariable("ACCOUNT_STANDIN_FILE");
            if (!string.IsNullOrEmpty(seed) && File.Exists(seed))
            {
                foreach (string line in File.ReadAllLines(seed))
                {
                    string[] parts = line.Split('\t');
                    if (parts.Length >= 2)
                        lock (accounts) accounts[parts[0]] = parts[1];
                    if (parts.Length >= 3)
                        lock (states) states[parts[0]] = parts[2];
                }
            }

            server.Map("/evs/validateAccount", context =>
            {
                Dictionary<string, string> form = Server.Form(context, Server.Body(context));
                lock (signins) signins.Add(form);
                string user, password, known, state = null;
                form.TryGetValue("uname", out user);
                form.TryGetValue("pwd", out password);
                bool valid;
                lock (accounts) valid = user != null && accounts.TryGetValue(user, out known) && known == password;
                // A single sign-on's secret (SignInRoutes) stands for the password.
                var secrets = server.Get<Dictionary<string, string>>("sso.secrets");
                lock (secrets) valid = valid || (user != null && password != null && secrets.TryGetValue(user, out known) && known == password);
                if (valid)
                    lock (states) states.TryGetValue(user, out state);
                var reply = new Dictionary<string, string> { { "username", user ?? "" } };
                string refusal = null;
                if (state == "cancelled") { reply["accstatus"] = "C"; refusal = "MSG_UNABLE_CON_ACCT_CANCEL"; }
                else if (state == "expired") { reply["accstatus"] = "E"; refusal = "MSG_UNABLE_CON_ACCT_EXPIRE"; }
                else if (state == "maintenance") { reply["accstatus"] = "M"; refusal = "MSG_UNABLE_CON_ACCT_UNDER_MAINT"; }
                else if (state == "blocked") { reply["blocked"] = "1"; refusal = "MSG_ACCOUNT_BLOCKED"; }
                if (refusal != null)
                {
                    reply["status"] = "FAILURE";
                    reply["message"] = refusal;
                }
                else if (valid)
                {
                    reply["status"] = "SUCCESS";
                    bool plan = state == "personal" || state == "business" || state == "paid" || state == "unpaid";
                    reply["acctype"] = state == "mobileonly" ? "MOBILEONLY" : plan ? "IBSYNC" : "ibwin";
                    reply["plan"] = plan ? state : "";
                    reply["webdavserver"] = "http://" + context.Request.Url.Authority;
                    reply["dedup"] = state == "dedup" ? "1" : "0";
                    reply["accstatus"] = "";
                    reply["blocked"] = "0";
                    reply["configstatus"] = AccountKeys.Type(user, server);
                    string keyType;
                    lock (keyTypes) keyTypes.TryGetValue(user, out keyType);
                    reply["keytype"] = keyType ?? AccountKeys.Kind(user);
                    reply["quotaserver"] = "http://" + context.Request.Url.Authority;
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
