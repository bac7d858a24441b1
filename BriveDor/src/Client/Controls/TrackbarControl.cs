/*
 * Hosts one trackbar, with a range of 0 to 100 and no tick marks, that fills the whole user
 * control. The embedded NoFocusTrackBar sends a window message to its own handle each time it
 * receives focus. The constructor sets up double buffering before it creates the bar and adds it
 * to Controls.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;

namespace Client.Controls
{
    public class TrackbarControl : UserControl
    {
        public NoFocusTrackBar m_BWBar;
        public TrackbarControl()
        {
            InitializeComponent();
            DoubleBuffered = true;
            // Double buffering combined with user painting draws frames off screen, so the hosted
            // bar does not flicker while it is dragged or resized.
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
            this.UpdateStyles();
            // The bar is created only after the control's styles are applied, and it becomes a
            // child only when SetTrackBarProperties adds it.
            m_BWBar = new NoFocusTrackBar();
            SetTrackBarProperties();
        }
        private void SetTrackBarProperties()
        {
            m_BWBar.Visible = true;
            m_BWBar.Size = new Size(50, 21);
            m_BWBar.TickStyle = TickStyle.None;
            m_BWBar.Location = new Point(0, 0);
            m_BWBar.Maximum = 100;
            m_BWBar.Minimum = 0;
            // Dock Fill lets the parent's layout override the size and location set above, so the
            // bar always stretches to the control's full client area.
            m_BWBar.Dock = DockStyle.Fill;
            Controls.Add(m_BWBar);
        }
        public void SetBackColor(int R, int G, int B) { m_BWBar.Update(); }
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // TrackbarControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "TrackbarControl";
            this.Size = new System.Drawing.Size(261, 30);
            this.ResumeLayout(false);

        }
        private System.ComponentModel.IContainer components;

        #endregion
    }
    public class NoFocusTrackBar : TrackBar
    {
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        public static extern Int32 SendMessage(IntPtr hWnd, UInt32 msg, Int32 wParam, Int32 lParam);

        public NoFocusTrackBar()
        {
        }

        /// <summary>
        /// Packs two 16-bit values into one message parameter: the low word is masked to 16 bits
        /// and the high word is shifted up 16. For example, (1, 1) gives 0x10001, which is 65537.
        /// </summary>
        private static int MakeParam(int loWord, int hiWord)
        {
            return (hiWord << 0x10) | (loWord & 0xffff);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            // The base handler runs first so that GotFocus subscribers are notified, and then a
            // message whose wParam has both words set to 1 is sent to this bar's own window
            // handle.
            SendMessage(Handle, 0x128, MakeParam(1, 1), 0);
        }
    }
}
