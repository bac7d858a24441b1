using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using GarviNix.AppResource;
using GarviNix.LDB;
using GarviNix.TCP;
using GarviNix.Utility;
using GarviNix.Utility.SendMail;
using Newtonsoft.Json;
using Xunit;

namespace GarviNix.Tests
{
    /// <summary>
    /// Backups sent to the service as the client sends them (ApplicationCommand Backup with the
    /// job's command XML), run by its job classes against the engine stand-in.
    /// </summary>
    [Collection("Service")]
    public class BackupJobTests
    {
        private readonly ServiceHarness service;

        public BackupJobTests(ServiceHarness service)
        {
            this.service = service;
        }

        private static string ExcludeFile
        {
            get { return (Util.GetLocalPath() + "IBCOMMON\\ExcludeItems.json").Replace('\\', Path.DirectorySeparatorChar); }
        }

        /// <summary>
        /// Adds items to the user's exclude list, as the settings screen saves it, and tells the
        /// service to read it again; returns what to put back.
        /// </summary>
        private string Exclude(params string[] items)
        {
            string before = File.Exists(ExcludeFile) ? File.ReadAllText(ExcludeFile) : null;
            Dictionary<string, HashSet<string>> groups = before == null ? new Dictionary<string, HashSet<string>>()
                : JsonConvert.DeserializeObject<Dictionary<string, HashSet<string>>>(before);
            if (!groups.ContainsKey("UserExcludedItems"))
                groups["UserExcludedItems"] = new HashSet<string>();
            groups["UserExcludedItems"].UnionWith(items);
            File.WriteAllText(ExcludeFile, JsonConvert.SerializeObject(groups));
            service.Send(new TCPCommand(Commands.RefreshExcludeList, string.Empty));
            System.Threading.Thread.Sleep(500);
            return before;
        }

        private void RestoreExcludes(string before)
        {
            if (before == null)
                File.Delete(ExcludeFile);
            else
                File.WriteAllText(ExcludeFile, before);
            service.Send(new TCPCommand(Commands.RefreshExcludeList, string.Empty));
        }

        [Fact]
        public void OnlineBackupStoresTheSetWithoutExclusionsRecordsItAndReportsIt()
        {
            Account account = service.SignIn();
            for (int i = 0; i < 12; i++)
                account.Write("docs/file" + i + ".txt", "content " + i);
            string skippedByName = account.Write("docs/notes.sjskip", "not this");
            string skippedFolder = account.Write("cache/tmp.txt", "nor this");
            account.DefineSet(account.DefaultSet, BackupSetType.Default, account.Source);

            string excludes = Exclude("*.sjskip", Path.Combine(account.Source, "cache"));
            List<TCPMessage> messages;
            GlobalType.StructParams job = account.Job("Backup", account.DefaultSet, account.SetFile(account.DefaultSet), "/");
            try
            {
                messages = service.Run(ApplicationCommands.Backup, job);
            }
            finally
            {
                RestoreExcludes(excludes);
            }

            BackupRestoreResult result = (BackupRestoreResult)messages.Last();
            Assert.True(result.Result, result.Errors);
            Assert.Equal(account.User, result.UserName);
            Assert.Equal("0", Setting(account, "Notify_Err"));
            for (int i = 0; i < 12; i++)
            {
                string source = Path.Combine(account.Source, "docs", "file" + i + ".txt");
                Assert.Equal(File.ReadAllText(source), File.ReadAllText(account.Stored(source)));
            }
            Assert.False(File.Exists(account.Stored(skippedByName)));
            Assert.False(File.Exists(account.Stored(skippedFolder)));

            // The client saw the files go by.
            Assert.Contains(messages.OfType<ProgressResponse>(), p => p.UserName == account.User && p.Contents.StartsWith((int)ProgressType.BACKUP + "::") && p.Contents.Contains("file"));

            // The local database holds the backed-up files.
            EVSLDBOPerations db = EVSLDBOPerations.GetLDBObject(Util.GetLocalPath(), AppDomain.CurrentDomain.BaseDirectory, service.Profile);
            Assert.True(db.DB_InitializeDB(Util.GetLocalPath(), account.User, DedupUtility.DBOpType.MAINDB));
            try
            {
                long count, size;
                Assert.True(db.GetBackupSetSummary(account.DefaultSet, out count, out size));
                Assert.Equal(12, count);
            }
            finally
            {
                db.DB_UnInitializeDB();
            }
            Assert.Contains("file0.txt", account.SessionLog(job));

            // The e-mail report of the run reaches the report page.
            Assert.True(new SendMail(Util.GetLocalPath(), AppDomain.CurrentDomain.BaseDirectory)
                .SendEMail("owner@example.com", account.User, account.DefaultSet, "", "", true, "", "", "backup", false));
            Dictionary<string, string> report = service.Cloud.Get<List<Dictionary<string, string>>>("mail.reports").Last(r => r["CONTENT"].Contains(account.User));
            Assert.Equal("owner@example.com", report["EMAIL"]);
            Assert.Contains("[Backed up file(s): 12 of 12]", report["SUBJECT"]);
        }

        [Fact]
        public void LocalBackupStoresTheSetInTheLocalBackupFolder()
        {
            Account account = service.SignIn();
            string report = account.Write("report.txt", "local copy");
            string photo = account.Write("photos/p1.jpg", "jpeg bytes");
            account.DefineSet("Local set", BackupSetType.LocalBackup, account.Source);
            // The local backup folder: <drive>\<product>Local\<account>\<computer>\.
            string portable = Path.Combine(account.Folder, "drive", "ElmeRaLocal", account.User) + "/";
            GlobalType.StructParams job = account.Job("Backup", "Local set", account.SetFile("Local set"), portable + Environment.MachineName + "/");
            job.bIsLocalBackup = true;
            job.sPortablePath = portable;

            BackupRestoreResult result = (BackupRestoreResult)service.Run(ApplicationCommands.Backup, job).Last();

            Assert.True(result.Result, result.Errors);
            Assert.True(result.IsLocalBackup);
            foreach (string file in new[] { report, photo })
                Assert.Equal(File.ReadAllText(file), File.ReadAllText(portable + Environment.MachineName + file));
            Assert.False(Directory.Exists(Path.Combine(service.Storage, account.User)));
        }

        [Fact]
        public void ASetWithNothingToBackUpEndsWithTheNoFilesMessage()
        {
            Account account = service.SignIn();
            string missing = Path.Combine(account.Folder, "gone");
            account.DefineSet(account.DefaultSet, BackupSetType.Default, missing);
            GlobalType.StructParams job = account.Job("Backup", account.DefaultSet, account.SetFile(account.DefaultSet), "/");

            BackupRestoreResult result = (BackupRestoreResult)service.Run(ApplicationCommands.Backup, job).Last();

            Assert.False(result.Result);
            Assert.Equal(MKeys.MSG_BKP_ERR_NO_FILES, result.Errors);
            Assert.Contains(missing, account.SessionLog(job));
            // Recorded for the tray's backup-error notification: the error, its reason, since when.
            Assert.Equal("1", Setting(account, "Notify_Err"));
            Assert.Equal("NOBACUPSETDATA_" + account.DefaultSet, Setting(account, "Notifymsg"));
            string failedSince = Setting(account, "DateFailed");
            Assert.Equal(14, failedSince.Length);
            string notifyUsers = string.Empty;
            service.Util.ReadUserProfile(Util.GetLocalPath() + "IBCOMMON\\", "IBWinElmeRa.ini", ServiceHarness.Section, "NotifyUsers", ref notifyUsers);
            Assert.Contains("<<" + account.User, notifyUsers);

            // A set with no items at all says the same.
            account.DefineSet(account.DefaultSet, BackupSetType.Default);
            job.sSessionFile = "LOGFILE_" + Guid.NewGuid().ToString("N") + ".txt";
            result = (BackupRestoreResult)service.Run(ApplicationCommands.Backup, job).Last();
            Assert.False(result.Result);
            Assert.Equal(MKeys.MSG_BKP_ERR_NO_FILES, result.Errors);
            Assert.Equal(failedSince, Setting(account, "DateFailed"));
        }

        private string Setting(Account account, string key)
        {
            string value = string.Empty;
            service.Util.ReadUserServerProfile(account.User, key, ref value);
            return value;
        }
    }
}
