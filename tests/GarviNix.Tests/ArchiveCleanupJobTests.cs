using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using GarviNix.LDB;
using GarviNix.TCP;
using GarviNix.Utility;
using Xunit;

namespace GarviNix.Tests
{
    /// <summary>
    /// The local database lost and built again from the account: the client asks the service
    /// for the archive clean-up database re-creation, which has the storage server list the
    /// account, downloads the listing through the engine and records what it lists.
    /// </summary>
    [Collection("Service")]
    public class ArchiveCleanupJobTests
    {
        private readonly ServiceHarness service;

        public ArchiveCleanupJobTests(ServiceHarness service)
        {
            this.service = service;
        }

        private long Count(Account account)
        {
            EVSLDBOPerations db = EVSLDBOPerations.GetLDBObject(Util.GetLocalPath(), AppDomain.CurrentDomain.BaseDirectory, service.Profile);
            if (!db.DB_InitializeDB(Util.GetLocalPath(), account.User, DedupUtility.DBOpType.MAINDB))
                return -1;
            try
            {
                long count, size;
                db.GetBackupSetSummary(account.DefaultSet, out count, out size);
                return count;
            }
            finally
            {
                db.DB_UnInitializeDB();
            }
        }

        [Theory]
        [InlineData("password")]
        [InlineData("pass+word&1")]
        public void TheLocalDatabaseIsRebuiltFromTheAccountsListing(string password)
        {
            Account account = service.SignIn();
            string report = account.Write("docs/report.txt", "numbers");
            account.Write("docs/letter.txt", "words");
            account.Write("photos/beach.jpg", "sand");
            account.DefineSet(account.DefaultSet, BackupSetType.Default, account.Source);
            BackupRestoreResult backup = (BackupRestoreResult)service.Run(ApplicationCommands.Backup,
                account.Job("Backup", account.DefaultSet, account.SetFile(account.DefaultSet), "/")).Last();
            Assert.True(backup.Result, backup.Errors);

            // The database is gone; the account is the one signed in here.
            string folder = (Util.GetLocalPath() + "IBCOMMON\\" + account.User + "\\LDBNEW\\" + service.Profile).Replace('\\', Path.DirectorySeparatorChar);
            for (DateTime deadline = DateTime.Now.AddSeconds(20); Count(account) != 3; Thread.Sleep(200))
                Assert.True(DateTime.Now < deadline);
            Directory.Delete(folder, true);
            Assert.Equal(0, Count(account));
            service.SignInHere(account);
            service.Cloud.Get<Dictionary<string, string>>("accounts")[account.User] = password;
            service.Util.WriteFile(Util.GetLocalPath() + "IBCOMMON\\" + account.User + "\\", account.User + ".txt", Util.EncryptPwd(password), Encoding.Unicode);
            try
            {
                service.Send(new StartArchiveCleanupDBRecreationCommand(account.User, service.Profile, account.DefaultSet, string.Empty));
                string status = string.Empty;
                for (DateTime deadline = DateTime.Now.AddSeconds(120); !status.StartsWith("1<<"); Thread.Sleep(1000))
                {
                    Assert.True(DateTime.Now < deadline, "not rebuilt: " + status);
                    // The re-creation gives up when another account signs in meanwhile (the
                    // machine's other programs share the setting).
                    service.Util.WriteUserProfile(Util.GetLocalPath() + "IBCOMMON\\", "IBWinElmeRa.ini", ServiceHarness.Section, "UserName", account.User);
                    service.Util.ReadUserProfile(Util.GetLocalPath() + "IBCOMMON\\", "IBWinElmeRa.ini", ServiceHarness.Section, "ReCalculate_" + account.User, ref status);
                }
                for (DateTime deadline = DateTime.Now.AddSeconds(20); Count(account) != 3; Thread.Sleep(200))
                    Assert.True(DateTime.Now < deadline, "records: " + Count(account));
                EVSLDBOPerations db = EVSLDBOPerations.GetLDBObject(Util.GetLocalPath(), AppDomain.CurrentDomain.BaseDirectory, service.Profile);
                string output = Path.Combine(account.Folder, "search.xml");
                Assert.Equal(1, db.DB_GetDatabaseOperations(Util.GetLocalPath(), account.User, "/", "search_term.txt", service.Profile, output, "rep*", "search", "", new GlobalType.SearchMethods(), ""));
                Assert.Contains("fname=\"" + Util.ConvertToUnixPath(report).TrimStart('/') + "\"", File.ReadAllText(output));
            }
            finally
            {
                service.SignInHere(null);
            }
        }
    }
}
