/*
 * Hosts a LogViewer control in a form that has a localized date-range filter, a close button and a
 * custom title panel. The constructor resolves the application path, builds the Util tracer and
 * localizes the controls. Load then hands the paths and UserName to the LogViewer and loads the
 * last 7 days. Choosing a range maps the combo index to a day count, and the logs reload only when
 * that index differs from the last one loaded. WndProc turns points near the form's edges into
 * resize hit-test codes, and a mouse press on the form or title panel starts a window drag.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Diagnostics;
using UserControls.Utility;
using GarviNix.Utility;

namespace UserControls
{
	#region Class ViewLogs

	///****************************************************************
	///* Class Name	:	ViewLogs
	///* BaseClass	:	Base Class for Form
	///* Purpose	    :	This class has the functionalities of 
	///*					viewing the log files
	///*					
	///*	Initial version	:	version 3.0
	///* 
	///*****************************************************************

	public class ViewLogsThin : System.Windows.Forms.Form
	{
        #region mouse down on any area in Windows forms
        /// <summary>
        /// Win32 message and hit-test code sent together in ViewLogs_MouseDown, so a press wherever
        /// that handler is wired counts as a press on the caption and lets Windows move the window.
        /// </summary>
        public const int WM_NCLBUTTONDOWN = 0xA1;
        public const int HT_CAPTION = 0x2;

        /// <summary>
        /// ReleaseCapture frees the mouse held by the pressed control, so the synthetic caption
        /// press sent through SendMessage can start the move.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int SendMessage(IntPtr hWnd,
                         int Msg, int wParam, int lParam);
        [DllImport("user32.dll")]
        public static extern bool ReleaseCapture();
        #endregion
        // Private Members
        #region "Private Members"
        private const int cGrip = 8;    // Grip size
        /// <summary>
        /// Application folder; an empty constructor argument is replaced by the executable's
        /// directory. It is passed to Util in the constructor and to the LogViewer on Load.
        /// </summary>
        private string LOCALPATH = "";
        private string FILEPATHNAME = "";
        private string IBCOMMON = "IBCOMMON";
        /// <summary>
        /// Built in the constructor; each handler's catch block writes its error through this
        /// object's Write_Trace.
        /// </summary>
        private Util objUtil;
        /// <summary>
        /// SelectedIndex of the filter combo whose range was last loaded, with -1 meaning none yet;
        /// FilterLogFiles_SelectedIndexChanged compares against it to skip reloading an unchanged
        /// choice.
        /// </summary>
        private int sPrvItem = -1;
        #endregion

        #region Resources
        System.Resources.ResourceManager resourceManager = UserControls.Properties.Resources.ResourceManager;

        #endregion

        // Components
        #region Components
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.PictureBox pictResize;
        private System.Windows.Forms.Label lbl_LogFilter_LV;
        private CustomButton btnClose_LV;
        public System.Windows.Forms.ToolTip toolTip1;
        private LogViewer logViewer;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.ComboBox FilterLogFiles_LV;
        private Panel pnl_Title;
        private PictureBox pictClose;
        private Label lblMessageTitle_LV;
        private PictureBox pictBoxLogo;
        #endregion

        /// <summary>
        /// Replaces the designer's fixed items with localized texts. This order is what
        /// FilterLogFiles_SelectedIndexChanged relies on when it maps indexes 0 to 3 to day counts,
        /// so reordering here changes the ranges loaded. Clearing the items also drops the current
        /// selection.
        /// </summary>
        private void RenderFilterCombo()
        {
            FilterLogFiles_LV.Items.Clear();
            FilterLogFiles_LV.Items.AddRange(new object[] {
            LocalizationUtility.GetLocalizedMessage("LV_FILTER_ONE_WEEK"),
            LocalizationUtility.GetLocalizedMessage("LV_FILTER_TWO_WEEKS"),
            LocalizationUtility.GetLocalizedMessage("LV_FILTER_ONE_MONTH"),
            LocalizationUtility.GetLocalizedMessage("LV_FILTER_BEGINNINF_OF_TIME")});
        }

        /// <summary>
        /// Raised when the embedded LogViewer reports a deleted item, passing the viewer's sender
        /// and arguments through unchanged.
        /// </summary>
        public event EventHandler LogItemDeleted;
        #region ViewLogs
        ///****************************************************************
        ///* Function Name	:	ViewLogs
        ///* Purpose			:	Constructor function
        ///*				
        ///* Invoked By		:	System
        ///* Parameters		:	sAppPath, sExePath
        ///*****************************************************************
        ///

        public ViewLogsThin(string sAppPath, string sExePath)
		{
			// Controls must exist before anything below touches logViewer or the combo; the back
			// color, icon and text the designer set are then overridden.
			InitializeComponent();
            this.BackColor = GarviNix.AppResource.AppColors.APP_BACKGRND;
			this.Icon = UserControls.Properties.Resources.form_icon;
			this.Text = Util.ProductName;
			LOCALPATH = sAppPath;
			FILEPATHNAME = sExePath;

			// Only an empty string triggers the fallback, which appends the trailing backslash the
			// directory name lacks; a null argument is passed on unchanged.
			if (LOCALPATH == "")
			{
				LOCALPATH = System.IO.Path.GetDirectoryName (System.Windows.Forms.Application.ExecutablePath) + "\\";
			}
			objUtil =new Util(LOCALPATH,FILEPATHNAME);
            logViewer.LogItemDeleted += new EventHandler(logViewer_LogItemDeleted);  // refresh log view after deletion
			// ResizeRedraw repaints the whole form on every resize, so the fill in ViewLogs_Paint
			// also covers newly exposed areas; double buffering keeps that repaint from
			// flickering.
			this.SetStyle(ControlStyles.ResizeRedraw, true);
			this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			this.SetStyle(ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint, true);
            // Runs last, once every control and the tracer are set up.
            RerenderWindow();
		}
        ///****************************************************************
        ///* Function Name	:	logViewer_LogItemDeleted
        ///* Purpose			:	Function to refresh log view.
        ///*				
        ///* Invoked By		:	System
        ///*****************************************************************
        void logViewer_LogItemDeleted(object sender, EventArgs e)
        {
            // Checks for subscribers first, because raising an event with none attached would
            // throw a NullReferenceException.
            if (LogItemDeleted != null)
                LogItemDeleted(sender, e);
        }
		#endregion
        #region "RerenderWindow"
        /// <summary>
        /// Can be called again to re-localize. Refilling the combo clears its selection, and
        /// setting Text afterwards selects the localized one-week entry when that text matches an
        /// item.
        /// </summary>
        public void RerenderWindow()
        {
            if (logViewer != null)
            {
                logViewer.RerenderWindow();
            }
            RenderFilterCombo();
            LocalizationUtility.RenderControls(this);
            FilterLogFiles_LV.Text = LocalizationUtility.GetLocalizedMessage("MSG_PAST_WEEK");
        }

        /// <summary>
        /// Must be set before the form loads, because ViewLogs_Load copies it to the LogViewer once
        /// and later changes are not passed on.
        /// </summary>
        public string UserName { get; set; }
        #endregion
		#region ViewLogs_Paint
		///****************************************************************
		///* Function Name	:	ViewLogs_Paint
		///* Purpose			:	To paint the form when exposed
		///*				
		///* Invoked By		:	ViewLogs.
		///* Parameters		:	sender
		///*						e PaintEventArgs.
		///*****************************************************************

		private void ViewLogs_Paint(object sender, System.Windows.Forms.PaintEventArgs e) 
		{
            try
            {
                // Covers the whole client area; a minimized form can report zero width or height,
                // and the size check skips painting then.
                Rectangle rcTop = new Rectangle(0, 0, ClientRectangle.Width, ClientRectangle.Height);
                if (rcTop.Width > 0 && rcTop.Height > 0)
                {
                    SolidBrush myBrushTop = new SolidBrush(Color.FromArgb(251, 253, 254));
                    e.Graphics.FillRectangle(myBrushTop, rcTop);
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in ViewLogs.ViewLogs_Paint: " + ex.Message);
            }  
		}
        #endregion

        #region "WndProc"
        /// <summary>
        /// Answers WM_NCHITTEST itself for points within cGrip (8) pixels of an edge, so the form
        /// resizes from those bands. All other messages and points go to base.WndProc.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            const int WM_NCHITTEST = 0x84;
            const int HTBOTTOMRIGHT = 0x11;
            const int HTBOTTOMLEFT = 0x10;
            const int HTBOTTOM = 0xf;
            const int HTTOPLEFT = 0xd;
            const int HTTOPRIGHT = 0xe;
            const int HTLEFT = 0xa;
            const int HTRIGHT = 0xb;
            
			try
			{
                if (m.Msg == WM_NCHITTEST)
                {
 
                    // LParam holds screen coordinates: X is the low word and Y the high word, each
                    // cast to short so points left of or above the primary monitor keep their
                    // negative values; read as 64 bits, so a 64-bit LParam cannot overflow.
                    Point p = new Point((short)(m.LParam.ToInt64() & 0xFFFF), (short)((m.LParam.ToInt64() >> 16) & 0xFFFF));
                    // Client coordinates let the edge tests compare directly against ClientSize.
                    p = this.PointToClient(p);
 
                    // Corners are tested before the plain sides, so a corner point is not reported
                    // as a side. At ClientSize 625x510 the point (620, 505) has X >= 617 and Y >=
                    // 502, which gives HTBOTTOMRIGHT.
                    if (p.X >= ClientSize.Width - cGrip)
                    {
                        if (p.Y >= ClientSize.Height - cGrip)
                        {
                            m.Result = (IntPtr)(HTBOTTOMRIGHT);
                            return;
                        }
                    }
                    if (p.X >= ClientSize.Width - cGrip)
                    {
                        if (p.Y <= cGrip)
                        {
                            m.Result = (IntPtr)(HTTOPRIGHT);
                            return;
                        }
                    }
                    if (p.X <= cGrip)
                    {
                        if (p.Y <= cGrip)
                        {
                            m.Result = (IntPtr)(HTTOPLEFT);
                            return;
                        }
                    }
                    if (p.X <= cGrip)
                    {
                        if (p.Y >= ClientSize.Height - cGrip)
                        {
                            m.Result = (IntPtr)(HTBOTTOMLEFT);
                            return;
                        }
                    }
                    // Sides come next: at 625x510 the point (3, 200) only meets X <= 8 and gives
                    // HTLEFT. No case handles the top side, so points near the top edge between
                    // the corners fall through to base handling.
                    if (p.X >= ClientSize.Width - cGrip)
                    {
                        m.Result = (IntPtr)(HTRIGHT);
                        return;
                    }
                    if (p.X <= cGrip)
                    {
                        m.Result = (IntPtr)(HTLEFT);
                        return;
                    }
                    if (p.Y >= ClientSize.Height - cGrip)
                    {
                        m.Result = (IntPtr)(HTBOTTOM);
                        return;
                    }
                }
				// Reached for every message other than WM_NCHITTEST and for hit tests away from
				// the edges.
				base.WndProc(ref m);
			}
			catch (Exception ex)
			{
                objUtil.Write_Trace("Error in ViewLogs.WndProc: " + ex.Message);
			}   
		}
		#endregion
       
		#region ViewLogs_MouseDown
		///****************************************************************
		///* Function Name	:	ViewLogs_MouseDown
		///* Purpose			:	To implement MouseDown event handlers.
		///*				
		///* Invoked By		:	self
		///* Parameters		:	sender, e MouseEventArgs.
		///*****************************************************************
		private void ViewLogs_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e) 
		{
            try
            {
                // Wired to MouseDown on both the form and the title panel, so dragging either one
                // moves the window.
                ReleaseCapture();
                SendMessage(this.Handle, WM_NCLBUTTONDOWN, HT_CAPTION, 0);
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in ViewLogs.ViewLogs_MouseDown: " + ex.Message);
            }
		}
        #endregion

		#region pic_Close_Click
		///****************************************************************
		///* Function Name	:	pic_Close_Click
		///* Purpose			:	Invoked when close button is clicked
		///*				
		///* Invoked By		:	self
		///* Parameters		:	sender, e eventargs.
		///*****************************************************************
		
		private void pic_Close_Click (object sender, System.EventArgs e)
		{
            try
            {
                // Shared by btnClose_LV and the pictClose picture box, which the designer hides.
                Close();
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in ViewLogs.pic_Close_Click: " + ex.Message);
            }
		}
		#endregion	

        #region ViewLogs_Load
        ///****************************************************************
        ///* Function:    ViewLogs_Load
        ///* Description:	Function to Fill Load log files
        ///* Input:       object sender.
        ///*              EventArgs e.
        ///* Output:      None.
        ///* Return:      None.
        ///*******************************************************************
        ///
        private void ViewLogs_Load(object sender, EventArgs e)
		{
            try
            {
                // Runs the filter handler with the combo's current index, and it reloads only if
                // that index differs from sPrvItem. The paths and user name are then handed over,
                // and LoadLogs(7) loads the one-week range.
                FilterLogFiles_SelectedIndexChanged(null,null);
                logViewer.AppPath = LOCALPATH;
                logViewer.ExePath = FILEPATHNAME;
                logViewer.UserName = UserName; // pass username to log viewer.
                // 7 matches the one-week entry and the default case of the filter switch.
                logViewer.LoadLogs(7);
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in ViewLogs.ViewLogs_Load: " + ex.Message);
            }
		}
        #endregion

		#region FilterLogFiles_SelectedIndexChanged
        ///****************************************************************
        ///* Function:    FilterLogFiles_SelectedIndexChanged
        ///* Description:	Function to Filter logs based on selected from date.
        ///* Input:       object sender.
        ///*              EventArgs e.
        ///* Output:      None.
        ///* Return:      None.
        ///*******************************************************************
        private void FilterLogFiles_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                int iDays;
                // Indexes follow the item order in RenderFilterCombo: 0 gives 7 days, 1 gives 14,
                // 2 gives 31 and 3 every day back to the earliest date. No selection (-1) falls to
                // the default of 7.
                switch (FilterLogFiles_LV.SelectedIndex)
                {
                    case 0:
                        iDays = 7;
                        break;
                    case 1:
                        iDays = 14;
                        break;
                    case 2:
                        iDays = 31;
                        break;
                    case 3:
                        iDays = (DateTime.Now.Date - DateTime.MinValue).Days;
                        break;
                    default:
                        iDays = 7;
                        break;

                }
                // Skips reloading when the same index is chosen again or when the handler is
                // called directly with no change. sPrvItem is updated only after LoadLogs returns,
                // so a load that throws leaves it as it was and the next call tries again.
                if (FilterLogFiles_LV.SelectedIndex != sPrvItem)
                {
                    logViewer.LoadLogs(iDays);
                    sPrvItem = FilterLogFiles_LV.SelectedIndex;
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in ViewLogs.FilterLogFiles_SelectedIndexChanged: " + ex.Message);
            }
        }
        #endregion
        
        #region treeview_Log_Load
		///****************************************************************
		///* Function:    treeview_Log_Load
		///* Description:	Function for Loading the treeview pane with log files.
		///* Input:       object sender.
		///*              EventArgs e.
		///* Output:      None.
		///* Return:      None.
		///*******************************************************************

		private void treeview_Log_Load(object sender, System.EventArgs e)
		{
            try
            {
                // Delegates to the filter handler, so it reloads only when the combo index has
                // changed.
                FilterLogFiles_SelectedIndexChanged(sender, e); 
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in ViewLogs.treeview_Log_Load: " + ex.Message);
            }
		}
		#endregion	

        #region btnClose_MouseHover
        private void btnClose_MouseHover(object sender, EventArgs e)
        {

            try
            {
                // Fetched on every hover, so the tooltip text follows the current localization.
                toolTip1.SetToolTip(btnClose_LV, GarviNix.AppResource.ToolTips.GetLocalizationString("TT_CLOSESCREEN"));
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in ViewLogs.btnClose_MouseHover: " + ex.Message);
            }
        }
        #endregion

        #region FilterLogFiles_MouseHover
        private void FilterLogFiles_MouseHover(object sender, EventArgs e)
        {

            try
            {
                // Same per-hover lookup as the close button's tooltip, under a different key.
                toolTip1.SetToolTip(FilterLogFiles_LV, GarviNix.AppResource.ToolTips.GetLocalizationString("TT_SELECTOPTIONS"));
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in ViewLogs.FilterLogFiles_MouseHover: " + ex.Message);
            }
        }
        #endregion
		
		#region btnClose_MouseLeave
		private void btnClose_MouseLeave (object sender, System.EventArgs e)
		{
            try
            {
                // Restores the normal image; btnClose_MouseDown swaps in the pressed image and
                // btnClose_MouseUp swaps the normal one back.
                btnClose_LV.Image = UserControls.Properties.Resources.ide_btn_small_nor;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in ViewLogs.btnClose_MouseLeave: " + ex.Message);
            }
		}
		#endregion
		
		#region btnClose_MouseDown
		private void btnClose_MouseDown (object sender, System.Windows.Forms.MouseEventArgs e)
		{
            try
            {
                btnClose_LV.Image = UserControls.Properties.Resources.ide_btn_small_clk;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in ViewLogs.btnClose_MouseDown: " + ex.Message);
            }
		}
		#endregion
		
		#region btnClose_MouseUp
		private void btnClose_MouseUp (object sender, System.Windows.Forms.MouseEventArgs e)
		{
            try
            {
                btnClose_LV.Image = UserControls.Properties.Resources.ide_btn_small_nor;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in ViewLogs.btnClose_MouseUp: " + ex.Message);
            }
		}
		#endregion	
		
        #region toolTip1_Popup
        private void toolTip1_Popup(object sender, PopupEventArgs e)
        {
            
        }
        #endregion
		
        #region ViewLogs_Resize
        private void ViewLogs_Resize(object sender, EventArgs e)
        {
            try
            {
                // Keeps the title panel 1 pixel in from each side, matching its designer location
                // at x = 1; errors here are ignored rather than traced.
                pnl_Title.Width = this.Width - 2;
            }catch(Exception){}
        }
        #endregion

        #region Dispose
        /// <summary>
        /// components owns toolTip1, so disposing it also releases the tooltip.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Designer layout. RenderFilterCombo replaces the combo items listed here, and the
        /// constructor then overrides the form's back color, icon and title text.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ViewLogs));
            this.pictResize = new System.Windows.Forms.PictureBox();
            this.btnClose_LV = new CustomButton();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.logViewer = new LogViewer();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.FilterLogFiles_LV = new System.Windows.Forms.ComboBox();
            this.lbl_LogFilter_LV = new System.Windows.Forms.Label();
            this.pnl_Title = new System.Windows.Forms.Panel();
            this.pictClose = new System.Windows.Forms.PictureBox();
            this.lblMessageTitle_LV = new System.Windows.Forms.Label();
            this.pictBoxLogo = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictResize)).BeginInit();
            this.flowLayoutPanel1.SuspendLayout();
            this.pnl_Title.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictClose)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictBoxLogo)).BeginInit();
            this.SuspendLayout();
            // 
            // pictResize
            // 
            this.pictResize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.pictResize.BackColor = System.Drawing.Color.Transparent;
            this.pictResize.Image = UserControls.Properties.Resources.ide_main_dragresize;
            this.pictResize.Location = new System.Drawing.Point(609, 495);
            this.pictResize.Name = "pictResize";
            this.pictResize.Size = new System.Drawing.Size(14, 13);
            this.pictResize.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictResize.TabIndex = 47;
            this.pictResize.TabStop = false;
            // 
            // btnClose_LV
            // 
            this.btnClose_LV.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose_LV.AutoSize = true;
            this.btnClose_LV.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnClose_LV.BackColor = System.Drawing.Color.Transparent;
            this.btnClose_LV.BorderThicknes = 0;
            this.btnClose_LV.CornerRadius.All = 0;
            this.btnClose_LV.CornerRadius.BottomLeft = 0;
            this.btnClose_LV.CornerRadius.BottomRight = 0;
            this.btnClose_LV.CornerRadius.TopLeft = 0;
            this.btnClose_LV.CornerRadius.TopRight = 0;
            this.btnClose_LV.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnClose_LV.CustomStyle.BorderColor = System.Drawing.Color.Empty;
            this.btnClose_LV.CustomStyle.ClickColor = System.Drawing.Color.FromArgb(9, 114, 159);
            this.btnClose_LV.CustomStyle.Color1 = System.Drawing.Color.Empty;
            this.btnClose_LV.CustomStyle.Color2 = System.Drawing.Color.Empty;
            this.btnClose_LV.CustomStyle.EndPoint1 = 0;
            this.btnClose_LV.CustomStyle.EndPoint2 = 0;
            this.btnClose_LV.CustomStyle.HasMultiColor = false;
            this.btnClose_LV.CustomStyle.MouseHoverBorderColor = System.Drawing.Color.FromArgb(234, 183, 28);
            this.btnClose_LV.CustomStyle.NormalColor = System.Drawing.Color.FromArgb(0, 113, 188);
            this.btnClose_LV.CustomStyle.SelectionColor = System.Drawing.Color.FromArgb(15, 119, 177);
            this.btnClose_LV.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(213, 228, 239);
            this.btnClose_LV.FlatAppearance.BorderSize = 0;
            this.btnClose_LV.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnClose_LV.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnClose_LV.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnClose_LV.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.btnClose_LV.ForeColor = System.Drawing.SystemColors.Window;
            this.btnClose_LV.Image = UserControls.Properties.Resources.ide_btn_small_nor;
            this.btnClose_LV.ImageStyle.ImageSize = new System.Drawing.Size(0, 0);
            this.btnClose_LV.ImageStyle.Padding = new System.Windows.Forms.Padding(0);
            this.btnClose_LV.ImageStyle.ShowImage = false;
            this.btnClose_LV.Location = new System.Drawing.Point(514, 466);
            this.btnClose_LV.Name = "btnClose_LV";
            this.btnClose_LV.Size = new System.Drawing.Size(93, 33);
            this.btnClose_LV.TabIndex = 2;
            this.btnClose_LV.Text = "&Close";
            this.btnClose_LV.UseVisualStyleBackColor = false;
            this.btnClose_LV.Click += new System.EventHandler(this.pic_Close_Click);
            this.btnClose_LV.MouseHover += new System.EventHandler(this.btnClose_MouseHover);
            // 
            // toolTip1
            // 
            this.toolTip1.Popup += new System.Windows.Forms.PopupEventHandler(this.toolTip1_Popup);
            // 
            // logViewer
            // 
            this.logViewer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.logViewer.AppPath = null;
            this.logViewer.ExePath = null;
            this.logViewer.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.logViewer.Location = new System.Drawing.Point(10, 65);
            this.logViewer.Margin = new System.Windows.Forms.Padding(2, 1, 2, 1);
            this.logViewer.Name = "logViewer";
            this.logViewer.Size = new System.Drawing.Size(603, 395);
            this.logViewer.TabIndex = 70;
            this.logViewer.UserName = null;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.flowLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
            this.flowLayoutPanel1.Controls.Add(this.FilterLogFiles_LV);
            this.flowLayoutPanel1.Controls.Add(this.lbl_LogFilter_LV);
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(216, 8);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(383, 29);
            this.flowLayoutPanel1.TabIndex = 72;
            // 
            // FilterLogFiles_LV
            // 
            this.FilterLogFiles_LV.AllowDrop = true;
            this.FilterLogFiles_LV.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.FilterLogFiles_LV.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.FilterLogFiles_LV.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.FilterLogFiles_LV.FormattingEnabled = true;
            this.FilterLogFiles_LV.Items.AddRange(new object[] {
            "the past 1 week",
            "the past 2 weeks",
            "the past 1 month",
            "the beginning of time"});
            this.FilterLogFiles_LV.Location = new System.Drawing.Point(178, 3);
            this.FilterLogFiles_LV.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.FilterLogFiles_LV.Name = "FilterLogFiles_LV";
            this.FilterLogFiles_LV.Size = new System.Drawing.Size(203, 23);
            this.FilterLogFiles_LV.TabIndex = 68;
            this.FilterLogFiles_LV.SelectedIndexChanged += new System.EventHandler(this.FilterLogFiles_SelectedIndexChanged);
            this.FilterLogFiles_LV.MouseHover += new System.EventHandler(this.FilterLogFiles_MouseHover);
            // 
            // lbl_LogFilter_LV
            // 
            this.lbl_LogFilter_LV.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lbl_LogFilter_LV.AutoSize = true;
            this.lbl_LogFilter_LV.BackColor = System.Drawing.Color.Transparent;
            this.lbl_LogFilter_LV.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lbl_LogFilter_LV.ForeColor = System.Drawing.Color.Black;
            this.lbl_LogFilter_LV.Location = new System.Drawing.Point(81, 7);
            this.lbl_LogFilter_LV.Margin = new System.Windows.Forms.Padding(2, 7, 2, 0);
            this.lbl_LogFilter_LV.Name = "lbl_LogFilter_LV";
            this.lbl_LogFilter_LV.Size = new System.Drawing.Size(93, 16);
            this.lbl_LogFilter_LV.TabIndex = 69;
            this.lbl_LogFilter_LV.Text = "View logs from";
            // 
            // pnl_Title
            // 
            this.pnl_Title.BackColor = System.Drawing.Color.FromArgb(234, 241, 247);
            this.pnl_Title.Controls.Add(this.pictClose);
            this.pnl_Title.Controls.Add(this.lblMessageTitle_LV);
            this.pnl_Title.Controls.Add(this.pictBoxLogo);
            this.pnl_Title.Controls.Add(this.flowLayoutPanel1);
            this.pnl_Title.Location = new System.Drawing.Point(1, 1);
            this.pnl_Title.Name = "pnl_Title";
            this.pnl_Title.Size = new System.Drawing.Size(620, 50);
            this.pnl_Title.TabIndex = 132;
            this.pnl_Title.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ViewLogs_MouseDown);
            // 
            // pictClose
            // 
            this.pictClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pictClose.BackColor = System.Drawing.Color.Transparent;
            this.pictClose.Image = UserControls.Properties.Resources.pic_Close_Image;
            this.pictClose.Location = new System.Drawing.Point(274, 6);
            this.pictClose.Name = "pictClose";
            this.pictClose.Size = new System.Drawing.Size(10, 10);
            this.pictClose.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictClose.TabIndex = 133;
            this.pictClose.TabStop = false;
            this.pictClose.Visible = false;
            this.pictClose.Click += new System.EventHandler(this.pic_Close_Click);
            // 
            // lblMessageTitle_LV
            // 
            this.lblMessageTitle_LV.AutoSize = true;
            this.lblMessageTitle_LV.Font = new System.Drawing.Font("Arial", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblMessageTitle_LV.ForeColor = System.Drawing.Color.FromArgb(0, 113, 188);
            this.lblMessageTitle_LV.Location = new System.Drawing.Point(43, 15);
            this.lblMessageTitle_LV.Name = "lblMessageTitle_LV";
            this.lblMessageTitle_LV.Size = new System.Drawing.Size(99, 19);
            this.lblMessageTitle_LV.TabIndex = 132;
            this.lblMessageTitle_LV.Text = "Activity Log";
            // 
            // pictBoxLogo
            // 
            this.pictBoxLogo.Image = UserControls.Properties.Resources.popup_screen_logo1;
            this.pictBoxLogo.Location = new System.Drawing.Point(10, 7);
            this.pictBoxLogo.Name = "pictBoxLogo";
            this.pictBoxLogo.Size = new System.Drawing.Size(27, 35);
            this.pictBoxLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictBoxLogo.TabIndex = 130;
            this.pictBoxLogo.TabStop = false;
            // 
            // ViewLogsThin
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(625, 510);
            this.ControlBox = true;
            this.Controls.Add(this.pnl_Title);
            this.Controls.Add(this.logViewer);
            this.Controls.Add(this.btnClose_LV);
            this.Controls.Add(this.pictResize);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.ShowIcon = false;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(636, 440);
            this.Name = "ViewLogs";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "BriveDor";
            this.Load += new System.EventHandler(this.ViewLogs_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.ViewLogs_Paint);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ViewLogs_MouseDown);
            this.Resize += new System.EventHandler(this.ViewLogs_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.pictResize)).EndInit();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.pnl_Title.ResumeLayout(false);
            this.pnl_Title.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictClose)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictBoxLogo)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
	}

	#endregion
    
}
