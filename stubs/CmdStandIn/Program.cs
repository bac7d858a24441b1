// Stand-in for Windows' cmd.exe, as the product runs it (GarviNix Util.RestartApp:
// cmd /C ping 127.0.0.1 -n 2 && "<program>"), not Microsoft's code: after /C (or /K) come commands
// joined by &&, each run when the one before succeeded. "ping <host> -n <count>" sends count echo
// requests a second apart (the usual way to wait on Windows); any other command starts the program
// it names with the rest as its arguments and waits for it, except the last, which is left running
// as cmd leaves a window program it starts. The exit code is that of the last command run.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;

namespace CmdStandIn
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            int start = Array.FindIndex(args, a => a.Equals("/C", StringComparison.OrdinalIgnoreCase) || a.Equals("/K", StringComparison.OrdinalIgnoreCase));
            List<List<string>> commands = new List<List<string>> { new List<string>() };
            foreach (string arg in args.Skip(start + 1))
            {
                if (arg == "&&")
                    commands.Add(new List<string>());
                else
                    commands[commands.Count - 1].Add(arg);
            }
            int code = 0;
            for (int i = 0; i < commands.Count && code == 0; i++)
            {
                if (commands[i].Count == 0)
                    continue;
                try
                {
                    code = commands[i][0].Equals("ping", StringComparison.OrdinalIgnoreCase) ? Ping(commands[i]) : Run(commands[i], i == commands.Count - 1);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine("'" + commands[i][0] + "' is not recognized as an internal or external command: " + ex.Message);
                    code = 1;
                }
            }
            return code;
        }

        private static int Ping(List<string> command)
        {
            string host = command.Skip(1).FirstOrDefault(a => !a.StartsWith("-")) ?? "127.0.0.1";
            int index = command.FindIndex(a => a.Equals("-n", StringComparison.OrdinalIgnoreCase));
            int count = index > 0 && index + 1 < command.Count ? int.Parse(command[index + 1]) : 4;
            int received = 0;
            using (Ping ping = new Ping())
            {
                for (int i = 0; i < count; i++)
                {
                    if (i > 0)
                        Thread.Sleep(1000);
                    try
                    {
                        if (ping.Send(host, 1000).Status == IPStatus.Success)
                            received++;
                    }
                    catch (PingException)
                    {
                    }
                    Console.WriteLine("Reply from " + host);
                }
            }
            return received > 0 ? 0 : 1;
        }

        private static int Run(List<string> command, bool last)
        {
            string arguments = string.Join(" ", command.Skip(1).Select(a => a.Contains(" ") ? "\"" + a + "\"" : a));
            using (Process process = Process.Start(new ProcessStartInfo(command[0], arguments) { UseShellExecute = false }))
            {
                if (last)
                    return 0;
                process.WaitForExit();
                return process.ExitCode;
            }
        }
    }
}
