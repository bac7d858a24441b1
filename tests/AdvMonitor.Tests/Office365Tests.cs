using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using GarviNix.TCP;
using GarviNix.Utility;
using Xunit;

namespace AdvMonitor.Tests
{
    /// <summary>
    /// An Office 365 mailbox backed up by the service through the Graph helper and the
    /// Office 365 library (stand-ins over a local tenant), then restored into the mailbox through
    /// the service's Office 365 restore, asked over TCP as the restore screen asks it.
    /// </summary>
    [Collection("Service")]
    public class Office365Tests
    {
        private const string Mailbox = "alice@contoso.example", Tenant = "contoso-tenant";
        private readonly ServiceFixture service;

        public Office365Tests(ServiceFixture service) { this.service = service; }

        [Fact]
        public void Mailbox_is_exported_to_an_ofl_file_and_restored_from_it()
        {
            string store = Path.Combine(service.Work, "tenant"), mail = Path.Combine(store, Mailbox, "Inbox", "welcome.eml");
            Directory.CreateDirectory(Path.GetDirectoryName(mail));
            File.WriteAllText(mail, "Subject: welcome");
            Environment.SetEnvironmentVariable("OFFICE365_STANDIN_STORE", store);
            // What the Office 365 sign-in screen leaves for the service.
            File.WriteAllText(ServiceFixture.Native(service.CommonFolder + "tenant.txt"), Tenant);
            File.WriteAllText(ServiceFixture.Native(service.CommonFolder + "user.txt"), "admin@contoso.example");
            string backup = Path.Combine(service.Work, "o365");
            service.SaveSet("IDOffice365Bkset", "Server=\r\nUsername=admin@contoso.example\r\nPassword=" + Util.EncryptPwd("tenant=" + Tenant) +
                "\r\nLocalPath=" + backup + "\r\nSelectAll=0\r\n" + Mailbox);

            string status = service.Request("-", "IDOffice365Bkset", ServiceFixture.TermFile, "Office 365", "0");

            Assert.Equal(Constants.ADMBKPRUNNING, status);
            string mailboxBackup = Path.Combine(backup, Mailbox);
            Assert.True(File.Exists(Path.Combine(mailboxBackup, "0001.ofl")));
            string ini = File.ReadAllText(Path.Combine(mailboxBackup, "backup.ini"));
            Assert.Contains("Filepath=#\\0001.ofl", ini);
            Assert.Contains("Count=1", ini);

            File.Delete(mail);
            AdvanceBackupResponse response = RestoreThroughService(new List<string> { "RestoreToOffice365", Mailbox, mailboxBackup });

            Assert.True(response.IsSuccess);
            Assert.Equal("Subject: welcome", File.ReadAllText(mail));
        }

        /// <summary>
        /// The restore runs in the service started as its own program from this folder (its
        /// program folder must hold the identity library the restore checks for).
        /// </summary>
        private AdvanceBackupResponse RestoreThroughService(List<string> arguments)
        {
            string before = service.Settings.ReadPortFromIni();
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BriveDorService.exe") + "\" /console")
            { UseShellExecute = false, RedirectStandardOutput = true };
            // A temporary folder of its own: its file writer pipe there leaves the pipe of the
            // service in this process in place (a pipe is a socket file of that folder).
            string temp = Path.Combine(service.Work, "tmp");
            Directory.CreateDirectory(temp);
            start.EnvironmentVariables["TMPDIR"] = temp;
            using (Process program = Process.Start(start))
            {
                try
                {
                    string port = before;
                    for (DateTime deadline = DateTime.Now.AddSeconds(30); port == before && DateTime.Now < deadline; Thread.Sleep(200))
                        port = service.Settings.ReadPortFromIni();
                    TCPClient client = ServiceFixture.Connect(int.Parse(port));
                    try
                    {
                        BlockingCollection<AdvanceBackupResponse> responses = new BlockingCollection<AdvanceBackupResponse>();
                        client.MessageReceived += (sender, message) => { if (message is AdvanceBackupResponse) responses.Add((AdvanceBackupResponse)message); };
                        client.SendMessage(new Office365Restore(arguments, "admin@contoso.example", "tenant=" + Tenant));
                        AdvanceBackupResponse response;
                        Assert.True(responses.TryTake(out response, TimeSpan.FromSeconds(60)));
                        return response;
                    }
                    finally
                    {
                        client.StopListening();
                    }
                }
                finally
                {
                    program.Kill();
                    service.Settings.WritePortToIni(before);
                }
            }
        }
    }
}
