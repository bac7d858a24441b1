using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using UserControls.Utility;

namespace UserControls
{
    /// <summary>
    /// Colours of a CustomButton in each state. Empty colours fall back to the button's BackColor
    /// and ForeColor.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class CustomButtonStyle
    {
        public Color NormalColor { get; set; }
        public Color SelectionColor { get; set; }
        public Color MouseHoverColor { get; set; }
        public Color ClickColor { get; set; }
        public Color BorderColor { get; set; }
        public Color MouseHoverBorderColor { get; set; }
        public Color ClickBorderColor { get; set; }
        /// <summary>
        /// With HasMultiColor the face is a vertical blend from Color1 to Color2; EndPoint1 and
        /// EndPoint2 (0 to 1) are where each colour stands.
        /// </summary>
        public bool HasMultiColor { get; set; }
        public Color Color1 { get; set; }
        public Color Color2 { get; set; }
        public float EndPoint1 { get; set; }
        public float EndPoint2 { get; set; }
    }

    /// <summary>
    /// Whether and how a CustomButton draws its Image beside its text.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class CustomButtonImageStyle
    {
        public bool ShowImage { get; set; }
        /// <summary>
        /// Drawn size of the image; an empty size draws it at its own size.
        /// </summary>
        public Size ImageSize { get; set; }
        public Padding Padding { get; set; }
    }

    /// <summary>
    /// The product's standard button colours.
    /// </summary>
    public static class CustomButtonColor
    {
        public static readonly Color Default_Normal = Color.FromArgb(0, 113, 188);
        public static readonly Color Default_Selection = Color.FromArgb(15, 119, 177);
        public static readonly Color Default_MouseHover = Color.FromArgb(9, 114, 159);
        public static readonly Color Default_Click = Color.FromArgb(9, 114, 159);
    }

    /// <summary>
    /// A flat button painted with rounded corners and state colours (normal, focused, hover,
    /// pressed), an optional border and image, and an optional tooltip.
    /// </summary>
    public class CustomButton : Button
    {
        private bool isHover;
        private bool isPressed;
        private CustomButtonStyle customStyle = new CustomButtonStyle();
        private ToolTip toolTip;

        public CustomButton()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer |
                     ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
            FlatStyle = FlatStyle.Flat;
            FlatAppearance.BorderSize = 0;
            CornerRadius = new CornerRadius();
            ImageStyle = new CustomButtonImageStyle();
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public CornerRadius CornerRadius { get; private set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public CustomButtonStyle CustomStyle
        {
            get { return customStyle; }
            set { customStyle = value ?? new CustomButtonStyle(); Invalidate(); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public CustomButtonImageStyle ImageStyle { get; private set; }

        /// <summary>
        /// Border width in pixels; 0 draws no border.
        /// </summary>
        public int BorderThicknes { get; set; }

        public bool HasToolTip { get; set; }

        private string toolTipText = string.Empty;

        public string ToolTipText
        {
            get { return toolTipText; }
            set
            {
                toolTipText = value ?? string.Empty;
                if (toolTip != null)
                    toolTip.SetToolTip(this, toolTipText);
            }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            isHover = true;
            if (HasToolTip && toolTipText.Length > 0)
            {
                if (toolTip == null)
                    toolTip = new ToolTip();
                toolTip.SetToolTip(this, toolTipText);
            }
            Invalidate();
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            isHover = false;
            isPressed = false;
            Invalidate();
            base.OnMouseLeave(e);
        }

        protected override void OnMouseDown(MouseEventArgs mevent)
        {
            if (mevent.Button == MouseButtons.Left)
                isPressed = true;
            Invalidate();
            base.OnMouseDown(mevent);
        }

        protected override void OnMouseUp(MouseEventArgs mevent)
        {
            isPressed = false;
            Invalidate();
            base.OnMouseUp(mevent);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && toolTip != null)
                toolTip.Dispose();
            base.Dispose(disposing);
        }

        private static Color Pick(params Color[] colors)
        {
            foreach (Color color in colors)
            {
                if (!color.IsEmpty)
                    return color;
            }
            return Color.Empty;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            if (Parent != null && BackColor.A < 255)
                g.Clear(Parent.BackColor.A == 255 ? Parent.BackColor : SystemColors.Control);
            else
                g.Clear(BackColor);

            Color face;
            Color border;
            if (!Enabled)
            {
                face = Color.FromArgb(204, 204, 204);
                border = face;
            }
            else if (isPressed)
            {
                face = Pick(customStyle.ClickColor, customStyle.MouseHoverColor, customStyle.NormalColor);
                border = Pick(customStyle.ClickBorderColor, customStyle.BorderColor);
            }
            else if (isHover)
            {
                face = Pick(customStyle.MouseHoverColor, customStyle.NormalColor);
                border = Pick(customStyle.MouseHoverBorderColor, customStyle.BorderColor);
            }
            else
            {
                face = Focused ? Pick(customStyle.SelectionColor, customStyle.NormalColor) : customStyle.NormalColor;
                border = customStyle.BorderColor;
            }

            Rectangle bounds = new Rectangle(0, 0, Width - 1, Height - 1);
            using (GraphicsPath path = GraphicsExtension.GetRoundedRectangle(bounds, CornerRadius))
            {
                if (Enabled && customStyle.HasMultiColor && !customStyle.Color1.IsEmpty && !customStyle.Color2.IsEmpty && Height > 0)
                {
                    using (LinearGradientBrush brush = new LinearGradientBrush(new Rectangle(0, 0, Math.Max(1, Width), Height), customStyle.Color1, customStyle.Color2, LinearGradientMode.Vertical))
                    {
                        float p1 = Math.Max(0f, Math.Min(1f, customStyle.EndPoint1));
                        float p2 = Math.Max(p1, Math.Min(1f, customStyle.EndPoint2 > 0 ? customStyle.EndPoint2 : 1f));
                        if (p1 > 0 || p2 < 1)
                        {
                            ColorBlend blend = new ColorBlend(4);
                            blend.Colors = new[] { customStyle.Color1, customStyle.Color1, customStyle.Color2, customStyle.Color2 };
                            blend.Positions = new[] { 0f, p1, p2, 1f };
                            brush.InterpolationColors = blend;
                        }
                        g.FillPath(brush, path);
                    }
                }
                else if (!face.IsEmpty)
                {
                    using (SolidBrush brush = new SolidBrush(face))
                        g.FillPath(brush, path);
                }
                if (BorderThicknes > 0 && !border.IsEmpty)
                {
                    using (Pen pen = new Pen(border, BorderThicknes))
                        g.DrawPath(pen, path);
                }
            }

            Rectangle content = new Rectangle(Padding.Left, Padding.Top, Width - Padding.Horizontal, Height - Padding.Vertical);
            if (ImageStyle.ShowImage && Image != null)
            {
                Size size = ImageStyle.ImageSize.IsEmpty ? Image.Size : ImageStyle.ImageSize;
                Padding pad = ImageStyle.Padding;
                int y = (Height - size.Height) / 2 + pad.Top - pad.Bottom;
                int x = string.IsNullOrEmpty(Text) ? (Width - size.Width) / 2 : content.Left + pad.Left;
                g.DrawImage(Image, new Rectangle(x, y, size.Width, size.Height));
                if (!string.IsNullOrEmpty(Text))
                    content = new Rectangle(x + size.Width + pad.Right, content.Top, Math.Max(0, content.Right - x - size.Width - pad.Right), content.Height);
            }
            TextFormatFlags flags = TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis;
            if (ShowKeyboardCues == false)
                flags |= TextFormatFlags.HidePrefix;
            TextRenderer.DrawText(g, Text, Font, content, Enabled ? ForeColor : SystemColors.GrayText, flags);
        }
    }
}
