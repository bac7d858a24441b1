using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Client.Utility;
using GarviNix.AppResource;
using GarviNix.Utility;
using TreeView.Controls.Tree;

namespace Client.TreeViews
{
    /// <summary>
    /// The check marks of the trees and the sets they stand for: the backup set's folders
    /// (EnumBkupSet), the restore set's backed-up paths (EnumRstSet) and the default folders
    /// offered for a first backup (EnumMyFilesSet); the *Tmp lists hold the set as last loaded.
    /// A folder's mark follows its children (checked, unchecked or indeterminate).
    /// </summary>
    public class TreeViewControl_Old
    {
        public List<string> EnumBkupSet = new List<string>();
        public List<string> EnumBkupSetTmp = new List<string>();
        public List<string> EnumRstSet = new List<string>();
        public List<string> EnumRstSetTmp = new List<string>();
        public List<string> EnumMyFilesSet = new List<string>();

        private static BaseItem Item(TreeNodeAdv node)
        {
            return node == null ? null : node.Tag as BaseItem;
        }

        /// <summary>Sets a node and everything under it to one mark.</summary>
        public void SetCheckState(TreeNodeAdv node, CheckState state)
        {
            BaseItem item = Item(node);
            if (item == null || item is ExpanderItem)
                return;
            item.IsChecked = state;
            foreach (TreeNodeAdv child in node.Children)
                SetCheckState(child, state);
        }

        public void UnCheckAll(TreeNodeAdv node)
        {
            SetCheckState(node, CheckState.Unchecked);
        }

        /// <summary>
        /// Gives the node's parents the mark their children make: checked when all are, unchecked
        /// when none is, indeterminate otherwise.
        /// </summary>
        public void ParentCheck(TreeNodeAdv node)
        {
            for (TreeNodeAdv parent = node == null ? null : node.Parent; Item(parent) != null; parent = parent.Parent)
            {
                List<BaseItem> children = parent.Children.Select(Item).Where(i => i != null && !(i is ExpanderItem)).ToList();
                if (children.Count == 0)
                    continue;
                if (children.All(c => c.IsChecked == CheckState.Checked))
                    Item(parent).IsChecked = CheckState.Checked;
                else if (children.All(c => c.IsChecked == CheckState.Unchecked))
                    Item(parent).IsChecked = CheckState.Unchecked;
                else
                    Item(parent).IsChecked = CheckState.Indeterminate;
            }
        }

        /// <summary>
        /// The checked paths under node (a checked folder stands for all it holds). With
        /// bListOnly false the checked nodes also leave the tree, after a delete or a move.
        /// </summary>
        public List<string> DeleteTreeNodes(TreeNodeAdv node, bool bListOnly)
        {
            List<string> paths = new List<string>();
            List<TreeNodeAdv> checkedNodes = new List<TreeNodeAdv>();
            Collect(node, paths, checkedNodes);
            if (!bListOnly)
            {
                foreach (TreeNodeAdv checkedNode in checkedNodes)
                {
                    FolderBrowserModel model = node.Tree == null ? null : node.Tree.Model as FolderBrowserModel;
                    if (model != null)
                        model.RemoveItem(Item(checkedNode));
                }
            }
            return paths;
        }

        private static void Collect(TreeNodeAdv node, List<string> paths, List<TreeNodeAdv> checkedNodes)
        {
            BaseItem item = Item(node);
            if (item == null || item is ExpanderItem)
                return;
            if (item.IsChecked == CheckState.Checked && !item.IsRoot)
            {
                paths.Add(item.IsFile ? item.ItemPath : item.ItemPath.TrimEnd('/') + "/");
                checkedNodes.Add(node);
                return;
            }
            if (item.IsChecked == CheckState.Unchecked && !item.IsRoot)
                return;
            foreach (TreeNodeAdv child in node.Children.ToList())
                Collect(child, paths, checkedNodes);
        }

        /// <summary>
        /// Marks the backup-set tree from the set: a folder in the set is checked, one holding a
        /// member indeterminate.
        /// </summary>
        public void TraverseColtree(TreeNodeAdv node, ref List<string> set, ref List<string> setTmp)
        {
            MarkFromSet(node, set, '\\');
        }

        /// <summary>Marks the restore tree from the restore set.</summary>
        public void TraverseRestoreColtree(TreeNodeAdv node, ref List<string> set, ref List<string> setTmp)
        {
            MarkFromSet(node, set, '/');
        }

        private void MarkFromSet(TreeNodeAdv node, List<string> set, char separator)
        {
            BaseItem item = Item(node);
            if (item == null || item is ExpanderItem)
                return;
            string path = Normalize(item.ItemPath, separator);
            if (set.Any(s => string.Equals(Normalize(s, separator), path, StringComparison.OrdinalIgnoreCase)))
                item.IsChecked = CheckState.Checked;
            else if (set.Any(s => Normalize(s, separator).StartsWith(path + separator, StringComparison.OrdinalIgnoreCase)))
                item.IsChecked = CheckState.Indeterminate;
            else if (Item(node.Parent) == null || Item(node.Parent).IsChecked != CheckState.Checked)
                item.IsChecked = CheckState.Unchecked;
            foreach (TreeNodeAdv child in node.Children)
                MarkFromSet(child, set, separator);
        }

        private static string Normalize(string path, char separator)
        {
            string p = (path ?? string.Empty).Replace(separator == '/' ? '\\' : '/', separator);
            int colon = separator == '/' ? p.LastIndexOf(':') : -1;
            if (colon > 0)
                p = p.Substring(0, colon);
            return p.TrimEnd(separator);
        }

        /// <summary>
        /// Unchecks the nodes of the paths taken out of the restore set (removed), and drops them
        /// from the set.
        /// </summary>
        public void UncheckDeleteBkSet(TreeNodeAdv node, List<string> removed, ref List<string> set, bool bRestore)
        {
            char separator = bRestore ? '/' : '\\';
            List<string> gone = removed.Select(r => Normalize(r, separator)).ToList();
            set = set.Where(s => !gone.Contains(Normalize(s, separator), StringComparer.OrdinalIgnoreCase)).ToList();
            Uncheck(node, gone, separator);
        }

        private void Uncheck(TreeNodeAdv node, List<string> gone, char separator)
        {
            BaseItem item = Item(node);
            if (item == null)
                return;
            if (gone.Contains(Normalize(item.ItemPath, separator), StringComparer.OrdinalIgnoreCase))
                SetCheckState(node, CheckState.Unchecked);
            foreach (TreeNodeAdv child in node.Children)
                Uncheck(child, gone, separator);
            ParentCheck(node);
        }

        /// <summary>
        /// Writes the restore set, one backed-up path a line, to the file the restore reads: the
        /// local backup's (LocalRestoreSet.txt) or the account's (RestoresetFileName).
        /// </summary>
        public bool SaveRestoreSet(bool bIsLocalTree, bool bIsTrash, bool bIsSnapshot)
        {
            GlobalOperation global = new GlobalOperation();
            Util objUtil = new Util(global.sAppPath, global.sEXEPath);
            try
            {
                string file = bIsLocalTree ? "LocalRestoreSet.txt" : ResourceDictionary.Resources.GetResource("RestoresetFileName");
                StringBuilder content = new StringBuilder();
                foreach (string path in EnumRstSet.Distinct())
                {
                    if (content.Length > 0)
                        content.Append(Environment.NewLine);
                    content.Append(Util.ConvertToUnixPath(path));
                }
                // UTF-16, as the window's other restore sets (WriteDataToRestoreFile): the restore reads it so.
                return objUtil.WriteFile(global.sAppPath + objUtil.IBCOMMON + "\\" + global.sUsername + "\\", file, content.ToString(), Encoding.Unicode);
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("SaveRestoreSet: " + ex.Message);
                return false;
            }
        }
    }
}
