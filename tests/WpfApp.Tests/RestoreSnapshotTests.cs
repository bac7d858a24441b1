using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BriveDor.ViewModels;
using BriveDor.ViewModels.Restore;
using BriveDor.ViewModels.ViewModelServices;
using TreeControls.Tree;
using Xunit;

namespace WpfApp.Tests
{
    /// <summary>Job 7: a dedup account's computer listed as it was at a chosen time (snapshot).</summary>
    [Collection("WpfApp")]
    public class RestoreSnapshotTests
    {
        private readonly AppFixture app;

        public RestoreSnapshotTests(AppFixture app)
        {
            this.app = app;
        }

        [Fact]
        public void A_snapshot_lists_the_files_as_they_were_at_the_chosen_time()
        {
            ShellViewModel shell = app.Shell;
            app.OnUi(() => shell.LogoutCommand.Execute(null));
            app.SignedOut();
            string user = app.NewAccount();
            lock (app.Cloud.State)
                app.Cloud.Get<Dictionary<string, string>>("account.states")[user] = "dedup";
            // A computer of the account, as its backups left it: plan.txt's first version from
            // 2020, then changed; news.txt only backed up now.
            string account = Path.Combine(app.EngineRoot, user);
            string stored = Path.Combine(account, "home", "OLDPC1", "Docs");
            Directory.CreateDirectory(stored);
            Directory.CreateDirectory(Path.Combine(account, ".evs_devices"));
            File.WriteAllText(Path.Combine(account, ".evs_devices", "OLDPC1"), "OLD-DESKTOP");
            File.WriteAllText(Path.Combine(stored, "plan.txt"), "the plan, changed");
            File.WriteAllText(Path.Combine(stored, "news.txt"), "news");
            string old = Path.Combine(account, ".evs_versions", "home", "OLDPC1", "Docs", "plan.txt");
            Directory.CreateDirectory(old);
            File.WriteAllText(Path.Combine(old, "1"), "the plan");
            File.SetLastWriteTime(Path.Combine(old, "1"), new DateTime(2020, 6, 1));
            shell = app.SignIn(user);
            Assert.True(shell.IsLoginSuccessful, shell.ErrorMessage);
            RestoreViewModel screen = app.RestoreScreen;
            SnapShotViewModel.OpenSnapShotWindow chosen = present => new DateTime(2021, 1, 1);
            screen.RestoreSnapShotHeaderVM.OpenSnapShotWindowEvent += chosen;
            try
            {
                RestoreCommonHeaderGrid header = screen.RestoreCommonHeaderVM;
                app.OnUi(() => header.GetDeviceList(BriveDor.ViewModels.EVSOperations.AuthListType.OnlineTreeview)).Wait();
                AppFixture.WaitUntil(() => app.OnUi(() => header.RestoreMachineList.Any(m => m.NickName.StartsWith("OLD-DESKTOP"))), 60);
                app.OnUi(() => header.SelectedMachine = header.RestoreMachineList.First(m => m.NickName.StartsWith("OLD-DESKTOP")));
                app.OnUi(() => header.SnapShotsCommand.Execute(null));
                RestoreGridViewModel grid = screen.RestoreTreeVM;
                TreeList tree = grid._treeList;
                // The snapshot tree opens its top row (the account) by itself.
                Func<TreeNode> docs = () => tree.Root.Children.SelectMany(top => top.Children).FirstOrDefault(node => node.Tag.Name == "Docs");
                AppFixture.WaitUntil(() => docs() != null, 60);
                TreeNode folder = docs();
                app.OnUi(() => grid.GetChildren(folder, tree, true));
                AppFixture.WaitUntil(() => folder.Children.Any(), 30);
                // plan.txt's 2020 version (news.txt was not backed up yet).
                Assert.Equal(new[] { "plan.txt" }, folder.Children.Select(child => child.Tag.Name));
                Assert.Equal("8", folder.Children.Single().Tag.Size);
            }
            finally
            {
                screen.RestoreSnapShotHeaderVM.OpenSnapShotWindowEvent -= chosen;
                app.OnUi(() => screen.RestoreSnapShotHeaderVM.CloseSnapshotViewCommand.Execute(null));
                app.OnUi(() => shell.LogoutCommand.Execute(null));
                app.SignedOut();
            }
        }
    }
}
