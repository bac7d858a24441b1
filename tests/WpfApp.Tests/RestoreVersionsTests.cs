using System.IO;
using System.Linq;
using BriveDor.ViewModels.EVSOperations;
using BriveDor.ViewModels.Restore;
using BriveDor.ViewModels.ViewModelServices;
using TreeControls.Tree;
using Xunit;

namespace WpfApp.Tests
{
    /// <summary>Job 7: a backed-up file's versions, from the restore tree's menu.</summary>
    [Collection("WpfApp")]
    public class RestoreVersionsTests
    {
        private readonly AppFixture app;

        public RestoreVersionsTests(AppFixture app)
        {
            this.app = app;
        }

        [Fact]
        public void The_versions_panel_lists_each_version_of_the_selected_file()
        {
            // An account of its own with one folder at the top (see RestoreFileTests).
            BriveDor.ViewModels.ShellViewModel shell = app.Shell;
            app.OnUi(() => shell.LogoutCommand.Execute(null));
            app.SignedOut();
            shell = app.Shell;
            string account = Path.Combine(app.EngineRoot, app.User);
            Directory.CreateDirectory(Path.Combine(account, "home", "Notes"));
            File.WriteAllText(Path.Combine(account, "home", "Notes", "draft.txt"), "second draft");
            Directory.CreateDirectory(Path.Combine(account, ".evs_versions", "home", "Notes", "draft.txt"));
            File.WriteAllText(Path.Combine(account, ".evs_versions", "home", "Notes", "draft.txt", "1"), "first");
            RestoreViewModel screen = app.RestoreScreen;
            RestoreGridViewModel grid = screen.RestoreOnlineTreeVM;
            TreeList tree = grid._treeList;
            app.OnUi(() => grid.GetChildren(tree.Root, tree, true));
            TreeNode top = tree.Root.Children.Single();
            app.OnUi(() => grid.GetChildren(top, tree, true));
            AppFixture.WaitUntil(() => top.Children.Any(node => node.Tag.Name == "Notes"), 30);
            TreeNode notes = top.Children.Single(node => node.Tag.Name == "Notes");
            app.OnUi(() => grid.GetChildren(notes, tree, true));
            AppFixture.WaitUntil(() => notes.Children.Any(), 30);

            app.OnUi(() =>
            {
                tree.SelectedItem = notes.Children.Single();
                grid.PreviousVersionCOmmand.Execute(null);
            });
            Assert.True(screen.RestoreCommonGrid.IsVersionUIVisible);
            AppFixture.WaitUntil(() => screen.RestoreCommonGrid.Versions.Count == 2, 30);
            Assert.Equal(new[] { 1, 2 }, screen.RestoreCommonGrid.Versions.Select(v => v.Version).ToArray());
        }
    }
}
