/*
 * Drives the "new computer" step of account adoption as a borderless modal dialog. "Add New
 * Device" runs CreateNewLocation on a BackgroundWorker so the server call stays off the UI thread.
 * RunWorkerCompleted, back on the UI thread, turns the returned BucketCreationError into the next
 * dialog: AdoptPCResult on success, or AdoptPCRename with a message for the four failure codes it
 * handles. The other adoption dialogs are looked up by their Name in Application.OpenForms, so an
 * open one is brought forward instead of a second being created. The worker thread reaches those
 * dialogs only through Invoke. Every Close call is preceded by setting isValidClosing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Diagnostics;
using System.Net;
using System.Net.NetworkInformation;
using UserControls;
using Client.Utility;
using Client.Forms;
using Backup.Controls;
using GarviNix.Utility;
using GarviNix.AppResource;

namespace Backup.Forms
{
    /// <summary>
    /// Borderless dialog shown when this computer is new to the user's account. It offers "Add New
    /// Device", which registers the computer on a background worker, or "Replace Existing", which
    /// hands the device list to AdoptPC. Closing is allowed only after one of those paths or Cancel
    /// sets isValidClosing.
    /// </summary>
    public class AdoptPCHome : System.Windows.Forms.Form
    {
        public event EventHandler LogOffFromAccountEvent;
        /// <summary>
        /// WM_NCLBUTTONDOWN sent with HT_CAPTION makes Windows treat a click on the client area as
        /// a click on the title bar. That is what lets the user drag this borderless form.
        /// </summary>
        public const int WM_NCLBUTTONDOWN = 0xA1;
        public const int HT_CAPTION = 0x2;
        private const int cGrip = 8;

        /// <summary>
        /// Built in the constructor from objOper's log and exe paths. It is used for the stored
        /// computer name, trace logging and the user profile reads and writes.
        /// </summary>
        private GarviNix.Utility.Util objUtil = null;
        /// <summary>
        /// Checked by AdoptPC_FormClosing, which cancels every close attempt while this is false.
        /// Set it just before calling Close().
        /// </summary>
        private bool isValidClosing = false;
        private AdoptionCancelConfirmation cancelConfirm = null;
        /// <summary>
        /// Created and wired once in the constructor. Only btnCreateNewLocation_Click starts it.
        /// </summary>
        private BackgroundWorker bgWorker;
        /// <summary>
        /// Supplies the account user name and the paths used when the stored computer name is read
        /// and the profile is written.
        /// </summary>
        private GlobalOperation objOper = null;
        private bool isSuccess = false;
        /// <summary>
        /// Replaced wholesale by FillPCDetails and passed unchanged to AdoptPC when the user
        /// chooses to replace an existing device.
        /// </summary>
        private List<ComboBoxItemDeviceID> ListDeviceID = new List<ComboBoxItemDeviceID>();
        /// <summary>
        /// The four resource values below are loaded by SetMemberVariables. They are used as path
        /// segments and as the file and section arguments of the profile reads and writes.
        /// </summary>
        private string IBWINSERVERINI=string.Empty;
		private string IBWINIDRIVEINI =string.Empty;
		private string ELMERAIDRIVE =string.Empty;
        private string IBCOMMON = string.Empty;
        private string APPPATH = string.Empty; 

        /// <summary>
        /// The Cancel button is a custom control, so its Click and hover handlers still fire when
        /// it only looks disabled. This flag is what actually blocks Cancel and the hover colour
        /// changes while registration runs.
        /// </summary>
        bool bIsCancelBtnEnabled = true;

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// The order matters: InitializeComponent must run first because it creates pictBoxCancel
        /// and the other controls touched below, and SetMemberVariables must run before any profile
        /// path is built.
        /// </summary>
        public AdoptPCHome()
        {
            InitializeComponent();
            objOper = new GlobalOperation();
            // objUtil depends on objOper, so GlobalOperation has to exist first.
            objUtil = new Util(objOper.sLogPath, objOper.sEXEPath);
           
            SetMemberVariables();
           
            // This overrides the FixedSingle value set in InitializeComponent. With no title bar,
            // dragging is handled by AdoptPC_MouseDown and the outline is drawn by
            // OnPaintBackground.
            this.FormBorderStyle = FormBorderStyle.None;
            
            this.DoubleBuffered = true;
            this.pictBoxCancel.CustomStyle = new CustomButtonStyle() { SelectionColor = CustomButtonColor.Default_Selection };

            // ResizeRedraw repaints the whole client area on a resize, so the border drawn in
            // OnPaintBackground is never left partly stale.
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            // With UserPaint and AllPaintingInWmPaint, the background is painted during WM_PAINT
            // together with the rest. Combined with double buffering, this avoids a separate erase
            // pass that would flicker.
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor |
            ControlStyles.AllPaintingInWmPaint, true);

            this.cancelConfirm = new AdoptionCancelConfirmation();

            // DoWork runs on a thread-pool thread. RunWorkerCompleted is raised back on the UI
            // thread because RunWorkerAsync is called from a UI event handler.
            this.bgWorker = new BackgroundWorker();
            this.bgWorker.DoWork += new DoWorkEventHandler(this.bgWorker_DoWork);
            this.bgWorker.RunWorkerCompleted +=
                new RunWorkerCompletedEventHandler(this.bgWorker_RunWorkerCompleted);
        }

        /// <summary>
        /// Each value is loaded from the resource dictionary only while it is still null or empty,
        /// so a value already set is never overwritten.
        /// </summary>
        private void SetMemberVariables()
        {
            if (string.IsNullOrEmpty(this.IBWINSERVERINI))
            {
                this.IBWINSERVERINI = ResourceDictionary.Resources.GetResource("IBWINSERVERINI");
            }

            if (string.IsNullOrEmpty(this.IBWINIDRIVEINI))
            {
                this.IBWINIDRIVEINI = ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
            }

            if (string.IsNullOrEmpty(this.ELMERAIDRIVE))
            {
                this.ELMERAIDRIVE = ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
            }
            // IBCOMMON is the folder segment placed between the app or log path and the user
            // folder when profile paths are built in CreateNewLocation and RunWorkerCompleted.
            if (string.IsNullOrEmpty(this.IBCOMMON))
            {
                this.IBCOMMON = ResourceDictionary.Resources.GetResource("IBCOMMON");
            }
        }


        /// <summary>
        /// Fills, then outlines, a rounded rectangle. Bounds are first shrunk by the pen width
        /// rounded up, so the stroke stays inside the rectangle that was passed in. Errors are
        /// swallowed so painting never throws.
        /// </summary>
        private void DrawRoundedRectangle(Graphics gfx, Rectangle Bounds, int CornerRadius, Pen DrawPen, Color FillColor)
        {
            try
            {
                // Example: a pen width of 1.5 rounds up to an offset of 2, so the bounds lose 2 px
                // on every side.
                int strokeOffset = Convert.ToInt32(Math.Ceiling(DrawPen.Width));
                // Example: with an offset of 1, bounds of (0, 0, 100, 50) become (1, 1, 98, 48),
                // because a negative inflate trims both opposite sides.
                Bounds = Rectangle.Inflate(Bounds, -strokeOffset, -strokeOffset);
                DrawPen.StartCap = DrawPen.EndCap = System.Drawing.Drawing2D.LineCap.Round;
                System.Drawing.Drawing2D.GraphicsPath gfxPath = new System.Drawing.Drawing2D.GraphicsPath();
                // The arc's width and height are both CornerRadius, so the value acts as the
                // corner diameter, not the radius.
                gfxPath.AddArc(Bounds.X, Bounds.Y, CornerRadius, CornerRadius, 180, 90);
                gfxPath.AddArc(Bounds.X + Bounds.Width - CornerRadius, Bounds.Y, CornerRadius, CornerRadius, 270, 90);
                gfxPath.AddArc(Bounds.X + Bounds.Width - CornerRadius, Bounds.Y + Bounds.Height - CornerRadius, CornerRadius, CornerRadius, 0, 90);
                gfxPath.AddArc(Bounds.X, Bounds.Y + Bounds.Height - CornerRadius, CornerRadius, CornerRadius, 90, 90);
                // Closes the last edge, from the bottom-left arc back to the top-left arc, so
                // FillPath covers a closed shape.
                gfxPath.CloseAllFigures();
                // The path is filled before it is outlined, so the outline is drawn on top. A
                // Transparent fill leaves the existing pixels visible.
                gfx.FillPath(new SolidBrush(FillColor), gfxPath);
                gfx.DrawPath(DrawPen, gfxPath);
            }
            catch (Exception ex)
            {

            }
        }


        /// <summary>
        /// The base method is not called, so this override does all the background painting: the
        /// near-white fill, the outer border and the header band.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            new Util(UserDetails.GetUserDetailsObj().sLogPath, UserDetails.GetUserDetailsObj().sEXEPath);
            try
            {

                Rectangle rec = new Rectangle(0, 0, this.ClientRectangle.Width, this.ClientRectangle.Height);
                Rectangle bottomLine = new Rectangle(0, this.Height - 1, this.Width, 1);
                Rectangle leftLine = new Rectangle(0, 0, 1, this.Height);
                Rectangle topLine = new Rectangle(0, 0, this.Width, 1);
                Rectangle rightLine = new Rectangle(this.Width - 1, 0, 1, this.Height);
                // Skips the fill when the client area has zero width or height, for example while
                // the form is minimised.
                if (rec.Width > 0 && rec.Height > 0)
                {
                    SolidBrush brush = new System.Drawing.SolidBrush(Color.FromArgb(251, 253, 254));
                    e.Graphics.FillRectangle(brush, rec);
                }
                Rectangle ClientContainer;

                Graphics formGraphics = e.Graphics;
                // Starts one pixel outside the form. With a 1 px pen, the inflate of -1 in
                // DrawRoundedRectangle turns (-1, -1, W+1, H+1) into (0, 0, W-1, H-1), so the
                // border lands exactly on the form's edge.
                ClientContainer = new Rectangle(-1, -1, this.Width + 1, this.Height + 1);
                // A Pen built from a colour alone is 1 px wide. That width gives the 1 px inflate
                // the border placement relies on.
                Pen pen = new Pen(Color.FromArgb(120, 150, 166));
                Graphics graphics = this.CreateGraphics();

                // A CornerRadius of 1 makes each corner arc 1 px across, so the outline draws as a
                // square-cornered rectangle.
                this.DrawRoundedRectangle(formGraphics, ClientContainer, 1, pen, Color.Transparent);


                // Header band height follows label2. With label2 at Y=161, the band is 61 px tall,
                // so moving label2 resizes the band.
                ClientContainer = new Rectangle(0, 0, this.Width - 1, this.label2.Location.Y - 100);
                pen = new Pen(Color.FromArgb(234, 241, 247));
                // The band is filled and outlined in the same colour, so it has no visible edge.
                // After the 1 px inflate, (0, 0, W-1, 61) becomes (1, 1, W-3, 59), which keeps the
                // band inside the outer border drawn just before it.
                this.DrawRoundedRectangle(formGraphics, ClientContainer, 1, pen, Color.FromArgb(234, 241, 247));

                pen.Dispose();
                graphics.Dispose();
            }
            catch
            {

            }
        }

        /// <summary>
        /// Wired to the form's own MouseDown, so only clicks on bare form area start a drag. Clicks
        /// on child controls go to those controls instead.
        /// </summary>
        private void AdoptPC_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                // WinForms captures the mouse on a button press. Releasing that capture first lets
                // the faked title-bar press start the window's system move loop.
                ReleaseCapture();
                SendMessage(this.Handle, WM_NCLBUTTONDOWN, HT_CAPTION, 0);
            }
            catch
            {

            }
        }

        private void AdoptPC_Resize(object sender, EventArgs e)
        {

        }

        //If this event is raised means user wants to create a new location
        void cancelConfirm_CreateNewLocationEvent(object sender, EventArgs e)
        {
        }

        //When ie done with everything the close the form
        private void AdoptPC_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Blocks the close and returns unless a path set isValidClosing first. The flag is
            // then reset, so the next close attempt must set it again.
            if (!isValidClosing)
            {
                // The cancel applies to any close that was not preceded by setting the flag, such
                // as Alt+F4 or a close requested because a button's DialogResult was set.
                e.Cancel = true;
                return;
            }
            this.isValidClosing = false;

        }

        private void btnOk_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Buttons are disabled before the worker starts, so a second click cannot call
        /// RunWorkerAsync while it is busy. RunWorkerAsync throws if the worker is already busy.
        /// </summary>
        private void btnCreateNewLocation_Click(object sender, EventArgs e)
        {
            DisableButtons();
            // The spinner stays visible until bgWorker_RunWorkerCompleted hides it, whatever the
            // result.
            this.picProcessing.Show();
            string nickName = this.objUtil.GetCompName(this.objOper.sUsername);
            // Falls back to the machine's host name when no computer name is stored. The worker
            // always receives the name in upper case.
            nickName = string.IsNullOrEmpty(nickName) ? System.Net.Dns.GetHostName() : nickName;
            // Example: with no stored name and a host name of "office-pc", the worker receives
            // "OFFICE-PC" as e.Argument.
            this.bgWorker.RunWorkerAsync(nickName.ToUpperInvariant());
        }

        /// <summary>
        /// Stores the caller's list reference as it is, without copying it. Until this is called,
        /// the empty list from the field initializer is what AdoptPC receives, and passing null
        /// stores null.
        /// </summary>
        public void FillPCDetails(List<ComboBoxItemDeviceID> listDeviceID)
        {

            this.ListDeviceID = listDeviceID;
        }


        private void btnLinkComputer_Click(object sender, EventArgs e)
        {
            // Hidden before the child dialog is shown, so only one adoption window is visible at a
            // time.
            this.Hide();
            // Forms are found by their Name. If an AdoptPC is already open, it is brought forward
            // and this dialog stays hidden.
            AdoptPC objAdopt = (AdoptPC)Application.OpenForms["AdoptPC"];
            if (objAdopt != null)
            {
                objAdopt.BringToFront();
                return;
            }
            AdoptPC adoptPC = new AdoptPC();
            adoptPC.SetAdoptionDescription("Select one of the computer from the below list to replace:");
            adoptPC.FillPCDetails(this.ListDeviceID);
            adoptPC.BringToFront();
            // Blocks until AdoptPC closes. This hidden dialog is passed as its owner.
            DialogResult res = adoptPC.ShowDialog(this);
            if (res == DialogResult.Cancel)
            {
                // A Cancel result from the child leaves this dialog open with no result and shows
                // it again.
                this.DialogResult = DialogResult.None;
                this.Show();
            }
            if (res == DialogResult.Yes)
            {
                // A Yes result from the child is passed on as this dialog's result and closes it.
                this.DialogResult = DialogResult.Yes;
                this.isValidClosing = true;
                Close();
            }
        }

        private void picProcessing_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Runs on a worker thread. The returned enum becomes e.Result, which RunWorkerCompleted
        /// casts back to BucketCreationError.
        /// </summary>
        private void bgWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            GarviNix.BackupRestore.BucketCreationError bucketCreationError = GarviNix.BackupRestore.BucketCreationError.UnreachableNetwork;
            // e.Argument is the upper-case name passed to RunWorkerAsync in
            // btnCreateNewLocation_Click.
            bucketCreationError = CreateNewLocation(e.Argument.ToString());
            // Stored as a boxed enum, so the cast in RunWorkerCompleted must use the same enum
            // type.
            e.Result = bucketCreationError;
        }

        /// <summary>
        /// Runs on the worker thread and returns the code that picks the follow-up dialog. The
        /// shared effects, which are the stored computer name, the TCP message and hiding the other
        /// adoption dialogs, happen here. All dialog creation is left to RunWorkerCompleted.
        /// </summary>
        private GarviNix.BackupRestore.BucketCreationError CreateNewLocation(string nickName)
        {
            //This will create a new location in the user login
            GarviNix.BackupRestore.BucketInfo bucketInfo = new GarviNix.BackupRestore.BucketInfo();
            // Stays CouldNotCreate if an exception escapes before the server call. The call starts
            // from CustomError and keeps it on success; RunWorkerCompleted treats CustomError as
            // the branch for a device that was created.
            GarviNix.BackupRestore.BucketCreationError bucketCreationError = GarviNix.BackupRestore.BucketCreationError.CouldNotCreate;
            try
            {
                // The manager is built from the Windows logon name, while the API call below uses
                // the application account name from GlobalOperation.
                GarviNix.BackupRestore.BucketManagement objBMgmt = new GarviNix.BackupRestore.BucketManagement(System.Environment.UserName);

                GlobalOperation objGlobal = new GlobalOperation();
                // The operating system string is sent to the server together with the new device's
                // name.
                string osFullVersion = Util.GetOperatingSystem();

                // The stored computer name and the TCP nickname update are written only when the
                // server reports success. Both use the trimmed, upper-case name.
                bucketCreationError = GarviNix.BackupRestore.BucketCreationError.CustomError;
                // The boolean result gates only the name updates. The error code, passed by ref,
                // can be changed by the call, and the checks below test it whether or not the call
                // succeeded.
                if (objBMgmt.CreateNewBucket_API(objGlobal.sUsername, nickName, osFullVersion, objGlobal.sprofilename, ref bucketInfo, ref bucketCreationError))
                {
                    this.objUtil.SetCompName(objGlobal.sUsername, nickName.Trim().ToUpperInvariant(), false);
                    GarviNix.TCP.TCPClientWrapper.Instance.SendMessage(new GarviNix.TCP.UpdateNickName(objGlobal.sUsername, nickName.Trim().ToUpperInvariant(), ""));
                }

                if (bucketCreationError == GarviNix.BackupRestore.BucketCreationError.VerificationFail)
                {
                    // The main window is found by its form Name. If it is not open, the call below
                    // throws, the outer catch swallows the exception, and VerificationFail is
                    // still returned, so RunWorkerCompleted still shows its retry dialog.
                    Main_UI main_UI = (Main_UI)Application.OpenForms["Main_UI"];
                    LoginControl loginControl = new LoginControl(main_UI);

                    string status = string.Empty;
                    // StatusKey is read from the profile under the log path plus IBCOMMON. This
                    // folder differs from the app path plus user folder that RunWorkerCompleted
                    // writes to.
                    this.objUtil.ReadUserProfile(objGlobal.sLogPath + this.IBCOMMON + "\\", this.IBWINIDRIVEINI, this.ELMERAIDRIVE, "StatusKey", ref status);
                    this.objUtil.Write_Trace("CreateNewLocation:Pvt Key Verification Failed");
                    // A StatusKey of "1", empty or null selects the first flag value of true for
                    // ShowPrivateKeyScreen. Any other stored value passes false.
                    if (status == "1" || status == "" || status == null)
                    {
                        main_UI.ShowPrivateKeyScreen(loginControl, objGlobal.sUsername, objGlobal.sPassword, true, true);
                    }
                    else
                    {
                        main_UI.ShowPrivateKeyScreen(loginControl, objGlobal.sUsername, objGlobal.sPassword, false, true);
                    }
                    try
                    {
                        // On encryption verification failure the private key screen is shown, and
                        // every adoption dialog that is open is hidden behind it.
                        AdoptPCHome adoptPCHome = (AdoptPCHome)Application.OpenForms["AdoptPCHome"];
                        if (adoptPCHome != null)
                        {
                            // This code runs on the worker thread, so each form is hidden through
                            // Invoke whenever it belongs to the UI thread.
                            if (adoptPCHome.InvokeRequired)
                            {
                                // Invoke is synchronous, so the worker waits until the UI thread
                                // has run Hide. The UI thread is free to do so because it is not
                                // blocked waiting on the worker.
                                adoptPCHome.Invoke(new MethodInvoker(delegate ()
                                {
                                    adoptPCHome.Hide();

                                }));
                            }
                            else
                            {
                                adoptPCHome.Hide();
                            }
                        }
                        // AdoptPCRename is hidden through HideAdoptPCForm, which has the same
                        // effect as calling Hide on it directly.
                        AdoptPCRename adoptPCNickname = (AdoptPCRename)Application.OpenForms["AdoptPCRename"];
                        if (adoptPCNickname != null)
                        {
                            if (adoptPCNickname.InvokeRequired)
                            {
                                adoptPCNickname.Invoke(new MethodInvoker(delegate ()
                                {
                                    this.HideAdoptPCForm(adoptPCNickname);
                                }));
                            }
                            else
                            {
                                this.HideAdoptPCForm(adoptPCNickname);
                            }
                        }
                        AdoptPC adoptPCForm = (AdoptPC)Application.OpenForms["AdoptPC"];
                        if (adoptPCForm != null)
                        {
                            if (adoptPCForm.InvokeRequired)
                            {
                                adoptPCForm.Invoke(new MethodInvoker(delegate ()
                                {
                                    adoptPCForm.Hide();

                                }));
                            }
                            else
                            {
                                adoptPCForm.Hide();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        this.objUtil.Write_Trace("Error in CreateNewLocation" + ex.ToString());
                    }
                }
                else if (bucketCreationError == GarviNix.BackupRestore.BucketCreationError.UnreachableNetwork)
                {
                    try
                    {
                        // On an unreachable network the adoption dialogs are hidden here.
                        // RunWorkerCompleted then shows the retry dialog.
                        AdoptPCHome adoptPCHome = (AdoptPCHome)Application.OpenForms["AdoptPCHome"];
                        if (adoptPCHome != null)
                        {
                            if (adoptPCHome.InvokeRequired)
                            {
                                adoptPCHome.Invoke(new MethodInvoker(delegate ()
                                {
                                    adoptPCHome.Hide();

                                }));
                            }
                            else
                            {
                                adoptPCHome.Hide();
                            }
                        }
                        AdoptPCRename adoptPCNickname = (AdoptPCRename)Application.OpenForms["AdoptPCRename"];
                        if (adoptPCNickname != null)
                        {
                            if (adoptPCNickname.InvokeRequired)
                            {
                                adoptPCNickname.Invoke(new MethodInvoker(delegate ()
                                {
                                    this.HideAdoptPCForm(adoptPCNickname);
                                }));
                            }
                            else
                            {
                                this.HideAdoptPCForm(adoptPCNickname);
                            }
                        }
                        AdoptPC adoptPCForm = (AdoptPC)Application.OpenForms["AdoptPC"];
                        if (adoptPCForm != null)
                        {
                            if (adoptPCForm.InvokeRequired)
                            {
                                adoptPCForm.Invoke(new MethodInvoker(delegate ()
                                {
                                    adoptPCForm.Hide();

                                }));
                            }
                            else
                            {
                                adoptPCForm.Hide();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        this.objUtil.Write_Trace("Error in CreateNewLocation" + ex.ToString());
                    }
                }
            }
            catch { }

            // Any exception outside the inner try blocks is swallowed, and the last value held is
            // returned.
            return bucketCreationError;
        }

        /// <summary>
        /// A plain wrapper around Hide, so the Invoke delegates in CreateNewLocation can call a
        /// member of this form.
        /// </summary>
        private void HideAdoptPCForm(AdoptPCRename adoptPCNickname)
        {
            adoptPCNickname.Hide();
        }

        /// <summary>
        /// Runs on the UI thread once the worker ends. It chooses the next dialog from the result,
        /// and failure branches show AdoptPCRename so the user can retry.
        /// </summary>
        private void bgWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Hidden first, so the spinner disappears on every path, including those that return
            // early below.
            this.picProcessing.Hide();
            GarviNix.BackupRestore.BucketCreationError bucketCreationError = (GarviNix.BackupRestore.BucketCreationError)e.Result;
            // Read again after the worker has finished, so a name that CreateNewLocation stored on
            // success is the one shown.
            string nickName = this.objUtil.GetCompName(this.objOper.sUsername);
            // Read again after the worker finished, so a name it stored is the one shown. It falls
            // back to the host name and is always upper case.
            nickName = string.IsNullOrEmpty(nickName) ? System.Net.Dns.GetHostName().ToUpperInvariant() : nickName.ToUpperInvariant();

            // The success branch. It updates local records, shows AdoptPCResult, then asks the
            // server side over TCP to check its configuration.
            if (bucketCreationError == GarviNix.BackupRestore.BucketCreationError.CustomError)
            {
                GlobalOperation objGlobal = new GlobalOperation();
                // Per-user folder under the portable app data path. It is used with the device's
                // server root to record the new computer name in the local DB XML.
                string sComputerBinPath = this.objUtil.GetPortablePath(this.objUtil.APPDATA_PATH) + objGlobal.sUsername + "\\";
                // ServerRoot comes from the stored device info for the account and is passed with
                // the per-user folder when the local DB XML is updated.
                this.objUtil.UpdateMPCNameInLocalDBXML(this.objUtil.GetDeviceInfo(objGlobal.sUsername).ServerRoot, sComputerBinPath, objGlobal.sUsername, nickName);

                // Clears the AdoptLogout and IS_DELETE_NOTIF_PENDING keys in the user's profile
                // once the device exists.
                this.objUtil.WriteUserProfile(objGlobal.sAppPath + this.IBCOMMON + "\\" + objGlobal.sUsername + "\\", this.IBWINSERVERINI, this.ELMERAIDRIVE, "AdoptLogout", "");
                this.objUtil.WriteUserProfile(this.objOper.sAppPath + this.IBCOMMON + "\\" + objGlobal.sUsername + "\\", this.IBWINSERVERINI, this.ELMERAIDRIVE, "IS_DELETE_NOTIF_PENDING", "");

                this.Hide();
                // When an AdoptPCResult is already open, the early return also skips the TCP
                // command and EnableButtons below.
                AdoptPCResult objAdoptPCResult = (AdoptPCResult)Application.OpenForms["AdoptPCResult"];
                if (objAdoptPCResult != null)
                {
                    objAdoptPCResult.BringToFront();
                    return;
                }
                AdoptPCResult adoptResult = new AdoptPCResult();
                adoptResult.SetAdoptionDescription(this.objUtil.ProcessCompName(nickName), "create");
                adoptResult.BringToFront();
                // Modal, with this hidden dialog as owner. A Cancel result shows this dialog
                // again, and a Yes result closes it with Yes.
                DialogResult res = adoptResult.ShowDialog(this);
                if (res == DialogResult.Cancel)
                {
                    this.DialogResult = DialogResult.None;
                    this.Show();
                }
                if (res == DialogResult.Yes)
                {
                    this.DialogResult = DialogResult.Yes;
                    this.isValidClosing = true;
                    Close();
                }
                // Sent after AdoptPCResult closes, whatever the user chose in it.
                GarviNix.TCP.TCPClientWrapper.Instance.SendMessage(new GarviNix.TCP.DedupServerOperationCommand(GarviNix.Deduplication.DBReplication.ServerDbOperations.CheckConfigErrorWithPath,string.Empty));

                this.EnableButtons();
            }
            else if (bucketCreationError == GarviNix.BackupRestore.BucketCreationError.UploadError)
            {
                this.Hide();
                AdoptPCRename objNickname = (AdoptPCRename)Application.OpenForms["AdoptPCRename"];
                if (objNickname != null)
                {
                    objNickname.BringToFront();
                    return;
                }
                // For an upload error the rename dialog opens without an error description. A
                // Cancel result re-enables the buttons so the user can retry.
                AdoptPCRename adoptPCNickname = new AdoptPCRename();
                adoptPCNickname.SetAdoptionDescription();
                adoptPCNickname.BringToFront();
                DialogResult res = adoptPCNickname.ShowDialog(this);
                if (res == DialogResult.Cancel)
                {
                    this.DialogResult = DialogResult.None;
                    this.EnableButtons();
                    this.Show();
                }
                if (res == DialogResult.Yes)
                {
                    this.DialogResult = DialogResult.Yes;
                    this.isValidClosing = true;
                    Close();
                }
            }
            else if (bucketCreationError == GarviNix.BackupRestore.BucketCreationError.VerificationFail)
            {
                try
                {
                    this.Hide();
                    AdoptPCRename objAdoptPCRename = (AdoptPCRename)Application.OpenForms["AdoptPCRename"];
                    if (objAdoptPCRename != null)
                    {
                        objAdoptPCRename.BringToFront();
                        return;
                    }
                    AdoptPCRename adoptPCRename = new AdoptPCRename();

                    // The name is passed through ProcessCompName before being placed in the
                    // message. The embedded newline and run of spaces lay the text out on two
                    // lines.
                    adoptPCRename.SetErrorDescription("Your computer '" + this.objUtil.ProcessCompName(nickName.Trim().ToUpperInvariant()) + "' could not be created due to\n          encryption verification failure. Please try again.");
                    adoptPCRename.BringToFront();
                    // Shown without an owner, unlike the dialogs in the upload and success
                    // branches. Only a Yes result is acted on here.
                    if (adoptPCRename.ShowDialog() == DialogResult.Yes)
                    {
                        this.DialogResult = DialogResult.Yes;
                        this.isValidClosing = true;
                        Close();
                    }


                    // Hides any AdoptPCHome that is still open after the encryption failure dialog
                    // returns, using Invoke when called from another thread.
                    AdoptPCHome oldAdoptPC = (AdoptPCHome)Application.OpenForms["AdoptPCHome"];
                    if (oldAdoptPC != null)
                    {
                        if (oldAdoptPC.InvokeRequired)
                        {
                            oldAdoptPC.Invoke(new MethodInvoker(delegate ()
                            {
                                oldAdoptPC.Hide();

                            }));
                        }
                        else
                        {
                            oldAdoptPC.Hide();
                        }
                    }
                }
                catch (Exception ex)
                {
                    this.objUtil.Write_Trace("Error in bgWorker_RunWorkerCompleted:" + ex.ToString());
                }
            }
            else if (bucketCreationError == GarviNix.BackupRestore.BucketCreationError.UnreachableNetwork)
            {
                // CreateNewLocation already hid the adoption dialogs for this code, so hiding this
                // one again changes nothing if it is already hidden.
                this.Hide();
                AdoptPCRename objRename = (AdoptPCRename)Application.OpenForms["AdoptPCRename"];
                if (objRename != null)
                {
                    objRename.BringToFront();
                    return;
                }
                AdoptPCRename adoptPCNickname = new AdoptPCRename();

                adoptPCNickname.SetErrorDescription("Your computer '" + this.objUtil.ProcessCompName(nickName.Trim().ToUpperInvariant()) + "' could not be created due to\n           unreachable network. Please try again.");
                adoptPCNickname.BringToFront();
                DialogResult res = adoptPCNickname.ShowDialog();
                if (res == DialogResult.Cancel)
                {
                    this.DialogResult = DialogResult.None;
                    this.EnableButtons();
                    this.Show();
                }
                if (res == DialogResult.Yes)
                {
                    this.DialogResult = DialogResult.Yes;
                    this.isValidClosing = true;
                    Close();
                }
            }
            else if (bucketCreationError == GarviNix.BackupRestore.BucketCreationError.CouldNotCreate)
            {
                this.Hide();
                AdoptPCRename objRename = (AdoptPCRename)Application.OpenForms["AdoptPCRename"];
                if (objRename != null)
                {
                    objRename.BringToFront();
                    return;
                }
                AdoptPCRename adoptPCNickname = new AdoptPCRename();

                adoptPCNickname.SetErrorDescription("Your computer '" + this.objUtil.ProcessCompName(nickName.Trim().ToUpperInvariant()) + "' could not be created,\n                       Please try again.");
                adoptPCNickname.BringToFront();
                DialogResult res = adoptPCNickname.ShowDialog(this);
                if (res == DialogResult.Cancel)
                {
                    this.DialogResult = DialogResult.None;
                    this.EnableButtons();
                    this.Show();
                }
                if (res == DialogResult.Yes)
                {
                    this.DialogResult = DialogResult.Yes;
                    this.isValidClosing = true;
                    Close();
                }
            }

        }

        /// <summary>
        /// The hand cursor is set on the whole form, not on the icon. pict_Help_MouseLeave is what
        /// puts the arrow back.
        /// </summary>
        private void pict_Help_MouseHover(object sender, EventArgs e)
        {
            try
            {
                this.Cursor = Cursors.Hand;
                // The tooltip text is assigned again on every hover. The delays set in
                // InitializeComponent control when it appears.
                toolTip1.SetToolTip(this.pict_Help, "Help");
            }
            catch
            { }
        }

        private void pict_Help_Click(object sender, EventArgs e)
        {
            try
            {
                // The help page name is appended to the shared HelpURL and opened with the shell's
                // default handler. Any failure is only traced.
                Process.Start(GarviNix.Utility.Util.HelpURL + "add_new_device.htm");
            }
            catch (Exception ex)
            { objUtil.Write_Trace("Error in pictHelp_Click: " + ex.Message); }
        }

        private void pict_Help_MouseLeave(object sender, EventArgs e)
        {
            try
            {
                this.Cursor = Cursors.Arrow;
            }
            catch
            { }
        }

        /// <summary>
        /// Greys out the Cancel text by hand, because the custom button is never actually disabled.
        /// </summary>
        private void DisableButtons()
        {
            // Disabling pict_Close stops its Click handler from firing. The Cancel button,
            // however, relies on bIsCancelBtnEnabled.
            this.btnLinkComputer.Enabled = false;
            this.btnCreateNewLocation.Enabled = false;
            this.pict_Close.Enabled = false;
            this.bIsCancelBtnEnabled = false;
            this.pictBoxCancel.ForeColor = Color.FromArgb(220, 220, 220);
        }

        private void EnableButtons()
        {
            this.btnLinkComputer.Enabled = true;
            btnCreateNewLocation.Enabled = true;
            this.pict_Close.Enabled = true;
            this.bIsCancelBtnEnabled = true;
            // The same blue is set in the designer and in pictBoxCancel_Leave, so the normal look
            // matches after re-enabling.
            this.pictBoxCancel.ForeColor = Color.FromArgb(0, 113, 188);
            // Puts focus back on "Add New Device" after a failed or cancelled attempt.
            this.ActiveControl = btnCreateNewLocation;
        }

        private void AdoptPCHome_Load(object sender, EventArgs e)
        {
            try
            {
                // Replaces the logo image set in InitializeComponent. If loading fails, the
                // designer image stays.
                this.pictBoxLogo.Image = Backup.Properties.Resources.popup_logo;
            }
            catch { }
        }

        /// <summary>
        /// Shared by the close icon and the Cancel button. It does nothing while registration is
        /// running.
        /// </summary>
        private void pict_CloseCancel_Click(object sender, EventArgs e)
        {
            // Close is called without setting DialogResult. A modal dialog closed this way returns
            // Cancel to the code that showed it.
            if (true == this.bIsCancelBtnEnabled)
            {
                isValidClosing = true;
                Close();
            }
        }

        /// <summary>
        /// Also wired to MouseEnter and MouseLeave. The colour changes only while Cancel is usable,
        /// so the grey disabled look survives hovering.
        /// </summary>
        private void pictBoxCancel_Enter(object sender, EventArgs e)
        {
            // Enter and Leave also fire on keyboard focus changes, so tabbing onto Cancel shows
            // the hover colour too.
            if (true == this.bIsCancelBtnEnabled)
                this.pictBoxCancel.ForeColor = Color.FromArgb(102, 147, 177);
        }

        private void pictBoxCancel_Leave(object sender, EventArgs e)
        {
            if (true == this.bIsCancelBtnEnabled)
                this.pictBoxCancel.ForeColor = Color.FromArgb(0, 113, 188);
        }

        #region "Windows Destroyers"
        /// <summary>
        /// components holds the tooltip created in InitializeComponent, so disposing it also
        /// releases that tooltip.
        /// </summary>
        protected override void Dispose(bool disposing)
        //basically this method is used to clean some unused resources when the Form is closed
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        // Pinvokes
        [DllImport("user32.dll")]
        public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

        /// <summary>
        /// Used with SendMessage in AdoptPC_MouseDown to hand a drag of the borderless form to
        /// Windows.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool ReleaseCapture();
        #endregion

        /// <summary>
        /// Designer-built layout. The form Name set here is the key used by Application.OpenForms
        /// lookups. The FormBorderStyle set here is replaced in the constructor, and the button
        /// DialogResult values set here also request a close when the buttons are clicked.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AdoptPCHome));
            this.lblTitle = new System.Windows.Forms.Label();
            this.pict_Help = new System.Windows.Forms.PictureBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.btnLinkComputer = new UserControls.CustomButton();
            this.btnCreateNewLocation = new UserControls.CustomButton();
            this.label2 = new System.Windows.Forms.Label();
            this.picProcessing = new System.Windows.Forms.PictureBox();
            this.pictBoxLogo = new System.Windows.Forms.PictureBox();
            this.pict_Close = new System.Windows.Forms.PictureBox();
            this.pictBoxCancel = new UserControls.CustomButton();
            ((System.ComponentModel.ISupportInitialize)(this.pict_Help)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picProcessing)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictBoxLogo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pict_Close)).BeginInit();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.BackColor = System.Drawing.Color.Transparent;
            this.lblTitle.Font = new System.Drawing.Font("Arial", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblTitle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.lblTitle.Location = new System.Drawing.Point(43, 24);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(269, 19);
            this.lblTitle.TabIndex = 44;
            this.lblTitle.Text = "Setup your new device for backup";
            // 
            // pict_Help
            // 
            this.pict_Help.BackColor = System.Drawing.Color.Transparent;
            this.pict_Help.Image = Backup.Properties.Resources.help_icon1;
            this.pict_Help.Location = new System.Drawing.Point(615, 10);
            this.pict_Help.Margin = new System.Windows.Forms.Padding(2, 5, 3, 3);
            this.pict_Help.Name = "pict_Help";
            this.pict_Help.Size = new System.Drawing.Size(32, 32);
            this.pict_Help.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pict_Help.TabIndex = 129;
            this.pict_Help.TabStop = false;
            this.pict_Help.Click += new System.EventHandler(this.pict_Help_Click);
            this.pict_Help.MouseLeave += new System.EventHandler(this.pict_Help_MouseLeave);
            this.pict_Help.MouseHover += new System.EventHandler(this.pict_Help_MouseHover);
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
            // btnLinkComputer
            // 
            this.btnLinkComputer.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnLinkComputer.BackColor = System.Drawing.Color.Transparent;
            this.btnLinkComputer.BorderThicknes = 0;
            this.btnLinkComputer.CornerRadius.All = 0;
            this.btnLinkComputer.CornerRadius.BottomLeft = 0;
            this.btnLinkComputer.CornerRadius.BottomRight = 0;
            this.btnLinkComputer.CornerRadius.TopLeft = 0;
            this.btnLinkComputer.CornerRadius.TopRight = 0;
            this.btnLinkComputer.CustomStyle.BorderColor = System.Drawing.Color.Empty;
            this.btnLinkComputer.CustomStyle.ClickBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(73)))), ((int)(((byte)(122)))));
            this.btnLinkComputer.CustomStyle.ClickColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(73)))), ((int)(((byte)(122)))));
            this.btnLinkComputer.CustomStyle.Color1 = System.Drawing.Color.Empty;
            this.btnLinkComputer.CustomStyle.Color2 = System.Drawing.Color.Empty;
            this.btnLinkComputer.CustomStyle.EndPoint1 = 0;
            this.btnLinkComputer.CustomStyle.EndPoint2 = 0;
            this.btnLinkComputer.CustomStyle.HasMultiColor = false;
            this.btnLinkComputer.CustomStyle.MouseHoverBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(53)))), ((int)(((byte)(96)))));
            this.btnLinkComputer.CustomStyle.MouseHoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(38)))), ((int)(((byte)(134)))), ((int)(((byte)(198)))));
            this.btnLinkComputer.CustomStyle.NormalColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.btnLinkComputer.CustomStyle.SelectionColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.btnLinkComputer.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this.btnLinkComputer.FlatAppearance.BorderSize = 0;
            this.btnLinkComputer.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnLinkComputer.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnLinkComputer.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnLinkComputer.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.btnLinkComputer.ForeColor = System.Drawing.Color.White;
            this.btnLinkComputer.ImageStyle.ImageSize = new System.Drawing.Size(0, 0);
            this.btnLinkComputer.ImageStyle.Padding = new System.Windows.Forms.Padding(0);
            this.btnLinkComputer.ImageStyle.ShowImage = false;
            this.btnLinkComputer.Location = new System.Drawing.Point(350, 246);
            this.btnLinkComputer.MinimumSize = new System.Drawing.Size(0, 27);
            this.btnLinkComputer.Name = "btnLinkComputer";
            this.btnLinkComputer.Size = new System.Drawing.Size(169, 27);
            this.btnLinkComputer.TabIndex = 4;
            this.btnLinkComputer.Text = "&Replace Existing";
            this.btnLinkComputer.UseVisualStyleBackColor = false;
            this.btnLinkComputer.Click += new System.EventHandler(this.btnLinkComputer_Click);
            // 
            // btnCreateNewLocation
            // 
            this.btnCreateNewLocation.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnCreateNewLocation.BackColor = System.Drawing.Color.Transparent;
            this.btnCreateNewLocation.BorderThicknes = 0;
            this.btnCreateNewLocation.CornerRadius.All = 0;
            this.btnCreateNewLocation.CornerRadius.BottomLeft = 0;
            this.btnCreateNewLocation.CornerRadius.BottomRight = 0;
            this.btnCreateNewLocation.CornerRadius.TopLeft = 0;
            this.btnCreateNewLocation.CornerRadius.TopRight = 0;
            this.btnCreateNewLocation.CustomStyle.BorderColor = System.Drawing.Color.Empty;
            this.btnCreateNewLocation.CustomStyle.ClickBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(73)))), ((int)(((byte)(122)))));
            this.btnCreateNewLocation.CustomStyle.ClickColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(73)))), ((int)(((byte)(122)))));
            this.btnCreateNewLocation.CustomStyle.Color1 = System.Drawing.Color.Empty;
            this.btnCreateNewLocation.CustomStyle.Color2 = System.Drawing.Color.Empty;
            this.btnCreateNewLocation.CustomStyle.EndPoint1 = 0;
            this.btnCreateNewLocation.CustomStyle.EndPoint2 = 0;
            this.btnCreateNewLocation.CustomStyle.HasMultiColor = false;
            this.btnCreateNewLocation.CustomStyle.MouseHoverBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(53)))), ((int)(((byte)(96)))));
            this.btnCreateNewLocation.CustomStyle.MouseHoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(38)))), ((int)(((byte)(134)))), ((int)(((byte)(198)))));
            this.btnCreateNewLocation.CustomStyle.NormalColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.btnCreateNewLocation.CustomStyle.SelectionColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.btnCreateNewLocation.DialogResult = System.Windows.Forms.DialogResult.No;
            this.btnCreateNewLocation.FlatAppearance.BorderSize = 0;
            this.btnCreateNewLocation.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnCreateNewLocation.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnCreateNewLocation.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCreateNewLocation.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.btnCreateNewLocation.ForeColor = System.Drawing.Color.White;
            this.btnCreateNewLocation.ImageStyle.ImageSize = new System.Drawing.Size(0, 0);
            this.btnCreateNewLocation.ImageStyle.Padding = new System.Windows.Forms.Padding(0);
            this.btnCreateNewLocation.ImageStyle.ShowImage = false;
            this.btnCreateNewLocation.Location = new System.Drawing.Point(161, 246);
            this.btnCreateNewLocation.MinimumSize = new System.Drawing.Size(0, 27);
            this.btnCreateNewLocation.Name = "btnCreateNewLocation";
            this.btnCreateNewLocation.Size = new System.Drawing.Size(164, 27);
            this.btnCreateNewLocation.TabIndex = 3;
            this.btnCreateNewLocation.Text = "&Add New Device";
            this.btnCreateNewLocation.UseVisualStyleBackColor = false;
            this.btnCreateNewLocation.Click += new System.EventHandler(this.btnCreateNewLocation_Click);
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Font = new System.Drawing.Font("Arial", 17F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.label2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(62)))), ((int)(((byte)(84)))), ((int)(((byte)(98)))));
            this.label2.Location = new System.Drawing.Point(91, 161);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(512, 38);
            this.label2.TabIndex = 136;
            this.label2.Text = "Do you want to add this computer as a new device or replace it                         " +
                "    with an existing computer?";
            // 
            // picProcessing
            // 
            this.picProcessing.BackColor = System.Drawing.Color.Transparent;
            this.picProcessing.Image = global::Backup.Properties.Resources.process2;
            this.picProcessing.Location = new System.Drawing.Point(328, 331);
            this.picProcessing.Name = "picProcessing";
            this.picProcessing.Size = new System.Drawing.Size(18, 18);
            this.picProcessing.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picProcessing.TabIndex = 137;
            this.picProcessing.TabStop = false;
            this.picProcessing.Visible = false;
            this.picProcessing.Click += new System.EventHandler(this.picProcessing_Click);
            // 
            // pictBoxLogo
            // 
            this.pictBoxLogo.BackColor = System.Drawing.Color.Transparent;
            this.pictBoxLogo.Image = global::Backup.Properties.Resources.popup_screen_logo1;
            this.pictBoxLogo.Location = new System.Drawing.Point(11, 10);
            this.pictBoxLogo.Name = "pictBoxLogo";
            this.pictBoxLogo.Size = new System.Drawing.Size(35, 44);
            this.pictBoxLogo.TabIndex = 138;
            this.pictBoxLogo.TabStop = false;
            // 
            // pict_Close
            // 
            this.pict_Close.BackColor = System.Drawing.Color.Transparent;
            this.pict_Close.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pict_Close.Image = global::Backup.Properties.Resources.ide_pic_Close_clk;
            this.pict_Close.Location = new System.Drawing.Point(655, 21);
            this.pict_Close.Margin = new System.Windows.Forms.Padding(2, 5, 3, 3);
            this.pict_Close.Name = "pict_Close";
            this.pict_Close.Size = new System.Drawing.Size(10, 10);
            this.pict_Close.TabIndex = 139;
            this.pict_Close.TabStop = false;
            this.pict_Close.Click += new System.EventHandler(this.pict_CloseCancel_Click);
            // 
            // pictBoxCancel
            // 
            this.pictBoxCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pictBoxCancel.AutoSize = true;
            this.pictBoxCancel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.pictBoxCancel.BorderThicknes = 0;
            this.pictBoxCancel.CornerRadius.All = 0;
            this.pictBoxCancel.CornerRadius.BottomLeft = 0;
            this.pictBoxCancel.CornerRadius.BottomRight = 0;
            this.pictBoxCancel.CornerRadius.TopLeft = 0;
            this.pictBoxCancel.CornerRadius.TopRight = 0;
            this.pictBoxCancel.Cursor = System.Windows.Forms.Cursors.Default;
            this.pictBoxCancel.CustomStyle.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.pictBoxCancel.CustomStyle.ClickBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(73)))), ((int)(((byte)(122)))));
            this.pictBoxCancel.CustomStyle.ClickColor = System.Drawing.Color.FromArgb(((int)(((byte)(169)))), ((int)(((byte)(214)))), ((int)(((byte)(244)))));
            this.pictBoxCancel.CustomStyle.Color1 = System.Drawing.Color.Empty;
            this.pictBoxCancel.CustomStyle.Color2 = System.Drawing.Color.Empty;
            this.pictBoxCancel.CustomStyle.EndPoint1 = 0;
            this.pictBoxCancel.CustomStyle.EndPoint2 = 0;
            this.pictBoxCancel.CustomStyle.HasMultiColor = false;
            this.pictBoxCancel.CustomStyle.MouseHoverBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(73)))), ((int)(((byte)(122)))));
            this.pictBoxCancel.CustomStyle.MouseHoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(241)))), ((int)(((byte)(255)))));
            this.pictBoxCancel.CustomStyle.NormalColor = System.Drawing.Color.White;
            this.pictBoxCancel.CustomStyle.SelectionColor = System.Drawing.Color.White;
            this.pictBoxCancel.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.pictBoxCancel.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.pictBoxCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.pictBoxCancel.Font = new System.Drawing.Font("Arial", 17F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.pictBoxCancel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.pictBoxCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.pictBoxCancel.ImageStyle.ImageSize = new System.Drawing.Size(11, 14);
            this.pictBoxCancel.ImageStyle.Padding = new System.Windows.Forms.Padding(15, 7, 20, 7);
            this.pictBoxCancel.ImageStyle.ShowImage = false;
            this.pictBoxCancel.Location = new System.Drawing.Point(297, 388);
            this.pictBoxCancel.Margin = new System.Windows.Forms.Padding(0);
            this.pictBoxCancel.Name = "pictBoxCancel";
            this.pictBoxCancel.Size = new System.Drawing.Size(74, 31);
            this.pictBoxCancel.TabIndex = 141;
            this.pictBoxCancel.Text = "&Cancel";
            this.pictBoxCancel.UseVisualStyleBackColor = false;
            this.pictBoxCancel.Click += new System.EventHandler(this.pict_CloseCancel_Click);
            this.pictBoxCancel.Enter += new System.EventHandler(this.pictBoxCancel_Enter);
            this.pictBoxCancel.Leave += new System.EventHandler(this.pictBoxCancel_Leave);
            this.pictBoxCancel.MouseEnter += new System.EventHandler(this.pictBoxCancel_Enter);
            this.pictBoxCancel.MouseLeave += new System.EventHandler(this.pictBoxCancel_Leave);
            // 
            // AdoptPCHome
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(674, 411);
            this.ControlBox = false;
            this.Controls.Add(this.pictBoxCancel);
            this.Controls.Add(this.pict_Close);
            this.Controls.Add(this.pictBoxLogo);
            this.Controls.Add(this.picProcessing);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.pict_Help);
            this.Controls.Add(this.btnLinkComputer);
            this.Controls.Add(this.btnCreateNewLocation);
            this.Controls.Add(this.lblTitle);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(690, 450);
            this.MinimumSize = new System.Drawing.Size(690, 450);
            this.Name = "AdoptPCHome";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "BriveDor";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AdoptPC_FormClosing);
            this.Load += new System.EventHandler(this.AdoptPCHome_Load);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.AdoptPC_MouseDown);
            this.Resize += new System.EventHandler(this.AdoptPC_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.pict_Help)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picProcessing)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictBoxLogo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pict_Close)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Label lblTitle;
        /// <summary>
        /// Its click starts the background registration. The Enabled state is toggled by
        /// DisableButtons and EnableButtons.
        /// </summary>
        private UserControls.CustomButton btnCreateNewLocation;
        /// <summary>
        /// Its click opens AdoptPC with the list passed to FillPCDetails.
        /// </summary>
        private UserControls.CustomButton btnLinkComputer;
        private System.Windows.Forms.PictureBox pict_Help;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Label label2;
        /// <summary>
        /// Starts hidden. It is shown when registration starts and hidden when the worker
        /// completes.
        /// </summary>
        private System.Windows.Forms.PictureBox picProcessing;
        private System.Windows.Forms.PictureBox pictBoxLogo;
        /// <summary>
        /// Shares pict_CloseCancel_Click with the Cancel button, so both exits follow the same
        /// closing rule.
        /// </summary>
        private System.Windows.Forms.PictureBox pict_Close;
        /// <summary>
        /// A CustomButton, despite its name. Its Click, Enter, Leave, MouseEnter and MouseLeave
        /// handlers all check bIsCancelBtnEnabled first.
        /// </summary>
        private CustomButton pictBoxCancel;
    }
}
