using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using GarviNix.Deduplication.Indexing;
using GarviNix.LDB;
using GarviNix.TCP;
using GarviNix.Utility;
using Xunit;

namespace GarviNix.Tests
{
    /// <summary>
    /// The local database after a backup through the service: searched as the client searches it,
    /// entries deleted and a set renamed through the service's application commands, and the
    /// account's last file index asked of the engine.
    /// </summary>
    [Collection("Service")]
    public class LocalDatabaseJobTests
    {
        private readonly ServiceHarness service;

        public LocalDatabaseJobTests(ServiceHarness service)
        {
            this.service = service;
        }

        private string Search(Account account, string pattern)
        {
            string output = Path.Combine(account.Folder, Guid.NewGuid().ToString("N") + ".xml");
            EVSLDBOPerations db = EVSLDBOPerations.GetLDBObject(Util.GetLocalPath(), AppDomain.CurrentDomain.BaseDirectory, service.Profile);
            Assert.Equal(1, db.DB_GetDatabaseOperations(Util.GetLocalPath(), account.User, "/", "search_term.txt", service.Profile, output, pattern, "search", "", new GlobalType.SearchMethods(), ""));
            return File.Exists(output) ? File.ReadAllText(output) : string.Empty;
        }

        private long Count(Account account, string set)
        {
            EVSLDBOPerations db = EVSLDBOPerations.GetLDBObject(Util.GetLocalPath(), AppDomain.CurrentDomain.BaseDirectory, service.Profile);
            Assert.True(db.DB_InitializeDB(Util.GetLocalPath(), account.User, DedupUtility.DBOpType.MAINDB));
            try
            {
                long count, size;
                db.GetBackupSetSummary(set, out count, out size);
                return count;
            }
            finally
            {
                db.DB_UnInitializeDB();
            }
        }

        private static void WaitUntil(Func<bool> condition)
        {
            for (DateTime deadline = DateTime.Now.AddSeconds(30); !condition(); Thread.Sleep(200))
                Assert.True(DateTime.Now < deadline, "timed out");
        }

        [Fact]
        public void BackedUpFilesAreFoundDeletedRenamedAndCountedInTheIndex()
        {
            Account account = service.SignIn();
            string report = account.Write("docs/report.txt", "numbers");
            account.Write("docs/letter.txt", "words");
            account.Write("docs/old/draft.txt", "draft");
            account.DefineSet(account.DefaultSet, BackupSetType.Default, account.Source);
            BackupRestoreResult backup = (BackupRestoreResult)service.Run(ApplicationCommands.Backup,
                account.Job("Backup", account.DefaultSet, account.SetFile(account.DefaultSet), "/")).Last();
            Assert.True(backup.Result, backup.Errors);
            WaitUntil(() => Count(account, account.DefaultSet) == 3);

            // Search, as the version view searches the local database.
            Assert.Contains("report.txt", Search(account, "rep*"));
            Assert.DoesNotContain("letter.txt", Search(account, "rep*"));

            // Delete a file and a folder's entries through the service.
            DBDelete delete = new DBDelete(new List<string> { Util.ConvertToUnixPath(report), Util.ConvertToUnixPath(account.Source) + "/docs/old/" }, false,
                account.User, service.Profile, DedupUtility.DBOpType.DELETE, string.Empty, false, account.DefaultSet);
            service.Send(new DeleteDBEntriesApplicationCommand("MAINUI", delete, ApplicationCommands.Delete, string.Empty, Process.GetCurrentProcess().Id));
            WaitUntil(() => Count(account, account.DefaultSet) == 1);
            Assert.Equal(string.Empty, Search(account, "rep*"));
            Assert.Contains("letter.txt", Search(account, "*.txt"));

            // Rename the set's entries through the service.
            service.Send(new RenameDBEntriesApplicationCommand("MAINUI", new DBRename(account.User, service.Profile, account.DefaultSet, "Documents"),
                ApplicationCommands.Rename, string.Empty, Process.GetCurrentProcess().Id));
            WaitUntil(() => Count(account, "Documents") == 1);
            Assert.Equal(0, Count(account, account.DefaultSet));

            // The last file index the account's storage gave out.
            LastIndexFinder finder = new LastIndexFinder();
            string output = (Util.GetLocalPath() + service.Profile + "\\" + finder.FilePath).Replace('\\', Path.DirectorySeparatorChar);
            File.Delete(output);
            service.Send(new UpdateDeviceIdCommand("MAINUI", ApplicationCommands.UpdateDeviceId, string.Empty, Process.GetCurrentProcess().Id, account.User, service.Profile));
            string index = string.Empty, recreated;
            WaitUntil(() => File.Exists(output) && finder.GetLastIndexNumber(output, out index, out recreated) && index.Length > 0);
            Assert.Equal("3", index);
        }
    }
}
