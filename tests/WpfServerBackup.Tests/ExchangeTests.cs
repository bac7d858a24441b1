using System;
using System.IO;
using System.Linq;
using BriveDor.ViewModels.ServerBackup;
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
    }
}
