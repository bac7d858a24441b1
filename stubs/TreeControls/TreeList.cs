// Stand-in for the outside WPF tree-list library (TreeControls.Tree): the tree list control.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using TreeControls.Util;

namespace TreeControls.Tree
{
    /// <summary>
    /// A list view that shows a tree: the rows are the visible nodes, indented by Level. Root is
    /// a hidden node (without item) whose children are the top rows. When a node is expanded for
    /// the first time the Model is asked for its children, which it hands back with SetChildren.
    /// </summary>
    public class TreeList : ListView
    {
        private readonly ObservableCollection<TreeNode> rows = new ObservableCollection<TreeNode>();
        private ITreeModel model;

        /// <summary>
        /// Raised when children were set (the listing reached the list).
        /// </summary>
        public event EventHandler TreelistLoaded;

        public TreeList()
        {
            Root = new TreeNode(this, null, null);
            Root.IsExpandedOnce = true;
            Root.HasChildren = true;
            ItemsSource = rows;
        }

        public TreeNode Root { get; private set; }

        /// <summary>
        /// The top nodes (the root's children).
        /// </summary>
        public ObservableCollection<TreeNode> Nodes
        {
            get { return Root.Children; }
        }

        public OperationStatus OperationStatus { get; set; }

        public ITreeModel Model
        {
            get { return model; }
            set
            {
                model = value;
                ClearItems();
            }
        }

        public TreeNode SelectedNode
        {
            get { return SelectedItem as TreeNode; }
        }

        /// <summary>
        /// Every checked node, in tree order (a checked parent and its checked children both;
        /// the callers drop the children a checked parent covers).
        /// </summary>
        public List<TreeNode> CheckedNodes
        {
            get
            {
                return Root.Descendants().Where(n => n != Root && n.IsChecked == true).ToList();
            }
        }

        /// <summary>
        /// Makes the items the children of parent (the root when null); each becomes expandable
        /// when the model says it has children (all folders when the model is not set), and is
        /// checked when the parent is or the model remembers it checked.
        /// </summary>
        public void SetChildren(TreeNode parent, IEnumerable<TreeDetails> items, bool keepExisting)
        {
            parent = parent ?? Root;
            if (!keepExisting)
                ClearChildren(parent);
            foreach (TreeDetails item in items)
                AddNode(parent, item, parent.IsChecked == true || model?.IsItemPreviouslyChecked(Location(item)) == true);
            OperationStatus = OperationStatus.ItemsAvailable;
            TreelistLoaded?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// SetChildren for a selection list: the items named in unselected (by full path) stay
        /// unchecked, the others are checked.
        /// </summary>
        public void SetChildren(TreeNode parent, IEnumerable<TreeDetails> items, Dictionary<string, string> unselected)
        {
            parent = parent ?? Root;
            ClearChildren(parent);
            foreach (TreeDetails item in items)
                AddNode(parent, item, unselected == null || !unselected.ContainsKey(item.FullPath));
            OperationStatus = OperationStatus.ItemsAvailable;
            TreelistLoaded?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// SetChildren for a parent given as the model received it (a node, else the root).
        /// </summary>
        public void SetChildren(object parent, IEnumerable<TreeDetails> items, bool keepExisting)
        {
            SetChildren(parent as TreeNode, items, keepExisting);
        }

        public void AddChildren(TreeNode parent, IEnumerable<TreeDetails> items)
        {
            SetChildren(parent, items, true);
        }

        /// <summary>
        /// Puts existing nodes (with what is under them) under parent, in the given order.
        /// </summary>
        public void AddChildren(TreeNode parent, IEnumerable<TreeNode> nodes)
        {
            parent = parent ?? Root;
            foreach (TreeNode node in nodes)
            {
                node.ParentNode = parent;
                node.Tree = this;
                parent.Children.Add(node);
                if (parent == Root || (parent.IsExpanded && rows.Contains(parent)))
                {
                    int index = IndexAfter(parent);
                    rows.Insert(index++, node);
                    if (node.IsExpanded)
                    {
                        foreach (TreeNode visible in VisibleUnder(node))
                            rows.Insert(index++, visible);
                    }
                }
            }
        }

        /// <summary>
        /// Checks the given children of parent by what the model remembers of their paths.
        /// </summary>
        public void UpdateChildStatus(TreeNode parent, IEnumerable<TreeNode> children, bool? previouslyChecked, bool updateChildren, bool updateParent)
        {
            foreach (TreeNode child in children)
                child.SetIsChecked(previouslyChecked ?? (model != null ? model.IsItemPreviouslyChecked(Location(child.Tag)) : false), updateChildren, updateParent);
        }

        /// <summary>
        /// Makes the items the children of parent (a node, else the root), each checked as
        /// previouslyChecked answers for its path (the parent's mark when it answers nothing).
        /// </summary>
        public void UpdateChildStatus(object parent, IEnumerable<TreeDetails> items, IItemPreviouslyChecked previouslyChecked, bool updateChildren, bool updateParent)
        {
            TreeNode parentNode = parent as TreeNode ?? Root;
            ClearChildren(parentNode);
            foreach (TreeDetails item in items)
            {
                bool? remembered = previouslyChecked?.Invoke(Location(item));
                AddNode(parentNode, item, remembered ?? parentNode.IsChecked == true);
            }
            OperationStatus = OperationStatus.ItemsAvailable;
            TreelistLoaded?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Where the model finds a node: its path, and for an item without children (as the
        /// program writes a file entry) the path and its size after a ':'.
        /// </summary>
        private string Location(TreeDetails item)
        {
            bool hasChildren = model != null ? model.HasChildren(item) : item.ResType != TreeDetails.ResourceType.File;
            return hasChildren ? item.FullPath : item.FullPath + ":" + item.Size;
        }

        private void AddNode(TreeNode parent, TreeDetails item, bool isChecked)
        {
            TreeNode node = new TreeNode(this, parent, item);
            node.HasChildren = model != null ? model.HasChildren(item) : item.ResType != TreeDetails.ResourceType.File;
            node.SetIsChecked(isChecked, false, false);
            parent.Children.Add(node);
            if (parent == Root || (parent.IsExpanded && rows.Contains(parent)))
                rows.Insert(IndexAfter(parent), node);
        }

        private int IndexAfter(TreeNode parent)
        {
            if (parent == Root)
                return rows.Count;
            int index = rows.IndexOf(parent) + 1;
            while (index < rows.Count && rows[index].Level > parent.Level)
                index++;
            return index;
        }

        private void ClearChildren(TreeNode parent)
        {
            foreach (TreeNode child in parent.Children.ToList())
            {
                foreach (TreeNode node in child.Descendants())
                    rows.Remove(node);
            }
            parent.Children.Clear();
        }

        /// <summary>
        /// Removes every row and the root's children.
        /// </summary>
        public void ClearItems()
        {
            rows.Clear();
            Root.Children.Clear();
            Root.SetIsChecked(false, false, false);
            OperationStatus = OperationStatus.WaitingItemsAvailable;
        }

        /// <summary>
        /// Removes what is under the root node (the first top node, such as "select all"), which stays.
        /// </summary>
        public void ClearRootNodeChildren()
        {
            if (Root.Children.Count > 0)
                ClearChildren(Root.Children[0]);
        }

        /// <summary>
        /// Removes the checked nodes (and what is under them) from the tree.
        /// </summary>
        public void DeleteCheckedItems()
        {
            foreach (TreeNode node in CheckedNodes)
            {
                TreeNode parent = node.ParentNode ?? Root;
                parent.RemoveChildAt(parent.Children.IndexOf(node));
            }
        }

        internal void OnExpandedChanged(TreeNode node)
        {
            if (node == Root)
                return;
            if (node.IsExpanded)
            {
                int index = rows.IndexOf(node) + 1;
                foreach (TreeNode visible in VisibleUnder(node))
                    rows.Insert(index++, visible);
                if (!node.IsExpandedOnce)
                {
                    node.IsExpandedOnce = true;
                    OperationStatus = OperationStatus.WaitingItemsAvailable;
                    model?.GetChildren(node, this, true);
                }
            }
            else
            {
                foreach (TreeNode descendant in node.Descendants().Skip(1))
                    rows.Remove(descendant);
            }
        }

        private static IEnumerable<TreeNode> VisibleUnder(TreeNode node)
        {
            foreach (TreeNode child in node.Children)
            {
                yield return child;
                if (child.IsExpanded)
                {
                    foreach (TreeNode visible in VisibleUnder(child))
                        yield return visible;
                }
            }
        }

        internal void OnNodeRemoved(TreeNode node)
        {
            foreach (TreeNode descendant in node.Descendants())
                rows.Remove(descendant);
        }
    }
}
