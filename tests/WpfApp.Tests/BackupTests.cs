using System.IO;
using BriveDor.ViewModels.Backup;
using Xunit;
using BackupControlType = GarviNix.Utility.Util.BackupControlType;

namespace WpfApp.Tests
{
    /// <summary>Job 5: backing up the account's set from the backup screen's grid.</summary>
    [Collection("WpfApp")]
    public class BackupTests
    {
        private readonly AppFixture app;

        public BackupTests(AppFixture app)
        {
            this.app = app;
        }

        [Fact]
        public void Backup_now_stores_the_sets_files_in_the_account()
        {
            string set = app.BackupSet;
            BackupGridViewModel grid = app.OnUi(() => new BackupGridViewModel(BackupControlType.ONLINE, set));
            Assert.Contains(grid.Items, item => item.FileName == app.Data + "\\" && item.Type == 0);
            app.OnUi(() => grid.BackupNowCommand.Execute(null));
            AppFixture.WaitUntil(() => Directory.GetFiles(app.EngineRoot, "report.txt", SearchOption.AllDirectories).Length > 0, 60);
            string stored = Directory.GetFiles(app.EngineRoot, "report.txt", SearchOption.AllDirectories)[0];
            Assert.Equal("quarterly figures", File.ReadAllText(stored));
        }
    }
}
