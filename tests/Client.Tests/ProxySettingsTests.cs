using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Client.Forms;
using Client.Utility;
using GarviNix.AppResource;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The proxy: saved in the common settings' Proxy section by the proxy page
    /// the sign-in panel's "Proxy Settings" opens (the tray's preferences), it carries the
    /// client's calls to the cloud.
    /// </summary>
    [Collection("Client")]
    public class ProxySettingsTests
    {
        private readonly ClientFixture client;

        public ProxySettingsTests(ClientFixture client)
        {
            this.client = client;
            client.SetCommon("UserName", string.Empty);
            client.SetCommon("Loggedin", "0");
            UserDetails.GetUserDetailsObj().bLogedin = false;
        }

        /// <summary>A plain HTTP proxy: it notes each request line and hands the request to the cloud stand-in.</summary>
        private sealed class Relay : IDisposable
        {
            private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            private readonly int cloud;
            public readonly List<string> Requests = new List<string>();

            public Relay(int cloud)
            {
                this.cloud = cloud;
                listener.Start();
                new Thread(() =>
                {
                    try
                    {
                        while (true)
                        {
                            TcpClient browser = listener.AcceptTcpClient();
                            ThreadPool.QueueUserWorkItem(_ => Serve(browser));
                        }
                    }
                    catch (Exception) { }
                }) { IsBackground = true }.Start();
            }

            public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

            private void Serve(TcpClient browser)
            {
                try
                {
                    using (browser)
                    using (NetworkStream from = browser.GetStream())
                    {
                        List<string> head = new List<string>();
                        for (string line; (line = ReadLine(from)).Length > 0;)
                            head.Add(line);
                        lock (Requests)
                            Requests.Add(head[0]);
                        int length = head.Where(h => h.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase)).Select(h => int.Parse(h.Substring(15).Trim())).FirstOrDefault();
                        string[] parts = head[0].Split(' ');
                        string request = parts[0] + " " + new Uri(parts[1]).PathAndQuery + " HTTP/1.1\r\nHost: 127.0.0.1:" + cloud + "\r\nConnection: close\r\n"
                            + string.Concat(head.Skip(1).Where(h => !new[] { "Host:", "Connection:", "Proxy-Connection:", "Expect:" }.Any(n => h.StartsWith(n, StringComparison.OrdinalIgnoreCase))).Select(h => h + "\r\n")) + "\r\n";
                        using (TcpClient server = new TcpClient("127.0.0.1", cloud))
                        using (NetworkStream to = server.GetStream())
                        {
                            byte[] bytes = Encoding.ASCII.GetBytes(request);
                            to.Write(bytes, 0, bytes.Length);
                            byte[] body = new byte[length];
                            for (int read = 0; read < length;)
                                read += from.Read(body, read, length - read);
                            to.Write(body, 0, length);
                            to.CopyTo(from);
                        }
                    }
                }
                catch (Exception) { }
            }

            private static string ReadLine(Stream stream)
            {
                StringBuilder line = new StringBuilder();
                for (int c; (c = stream.ReadByte()) >= 0 && c != '\n';)
                    if (c != '\r')
                        line.Append((char)c);
                return line.ToString();
            }

            public void Dispose()
            {
                listener.Stop();
            }
        }

        [Fact]
        public void The_saved_proxy_carries_the_sign_in_to_the_account_server()
        {
            string user = client.NewAccount();
            string overrides = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ResourceDictionary.Resources.OVERRIDE_FILE);
            string kept = File.ReadAllText(overrides);
            string ini = ClientFixture.R("IBWINIDRIVEINI");
            using (Relay proxy = new Relay(client.Cloud.Port))
            {
                try
                {
                    // As the proxy page saves it; the account server named by a host name, as the
                    // product names it (an address of this machine goes round any proxy).
                    client.Settings.WriteUserProfile(client.CommonFolder, ini, "Proxy", "ProxyType", "Manual");
                    client.Settings.WriteUserProfile(client.CommonFolder, ini, "Proxy", "ProxyName", "127.0.0.1");
                    client.Settings.WriteUserProfile(client.CommonFolder, ini, "Proxy", "ProxyPort", proxy.Port.ToString());
                    File.AppendAllText(overrides, "ServerName=http://cloud.proxy-test:" + client.Cloud.Port + "\n");
                    ResourceDictionary.Resources.LoadResources((int)ProductApplications.Brivedor);
                    using (Main_UI window = client.OpenWindow(string.Empty))
                    {
                        string shot = Environment.GetEnvironmentVariable("CLIENT_TESTS_SHOT");
                        if (shot != null)
                            Process.Start("import", "-window root -display " + Environment.GetEnvironmentVariable("DISPLAY") + " " + shot).WaitForExit();
                        FirstSignInTests.SignIn(window, user);
                    }
                    lock (proxy.Requests)
                        Assert.Contains(proxy.Requests, line => line.StartsWith("POST http://cloud.proxy-test:" + client.Cloud.Port + "/"));
                }
                finally
                {
                    client.Settings.WriteUserProfile(client.CommonFolder, ini, "Proxy", "ProxyType", "No Proxy");
                    File.WriteAllText(overrides, kept);
                    ResourceDictionary.Resources.LoadResources((int)ProductApplications.Brivedor);
                }
            }
        }
    }
}
