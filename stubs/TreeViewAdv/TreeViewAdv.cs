// Stand-in for the tree-with-columns control library the WinForms client uses (outside code that
// no package serves): the control. It reads its nodes from an ITreeModel (children read when a
// node is first expanded), draws one row per visible node with an expand glyph and the node
// controls in their columns under a header row, and handles selection, expand and collapse,
// check boxes, column clicks and item drags with the mouse and keys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TreeView.Controls.Tree.NodeControls;

namespace TreeView.Controls.Tree
{
    public class TreeViewAdv : UserControl
    {
        private const int Indent = 16;
        private ITreeModel model;
        private readonly List<TreeNodeAdv> selection = new List<TreeNodeAdv>();
        private List<TreeNodeAdv> rows = new List<TreeNodeAdv>();
        private int updateCount;
        private Point mouseDownAt;
        private TreeNodeAdv mouseDownNode;
        private readonly ToolTip headerToolTip = new ToolTip();
        private TreeColumn toolTipColumn;

        public event EventHandler<TreeViewAdvEventArgs> Expanding;
        public event EventHandler<TreeViewAdvEventArgs> Expanded;
        public event EventHandler<TreeViewAdvEventArgs> Collapsing;
        public event EventHandler<TreeViewAdvEventArgs> Collapsed;
        public event EventHandler SelectionChanged;
        public event EventHandler<TreeNodeAdvMouseEventArgs> NodeMouseClick;
        public event EventHandler<TreeNodeAdvMouseEventArgs> NodeMouseDoubleClick;
        /// <summary>
        /// A node's check box was clicked (after its value changed).
        /// </summary>
        public event EventHandler<TreeNodeAdvMouseEventArgs> NodeCheck;
        public event EventHandler<TreeColumnEventArgs> ColumnClicked;
        public event ItemDragEventHandler ItemDrag;

        public TreeViewAdv()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
            BackColor = SystemColors.Window;
            AutoScroll = true;
            RowHeight = 20;
            ColumnHeaderHeight = 22;
            Root = new TreeNodeAdv(this, null);
            Root.SetExpandedFlag(true);
            Columns = new Collection<TreeColumn>();
            NodeControls = new NodeControlsCollection();
            SelectedNodes = new ReadOnlyCollection<TreeNodeAdv>(selection);
        }

        #region Properties

        public TreeNodeAdv Root { get; private set; }
        public Collection<TreeColumn> Columns { get; private set; }
        public NodeControlsCollection NodeControls { get; private set; }
        public ReadOnlyCollection<TreeNodeAdv> SelectedNodes { get; private set; }
        public bool UseColumns { get; set; }
        public bool MultiSelect { get; set; }
        public int RowHeight { get; set; }
        public int ColumnHeaderHeight { get; set; }

        /// <summary>
        /// The device (computer) and disk whose backed-up files the tree shows.
        /// </summary>
        public string DeviceID { get; set; }
        public string DiskID { get; set; }

        /// <summary>
        /// The column the rows were last sorted by; null when unsorted.
        /// </summary>
        public TreeColumn SortedColumn { get; set; }

        public ITreeModel Model
        {
            get { return model; }
            set
            {
                if (model != null)
                {
                    model.NodesChanged -= Model_NodesChanged;
                    model.NodesInserted -= Model_NodesChanged;
                    model.NodesRemoved -= Model_NodesChanged;
                    model.StructureChanged -= Model_StructureChanged;
                }
                model = value;
                if (model != null)
                {
                    model.NodesChanged += Model_NodesChanged;
                    model.NodesInserted += Model_NodesChanged;
                    model.NodesRemoved += Model_NodesChanged;
                    model.StructureChanged += Model_StructureChanged;
                }
                selection.Clear();
                ReadChilds(Root, true);
            }
        }

        public TreeNodeAdv SelectedNode
        {
            get { return selection.Count > 0 ? selection[0] : null; }
            set
            {
                selection.Clear();
                if (value != null)
                {
                    for (TreeNodeAdv parent = value.Parent; parent != null && parent != Root; parent = parent.Parent)
                        parent.Expand();
                    selection.Add(value);
                }
                OnSelectionChanged();
            }
        }

        #endregion

        #region Nodes

        public void BeginUpdate()
        {
            updateCount++;
        }

        public void EndUpdate()
        {
            if (updateCount > 0 && --updateCount == 0)
                FullUpdate();
        }

        /// <summary>
        /// Lays out the visible rows again and repaints.
        /// </summary>
        public void FullUpdate()
        {
            if (updateCount > 0)
                return;
            rows = new List<TreeNodeAdv>();
            AddVisible(Root);
            AutoScrollMinSize = new Size(UseColumns ? Columns.Where(c => c.IsVisible).Sum(c => c.Width) : 0, HeaderHeight + rows.Count * RowHeight);
            Invalidate();
        }

        private void AddVisible(TreeNodeAdv node)
        {
            foreach (TreeNodeAdv child in node.Nodes)
            {
                rows.Add(child);
                if (child.IsExpanded)
                    AddVisible(child);
            }
        }

        /// <summary>
        /// Reads the node's children from the model again (kept expanded where the same items
        /// come back).
        /// </summary>
        public void ReadChilds(TreeNodeAdv parentNode, bool performFullUpdate)
        {
            if (parentNode == null)
                return;
            Dictionary<object, TreeNodeAdv> old = new Dictionary<object, TreeNodeAdv>();
            foreach (TreeNodeAdv child in parentNode.Nodes)
            {
                if (child.Tag != null && !old.ContainsKey(child.Tag))
                    old[child.Tag] = child;
            }
            // The children are read before the node is emptied: a model that tells of a change
            // while it lists them (the client's names its root then) reads them in between.
            TreePath path = GetPath(parentNode);
            IEnumerable children = model != null ? model.GetChildren(path) : null;
            parentNode.Nodes.Clear();
            if (model != null)
            {
                foreach (object item in children ?? new object[0])
                {
                    TreeNodeAdv node;
                    if (item != null && old.TryGetValue(item, out node))
                        old.Remove(item);
                    else
                        node = new TreeNodeAdv(this, item);
                    node.Parent = parentNode;
                    node.IsLeaf = model.IsLeaf(new TreePath(path, item));
                    parentNode.Nodes.Add(node);
                }
            }
            parentNode.ChildrenRead = true;
            selection.RemoveAll(n => !IsInTree(n));
            if (performFullUpdate)
                FullUpdate();
        }

        private bool IsInTree(TreeNodeAdv node)
        {
            while (node != null && node != Root)
            {
                if (node.Parent == null || !node.Parent.Nodes.Contains(node))
                    return false;
                node = node.Parent;
            }
            return node == Root;
        }

        public TreePath GetPath(TreeNodeAdv node)
        {
            if (node == null || node == Root)
                return TreePath.Empty;
            Stack<object> items = new Stack<object>();
            for (TreeNodeAdv n = node; n != null && n != Root; n = n.Parent)
                items.Push(n.Tag);
            return new TreePath(items.ToArray());
        }

        /// <summary>
        /// The node of a path among the nodes read so far; null when it is not there.
        /// </summary>
        public TreeNodeAdv FindNode(TreePath path)
        {
            TreeNodeAdv node = Root;
            foreach (object item in path.FullPath)
            {
                node = node.Nodes.FirstOrDefault(n => Equals(n.Tag, item));
                if (node == null)
                    return null;
            }
            return node;
        }

        internal void SetExpanded(TreeNodeAdv node, bool expand)
        {
            TreeViewAdvEventArgs args = new TreeViewAdvEventArgs(node);
            if (expand)
            {
                if (Expanding != null)
                    Expanding(this, args);
                if (!node.ChildrenRead)
                    ReadChilds(node, false);
                node.SetExpandedFlag(true);
                FullUpdate();
                if (Expanded != null)
                    Expanded(this, args);
            }
            else
            {
                if (Collapsing != null)
                    Collapsing(this, args);
                node.SetExpandedFlag(false);
                if (selection.Any(n => IsBelow(n, node)))
                    SelectedNode = node;
                FullUpdate();
                if (Collapsed != null)
                    Collapsed(this, args);
            }
        }

        private static bool IsBelow(TreeNodeAdv node, TreeNodeAdv ancestor)
        {
            for (TreeNodeAdv n = node.Parent; n != null; n = n.Parent)
            {
                if (n == ancestor)
                    return true;
            }
            return false;
        }

        public void ExpandAll()
        {
            BeginUpdate();
            ExpandAll(Root);
            EndUpdate();
        }

        private void ExpandAll(TreeNodeAdv node)
        {
            foreach (TreeNodeAdv child in node.Nodes.ToList())
            {
                child.Expand();
                ExpandAll(child);
            }
        }

        public void CollapseAll()
        {
            BeginUpdate();
            foreach (TreeNodeAdv node in rows.ToList())
                node.Collapse();
            EndUpdate();
        }

        private void Model_NodesChanged(object sender, TreeModelEventArgs e)
        {
            RefreshPath(e.Path);
        }

        private void Model_StructureChanged(object sender, TreePathEventArgs e)
        {
            RefreshPath(e.Path);
        }

        private void RefreshPath(TreePath path)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action(() => RefreshPath(path)));
                return;
            }
            TreeNodeAdv node = FindNode(path ?? TreePath.Empty);
            if (node != null && node.ChildrenRead)
                ReadChilds(node, true);
            else
                Invalidate();
        }

        private void OnSelectionChanged()
        {
            Invalidate();
            if (SelectionChanged != null)
                SelectionChanged(this, EventArgs.Empty);
        }

        #endregion

        #region Layout and painting

        private int HeaderHeight
        {
            get { return UseColumns ? ColumnHeaderHeight : 0; }
        }

        /// <summary>
        /// The node of the row at a point of the control; null when there is none.
        /// </summary>
        public TreeNodeAdv GetNodeAt(Point point)
        {
            int y = point.Y - AutoScrollPosition.Y - HeaderHeight;
            if (point.Y < HeaderHeight || y < 0)
                return null;
            int index = y / RowHeight;
            return index < rows.Count ? rows[index] : null;
        }

        /// <summary>
        /// Each visible column's left edge and width, in content coordinates.
        /// </summary>
        private List<KeyValuePair<TreeColumn, Rectangle>> ColumnBounds()
        {
            List<KeyValuePair<TreeColumn, Rectangle>> bounds = new List<KeyValuePair<TreeColumn, Rectangle>>();
            int x = 0;
            foreach (TreeColumn column in Columns.Where(c => c.IsVisible))
            {
                bounds.Add(new KeyValuePair<TreeColumn, Rectangle>(column, new Rectangle(x, 0, column.Width, HeaderHeight)));
                x += column.Width;
            }
            return bounds;
        }

        /// <summary>
        /// Where each node control of a row is drawn, in content coordinates.
        /// </summary>
        private List<KeyValuePair<NodeControl, Rectangle>> ControlBounds(TreeNodeAdv node, int rowTop)
        {
            List<KeyValuePair<NodeControl, Rectangle>> result = new List<KeyValuePair<NodeControl, Rectangle>>();
            List<KeyValuePair<TreeColumn, Rectangle>> columns = ColumnBounds();
            bool byColumns = UseColumns && columns.Count > 0;
            // Used width of each column (index -1: the whole row when columns are off).
            Dictionary<int, int> used = new Dictionary<int, int>();
            IEnumerable<NodeControl> controls = NodeControls.Count > 0 ? NodeControls : new NodeControl[] { new NodeTextBox() };
            foreach (NodeControl control in controls)
            {
                int column = -1;
                Rectangle area = new Rectangle(0, 0, Math.Max(ClientSize.Width, AutoScrollMinSize.Width), RowHeight);
                if (byColumns)
                {
                    column = control.ParentColumn == null ? 0 : columns.FindIndex(c => c.Key == control.ParentColumn);
                    if (column < 0)
                        continue;
                    area = columns[column].Value;
                }
                int offset;
                if (!used.TryGetValue(column, out offset))
                    offset = column <= 0 ? node.Level * Indent + Indent : 2;
                int left = area.Left + offset;
                int width = control.Width > 0 ? control.Width : Math.Max(0, area.Right - left);
                result.Add(new KeyValuePair<NodeControl, Rectangle>(control, new Rectangle(left, rowTop, width, RowHeight)));
                used[column] = offset + width;
            }
            return result;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            Point scroll = AutoScrollPosition;
            int first = Math.Max(0, (-scroll.Y) / RowHeight);
            for (int i = first; i < rows.Count; i++)
            {
                int top = HeaderHeight + i * RowHeight + scroll.Y;
                if (top > ClientSize.Height)
                    break;
                TreeNodeAdv node = rows[i];
                bool selected = selection.Contains(node);
                Rectangle row = new Rectangle(0, top, Math.Max(ClientSize.Width, AutoScrollMinSize.Width), RowHeight);
                if (selected)
                {
                    using (SolidBrush brush = new SolidBrush(Focused ? SystemColors.Highlight : SystemColors.ControlLight))
                        g.FillRectangle(brush, row);
                }
                if (!node.IsLeaf)
                {
                    int gx = node.Level * Indent + 4 + scroll.X;
                    Rectangle glyph = new Rectangle(gx, top + (RowHeight - 9) / 2, 9, 9);
                    g.DrawRectangle(SystemPens.ControlDark, glyph);
                    g.DrawLine(SystemPens.ControlText, glyph.Left + 2, glyph.Top + 4, glyph.Right - 2, glyph.Top + 4);
                    if (!node.IsExpanded)
                        g.DrawLine(SystemPens.ControlText, glyph.Left + 4, glyph.Top + 2, glyph.Left + 4, glyph.Bottom - 2);
                }
                // A see-through text colour (the client's restore panel hands one down) is drawn as
                // the control's text colour.
                Color fore = selected && Focused ? SystemColors.HighlightText : ForeColor.A == 0 ? SystemColors.ControlText : ForeColor;
                foreach (KeyValuePair<NodeControl, Rectangle> part in ControlBounds(node, top - scroll.Y))
                {
                    Rectangle bounds = part.Value;
                    bounds.Offset(scroll.X, scroll.Y);
                    part.Key.Draw(g, bounds, node, Font, fore);
                }
            }
            if (UseColumns)
            {
                foreach (KeyValuePair<TreeColumn, Rectangle> column in ColumnBounds())
                {
                    Rectangle header = column.Value;
                    header.Offset(scroll.X, 0);
                    g.FillRectangle(SystemBrushes.Control, header);
                    g.DrawRectangle(SystemPens.ControlDark, header.Left, header.Top, header.Width - 1, header.Height - 1);
                    string text = column.Key.Header ?? string.Empty;
                    if (column.Key == SortedColumn && column.Key.SortOrder != SortOrder.None)
                        text += column.Key.SortOrder == SortOrder.Ascending ? " \u25B2" : " \u25BC";
                    TextRenderer.DrawText(g, text, Font, Rectangle.Inflate(header, -4, 0), SystemColors.ControlText,
                        TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine);
                }
            }
        }

        #endregion

        #region Mouse and keys

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Focus();
            base.OnMouseDown(e);
            mouseDownAt = e.Location;
            mouseDownNode = null;
            if (UseColumns && e.Y < HeaderHeight)
            {
                foreach (KeyValuePair<TreeColumn, Rectangle> column in ColumnBounds())
                {
                    Rectangle header = column.Value;
                    header.Offset(AutoScrollPosition.X, 0);
                    if (header.Contains(e.Location) && ColumnClicked != null)
                        ColumnClicked(this, new TreeColumnEventArgs(column.Key));
                }
                return;
            }
            TreeNodeAdv node = GetNodeAt(e.Location);
            if (node == null)
                return;
            mouseDownNode = node;
            int contentX = e.X - AutoScrollPosition.X;
            int glyphLeft = node.Level * Indent + 2;
            if (!node.IsLeaf && contentX >= glyphLeft && contentX < glyphLeft + Indent)
            {
                node.IsExpanded = !node.IsExpanded;
                return;
            }
            if (MultiSelect && (ModifierKeys & Keys.Control) != 0)
            {
                if (!selection.Remove(node))
                    selection.Add(node);
                OnSelectionChanged();
            }
            else if (SelectedNode != node || selection.Count > 1)
            {
                SelectedNode = node;
            }

            TreeNodeAdvMouseEventArgs args = new TreeNodeAdvMouseEventArgs(node, e);
            int rowTop = HeaderHeight + rows.IndexOf(node) * RowHeight;
            foreach (KeyValuePair<NodeControl, Rectangle> part in ControlBounds(node, rowTop))
            {
                if (part.Value.Contains(contentX, e.Y - AutoScrollPosition.Y))
                    args.Control = part.Key;
            }
            NodeCheckBox check = args.Control as NodeCheckBox;
            if (check != null && e.Button == MouseButtons.Left)
            {
                check.Toggle(node);
                Invalidate();
                if (NodeCheck != null)
                    NodeCheck(this, args);
            }
            if (NodeMouseClick != null)
                NodeMouseClick(this, args);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            TreeColumn hovered = null;
            if (UseColumns && e.Y < HeaderHeight)
            {
                foreach (KeyValuePair<TreeColumn, Rectangle> column in ColumnBounds())
                {
                    Rectangle header = column.Value;
                    header.Offset(AutoScrollPosition.X, 0);
                    if (header.Contains(e.Location))
                        hovered = column.Key;
                }
            }
            if (hovered != toolTipColumn)
            {
                toolTipColumn = hovered;
                headerToolTip.SetToolTip(this, hovered == null ? null : hovered.TooltipText);
            }
            if (e.Button == MouseButtons.Left && mouseDownNode != null && ItemDrag != null
                && (Math.Abs(e.X - mouseDownAt.X) > SystemInformation.DragSize.Width || Math.Abs(e.Y - mouseDownAt.Y) > SystemInformation.DragSize.Height))
            {
                TreeNodeAdv[] dragged = selection.ToArray();
                mouseDownNode = null;
                ItemDrag(this, new ItemDragEventArgs(e.Button, dragged));
            }
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            TreeNodeAdv node = GetNodeAt(e.Location);
            if (node == null)
                return;
            TreeNodeAdvMouseEventArgs args = new TreeNodeAdvMouseEventArgs(node, e);
            if (NodeMouseDoubleClick != null)
                NodeMouseDoubleClick(this, args);
            if (!args.Handled && !node.IsLeaf)
                node.IsExpanded = !node.IsExpanded;
        }

        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Up:
                case Keys.Down:
                case Keys.Left:
                case Keys.Right:
                    return true;
            }
            return base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            TreeNodeAdv node = SelectedNode;
            int index = node == null ? -1 : rows.IndexOf(node);
            switch (e.KeyCode)
            {
                case Keys.Down:
                    if (index + 1 < rows.Count)
                        SelectedNode = rows[index + 1];
                    break;
                case Keys.Up:
                    if (index > 0)
                        SelectedNode = rows[index - 1];
                    break;
                case Keys.Right:
                    if (node != null)
                        node.Expand();
                    break;
                case Keys.Left:
                    if (node != null && node.IsExpanded)
                        node.Collapse();
                    else if (node != null && node.Parent != null && node.Parent != Root)
                        SelectedNode = node.Parent;
                    break;
                case Keys.Space:
                    NodeCheckBox check = NodeControls.OfType<NodeCheckBox>().FirstOrDefault();
                    if (node != null && check != null)
                    {
                        check.Toggle(node);
                        Invalidate();
                        if (NodeCheck != null)
                            NodeCheck(this, new TreeNodeAdvMouseEventArgs(node, new MouseEventArgs(MouseButtons.None, 0, 0, 0, 0)) { Control = check });
                    }
                    break;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                headerToolTip.Dispose();
            base.Dispose(disposing);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            Invalidate();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            Invalidate();
        }

        #endregion
    }
}
