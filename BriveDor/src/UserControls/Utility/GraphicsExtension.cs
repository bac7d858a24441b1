using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace UserControls.Utility
{
    /// <summary>
    /// Rounded-rectangle drawing for the custom controls.
    /// </summary>
    public static class GraphicsExtension
    {
        /// <summary>
        /// The outline of bounds moved by offset, with each corner rounded by its radius (0 is a
        /// square corner).
        /// </summary>
        public static GraphicsPath GetRoundedRectangle(Rectangle bounds, CornerRadius radius)
        {
            GraphicsPath path = new GraphicsPath();
            radius = radius ?? new CornerRadius();
            int max = Math.Max(0, Math.Min(bounds.Width, bounds.Height) / 2);
            int tl = Math.Min(radius.TopLeft, max), tr = Math.Min(radius.TopRight, max);
            int br = Math.Min(radius.BottomRight, max), bl = Math.Min(radius.BottomLeft, max);

            if (tl > 0) path.AddArc(bounds.Left, bounds.Top, tl * 2, tl * 2, 180, 90);
            else path.AddLine(bounds.Left, bounds.Top, bounds.Left, bounds.Top);
            if (tr > 0) path.AddArc(bounds.Right - tr * 2, bounds.Top, tr * 2, tr * 2, 270, 90);
            else path.AddLine(bounds.Right, bounds.Top, bounds.Right, bounds.Top);
            if (br > 0) path.AddArc(bounds.Right - br * 2, bounds.Bottom - br * 2, br * 2, br * 2, 0, 90);
            else path.AddLine(bounds.Right, bounds.Bottom, bounds.Right, bounds.Bottom);
            if (bl > 0) path.AddArc(bounds.Left, bounds.Bottom - bl * 2, bl * 2, bl * 2, 90, 90);
            else path.AddLine(bounds.Left, bounds.Bottom, bounds.Left, bounds.Bottom);
            path.CloseFigure();
            return path;
        }

        /// <summary>
        /// Fills bounds, shifted by offset, as a rounded rectangle.
        /// </summary>
        public static void FillRoundedRectangle(Graphics graphics, Brush brush, Rectangle bounds, Point offset, CornerRadius radius)
        {
            bounds.Offset(offset);
            using (GraphicsPath path = GetRoundedRectangle(bounds, radius))
            {
                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                graphics.FillPath(brush, path);
            }
        }

        /// <summary>
        /// Draws the outline of bounds, shifted by offset, as a rounded rectangle.
        /// </summary>
        public static void DrawRoundedRectangle(Graphics graphics, Pen pen, Rectangle bounds, Point offset, CornerRadius radius)
        {
            bounds.Offset(offset);
            using (GraphicsPath path = GetRoundedRectangle(bounds, radius))
            {
                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                graphics.DrawPath(pen, path);
            }
        }
    }
}
