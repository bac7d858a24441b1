using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using BriveDor.ViewModels.ServerBackup;
using BriveDor.ViewModels.ServerBackup.Oracle_Server;
using GarviNix.Utility;
using IDUserControlLib;
using IDUserControlLib.ViewModels.FolderSelection;
using Xunit;

namespace WpfServerBackup.Tests
{
    /// <summary>
    /// The Oracle restore against the Oracle client stand-in (its home a folder of the test's):
    /// a backup folder chosen in the folder dialog, its database listed and restored.
    /// </summary>
    [Collection("Wpf")]
    public class OracleTests
    {
        private readonly WpfHost host;

        public OracleTests(WpfHost host)
        {
            this.host = host;
        }

        [Fact]
        public void The_database_of_a_chosen_backup_folder_is_restored()
        {
            string root = Path.Combine(Path.GetTempPath(), "wpf-oracle-" + Guid.NewGuid().ToString("N"));
            string home = Path.Combine(root, "home"), data = Path.Combine(home, "oradata", "ORCL"), folder = Path.Combine(root, Constants.ORACLE_BACKUP_FOLDER);
            Directory.CreateDirectory(data);
            Directory.CreateDirectory(Path.Combine(folder, "DATABASE"));
            File.WriteAllText(Path.Combine(home, "version"), "11g");
            File.WriteAllText(Path.Combine(home, "users"), "system\tmanager\n");
            File.WriteAllText(Path.Combine(data, "system01.dbf"), "changed since");
            // The backup as the service's Oracle backup leaves it.
            File.WriteAllText(Path.Combine(folder, "IBOracleORCLDB.ini"), "[BackupOracle]\nname=ORCL\ndbid=1234567890\nlogmode=ARCHIVELOG\ndate=12/01/2026\ntime=10:00:00\n");
            File.WriteAllText(Path.Combine(folder, "DATABASE", "system01.dbf"), "backed up");
            Environment.SetEnvironmentVariable("ORACLE_STANDIN_HOME", home);

            host.OnUi(() => ServerBackupViewModel.Instance.OracleServerViewCommand.Execute(null));
            OracleServerControlViewModel control = host.OnUi(() => OracleServerControlViewModel.GetInstance);
            OracleServerRestoreViewModel restore = host.OnUi(() => control.OracleServerRestoreVM);
            // The login view's account; the folder dialog answered with the backup folder.
            EventHandler choose = (sender, e) =>
            {
                TreeViewWindow dialog = sender as TreeViewWindow;
                if (dialog == null)
                    return;
                // The folder's node clicked (the WPF stand-in has no mouse: its tree takes the
                // selection through its internal setter), then OK.
                var node = new DirectoryNodeViewModel(Constants.ORACLE_BACKUP_FOLDER, folder, DirectoryNodeType.Directory, dialog.TreeNodes[0], false);
                dialog.TreeNodes[0].AddChildNode(node);
                typeof(System.Windows.Controls.TreeView).GetProperty("SelectedItem").GetSetMethod(true).Invoke(dialog.CustomTree.treeView, new object[] { node });
                dialog.DialogResult = true;
            };
            Window.DialogShown += choose;
            try
            {
                host.OnUi(() =>
                {
                    control.OracleServerLoginWindowVM.OracleServerLoginUserName = "system";
                    control.OracleServerLoginWindowVM.OraclePassword = "manager";
                    control.OracleServerLoginWindowVM.OracleServerLoginHostAddress = Environment.MachineName;
                    restore.OracleServerRestoreFileBrowseCommand.Execute(new Window { Content = new UserControl() }.Content);
                });
            }
            finally
            {
                Window.DialogShown -= choose;
            }
            Assert.Equal("ORCL", host.OnUi(() => restore.OracleRestoreDatabases.Single().Name));
            host.OnUi(() => restore.OracleServerRestoreNowCommand.Execute(null));

            string done = string.Format(IDUserControlLib.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_ORC_RESTORECOMPLETED"), Util.ProductName);
            while (host.NextPopup(60) != done)
            {
            }
            Assert.Equal("backed up", File.ReadAllText(Path.Combine(data, "system01.dbf")));
        }
    }
}
