// Stand-in routes (not Microsoft's code) for Microsoft 365's token server, which the service's
// Microsoft 365 sign-in (GarviNix AdvanceBackupDataProvider.ConnectToOffice365Server) names as
// login.microsoftonline.com (reached through the setting of that name): an app's token for a
// tenant, POST /<tenant>/oauth2/v2.0/token with the form grant_type=client_credentials, client_id,
// client_secret and scope. A tenant is served once AddTenant has added it (the state
// "o365.tenants"); another grant or a missing client is refused with 400 and an AADSTS error, as
// the server does. The tokens given are kept in "o365.tokens" (token -> tenant).
using System;
using System.Collections.Generic;

namespace CloudStandIn
{
    public class MicrosoftTokenRoutes : IRouteModule
    {
        public void Register(Server server)
        {
            server.Get<List<string>>("o365.tenants");
        }

        public static void AddTenant(Server server, string tenant)
        {
            var tenants = server.Get<List<string>>("o365.tenants");
            var tokens = server.Get<Dictionary<string, string>>("o365.tokens");
            lock (tenants) tenants.Add(tenant);
            server.Map("/" + tenant + "/oauth2/v2.0/token", context =>
            {
                Dictionary<string, string> form = Server.Form(context, Server.Body(context));
                string grant, client, secret, error = null;
                form.TryGetValue("grant_type", out grant);
                form.TryGetValue("client_id", out client);
                form.TryGetValue("client_secret", out secret);
                if (grant != "client_credentials")
                    error = "AADSTS70003: The app requested an unsupported grant type '" + grant + "'.";
                else if (string.IsNullOrEmpty(client) || string.IsNullOrEmpty(secret))
                    error = "AADSTS7000216: 'client_assertion', 'client_secret' or 'request' is required for the 'client_credentials' grant type.";
                if (error != null)
                {
                    Server.Reply(context, 400, "{\"error\":\"invalid_request\",\"error_description\":\"" + error + "\"}", "application/json");
                    return;
                }
                string token = Guid.NewGuid().ToString("N");
                lock (tokens) tokens[token] = tenant;
                Server.Reply(context, 200, "{\"token_type\":\"Bearer\",\"expires_in\":3599,\"access_token\":\"" + token + "\"}", "application/json");
            });
        }
    }
}
