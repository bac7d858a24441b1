// Stand-in for SQL Server (not Microsoft's code): serves one instance folder (Instance.cs) on a
// TCP port of this machine; clients name it as server "localhost,<port>".
using System;
using System.Threading;

namespace SqlServerStandIn
{
    public static class Program
    {
        private static TdsServer server;

        /// <summary>SqlServerStandIn.exe &lt;instance folder&gt; &lt;port&gt;</summary>
        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: SqlServerStandIn <instance folder> <port>");
                return 1;
            }
            Start(args[0], int.Parse(args[1]));
            Console.WriteLine("SQL Server stand-in: " + args[0] + " on localhost," + args[1]);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        public static void Start(string folder, int port)
        {
            server = new TdsServer(new Instance(folder), port);
            server.Start();
        }

        public static void Stop()
        {
            if (server != null)
                server.Stop();
        }
    }
}
