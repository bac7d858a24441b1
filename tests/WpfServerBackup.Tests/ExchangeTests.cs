using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using BriveDor.ViewModels.ServerBackup;
using BriveDor.ViewModels.ServerBackup.BrickExchange;
using BriveDor.ViewModels.ServerBackup.ExchangeServer;
using ExchangeStandIn;
using GarviNix.Utility;
using Xunit;

namespace WpfServerBackup.Tests
{
    /// <summary>
    /// The Exchange panel against the Exchange stand-in (installed for the test): the server's
    /// databases listed through the Exchange helper, the checked one saved as the Exchange set.
    /// </summary>
    [Collection("Wpf")]
    public class ExchangeTests : IDisposable
    {
        private readonly WpfHost host;
        private readonly string root = Path.Combine(Path.GetTempPath(), "wpf-exchange-" + Guid.NewGuid().ToString("N"));

        public ExchangeTests(WpfHost host)
        {
            this.host = host;
            Organization.Install(root, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ExchangeStandIn.exe"));
        }

        public void Dispose()
        {
            Microsoft.Win32.Registry.LocalMachine.DeleteSubKeyTree(Organization.SetupKey, false);
            Directory.Delete(root, true);
        }

        [Fact]
        public void Databases_are_listed_and_the_checked_one_saved_as_the_backup_set()
        {
            string temp = Path.Combine(Path.GetTempPath(), "wpf-exchange-temp");
            host.OnUi(() => ServerBackupViewModel.Instance.ExchangeServerViewCommand.Execute(null));
            ExchangeServerBackupViewModel backup = host.OnUi(() => ExchangeServerControlViewModel.Instance.ExchangeServerBackupVM);
            Assert.Equal(new[] { "DB01", "DB02", "PF01" }, host.OnUi(() => backup.MSExchangeServerDBDetails.Select(d => d.DBName).OrderBy(n => n).ToArray()));

            host.OnUi(() =>
            {
                backup.MSExchangeServerDBDetails.Single(d => d.DBName == "DB02").Ischecked = true;
                backup.MSExchangeServerTempPath = temp;
                backup.MSExchangeSaveBackupSetCommand.Execute(null);
            });

            Assert.Equal(IDUserControlLib.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_BKPSET_SAVE_SUCCESS"), host.NextPopup());
            Assert.Equal("DB02", File.ReadAllText((Util.GetAppDataPath() + "IBCOMMON/Online_TmpExchangeBackupSet.txt").Replace('\\', '/')));
        }
    
        [Fact]
        public void A_database_checked_in_a_backup_folder_is_restored_and_mounted()
        {
            // The backup as the service takes it: the Exchange helper's backup of DB01.
            string backup = Path.Combine(root, "backup"), list = Path.Combine(root, "backup.txt");
            File.WriteAllText(list, "DB01\b");
            // The helper starts the shadow copy tool from System32, the stand-in's on this machine.
            Environment.SetEnvironmentVariable("PATH", Path.Combine(root, "System32") + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
            using (Process helper = Process.Start(new ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "id_exchbackup2010.exe"), "1 \"" + list + "\" \"" + backup + "/\"") { UseShellExecute = false }))
                Assert.True(helper.WaitForExit(180000));
            string edb = Organization.LocalPath(root, "D:\\ExchangeDatabases\\DB01\\DB01.edb"), original = File.ReadAllText(edb);
            Organization organization = Organization.Load();
            organization.FindDatabase("DB01").Mounted = false;
            organization.FindDatabase("DB01").AllowFileRestore = true;
            organization.Save();
            File.Delete(edb);
            // The helper keeps its shadow copy script and metadata in IBCOMMON of the folder it runs in.
            Directory.CreateDirectory(Path.Combine(Environment.CurrentDirectory, "IBCOMMON"));

            host.OnUi(() => ServerBackupViewModel.Instance.ExchangeServerViewCommand.Execute(null));
            ExchangeServerRestoreViewModel restore = host.OnUi(() => ExchangeServerControlViewModel.Instance.ExchangeServerRestoreVM);
            host.OnUi(() =>
            {
                restore.MSExchangeServerServerBackupSetFolder = backup;
                restore.MSExchangeServerOriginalLocation = true;
                restore.MSExchangeServerRestoreDBDetails.Single(d => d.DBName == "DB01").Ischecked = true;
                // The screen hands itself in (the steps window is owned by its window).
                restore.MSExchangeServerRestoreNowCommand.Execute(new System.Windows.Controls.UserControl());
            });

            Assert.Equal("RestoreStepsWindow", host.NextPopup());
            Assert.Equal(IDUserControlLib.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_EXCH_RESTORECOMPLETE"), host.NextPopup(180));
            Assert.Equal(original, File.ReadAllText(edb));
            Assert.True(Organization.Load().FindDatabase("DB01").Mounted);
        }
            [Fact]
        public void A_mailbox_is_restored_from_its_pst_file()
        {
            // A brick-level backup of Alice's mailbox: the PST file named after the mailbox.
            string pst = Path.Combine(root, "pst");
            Directory.CreateDirectory(pst);
            File.WriteAllLines(Path.Combine(pst, "Alice.pst"), new[] { "Mailbox: corp.local/Users/Alice", "Inbox/Restored from the PST" });
            new Util(Util.GetLocalPath(), AppDomain.CurrentDomain.BaseDirectory).WriteUserProfile(Util.GetAppDataPath() + "IBCOMMON\\", WpfHost.R("IBWINIDRIVEINI"), WpfHost.R("ELMERAIDRIVE"), "ExchVersion", "2010");

            host.OnUi(() => ServerBackupViewModel.Instance.ExchangeServerViewCommand.Execute(null));
            BrickExchangeRestoreViewModel restore = host.OnUi(() => BrickExchangeControlViewModel.Instance.BrickExchangeRestoreVM);
            host.OnUi(() =>
            {
                BrickExchangeControlViewModel.Instance.IsBrickExchangeServerBackupTabChecked = false;
                restore.ExchangeBrickLevelSelectedItem = restore.ExchangeBrickLevelRestoreData.Single().Children.Single(m => m.Name == "corp.local/Users/Alice");
                // The file as the PST browser gives it (the folder tree joins names with '\\').
                restore.ExchangeBrickLevelRestoreFilePath = pst + "\\Alice.pst";
                restore.ExchangeBrickLevelRestoreNowCommand.Execute(null);
            });

            Assert.Equal(IDUserControlLib.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_BRICK_RESTORECOMPLETE"), host.NextPopup(180));
            Assert.Contains("Inbox/Restored from the PST", Organization.Load().FindMailbox("Alice").Items);
        }
    }
}
