// Stand-in for Windows' net.exe, as the product runs it ("net start vmms", "net stop vmms"):
// starts or stops the Hyper-V stand-in's management service (HyperVStandIn.HyperVHost), the only
// service this machine has. Prints what net.exe prints; exit code 0 when done, 2 when the service
// was already in that state or is unknown, 1 for other commands.
using System;
using HyperVStandIn;

namespace NetCommand
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            string verb = args.Length == 2 ? args[0].ToLowerInvariant() : string.Empty;
            if (verb != "start" && verb != "stop")
            {
                Console.WriteLine("The syntax of this command is:\n\nNET START | STOP service");
                return 1;
            }
            return HyperVHost.ControlService(args[1], verb == "start", Console.Out);
        }
    }
}
