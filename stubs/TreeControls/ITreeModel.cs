// Stand-in for the outside WPF tree-list library (TreeControls.Tree): the model that fills a
// tree list, and the small types around it.
using System;

namespace TreeControls.Tree
{
    /// <summary>
    /// Fills a tree list: the children of a node (handed to the list with SetChildren when they
    /// are ready), whether a node can have children, and whether a path was checked before.
    /// </summary>
    /// <summary>
    /// Whether the item at a path was checked before the listing (null: nothing remembered).
    /// </summary>
    public delegate bool? IItemPreviouslyChecked(string nodeLocation);

    public interface ITreeModel
    {
        void GetChildren(object parent, TreeList treeList, bool allowAddElement);
        bool HasChildren(object parent);
        bool? IsItemPreviouslyChecked(string nodeLocation);
    }

    /// <summary>
    /// The items from the root down to a node.
    /// </summary>
    public class TreePath
    {
        public object[] FullPath { get; private set; }

        public TreePath(params object[] path)
        {
            FullPath = path ?? new object[0];
        }

        public object LastNode
        {
            get { return FullPath.Length > 0 ? FullPath[FullPath.Length - 1] : null; }
        }

        public bool IsEmpty()
        {
            return FullPath.Length == 0;
        }
    }

    public class TreePathEventArgs : EventArgs
    {
        public TreePath Path { get; private set; }

        public TreePathEventArgs(TreePath path)
        {
            Path = path;
        }
    }

    public class TreeModelEventArgs : TreePathEventArgs
    {
        public object[] Children { get; private set; }

        public TreeModelEventArgs(TreePath parent, object[] children)
            : base(parent)
        {
            Children = children;
        }
    }
}
