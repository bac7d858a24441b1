/*
 * Asks the user to confirm replacing an existing computer with this one, then runs the adoption on
 * a BackgroundWorker and routes the outcome to follow-up dialogs. SetAdoptionDescription must be
 * called before either button is used: it fills the computer-name label and stores the bucket info
 * that Continue and Skip both hand to the worker, which differ in their trace line and in
 * isOldDataRequired. The worker calls BucketManagement.AdoptPC and packs its input, response and
 * error code into an object array. The completion handler picks a branch by error code and shows a
 * result or rename dialog; on success it also sends adoption and dedup commands through the TCP
 * client and clears two user-profile entries. The submitted flag marks closes the code makes
 * itself, so FormClosing does not record them as Cancel.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Client.Forms;
using Client.Utility;
using GarviNix.Utility;
using Backup.Controls;
using Microsoft.Win32;
using System.Security.Cryptography;
using GarviNix.BackupRestore;
using GarviNix.TCP;
using GarviNix.Deduplication.DBReplication;
using System.Drawing.Drawing2D;
using System.Drawing;
using GarviNix.AppResource;

namespace Backup.Forms
{
    public partial class AdoptPCReplace : Form
    {
        #region Variables
        /// <summary>
        /// Sent with HT_CAPTION in AdoptPCReplace_MouseDown so that a press on the form's
        /// background starts a window drag, as a press on a title bar would.
        /// </summary>
        public const int WM_NCLBUTTONDOWN = 0xA1;
        public const int HT_CAPTION = 0x2;
        private const int cGrip = 0x8;                      // Resize bar thickness
        /// <summary>
        /// These four are filled in the constructor from the resource dictionary. IBCOMMON is a
        /// path segment. IBWINSERVERINI and ELMERAIDRIVE are passed through to WriteUserProfile
        /// when adoption succeeds.
        /// </summary>
        public string IBWINSERVERINI = string.Empty;
        public string IBWINIDRIVEINI = string.Empty;
        public string ELMERAIDRIVE = string.Empty;
        public string IBCOMMON = string.Empty;
        /// <summary>
        /// Set to true by Continue or false by Skip just before the worker starts. It is read when
        /// the adoption request command is built after success.
        /// </summary>
        bool isOldDataRequired = false;
        private GarviNix.Utility.Util objUtil;
        private BackgroundWorker bgWorker;
        /// <summary>
        /// Stays null until SetAdoptionDescription runs. A worker started with null throws when it
        /// reads DeviceId, and the completion handler then takes its e.Error branch.
        /// </summary>
        private BucketInfo bucketInfo;
        private GlobalOperation objOper;
        /// <summary>
        /// One-shot flag. It is set to true just before the code closes the form after a Yes
        /// answer. FormClosing consumes it and resets it to false.
        /// </summary>
        private bool submitted = false;
        #endregion

        #region C# Forms specific methods

        [DllImport("user32.dll")]
        public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

        [DllImport("user32.dll")]
        public static extern bool ReleaseCapture();
        #endregion

        #region Constructor

        public AdoptPCReplace()
        {
            // InitializeComponent runs first, so the Text and Icon assigned below replace the
            // designer's title and icon.
            InitializeComponent();
            IBWINSERVERINI = ResourceDictionary.Resources.GetResource("IBWINSERVERINI");
            IBWINIDRIVEINI = ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
            ELMERAIDRIVE = ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
            IBCOMMON = ResourceDictionary.Resources.GetResource("IBCOMMON");
            
            Text = Util.ProductName;
            this.Icon = Backup.Properties.Resources.form_icon;

            // The handlers are attached once here, and every button press reuses this single
            // worker. That is why the buttons stay disabled while it runs: RunWorkerAsync throws
            // if the worker is already busy.
            bgWorker = new BackgroundWorker();
            bgWorker.DoWork += new DoWorkEventHandler(bgWorker_DoWork);
            bgWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgWorker_RunWorkerCompleted);

            objOper = new GlobalOperation();
            // Built from objOper's log and executable paths. It serves the tracing and the profile
            // reads and writes across the form.
            objUtil = new Util(objOper.sLogPath, objOper.sEXEPath);
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Example: pcName "OFFICE-PC" is shown as 'OFFICE-PC'. in lblPCName. An exception here is
        /// swallowed, and bucketInfo is then left unassigned.
        /// </summary>
        internal void SetAdoptionDescription(String pcName, BucketInfo bktInfo)
        {
            try{
                lblPCName.Text = "'" + pcName + "'.";
                bucketInfo = bktInfo;
            }
            catch (Exception) {
            }
        }
        /// <summary>
        /// Sets Cancel and closes. FormClosing then sees a user close with submitted false, so the
        /// result stays Cancel. The designer hides this picture, and DisableButtons and
        /// EnableButtons also toggle it.
        /// </summary>
        private void pic_Close_Click(object sender, EventArgs e)
        {
            try
            {
                this.DialogResult = DialogResult.Cancel;
                this.Close();
            }
            catch { }
        }

        

        private void AdoptPCReplace_FormClosing(object sender, FormClosingEventArgs e)
        {
            // A user close that the code did not begin with submitted = true is reported as
            // Cancel. In every other case the flag is reset, so the next close is judged afresh.
            if (e.CloseReason == CloseReason.UserClosing && !submitted)
            {
                this.DialogResult = DialogResult.Cancel;
            }
            else
            {
                submitted = false;
            }
        }
        #endregion

        #region Override Methods
        /// <summary>
        /// Paints the whole background itself and never calls the base method. It fills the client
        /// area with a near-white color, then fills and outlines a pale blue-grey band across the
        /// top.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            Util objUtil = new Util(UserDetails.GetUserDetailsObj().sLogPath, UserDetails.GetUserDetailsObj().sEXEPath);
            
            try
            {
                Rectangle rect1 = new Rectangle(0, 0, ClientRectangle.Width, ClientRectangle.Height);
                Rectangle bottomBorder = new Rectangle(0, Height - 1, Width, 1);
                Rectangle leftBorder = new Rectangle(0, 0, 1, Height);
                Rectangle topBorder = new Rectangle(0, 0, Width, 1);
                Rectangle rightBorder = new Rectangle(Width - 1, 0, 1, Height);

                // Guards against an empty client area, where there is nothing to fill.
                if (rect1.Width > 0 && rect1.Height > 0)
                {
                    SolidBrush brush1 = new SolidBrush(Color.FromArgb(251, 253, 254));
                    e.Graphics.FillRectangle(brush1, rect1);
                }

                Graphics gfx = e.Graphics;
                Rectangle topRoundRect = new Rectangle(-1, -1, Width + 1, Height + 1);
                // Replaces the rectangle from the line above. The logo sits at y 10 and is 39
                // high, so its Bottom is 49 and the band is 59 pixels tall and one pixel narrower
                // than the form.
                topRoundRect = new Rectangle(0, 0, Width - 1, pictBoxLogo.Bottom + 10);
                Pen p = new System.Drawing.Pen(Color.FromArgb(234, 240, 244));
                // The pen is 1 pixel wide and the corner size is 1. DrawRoundedRectangle therefore
                // shrinks the band by 1 on each side, giving x 1, y 1, 687 by 57 on the 690-wide
                // form, and the corners come out practically square.
                DrawRoundedRectangle(gfx, topRoundRect, 1, p, Color.FromArgb(234, 240, 244));
                p.Dispose();
            }
            catch{}
        }

        /// <summary>
        /// CornerRadius is used as the width and height of each corner arc's bounding box, so it
        /// acts as a diameter. Bounds is shrunk on every side by the pen width, rounded up, so the
        /// outline stays inside the given rectangle. The caller's pen gets round caps as a side
        /// effect.
        /// </summary>
        private void DrawRoundedRectangle(Graphics gfx, Rectangle Bounds, int CornerRadius, Pen DrawPen, Color FillColor)
        {
            try
            {
                int strokeOffset = Convert.ToInt32(Math.Ceiling(DrawPen.Width));

                Bounds = Rectangle.Inflate(Bounds, -strokeOffset, -strokeOffset);

                DrawPen.EndCap = DrawPen.StartCap = LineCap.Round;

                GraphicsPath gfxPath = new GraphicsPath();
                // Four quarter arcs start at the top-left (180°), top-right (270°), bottom-right
                // (0°) and bottom-left (90°). CloseAllFigures then joins them with straight edges
                // into one closed outline.
                gfxPath.AddArc(Bounds.X, Bounds.Y, CornerRadius, CornerRadius, 180, 90);
                gfxPath.AddArc(Bounds.X + Bounds.Width - CornerRadius, Bounds.Y, CornerRadius, CornerRadius, 270, 90);
                gfxPath.AddArc(Bounds.X + Bounds.Width - CornerRadius, Bounds.Y + Bounds.Height - CornerRadius, CornerRadius, CornerRadius, 0, 90);
                gfxPath.AddArc(Bounds.X, Bounds.Y + Bounds.Height - CornerRadius, CornerRadius, CornerRadius, 90, 90);
                gfxPath.CloseAllFigures();
                // The fill comes before the outline, so the pen stroke is drawn over the edge of
                // the fill.
                gfx.FillPath(new SolidBrush(FillColor), gfxPath);
                gfx.DrawPath(DrawPen, gfxPath);
            }
            catch{}

        }

        private void AdoptPCReplace_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                // Releasing mouse capture first lets Windows take over the press as a caption
                // drag.
                ReleaseCapture();
                SendMessage(this.Handle, WM_NCLBUTTONDOWN, HT_CAPTION, 0);
            }
            catch { }
        }
        #endregion

        private void btnOk_MouseClick(object sender, EventArgs e)
        {

        }

        #region Adoption processing
        private void bgWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on a worker thread, so it touches no controls. The argument is the bucketInfo
            // passed by the button handlers.
            BucketInfo bktInfo = e.Argument as BucketInfo;
            BucketInfo updatedPCInfo;
            BucketCreationError error =  AdoptPCLocation(bktInfo, out updatedPCInfo);
            // The completion handler reads this layout: index 0 is the input bucket info, index 1
            // the AdoptPC response, and index 2 the error code.
            e.Result = new object[] { bktInfo, updatedPCInfo,error };
        }

        /// <summary>
        /// Resolves this computer's name for the user, then asks BucketManagement.AdoptPC to adopt
        /// the chosen device by its id, server root and OS under the current profile. The response
        /// and the error come back through ref parameters. Because error starts as SUCCESS, it
        /// stays SUCCESS unless AdoptPC changes it.
        /// </summary>
        private BucketCreationError AdoptPCLocation(BucketInfo bucketInfo, out BucketInfo bucketInfoResponse)
        {
            BucketCreationError error = BucketCreationError.SUCCESS;
            GlobalOperation globalOp = new GlobalOperation();
            string sComputerName = objUtil.GetCompName(globalOp.sUsername);
            BucketManagement bktMgr = new BucketManagement(System.Environment.UserName);
            bucketInfoResponse = new BucketInfo();

            bktMgr.AdoptPC(globalOp.sUsername, bucketInfo.DeviceId, bucketInfo.ServerRoot, sComputerName, bucketInfo.OS, UserDetails.GetUserDetailsObj().sProfilename, ref bucketInfoResponse, ref error);
            return error;
        }

        private void bgWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            GlobalOperation globalOp = new GlobalOperation();
            // An exception from DoWork lands here. The form stays visible and the buttons are
            // re-enabled, so the user can choose again.
            if (e.Error != null)
            {
                objUtil.Write_Trace("Error in AdoptPC: " + e.Error.ToString());
                this.picProcessing.Hide();
                EnableButtons();
                return;
            }
            object[] result = e.Result as object[];
            // Index 0 is the bucket info the worker was started with. Every later use of
            // updatedPCInfo therefore reads the nickname, location, UID and device id of the
            // selected device.
            BucketInfo updatedPCInfo = result[0] as BucketInfo;
            // The AdoptPC response at index 1 is read and then discarded.
            _ = result[1] as BucketInfo;
            // The error sits at index 2 and is unboxed directly, so bgWorker_DoWork must always
            // place a BucketCreationError there; an exception in DoWork is handled above before
            // e.Result is read.
            BucketCreationError error = (BucketCreationError)result[2];
            this.picProcessing.Hide();
            if (error == BucketCreationError.SUCCESS)
            {
                
            
                    // Hides this form while the result dialog is up. The form is shown again only
                    // if that dialog is cancelled.
                    this.Hide();
                AdoptPCResult confirmDup = (AdoptPCResult)System.Windows.Forms.Application.OpenForms["AdoptPCResult"];

                // If a result dialog is already open, it is only brought forward, and this call
                // sends none of the adoption commands below.
                if (confirmDup != null)
                {
                    confirmDup.BringToFront();
                }

                    else
                {


                    confirmDup = new AdoptPCResult();

                    confirmDup.SetAdoptionDescription(objUtil.ProcessCompName(updatedPCInfo.NickName), "adopt");
                    confirmDup.BringToFront();
                    // ShowDialog blocks here until the result dialog closes, so the trace, the
                    // adoption command and the profile writes below run only after the user
                    // answers it, and not when the answer is Cancel.
                    DialogResult greyScreenResult = confirmDup.ShowDialog(this);
                    // Cancel puts the user back on this form with the buttons enabled and
                    // DialogResult None. It returns before any command is sent.
                    if (greyScreenResult == DialogResult.Cancel)
                    {
                        this.DialogResult = DialogResult.None;
                        EnableButtons();
                        this.Show();
                        return;
                    }
                    // Yes closes the form through the submitted path, but execution carries on
                    // below. The commands are therefore sent after Close, and DialogResult is then
                    // set to Yes. Every answer other than Cancel reaches them.
                    if (greyScreenResult == DialogResult.Yes)
                    {
                        submitted = true;
                        this.Close();
                    }


                    objUtil.Write_Trace("Calling RemoteManageAdoptionRequestCommand , uname : " + objOper.sUsername + ", pname : " + UserDetails.GetUserDetailsObj().sProfilename + ", mid : <machine-id>, did : " + updatedPCInfo.DeviceId + ", olddataNeeded : " + isOldDataRequired.ToString());
                    // The request carries the device's location, UID and device id, plus
                    // isOldDataRequired: true after Continue, false after Skip.
                    TCPClientWrapper.Instance.SendMessage(new RemoteManageAdoptionRequestCommand(globalOp.sUsername, globalOp.sprofilename, updatedPCInfo.Location, updatedPCInfo.UID, isOldDataRequired, updatedPCInfo.DeviceId, false));
                    // Both profile entries are written empty under the user's folder. The first
                    // path is built from globalOp.sAppPath and the second from objOper.sAppPath.
                    objUtil.WriteUserProfile(globalOp.sAppPath + IBCOMMON + '\\' + globalOp.sUsername + '\\', IBWINSERVERINI, ELMERAIDRIVE, "AdoptLogout", String.Empty);
                    objUtil.WriteUserProfile(objOper.sAppPath + IBCOMMON + '\\' + globalOp.sUsername + '\\', IBWINSERVERINI, ELMERAIDRIVE, "IS_DELETE_NOTIF_PENDING", String.Empty);
                    TCPClientWrapper.Instance.SendMessage(new DedupServerOperationCommand(ServerDbOperations.SET, ""));
                    this.DialogResult = DialogResult.Yes;
                }
                
            }
            else if (error == BucketCreationError.COMPUTER_LIMIT_EXCEED)
            {
                // Shows the rename dialog with a duplicate-name message. The nickname is
                // upper-cased before ProcessCompName, so 'office-pc' appears as 'OFFICE-PC'.
                this.Hide();
                AdoptPCRename frmAdop = (AdoptPCRename)System.Windows.Forms.Application.OpenForms["AdoptPCRename"];
                if (frmAdop != null)
                {
                    frmAdop.BringToFront();
        }
                else
                {

                    frmAdop = new AdoptPCRename();

                   

                    frmAdop.SetErrorDescription("A computer with the name '"+ objUtil.ProcessCompName(updatedPCInfo.NickName.ToUpperInvariant()) +"' already exists.");

                    frmAdop.BringToFront();
                    DialogResult greyScreenResult = frmAdop.ShowDialog(this);
                    // There is no return after Cancel. The DialogResult = None at the end of the
                    // branch therefore runs on every path out of this dialog, including after a
                    // Yes close.
                    if (greyScreenResult == DialogResult.Cancel)
                    {
                        this.DialogResult = DialogResult.None;
                        EnableButtons();
                        this.Show();
                    }
                    if (greyScreenResult == DialogResult.Yes)
                    {
                        submitted = true;
                        this.Close();
                    }
                    this.DialogResult = DialogResult.None;
                }
            }
            else if (error == BucketCreationError.PRIVATE_KEY_VERIFICATION_FAILED)
            {
                this.Hide();
                AdoptPCRename frmAdop = (AdoptPCRename)System.Windows.Forms.Application.OpenForms["AdoptPCRename"];
                // When a rename dialog is already open, this branch returns at once and skips the
                // private-key recovery below.
                if (frmAdop != null)
                {
                    
                    frmAdop.BringToFront();
                    return;
                }
                else
                {

                    frmAdop = new AdoptPCRename();
                    frmAdop.SetErrorDescription("Your computer '" + objUtil.ProcessCompName(updatedPCInfo.NickName.Trim().ToUpperInvariant()) + "' could not be replaced due to\n          encryption verification failure. Please try again.");

                    frmAdop.BringToFront();

                    // Unlike the other branches, this dialog is shown without an owner. Only a Yes
                    // answer closes the form here, and the recovery below runs whatever the
                    // answer.
                    if (frmAdop.ShowDialog() == DialogResult.Yes)
                    {
                        submitted = true;
                        this.Close();
                    }
                }
                // Repeats the enclosing branch's test, so this block always runs once the rename
                // dialog returns.
                if (error == BucketCreationError.PRIVATE_KEY_VERIFICATION_FAILED)
                {
                    string statusKey = string.Empty;
                    // StatusKey is read from the profile under the log path plus IBCOMMON. The
                    // file and section names come from objUtil, not from this form's fields.
                    objUtil.ReadUserProfile(globalOp.sLogPath + objUtil.IBCOMMON + '\\', objUtil.IBWINIDRIVEINI, objUtil.ELMERAIDRIVE, "StatusKey", ref statusKey);

                    objUtil.Write_Trace("AdoptPC:Pvt Key Verification Failed");
                    Main_UI mainUIForm = (Main_UI)System.Windows.Forms.Application.OpenForms["Main_UI"];
                    // A StatusKey of "1", empty or null passes true as the first flag to
                    // ShowPrivateKeyScreen, and any other value passes false. The second flag is
                    // true either way.
                    if (statusKey == "1" || statusKey == "" || statusKey == null)
                    {
                        mainUIForm.ShowPrivateKeyScreen(new LoginControl(mainUIForm), globalOp.sUsername, globalOp.sPassword, true, true);
                    }
                    else
                    {
                        mainUIForm.ShowPrivateKeyScreen(new LoginControl(mainUIForm), globalOp.sUsername, globalOp.sPassword, false, true);
                    }
                    // Closes this form after handing off to the private-key screen, then hides the
                    // AdoptPCHome and AdoptPC forms if they are open.
                    submitted = true;
                    this.Close();

                    try
                    {
                       
                        AdoptPCHome frmAdoptPCHome = (AdoptPCHome)System.Windows.Forms.Application.OpenForms["AdoptPCHome"];

                        if (frmAdoptPCHome != null)
                        {
                            // When called from another thread, Invoke moves the Hide onto the
                            // form's own thread; on the UI thread, Hide is called directly.
                            if(frmAdoptPCHome.InvokeRequired)
                            {
                                frmAdoptPCHome.Invoke(new MethodInvoker(delegate
                                {
                                    frmAdoptPCHome.Hide();
                                }));
                            }
                            else
                            {
                                frmAdoptPCHome.Hide();
                            }
                        }

                        AdoptPC frmAdoptPC = (AdoptPC)System.Windows.Forms.Application.OpenForms["AdoptPC"];
                        if (frmAdoptPC != null)
                        {
                            if (frmAdoptPC.InvokeRequired)
                            {
                                frmAdoptPC.Invoke(new MethodInvoker(delegate
                                {
                                    frmAdoptPC.Hide();
                                }));
                            }
                            else
                            {
                                frmAdoptPC.Hide();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        objUtil.Write_Trace("Error in RequestForNewBucket" + ex.ToString());
                    }

                    // Leaves DialogResult as Yes for this outcome, after Close and the hiding
                    // above.
                    this.DialogResult = DialogResult.Yes;
                }
            }
            else if (error == BucketCreationError.NETWORK_UNAVAILABLE)
            {
                // The network-unavailable and unknown-error branches follow the computer-limit
                // pattern with their own messages, but they do not reset DialogResult afterwards.
                this.Hide();
                AdoptPCRename frmAdop = (AdoptPCRename)System.Windows.Forms.Application.OpenForms["AdoptPCRename"];
                if (frmAdop != null)
                {
                    frmAdop.BringToFront();
                }
                else
                {

                    frmAdop = new AdoptPCRename();

                    // The newline and run of spaces inside the message wrap and indent its second
                    // line in the dialog.
                    frmAdop.SetErrorDescription("Your computer '" + objUtil.ProcessCompName(updatedPCInfo.NickName.Trim().ToUpperInvariant()) + "' could not be replaced due to\n           unreachable network. Please try again.");

                    frmAdop.BringToFront();
                    DialogResult greyScreenResult = frmAdop.ShowDialog(this);
                    if (greyScreenResult == DialogResult.Cancel)
                    {
                        this.DialogResult = DialogResult.None;
                        EnableButtons();
                        this.Show();
                    }
                    if (greyScreenResult == DialogResult.Yes)
                    {
                        submitted = true;
                        this.Close();
                    }
                }
            }
            else if (error == BucketCreationError.UNKNOWN_ERROR)
            {
                this.Hide();
                AdoptPCRename frmAdop = (AdoptPCRename)System.Windows.Forms.Application.OpenForms["AdoptPCRename"];
                if (frmAdop != null)
                {
                    frmAdop.BringToFront();
                }
                else
                {

                    frmAdop = new AdoptPCRename();

                    frmAdop.SetErrorDescription("Your computer '" + objUtil.ProcessCompName(updatedPCInfo.NickName.Trim().ToUpperInvariant()) + "' could not be replaced,\n                       Please try again.");

                    frmAdop.BringToFront();
                    DialogResult greyScreenResult = frmAdop.ShowDialog(this);
                    if (greyScreenResult == DialogResult.Cancel)
                    {
                        this.DialogResult = DialogResult.None;
                        EnableButtons();
                        this.Show();
                    }
                    if (greyScreenResult == DialogResult.Yes)
                    {
                        submitted = true;
                        this.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Performs the same trace, adoption request and two empty profile writes as the success
        /// path, but without the dedup command, for the bucket info and flag it is given. Any
        /// exception is swallowed.
        /// </summary>
        private void FireTCPMessage(GlobalOperation globalOp,BucketInfo bucketInfo, bool isOldDataRequired)
        {
            try
            {
                objUtil.Write_Trace("Calling RemoteManageAdoptionRequestCommand , uname : " + objOper.sUsername + ", pname : " + UserDetails.GetUserDetailsObj().sProfilename + ", mid : <machine-id>, did : " + bucketInfo.DeviceId + ", olddataNeeded : " + isOldDataRequired.ToString());
                TCPClientWrapper.Instance.SendMessage(new RemoteManageAdoptionRequestCommand(globalOp.sUsername, globalOp.sprofilename, bucketInfo.Location, bucketInfo.UID, isOldDataRequired, bucketInfo.DeviceId, false));
                objUtil.WriteUserProfile(globalOp.sAppPath + IBCOMMON + '\\' + globalOp.sUsername + '\\', IBWINSERVERINI, ELMERAIDRIVE, "AdoptLogout", String.Empty);
                objUtil.WriteUserProfile(objOper.sAppPath + IBCOMMON + '\\' + globalOp.sUsername + '\\', IBWINSERVERINI, ELMERAIDRIVE, "IS_DELETE_NOTIF_PENDING", String.Empty);
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region Control Listeners
        /// <summary>
        /// Continue shows the spinner, locks the buttons and starts the worker with
        /// isOldDataRequired true. The flag is a field, not a worker argument, so it must not
        /// change until the completion handler has read it.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            try
            {
                objUtil.Write_Trace("[ADOPTION] user selection : continue.");
                picProcessing.Show();
                DisableButtons();
                isOldDataRequired = true;
                bgWorker.RunWorkerAsync(this.bucketInfo);
            }catch { }
        }

        /// <summary>
        /// Skip runs the same start sequence with isOldDataRequired false.
        /// </summary>
        private void btnSkip_Click(object sender, EventArgs e)
        {
            try
            {
                objUtil.Write_Trace("[ADOPTION] user selection :  skip");
                picProcessing.Show();
                DisableButtons();
                isOldDataRequired = false;
                bgWorker.RunWorkerAsync(this.bucketInfo);
            }
            catch { }
        }
        #endregion

        /// <summary>
        /// Sets the cursor on the whole form, not just the icon. MouseLeave restores the arrow.
        /// </summary>
        private void pict_Help_MouseHover(object sender, EventArgs e)
        {
            try
            {
                this.Cursor = Cursors.Hand;
                toolTip1.SetToolTip(this.pict_Help, "Help");
            }
            catch { }
        }

        private void pict_Help_Click(object sender, EventArgs e)
        {
            try
            {
                try
                {
                    // Appends the page name to Util.HelpURL and hands the result to Process.Start.
                    // A failure is only traced.
                    System.Diagnostics.Process.Start(Util.HelpURL + "add_new_device.htm");
                }
                catch (Exception ex)
                {
                    objUtil.Write_Trace("Error in pictHelp_Click: " + ex.Message);
                }
            }
            catch { }
        }

        private void pict_Help_MouseLeave(object sender, EventArgs e)
        {
            try
            {
                this.Cursor = Cursors.Arrow;
            }
            catch { }
        }

        

        /// <summary>
        /// Runs before the worker starts. EnableButtons undoes it when the worker fails or a
        /// follow-up dialog is cancelled.
        /// </summary>
        private void DisableButtons()
        {
            this.btnOk.Enabled = false;
            this.btnSkip.Enabled = false;
            this.pic_Close.Enabled = false;
            
        }

        private void EnableButtons()
        {
          
            this.btnOk.Enabled = true;
            this.btnSkip.Enabled = true;
            this.pic_Close.Enabled = true;
        }

        private void AdoptPCReplace_Load(object sender, EventArgs e)
        {
            try
            {
                // Replaces the logo image set by the designer with another resource once the form
                // loads.
                this.pictBoxLogo.Image = Backup.Properties.Resources.popup_logo;
            }
            catch { }
        }
    }
}
