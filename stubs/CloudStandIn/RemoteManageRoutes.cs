// Stand-in for the product's remote-management server (not the product's code), for RemoteManagement and the
// service's remote management (BrimeRel), with its state in memory:
// - the websocket of a computer (wss://host:port/ws/evsnotify/<unit>/<user>/<machine>/, the values
//   the code calls cookies, which come as handshake headers: client, macid, unitid, username,
//   usernameb64 = Base64 of the account's password, unitidb64): a wrong password is closed with 4010 "password authentication failed", an
//   unknown account with 5000; otherwise the server sends its timeout and keeps the session for
//   the console (Send a frame, Received frames, Close);
// - the relay (old API: /sub /push /clear /websock /websockr /cdpush /pread /pwrite /servertime,
//   new API: /evsapi?api=<command>): a channel per cname (plain, or encrypted as the programs
//   encrypt content) holds its last content and seq; sub waits up to LongPollSeconds for content;
//   every call but servertime needs a token (st) that servertime gave;
// - the tables (/evsnotifyrest/sub reads, /push writes; data = Base64 of the JSON request, reply
//   Base64 of JSON), per account, computer (macid) and table, checked against the account's
//   password; the programs call them on port 443 of the table server's name, so a name with a
//   path (http://127.0.0.1:8085/tables) reaches them as /tables:443/evsnotifyrest/ too;
// - the group names (/sc/cgi-bin/get_group_name: {"grps": "a,b"}).
// The programs reach the websocket and the relay over TLS: StartFront(port) listens on 127.0.0.1
// with RemoteManageServer.pfx (CN=localhost; its certificate RemoteManageServer.pem must be trusted
// on the machine, e.g. cert-sync --user), answers websocket upgrades and hands every other request
// to the HTTP server. REMOTE_MANAGE_TLS_PORTS (e.g. "8443,443") starts fronts with the program.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Web.Script.Serialization;

namespace CloudStandIn
{
    public class RemoteManageRoutes : IRouteModule
    {
        public void Register(Server server)
        {
            RemoteManageServer state = server.Get<RemoteManageServer>("remotemanage");
            state.Server = server;
            server.Map("/evsapi", context => state.Api(context, context.Request.QueryString["api"], false));
            foreach (string command in new[] { "servertime", "sub", "push", "clear", "cdpush", "websock", "websockr", "pread", "pwrite" })
            {
                string name = command;
                server.Map("/" + name, context => state.Api(context, name, true));
            }
            server.Map("/evsnotifyrest/", state.Tables);
            // The programs add :443 to the table server's name; a name with a path here
            // (http://127.0.0.1:8085/tables) reaches this server's port.
            server.Map("/tables:443/evsnotifyrest/", state.Tables);
            server.Map("/sc/cgi-bin/get_group_name", state.GroupNames);
            string ports = Environment.GetEnvironmentVariable("REMOTE_MANAGE_TLS_PORTS");
            if (!string.IsNullOrEmpty(ports))
            {
                foreach (string port in ports.Split(','))
                    state.StartFront(int.Parse(port));
            }
        }
    }

    public class RemoteManageServer
    {
        public Server Server;
        public int LongPollSeconds = 20;
        public int TimeoutSeconds = 30;
        public int HeartbeatMilliseconds = 500;
        /// <summary>The programs' settings folder name (their ELMERAIDRIVE), which their content key is derived from.</summary>
        public static string ProductFolder = "ElmeRa";
        public readonly List<Session> Sessions = new List<Session>();
        public readonly List<Dictionary<string, string>> StatusPushes = new List<Dictionary<string, string>>();
        public readonly Dictionary<string, string> Groups = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public readonly List<Dictionary<string, string>> GroupRequests = new List<Dictionary<string, string>>();
        public readonly Dictionary<string, object> Store = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, Channel> channels = new Dictionary<string, Channel>();
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();
        private readonly HashSet<string> tokens = new HashSet<string>();
        private readonly List<TcpListener> fronts = new List<TcpListener>();
        private static readonly JavaScriptSerializer Json = new JavaScriptSerializer { MaxJsonLength = int.MaxValue };

        private class Channel
        {
            public long Seq;
            public string Content;
            public readonly List<string> Replies = new List<string>();
        }

        private Dictionary<string, string> Accounts
        {
            get { return Server.Get<Dictionary<string, string>>("accounts"); }
        }

        // ---- the console's side ----

        /// <summary>Puts content on a relay channel (as the console or the admin does).</summary>
        public long Push(string cname, string content)
        {
            Channel channel = GetChannel(cname);
            lock (channel)
            {
                channel.Seq++;
                channel.Content = content;
                Monitor.PulseAll(channel);
                return channel.Seq;
            }
        }

        /// <summary>What the computer pushed or answered on a relay channel.</summary>
        public List<string> Replies(string cname)
        {
            Channel channel = GetChannel(cname);
            lock (channel)
                return channel.Replies.ToList();
        }

        public Session WaitForSession(string user, int seconds)
        {
            for (DateTime deadline = DateTime.Now.AddSeconds(seconds); DateTime.Now < deadline; Thread.Sleep(100))
            {
                lock (Sessions)
                {
                    Session session = Sessions.LastOrDefault(s => s.User == user && s.IsOpen);
                    if (session != null)
                        return session;
                }
            }
            return null;
        }

        // ---- the relay ----

        private Channel GetChannel(string cname)
        {
            lock (channels)
            {
                Channel channel;
                if (!channels.TryGetValue(cname, out channel))
                    channels[cname] = channel = new Channel();
                return channel;
            }
        }

        public void Api(HttpListenerContext context, string command, bool oldApi)
        {
            Dictionary<string, string> form = Server.Form(context, Server.Body(context));
            if (command == "servertime")
            {
                string token = Guid.NewGuid().ToString("N");
                lock (tokens)
                    tokens.Add(token);
                Reply(context, new Dictionary<string, object> { { "time", (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds }, { "st", token } });
                return;
            }
            string st;
            bool known;
            lock (tokens)
                known = form.TryGetValue("st", out st) && tokens.Contains(st);
            if (!known)
            {
                Reply(context, new Dictionary<string, object> { { "type", "user authentication failed" } });
                return;
            }
            string cname = Decrypt(Value(form, "cname"));
            string data = oldApi ? "data" : "msg";
            switch (command)
            {
                case "sub":
                case "websockr":
                    {
                        Channel channel = GetChannel(cname);
                        lock (channel)
                        {
                            DateTime deadline = DateTime.Now.AddSeconds(LongPollSeconds);
                            while (channel.Content == null && DateTime.Now < deadline)
                                Monitor.Wait(channel, deadline - DateTime.Now);
                            if (channel.Content == null)
                            {
                                Reply(context, new Dictionary<string, object> { { "type", "noop" }, { "seq", channel.Seq } });
                                return;
                            }
                            string content = channel.Content;
                            if (Value(form, "cl") == "1")
                                channel.Content = null;
                            Reply(context, new Dictionary<string, object> { { "type", data }, { "seq", channel.Seq }, { "content", content } });
                        }
                        return;
                    }
                case "clear":
                    {
                        Channel channel = GetChannel(cname);
                        lock (channel)
                        {
                            channel.Content = null;
                            Reply(context, new Dictionary<string, object> { { "type", "ok" }, { "seq", channel.Seq } });
                        }
                        return;
                    }
                case "push":
                case "websock":
                    {
                        Channel channel = GetChannel(cname);
                        lock (channel)
                        {
                            channel.Replies.Add(Decrypt(Value(form, "content")));
                            Reply(context, new Dictionary<string, object> { { "type", "ok" }, { "seq", channel.Seq } });
                        }
                        return;
                    }
                case "cdpush":
                    {
                        Dictionary<string, string> status = form.Where(f => f.Key != "st" && f.Key != "api").ToDictionary(f => f.Key, f => Decrypt(f.Value));
                        status["cname"] = cname;
                        lock (StatusPushes)
                            StatusPushes.Add(status);
                        Reply(context, new Dictionary<string, object> { { "type", "ok" } });
                        return;
                    }
                case "pread":
                    lock (values)
                    {
                        string value;
                        values.TryGetValue(Decrypt(Value(form, "key")), out value);
                        Reply(context, new Dictionary<string, object> { { "type", value == null ? "noop" : data }, { "content", value ?? string.Empty } });
                    }
                    return;
                case "pwrite":
                    lock (values)
                        values[Decrypt(Value(form, "key"))] = Decrypt(Value(form, "content"));
                    Reply(context, new Dictionary<string, object> { { "type", "ok" } });
                    return;
            }
            Server.Reply(context, 404, "no command " + command);
        }

        private static string Value(Dictionary<string, string> form, string key)
        {
            string value;
            return form.TryGetValue(key, out value) ? value ?? string.Empty : string.Empty;
        }

        private static void Reply(HttpListenerContext context, object reply)
        {
            Server.Reply(context, 200, Json.Serialize(reply), "application/json");
        }

        /// <summary>
        /// Content the programs encrypt (AES-256-CBC, the IV before the cipher text, in Base64,
        /// under the key the product derives from its settings folder name); other text as it is.
        /// </summary>
        public static string Decrypt(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text ?? string.Empty;
            try
            {
                byte[] all = Convert.FromBase64String(text.Replace(' ', '+').Trim());
                if (all.Length < 32 || all.Length % 16 != 0)
                    return text;
                using (Rfc2898DeriveBytes derive = new Rfc2898DeriveBytes(Encoding.UTF8.GetBytes(ProductFolder + "|secrets"), Encoding.UTF8.GetBytes("GarviNix.Util.Store"), 1000))
                using (Aes aes = Aes.Create())
                {
                    aes.Key = derive.GetBytes(32);
                    aes.IV = all.Take(16).ToArray();
                    using (ICryptoTransform dec = aes.CreateDecryptor())
                        return Encoding.UTF8.GetString(dec.TransformFinalBlock(all, 16, all.Length - 16));
                }
            }
            catch (Exception)
            {
                return text;
            }
        }

        // ---- the tables ----

        public void Tables(HttpListenerContext context)
        {
            Dictionary<string, string> form = Server.Form(context, Server.Body(context));
            Dictionary<string, object> request = Json.Deserialize<Dictionary<string, object>>(Encoding.UTF8.GetString(Convert.FromBase64String(Value(form, "data").Replace(' ', '+'))));
            string user = Convert.ToString(Get(request, "username"));
            string password;
            string given = Convert.ToString(Get(request, "usernamepwd"));
            if (!Accounts.TryGetValue(user, out password) || Encoding.UTF8.GetString(Convert.FromBase64String(given)) != password)
            {
                Server.Reply(context, 200, Convert.ToBase64String(Encoding.UTF8.GetBytes("password authentication failed")));
                return;
            }
            string prefix = user + "|" + Convert.ToString(Get(request, "macid")) + "|";
            string table = Convert.ToString(Get(request, "table"));
            object content;
            lock (Store)
            {
                switch (Convert.ToString(Get(request, "channeltype")))
                {
                    case "read":
                        if (table == "all")
                            content = Store.Where(s => s.Key.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)).ToDictionary(s => s.Key.Substring(prefix.Length), s => s.Value);
                        else
                            Store.TryGetValue(prefix + table, out content);
                        break;
                    case "delete":
                        Store.Remove(prefix + table);
                        content = "deleted";
                        break;
                    default:
                        Store[prefix + table] = Get(request, "content");
                        content = "saved";
                        break;
                }
            }
            Server.Reply(context, 200, Convert.ToBase64String(Encoding.UTF8.GetBytes(Json.Serialize(new Dictionary<string, object> { { "status", "success" }, { "content", content } }))));
        }

        private static object Get(Dictionary<string, object> request, string key)
        {
            object value;
            return request.TryGetValue(key, out value) ? value : null;
        }

        public void GroupNames(HttpListenerContext context)
        {
            Dictionary<string, string> form = Server.Form(context, Server.Body(context));
            lock (GroupRequests)
                GroupRequests.Add(form);
            string groups;
            lock (Groups)
                Groups.TryGetValue(Value(form, "uname"), out groups);
            Reply(context, new Dictionary<string, object> { { "grps", groups ?? string.Empty } });
        }

        // ---- the TLS front and the websocket ----

        public void StartFront(int port)
        {
            X509Certificate2 certificate = new X509Certificate2(Path.Combine(Path.GetDirectoryName(typeof(RemoteManageServer).Assembly.Location), "RemoteManageServer.pfx"), string.Empty);
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            lock (fronts)
                fronts.Add(listener);
            new Thread(() =>
            {
                while (true)
                {
                    TcpClient client;
                    try { client = listener.AcceptTcpClient(); }
                    catch (Exception) { return; }
                    ThreadPool.QueueUserWorkItem(_ => Serve(client, certificate));
                }
            }) { IsBackground = true }.Start();
        }

        public void StopFronts()
        {
            lock (fronts)
            {
                foreach (TcpListener listener in fronts)
                    listener.Stop();
                fronts.Clear();
            }
            lock (Sessions)
            {
                foreach (Session session in Sessions.ToList())
                    session.Abort();
            }
        }

        private void Serve(TcpClient client, X509Certificate2 certificate)
        {
            try
            {
                SslStream ssl = new SslStream(client.GetStream(), false);
                ssl.AuthenticateAsServer(certificate, false, SslProtocols.Tls | SslProtocols.Tls11 | SslProtocols.Tls12, false);
                byte[] head = ReadHead(ssl);
                string text = Encoding.ASCII.GetString(head);
                if (text.IndexOf("Upgrade: websocket", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    Upgrade(client, ssl, text);
                    return;
                }
                // One request a connection: its host is the HTTP server's, and both ends close
                // after the answer.
                string[] lines = text.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                int length = 0;
                bool expect = false;
                StringBuilder forward = new StringBuilder(lines[0] + "\r\n");
                foreach (string line in lines.Skip(1))
                {
                    string name = line.Contains(":") ? line.Substring(0, line.IndexOf(':')).Trim() : line;
                    if (name.Equals("Content-Length", StringComparison.OrdinalIgnoreCase))
                        length = int.Parse(line.Substring(line.IndexOf(':') + 1).Trim());
                    expect |= name.Equals("Expect", StringComparison.OrdinalIgnoreCase);
                    if (!name.Equals("Host", StringComparison.OrdinalIgnoreCase) && !name.Equals("Connection", StringComparison.OrdinalIgnoreCase) && !name.Equals("Expect", StringComparison.OrdinalIgnoreCase))
                        forward.Append(line + "\r\n");
                }
                if (expect && length > 0)
                {
                    byte[] proceed = Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n");
                    ssl.Write(proceed, 0, proceed.Length);
                }
                forward.Append("Host: 127.0.0.1:" + Server.Port + "\r\nConnection: close\r\n\r\n");
                byte[] request = Encoding.ASCII.GetBytes(forward.ToString());
                byte[] body = new byte[length];
                for (int read = 0; read < length;)
                {
                    int n = ssl.Read(body, read, length - read);
                    if (n <= 0)
                        break;
                    read += n;
                }
                using (TcpClient http = new TcpClient("127.0.0.1", Server.Port))
                {
                    NetworkStream plain = http.GetStream();
                    plain.Write(request, 0, request.Length);
                    plain.Write(body, 0, body.Length);
                    plain.CopyTo(ssl);
                    ssl.Flush();
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                client.Close();
            }
        }

        private static byte[] ReadHead(Stream stream)
        {
            List<byte> head = new List<byte>();
            while (head.Count < 4 || head[head.Count - 4] != '\r' || head[head.Count - 3] != '\n' || head[head.Count - 2] != '\r' || head[head.Count - 1] != '\n')
            {
                int b = stream.ReadByte();
                if (b < 0)
                    throw new IOException("connection closed");
                head.Add((byte)b);
            }
            return head.ToArray();
        }

        private void Upgrade(TcpClient client, SslStream ssl, string head)
        {
            string[] lines = head.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            // The computer's values come as handshake headers; a header may come more than once.
            Dictionary<string, string> headers = lines.Skip(1).Where(l => l.Contains(":")).GroupBy(l => l.Substring(0, l.IndexOf(':')).Trim(), StringComparer.OrdinalIgnoreCase)
                .ToDictionary(g => g.Key, g => g.Select(l => l.Substring(l.IndexOf(':') + 1).Trim()).Last(), StringComparer.OrdinalIgnoreCase);
            string accept;
            using (SHA1 sha1 = SHA1.Create())
                accept = Convert.ToBase64String(sha1.ComputeHash(Encoding.ASCII.GetBytes(headers["Sec-WebSocket-Key"] + "258EAFA5-E914-47DA-95CA-C5AB0DC85B11")));
            byte[] response = Encoding.ASCII.GetBytes("HTTP/1.1 101 Switching Protocols\r\nUpgrade: websocket\r\nConnection: Upgrade\r\nSec-WebSocket-Accept: " + accept + "\r\n\r\n");
            ssl.Write(response, 0, response.Length);
            ssl.Flush();

            Session session = new Session(client, ssl, lines[0].Split(' ')[1], headers);
            lock (Sessions)
                Sessions.Add(session);
            string password;
            string given = string.Empty;
            try { given = Encoding.UTF8.GetString(Convert.FromBase64String(session.Cookie("usernameb64"))); } catch (Exception) { }
            if (!Accounts.TryGetValue(session.User, out password))
            {
                session.Close(5000, "unregistered computer");
                return;
            }
            if (given != password)
            {
                session.Close(4010, "password authentication failed");
                return;
            }
            session.Send("timeout", TimeoutSeconds.ToString(), null);
            // The server's heartbeat, which the computer ignores. Under Mono the client's TLS
            // stream writes only between its reads, so the heartbeat also lets its pings and
            // pushes out.
            new Thread(() =>
            {
                while (session.IsOpen)
                {
                    Thread.Sleep(HeartbeatMilliseconds);
                    try { session.Send("heartbeat", string.Empty, null); }
                    catch (Exception) { session.Abort(); }
                }
            }) { IsBackground = true }.Start();
            session.Run();
        }

        /// <summary>
        /// One computer's websocket: frames to it (Send), frames from it (Received), close.
        /// </summary>
        public class Session
        {
            private readonly TcpClient client;
            private readonly Stream stream;
            private readonly object writeLock = new object();
            public readonly string Path;
            public readonly Dictionary<string, string> Headers;
            public readonly BlockingCollection<Dictionary<string, object>> Received = new BlockingCollection<Dictionary<string, object>>();
            public int Pings;
            public bool IsOpen = true;

            public Session(TcpClient client, Stream stream, string path, Dictionary<string, string> headers)
            {
                this.client = client;
                this.stream = stream;
                Path = path;
                Headers = headers;
            }

            /// <summary>A value of the handshake (the code calls them cookies).</summary>
            public string Cookie(string name)
            {
                string value;
                return Headers.TryGetValue(name, out value) ? value : string.Empty;
            }

            public string User
            {
                get { return Cookie("username"); }
            }

            public void Send(string channel, object content, string bid)
            {
                Dictionary<string, object> frame = new Dictionary<string, object> { { "channel", channel }, { "content", content } };
                if (bid != null)
                    frame["bid"] = bid;
                Write(0x1, Encoding.UTF8.GetBytes(Json.Serialize(frame)));
            }

            /// <summary>The next frame from the computer that matches, or null after the time.</summary>
            public Dictionary<string, object> WaitFor(Func<Dictionary<string, object>, bool> match, int seconds)
            {
                Dictionary<string, object> frame;
                for (DateTime deadline = DateTime.Now.AddSeconds(seconds); Received.TryTake(out frame, Math.Max(0, (int)(deadline - DateTime.Now).TotalMilliseconds));)
                {
                    if (match(frame))
                        return frame;
                }
                return null;
            }

            public void Close(int code, string reason)
            {
                byte[] payload = new[] { (byte)(code >> 8), (byte)code }.Concat(Encoding.UTF8.GetBytes(reason)).ToArray();
                try { Write(0x8, payload); } catch (Exception) { }
                Thread.Sleep(200);
                Abort();
            }

            public void Abort()
            {
                IsOpen = false;
                try { client.Close(); } catch (Exception) { }
            }

            private void Write(int opcode, byte[] payload)
            {
                List<byte> frame = new List<byte> { (byte)(0x80 | opcode) };
                if (payload.Length < 126)
                    frame.Add((byte)payload.Length);
                else if (payload.Length <= ushort.MaxValue)
                    frame.AddRange(new[] { (byte)126, (byte)(payload.Length >> 8), (byte)payload.Length });
                else
                {
                    frame.Add(127);
                    for (int shift = 56; shift >= 0; shift -= 8)
                        frame.Add((byte)((long)payload.Length >> shift));
                }
                frame.AddRange(payload);
                lock (writeLock)
                {
                    stream.Write(frame.ToArray(), 0, frame.Count);
                    stream.Flush();
                }
            }

            private byte[] ReadExactly(int count)
            {
                byte[] buffer = new byte[count];
                for (int read = 0; read < count;)
                {
                    int n = stream.Read(buffer, read, count - read);
                    if (n <= 0)
                        throw new IOException("connection closed");
                    read += n;
                }
                return buffer;
            }

            /// <summary>Reads the computer's frames (masked, as clients send them) until it closes.</summary>
            public void Run()
            {
                List<byte> message = new List<byte>();
                try
                {
                    while (IsOpen)
                    {
                        byte[] start = ReadExactly(2);
                        int opcode = start[0] & 0x0F;
                        long length = start[1] & 0x7F;
                        if (length == 126)
                        {
                            byte[] ext = ReadExactly(2);
                            length = (ext[0] << 8) | ext[1];
                        }
                        else if (length == 127)
                            length = ReadExactly(8).Aggregate(0L, (value, b) => (value << 8) | b);
                        byte[] mask = (start[1] & 0x80) != 0 ? ReadExactly(4) : null;
                        byte[] payload = ReadExactly((int)length);
                        if (mask != null)
                            for (int i = 0; i < payload.Length; i++)
                                payload[i] ^= mask[i % 4];
                        if (opcode == 0x8)
                        {
                            try { Write(0x8, payload); } catch (Exception) { }
                            break;
                        }
                        if (opcode == 0x9)
                        {
                            Pings++;
                            Write(0xA, payload);
                            continue;
                        }
                        if (opcode == 0x1 || opcode == 0x0)
                        {
                            message.AddRange(payload);
                            if ((start[0] & 0x80) != 0)
                            {
                                string text = Encoding.UTF8.GetString(message.ToArray());
                                message.Clear();
                                try { Received.Add(Json.Deserialize<Dictionary<string, object>>(text)); }
                                catch (Exception) { Received.Add(new Dictionary<string, object> { { "text", text } }); }
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
                Abort();
            }
        }
    }
}
