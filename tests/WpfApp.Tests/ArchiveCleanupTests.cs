using System;
using System.IO;
using System.Linq;
using BriveDor.ViewModels.Backup;
using BriveDor.ViewModels.Settings;
using BriveDor.ViewModels.ViewModelServices;
using GarviNix.Utility;
using Xunit;
using BackupControlType = GarviNix.Utility.Util.BackupControlType;

namespace WpfApp.Tests
{
    /// <summary>Job 6: archive clean-up lists the backed-up files that are gone from this computer.</summary>
    [Collection("WpfApp")]
    public class ArchiveCleanupTests
    {
        private readonly AppFixture app;

        public ArchiveCleanupTests(AppFixture app)
        {
            this.app = app;
        }

        [Fact]
        public void Clean_up_now_lists_a_backed_up_file_deleted_here()
        {
            string set = app.BackupSet;
            string gone = Path.Combine(app.Data, "old notes.txt");
            File.WriteAllText(gone, "last year");
            BackupGridViewModel grid = app.OnUi(() => new BackupGridViewModel(BackupControlType.ONLINE, set));
            app.OnUi(() => grid.BackupNowCommand.Execute(null));
            AppFixture.WaitUntil(() => Directory.GetFiles(app.EngineRoot, "old notes.txt", SearchOption.AllDirectories).Length > 0, 60);
            AppFixture.WaitUntil(() => !Util.IsBackupRunning(app.User), 60);
            File.Delete(gone);

            // The clean-up checks each stored folder without its first character (on Windows the
            // '/' before the drive letter); here that leaves the path relative to the root.
            string folder = Environment.CurrentDirectory;
            Environment.CurrentDirectory = "/";
            try
            {
                SettingsViewModel settings = app.OnUi(() =>
                {
                    ViewModelService.Instance.IsSettingsTabSelected = true;
                    SettingsViewModel screen = new SettingsViewModel();
                    screen.ArchiveCleanupNowCommand.Execute(null);
                    return screen;
                });
                AppFixture.WaitUntil(() => app.OnUi(() => settings.LstViewArchiveCleanupRecords.Any(item => item.EndsWith("/old notes.txt"))), 30);
                Assert.DoesNotContain(app.OnUi(() => settings.LstViewArchiveCleanupRecords.ToList()), item => item.EndsWith("/report.txt"));
            }
            finally
            {
                Environment.CurrentDirectory = folder;
                app.OnUi(() => ViewModelService.Instance.IsSettingsTabSelected = false);
            }
        }
    }
}
