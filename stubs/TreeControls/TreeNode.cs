// Stand-in for the outside WPF tree-list library (TreeControls.Tree): a node of the tree list.
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace TreeControls.Tree
{
    /// <summary>
    /// A row of the tree list: its item (Tag), its children, and whether it is expanded and
    /// checked. Checking a node checks its children; a parent whose children differ is partly
    /// checked (IsChecked null).
    /// </summary>
    public class TreeNode : INotifyPropertyChanged
    {
        private bool? isChecked = false;
        private bool isExpanded;
        private bool isEnabled = true;

        public event PropertyChangedEventHandler PropertyChanged;

        public TreeNode()
        {
            Children = new ObservableCollection<TreeNode>();
            IsCheckboxVisible = true;
        }

        public TreeNode(TreeList tree, TreeNode parent, TreeDetails tag)
            : this()
        {
            Tree = tree;
            ParentNode = parent;
            Tag = tag;
            Level = parent == null ? -1 : parent.Level + 1;
        }

        public TreeList Tree { get; internal set; }
        public TreeDetails Tag { get; set; }
        public TreeNode ParentNode { get; internal set; }

        public TreeNode Parent
        {
            get { return ParentNode; }
        }

        public ObservableCollection<TreeNode> Children { get; private set; }
        public int Level { get; internal set; }
        public bool IsCheckboxVisible { get; set; }

        /// <summary>
        /// Whether the children were asked for once (they are not asked again).
        /// </summary>
        public bool IsExpandedOnce { get; set; }

        /// <summary>
        /// Whether the node can have children (the tree's model answers).
        /// </summary>
        public bool HasChildren { get; set; }

        public bool IsExpanded
        {
            get { return isExpanded; }
            set
            {
                if (isExpanded == value)
                    return;
                isExpanded = value;
                if (Tree != null)
                    Tree.OnExpandedChanged(this);
                Raise(nameof(IsExpanded));
            }
        }

        public bool IsEnabled
        {
            get { return isEnabled; }
            set
            {
                isEnabled = value;
                Raise(nameof(IsEnabled));
            }
        }

        /// <summary>
        /// The check mark itself, set without passing it to children or parents.
        /// </summary>
        public bool? _isChecked
        {
            get { return isChecked; }
            set { isChecked = value; }
        }

        /// <summary>
        /// Opens or closes the node; a node already asked for its children is not asked again.
        /// </summary>
        public void AssignIsExpanded(bool value)
        {
            IsExpanded = value;
        }

        public bool? IsChecked
        {
            get { return isChecked; }
            set { SetIsChecked(value, true, true); }
        }

        /// <summary>
        /// Sets the check mark, down to the children and up to the parents as asked.
        /// </summary>
        public void SetIsChecked(bool? value, bool updateChildren, bool updateParent)
        {
            if (isChecked == value)
                return;
            isChecked = value;
            if (updateChildren && value.HasValue)
            {
                foreach (TreeNode child in Children)
                    child.SetIsChecked(value, true, false);
            }
            if (updateParent && ParentNode != null)
                ParentNode.VerifyCheckState();
            Raise(nameof(IsChecked));
        }

        private void VerifyCheckState()
        {
            bool? state = null;
            for (int i = 0; i < Children.Count; i++)
            {
                bool? current = Children[i].IsChecked;
                if (i == 0)
                {
                    state = current;
                }
                else if (state != current)
                {
                    state = null;
                    break;
                }
            }
            SetIsChecked(state, false, true);
        }

        public void RemoveChildAt(int index)
        {
            TreeNode child = Children[index];
            Children.RemoveAt(index);
            if (Tree != null)
                Tree.OnNodeRemoved(child);
        }

        /// <summary>
        /// This node and every node under it.
        /// </summary>
        public System.Collections.Generic.IEnumerable<TreeNode> Descendants()
        {
            yield return this;
            foreach (TreeNode node in Children.SelectMany(c => c.Descendants()))
                yield return node;
        }

        internal void Raise(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public override string ToString()
        {
            return Tag != null ? Tag.Name : string.Empty;
        }
    }
}
