using System;
using System.IO;
using System.Linq;
using BriveDor.ViewModels.ServerBackup.MS_SharePoint;
using GarviNix.Utility;
using Xunit;

namespace WpfServerBackup.Tests
{
    /// <summary>
    /// The SharePoint panel: the farm's web applications (the SharePoint stand-in's folders)
    /// listed, the checked one saved as the SharePoint backup set.
    /// </summary>
    [Collection("Wpf")]
    public class SharePointTests
    {
        private readonly WpfHost host;

        public SharePointTests(WpfHost host)
        {
            this.host = host;
        }

        [Fact]
        public void The_checked_web_application_is_saved_as_the_backup_set()
        {
            string farm = Path.Combine(Path.GetTempPath(), "wpf-sharepoint-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(farm, "portal", "hr", "Documents"));
            Environment.SetEnvironmentVariable("SHAREPOINT_STANDIN_ROOT", farm);
            string temp = Path.Combine(Path.GetTempPath(), "wpf-sharepoint-temp");

            // The backup tab shown, its tree read from the farm.
            MSSharePointServerBackupViewModel backup = host.OnUi(() =>
            {
                MSSharePointControlViewModel.GetInstance.ViewMSSharePointServerBackupExecute(null);
                return MSSharePointControlViewModel.GetInstance.MSSharePointServerBackupVM;
            });
            host.OnUi(() =>
            {
                backup.MSSharePointBackupData.Single(n => n.Name == "http://portal/").IsChecked = true;
                backup.MSSharePointServerBackupTempPath = temp;
                backup.MSSharePointSaveBackupsetCommand.Execute(null);
            });

            Assert.Equal(IDUserControlLib.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_BKPSET_SAVE_SUCCESS"), host.NextPopup());
            string ini = File.ReadAllText((Util.GetAppDataPath() + "IBCOMMON/" + host.User + "/" + WpfHost.R("IBIDSHAREPOINTBKUPSETINI")).Replace('\\', '/'));
            Assert.Contains("Backup=http://portal/#", ini);
            Assert.Contains("Backup Location=" + temp, ini);
        }
    }
}
