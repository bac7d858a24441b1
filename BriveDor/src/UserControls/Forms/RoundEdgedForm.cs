using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using UserControls.Utility;

namespace UserControls
{
    /// <summary>
    /// A borderless form with rounded corners (Radius) and a one-pixel frame in BorderColor.
    /// </summary>
    public class RoundEdgedForm : Form
    {
        public RoundEdgedForm()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
            Radius = 8;
            BorderColor = Color.FromArgb(163, 175, 185);
        }

        public int Radius { get; set; }

        public Color BorderColor { get; set; }

        private CornerRadius Corners
        {
            get { return new CornerRadius { All = Radius }; }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (Width <= 0 || Height <= 0)
                return;
            using (GraphicsPath path = GraphicsExtension.GetRoundedRectangle(new Rectangle(0, 0, Width, Height), Corners))
                Region = new Region(path);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (Pen pen = new Pen(BorderColor))
                GraphicsExtension.DrawRoundedRectangle(e.Graphics, pen, new Rectangle(0, 0, Width - 1, Height - 1), Point.Empty, Corners);
        }
    }
}
