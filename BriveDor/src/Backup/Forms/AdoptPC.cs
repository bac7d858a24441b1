/*
 * Runs the dialog in which the signed-in user either picks an existing desktop backup device for
 * this computer to replace, or registers this computer as a new device. FillPCDetails fills the
 * list, and it has to run before the form loads, because AdoptPC_Load selects the first row.
 * Continue turns the selected row into a BucketInfo and then either opens the replace prompt or
 * hands the BucketInfo to bgWorker; Add New Device hands the worker this machine's name instead.
 * The isAdoptionSelected flag, written by those two click handlers, tells DoWork which server call
 * to make and tells RunWorkerCompleted how to unpack the result and which follow-up dialog to
 * show. The submitted flag lets FormClosing tell a finished flow from a plain close by the user.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Client.Utility;
using UserControls;
using System.Runtime.InteropServices;
using System.Net;
using System.Diagnostics;
using Client.Forms;
using Microsoft.Win32;
using GarviNix.Utility;
using System.Drawing.Drawing2D;
using GarviNix.TCP;
using GarviNix.BackupRestore;
using GarviNix;

namespace Backup.Forms
{
    /// <summary>
    /// The outcome is reported through DialogResult: handlers set None to keep the form open, Yes
    /// once a flow has finished, and Cancel on a plain close.
    /// </summary>
    public class AdoptPC : Form
    {
        /// <summary>
        /// Win32 message for a left-button press in the non-client area. AdoptPC_MouseDown sends it
        /// with HT_CAPTION so that the press acts like one on the title bar.
        /// </summary>
        public const int WM_NCLBUTTONDOWN = 0xA1;
        public const int HT_CAPTION = 0x2;

        /// <summary>
        /// Both imports are used only by AdoptPC_MouseDown. ReleaseCapture comes first so that the
        /// capture WinForms takes on the press does not keep hold of the mouse while the system
        /// drags the window.
        /// </summary>
        [DllImportAttribute("user32.dll")]
        public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);
        [DllImportAttribute("user32.dll")]
        public static extern bool ReleaseCapture();
        /// <summary>
        /// Designer container that owns toolTip1 and is disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        Label lblTitle;
        /// <summary>
        /// Helper built in the constructor from GlobalOperation's log and exe paths.
        /// CreateNewLocation and AdoptPCLocation also use it on the worker thread.
        /// </summary>
        GarviNix.Utility.Util objUtil;
        /// <summary>
        /// Filled by SetMemberVariables from the resource dictionary. IBCOMMON is a folder segment
        /// in the paths built in RunWorkerCompleted and btnCreateNew_Click, and IBWINSERVERINI and
        /// ELMERAIDRIVE are passed with each WriteUserProfile call.
        /// </summary>
        string IBWINSERVERINI = string.Empty;
        string IBWINIDRIVEINI = string.Empty;
        string ELMERAIDRIVE = string.Empty;
        string IBCOMMON = string.Empty;
        string APPPATH = string.Empty;
        /// <summary>
        /// One worker serves both the adoption call and the creation call. RunWorkerAsync throws
        /// InvalidOperationException while the worker is still busy, and the click handlers' catch
        /// blocks only log that.
        /// </summary>
        BackgroundWorker bgWorker;
        private AdoptionCancelConfirmation cancelConfirm;
        /// <summary>
        /// Supplies the user name, profile name and paths for the UI-thread code.
        /// CreateNewLocation, AdoptPCLocation and RunWorkerCompleted each create their own
        /// GlobalOperation instead of using this one.
        /// </summary>
        Client.Utility.GlobalOperation objOper;
        /// <summary>
        /// Set to true by btnOk_Click and to false by btnCreateNew_Click before the worker starts.
        /// DoWork reads it again on the worker thread and RunWorkerCompleted reads it afterwards,
        /// so it must not change while the worker runs.
        /// </summary>
        bool isAdoptionSelected = false;
        /// <summary>
        /// Set to true just before each Close that ends a finished flow. AdoptPC_FormClosing reads
        /// it and then clears it.
        /// </summary>
        bool submitted = false;
        private FlowLayoutPanel flowLayoutPanel1;
        private CustomButton btnOk;
        private PictureBox pict_Help;
        private Label lblDescription;
        private LinkLabel linkLabel1;
        private ListViewControl lvwPCList;
        private PictureBox pic_Close;
        private PictureBox picProcessing;
        private const int cGrip = 8;
        private ToolTip toolTip1;
        private Label label1;
        private FlowLayoutPanel flowLayoutPanel2;
        private CustomButton btnCreateNew;
        private PictureBox pictBoxLogo;

        /// <summary>
        /// InitializeComponent has to run first, because the column setup below works on lvwPCList,
        /// which InitializeComponent creates.
        /// </summary>
        public AdoptPC()
        {
            InitializeComponent();
            SetMemberVariables();
            // The Icon and Text set here replace the values the designer assigns.
            this.Icon = global::Backup.Properties.Resources.form_icon;
            this.Text = GarviNix.Utility.Util.ProductName;
            bgWorker = new BackgroundWorker();
            bgWorker.DoWork += new DoWorkEventHandler(bgWorker_DoWork);
            bgWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgWorker_RunWorkerCompleted);
            objOper = new Client.Utility.GlobalOperation();
            objUtil = new GarviNix.Utility.Util(objOper.sLogPath, objOper.sEXEPath);
            // UserPaint together with AllPaintingInWmPaint routes all background drawing through
            // OnPaintBackground. Double buffering avoids flicker from the two fills drawn there,
            // and ResizeRedraw repaints the whole form on a resize.
            this.DoubleBuffered = true;
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint, true);

            // The designer columns are replaced by three visible ones. FillPCDetails stores three
            // more sub-items per row (server root, device id and IP address) that have no column,
            // so they stay hidden in the list but btnOk_Click can still read them.
            this.lvwPCList.m_ListViewControl.Columns.Clear();
            // With no checkboxes and single selection, btnOk_Click only needs to read
            // SelectedItems[0]. Turning HideSelection off keeps the chosen row highlighted when
            // focus moves to a button.
            this.lvwPCList.m_ListViewControl.CheckBoxes = false;
            this.lvwPCList.m_ListViewControl.HideSelection = false;

            this.lvwPCList.m_ListViewControl.Columns.Add("Device Name", 170);
            this.lvwPCList.m_ListViewControl.Columns.Add("OS", 200);
            this.lvwPCList.m_ListViewControl.Columns.Add("Created On", 180);
            this.lvwPCList.m_ListViewControl.MultiSelect = false;

            this.cancelConfirm = new AdoptionCancelConfirmation();
        }

        /// <summary>
        /// Each value is read only while its field is empty, so a second call does not read the
        /// resource dictionary again. Each resource key matches its field name.
        /// </summary>
        private void SetMemberVariables()
        {
            if (string.IsNullOrEmpty(IBWINSERVERINI))
            {
                IBWINSERVERINI = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("IBWINSERVERINI");
            }        

            if (string.IsNullOrEmpty(IBWINIDRIVEINI))
            {
                IBWINIDRIVEINI = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
            }

            if (string.IsNullOrEmpty(ELMERAIDRIVE))
            {
                ELMERAIDRIVE = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
            }

            if (string.IsNullOrEmpty(IBCOMMON))
            {
                IBCOMMON = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("IBCOMMON");
            }
        }

        #region DOWORK
        /// <summary>
        /// Runs on the worker thread and must not touch controls. isAdoptionSelected is set by the
        /// click handler before RunWorkerAsync and picks both the argument type (BucketInfo or nick
        /// name string) and the Result shape that RunWorkerCompleted unpacks.
        /// </summary>
        void bgWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            if (isAdoptionSelected)
            {
                // btnOk_Click passes the BucketInfo it built from the selected row, so on that
                // path this cast yields a non-null object.
                var bucketInfo = e.Argument as BucketInfo;

                BucketInfo bucketInfoResponse;
                var result = AdoptPCLocation(bucketInfo, out bucketInfoResponse);
                // The array layout is fixed: [0] request, [1] server response, [2] result code.
                // RunWorkerCompleted reads indices 0 and 2 by position.
                e.Result = new object[] { bucketInfo, bucketInfoResponse, result };
            }
            else
            {
                // btnCreateNew_Click passes the upper-cased machine name as a string.
                var result = CreateNewLocation(e.Argument.ToString());
                e.Result = result;
            }
        }

        /// <summary>
        /// Registers this machine as a new backup device under the given nick name. Every exception
        /// is swallowed, so the caller gets Failed unless the API call itself set another code.
        /// </summary>
        private BucketCreationError CreateNewLocation(string nickName)
        {
            var result = BucketCreationError.Failed;

            try
            {
                // BucketManagement is built from the Windows account name, while the API call
                // itself receives the application user name and profile name from GlobalOperation.
                BucketManagement bm = new BucketManagement(System.Environment.UserName);
                Client.Utility.GlobalOperation objOper = new Client.Utility.GlobalOperation();

                // The request carries the operating system string of this machine.
                string reqOS = Util.GetOperatingSystem();

                // The response object is not returned; only the result code reaches DoWork.
                BucketInfo bucketInfoResponse = null;
                // The local computer name and the TCP nick-name update are written only when the
                // API reports success, stored trimmed and upper-cased.
                if (bm.CreateNewBucket_API(objOper.sUsername, nickName, reqOS, objOper.sprofilename, ref bucketInfoResponse, ref result))
                {
                    // SetCompName and the UpdateNickName message receive the same value. For
                    // example, " office-pc " becomes "OFFICE-PC".
                    objUtil.SetCompName(objOper.sUsername, nickName.Trim().ToUpper(), false);
                    GarviNix.TCP.TCPClientWrapper.Instance.SendMessage(new UpdateNickName(objOper.sUsername, nickName.Trim().ToUpper(), string.Empty));
                }
            }
            catch (Exception)
            {
            }
            return result;
        }

        #endregion DOWORK

        #region RUNWORKERCOMPLETE
        /// <summary>
        /// Runs on the UI thread. It turns the worker's result code into the follow-up dialog and
        /// sets this form's DialogResult; None keeps the dialog open so the user can retry.
        /// </summary>
        void bgWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // A fresh GlobalOperation, which shadows the field, supplies the user name, paths and
            // password for the steps below.
            Client.Utility.GlobalOperation objOper = new Client.Utility.GlobalOperation();
            // The spinner is hidden first, whatever the result.
            this.picProcessing.Hide();

            // A result that matches none of the five branches below leaves the form showing with
            // the spinner hidden, and nothing else happens.
            BucketCreationError result = BucketCreationError.Failed;
            string compName = string.Empty;
            string actType =  string.Empty;
            BucketInfo bucketInfo = null;

            if (!isAdoptionSelected)
            {
                // The create path returns a bare BucketCreationError. An exception inside DoWork
                // would make reading e.Result throw here.
                result = (BucketCreationError)e.Result;
                actType = "create";
                compName = objUtil.GetCompName(objOper.sUsername);
                // Uses the stored computer name, or the DNS host name when none is stored, so the
                // messages always have a name to show.
                compName = string.IsNullOrEmpty(compName) ? Dns.GetHostName().ToUpperInvariant() : compName.ToUpperInvariant();
            }
            else
            {
                actType = "adopt";
                object[] objResult = e.Result as object[];
                bucketInfo = objResult[0] as BucketInfo;
                result = (BucketCreationError)objResult[2];

                // For adoption, the messages use the selected row's nick name (for example
                // "office-pc" becomes "OFFICE-PC"), not the stored computer name that
                // AdoptPCLocation sent.
                compName = bucketInfo.NickName.ToUpperInvariant();
            }

            // This branch writes the profile entries, updates the local DB XML with the computer
            // name and shows AdoptPCResult.
            if (result == BucketCreationError.Failed)
            {
                // Both calls use the folder sAppPath + IBCOMMON + "\" + user name + "\" and write
                // an empty string for the AdoptLogout and IS_DELETE_NOTIF_PENDING entries.
                objUtil.WriteUserProfile(objOper.sAppPath + IBCOMMON + "\\" + objOper.sUsername + "\\", IBWINSERVERINI, ELMERAIDRIVE, "AdoptLogout", string.Empty);
                objUtil.WriteUserProfile(objOper.sAppPath + IBCOMMON + "\\" + objOper.sUsername + "\\", IBWINSERVERINI, ELMERAIDRIVE, "IS_DELETE_NOTIF_PENDING", string.Empty);
                // The local DB XML update takes the per-user folder under the portable APPDATA
                // path and the ServerRoot that GetDeviceInfo returns for this user, and records
                // compName as the computer name.
                string localUserPath = objUtil.GetPortablePath(objUtil.APPDATA_PATH) + objOper.sUsername + "\\";
                objUtil.UpdateMPCNameInLocalDBXML(objUtil.GetDeviceInfo(objOper.sUsername).ServerRoot, localUserPath, objOper.sUsername, compName);

                // The form is hidden rather than closed, so the Cancel path below can show it
                // again.
                this.Hide();

                // If an AdoptPCResult form is already open, it is brought forward and the rest is
                // skipped, including the adoption command and the Yes result.
                AdoptPCResult adoptPCResult = (AdoptPCResult)Application.OpenForms["AdoptPCResult"];

                if (adoptPCResult != null)
                {
                    adoptPCResult.BringToFront();
                    return;
                }
                else
                {
                    AdoptPCResult adoptPCResultForm = new AdoptPCResult();
                    // actType ("adopt" or "create") lets the result form word its text for the
                    // path taken. The name is passed through ProcessCompName first.
                    adoptPCResultForm.SetAdoptionDescription(objUtil.ProcessCompName(compName), actType);
                    adoptPCResultForm.BringToFront();

                    // This dialog is shown without an owner, unlike the AdoptPCRename and
                    // AdoptPCReplace dialogs, which pass this form as owner.
                    DialogResult dr = adoptPCResultForm.ShowDialog();

                    if (dr == DialogResult.Cancel)
                    {
                        // None undoes the automatic Yes that btnCreateNew's DialogResult property
                        // sets, so the dialog stays up after it is shown again.
                        this.DialogResult = DialogResult.None;
                        EnableButtons();
                        this.Show();                       
                    }
                    // submitted is set before Close, so FormClosing, which runs inside Close, does
                    // not replace the result with Cancel. After Close returns, execution continues
                    // with the steps below.
                    if (dr == DialogResult.Yes)
                    {
                        submitted = true;
                        this.Close();
                    }
                }

                // The remote adoption command is sent only for adoption, after the result dialog
                // has closed, using the Location, UID and DeviceId taken from the selected row.
                if (isAdoptionSelected)
                {
                    // The trace is written before the send, so it reaches the log even when
                    // SendMessage throws.
                    objUtil.Write_Trace("Calling RemoteManageAdoptionRequestCommand from AdoptPC , uname : " + objOper.sUsername + ", pname : " + Client.Utility.UserDetails.GetUserDetailsObj().sProfilename + ", mid : 934b9c04a9a946298445958738b1a7b8, did : " + bucketInfo.DeviceId + ", olddataNeeded : " + false.ToString());
                    GarviNix.TCP.TCPClientWrapper.Instance.SendMessage(new GarviNix.TCP.RemoteManageAdoptionRequestCommand(objOper.sUsername, objOper.sprofilename, bucketInfo.Location, bucketInfo.UID, false, bucketInfo.DeviceId, false));
                }
                // Set last, so a Cancel in the result dialog above is overridden and the caller
                // still sees Yes.
                this.DialogResult = DialogResult.Yes;
            }
            else if (result == BucketCreationError.Success)
            {                             
                // Follows the same hide-then-dialog pattern as the branch above, but with
                // AdoptPCRename.
                this.Hide();
                // The success, network and invalid-data branches all use the same AdoptPCRename
                // form, with different text. An open instance is reused rather than a second one
                // being created.
                AdoptPCRename pg = (AdoptPCRename)Application.OpenForms["AdoptPCRename"];
                if (pg != null)
                {
                    pg.BringToFront();
                }

                else
                {

                    AdoptPCRename adoptPCNickname = new AdoptPCRename();
                    // Called without arguments, so the form shows its own success text rather than
                    // an error message built by this class.
                    adoptPCNickname.SetAdoptionDescription();
                    adoptPCNickname.BringToFront();
                
                // The dialog is owned by this form even while this form is hidden.
                DialogResult dr=adoptPCNickname.ShowDialog(this);
                // Cancel returns the user to the list with the buttons enabled again; Yes ends the
                // whole dialog.
                if (dr == DialogResult.Cancel)
                {
                    this.DialogResult = DialogResult.None;
                    EnableButtons();
                    this.Show();
                }
                if (dr == DialogResult.Yes)
                {
                    // DialogResult is set before submitted and Close, so the Yes survives
                    // FormClosing, which runs inside Close.
                    this.DialogResult = DialogResult.Yes;
                    submitted = true;
                    this.Close();
                }
            }
            }
            else if (result == BucketCreationError.EncryptionVerificationFailed)
            {               
                // The form is hidden while the error dialog is up, and this branch never shows it
                // again.
                this.Hide();
                AdoptPCRename pg = (AdoptPCRename)Application.OpenForms["AdoptPCRename"];
                if (pg != null)
                {
                    pg.BringToFront();
                }
                else
                {
                    // The verb in the message follows the action: "replaced" for adoption,
                    // "created" for a new device.
                    string reqAct = isAdoptionSelected ? "replaced" : "created";

                    AdoptPCRename adoptPCNickname = new AdoptPCRename();
                    // For an adoption the text reads "Your computer '<name>' could not be replaced
                    // due to", followed by a line break and leading spaces. The name is trimmed,
                    // upper-cased and passed through ProcessCompName.
                    adoptPCNickname.SetErrorDescription("Your computer '" + objUtil.ProcessCompName(compName.Trim().ToUpperInvariant()) + "' could not be " + reqAct + " due to\n          encryption verification failure. Please try again.");
                    adoptPCNickname.BringToFront();

                    // Only Yes sets submitted and closes the form. Every result, Yes included,
                    // then goes on to the private key screen below.
                    if (adoptPCNickname.ShowDialog(this) == DialogResult.Yes)
                    {
                        submitted = true;
                        this.Close();
                    }

                    // Always true inside this branch. When the rename dialog returns, the private
                    // key screen is opened on Main_UI.
                    if (result == BucketCreationError.EncryptionVerificationFailed)
                    {
                        string strStatus = string.Empty;
                        // StatusKey is read with objUtil's own IBCOMMON, IBWINIDRIVEINI and
                        // ELMERAIDRIVE values under sLogPath, not with this form's fields and
                        // sAppPath.
                        objUtil.ReadUserProfile(objOper.sLogPath + objUtil.IBCOMMON + "\\", objUtil.IBWINIDRIVEINI, objUtil.ELMERAIDRIVE, "StatusKey", ref strStatus);
                        objUtil.Write_Trace("AdoptPC:Pvt Key Verification Failed");
                        // Main_UI is looked up by its form name, so it has to be open for the
                        // ShowPrivateKeyScreen calls below to reach it.
                        Client.Forms.Main_UI Main = (Client.Forms.Main_UI)Application.OpenForms["Main_UI"];
                        // A StatusKey of "1", empty or missing passes true as the first flag; any
                        // other value passes false.
                        if (strStatus == "1" || strStatus == "" || strStatus == null)
                        {
                            Main.ShowPrivateKeyScreen(new Backup.Controls.LoginControl(Main), objOper.sUsername, objOper.sPassword, true, true);
                        }
                        else
                        {
                            Main.ShowPrivateKeyScreen(new Backup.Controls.LoginControl(Main), objOper.sUsername, objOper.sPassword, false, true);
                        }
                        // AdoptPCHome may not be open; the cast or Close would throw, which is
                        // only logged, and then DialogResult stays unchanged.
                        try
                        {
                            ((AdoptPCHome)Application.OpenForms["AdoptPCHome"]).Close();
                            this.DialogResult = DialogResult.Yes;
                        }
                        catch (Exception ex)
                        {
                            objUtil.Write_Trace("Error in RequestForNewBucket" + ex.ToString());
                        }
                    }
                }
            }
            else if (result == BucketCreationError.NetworkIssue)
            {
                // Handles the unreachable-network case like the success branch except for the
                // message text: Cancel shows the list again with the buttons enabled, and Yes ends
                // the dialog.
                this.Hide();
                AdoptPCRename pg = (AdoptPCRename)Application.OpenForms["AdoptPCRename"];
                if (pg != null)
                {
                    pg.BringToFront();
                }
                else
                {
                    string reqAct = isAdoptionSelected ? "replaced" : "created";

                    AdoptPCRename adoptPCNickname = new AdoptPCRename();
                    // Uses the same layout as the encryption message, with "unreachable network"
                    // as the reason.
                    adoptPCNickname.SetErrorDescription("Your computer '" + objUtil.ProcessCompName(compName.Trim().ToUpperInvariant()) + "' could not be " + reqAct + " due to\n           unreachable network. Please try again.");
                    adoptPCNickname.BringToFront();

                    DialogResult dr = adoptPCNickname.ShowDialog(this);
                    if (dr == DialogResult.Cancel)
                    {
                        this.DialogResult = DialogResult.None;
                        EnableButtons();
                        this.Show();
                    }
                    if (dr == DialogResult.Yes)
                    {
                        submitted = true;
                        this.Close();
                    }
                }
            }
            else if (result == BucketCreationError.InvalidData)
            {
                // Handles the InvalidData case with the same Cancel and Yes handling as the
                // network branch.
                this.Hide();
                AdoptPCRename pg = (AdoptPCRename)Application.OpenForms["AdoptPCRename"];
                if (pg != null)
                {
                    pg.BringToFront();
                }
                else
                {
                    string reqAct = isAdoptionSelected ? "replaced" : "created";

                    AdoptPCRename adoptPCNickname = new AdoptPCRename();
                    // This message gives no reason. A comma and a wide indent before "Please try
                    // again." take the place of the "due to" phrase.
                    adoptPCNickname.SetErrorDescription("Your computer '" + objUtil.ProcessCompName(compName.Trim().ToUpperInvariant()) + "' could not be " + reqAct + ",\n                       Please try again.");
                    adoptPCNickname.BringToFront();

                    DialogResult dr = adoptPCNickname.ShowDialog(this);
                    if (dr == DialogResult.Cancel)
                    {
                        this.DialogResult = DialogResult.None;
                        EnableButtons();
                        this.Show();
                    }
                    if (dr == DialogResult.Yes)
                    {
                        submitted = true;
                        this.Close();
                    }
                }
            }
        }

        private void HideAdoptPCForm(AdoptPCRename adoptPCNickname)
        {
            adoptPCNickname.Hide();
        }

        /// <summary>
        /// Runs on the worker thread. The nick name sent is this machine's stored computer name,
        /// not the selected row's, and the OS is the current one. The response object is always
        /// created, so it is never null.
        /// </summary>
        private BucketCreationError AdoptPCLocation(BucketInfo bucketInfo, out BucketInfo bucketInfoResponse)
        {
            var result = BucketCreationError.Failed;
            GlobalOperation objOper = new GlobalOperation();
            // This is empty when no computer name has been stored, and it is passed on as is.
            string compName = objUtil.GetCompName(objOper.sUsername);
            BucketManagement bm = new BucketManagement(System.Environment.UserName);
            bucketInfoResponse = new BucketInfo();
            // The device id, server root and OS come from the BucketInfo built in btnOk_Click. The
            // profile name comes from UserDetails here, whereas CreateNewLocation uses
            // GlobalOperation's.
            bm.AdoptPC(objOper.sUsername, bucketInfo.DeviceId, bucketInfo.ServerRoot, compName, bucketInfo.OS, UserDetails.GetUserDetailsObj().sProfilename, ref bucketInfoResponse, ref result);

            return result;
        }
        #endregion

        #region designer methods
        #region Round corners

        /// <summary>
        /// Shrinks the bounds by the pen width rounded up, e.g. 1.5 becomes 2, so the stroke stays
        /// inside the given rectangle. CornerRadius is used as the arc's width and height, so it
        /// acts as a diameter.
        /// </summary>
        private void DrawRoundedRectangle(Graphics gfx, Rectangle Bounds, int CornerRadius, Pen DrawPen, Color FillColor)
        {
            try
            {
                int strokeOffset = Convert.ToInt32(Math.Ceiling(DrawPen.Width));
                Bounds = Rectangle.Inflate(Bounds, -strokeOffset, -strokeOffset);

                DrawPen.StartCap = DrawPen.EndCap = System.Drawing.Drawing2D.LineCap.Round;

                System.Drawing.Drawing2D.GraphicsPath gfxPath = new System.Drawing.Drawing2D.GraphicsPath();
                // The four arcs run clockwise from the top-left corner, starting at 180 degrees,
                // each a quarter turn; CloseAllFigures then joins them with straight edges. For
                // Bounds (0,0,100,60) and a 1-pixel pen, the path lies inside (1,1,98,58).
                gfxPath.AddArc(Bounds.X, Bounds.Y, CornerRadius, CornerRadius, 180, 90);
                gfxPath.AddArc(Bounds.X + Bounds.Width - CornerRadius, Bounds.Y, CornerRadius, CornerRadius, 270, 90);
                gfxPath.AddArc(Bounds.X + Bounds.Width - CornerRadius, Bounds.Y + Bounds.Height - CornerRadius, CornerRadius, CornerRadius, 0, 90);
                gfxPath.AddArc(Bounds.X, Bounds.Y + Bounds.Height - CornerRadius, CornerRadius, CornerRadius, 90, 90);
                gfxPath.CloseAllFigures();

                // The fill is drawn before the outline so the stroke lies on top.
                gfx.FillPath(new System.Drawing.SolidBrush(FillColor), gfxPath);
                gfx.DrawPath(DrawPen, gfxPath);
            }
            catch
            {
            }
        }

        #endregion

        /// <summary>
        /// Paints the whole client area in the base colour, then a lighter band from the top down
        /// to 12 pixels above label1.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            GarviNix.Utility.Util objUtil1 = new GarviNix.Utility.Util(UserDetails.GetUserDetailsObj().sLogPath, UserDetails.GetUserDetailsObj().sEXEPath);
            try
            {
                Rectangle formRectangle = new Rectangle(0, 0, this.ClientRectangle.Width, this.ClientRectangle.Height);
                Rectangle bottomLine = new System.Drawing.Rectangle(0, this.Height - 1, this.Width, 1);
                Rectangle leftLine = new Rectangle(0, 0, 1, this.Height);
                Rectangle topLine = new Rectangle(0, 0, this.Width, 1);
                Rectangle rightLine = new Rectangle(this.Width - 1, 0, 1, this.Height);

                // Skips the fill when the client area has no size, as when the form is minimised.
                if (formRectangle.Width > 0 && formRectangle.Height > 0)
                {
                    Color color = Color.FromArgb(251, 253, 254);
                    SolidBrush sb = new SolidBrush(color);
                    e.Graphics.FillRectangle(sb, formRectangle);
                }

                Graphics g = e.Graphics;
                Rectangle clientRect = new Rectangle(-1, -1, this.Width + 1, this.Height + 1);
                // This replaces the rectangle set on the line before; only this one is drawn.
                clientRect = new Rectangle(0, 0, this.Width - 1, label1.Location.Y - 12);
                Pen pn = new Pen(Color.FromArgb(234, 241, 247));
                // label1 sits at Y 71, so the band is 59 pixels tall before DrawRoundedRectangle
                // shrinks it by the 1-pixel pen. Fill and outline share one colour, and a radius
                // of 1 gives nearly square corners.
                DrawRoundedRectangle(g, clientRect, 1, pn, Color.FromArgb(234, 241, 247));
                pn.Dispose();
            }
            catch
            {
            }
        }
        #endregion

        #region Form events
        /// <summary>
        /// Selects the first row so Continue works without a click. An empty list makes Items[0]
        /// throw, which is only logged.
        /// </summary>
        private void AdoptPC_Load(object sender, EventArgs e)
        {
            try
            {
                this.lvwPCList.m_ListViewControl.Items[0].Selected = true;
                this.lvwPCList.m_ListViewControl.Select();
                // If Items[0] throws, this line is skipped and the logo set by the designer stays.
                pictBoxLogo.Image = global::Backup.Properties.Resources.popup_logo;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("AdoptPC_Load: " + ex.Message.ToString());
            }
        }
        #endregion

        /// <summary>
        /// Writes into the label placed at the list's top-left corner. The designer leaves that
        /// label empty and auto-sized.
        /// </summary>
        public void SetAdoptionDescription(string msg)
        {
            lblDescription.Text = msg;
        }

        /// <summary>
        /// Only desktop buckets are listed. The sub-item order set here is read back by index in
        /// btnOk_Click.
        /// </summary>
        public void FillPCDetails(List<GarviNix.Utility.ComboBoxItemDeviceID> listDeviceID)
        {
            try
            {
                ListViewItem lvItem = null;
                // Clearing first means each call replaces the rows instead of adding to them.
                this.lvwPCList.m_ListViewControl.Items.Clear();
                foreach (GarviNix.Utility.ComboBoxItemDeviceID lItem in listDeviceID)
                {
                    if (lItem.IsDesktopBucket)
                    {
                        lvItem = new System.Windows.Forms.ListViewItem();
                        lvItem.Text = lItem.NickName;
                        lvItem.SubItems.Add(lItem.OperatingSystem);
                        lvItem.SubItems.Add(lItem.BucketCreationTime);
                        lvItem.SubItems.Add(lItem.ServerRoot);
                        // An empty device id is added unchanged.
                        if (!string.IsNullOrEmpty(lItem.DeviceID))
                        {
                            // The list shows the shortened id; AppendDeviceId brings it back when
                            // a row is chosen.
                            lItem.DeviceID = objUtil.TruncateDeviceId(lItem.DeviceID);
                        }
                        lvItem.SubItems.Add(lItem.DeviceID);
                        lvItem.SubItems.Add(lItem.IpAddress );
                        // The "Location>>>UID" format is split apart again in btnOk_Click.
                        lvItem.Tag = lItem.Location + ">>>" + lItem.UID;

                        // Inserting at Count appends, so the rows keep the order of listDeviceID,
                        // with non-desktop entries left out.
                        this.lvwPCList.m_ListViewControl.Items.Insert(this.lvwPCList.m_ListViewControl.Items.Count, lvItem);
                    }
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in AdoptPC => FillPCDetails:" + ex);
            }
        }

        /// <summary>
        /// Lets the borderless-looking form be dragged from anywhere by making Windows treat the
        /// press as a click on the caption.
        /// </summary>
        private void AdoptPC_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                ReleaseCapture();
                SendMessage(this.Handle, WM_NCLBUTTONDOWN, HT_CAPTION, 0);
            }
            catch
            { }
        }

        private void btnCreateNew_Click(object sender, EventArgs e)
        {
                try
                {
                    isAdoptionSelected = false;
                    // Buttons stay disabled until the worker finishes; every Cancel path in
                    // RunWorkerCompleted enables them again.
                    DisableButtons();

                    picProcessing.Show();
                    var macHost = string.Empty;
                    // The stored name in IBMPC.txt is used first, then the DNS host name.
                    objUtil.Read_File(objOper.sAppPath + IBCOMMON + "\\" + objOper.sUsername + "\\", "IBMPC.txt", ref macHost);
                    macHost = string.IsNullOrEmpty(macHost) ? Dns.GetHostName() : macHost;
                    // Clears the Yes that this button's DialogResult property sets, so ShowDialog
                    // does not return before the worker finishes.
                    DialogResult = DialogResult.None;
                    // For example, a host name "office-pc" is sent as "OFFICE-PC".
                    // CreateNewLocation trims and upper-cases it again before storing it.
                    bgWorker.RunWorkerAsync(macHost.ToUpperInvariant());
                }
                catch (Exception ex)
                {
                    // Reached if reading the file or starting the worker throws. The buttons
                    // disabled above and the spinner are left as they are.
                    objUtil.Write_Trace("btnCreateNew_Click" + ex.Message.ToString());
                }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            try
            {
                // Set before the selection check. With no row selected it still stays true, so a
                // later RunWorkerCompleted takes the adoption path only after btnCreateNew resets
                // it.
                isAdoptionSelected = true;
                if (lvwPCList.m_ListViewControl.SelectedItems.Count > 0)
                {
                    // MultiSelect is off, so this is the only selected row. The BucketInfo built
                    // below takes its OS from this machine, not from the row's OS column; that
                    // column is read only for the Windows check.
                    ListViewItem selObj = lvwPCList.m_ListViewControl.SelectedItems[0];
                    // Sub-item indices follow the order FillPCDetails adds them: 0 nick name, 1
                    // OS, 2 creation time, 3 server root, 4 device id, 5 IP address. Changing
                    // either side alone shifts every field read here.
                    string deviceId = selObj.SubItems[4].Text.ToString();
                    // FillPCDetails truncates the device id for display, so it is passed through
                    // AppendDeviceId before being sent to the server.
                    deviceId = objUtil.AppendDeviceId(deviceId);

                    // Location and UID come back out of the Tag, which FillPCDetails wrote as
                    // "Location>>>UID". RemoveEmptyEntries drops an empty part, so an empty
                    // Location or UID makes index [1] throw, and the catch below only logs it.
                    BucketInfo bucketInfo = new BucketInfo()
                                                    {
                                                        NickName = selObj.SubItems[0].Text.ToString(),
                                                        ServerRoot = selObj.SubItems[3].Text.ToString(), 
                                                        DeviceId = deviceId, 
                                                        OS = Util.GetOperatingSystem(),
                                                        CreationTime = selObj.SubItems[2].Text.ToString(),
                                                        IPAddress = selObj.SubItems[5].Text.ToString(),
                                                        Location = selObj.Tag.ToString().Split(new string[] {">>>"}, StringSplitOptions.RemoveEmptyEntries)[0],
                                                        UID = selObj.Tag.ToString().Split(new string[] { ">>>" }, StringSplitOptions.RemoveEmptyEntries)[1]
                                                    };

                    // Only a location that is set and is not "na" or "bangalore" can lead to the
                    // replace prompt; any other value goes straight to the background adoption.
                    if (!string.IsNullOrEmpty(bucketInfo.Location) && bucketInfo.Location.ToLowerInvariant() != "na" && bucketInfo.Location.ToLowerInvariant() != "bangalore")
                    {
                        // A missing or blank OS counts as Windows, so those rows also get the
                        // replace prompt. Rows with any other OS skip it and are adopted directly.
                        if (selObj.SubItems[1] == null || string.IsNullOrEmpty(selObj.SubItems[1].Text) || selObj.SubItems[1].Text.ToLowerInvariant().Contains("windows") || selObj.SubItems[1].Text.ToLowerInvariant().Contains("microsoft"))
                        {
                            // For example, a row with Location "loc1" whose OS text contains
                            // "Windows" comes here. The same row with Location "NA", in any letter
                            // case, skips the prompt.
                            objUtil.Write_Trace("[ADOPTION] ask user to pull data, " + bucketInfo.Location.ToLowerInvariant());

                            // The dialog is hidden while the replace prompt is modal. On Cancel it
                            // is shown again; on Yes it closes with submitted set so FormClosing
                            // keeps the Yes result.
                            this.Hide();
                            // If an AdoptPCReplace is already open, it is brought forward, and
                            // this form stays hidden.
                            AdoptPCReplace pg = (AdoptPCReplace)Application.OpenForms["AdoptPCReplace"];
                            if (pg != null)
                            {
                                pg.BringToFront();
                            }

                            else
                            {

                                AdoptPCReplace page = new AdoptPCReplace();
                                // The replace prompt receives the whole BucketInfo; this branch
                                // does not start bgWorker.
                                page.SetAdoptionDescription(objUtil.ProcessCompName(bucketInfo.NickName.ToUpperInvariant()), bucketInfo);
                                page.BringToFront();

                                DialogResult dr=page.ShowDialog(this);
                                if (dr == DialogResult.Cancel)
                                {
                                    // No EnableButtons call is needed here, because this path
                                    // never disabled the buttons.
                                    this.DialogResult = DialogResult.None;
                                    this.Show();
                                }
                                if(dr == DialogResult.Yes)
                                {
                                    submitted = true;
                                    this.Close();
                                    this.DialogResult = DialogResult.Yes;
                                }
                            }
                        }
                        else
                        {
                            objUtil.Write_Trace("[ADOPTION] Skipped pulling data, " + bucketInfo.Location.ToLowerInvariant());
                            // Shows the spinner and starts the adoption. RunWorkerCompleted relies
                            // on isAdoptionSelected still being true to unpack the object[]
                            // result.
                            picProcessing.Show();
                            bgWorker.RunWorkerAsync(bucketInfo);
                        }
                    }
                    else
                    {
                        // Reached when Location is "na" or "bangalore" in any letter case, for
                        // example "NA".
                        objUtil.Write_Trace("[ADOPTION] Skipped pulling data, " + bucketInfo.Location.ToLowerInvariant());
                        picProcessing.Show();
                        bgWorker.RunWorkerAsync(bucketInfo);
                    }
                }
                else
                {
                    // With no row selected, the dialog stays open.
                    DialogResult = DialogResult.None;
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in AdoptPC Button click : " + ex);
            }
        }

        private void pic_Close_Click(object sender, EventArgs e)
        {
            try
            {
                // On a form shown with ShowDialog, setting DialogResult closes it with that
                // result.
                this.DialogResult = DialogResult.Cancel;
            }
            catch
            {
            }
        }        

        /// <summary>
        /// Only a user-initiated close without a finished flow is reported as Cancel. submitted is
        /// cleared so a later ShowDialog starts fresh.
        /// </summary>
        private void AdoptPC_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing && !submitted)
            {
                this.DialogResult = DialogResult.Cancel;
            }
            // Cleared on every close, whatever the reason.
            submitted = false;
        }

        private void pict_Help_MouseHover(object sender, EventArgs e)
        {
            try
            {
                this.Cursor = Cursors.Hand;
                // The tooltip text is set again on each hover, and MouseLeave resets the hand
                // cursor.
                toolTip1.SetToolTip(this.pict_Help, "Help");
            }
            catch
            {
            }
        }
        private void pict_Help_Click(object sender, EventArgs e)
        {
            try
            {
                try
                {
                    // Opens the help page by appending its file name to HelpURL. Process.Start
                    // hands the address to the system's default handler, and any failure is only
                    // logged.
                    System.Diagnostics.Process.Start(GarviNix.Utility.Util.HelpURL + "add_new_device.htm");
                }
                catch (Exception ex)
                {
                    objUtil.Write_Trace("Error in pictHelp_Click: " + ex.Message);
                }
            }
            catch
            { }
        }
        private void pict_Help_MouseLeave(object sender, EventArgs e)
        {
            try
            {
                this.Cursor = Cursors.Arrow;
            }
            catch
            {
            }
        }
        /// <summary>
        /// The close icon is disabled too, so the dialog cannot be dismissed while the worker is
        /// running.
        /// </summary>
        private void DisableButtons()
        {
            btnCreateNew.Enabled = false;
            btnOk.Enabled = false;
            pic_Close.Enabled = false;
        }

        /// <summary>
        /// Called on each Cancel path of RunWorkerCompleted so the user can try again.
        /// </summary>
        private void EnableButtons()
        {
            btnCreateNew.Enabled = true;
            btnOk.Enabled = true;
            pic_Close.Enabled = true;
        }

        /// <summary>
        /// Disposes the components container, which holds toolTip1, before the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// The window is fixed at 690 by 480, since its minimum and maximum sizes are equal. label1
        /// at Y 71 sets the height of the header band painted in OnPaintBackground. btnCreateNew
        /// carries DialogResult Yes, which its click handler clears, and the Continue and Add New
        /// Device buttons sit in bottom-anchored flow panels on opposite sides.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AdoptPC));
            this.lblTitle = new System.Windows.Forms.Label();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.btnOk = new UserControls.CustomButton();
            this.pict_Help = new System.Windows.Forms.PictureBox();
            this.lblDescription = new System.Windows.Forms.Label();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.pic_Close = new System.Windows.Forms.PictureBox();
            this.picProcessing = new System.Windows.Forms.PictureBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.label1 = new System.Windows.Forms.Label();
            this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
            this.btnCreateNew = new UserControls.CustomButton();
            this.lvwPCList = new UserControls.ListViewControl();
            this.pictBoxLogo = new System.Windows.Forms.PictureBox();
            this.flowLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pict_Help)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pic_Close)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picProcessing)).BeginInit();
            this.flowLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictBoxLogo)).BeginInit();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.BackColor = System.Drawing.Color.Transparent;
            this.lblTitle.Font = new System.Drawing.Font("Arial", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblTitle.ForeColor = System.Drawing.Color.FromArgb(0, 113, 188);
            this.lblTitle.Location = new System.Drawing.Point(50, 20);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(269, 19);
            this.lblTitle.TabIndex = 44;
            this.lblTitle.Text = "Setup your new device for backup";
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
            this.flowLayoutPanel1.Controls.Add(this.btnOk);
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(527, 394);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(149, 33);
            this.flowLayoutPanel1.TabIndex = 52;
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
            this.btnOk.FlatAppearance.BorderSize = 0;
            this.btnOk.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnOk.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnOk.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnOk.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.btnOk.ForeColor = System.Drawing.Color.White;
            this.btnOk.ImageStyle.ImageSize = new System.Drawing.Size(0, 0);
            this.btnOk.ImageStyle.Padding = new System.Windows.Forms.Padding(0);
            this.btnOk.ImageStyle.ShowImage = false;
            this.btnOk.Location = new System.Drawing.Point(3, 3);
            this.btnOk.MinimumSize = new System.Drawing.Size(0, 27);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(143, 27);
            this.btnOk.TabIndex = 3;
            this.btnOk.Text = "&Continue";
            this.btnOk.UseVisualStyleBackColor = false;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // pict_Help
            // 
            this.pict_Help.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pict_Help.BackColor = System.Drawing.Color.Transparent;
            this.pict_Help.Image = global::Backup.Properties.Resources.help_icon1;
            this.pict_Help.Location = new System.Drawing.Point(625, 10);
            this.pict_Help.Margin = new System.Windows.Forms.Padding(2, 10, 3, 3);
            this.pict_Help.Name = "pict_Help";
            this.pict_Help.Size = new System.Drawing.Size(16, 16);
            this.pict_Help.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pict_Help.TabIndex = 130;
            this.pict_Help.TabStop = false;
            this.pict_Help.Click += new System.EventHandler(this.pict_Help_Click);
            this.pict_Help.MouseLeave += new System.EventHandler(this.pict_Help_MouseLeave);
            this.pict_Help.MouseHover += new System.EventHandler(this.pict_Help_MouseHover);
            // 
            // lblDescription
            // 
            this.lblDescription.AutoSize = true;
            this.lblDescription.BackColor = System.Drawing.Color.Transparent;
            this.lblDescription.Font = new System.Drawing.Font("Arial", 12.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblDescription.ForeColor = System.Drawing.Color.FromArgb(80, 94, 103);
            this.lblDescription.Location = new System.Drawing.Point(67, 124);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size(0, 16);
            this.lblDescription.TabIndex = 123;
            // 
            // linkLabel1
            // 
            this.linkLabel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.linkLabel1.AutoSize = true;
            this.linkLabel1.BackColor = System.Drawing.Color.Transparent;
            this.linkLabel1.Location = new System.Drawing.Point(6, 384);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new System.Drawing.Size(267, 15);
            this.linkLabel1.TabIndex = 124;
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Text = "What happens when I adopt another computer?";
            this.linkLabel1.Visible = false;
            // 
            // pic_Close
            // 
            this.pic_Close.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pic_Close.BackColor = System.Drawing.Color.Transparent;
            this.pic_Close.Image = ((System.Drawing.Image)(resources.GetObject("pic_Close.Image")));
            this.pic_Close.Location = new System.Drawing.Point(667, 23);
            this.pic_Close.Name = "pic_Close";
            this.pic_Close.Size = new System.Drawing.Size(9, 10);
            this.pic_Close.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pic_Close.TabIndex = 127;
            this.pic_Close.TabStop = false;
            this.pic_Close.Visible = false;
            this.pic_Close.Click += new System.EventHandler(this.pic_Close_Click);
            // 
            // picProcessing
            // 
            this.picProcessing.BackColor = System.Drawing.Color.Transparent;
            this.picProcessing.Image = global::Backup.Properties.Resources.process2;
            this.picProcessing.Location = new System.Drawing.Point(331, 399);
            this.picProcessing.Name = "picProcessing";
            this.picProcessing.Size = new System.Drawing.Size(18, 18);
            this.picProcessing.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picProcessing.TabIndex = 134;
            this.picProcessing.TabStop = false;
            this.picProcessing.Visible = false;
            // 
            // toolTip1
            // 
            this.toolTip1.AutomaticDelay = 3000;
            this.toolTip1.AutoPopDelay = 30000;
            this.toolTip1.InitialDelay = 200;
            this.toolTip1.IsBalloon = true;
            this.toolTip1.ReshowDelay = 200;
            this.toolTip1.ShowAlways = true;
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font("Arial", 17F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.label1.ForeColor = System.Drawing.Color.FromArgb(62, 84, 98);
            this.label1.Location = new System.Drawing.Point(70, 71);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(550, 40);
            this.label1.TabIndex = 135;
            this.label1.Text = "Select one of the computer from the list to replace";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // flowLayoutPanel2
            // 
            this.flowLayoutPanel2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.flowLayoutPanel2.AutoSize = true;
            this.flowLayoutPanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel2.BackColor = System.Drawing.Color.Transparent;
            this.flowLayoutPanel2.Controls.Add(this.btnCreateNew);
            this.flowLayoutPanel2.Location = new System.Drawing.Point(15, 394);
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            this.flowLayoutPanel2.Size = new System.Drawing.Size(149, 33);
            this.flowLayoutPanel2.TabIndex = 136;
            // 
            // btnCreateNew
            // 
            this.btnCreateNew.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCreateNew.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnCreateNew.BackColor = System.Drawing.Color.Transparent;
            this.btnCreateNew.BorderThicknes = 0;
            this.btnCreateNew.CornerRadius.All = 0;
            this.btnCreateNew.CornerRadius.BottomLeft = 0;
            this.btnCreateNew.CornerRadius.BottomRight = 0;
            this.btnCreateNew.CornerRadius.TopLeft = 0;
            this.btnCreateNew.CornerRadius.TopRight = 0;
            this.btnCreateNew.CustomStyle.BorderColor = System.Drawing.Color.FromArgb(0, 113, 188);
            this.btnCreateNew.CustomStyle.ClickBorderColor = System.Drawing.Color.FromArgb(0, 73, 122);
            this.btnCreateNew.CustomStyle.ClickColor = System.Drawing.Color.FromArgb(0, 73, 122);
            this.btnCreateNew.CustomStyle.Color1 = System.Drawing.Color.Empty;
            this.btnCreateNew.CustomStyle.Color2 = System.Drawing.Color.Empty;
            this.btnCreateNew.CustomStyle.EndPoint1 = 0;
            this.btnCreateNew.CustomStyle.EndPoint2 = 0;
            this.btnCreateNew.CustomStyle.HasMultiColor = false;
            this.btnCreateNew.CustomStyle.MouseHoverBorderColor = System.Drawing.Color.FromArgb(0, 53, 96);
            this.btnCreateNew.CustomStyle.MouseHoverColor = System.Drawing.Color.FromArgb(38, 134, 198);
            this.btnCreateNew.CustomStyle.NormalColor = System.Drawing.Color.FromArgb(0, 113, 188);
            this.btnCreateNew.CustomStyle.SelectionColor = System.Drawing.Color.FromArgb(0, 113, 188);
            this.btnCreateNew.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this.btnCreateNew.FlatAppearance.BorderSize = 0;
            this.btnCreateNew.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnCreateNew.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnCreateNew.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCreateNew.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.btnCreateNew.ForeColor = System.Drawing.Color.FromArgb(255, 255, 255);
            this.btnCreateNew.ImageStyle.ImageSize = new System.Drawing.Size(0, 0);
            this.btnCreateNew.ImageStyle.Padding = new System.Windows.Forms.Padding(0);
            this.btnCreateNew.ImageStyle.ShowImage = false;
            this.btnCreateNew.Location = new System.Drawing.Point(3, 3);
            this.btnCreateNew.MinimumSize = new System.Drawing.Size(0, 27);
            this.btnCreateNew.Name = "btnCreateNew";
            this.btnCreateNew.Size = new System.Drawing.Size(143, 27);
            this.btnCreateNew.TabIndex = 4;
            this.btnCreateNew.Text = "&Add New Device";
            this.btnCreateNew.UseVisualStyleBackColor = false;
            this.btnCreateNew.Click += new System.EventHandler(this.btnCreateNew_Click);
            // 
            // lvwPCList
            // 
            this.lvwPCList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lvwPCList.BackColor = System.Drawing.Color.Transparent;
            this.lvwPCList.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lvwPCList.ChkSelectAll = false;
            this.lvwPCList.EnableDynamicColumns = true;
            this.lvwPCList.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lvwPCList.IsSorting = false;
            this.lvwPCList.Location = new System.Drawing.Point(70, 124);
            this.lvwPCList.Name = "lvwPCList";
            this.lvwPCList.Size = new System.Drawing.Size(550, 246);
            this.lvwPCList.TabIndex = 125;
            // 
            // pictBoxLogo
            // 
            this.pictBoxLogo.BackColor = System.Drawing.Color.Transparent;
            this.pictBoxLogo.Image = global::Backup.Properties.Resources.popup_screen_logo1;
            this.pictBoxLogo.Location = new System.Drawing.Point(18, 9);
            this.pictBoxLogo.Name = "pictBoxLogo";
            this.pictBoxLogo.Size = new System.Drawing.Size(33, 44);
            this.pictBoxLogo.TabIndex = 137;
            this.pictBoxLogo.TabStop = false;
            // 
            // AdoptPC
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(690, 450);
            this.Controls.Add(this.pictBoxLogo);
            this.Controls.Add(this.flowLayoutPanel2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.pict_Help);
            this.Controls.Add(this.picProcessing);
            this.Controls.Add(this.pic_Close);
            this.Controls.Add(this.lvwPCList);
            this.Controls.Add(this.linkLabel1);
            this.Controls.Add(this.lblDescription);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Controls.Add(this.lblTitle);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.ShowIcon = false;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(690, 480);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(690, 480);
            this.Name = "AdoptPC";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "BriveDor";
            this.Load += new System.EventHandler(this.AdoptPC_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AdoptPC_FormClosing);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.AdoptPC_MouseDown);
            this.flowLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pict_Help)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pic_Close)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picProcessing)).EndInit();
            this.flowLayoutPanel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictBoxLogo)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
