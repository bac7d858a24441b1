using System.IO;
using System.Linq;
using BriveDor.ViewModels.EVSOperations;
using BriveDor.ViewModels.Restore;
using BriveDor.ViewModels.Utility;
using BriveDor.ViewModels.ViewModelServices;
using Xunit;

namespace WpfApp.Tests
{
    /// <summary>Job 7: the trash listed from the restore screen, and a deleted file put back.</summary>
    [Collection("WpfApp")]
    public class RestoreTrashTests
    {
        private readonly AppFixture app;

        public RestoreTrashTests(AppFixture app)
        {
            this.app = app;
        }

        [Fact]
        public void The_trash_lists_a_deleted_file_and_puts_it_back()
        {
            object shell = app.Shell;
            string account = Path.Combine(app.EngineRoot, app.User);
            // What the account deleted (the engine stand-in's trash).
            string trashed = Path.Combine(account, ".evs_trash", "home", "Old");
            Directory.CreateDirectory(trashed);
            File.WriteAllText(Path.Combine(trashed, "receipt.txt"), "the receipt");
            RestoreViewModel screen = app.RestoreScreen;
            try
            {
                app.OnUi(() => screen.RestoreCommonHeaderVM.ViewTrashCommand.Execute(null));
                AppFixture.WaitUntil(() => screen.RestoreTreeVM.NonDedupTrashItems.Any(item => item.FileName.EndsWith("receipt.txt")), 30);
                NonDedupFileInfo receipt = screen.RestoreTreeVM.NonDedupTrashItems.Single(item => item.FileName.EndsWith("receipt.txt"));

                app.OnUi(() =>
                {
                    receipt.SelectedTrashItem = true;
                    screen.RestoreTrashHeaderVM.MoveToOriginalTrashCommand.Execute(null);
                });
                string putBack = Path.Combine(account, "home", "Old", "receipt.txt");
                AppFixture.WaitUntil(() => File.Exists(putBack), 30);
                Assert.Equal("the receipt", File.ReadAllText(putBack));
            }
            finally
            {
                app.OnUi(() => ViewModelService.Instance.IsTrashVisible = false);
            }
        }
    }
}
