using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DralaTec.CustomControls.TreeView.TreeViewReferences;
using TreeView.Controls.Tree;
using Xunit;

namespace WpfApp.Tests
{
    /// <summary>Job 10: the backup tree's model lists this computer's drives, folders and files to pick from.</summary>
    [Collection("WpfApp")]
    public class FolderPickTests
    {
        private readonly AppFixture app;

        public FolderPickTests(AppFixture app)
        {
            this.app = app;
        }

        [Fact]
        public void The_tree_opens_a_drive_down_to_a_folder_and_marks_its_excluded_folder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "WpfAppTests_pick_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "keep"));
            Directory.CreateDirectory(Path.Combine(folder, "skip"));
            File.WriteAllText(Path.Combine(folder, "note.txt"), "note");
            // The full-path exclusions as the settings leave them ("1": in force).
            string excludes = (app.CommonFolder + "ExcludeOption.txt").Replace('\\', '/');
            File.WriteAllText(excludes, Path.Combine(folder, "skip") + "1\r\n");
            try
            {
                Model model = new Model(Environment.MachineName) { canExcludefiles = true };
                object root = model.GetChildren(TreePath.Empty).Cast<object>().Single();
                TreePath path = new TreePath(root);
                BaseItem item = model.GetChildren(path).Cast<BaseItem>().Single(drive => drive is DirectoryItem && drive.ItemPath == "/");
                foreach (string name in folder.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    path = new TreePath(path, item);
                    item = model.GetChildren(path).Cast<BaseItem>().Single(child => child.Name == name);
                }
                List<BaseItem> children = model.GetChildren(new TreePath(path, item)).Cast<BaseItem>().ToList();
                Assert.Equal(new[] { "keep", "skip", "note.txt" }, children.Select(child => child.Name));
                Assert.True(children.Single(child => child.Name == "skip").IsExcluded);
                Assert.False(children.Single(child => child.Name == "keep").IsExcluded);
                Assert.True(model.IsLeaf(new TreePath(path, children.Last())));
            }
            finally
            {
                File.Delete(excludes);
                Directory.Delete(folder, true);
            }
        }
    }
}
