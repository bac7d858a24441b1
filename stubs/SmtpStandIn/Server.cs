// Stand-in for the product's mail server, not the product's code: a small SMTP listener on
// 127.0.0.1 (EHLO/HELO, MAIL, RCPT, DATA, RSET, NOOP, QUIT; no authentication, no TLS) that stores
// each message it gets as <n>.eml in its folder. "SmtpStandIn.exe [port] [folder] [address]", default
// 25, "mail" beside the exe and 127.0.0.1 (another loopback address keeps port 25 free for others).
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SmtpStandIn
{
    public class Server : IDisposable
    {
        private TcpListener listener;
        public string Folder { get; private set; }

        public void Start(int port, string folder, string address = "127.0.0.1")
        {
            Folder = folder;
            Directory.CreateDirectory(folder);
            listener = new TcpListener(IPAddress.Parse(address), port);
            listener.Start();
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        TcpClient client = listener.AcceptTcpClient();
                        ThreadPool.QueueUserWorkItem(_ => Serve(client));
                    }
                }
                catch (Exception) { }
            }) { IsBackground = true }.Start();
        }

        private void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            using (var reader = new StreamReader(stream, Encoding.ASCII))
            using (var writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true })
            {
                writer.WriteLine("220 localhost SMTP stand-in");
                var message = new StringBuilder();
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    string command = line.Length < 4 ? line.ToUpperInvariant() : line.Substring(0, 4).ToUpperInvariant();
                    switch (command)
                    {
                        case "EHLO":
                        case "HELO":
                            writer.WriteLine("250 localhost");
                            break;
                        case "MAIL":
                            message.Clear();
                            message.AppendLine("X-Envelope-" + line);
                            writer.WriteLine("250 OK");
                            break;
                        case "RCPT":
                            message.AppendLine("X-Envelope-" + line);
                            writer.WriteLine("250 OK");
                            break;
                        case "DATA":
                            writer.WriteLine("354 End data with <CR><LF>.<CR><LF>");
                            while ((line = reader.ReadLine()) != null && line != ".")
                                message.AppendLine(line.StartsWith("..") ? line.Substring(1) : line);
                            Store(message.ToString());
                            writer.WriteLine("250 OK stored");
                            break;
                        case "QUIT":
                            writer.WriteLine("221 Bye");
                            return;
                        case "RSET":
                        case "NOOP":
                            writer.WriteLine("250 OK");
                            break;
                        default:
                            writer.WriteLine("502 Command not implemented");
                            break;
                    }
                }
            }
        }

        private void Store(string message)
        {
            lock (this)
            {
                int n = Directory.GetFiles(Folder, "*.eml").Length + 1;
                File.WriteAllText(Path.Combine(Folder, n + ".eml"), message);
                Console.WriteLine("SMTP stand-in: stored " + n + ".eml");
            }
        }

        public void Dispose()
        {
            listener.Stop();
        }

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 25;
            string folder = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "mail");
            string address = args.Length > 2 ? args[2] : "127.0.0.1";
            new Server().Start(port, folder, address);
            Console.WriteLine("SMTP stand-in on " + address + ":" + port + ", messages in " + folder);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
