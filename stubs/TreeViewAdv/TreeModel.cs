// Stand-in for the tree-with-columns control library the WinForms client uses (outside code that
// no package serves): the model side, which the client's tree models implement and raise.
using System;
using System.Collections;
using System.Linq;

namespace TreeView.Controls.Tree
{
    /// <summary>
    /// Where a tree gets its nodes: the children of a path (the empty path for the top level),
    /// whether a path is a leaf, and notices of changes.
    /// </summary>
    public interface ITreeModel
    {
        IEnumerable GetChildren(TreePath treePath);
        bool IsLeaf(TreePath treePath);
        event EventHandler<TreeModelEventArgs> NodesChanged;
        event EventHandler<TreeModelEventArgs> NodesInserted;
        event EventHandler<TreeModelEventArgs> NodesRemoved;
        event EventHandler<TreePathEventArgs> StructureChanged;
    }

    /// <summary>
    /// Marks the items a model hands to the tree.
    /// </summary>
    public interface IItem
    {
    }

    /// <summary>
    /// The model items from the top of the tree down to one item.
    /// </summary>
    public class TreePath
    {
        public static readonly TreePath Empty = new TreePath();

        private readonly object[] fullPath;

        public TreePath()
        {
            fullPath = new object[0];
        }

        public TreePath(object node)
        {
            fullPath = new[] { node };
        }

        public TreePath(object[] path)
        {
            fullPath = path ?? new object[0];
        }

        public TreePath(TreePath parent, object node)
        {
            fullPath = parent.fullPath.Concat(new[] { node }).ToArray();
        }

        public object[] FullPath
        {
            get { return fullPath; }
        }

        public object FirstNode
        {
            get { return fullPath.Length > 0 ? fullPath[0] : null; }
        }

        public object LastNode
        {
            get { return fullPath.Length > 0 ? fullPath[fullPath.Length - 1] : null; }
        }

        public bool IsEmpty()
        {
            return fullPath.Length == 0;
        }
    }

    public class TreePathEventArgs : EventArgs
    {
        public TreePathEventArgs()
        {
            Path = TreePath.Empty;
        }

        public TreePathEventArgs(TreePath path)
        {
            Path = path ?? TreePath.Empty;
        }

        public TreePath Path { get; private set; }
    }

    /// <summary>
    /// Nodes under Path changed, were inserted or removed: the items and, when known, their
    /// positions among the parent's children.
    /// </summary>
    public class TreeModelEventArgs : TreePathEventArgs
    {
        public TreeModelEventArgs(TreePath parent, object[] children)
            : this(parent, null, children)
        {
        }

        public TreeModelEventArgs(TreePath parent, int[] indices, object[] children)
            : base(parent)
        {
            Indices = indices ?? new int[0];
            Children = children ?? new object[0];
        }

        public object[] Children { get; private set; }
        public int[] Indices { get; private set; }
    }
}
