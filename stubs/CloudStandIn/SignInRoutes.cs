// Stand-in routes (not the product's code) for the sign-in's other servers. The client names them
// by fixed server names; each is reached through the setting of that name, pointed at this
// server ("www.cloudbackup.example=http://127.0.0.1:8085" in GarviNix.Resources.ini):
// - the key set-up (the account server's home page "/", the sign-in's proxy check, is StorageRoutes')
//   /evs/configureAccount, /sc/evs/configureAccount (uid, pwd, enctype=default|private, pvtkey;
//   the account answer names this server as QUOTASERVER): sets the account's encryption key once
//   and answers <tree message="SUCCESS|FAILURE" desc=".."/>. The key is kept in the engine
//   stand-in's folder of the account (AccountKeys), which the engine checks --pvt-key against;
//   an account in state "account.states" as "newkey" has none yet (its sign-in says NOT SET);
// - www.backup-service.example, single sign-on: /sso/token?username=&auth=&from= (auth = the
//   user name under the AES key and IV the client names) gives the page for the browser
//   ({"result":{"token_url":..}}) to an account of "sso.accounts" (user -> its password at the
//   identity provider). The page asks that password; the client polls the page's address
//   (POST) until {"result":{"secret":..}}; the secret ("sso.secrets", user -> secret) then
//   signs the account in at /evs/validateAccount;
// - www.backupservice.example, Google sign-in: POST /brivedor/login/social/client_token
//   {"machineId","auth"} (auth = machineId under the shared key) gives the page for the browser
//   ({"result":{"token":..}}). The page asks a Google address and password ("google.accounts":
//   address -> password; the account of the same name signs in); polls of the page's address
//   with the same body answer {"error":"false","result":{"username","password"}} (the account's
//   password under the shared key) once signed in; "delete":"yes" ends the request;
// - www.cloudbackup.example, two-step verification: /service/twofa/v1/sendOTP and verifyOTP
//   (form: username, password under the shared key; first, twofatype, otp). An account of
//   "twofa.accounts" (user -> mail address) gets a six-digit code, kept in "twofa.codes"
//   (user -> code) as the mail that carries it;
// - www.cloudvendor.example: POST /account/login/trusted/check/ip {"username","password"}
//   (under the window's key): SUCCESS with is_trusted when the caller's address is one of the
//   account's in "trusted.ips" (user -> addresses), else FAILURE; www.backupvendor.example
//   (the WPF app's): the same at /brivedor/login/trusted/check/ip, under the shared key.
// AES: CBC, PKCS7, Base64; the IV is the key's first 16 bytes unless the client names one.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Web.Script.Serialization;

namespace CloudStandIn
{
    public class SignInRoutes : IRouteModule
    {
        private const string SharedKey = "PLACEHOLDER_KEY1";
        private const string WindowKey = "PLACEHOLDER_KEY!";
        private const string SsoKey = "YOUR_AES_KEY_16B";
        private const string SsoIV = "YOUR_AES_IV_16BY";

        private static readonly JavaScriptSerializer Json = new JavaScriptSerializer();

        private Server server;
        private Dictionary<string, string> accounts;
        // Requests waiting for the browser: token -> the account (single sign-on) or this
        // machine (Google); the ones the user signed in on the page: token -> "" or the address.
        private readonly Dictionary<string, string> waiting = new Dictionary<string, string>();
        private readonly Dictionary<string, string> signedIn = new Dictionary<string, string>();

        public void Register(Server server)
        {
            this.server = server;
            accounts = server.Get<Dictionary<string, string>>("accounts");
            server.Map("/evs/configureaccount", ConfigureAccount);
            server.Map("/sc/evs/configureaccount", ConfigureAccount);
            server.Map("/sso/token", SsoToken);
            server.Map("/sso/login/", SsoPage);
            server.Map("/brivedor/login/social/client_token", GoogleToken);
            server.Map("/brivedor/login/social/", GooglePage);
            server.Map("/service/twofa/v1/sendotp", SendCode);
            server.Map("/service/twofa/v1/verifyotp", VerifyCode);
            server.Map("/account/login/trusted/check/ip", context => TrustedAddress(context, WindowKey));
            server.Map("/brivedor/login/trusted/check/ip", context => TrustedAddress(context, SharedKey));
        }

        /// <summary>The account's password, or its single sign-on secret, which stands for it.</summary>
        private bool Known(string user, string password)
        {
            string stored;
            lock (accounts)
                if (user != null && accounts.TryGetValue(user, out stored) && stored == password)
                    return true;
            return password != null && password.Length > 0 && Lookup("sso.secrets", user) == password;
        }

        private string Lookup(string state, string key)
        {
            Dictionary<string, string> values = server.Get<Dictionary<string, string>>(state);
            string value;
            lock (values) return key != null && values.TryGetValue(key, out value) ? value : null;
        }

        private void Keep(string state, string key, string value)
        {
            Dictionary<string, string> values = server.Get<Dictionary<string, string>>(state);
            lock (values)
            {
                if (value == null) values.Remove(key);
                else values[key] = value;
            }
        }

        private static string Base(HttpListenerContext context)
        {
            return "http://" + context.Request.Url.Authority;
        }

        // ---- the encryption key ----

        private void ConfigureAccount(HttpListenerContext context)
        {
            Dictionary<string, string> form = Server.Form(context, Server.Body(context));
            string user, password, type, key;
            form.TryGetValue("uid", out user);
            form.TryGetValue("pwd", out password);
            form.TryGetValue("enctype", out type);
            form.TryGetValue("pvtkey", out key);
            string refusal = !Known(user, password) ? "username or password mismatch"
                : AccountKeys.Type(user, server) == "SET" ? "encryption key is already set"
                : type == "private" && (key ?? "").Length < 4 ? "private encryption key should have minimum 4 characters"
                : type != "private" && type != "default" ? "unknown encryption type" : null;
            if (refusal == null)
            {
                AccountKeys.Set(user, type == "private" ? key : null);
                Dictionary<string, string> states = server.Get<Dictionary<string, string>>("account.states");
                lock (states) states.Remove(user);
            }
            Server.Reply(context, 200, "<tree message=\"" + (refusal == null ? "SUCCESS" : "FAILURE") + "\" desc=\""
                + (refusal ?? "encryption key has been set") + "\"/>", "text/xml");
        }

        // ---- single sign-on ----

        private void SsoToken(HttpListenerContext context)
        {
            Dictionary<string, string> form = Server.Form(context);
            string user, auth;
            form.TryGetValue("username", out user);
            form.TryGetValue("auth", out auth);
            if (Lookup("sso.accounts", user) == null || Decrypt(auth, SsoKey, SsoIV) != user)
            {
                Reply(context, 200, new Dictionary<string, object> { { "message", "Single sign-on is not set up for " + user + "." } });
                return;
            }
            string token = Guid.NewGuid().ToString("N");
            lock (waiting) waiting[token] = user;
            Reply(context, 200, new Dictionary<string, object> { { "result", new Dictionary<string, object> { { "token_url", Base(context) + "/sso/login/" + token } } } });
        }

        private void SsoPage(HttpListenerContext context)
        {
            string[] parts = context.Request.Url.AbsolutePath.Substring("/sso/login/".Length).Split('/');
            string token = parts[0], user;
            bool done;
            lock (waiting)
            {
                waiting.TryGetValue(token, out user);
                done = signedIn.ContainsKey(token);
            }
            if (user == null)
            {
                Reply(context, 200, new Dictionary<string, object> { { "error_code", "400" }, { "message", "The sign-in request has ended." } });
                return;
            }
            if (parts.Length > 1 && parts[1] == "signin")
            {
                string password;
                Server.Form(context, Server.Body(context)).TryGetValue("password", out password);
                if (password != null && password == Lookup("sso.accounts", user))
                {
                    Keep("sso.secrets", user, Guid.NewGuid().ToString("N"));
                    lock (waiting) signedIn[token] = string.Empty;
                    Page(context, "Signed in", "<p>You are signed in as " + HttpUtility.HtmlEncode(user) + ". Return to the application.</p>");
                    return;
                }
                Page(context, "Sign in", "<p>Wrong password.</p>" + SsoForm(token, user));
                return;
            }
            if (context.Request.HttpMethod == "GET")
            {
                Page(context, "Sign in", SsoForm(token, user));
                return;
            }
            // The client's poll: the secret once the user signed in on the page.
            Reply(context, 200, new Dictionary<string, object> { { "result", new Dictionary<string, object> {
                { done ? "secret" : "status", done ? Lookup("sso.secrets", user) : "waiting" } } } });
        }

        private static string SsoForm(string token, string user)
        {
            return "<form method=\"post\" action=\"/sso/login/" + token + "/signin\"><p>Identity provider password for "
                + HttpUtility.HtmlEncode(user) + ":</p><input type=\"password\" name=\"password\"/><input type=\"submit\" value=\"Sign in\"/></form>";
        }

        // ---- Google sign-in ----

        private bool FromThisMachine(Dictionary<string, object> request)
        {
            object machine, auth;
            return request != null && request.TryGetValue("machineId", out machine) && request.TryGetValue("auth", out auth)
                && Decrypt(Convert.ToString(auth), SharedKey, null) == Convert.ToString(machine);
        }

        private void GoogleToken(HttpListenerContext context)
        {
            Dictionary<string, object> request = Json.Deserialize<Dictionary<string, object>>(Server.Body(context));
            if (!FromThisMachine(request))
            {
                Reply(context, 400, new Dictionary<string, object> { { "message", "The request could not be verified." } });
                return;
            }
            string token = Guid.NewGuid().ToString("N");
            lock (waiting) waiting[token] = Convert.ToString(request["machineId"]);
            Reply(context, 200, new Dictionary<string, object> { { "result", new Dictionary<string, object> { { "token", Base(context) + "/brivedor/login/social/" + token } } } });
        }

        private void GooglePage(HttpListenerContext context)
        {
            string[] parts = context.Request.Url.AbsolutePath.Substring("/brivedor/login/social/".Length).Split('/');
            string token = parts[0], machine, address;
            lock (waiting)
            {
                waiting.TryGetValue(token, out machine);
                signedIn.TryGetValue(token, out address);
            }
            if (machine == null)
            {
                Reply(context, 404, new Dictionary<string, object> { { "error", "true" }, { "message", "The sign-in request has ended." } });
                return;
            }
            if (parts.Length > 1 && parts[1] == "signin")
            {
                Dictionary<string, string> form = Server.Form(context, Server.Body(context));
                string mail, password;
                form.TryGetValue("email", out mail);
                form.TryGetValue("password", out password);
                if (password != null && password == Lookup("google.accounts", mail))
                {
                    lock (waiting) signedIn[token] = mail;
                    Page(context, "Signed in", "<p>You are signed in with " + HttpUtility.HtmlEncode(mail) + ". Return to the application.</p>");
                    return;
                }
                Page(context, "Sign in with Google", "<p>Wrong address or password.</p>" + GoogleForm(token));
                return;
            }
            if (context.Request.HttpMethod == "GET")
            {
                Page(context, "Sign in with Google", GoogleForm(token));
                return;
            }
            Dictionary<string, object> request = Json.Deserialize<Dictionary<string, object>>(Server.Body(context));
            if (!FromThisMachine(request) || Convert.ToString(request["machineId"]) != machine)
            {
                Reply(context, 400, new Dictionary<string, object> { { "error", "true" }, { "message", "The request could not be verified." } });
                return;
            }
            object delete;
            if (request.TryGetValue("delete", out delete) && Convert.ToString(delete) == "yes")
            {
                lock (waiting)
                {
                    waiting.Remove(token);
                    signedIn.Remove(token);
                }
                Reply(context, 200, new Dictionary<string, object> { { "error", "false" }, { "message", "deleted" } });
                return;
            }
            string accountPassword;
            lock (accounts) accounts.TryGetValue(address, out accountPassword);
            if (address == null || accountPassword == null)
            {
                Reply(context, 200, new Dictionary<string, object> { { "error", "true" }, { "message", address == null ? "waiting" : "No account is linked to " + address + "." } });
                return;
            }
            Reply(context, 200, new Dictionary<string, object> { { "error", "false" }, { "result", new Dictionary<string, object> {
                { "username", address }, { "password", Encrypt(accountPassword, SharedKey) } } } });
        }

        private static string GoogleForm(string token)
        {
            return "<form method=\"post\" action=\"/brivedor/login/social/" + token + "/signin\"><p>Google account:</p>"
                + "<input type=\"text\" name=\"email\"/><input type=\"password\" name=\"password\"/><input type=\"submit\" value=\"Sign in\"/></form>";
        }

        // ---- two-step verification ----

        /// <summary>The account a two-step request names, when its password is right.</summary>
        private string Caller(Dictionary<string, string> form)
        {
            string user, password;
            form.TryGetValue("username", out user);
            form.TryGetValue("password", out password);
            user = Decrypt(user, SharedKey, null);
            return Known(user, Decrypt(password, SharedKey, null)) ? user : null;
        }

        private void SendCode(HttpListenerContext context)
        {
            string user = Caller(Server.Form(context, Server.Body(context)));
            string mail = Lookup("twofa.accounts", user);
            if (user == null)
                Reply(context, 200, new Dictionary<string, object> { { "error", "2" } });
            else if (mail == null)
                Reply(context, 200, new Dictionary<string, object> { { "error", "0" }, { "enabled", "false" } });
            else
            {
                Keep("twofa.codes", user, new Random().Next(100000, 1000000).ToString());
                Reply(context, 200, new Dictionary<string, object> { { "error", "0" }, { "enabled", "true" }, { "status", "1" }, { "email", mail } });
            }
        }

        private void VerifyCode(HttpListenerContext context)
        {
            Dictionary<string, string> form = Server.Form(context, Server.Body(context));
            string user = Caller(form), code, expected = Lookup("twofa.codes", user);
            form.TryGetValue("otp", out code);
            if (user == null || expected == null || code != expected)
            {
                Reply(context, 200, new Dictionary<string, object> { { "error", "1" }, { "message", "Entered verification code is invalid." } });
                return;
            }
            Keep("twofa.codes", user, null);
            Reply(context, 200, new Dictionary<string, object> { { "error", "0" }, { "message", "SUCCESS" } });
        }

        // ---- trusted addresses ----

        private void TrustedAddress(HttpListenerContext context, string key)
        {
            Dictionary<string, object> request = Json.Deserialize<Dictionary<string, object>>(Server.Body(context));
            object user, password;
            request.TryGetValue("username", out user);
            request.TryGetValue("password", out password);
            string name = Decrypt(Convert.ToString(user), key, null);
            if (!Known(name, Decrypt(Convert.ToString(password), key, null)))
            {
                Reply(context, 200, new Dictionary<string, object> { { "message", "FAILURE" }, { "desc", "username or password mismatch" } });
                return;
            }
            string ip = context.Request.RemoteEndPoint.Address.ToString();
            bool trusted = (Lookup("trusted.ips", name) ?? string.Empty).Split(',').Contains(ip);
            Reply(context, 200, new Dictionary<string, object> { { "message", trusted ? "SUCCESS" : "FAILURE" },
                { "desc", new Dictionary<string, object> { { "ip", ip }, { "is_trusted", trusted } } } });
        }

        // ---- helpers ----

        private static void Reply(HttpListenerContext context, int status, object reply)
        {
            Server.Reply(context, status, Json.Serialize(reply), "application/json");
        }

        private static void Page(HttpListenerContext context, string title, string body)
        {
            Server.Reply(context, 200, "<html><head><title>" + title + "</title></head><body><h1>" + title + "</h1>" + body + "</body></html>", "text/html");
        }

        private static byte[] IV(string key, string iv)
        {
            return Encoding.UTF8.GetBytes(iv ?? key).Take(16).ToArray();
        }

        /// <summary>The plain text of a Base64 cipher text; null when it is none.</summary>
        public static string Decrypt(string text, string key, string iv)
        {
            try
            {
                byte[] cipher = Convert.FromBase64String((text ?? string.Empty).Replace(' ', '+'));
                using (Aes aes = Aes.Create())
                using (ICryptoTransform dec = aes.CreateDecryptor(Encoding.UTF8.GetBytes(key), IV(key, iv)))
                    return Encoding.UTF8.GetString(dec.TransformFinalBlock(cipher, 0, cipher.Length));
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static string Encrypt(string text, string key)
        {
            byte[] plain = Encoding.UTF8.GetBytes(text);
            using (Aes aes = Aes.Create())
            using (ICryptoTransform enc = aes.CreateEncryptor(Encoding.UTF8.GetBytes(key), IV(key, null)))
                return Convert.ToBase64String(enc.TransformFinalBlock(plain, 0, plain.Length));
        }
    }

    /// <summary>
    /// An account's encryption key, in the engine stand-in's folder of the account
    /// (ENGINE_STANDIN_ROOT, else "EngineStandIn" in the temp folder; &lt;root&gt;/&lt;user&gt;/.evs_key):
    /// "DEFAULT", or "PRIVATE" and the Base64 SHA-256 of the key, tab-separated. An account
    /// without the file has the default key unless its state is "newkey" (none set yet).
    /// </summary>
    public static class AccountKeys
    {
        public static string File(string user)
        {
            string root = Environment.GetEnvironmentVariable("ENGINE_STANDIN_ROOT");
            root = string.IsNullOrEmpty(root) ? Path.Combine(Path.GetTempPath(), "EngineStandIn") : root;
            return Path.Combine(root, user.Trim().ToLowerInvariant(), ".evs_key");
        }

        /// <summary>"SET" or "NOT SET".</summary>
        public static string Type(string user, Server server)
        {
            Dictionary<string, string> states = server.Get<Dictionary<string, string>>("account.states");
            string state;
            lock (states) states.TryGetValue(user, out state);
            return System.IO.File.Exists(File(user)) || state != "newkey" ? "SET" : "NOT SET";
        }

        /// <summary>"PRIVATE" or "DEFAULT".</summary>
        public static string Kind(string user)
        {
            string file = File(user);
            return System.IO.File.Exists(file) && System.IO.File.ReadAllText(file).StartsWith("PRIVATE") ? "PRIVATE" : "DEFAULT";
        }

        /// <summary>Sets the private key, or the default key for null.</summary>
        public static void Set(string user, string key)
        {
            string file = File(user);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            using (SHA256 sha = SHA256.Create())
                System.IO.File.WriteAllText(file, key == null ? "DEFAULT" : "PRIVATE\t" + Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(key))));
        }
    }
}
