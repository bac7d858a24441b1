using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using UserControls.Utility;

namespace UserControls
{
    /// <summary>
    /// Raised with the search box's text whenever it changes.
    /// </summary>
    public delegate void SearchBoxVisibleHandler(string text);

    /// <summary>
    /// A rounded search box: the text box (m_RoundTextbox), a clear icon (m_ClearIcon) and a
    /// search icon. The host starts the search from searchImage_mouseUp (or from the text box's
    /// keys) and clears it from clearIcon_mouseUp.
    /// </summary>
    public class SearchBar : UserControl
    {
        public TextBox m_RoundTextbox;
        public PictureBox m_ClearIcon;
        public PictureBox m_SearchIcon;

        public event KeyPressEventHandler txt_KeyPress;
        public event MouseEventHandler searchImage_mouseUp;
        public event MouseEventHandler clearIcon_mouseUp;
        public event SearchBoxVisibleHandler SearchBoxVisibleEvent;

        public SearchBar()
        {
            m_RoundTextbox = new TextBox();
            m_ClearIcon = new PictureBox();
            m_SearchIcon = new PictureBox();
            SuspendLayout();

            m_RoundTextbox.BorderStyle = BorderStyle.None;
            m_RoundTextbox.Name = "m_RoundTextbox";
            m_RoundTextbox.KeyPress += (s, e) => { if (txt_KeyPress != null) txt_KeyPress(this, e); };
            m_RoundTextbox.TextChanged += (s, e) => { if (SearchBoxVisibleEvent != null) SearchBoxVisibleEvent(m_RoundTextbox.Text); };

            m_ClearIcon.Name = "m_ClearIcon";
            m_ClearIcon.Size = new Size(16, 16);
            m_ClearIcon.Cursor = Cursors.Hand;
            m_ClearIcon.Visible = false;
            m_ClearIcon.Paint += ClearIcon_Paint;
            m_ClearIcon.MouseUp += (s, e) => { if (clearIcon_mouseUp != null) clearIcon_mouseUp(this, e); };

            m_SearchIcon.Name = "m_SearchIcon";
            m_SearchIcon.Size = new Size(18, 18);
            m_SearchIcon.Cursor = Cursors.Hand;
            m_SearchIcon.Paint += SearchIcon_Paint;
            m_SearchIcon.MouseUp += (s, e) => { if (searchImage_mouseUp != null) searchImage_mouseUp(this, e); };

            Controls.Add(m_RoundTextbox);
            Controls.Add(m_ClearIcon);
            Controls.Add(m_SearchIcon);
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.SupportsTransparentBackColor, true);
            Name = "SearchBar";
            Size = new Size(225, 32);
            ResumeLayout(false);
        }

        /// <summary>
        /// The text in the box.
        /// </summary>
        public string SearchText
        {
            get { return m_RoundTextbox.Text; }
            set { m_RoundTextbox.Text = value ?? string.Empty; }
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            m_RoundTextbox.Font = Font;
            PerformLayout();
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            int inner = Height - 2;
            m_SearchIcon.Location = new Point(Width - m_SearchIcon.Width - 8, (Height - m_SearchIcon.Height) / 2);
            m_ClearIcon.Location = new Point(m_SearchIcon.Left - m_ClearIcon.Width - 4, (Height - m_ClearIcon.Height) / 2);
            m_RoundTextbox.Location = new Point(Math.Max(6, inner / 2), (Height - m_RoundTextbox.Height) / 2);
            m_RoundTextbox.Width = Math.Max(10, m_ClearIcon.Left - m_RoundTextbox.Left - 4);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int r = Math.Max(1, (Height - 2) / 2);
            Rectangle box = new Rectangle(0, 0, Width - 1, Height - 1);
            CornerRadius corners = new CornerRadius { All = r };
            using (SolidBrush brush = new SolidBrush(m_RoundTextbox.BackColor))
                GraphicsExtension.FillRoundedRectangle(e.Graphics, brush, box, Point.Empty, corners);
            using (Pen pen = new Pen(Color.FromArgb(163, 175, 185)))
                GraphicsExtension.DrawRoundedRectangle(e.Graphics, pen, box, Point.Empty, corners);
        }

        private static void SearchIcon_Paint(object sender, PaintEventArgs e)
        {
            Control icon = (Control)sender;
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            int d = icon.Width * 2 / 3;
            using (Pen pen = new Pen(Color.FromArgb(90, 100, 110), 2))
            {
                e.Graphics.DrawEllipse(pen, 1, 1, d - 2, d - 2);
                e.Graphics.DrawLine(pen, d - 2, d - 2, icon.Width - 2, icon.Height - 2);
            }
        }

        private static void ClearIcon_Paint(object sender, PaintEventArgs e)
        {
            Control icon = (Control)sender;
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            using (Pen pen = new Pen(Color.FromArgb(120, 130, 140), 2))
            {
                e.Graphics.DrawLine(pen, 3, 3, icon.Width - 4, icon.Height - 4);
                e.Graphics.DrawLine(pen, icon.Width - 4, 3, 3, icon.Height - 4);
            }
        }
    }
}
