// Stand-in route (not the product's code) for Sync's account service: AccountCheck.jsp checks
// a user name and password against an in-memory account table (State "sync.accounts") and answers
// in JSON (json=yes, BriveDorAccountInfo) or XML (EVSAPI.GetSyncAccountInfo):
//   <login message="SUCCESS" dedup="on|off" evssrvr="<this server's host>"/>
//   <login message="ERROR" desc="..."/>
// The table starts with the lines of the file named by SYNC_STANDIN_ACCOUNTS, if set:
// "user<TAB>password[<TAB>on]" (on = a dedup account).
using System;
using System.Collections.Generic;
using System.IO;
using System.Security;
using System.Web.Script.Serialization;

namespace CloudStandIn
{
    public class SyncAccount
    {
        public string Password;
        public bool Dedup;
    }

    public class SyncAccounts : Dictionary<string, SyncAccount>
    {
        public SyncAccounts() : base(StringComparer.OrdinalIgnoreCase)
        {
            string file = Environment.GetEnvironmentVariable("SYNC_STANDIN_ACCOUNTS");
            if (string.IsNullOrEmpty(file) || !File.Exists(file))
                return;
            foreach (string line in File.ReadAllLines(file))
            {
                string[] parts = line.Split('\t');
                if (parts.Length >= 2)
                    this[parts[0]] = new SyncAccount { Password = parts[1], Dedup = parts.Length > 2 && parts[2] == "on" };
            }
        }
    }

    public class SyncAccountRoutes : IRouteModule
    {
        public void Register(Server server)
        {
            server.Map("/appjsp/accountcheck.jsp", context =>
            {
                var fields = Server.Form(context);
                string user, password, json;
                fields.TryGetValue("username", out user);
                fields.TryGetValue("password", out password);
                fields.TryGetValue("json", out json);
                var accounts = server.Get<SyncAccounts>("sync.accounts");
                SyncAccount account;
                lock (accounts)
                    accounts.TryGetValue(user ?? string.Empty, out account);
                var reply = new Dictionary<string, string>();
                if (account != null && account.Password == password)
                {
                    reply["message"] = "SUCCESS";
                    reply["dedup"] = account.Dedup ? "on" : "off";
                    reply["evssrvr"] = context.Request.Url.Host;
                }
                else
                {
                    reply["message"] = "ERROR";
                    reply["desc"] = "Invalid username or password";
                }
                if (json == "yes")
                {
                    Server.Reply(context, 200, new JavaScriptSerializer().Serialize(reply), "application/json");
                    return;
                }
                string xml = "<login";
                foreach (var pair in reply)
                    xml += " " + pair.Key + "=\"" + SecurityElement.Escape(pair.Value) + "\"";
                Server.Reply(context, 200, xml + "/>", "text/xml");
            });
        }
    }
}
