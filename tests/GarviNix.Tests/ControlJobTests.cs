using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using GarviNix.AppResource;
using GarviNix.TCP;
using GarviNix.Utility;
using Xunit;

namespace GarviNix.Tests
{
    /// <summary>
    /// A running job held, let go and stopped the way the clients do it: the pause setting the
    /// job turns into the engine's bandwidth file, the terminate file, and the CPU throttle
    /// command to the service.
    /// </summary>
    [Collection("Service")]
    public class ControlJobTests
    {
        private readonly ServiceHarness service;

        public ControlJobTests(ServiceHarness service)
        {
            this.service = service;
        }

        private void SetPause(Account account, bool paused)
        {
            service.Util.WriteUserProfile(Util.GetLocalPath() + "IBCOMMON\\" + account.User + "\\", "IBWinServer.ini", ServiceHarness.Section, "PAUSEBACKUP", paused ? "1" : "0");
        }

        /// <summary>
        /// A set long enough for the job to be held while it runs: the pause setting is read
        /// every few hundred milliseconds, the engines take the files a thousand at a time.
        /// </summary>
        private GlobalType.StructParams LongBackup(Account account, out string last)
        {
            last = null;
            for (int i = 0; i < 3000; i++)
                last = account.Write("many/f" + i.ToString("D4") + ".txt", i.ToString());
            account.DefineSet(account.DefaultSet, BackupSetType.Default, account.Source);
            return account.Job("Backup", account.DefaultSet, account.SetFile(account.DefaultSet), "/");
        }

        private int StoredCount(Account account)
        {
            string folder = account.Stored(Path.Combine(account.Source, "many"));
            return Directory.Exists(folder) ? Directory.GetFiles(folder).Length : 0;
        }

        /// <summary>
        /// Sends the job and returns what came until the client was told it is held (the
        /// bandwidth value -1 the job gives the engine).
        /// </summary>
        private List<TCPMessage> StartHeld(GlobalType.StructParams job)
        {
            service.Drain();
            service.Send(new ApplicationCommand("MAINUI", ApplicationCommands.Backup, new CommandBuilder(job).ToString(), Process.GetCurrentProcess().Id, job.sBksetName));
            List<TCPMessage> early = new List<TCPMessage>();
            for (DateTime deadline = DateTime.Now.AddSeconds(60); !early.OfType<ProgressResponse>().Any(p => p.Contents == (int)ProgressType.BackupBandwidthThrottle + "::-1"); Thread.Sleep(200))
            {
                Assert.True(DateTime.Now < deadline, "not held: " + string.Join(", ", early.Select(m => m.Contents)));
                early.AddRange(service.Take());
            }
            return early;
        }

        [Fact]
        public void APausedBackupWaitsAndGoesOnWhenResumedUnderTheCpuLimit()
        {
            Account account = service.SignIn();
            string last;
            GlobalType.StructParams job = LongBackup(account, out last);
            SetPause(account, true);
            try
            {
                List<TCPMessage> early = StartHeld(job);
                Assert.DoesNotContain(early, m => m is BackupRestoreResult);
                Thread.Sleep(1000);
                int held = StoredCount(account);
                Thread.Sleep(2000);
                Assert.Equal(held, StoredCount(account));
                Assert.True(held < 3000);

                // The throttle reaches the engine's process while it waits.
                List<int> engines = ServiceHarness.EngineProcesses();
                Assert.NotEmpty(engines);
                service.Send(new ThrottleCPUUsageCommand(30));
                Thread.Sleep(1000);
                Assert.Contains(engines, pid => Nice(pid) > 0);
            }
            finally
            {
                SetPause(account, false);
                service.Send(new ThrottleCPUUsageCommand(100));
            }

            BackupRestoreResult result = (BackupRestoreResult)service.Collect(TimeSpan.FromSeconds(120)).Last();
            Assert.True(result.Result, result.Errors);
            Assert.Equal(3000, StoredCount(account));
        }

        [Fact]
        public void AStoppedBackupEndsAsCancelledByTheUser()
        {
            Account account = service.SignIn();
            string last;
            GlobalType.StructParams job = LongBackup(account, out last);
            SetPause(account, true);
            string terminate = (Util.GetLocalPath() + job.sCLUCloseFile).Replace('\\', Path.DirectorySeparatorChar);
            try
            {
                StartHeld(job);
                File.WriteAllText(terminate, "3");

                BackupRestoreResult result = (BackupRestoreResult)service.Collect(TimeSpan.FromSeconds(60)).Last();

                Assert.False(result.Result);
                Assert.Equal(MKeys.MSG_LOG_OP_CANCELLED_BY_USER, result.Errors);
                Assert.False(File.Exists(account.Stored(last)));
            }
            finally
            {
                SetPause(account, false);
                File.Delete(terminate);
            }
        }

        /// <summary>The nice value of a process (field 19 of /proc/pid/stat).</summary>
        private static int Nice(int pid)
        {
            try
            {
                string stat = File.ReadAllText("/proc/" + pid + "/stat");
                return int.Parse(stat.Substring(stat.LastIndexOf(')') + 2).Split(' ')[16]);
            }
            catch (IOException)
            {
                return 0;
            }
        }
    }
}
