// Stand-in for the tree-with-columns control library the WinForms client uses (outside code that
// no package serves): one node of the tree, wrapping a model item (Tag).
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace TreeView.Controls.Tree
{
    public class TreeNodeAdv
    {
        private readonly List<TreeNodeAdv> children = new List<TreeNodeAdv>();
        private bool isExpanded;

        internal TreeNodeAdv(TreeViewAdv tree, object tag)
        {
            Tree = tree;
            Tag = tag;
            Children = new ReadOnlyCollection<TreeNodeAdv>(children);
        }

        public object Tag { get; private set; }
        public TreeViewAdv Tree { get; private set; }
        public TreeNodeAdv Parent { get; internal set; }
        public ReadOnlyCollection<TreeNodeAdv> Children { get; private set; }

        internal List<TreeNodeAdv> Nodes
        {
            get { return children; }
        }

        /// <summary>
        /// Children were read from the model.
        /// </summary>
        internal bool ChildrenRead { get; set; }

        public bool IsLeaf { get; internal set; }

        /// <summary>
        /// The node is left out of the backup (drawn greyed).
        /// </summary>
        public bool IsExclude { get; set; }

        public bool CanExpand
        {
            get { return !IsLeaf; }
        }

        public bool IsExpanded
        {
            get { return isExpanded; }
            set
            {
                if (value)
                    Expand();
                else
                    Collapse();
            }
        }

        public int Level
        {
            get { return Parent == null ? -1 : Parent.Level + 1; }
        }

        public int Index
        {
            get { return Parent == null ? -1 : Parent.children.IndexOf(this); }
        }

        public bool IsSelected
        {
            get { return Tree != null && Tree.SelectedNodes.Contains(this); }
        }

        public void Expand()
        {
            if (isExpanded || IsLeaf || Tree == null)
                return;
            Tree.SetExpanded(this, true);
            isExpanded = true;
        }

        public void Collapse()
        {
            if (!isExpanded || Tree == null)
                return;
            Tree.SetExpanded(this, false);
            isExpanded = false;
        }

        internal void SetExpandedFlag(bool value)
        {
            isExpanded = value;
        }

        public override string ToString()
        {
            return Tag == null ? string.Empty : Tag.ToString();
        }
    }
}
