using System;
using System.Linq;
using System.Windows.Forms;
using BriveDor.ViewModels.Utility;
using DralaTec.CustomControls.TreeView.TreeViewReferences;
using TreeView.Controls.Tree;
using TreeView.Controls.Tree.NodeControls;

namespace DralaTec.CustomControls.TreeView
{
    /// <summary>
    /// The tree BackupTreeView hosts to pick what is backed up: this computer's default folders
    /// and drives and their folders and files (Model), with check boxes. Items are the checked
    /// paths; a check changes them and raises ItemsChanged. A path under a checked folder shows
    /// checked.
    /// </summary>
    public class CustomTreeView : TreeViewAdv
    {
        private readonly Model model;

        public event EventHandler ItemsChanged;

        public ExtendedList<string> Items { get; set; }

        /// <summary>
        /// Stops the folder listings that are running.
        /// </summary>
        public bool CancelExpandThreads
        {
            get { return model.CancelThreads; }
            set { model.CancelThreads = value; }
        }

        public bool IsEnumRunning { get; set; }

        public CustomTreeView(BackupTreeView owner, bool canExcludeFiles)
        {
            Items = new ExtendedList<string>();
            model = new Model(Environment.MachineName) { bshowmappeddrives = owner.IsMappedDrivesRequired, canExcludefiles = canExcludeFiles };
            NodeControls.Add(new NodeCheckBox { DataPropertyName = "CheckState" });
            NodeControls.Add(new NodeTextBox { DataPropertyName = "Name" });
            Expanded += (s, e) => ShowChecks(e.Node);
            NodeCheck += OnNodeCheck;
            Model = model;
        }

        public void setcanExcludefiles(bool canExclude)
        {
            model.canExcludefiles = canExclude;
        }

        private bool IsChecked(string path)
        {
            return Items.Any(item => string.Equals(item.TrimEnd('\\'), path.TrimEnd('\\'), StringComparison.OrdinalIgnoreCase)
                || path.StartsWith(item.TrimEnd('\\') + "\\", StringComparison.OrdinalIgnoreCase));
        }

        private void ShowChecks(TreeNodeAdv node)
        {
            foreach (TreeNodeAdv child in node.Children)
            {
                BaseItem item = child.Tag as BaseItem;
                if (item != null && !item.IsRoot)
                    item.CheckState = IsChecked(item.ItemPath) ? CheckState.Checked : CheckState.Unchecked;
            }
            Invalidate();
        }

        private void OnNodeCheck(object sender, TreeNodeAdvMouseEventArgs e)
        {
            BaseItem item = e.Node.Tag as BaseItem;
            if (item == null || item.IsRoot)
                return;
            string path = item.ItemPath.TrimEnd('\\');
            foreach (string covered in Items.Where(i => string.Equals(i.TrimEnd('\\'), path, StringComparison.OrdinalIgnoreCase)
                || i.StartsWith(path + "\\", StringComparison.OrdinalIgnoreCase)).ToList())
                Items.Remove(covered);
            if (item.CheckState == CheckState.Checked)
                Items.Add(item.ItemPath);
            ShowChecks(e.Node);
            ItemsChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
