/*
 * Shows a fixed-size confirmation dialog after a computer is adopted or newly added for backup.
 * The caller passes a nickname and an operation type to SetAdoptionDescription, which picks the
 * message labels to show and moves the tick image to match. OnPaintBackground fills the form and
 * draws a light header band sized from the logo's position. A mouse press anywhere on the form
 * drags it through Win32 messages. The Finish button, the close picture and user-initiated closes
 * all leave DialogResult set to Yes.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing;
using Backup.Properties;
using Client.Utility;
using Microsoft.Win32;
using System.Net;

namespace Backup.Forms
{
    public class AdoptPCResult : Form
    {
        /// <summary>
        /// Sending WM_NCLBUTTONDOWN with HT_CAPTION makes Windows treat a press on the form body as
        /// a press on the title bar, which lets the user drag the window.
        /// </summary>
        public const int WM_NCLBUTTONDOWN = 0xA1;
        public const int HT_CAPTION = 0x2;

        private const int cGrip = 8;

        [DllImport("user32.dll")]
        public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

        [DllImportAttribute("user32.dll")]
        public static extern bool ReleaseCapture();

        #region "Global variables declaration"
        /// <summary>
        /// Supplies the log path, executable path and user name that feed objUtil and the host-name
        /// lookup.
        /// </summary>
        private Client.Utility.GlobalOperation objOper;
        private GarviNix.Utility.Util objUtil;
        private string pcName = string.Empty;
        private string APPPATH = string.Empty;
        private string EXEPATH = string.Empty;
        private string IBCOMMON = string.Empty;
        #endregion

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.PictureBox pict_rght;
        private System.Windows.Forms.Label lblAdoptSuccess;
        private UserControls.CustomButton btnOk;
        private System.Windows.Forms.PictureBox pict_Help;
        private System.Windows.Forms.PictureBox pic_Close;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.Label lblCreatSuccess;
        private System.Windows.Forms.Label lblNote2;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.PictureBox pictBoxLogo;

        #region "Constructor"
        /// <summary>
        /// Constructor AdoptPCResult() to set image , dock properties and objUtil and global objects.
        /// </summary>
        public AdoptPCResult()
        {
            // InitializeComponent sets the designer's title text and icon, so the next two lines
            // must come after it to override them.
            InitializeComponent();
            this.Text = GarviNix.Utility.Util.ProductName;
            this.Icon = Properties.Resources.form_icon;
            // objOper has to be created before objUtil, because objUtil's constructor takes
            // objOper's log and executable paths.
            objOper = new GlobalOperation();
            objUtil = new GarviNix.Utility.Util(objOper.sLogPath, objOper.sEXEPath);
        }
        #endregion

        /// <summary>
        /// This method draws window border.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            GarviNix.Utility.Util objUtil = new GarviNix.Utility.Util(Client.Utility.UserDetails.GetUserDetailsObj().sLogPath, Client.Utility.UserDetails.GetUserDetailsObj().sEXEPath);
            try
            {
                #region Create Rectangles
                Rectangle borderRectangle = new Rectangle(0, 0, ClientRectangle.Width, ClientRectangle.Height);

                Rectangle bottomBorder = new Rectangle(0, Height - 1, Width, 1);
                Rectangle leftBorder = new Rectangle(0, 0, 1, Height);
                Rectangle topBorder = new Rectangle(0, 0, Width, 1);
                Rectangle rightBorder = new Rectangle(Width - 1, 0, 1, Height);
                #endregion

                // Skips the background fill when the client area has no width or height.
                if (borderRectangle.Width > 0 && borderRectangle.Height > 0)
                {
                    var brush = new SolidBrush(Color.FromArgb(251, 253, 254));
                    e.Graphics.FillRectangle(brush, borderRectangle);
                }

                Graphics g = e.Graphics;
                Rectangle rect = new Rectangle(-1, -1, this.Width + 1, this.Height + 1);
                // Create and fill solid rectangle.
                rect = new Rectangle(0, 0, this.Width - 1, pictBoxLogo.Bottom + 10);

                Pen p = new Pen(Color.FromArgb(234, 241, 247));
                // A radius of 1 with a pen the same colour as the fill makes the band look like a
                // flat, square-cornered strip.
                DrawRoundedRectangle(g, rect, 1, p, Color.FromArgb(234, 241, 247));
                p.Dispose();
            }
            catch
            {
            }
        }

        /// <summary>
        /// DrawRoundedRectangle method to draw top rectangle.
        /// </summary>
        private void DrawRoundedRectangle(Graphics gfx, Rectangle Bounds, int CornerRadius,
            Pen DrawPen, Color FillColor)
        {
            try
            {
                // The points that make up the shape...
                int strokeOffset = Convert.ToInt32(Math.Ceiling(DrawPen.Width));
                Bounds = Rectangle.Inflate(Bounds, -strokeOffset, -strokeOffset);

                DrawPen.EndCap = DrawPen.StartCap = System.Drawing.Drawing2D.LineCap.Round;
                // The path...
                System.Drawing.Drawing2D.GraphicsPath gfxPath =
                    new System.Drawing.Drawing2D.GraphicsPath();
                // Arcs go clockwise from top-left (start 180°), top-right (270°), bottom-right
                // (0°) and bottom-left (90°). CloseAllFigures joins them with straight edges.
                // CornerRadius is the size of each arc's bounding square, so it acts as a
                // diameter.
                gfxPath.AddArc(Bounds.X, Bounds.Y, CornerRadius, CornerRadius,
                    180, 90);
                gfxPath.AddArc(Bounds.X + Bounds.Width - CornerRadius, Bounds.Y,
                    CornerRadius, CornerRadius, 270, 90);
                gfxPath.AddArc(Bounds.X + Bounds.Width - CornerRadius,
                    Bounds.Y + Bounds.Height - CornerRadius,
                    CornerRadius, CornerRadius, 0, 90);
                gfxPath.AddArc(Bounds.X, Bounds.Y + Bounds.Height - CornerRadius,
                    CornerRadius, CornerRadius, 90, 90);
                gfxPath.CloseAllFigures();

                // The fill...
                gfx.FillPath(new SolidBrush(FillColor), gfxPath);

                // The outline...
                gfx.DrawPath(DrawPen, gfxPath);
            }
            catch
            {

            }
        }
        /// <summary>
        /// This Method is to move the form
        /// </summary>
        private void AdoptPCResult_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                // Mouse capture is released first so that Windows can start its own move loop from
                // the simulated caption press.
                ReleaseCapture();
                SendMessage(this.Handle, WM_NCLBUTTONDOWN, HT_CAPTION, 0);
            }
            catch
            {
            }
        }
        /// <summary>
        /// This method sets the description to be displayed based on sucess of Adopt or create pc .
        /// </summary>
        internal void SetAdoptionDescription(string nickName, string opType)
        {
            pcName = nickName;
            string hostName = objUtil.GetCompName(objOper.sUsername);
            // Falls back to the DNS host name when the lookup for the current user returns null or
            // empty.
            hostName = (string.IsNullOrEmpty(hostName)) ? Dns.GetHostName() : hostName;

            // The comparison is exact and case-sensitive. Any other value leaves the designer text
            // visible, including the placeholder "note2".
            if (opType == "adopt")
            {
                // The tick sits 20 pixels higher for adopt than for create (y 111 against 131),
                // matching the different label layouts.
                pict_rght.Location = new Point(294, 111);
                // The adopt message names the local machine, processed by objUtil. The adopted
                // nickname appears only in the note below it.
                lblAdoptSuccess.Text = "Your computer '" + objUtil.ProcessCompName(hostName.ToUpperInvariant()) + "' is ready for backup.";
                lblNote2.Text = "Backups for '" + nickName + "' will stop henceforth.";
                lblAdoptSuccess.Visible = true;
                lblNote2.Visible = true;
                lblCreatSuccess.Visible = false;
            }
            else if (opType == "create")
            {
                pict_rght.Location = new Point(294, 131);
                lblCreatSuccess.Text = "Your computer '" + nickName.ToUpperInvariant() + "' was successfully added for backup.";
                lblCreatSuccess.Visible = true;
                lblAdoptSuccess.Visible = false;
                lblNote2.Visible = false;
            }
        }

        private void pic_Close_Click(object sender, EventArgs e)
        {
            try
            {
                // pic_Close is hidden in the designer, so this runs only if it is made visible
                // elsewhere.
                this.DialogResult = DialogResult.Yes;
                this.Close();
            }
            catch
            { }

        }

        private void AdoptPCResult_FormClosing(object sender, FormClosingEventArgs e)
        {
            // UserClosing covers the title-bar close button and Alt+F4, so these return the same
            // result as Finish. Other close reasons keep whatever DialogResult is already set.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                DialogResult = DialogResult.Yes;
            }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // The button's own designer DialogResult of No is applied before this handler runs,
            // and assigning Yes here replaces it.
            DialogResult = DialogResult.Yes;
            this.Close();
        }

        private void pict_Help_MouseHover(object sender, EventArgs e)
        {
            try
            {
                Cursor = Cursors.Hand;
                // The tooltip is reassigned on every hover, and MouseLeave restores the arrow
                // cursor.
                this.toolTip1.SetToolTip(this.pict_Help, "Help");
            }
            catch { }
        }

        private void pict_Help_Click(object sender, EventArgs e)
        {
            try
            {
                try
                {
                    // Opens the help page by appending its file name to HelpURL. Failures are only
                    // traced through objUtil and are not shown to the user.
                    System.Diagnostics.Process.Start(GarviNix.Utility.Util.HelpURL + "add_new_device.htm");
                }
                catch (Exception err)
                {
                    objUtil.Write_Trace("Error in pictHelp_Click: " + err.Message);
                }
            }
            catch { }
        }

        private void pict_Help_MouseLeave(object sender, EventArgs e)
        {
            try
            {
                Cursor = Cursors.Arrow;
            }
            catch { }
        }

        private void AdoptPCResult_Load(object sender, EventArgs e)
        {
            try
            {
                // Replaces the designer's logo image at load time. The header band still takes its
                // height from the logo box bounds set in the designer.
                this.pictBoxLogo.Image = Resources.popup_logo;
            }
            catch
            {

            }
        }

        protected override void Dispose(bool disposing)
        {
            // components owns toolTip1, so disposing it releases the tooltip.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// MinimumSize and MaximumSize are both 690x480, which fixes the window size. The pixel
        /// positions that SetAdoptionDescription uses for the tick assume this layout.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AdoptPCResult));
            this.pict_rght = new System.Windows.Forms.PictureBox();
            this.lblAdoptSuccess = new System.Windows.Forms.Label();
            this.pict_Help = new System.Windows.Forms.PictureBox();
            this.pic_Close = new System.Windows.Forms.PictureBox();
            this.lblTitle = new System.Windows.Forms.Label();
            this.lblCreatSuccess = new System.Windows.Forms.Label();
            this.lblNote2 = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.btnOk = new UserControls.CustomButton();
            this.pictBoxLogo = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pict_rght)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pict_Help)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pic_Close)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictBoxLogo)).BeginInit();
            this.SuspendLayout();
            // 
            // pict_rght
            // 
            this.pict_rght.BackColor = System.Drawing.Color.Transparent;
            this.pict_rght.Image = global::Backup.Properties.Resources.ide_rightTick;
            this.pict_rght.Location = new System.Drawing.Point(294, 111);
            this.pict_rght.Name = "pict_rght";
            this.pict_rght.Size = new System.Drawing.Size(83, 85);
            this.pict_rght.TabIndex = 0;
            this.pict_rght.TabStop = false;
            // 
            // lblAdoptSuccess
            // 
            this.lblAdoptSuccess.BackColor = System.Drawing.Color.Transparent;
            this.lblAdoptSuccess.Font = new System.Drawing.Font("Arial", 17F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.lblAdoptSuccess.ForeColor = System.Drawing.Color.FromArgb(62, 84, 98);
            this.lblAdoptSuccess.Location = new System.Drawing.Point(58, 232);
            this.lblAdoptSuccess.Name = "lblAdoptSuccess";
            this.lblAdoptSuccess.Size = new System.Drawing.Size(569, 31);
            this.lblAdoptSuccess.TabIndex = 1;
            this.lblAdoptSuccess.Text = "Successfully adopted the computer";
            this.lblAdoptSuccess.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // pict_Help
            // 
            this.pict_Help.BackColor = System.Drawing.Color.Transparent;
            this.pict_Help.Image = global::Backup.Properties.Resources.help_icon1;
            this.pict_Help.Location = new System.Drawing.Point(625, 12);
            this.pict_Help.Margin = new System.Windows.Forms.Padding(2, 10, 3, 3);
            this.pict_Help.Name = "pict_Help";
            this.pict_Help.Size = new System.Drawing.Size(16, 16);
            this.pict_Help.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pict_Help.TabIndex = 144;
            this.pict_Help.TabStop = false;
            this.pict_Help.Click += new System.EventHandler(this.pict_Help_Click);
            this.pict_Help.MouseLeave += new System.EventHandler(this.pict_Help_MouseLeave);
            this.pict_Help.MouseHover += new System.EventHandler(this.pict_Help_MouseHover);
            // 
            // pic_Close
            // 
            this.pic_Close.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pic_Close.BackColor = System.Drawing.Color.Transparent;
            this.pic_Close.Image = ((System.Drawing.Image)(resources.GetObject("pic_Close.Image")));
            this.pic_Close.Location = new System.Drawing.Point(667, 27);
            this.pic_Close.Name = "pic_Close";
            this.pic_Close.Size = new System.Drawing.Size(9, 10);
            this.pic_Close.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pic_Close.TabIndex = 143;
            this.pic_Close.TabStop = false;
            this.pic_Close.Visible = false;
            this.pic_Close.Click += new System.EventHandler(this.pic_Close_Click);
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.BackColor = System.Drawing.Color.Transparent;
            this.lblTitle.Font = new System.Drawing.Font("Arial", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblTitle.ForeColor = System.Drawing.Color.FromArgb(0, 112, 187);
            this.lblTitle.Location = new System.Drawing.Point(45, 23);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(269, 19);
            this.lblTitle.TabIndex = 145;
            this.lblTitle.Text = "Setup your new device for backup";
            // 
            // lblCreatSuccess
            // 
            this.lblCreatSuccess.BackColor = System.Drawing.Color.Transparent;
            this.lblCreatSuccess.Font = new System.Drawing.Font("Arial", 17F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.lblCreatSuccess.ForeColor = System.Drawing.Color.FromArgb(62, 84, 98);
            this.lblCreatSuccess.Location = new System.Drawing.Point(62, 252);
            this.lblCreatSuccess.Name = "lblCreatSuccess";
            this.lblCreatSuccess.Size = new System.Drawing.Size(568, 57);
            this.lblCreatSuccess.TabIndex = 146;
            this.lblCreatSuccess.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblNote2
            // 
            this.lblNote2.BackColor = System.Drawing.Color.Transparent;
            this.lblNote2.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblNote2.ForeColor = System.Drawing.Color.FromArgb(80, 94, 103);
            this.lblNote2.Location = new System.Drawing.Point(120, 278);
            this.lblNote2.Name = "lblNote2";
            this.lblNote2.Size = new System.Drawing.Size(429, 23);
            this.lblNote2.TabIndex = 141;
            this.lblNote2.Text = "note2";
            this.lblNote2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btnOk
            // 
            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOk.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnOk.BackColor = System.Drawing.Color.Transparent;
            this.btnOk.BorderThicknes = 0;
            this.btnOk.CornerRadius.All = 0;
            this.btnOk.CornerRadius.BottomLeft = 0;
            this.btnOk.CornerRadius.BottomRight = 0;
            this.btnOk.CornerRadius.TopLeft = 0;
            this.btnOk.CornerRadius.TopRight = 0;
            this.btnOk.CustomStyle.BorderColor = System.Drawing.Color.Empty;
            this.btnOk.CustomStyle.ClickBorderColor = System.Drawing.Color.FromArgb(0, 73, 122);
            this.btnOk.CustomStyle.ClickColor = System.Drawing.Color.FromArgb(0, 73, 122);
            this.btnOk.CustomStyle.Color1 = System.Drawing.Color.Empty;
            this.btnOk.CustomStyle.Color2 = System.Drawing.Color.Empty;
            this.btnOk.CustomStyle.EndPoint1 = 0;
            this.btnOk.CustomStyle.EndPoint2 = 0;
            this.btnOk.CustomStyle.HasMultiColor = false;
            this.btnOk.CustomStyle.MouseHoverBorderColor = System.Drawing.Color.FromArgb(0, 53, 96);
            this.btnOk.CustomStyle.MouseHoverColor = System.Drawing.Color.FromArgb(38, 134, 198);
            this.btnOk.CustomStyle.NormalColor = System.Drawing.Color.FromArgb(0, 113, 188);
            this.btnOk.CustomStyle.SelectionColor = System.Drawing.Color.FromArgb(0, 113, 188);
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.No;
            this.btnOk.FlatAppearance.BorderSize = 0;
            this.btnOk.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnOk.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnOk.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnOk.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.btnOk.ForeColor = System.Drawing.Color.White;
            this.btnOk.ImageStyle.ImageSize = new System.Drawing.Size(0, 0);
            this.btnOk.ImageStyle.Padding = new System.Windows.Forms.Padding(0);
            this.btnOk.ImageStyle.ShowImage = false;
            this.btnOk.Location = new System.Drawing.Point(515, 393);
            this.btnOk.MinimumSize = new System.Drawing.Size(0, 27);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(150, 27);
            this.btnOk.TabIndex = 142;
            this.btnOk.Text = "&Finish";
            this.btnOk.UseVisualStyleBackColor = false;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // pictBoxLogo
            // 
            this.pictBoxLogo.BackColor = System.Drawing.Color.Transparent;
            this.pictBoxLogo.Image = global::Backup.Properties.Resources.popup_screen_logo1;
            this.pictBoxLogo.Location = new System.Drawing.Point(13, 11);
            this.pictBoxLogo.Name = "pictBoxLogo";
            this.pictBoxLogo.Size = new System.Drawing.Size(31, 40);
            this.pictBoxLogo.TabIndex = 147;
            this.pictBoxLogo.TabStop = false;
            // 
            // AdoptPCResult
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(690, 450);
            this.Controls.Add(this.pictBoxLogo);
            this.Controls.Add(this.lblCreatSuccess);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.pict_Help);
            this.Controls.Add(this.pic_Close);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.lblNote2);
            this.Controls.Add(this.lblAdoptSuccess);
            this.Controls.Add(this.pict_rght);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.ShowIcon = false;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(690, 480);
            this.MinimumSize = new System.Drawing.Size(690, 480);
            this.MinimizeBox = false;
            this.Name = "AdoptPCResult";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "BriveDor";
            this.Load += new System.EventHandler(this.AdoptPCResult_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AdoptPCResult_FormClosing);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.AdoptPCResult_MouseDown);
            ((System.ComponentModel.ISupportInitialize)(this.pict_rght)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pict_Help)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pic_Close)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictBoxLogo)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
