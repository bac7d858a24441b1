// Stand-in for the tree-with-columns control library the WinForms client uses (outside code that
// no package serves): a column of the tree and the node controls drawn in the columns.
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace TreeView.Controls.Tree
{
    public class TreeColumn
    {
        public TreeColumn()
            : this(string.Empty, 100)
        {
        }

        public TreeColumn(string header, int width)
        {
            Header = header;
            Width = width;
            IsVisible = true;
            SortOrder = SortOrder.None;
        }

        public string Header { get; set; }
        public int Width { get; set; }
        public bool IsVisible { get; set; }
        public bool Sortable { get; set; }
        public SortOrder SortOrder { get; set; }
        public HorizontalAlignment TextAlign { get; set; }

        /// <summary>
        /// Shown when the pointer rests on the column's header.
        /// </summary>
        public string TooltipText { get; set; }

        public override string ToString()
        {
            return Header;
        }
    }

    public class TreeColumnEventArgs : EventArgs
    {
        public TreeColumnEventArgs(TreeColumn column)
        {
            Column = column;
        }

        public TreeColumn Column { get; private set; }
    }

    public class TreeViewAdvEventArgs : EventArgs
    {
        public TreeViewAdvEventArgs(TreeNodeAdv node)
        {
            Node = node;
        }

        public TreeNodeAdv Node { get; private set; }
    }

    public class TreeNodeAdvMouseEventArgs : MouseEventArgs
    {
        public TreeNodeAdvMouseEventArgs(TreeNodeAdv node, MouseEventArgs e)
            : base(e.Button, e.Clicks, e.X, e.Y, e.Delta)
        {
            Node = node;
        }

        public TreeNodeAdv Node { get; private set; }

        /// <summary>
        /// The node control under the mouse, if any.
        /// </summary>
        public NodeControls.NodeControl Control { get; internal set; }

        public bool Handled { get; set; }
    }
}

namespace TreeView.Controls.Tree.NodeControls
{
    /// <summary>
    /// Draws one value of each node (read from the node's item by DataPropertyName) in its
    /// column (ParentColumn; the first column when none).
    /// </summary>
    public abstract class NodeControl
    {
        public TreeColumn ParentColumn { get; set; }
        public string DataPropertyName { get; set; }

        /// <summary>
        /// Width taken in the column; 0 takes the rest of the column.
        /// </summary>
        internal abstract int Width { get; }

        internal abstract void Draw(Graphics g, Rectangle bounds, TreeNodeAdv node, Font font, Color foreColor);

        public object GetValue(TreeNodeAdv node)
        {
            if (node == null || node.Tag == null)
                return null;
            if (string.IsNullOrEmpty(DataPropertyName))
                return node.Tag;
            PropertyInfo property = node.Tag.GetType().GetProperty(DataPropertyName);
            return property == null ? null : property.GetValue(node.Tag, null);
        }

        public void SetValue(TreeNodeAdv node, object value)
        {
            if (node == null || node.Tag == null || string.IsNullOrEmpty(DataPropertyName))
                return;
            PropertyInfo property = node.Tag.GetType().GetProperty(DataPropertyName);
            if (property != null && property.CanWrite)
                property.SetValue(node.Tag, value, null);
        }
    }

    /// <summary>
    /// The item's text (the property, or the item itself when no property is named).
    /// </summary>
    public class NodeTextBox : NodeControl
    {
        internal override int Width
        {
            get { return 0; }
        }

        internal override void Draw(Graphics g, Rectangle bounds, TreeNodeAdv node, Font font, Color foreColor)
        {
            object value = GetValue(node);
            TextRenderer.DrawText(g, value == null ? string.Empty : value.ToString(), font, bounds, node.IsExclude ? SystemColors.GrayText : foreColor,
                TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine | TextFormatFlags.NoPrefix);
        }
    }

    /// <summary>
    /// A check box bound to a CheckState or bool property; clicking it checks or unchecks the
    /// node (the tree raises NodeCheck).
    /// </summary>
    public class NodeCheckBox : NodeControl
    {
        internal override int Width
        {
            get { return 18; }
        }

        public CheckState GetCheckState(TreeNodeAdv node)
        {
            object value = GetValue(node);
            if (value is CheckState)
                return (CheckState)value;
            if (value is bool)
                return (bool)value ? CheckState.Checked : CheckState.Unchecked;
            return CheckState.Unchecked;
        }

        /// <summary>
        /// Checked becomes unchecked; unchecked and indeterminate become checked.
        /// </summary>
        public void Toggle(TreeNodeAdv node)
        {
            CheckState next = GetCheckState(node) == CheckState.Checked ? CheckState.Unchecked : CheckState.Checked;
            object current = GetValue(node);
            SetValue(node, current is bool ? (next == CheckState.Checked) : next);
        }

        internal override void Draw(Graphics g, Rectangle bounds, TreeNodeAdv node, Font font, Color foreColor)
        {
            ButtonState state;
            switch (GetCheckState(node))
            {
                case CheckState.Checked: state = ButtonState.Checked; break;
                case CheckState.Indeterminate: state = ButtonState.Checked | ButtonState.Inactive; break;
                default: state = ButtonState.Normal; break;
            }
            ControlPaint.DrawCheckBox(g, bounds.Left + 1, bounds.Top + (bounds.Height - 13) / 2, 13, 13, state | ButtonState.Flat);
        }
    }

    /// <summary>
    /// An image bound to an Image property.
    /// </summary>
    public class NodeIcon : NodeControl
    {
        internal override int Width
        {
            get { return 20; }
        }

        internal override void Draw(Graphics g, Rectangle bounds, TreeNodeAdv node, Font font, Color foreColor)
        {
            Image image = GetValue(node) as Image;
            if (image != null)
                g.DrawImage(image, bounds.Left + 2, bounds.Top + (bounds.Height - 16) / 2, 16, 16);
        }
    }

    public class NodeControlsCollection : Collection<NodeControl>
    {
    }
}
