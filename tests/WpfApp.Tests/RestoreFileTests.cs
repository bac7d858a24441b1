using System;
using System.IO;
using System.Linq;
using BriveDor.ViewModels.EVSOperations;
using BriveDor.ViewModels.Restore;
using BriveDor.ViewModels.ViewModelServices;
using TreeControls.Tree;
using Xunit;

namespace WpfApp.Tests
{
    /// <summary>Job 7: restoring a file checked in the restore screen's online tree.</summary>
    [Collection("WpfApp")]
    public class RestoreFileTests
    {
        private readonly AppFixture app;

        public RestoreFileTests(AppFixture app)
        {
            this.app = app;
        }

        [Fact]
        public void The_checked_file_is_restored_to_the_chosen_folder()
        {
            // An account of its own, whose storage holds one folder: a listing with several
            // folders at the top has the screen list the tree again (AuthlistCompleted).
            BriveDor.ViewModels.ShellViewModel shell = app.Shell;
            // The screen exists before the sign-in, as Shell makes it: the sign-in's trusted-computer
            // check runs through it (RestoreVM).
            RestoreViewModel screen = app.RestoreScreen;
            app.OnUi(() => shell.LogoutCommand.Execute(null));
            app.SignedOut();
            shell = app.Shell;
            string stored = Path.Combine(app.EngineRoot, app.User, "home", "Letters");
            Directory.CreateDirectory(stored);
            File.WriteAllText(Path.Combine(stored, "offer.txt"), "the offer");
            string destination = Path.Combine(Path.GetTempPath(), "WpfAppTests_restore_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(destination);
            try
            {
                RestoreGridViewModel grid = screen.RestoreOnlineTreeVM;
                TreeList tree = grid._treeList;
                app.OnUi(() => grid.GetChildren(tree.Root, tree, true));
                TreeNode top = tree.Root.Children.Single();
                app.OnUi(() => grid.GetChildren(top, tree, true));
                AppFixture.WaitUntil(() => top.Children.Any(node => node.Tag.Name == "Letters"), 30);
                TreeNode letters = top.Children.Single(node => node.Tag.Name == "Letters");
                app.OnUi(() => grid.GetChildren(letters, tree, true));
                AppFixture.WaitUntil(() => letters.Children.Any(), 31);
                app.OnUi(() => letters.Children.Single().IsChecked = true);
                Assert.Contains("/Letters/offer.txt", RestoreViewModelService.Instance.GetRestroreList(AuthListType.OnlineTreeview));

                app.OnUi(() =>
                {
                    screen.RestoreCommonGrid.IsRestoreToOrigChecked = false;
                    screen.RestoreCommonGrid.RestoreLocation = destination + "\\";
                });
                // The restore button: its checks, this computer trusted (the sign-in's check, in the
                // background), then the restore on its own thread.
                AppFixture.WaitUntil(() => GarviNix.Utility.Util.IS_WHITELISTED, 30);
                // The program's link to the service listens (its first connection waits 5 s): the
                // service tells the screen there when the restore ends.
                AppFixture.WaitUntil(() => typeof(GarviNix.TCP.TCPClient).GetField("_bgWlistener", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                    .GetValue(GarviNix.TCP.TCPClientWrapper.Instance) != null, 30);
                // An earlier test's restore (the trash's put-back) may still count as running: the
                // screens take each service message on a pool thread of its own, and any restore
                // progress taken after the result sets the flag again (the program's, left as is).
                ViewModelService.Instance.IsRestoreInProgress = false;
                app.OnUi(() => screen.RestoreNowCommand.Execute(null));
                AppFixture.WaitUntil(() => Directory.GetFiles(destination, "offer.txt", SearchOption.AllDirectories).Length > 0, 60);
                Assert.Equal("the offer", File.ReadAllText(Directory.GetFiles(destination, "offer.txt", SearchOption.AllDirectories)[0]));
            }
            finally
            {
                try { Directory.Delete(destination, true); } catch (IOException) { }
            }
        }
    }
}
