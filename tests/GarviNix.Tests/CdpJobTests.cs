using System;
using System.IO;
using System.Linq;
using System.Threading;
using GarviNix.LDB;
using GarviNix.TCP;
using GarviNix.Utility;
using Xunit;

namespace GarviNix.Tests
{
    /// <summary>
    /// Continuous data protection as the service starts it: after a backup, a sign-in on the
    /// profile makes it watch the account's backup sets, and a file written there afterwards is
    /// recorded in the account's CDP database for the next CDP backup.
    /// </summary>
    [Collection("Service")]
    public class CdpJobTests
    {
        private readonly ServiceHarness service;

        public CdpJobTests(ServiceHarness service)
        {
            this.service = service;
        }

        private long CdpCount(Account account)
        {
            EVSLDBOPerations db = EVSLDBOPerations.GetLDBObject(Util.GetLocalPath(), AppDomain.CurrentDomain.BaseDirectory, service.Profile);
            if (!db.DB_InitializeDB(Util.GetLocalPath(), account.User, DedupUtility.DBOpType.CDP_INSERT))
                return 0;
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

        [Fact]
        public void AFileWrittenInAWatchedSetIsRecordedForTheNextCdpBackup()
        {
            Account account = service.SignIn();
            account.Write("docs/old.txt", "there before");
            account.DefineSet(account.DefaultSet, BackupSetType.Default, account.Source);
            BackupRestoreResult backup = (BackupRestoreResult)service.Run(ApplicationCommands.Backup,
                account.Job("Backup", account.DefaultSet, account.SetFile(account.DefaultSet), "/")).Last();
            Assert.True(backup.Result, backup.Errors);
            string common = Util.GetLocalPath() + "IBCOMMON\\";
            string previous = string.Empty;
            service.Util.ReadUserProfile(common, "IBWinElmeRa.ini", "ProfileUsers", service.Profile, ref previous);
            // The account signed in on this profile, as the client's sign-in records it.
            service.Util.WriteUserProfile(common, "IBWinElmeRa.ini", "ProfileUsers", service.Profile, account.User);
            try
            {
                service.Send(new LoginCommand(false, account.User, string.Empty));
                Thread.Sleep(3000);
                account.Write("docs/new.txt", "written while watched");

                for (DateTime deadline = DateTime.Now.AddSeconds(30); CdpCount(account) == 0; Thread.Sleep(500))
                    Assert.True(DateTime.Now < deadline, "nothing recorded");
                Assert.Equal(1, CdpCount(account));
            }
            finally
            {
                service.Util.WriteUserProfile(common, "IBWinElmeRa.ini", "ProfileUsers", service.Profile, previous);
            }
        }
    }
}
