using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace UserControls.Custom
{
    /// <summary>
    /// An on/off switch: a check box drawn as a rounded track (blue when checked, grey when not)
    /// with a white knob at the end of its state. Clicking toggles Checked as a check box does.
    /// </summary>
    public class BlueThemeCustomSwitch : CheckBox
    {
        private static readonly Color OnColor = Color.FromArgb(0, 113, 188);
        private static readonly Color OffColor = Color.FromArgb(178, 190, 199);

        public BlueThemeCustomSwitch()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer |
                     ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
            Size = new Size(45, 20);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.Clear(Parent != null ? Parent.BackColor : BackColor);
            g.SmoothingMode = SmoothingMode.AntiAlias;

            Rectangle track = new Rectangle(Padding.Left, Padding.Top, Math.Max(2, Width - Padding.Horizontal - 1), Math.Max(2, Height - Padding.Vertical - 1));
            int d = track.Height;
            Color color = Checked ? OnColor : OffColor;
            if (!Enabled)
                color = Color.FromArgb(120, color);
            using (GraphicsPath path = new GraphicsPath())
            {
                path.AddArc(track.Left, track.Top, d, d, 90, 180);
                path.AddArc(track.Right - d, track.Top, d, d, 270, 180);
                path.CloseFigure();
                using (SolidBrush brush = new SolidBrush(color))
                    g.FillPath(brush, path);
            }
            int knob = d - 4;
            int x = Checked ? track.Right - knob - 2 : track.Left + 2;
            g.FillEllipse(Brushes.White, x, track.Top + 2, knob, knob);
        }
    }
}
