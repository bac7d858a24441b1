using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using BrimeRel;
using GarviNix;
using GarviNix.NamedPipes;
using GarviNix.Scheduler;
using GarviNix.TCP;
using GarviNix.Utility;
using GarviNix.Utility.SendMail;
using Xunit;

namespace Service.Tests
{
    /// <summary>
    /// The service's jobs, each reached as the programs reach it: the local TCP link, the file
    /// writer pipe, the account's sign-in, the e-mail report and the daily archive clean-up.
    /// </summary>
    [Collection("Service")]
    public class ServiceJobsTests
    {
        private readonly ServiceFixture service;

        public ServiceJobsTests(ServiceFixture service)
        {
            this.service = service;
        }

        private static T Next<T>(BlockingCollection<TCPMessage> received, Func<T, bool> match, int milliseconds) where T : TCPMessage
        {
            TCPMessage message;
            for (DateTime deadline = DateTime.Now.AddMilliseconds(milliseconds); received.TryTake(out message, Math.Max(0, (int)(deadline - DateTime.Now).TotalMilliseconds));)
            {
                T typed = message as T;
                if (typed != null && match(typed))
                    return typed;
            }
            return null;
        }

        [Fact]
        public void AClientRegistersGetsItsCommandsAnsweredAndSeesProgressAndResults()
        {
            TCPClient client = TCPClientWrapper.Instance;
            BlockingCollection<TCPMessage> received = new BlockingCollection<TCPMessage>();
            client.MessageReceived += (sender, message) => received.Add(message);
            try
            {
                // As the client program does once connected: register, name its user, test the service.
                TCPCommand echo = null;
                for (DateTime deadline = DateTime.Now.AddSeconds(30); echo == null && DateTime.Now < deadline;)
                {
                    client.SendMessage(new TCPCommand(Commands.PROCESSNAME, "MAINUI"));
                    client.SendMessage(new LoginCommand(false, service.User, service.User));
                    client.SendMessage(new TCPCommand(Commands.SERVERTEST, "alive at 10:00"));
                    echo = Next<TCPCommand>(received, command => command.Command == Commands.SERVERTEST, 1000);
                }
                Assert.NotNull(echo);
                Assert.Equal("alive at 10:00", echo.Contents);

                TCPIP.Instance.SendMessage(new ProgressResponse(string.Empty, "<progress percent=\"40\"/>", OpType.InteractiveBackup, service.User, "int-service"));
                ProgressResponse progress = Next<ProgressResponse>(received, p => !p.IsCached, 10000);
                Assert.NotNull(progress);
                Assert.Equal("<progress percent=\"40\"/>", progress.Contents);

                client.SendMessage(new TCPCommand(Commands.GetLastInteractiveProgress, service.User));
                ProgressResponse cached = Next<ProgressResponse>(received, p => p.IsCached, 10000);
                Assert.NotNull(cached);
                Assert.Equal(OpType.InteractiveBackup, cached.OpType);

                TCPIP.Instance.SendMessage(new BackupRestoreResult(true, string.Empty, "session.txt", "Backup", false, false, service.User));
                BackupRestoreResult result = Next<BackupRestoreResult>(received, r => true, 10000);
                Assert.NotNull(result);
                Assert.True(result.Result);
            }
            finally
            {
                client.StopListening();
            }
        }

        /// <summary>"mono BriveDor.exe ..." started in folder (the service's for the product's program).</summary>
        private int RunProgram(string folder, params string[] args)
        {
            ProcessStartInfo start = new ProcessStartInfo("mono", "BriveDor.exe " + string.Join(" ", args.Select(arg => "\"" + arg + "\"")))
                { UseShellExecute = false, WorkingDirectory = folder };
            start.EnvironmentVariables["MONO_PATH"] = AppDomain.CurrentDomain.BaseDirectory;
            using (Process program = Process.Start(start))
            {
                program.WaitForExit(60000);
                return program.ExitCode;
            }
        }

        [Fact]
        public void AProductProgramsWritesLandOnDiskAndOtherCallersAreRefused()
        {
            string folder = service.UserFolder(service.User).TrimEnd('\\');
            string file = folder.Replace('\\', '/') + "/pipe-note.txt";
            Assert.Equal(0, RunProgram(AppDomain.CurrentDomain.BaseDirectory, "WriteFile", "FilePath=" + folder, "FileNamePart=pipe-note.txt", "Data=written by the service"));
            Assert.Equal("written by the service", File.ReadAllText(file));

            string ini = ServiceFixture.R("IBWINSERVERINI");
            Assert.Equal(0, RunProgram(AppDomain.CurrentDomain.BaseDirectory, "WriteIni", "FolderPath=" + folder, "FileName=" + ini, "Section=" + ServiceFixture.R("ELMERAIDRIVE"), "Key=PIPEKEY", "Value=42"));
            string value = string.Empty;
            service.Settings.ReadUserProfile(folder + "\\", ini, ServiceFixture.R("ELMERAIDRIVE"), "PIPEKEY", ref value);
            Assert.Equal("42", value);
            // An ini outside the data folder is not written, and the program hears so.
            Assert.Equal(1, RunProgram(AppDomain.CurrentDomain.BaseDirectory, "WriteIni", "FolderPath=" + Path.GetTempPath(), "FileName=" + ini, "Section=" + ServiceFixture.R("ELMERAIDRIVE"), "Key=PIPEKEY", "Value=42"));

            // The test host is no program of the product: the service does not take its message.
            FileWriterPipeClient.Instance.Initialize(string.Empty);
            Assert.Null(FileWriterPipeClient.Instance.Query(new FileWriterMessage
            {
                Command = FileWriterCommand.WriteFile, FilePath = folder, FileNamePart = "refused.txt", Data = "x"
            }));
            Assert.False(File.Exists(folder.Replace('\\', '/') + "/refused.txt"));

            // A program of the same name started from its own folder is not the product's.
            string foreign = Path.Combine(Path.GetTempPath(), "foreign-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(foreign);
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BriveDor.exe"), Path.Combine(foreign, "BriveDor.exe"));
            Assert.Equal(1, RunProgram(foreign, "WriteFile", "FilePath=" + folder, "FileNamePart=foreign.txt", "Data=x"));
            Assert.False(File.Exists(folder.Replace('\\', '/') + "/foreign.txt"));
            Directory.Delete(foreign, true);
        }

        [Fact]
        public void AFirstSignInOfTheStoredAccountGetsTheDefaultSetAndSchedule()
        {
            string user = service.NewAccount(null);
            service.StoreAccount(user, ServiceFixture.Password, string.Empty);
            try
            {
                Assert.True(BriveDorService.SignIn());
                Assert.Equal("1", service.Common("Loggedin"));

                List<string> items = new List<string>();
                service.Settings.GetBackupSetContent("Default BackupSet_" + service.Profile, user, ref items);
                Assert.Equal(new[] { Path.GetDirectoryName(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile)) }, items);

                SchBackup schedules = new SchBackup(service.AppPath, service.ExePath);
                GlobalType.Scheduledval first = new GlobalType.Scheduledval();
                int count = 0;
                schedules.LoadSchData(ref first, true, false, false, ref count);
                GlobalType.Scheduledval daily = schedules.m_schlist.Single(record => record.username == user);
                Assert.Equal("Default BackupSet_" + service.Profile, daily.BackupsetName);
                Assert.Equal("1234567", daily.ScheduledForDay);

                // Signed out (Disconnect, Switch User), the account stays signed out at the
                // service's start: its set and schedule as they were.
                service.Settings.WriteBackupSetContent("Default BackupSet_" + service.Profile, user, new[] { "/srv/reports" });
                string schedule = File.ReadAllText((service.CommonFolder + ServiceFixture.R("schDataFile")).Replace('\\', '/'));
                service.StoreAccount(user, ServiceFixture.Password, "0");
                Assert.False(BriveDorService.SignIn());
                Assert.Equal("0", service.Common("Loggedin"));
                service.Settings.GetBackupSetContent("Default BackupSet_" + service.Profile, user, ref items);
                Assert.Equal(new[] { "/srv/reports" }, items);
                Assert.Equal(schedule, File.ReadAllText((service.CommonFolder + ServiceFixture.R("schDataFile")).Replace('\\', '/')));
            }
            finally
            {
                service.StoreAccount(service.User, ServiceFixture.Password, "1");
            }
        }

        private string TraceSince(long position)
        {
            string trace = (service.CommonFolder + "Trace\\" + ServiceFixture.R("TraceFileName")).Replace('\\', '/');
            using (FileStream stream = new FileStream(trace, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                stream.Position = Math.Min(position, stream.Length);
                return new StreamReader(stream).ReadToEnd();
            }
        }

        [Fact]
        public void AWrongPasswordAndACancelledAccountFailWithTheCodesMessages()
        {
            string trace = (service.CommonFolder + "Trace\\" + ServiceFixture.R("TraceFileName")).Replace('\\', '/');
            try
            {
                long position = new FileInfo(trace).Length;
                service.StoreAccount(service.User, "wrong", "1");
                Assert.False(BriveDorService.SignIn());
                Assert.Contains("Login.ConnectServer: MSG_UNABLE_CONMSG_EVS_LOGIN_ERR_USER_PWD", TraceSince(position));

                position = new FileInfo(trace).Length;
                string cancelled = service.NewAccount("cancelled");
                service.StoreAccount(cancelled, ServiceFixture.Password, "1");
                Assert.False(BriveDorService.SignIn());
                Assert.Contains("Login.ConnectServer: Unable to connect to the server. Reason: Device has been cancelled.", TraceSince(position));
            }
            finally
            {
                service.StoreAccount(service.User, ServiceFixture.Password, "1");
            }
        }

        [Fact]
        public void TheReportAfterAJobReachesTheNotifyPageForEachAddress()
        {
            SendMail mail = new SendMail(service.AppPath, service.ExePath);
            Assert.True(mail.SendEMail("owner@example.com;admin@example.com", service.User, "Default BackupSet", DateTime.Now.ToString(), string.Empty, true,
                DateTime.Now.AddMinutes(-5).ToString(), DateTime.Now.ToString(), "schbackup", false));

            foreach (string address in new[] { "owner@example.com", "admin@example.com" })
            {
                Dictionary<string, string> report = service.WaitFor("mail.reports", form => form["EMAIL"] == address, 10);
                Assert.NotNull(report);
                Assert.StartsWith("Backup Status Report [" + service.User + "]", report["SUBJECT"]);
                Assert.Contains("'Default BackupSet'", report["CONTENT"]);
            }
        }

        [Fact]
        public void TheDailyArchiveCleanupStartedWithTheServiceRunsForTheAccount()
        {
            // AutoSync's first pass comes 20 s after the start; it signs each account with the
            // clean-up on (AUTOSYNC) in before looking for files to remove.
            int seconds = 60 - (int)(DateTime.Now - service.Started).TotalSeconds;
            Assert.NotNull(service.WaitFor("signins", form => form["from"] == "ArchiveCleanup" && form["uname"] == service.User, Math.Max(seconds, 5)));
        }
    }
}
