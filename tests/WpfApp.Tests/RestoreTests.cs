using System.IO;
using System.Linq;
using System.Threading;
using BriveDor.ViewModels.Restore;
using BriveDor.ViewModels.ViewModelServices;
using BriveDor.ViewModels.EVSOperations;
using TreeControls.Tree;
using Xunit;

namespace WpfApp.Tests
{
    /// <summary>Job 7: the restore screen's tree of what the account holds.</summary>
    [Collection("WpfApp")]
    public class RestoreTests
    {
        private readonly AppFixture app;

        public RestoreTests(AppFixture app)
        {
            this.app = app;
        }

        [Fact]
        public void The_online_tree_lists_the_accounts_folders_and_files()
        {
            object shell = app.Shell;
            // What a backup left in the account's storage (the engine stand-in's folder).
            string stored = Path.Combine(app.EngineRoot, app.User, "home", "Docs");
            Directory.CreateDirectory(stored);
            File.WriteAllText(Path.Combine(stored, "plan.txt"), "the plan");
            RestoreGridViewModel grid = app.OnUi(() =>
            {
                ViewModelService.Instance.authlistType = AuthListType.OnlineTreeview;
                return new RestoreGridViewModel(AuthListType.OnlineTreeview, SynchronizationContext.Current);
            });
            TreeList tree = grid._treeList;
            app.OnUi(() => grid.GetChildren(tree.Root, tree, true));
            TreeNode top = tree.Root.Children.Single();
            app.OnUi(() => grid.GetChildren(top, tree, true));
            AppFixture.WaitUntil(() => top.Children.Any(), 60);
            TreeNode docs = top.Children.Single(node => node.Tag.Name == "Docs");
            app.OnUi(() => grid.GetChildren(docs, tree, true));
            AppFixture.WaitUntil(() => docs.Children.Any(), 60);
            Assert.Equal("plan.txt", docs.Children.Single().Tag.Name);
        }
    }
}
