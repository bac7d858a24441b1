using System;
using System.Drawing;
using System.Windows.Forms;

namespace UserControls
{
    /// <summary>
    /// The main window's tab strip: tabs drawn by the control itself, with their captions in
    /// HeaderFont placed by HeaderAlignment, the selected tab highlighted, and tabs without a
    /// caption left blank. HeaderWidth is the width of the strip when the tabs stand on the left
    /// or right.
    /// </summary>
    public class TabControlEx : TabControl
    {
        /// <summary>
        /// Tab layouts a product can choose (resource MainTabControlType).
        /// </summary>
        public enum ControlType
        {
            None = 0
        }

        private ContentAlignment headerAlignment = ContentAlignment.MiddleCenter;
        private Font headerFont;
        private int controlType;

        public TabControlEx()
        {
            DrawMode = TabDrawMode.OwnerDrawFixed;
        }

        public ContentAlignment HeaderAlignment
        {
            get { return headerAlignment; }
            set { headerAlignment = value; Invalidate(); }
        }

        public Font HeaderFont
        {
            get { return headerFont ?? Font; }
            set { headerFont = value; Invalidate(); }
        }

        /// <summary>
        /// Extra height added to each caption's line (0 keeps the tab's own height).
        /// </summary>
        public int HeaderHeight { get; set; }

        /// <summary>
        /// Width of the tab strip: the tabs' length across for left or right tabs, 0 otherwise.
        /// </summary>
        public int HeaderWidth
        {
            get { return Alignment == TabAlignment.Left || Alignment == TabAlignment.Right ? ItemSize.Height : 0; }
        }

        /// <summary>
        /// Bounds of the last tab's header (empty when there are no tabs).
        /// </summary>
        public Rectangle LastTabBounds
        {
            get { return TabCount > 0 ? GetTabRect(TabCount - 1) : Rectangle.Empty; }
        }

        public int CurrentControlType
        {
            get { return controlType; }
        }

        /// <summary>
        /// Chooses the tab layout (a ControlType value) and redraws the strip.
        /// </summary>
        public void SetControlType(int type)
        {
            controlType = type;
            Invalidate();
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            if (e.Index < 0 || e.Index >= TabCount)
                return;
            TabPage page = TabPages[e.Index];
            Rectangle bounds = e.Bounds;
            bool selected = e.Index == SelectedIndex;
            using (SolidBrush back = new SolidBrush(selected ? Color.FromArgb(0, 113, 188) : Color.FromArgb(234, 240, 244)))
                e.Graphics.FillRectangle(back, bounds);
            if (!string.IsNullOrEmpty(page.Text))
            {
                Rectangle text = new Rectangle(bounds.Left + 12, bounds.Top, Math.Max(0, bounds.Width - 24), bounds.Height + HeaderHeight);
                TextRenderer.DrawText(e.Graphics, page.Text, HeaderFont, text, selected ? Color.White : Color.FromArgb(51, 51, 51), Flags(headerAlignment));
            }
            base.OnDrawItem(e);
        }

        private static TextFormatFlags Flags(ContentAlignment alignment)
        {
            TextFormatFlags flags = TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis;
            switch (alignment)
            {
                case ContentAlignment.TopLeft: return flags | TextFormatFlags.Top | TextFormatFlags.Left;
                case ContentAlignment.TopCenter: return flags | TextFormatFlags.Top | TextFormatFlags.HorizontalCenter;
                case ContentAlignment.TopRight: return flags | TextFormatFlags.Top | TextFormatFlags.Right;
                case ContentAlignment.MiddleLeft: return flags | TextFormatFlags.VerticalCenter | TextFormatFlags.Left;
                case ContentAlignment.MiddleRight: return flags | TextFormatFlags.VerticalCenter | TextFormatFlags.Right;
                case ContentAlignment.BottomLeft: return flags | TextFormatFlags.Bottom | TextFormatFlags.Left;
                case ContentAlignment.BottomCenter: return flags | TextFormatFlags.Bottom | TextFormatFlags.HorizontalCenter;
                case ContentAlignment.BottomRight: return flags | TextFormatFlags.Bottom | TextFormatFlags.Right;
                default: return flags | TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter;
            }
        }
    }
}
