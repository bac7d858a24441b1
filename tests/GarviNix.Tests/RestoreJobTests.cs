using System;
using System.IO;
using System.Linq;
using GarviNix.TCP;
using GarviNix.Utility;
using Xunit;

namespace GarviNix.Tests
{
    /// <summary>
    /// Restores sent to the service (ApplicationCommand Restore) of files an earlier backup stored
    /// with the engine stand-in.
    /// </summary>
    [Collection("Service")]
    public class RestoreJobTests
    {
        private readonly ServiceHarness service;

        public RestoreJobTests(ServiceHarness service)
        {
            this.service = service;
        }

        private Account BackedUpAccount(out string report, out string photo)
        {
            Account account = service.SignIn();
            report = account.Write("docs/report.txt", "quarterly numbers");
            photo = account.Write("photos/2024/beach.jpg", "sand and sea");
            account.DefineSet(account.DefaultSet, BackupSetType.Default, account.Source);
            BackupRestoreResult backup = (BackupRestoreResult)service.Run(ApplicationCommands.Backup,
                account.Job("Backup", account.DefaultSet, account.SetFile(account.DefaultSet), "/")).Last();
            Assert.True(backup.Result, backup.Errors);
            return account;
        }

        [Fact]
        public void RestoreToTheOriginalPlacePutsBackTheBackedUpContent()
        {
            string report, photo;
            Account account = BackedUpAccount(out report, out photo);
            File.WriteAllText(report, "changed since");
            File.Delete(photo);

            GlobalType.StructParams job = account.Job("Restore", account.DefaultSet, account.RestoreList(Util.ConvertToUnixPath(report), Util.ConvertToUnixPath(Path.GetDirectoryName(photo)) + "/"), string.Empty);
            job.org_loc_restore = true;
            BackupRestoreResult result = (BackupRestoreResult)service.Run(ApplicationCommands.Restore, job).Last();

            Assert.True(result.Result, result.Errors);
            Assert.Equal("quarterly numbers", File.ReadAllText(report));
            Assert.Equal("sand and sea", File.ReadAllText(photo));
        }

        [Fact]
        public void RestoreElsewhereWritesTheFilesBelowTheChosenFolder()
        {
            string report, photo;
            Account account = BackedUpAccount(out report, out photo);
            string target = Path.Combine(account.Folder, "restored") + "/";

            GlobalType.StructParams job = account.Job("Restore", account.DefaultSet, account.RestoreList(Util.ConvertToUnixPath(report), Util.ConvertToUnixPath(account.Source) + "/photos/"), target);
            BackupRestoreResult result = (BackupRestoreResult)service.Run(ApplicationCommands.Restore, job).Last();

            Assert.True(result.Result, result.Errors);
            Assert.Equal("quarterly numbers", File.ReadAllText(Path.Combine(target, "report.txt")));
            Assert.Equal("sand and sea", File.ReadAllText(Path.Combine(target, "photos", "2024", "beach.jpg")));
            Assert.Equal("quarterly numbers", File.ReadAllText(report));
        }
    }
}
