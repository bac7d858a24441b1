using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using GarviNix.TCP;
using Xunit;

namespace WpfApp.Tests
{
    /// <summary>
    /// Job 9, the proxy (and the error report): the shell's command starts the WPF tray (id_tray.exe,
    /// beside the program) on its window, which its start opens without a fault; the tray registers
    /// at the service, which hands its sign-in on to the program.
    /// </summary>
    [Collection("WpfApp")]
    public class TrayStartTests
    {
        private readonly AppFixture app;

        public TrayStartTests(AppFixture app)
        {
            this.app = app;
        }

        [Theory]
        [InlineData("proxytab")]
        [InlineData("senderr")]
        public void The_proxy_and_error_report_commands_start_the_tray_on_their_window(string argument)
        {
            BriveDor.ViewModels.ShellViewModel shell = app.Shell;
            string user = app.Common("UserName");
            string trace = (app.CommonFolder + "Trace\\TrayTrace.txt").Replace('\\', '/');
            long traced = File.Exists(trace) ? new FileInfo(trace).Length : 0;
            bool registered = false;
            MessageReceivedEventHandler fromTray = (sender, message) => registered |= message is TCPCommand && ((TCPCommand)message).Command == Commands.UPDATEUSERNAME && message.Contents == user;
            TCPClientWrapper.Instance.MessageReceived += fromTray;
            // Mono takes its own WindowsBase before the program's: the tray finds the WPF stand-ins
            // beside it through MONO_PATH. The program's folder ends in a separator, as a program's
            // own does (the test host's does not).
            Environment.SetEnvironmentVariable("MONO_PATH", AppDomain.CurrentDomain.BaseDirectory);
            Client.Utility.UserDetails details = Client.Utility.UserDetails.GetUserDetailsObj();
            string programFolder = details.sEXEPath;
            details.sEXEPath = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/') + "/\\";
            try
            {
                app.OnUi(() => (argument == "proxytab" ? shell.OpenProxyServerCommand : shell.SendErrorReportCommand).Execute(null));
                AppFixture.WaitUntil(() => registered, 90);
                Assert.Single(Trays(), tray => tray.Value.EndsWith("id_tray.exe " + argument + " "));
                const string started = "Tray constructor execution finished";
                AppFixture.WaitUntil(() => TraceSince(trace, traced).Contains(started), 30);
                string start = TraceSince(trace, traced);
                Assert.DoesNotContain("Error in", start.Substring(0, start.IndexOf(started)));
            }
            finally
            {
                TCPClientWrapper.Instance.MessageReceived -= fromTray;
                details.sEXEPath = programFolder;
                foreach (var tray in Trays())
                    Process.GetProcessById(tray.Key).Kill();
            }
        }

        /// <summary>The trays started from this folder, with their command lines.</summary>
        private static Dictionary<int, string> Trays()
        {
            return Process.GetProcessesByName("mono").Concat(Process.GetProcessesByName("mono-sgen"))
                .Select(p => new { p.Id, Line = CommandLine(p.Id) })
                .Where(p => p.Line.Contains(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/')) && p.Line.Contains("id_tray.exe"))
                .ToDictionary(p => p.Id, p => p.Line);
        }

        private static string CommandLine(int process)
        {
            try
            {
                return File.ReadAllText("/proc/" + process + "/cmdline").Replace('\0', ' ');
            }
            catch (IOException)
            {
                return string.Empty; // ended meanwhile
            }
        }

        private static string TraceSince(string trace, long length)
        {
            using (FileStream stream = new FileStream(trace, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                stream.Seek(length, SeekOrigin.Begin);
                return new StreamReader(stream).ReadToEnd();
            }
        }
    }
}
