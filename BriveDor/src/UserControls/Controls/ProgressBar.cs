using System;
using System.Drawing;
using System.Windows.Forms;

namespace UserControls
{
    /// <summary>
    /// A flat progress bar for percentages (0 to 100) with an optional text drawn over it at
    /// ProgressTextLocation. RedEnd paints the filled part red (an operation that ended badly).
    /// </summary>
    public class ProgressBar : UserControl
    {
        private int value;
        private string progressText = string.Empty;
        private Point progressTextLocation;
        private bool redEnd;

        public event EventHandler ValueChanged;

        public ProgressBar()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer |
                     ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
            Size = new Size(200, 15);
        }

        /// <summary>
        /// Percentage done; values outside 0 to 100 are held at the nearer end.
        /// </summary>
        public int Value
        {
            get { return value; }
            set
            {
                int newValue = Math.Max(0, Math.Min(100, value));
                if (newValue == this.value)
                    return;
                this.value = newValue;
                Invalidate();
                if (ValueChanged != null)
                    ValueChanged(this, EventArgs.Empty);
            }
        }

        public string ProgressText
        {
            get { return progressText; }
            set { progressText = value ?? string.Empty; Invalidate(); }
        }

        public Point ProgressTextLocation
        {
            get { return progressTextLocation; }
            set { progressTextLocation = value; Invalidate(); }
        }

        public bool RedEnd
        {
            get { return redEnd; }
            set { redEnd = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            Rectangle bounds = new Rectangle(0, 0, Width - 1, Height - 1);
            using (SolidBrush track = new SolidBrush(Color.FromArgb(221, 230, 237)))
                g.FillRectangle(track, bounds);
            int filled = (int)((long)(Width - 1) * value / 100);
            if (filled > 0)
            {
                using (SolidBrush bar = new SolidBrush(redEnd ? Color.FromArgb(220, 53, 69) : Color.FromArgb(0, 113, 188)))
                    g.FillRectangle(bar, 0, 0, filled, Height - 1);
            }
            using (Pen pen = new Pen(Color.FromArgb(163, 175, 185)))
                g.DrawRectangle(pen, bounds);
            if (progressText.Length > 0)
                TextRenderer.DrawText(g, progressText, Font, progressTextLocation, ForeColor);
        }
    }
}
