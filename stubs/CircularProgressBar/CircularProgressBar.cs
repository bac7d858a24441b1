// Stand-in for the outside CircularProgressBar control library: a round progress control
// that draws its Value (0-100) as an arc with its Text in the middle.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace CircularProgressBar
{
    public class CircularProgressBar : Control
    {
        private int value;

        public CircularProgressBar()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
        }

        public int Value
        {
            get { return value; }
            set
            {
                this.value = Math.Max(0, Math.Min(100, value));
                Invalidate();
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            int thickness = Math.Max(2, Math.Min(Width, Height) / 10);
            Rectangle ring = new Rectangle(thickness / 2, thickness / 2, Width - thickness - 1, Height - thickness - 1);
            using (Pen back = new Pen(Color.FromArgb(220, 220, 220), thickness))
            using (Pen front = new Pen(ForeColor, thickness))
            {
                e.Graphics.DrawEllipse(back, ring);
                if (value > 0)
                    e.Graphics.DrawArc(front, ring, -90, 360f * value / 100);
            }
            TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle, ForeColor,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }
    }
}
