// Stand-in for a vSphere server's HTTPS endpoint (not the maker's code): a TLS listener on the
// inventory's address and port with a self-signed certificate kept in the inventory folder, so
// every process shows the same thumbprint. It answers any request with an empty page; the SDK
// calls themselves run in VimService. The first process to use the server starts it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Web.Services.Protocols;
using System.Xml;

namespace Vim25Api
{
    internal static class Endpoint
    {
        private static readonly HashSet<string> started = new HashSet<string>();

        // Reaches the server at the address and port (starting it here if no process has), or
        // throws as a client that cannot connect does.
        internal static void Connect(Inventory inventory, string address, int port)
        {
            if (inventory == null || !string.Equals(inventory.Definition.Address, address, StringComparison.OrdinalIgnoreCase) || inventory.Definition.Port != port)
                throw new WebException("Unable to connect to the remote server", WebExceptionStatus.ConnectFailure);
            Start(inventory, port);
            try
            {
                using (TcpClient client = new TcpClient(address, port))
                using (SslStream ssl = new SslStream(client.GetStream(), false, (s, c, ch, e) => true))
                    ssl.AuthenticateAsClient(address);
            }
            catch (Exception e)
            {
                throw new WebException("Unable to connect to the remote server", e, WebExceptionStatus.ConnectFailure, null);
            }
        }

        private static void Start(Inventory inventory, int port)
        {
            lock (started)
            {
                if (!started.Add(inventory.Root + ":" + port))
                    return;
                X509Certificate2 certificate = Certificate(inventory);
                foreach (IPAddress any in new[] { IPAddress.Any, IPAddress.IPv6Any })
                {
                    TcpListener listener = new TcpListener(any, port);
                    try
                    {
                        listener.Start();
                    }
                    catch (SocketException)
                    {
                        continue; // another process serves it, or the machine has no IPv6
                    }
                    new Thread(() => Serve(listener, certificate)) { IsBackground = true }.Start();
                }
            }
        }

        private static void Serve(TcpListener listener, X509Certificate2 certificate)
        {
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    try
                    {
                        using (client)
                        using (SslStream ssl = new SslStream(client.GetStream()))
                        {
                            ssl.AuthenticateAsServer(certificate);
                            StreamReader reader = new StreamReader(ssl, Encoding.ASCII);
                            string line = reader.ReadLine();
                            while (!string.IsNullOrEmpty(line))
                                line = reader.ReadLine();
                            byte[] answer = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
                            ssl.Write(answer, 0, answer.Length);
                        }
                    }
                    catch (Exception)
                    {
                        // a client that only checks the handshake closes early
                    }
                });
            }
        }

        // The server's certificate: made once, then read from server.pfx in the inventory folder.
        private static X509Certificate2 Certificate(Inventory inventory)
        {
            string file = Path.Combine(inventory.Root, "server.pfx");
            if (!File.Exists(file))
            {
                RSACryptoServiceProvider key = new RSACryptoServiceProvider(2048);
                Mono.Security.X509.X509CertificateBuilder builder = new Mono.Security.X509.X509CertificateBuilder(3);
                builder.SerialNumber = Guid.NewGuid().ToByteArray();
                builder.IssuerName = builder.SubjectName = "CN=" + inventory.Definition.Address;
                builder.NotBefore = DateTime.UtcNow.AddDays(-1);
                builder.NotAfter = DateTime.UtcNow.AddYears(10);
                builder.SubjectPublicKey = key;
                builder.Hash = "SHA256";
                Mono.Security.X509.PKCS12 pfx = new Mono.Security.X509.PKCS12();
                pfx.Password = string.Empty;
                pfx.AddCertificate(new Mono.Security.X509.X509Certificate(builder.Sign(key)));
                pfx.AddPkcs8ShroudedKeyBag(key);
                File.WriteAllBytes(file, pfx.GetBytes());
            }
            return new X509Certificate2(file, string.Empty);
        }
    }

    // SOAP faults as the SDK raises them: the fault's name as the code, its text as the message.
    internal static class Fault
    {
        internal static SoapException Of(string name, string message)
        {
            return new SoapException(message, new XmlQualifiedName(name, "urn:vim25"));
        }
    }
}
