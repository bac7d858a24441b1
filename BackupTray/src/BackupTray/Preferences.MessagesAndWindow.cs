/*
 * Handles the Preferences tray form's messaging and window chrome. Progress and commands arrive
 * over a TCP client and a pipe server. Each payload is split on "::" and parsed into
 * AttributeDetails, which drives the progress form, the tray balloon text and ini parameters such
 * as SCHJOBSTARTED. The rest of the code makes the borderless window resizable and draggable,
 * paints its background and strips, and loads the signed-in user's preferences. It also positions
 * the window beside the taskbar and fills the exclude list views from files and well-known
 * folders. Shared fields carry state between handlers: strData, strBalloonTipText, bShowBallon,
 * UserList and sUserName.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Linq;
using System.Security.Cryptography;
using System.Windows.Forms;
using BackupTray.Properties;
using System.IO;
using System.Threading;
using System.Net.Security;
using GarviNix.TCP;
using GarviNix.Utility;
using UserControls;

using GarviNix;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Text;
using System.Reflection;
using Sync;
using System.Xml.Serialization;


namespace BackupTray
{
    public partial class Preferences : Form
    {

        /// <summary>
        /// Overload that passes only a window handle and a message number, both as ints.
        /// </summary>
        [DllImport("User32.dll", EntryPoint = "SendMessage")]
        public static extern Int32 SendMessage(int hWnd, int Msg);

        /// <summary>
        /// Overload used by Preferences_MouseDown to post WM_NCLBUTTONDOWN with a hit-test code in
        /// wParam.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam,
       int lParam);


        /// <summary>
        /// Reset to false by LoadPreferences on every load.
        /// </summary>
        private bool bIsRSyncUser;
        /// <summary>
        /// Set true by LoadPreferences once the user name and open-file path have been read.
        /// </summary>
        bool IsLoadComplete = false;
        /// <summary>
        /// Cleared whenever a stop arrives on either the TCP or the pipe channel.
        /// </summary>
        private bool bBallonVisible = false;
        /// <summary>
        /// Guards the one-time setup in WndProc, so the tray text and the hook are set up only on
        /// the first message the form receives.
        /// </summary>
        private bool bLoadCalled;
        /// <summary>
        /// Holds the first "::" field of the latest TCP progress response: 1, 2 and 5 select the
        /// progress header, and 15 routes the data to SetBWValue.
        /// </summary>
        private int optype = 0;
        public const int WM_NCLBUTTONDOWN = 0xA1;

        /// <summary>
        /// When true, ProgressRecieved hides the progress form and drops every incoming response.
        /// </summary>
        bool ServiceStopped;


        /// <summary>
        /// Order of the branches matters: the specific TCPCommand commands are tested before the
        /// general "message is TCPCommand" branch, which forwards every other command to
        /// RemoteLoadMethod. Moving that branch up would swallow them. Reauthenticate matches an
        /// empty branch, so it is deliberately kept away from RemoteLoadMethod.
        /// </summary>
        private void client_MessageReceived(object sender, TCPMessage message)
        {
            if (message is ProgressResponse)
            {
                // ProgressRecieved marshals itself onto the UI thread, so this call can come from
                // the client's receive thread.
                ProgressRecieved(message as ProgressResponse);
            }
            else if (message is TCPCommand && Equals(Commands.Reauthenticate, ((TCPCommand)message).Command))
            {
            }
            else if (message is TCPCommand && Equals(Commands.PrivateKeyword, ((TCPCommand)message).Command))
            {
                objUtil.Write_Trace("Private keyword recieved Launch from Tcp");
                // The raw message contents are handed on unchanged.
                LaunchPrivateform(message.Contents);
            }
            else if (message is TCPCommand && Equals(Commands.EmptyPlan, ((TCPCommand)message).Command))
            {
                LaunchEmptyBackupPlanform(false);
            }
            else if (message is TCPCommand && Equals(Commands.SuccessfulRegistration, ((TCPCommand)message).Command))
            {
                objUtil.Write_Trace("On successful registration balloon tool tip ");
                // The balloon title comes from strPortable; the icon finally used is whatever
                // toolTip1 carries, and the tip is requested for 20000 ms.
                notifyIconTray.BalloonTipTitle = (strPortable);
                notifyIconTray.BalloonTipText = "Encryption key has been configured, and your machine is now ready for backup.";
                notifyIconTray.BalloonTipIcon = ToolTipIcon.None;
                notifyIconTray.BalloonTipIcon = toolTip1.ToolTipIcon;
                notifyIconTray.ShowBalloonTip(20000);
            }
            else if (message is TCPCommand)
            {
                // Any command not matched above ends up here.
                RemoteLoadMethod(message as TCPCommand);
            }
            else if (message is PauseCommand)
            {
                ProcessPauseCommand(message as PauseCommand);
            }
            else if (message is DeleteComputerForThinClient)
            {
                // Same balloon pattern as the registration message, with a logout text.
                notifyIconTray.BalloonTipTitle = (strPortable);
                objUtil.Write_Trace("Delete message received in tray");
                notifyIconTray.BalloonTipText = "You have been logged out as this computer has been deleted";
                notifyIconTray.BalloonTipIcon = ToolTipIcon.None;
                notifyIconTray.BalloonTipIcon = toolTip1.ToolTipIcon;
                notifyIconTray.ShowBalloonTip(20000);
            }
        }

        /// <summary>
        /// The raw contents are stored under PauseStatus before being interpreted, so any value is
        /// persisted; only "1" and "0" change the progress form's pause state, and anything else
        /// leaves it untouched.
        /// </summary>
        private void ProcessPauseCommand(PauseCommand message)
        {
            AddToIniParams("PauseStatus", message.Contents);
            if (message.Contents == "1")
            {
                frmProgress.SetRestPauseStatus(true);
            }
            else if (message.Contents == "0")
            {
                frmProgress.SetRestPauseStatus(false);
            }
        }

        /// <summary>
        /// Used by LoadPreferences to re-enter itself on the UI thread.
        /// </summary>
        public delegate void delegateLoadPref();

        private void ProgressRecieved(ProgressResponse response)
        {
            // The hide is marshalled through Invoke only when called off the UI thread; in both
            // cases the response is dropped.
            if (ServiceStopped)
            {
                if (InvokeRequired)
                {
                    Invoke((MethodInvoker)(() =>
                    {
                        frmProgress.Visible = false;
                        frmProgress.Hide();
                        frmProgress.EnableDisableTimer(false);
                    }));
                }
                return;
            }            
            if (InvokeRequired)
            {
                // Invoke is synchronous, so the receiving thread waits until the UI thread has
                // handled this response.
                this.Invoke(new DataReceiveHandler(ProgressRecieved), new object[] { response });
            }
            else
            {
                string[] Resouce;
                // Payload layout is "<optype>::<data>", e.g. "1::<xml>" gives optype 1 and strData
                // "<xml>". These parses sit outside the try block, so a payload without "::" or
                // with a non-numeric first field throws to the caller.
                Resouce = response.Contents.Split(new string[] { "::" }, StringSplitOptions.None);
                optype = Int16.Parse(Resouce[0]);
                strData = Resouce[1];
                Parser parser = new Parser();
                AttributeDetails awa = new AttributeDetails();
                String strHeader = String.Empty;

                // Scan and Flash operations only mark InteractiveRunning as "1" and skip all
                // display work; optype and strData have already been overwritten by then.
                if (response.OpType == OpType.Scan || response.OpType == OpType.Flash)
                {
                    AddToIniParams("InteractiveRunning", "1");
                    return;
                }
                try
                {
                    // While bCallfromThread is true, every response is ignored apart from updating
                    // optype and strData.
                    if (!bCallfromThread)
                    {

                        parser.XMLParser(strData, ref awa);

                        // A non-empty name is added to UserList once. Responses without a ClientID
                        // always add it. Responses with a ClientID add it only when the name
                        // equals the signed-in sUserName and the GUI executable is not running.
                        if (!UserList.Contains(awa.fUserName) && !string.IsNullOrEmpty(awa.fUserName))
                        {
                            if (!string.IsNullOrEmpty(response.ClientID) && awa.fUserName == sUserName && !Util.IsExeRunning(BRIVEDOR_GUI_EXE_NAME, false))
                            {
                                UserList.Add(awa.fUserName);
                            }
                            else if (string.IsNullOrEmpty(response.ClientID))
                            {
                                UserList.Add(awa.fUserName);
                            }
                        }
                        // displayusername is updated only while exactly one user has been seen.
                        if (UserList.Count == 1)
                        {
                            displayusername = UserList[0];
                        }
                        if (optype == 1 || optype == 2 || optype == 5)
                        {
                            if (optype == 1)
                            {
                                strHeader = "Backup";
                            }
                            if (optype == 2)
                            {
                                strHeader = "Restore";
                            }
                            if (optype == 5)
                            {
                                strHeader = "Local Backup";
                            }

                            frmProgress.SetTitle(strHeader);

                            // Only an exact, case-insensitive "stop" payload resets the run. It
                            // clears the balloon state, sets SCHJOBSTARTED to "0", hides and
                            // zeroes the progress form, and lifts the pause before returning.
                            if (strData.ToLowerInvariant().Equals("stop"))
                            {
                                bShowBallon = true;
                                bBallonVisible = false;
                                notifyIconTray.Text = string.Empty;
                                strBalloonTipText = String.Empty;
                                notifyIconTray.BalloonTipText = string.Empty;
                                IniParams["SCHJOBSTARTED"] = "0";
                                frmProgress.Hide();
                                frmProgress.SetProgressBarValue(0);
                                frmProgress.SetRestPauseStatus(false);
                                awa.fBkupstart = String.Empty;
                                return;
                            }

                            if (!string.IsNullOrEmpty(awa.fUserName))
                            {
                                frmProgress.UserName = awa.fUserName;
                            }
                            // Any non-stop update for a backup, restore or local backup marks a
                            // scheduled job as started.
                            IniParams["SCHJOBSTARTED"] = "1";
                            // fBkupstart "0" with a non-empty name is a running item. With
                            // fTotpercentage "42" the balloon text becomes "Backup" + MSG_STAT +
                            // "42%" + MSG_COMPL + MSG_CLICK_DETAILS. An empty or "0" percentage
                            // leaves only the click-details text.
                            if ((awa.fBkupstart == "0" && awa.fName != null) && awa.fName != string.Empty)
                            {
                                if (!string.IsNullOrEmpty(awa.fTotpercentage) && awa.fTotpercentage != "0")
                                {
                                    strBalloonTipText = strHeader + UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_STAT")
          + awa.fTotpercentage + "%" + UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_COMPL") + UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_CLICK_DETAILS");
                                }
                                else
                                {
                                    strBalloonTipText = UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_CLICK_DETAILS");
                                }
                                // Unlike the pipe path, this path clears bShowBallon without
                                // calling notifyIconTray_Progress.
                                bShowBallon = false;
                                frmProgress.SetResetBkpProgressctl(true);
                                frmProgress.UpdateProgressBar(awa, optype);
                            }
                            else if (!string.IsNullOrEmpty(awa.fDesc))
                            {
                                // fDesc is tried as a localization key; when the lookup returns
                                // empty, the description itself is shown.
                                string strMsg = UserControls.Utility.LocalizationUtility.GetLocalizationString(awa.fDesc);
                                if (string.IsNullOrEmpty(strMsg))
                                {
                                    strMsg = awa.fDesc;
                                }
                                frmProgress.SetLablebox(strMsg);
                                frmProgress.SetResetBkpProgressctl(false);
                            }
                            else if (awa.fBkupstart == "1")
                            {
                                // fBkupstart "1" puts the item name on the label and in the
                                // balloon text, and hides the progress form.
                                frmProgress.SetLablebox(awa.fName);
                                frmProgress.SetResetBkpProgressctl(false);
                                strBalloonTipText = awa.fName;
                                frmProgress.Hide();

                            }
                            else
                            {
                                // No name, no description and no start flag: the label and the
                                // balloon text are cleared.
                                frmProgress.SetLablebox("");
                                frmProgress.SetResetBkpProgressctl(false);
                                strBalloonTipText = "";
                            }
                        }
                        else if (optype == 15 && strData != "")
                        {
                            // Type 15 carries a value passed straight to the progress form; an
                            // empty payload is ignored.
                            frmProgress.SetBWValue(strData);
                        }
                        Thread.Sleep(1);
                    }
                }
                catch (Exception e)
                {
                    // Parse and display failures are logged and swallowed; the trace text matches
                    // the pipe handler's, so both paths log alike.
                    objUtil.Write_Trace("Error in pipeServer_DataReceived: " + e.Message);
                }
            }
        }

        /// <summary>
        /// The pipe payload order is the reverse of the TCP one: "&lt;data&gt;::&lt;optype&gt;",
        /// e.g. "&lt;xml&gt;::2" selects Restore. Only types 1, 2 and 15 are handled. Resouce[1] is
        /// first read inside the try, so a message without "::" is logged rather than thrown.
        /// </summary>
        private void pipeServer_DataReceived(string message)
        {
            string[] Resouce ;
            Resouce = message.Split(new string[] { "::" }, StringSplitOptions.None);
            strData = Resouce[0];
            Parser parser = new Parser();
            AttributeDetails awa = new AttributeDetails();
            String strHeader = String.Empty;

            try
            {
                if (!bCallfromThread)
                {
                    if (Resouce[1] == "1" || Resouce[1] == "2")
                    {
                        if (Resouce[1] == "1")
                        {
                            strHeader = "Backup";
                        }
                        else if (Resouce[1] == "2")
                        {
                            strHeader = "Restore";
                        }

                        frmProgress.SetTitle(strHeader);

                        // Stop detection here looks for "?stop" anywhere in the data,
                        // case-insensitively, before any parsing. It does not touch SCHJOBSTARTED.
                        if (strData.ToLowerInvariant().IndexOf("?stop") >= 0)
                        {
                            bShowBallon = true;
                            bBallonVisible = false;
                            notifyIconTray.Text = string.Empty;
                            strBalloonTipText = String.Empty;
                            notifyIconTray.BalloonTipText = string.Empty;
                            frmProgress.Hide();
                            frmProgress.SetProgressBarValue(0);
                            frmProgress.SetRestPauseStatus(false);
                            awa.fBkupstart = String.Empty;
                            return;
                        }

                        parser.XMLParser(strData, ref awa);

                        // notifyIconTray_Progress receives the flag's value from before this
                        // update, so the first running update after a stop passes true, and later
                        // ones pass false.
                        if ((awa.fBkupstart == "0" && awa.fName != null) && awa.fName != string.Empty)
                        {
                            if (!string.IsNullOrEmpty(awa.fTotpercentage) && awa.fTotpercentage != "0")
                            {
                                strBalloonTipText = strHeader + UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_STAT")
                                    + awa.fTotpercentage + "%" + UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_COMPL") + UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_CLICK_DETAILS");
                            }
                            else
                            {
                                strBalloonTipText = UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_CLICK_DETAILS");
                            }
                            notifyIconTray_Progress(bShowBallon);
                            bShowBallon = false;
                            frmProgress.SetResetBkpProgressctl(true);
                            // Here the type is always 1 or 2, because the enclosing test admits no
                            // other value.
                            frmProgress.UpdateProgressBar(awa, Convert.ToInt32(Resouce[1]));
                        }
                        else if (awa.fBkupstart == "1")
                        {
                            frmProgress.SetLablebox(awa.fName);
                            frmProgress.SetResetBkpProgressctl(false);
                            frmProgress.Hide();
                            strBalloonTipText = awa.fName;

                        }
                        else
                        {
                            // This path shows fDesc as is, with no localization lookup, and clears
                            // the balloon text.
                            frmProgress.SetLablebox(awa.fDesc);
                            frmProgress.SetResetBkpProgressctl(false);
                            strBalloonTipText = string.Empty;
                        }
                    }
                    else if (Resouce[1] == "15" && strData != "")
                    {
                        // Type 15 passes the non-empty data to the progress form, as on the TCP
                        // path.
                        frmProgress.SetBWValue(strData);
                    }
                }
            }
            catch (Exception e)
            {
                objUtil.Write_Trace("Error in pipeServer_DataReceived: " + e.Message);
            }
        }

        /// <summary>
        /// Kept in a field rather than a local, so the delegate lives as long as the form after
        /// pHook has run.
        /// </summary>
        private Win32WndProc newWndProc;

        /// <summary>
        /// Gives the borderless form resize edges. 0x84 is the Win32 non-client hit-test message,
        /// and the handler answers it with border hit codes inside an 8-pixel margin. A maximized
        /// window, and any other message, goes to the base handler.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
           
            try
            {
                if (!bLoadCalled)
                {
                    bLoadCalled = true;
                    // The two listed application IDs keep their tray text; every other ID gets
                    // strPortable.
                    if (IDRIVEAPPLICATION != ApplicationID.BRIVEDOR && IDRIVEAPPLICATION != ApplicationID.ELMERA_OEM)
                    {
                        notifyIconTray.Text = strPortable;
                    }
                    newWndProc = new Win32WndProc(fWindowProc);
                    pHook();
                }

                if (m_WindowMaximized)
                {
                    base.WndProc(ref m);
                    return;
                }

                if (m.Msg == 0x84)
                {
                    // LParam packs screen x in the low 16 bits and y in the high 16; the short
                    // casts keep negative coordinates on monitors left of or above the primary
                    // one.
                    Point pos = new Point((short)(m.LParam.ToInt64() & 0xffff), (short)((m.LParam.ToInt64() >> 16) & 0xffff));
                    pos = PointToClient(pos);
                    // Corners are tested before edges so they win. On an 800x600 client, the point
                    // (795, 597) meets both the right and bottom margins and returns 17.
                    if (pos.X >= this.ClientSize.Width - 8)
                    {
                        if (pos.Y >= this.ClientSize.Height - 8)
                        {
                            m.Result = (IntPtr)17; // HT_BOTTOMRIGHT
                            return;
                        }
                    }
                    if (pos.X >= this.ClientSize.Width - 8
                       && pos.Y <= 8)
                    {
                        m.Result = (IntPtr)14; // HT_TOPRIGHT
                        return;
                    }
                    if (pos.X <= 8 && pos.Y <= 8)
                    {
                        m.Result = (IntPtr)13; // HT_TOPLEFT
                        return;
                    }
                    if (pos.X <= 8)
                    {
                        if (pos.Y >= this.ClientSize.Height - 8)
                        {
                            m.Result = (IntPtr)16; // HT_BOTTOMLEFT
                            return;
                        }
                    }
                    // Reached only when no corner matched, so (795, 300) on an 800x600 client
                    // gives the right edge, 11.
                    if (pos.X >= this.ClientSize.Width - 8)
                    {
                        m.Result = (IntPtr)11; // HT_RIGHT
                        return;
                    }
                    if (pos.X <= 8)
                    {
                        m.Result = (IntPtr)10; // HT_LEFT
                        return;
                    }
                    if (pos.Y <= 8)
                    {
                        m.Result = (IntPtr)12; // HT_TOP
                        return;
                    }
                    if (pos.Y >= this.ClientSize.Height - 8)
                    {
                        m.Result = (IntPtr)15; // HT_BOTTOM
                        return;
                    }
                }

                // Interior points and every other message get default handling.
                base.WndProc(ref m);
            }
            catch (Exception e)
            {
                // Exceptions, including any thrown by the base handler, are logged and swallowed.
                objUtil.Write_Trace("Error in Preferences.: " + e.Message);
            }
        }

        /// <summary>
        /// Fixed pixel layout for the top-right controls. When the upgrade button is visible, the
        /// password label ends 10 pixels left of it, e.g. left 662 and label width 100 give 552.
        /// When it is hidden, the label is right-aligned with the button's right edge.
        /// </summary>
        private void AlignCtrlDefault()
        {
            pnl_TopRight.Left = 712;
            btnUpgrade.Left = 662;
            pictHelp.Left = 751;
            if (btnUpgrade.Visible == true)
            {
                lblChangePswd.Left = btnUpgrade.Left - lblChangePswd.Width - 10;
            }
            else
            {
                lblChangePswd.Left = btnUpgrade.Right - lblChangePswd.Width;
            }
            lblAppUsername.Left = 432;
            pic_TopSeparator.Left = 400;
        }

        /// <summary>
        /// Releasing the mouse capture first, then sending WM_NCLBUTTONDOWN with wParam 2 (the
        /// caption hit code), makes Windows treat the press as a title-bar drag and move the
        /// window. Nothing happens while maximized.
        /// </summary>
        private void Preferences_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {

                if (!m_WindowMaximized)
                {
                    ReleaseCapture();
                    SendMessage(this.Handle, WM_NCLBUTTONDOWN, 2, 0);
                }

            }
            catch (Exception e1)
            {
                objUtil.Write_Trace("Error in Preferences.Preferences_MouseDown: " + e1.Message);
            }
        }

        [DllImport("user32.dll", EntryPoint = "ReleaseCapture")]
        public static extern bool ReleaseCapture();

        /// <summary>
        /// Pins the panel 6 pixels from the right edge and 5 from the top, e.g. form width 800 and
        /// panel width 80 give x 714. The separator is set flush with the right edge, 6 pixels
        /// below the panel.
        /// </summary>
        private void MoveTopRightPanel()
        {
            try
            {
                pnl_TopRight.Location = new System.Drawing.Point(this.Width - (pnl_TopRight.Width + 6), 5);
                int iSpace = this.Width;
                int iPos = pnl_TopRight.Location.X;

                pic_TopSeparator.Location = new Point(this.Width - pic_TopSeparator.Width, pnl_TopRight.Bottom + 6);
            }
            catch (Exception e)
            {
                objUtil.Write_Trace("Error in Preferences.MoveTopRightPanel: " + e.Message);
            }
        }

        private Image m_BriveDorLogo;
        /// <summary>
        /// Gates the custom hit-testing in WndProc and the drag in Preferences_MouseDown.
        /// </summary>
        private bool m_WindowMaximized = false;
        /// <summary>
        /// Reused by lbl_BlueStrip_Paint for each cap image it draws and disposes.
        /// </summary>
        private Image MyBitmap;

        /// <summary>
        /// Fills the client area with one near-white colour and does not call the base
        /// implementation; a zero-sized client area, as when minimized, is skipped.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            try
            {
                Rectangle rectBack = new Rectangle(0, 0, ClientSize.Width, ClientSize.Height);
                Rectangle rectTop = new Rectangle(0, this.Height - 1, this.Width, 1);
                Rectangle rectLeft = new Rectangle(0, 0, 1, this.Height);
                Rectangle rectBottom = new Rectangle(0, 0, this.Width, 1);
                Rectangle rectRight = new Rectangle(this.Width - 1, 0, 1, this.Height);
                if ((rectBack.Width > 0) && (rectBack.Height > 0))
                {
                    SolidBrush brush = new
                        SolidBrush(Color.FromArgb(251, 253, 254));
                    e.Graphics.FillRectangle(brush, rectBack);
                }
            }
            catch (Exception e1)
            {
                objUtil.Write_Trace("Error in Preferences.OnPaintBackground: " + e1.Message);
            }
        }

        /// <summary>
        /// Draws the logo at (50, 10) at its natural size. The min-max-close image goes at x =
        /// Location.X + Width - (image width + 50), y 5. A missing logo throws and is logged.
        /// </summary>
        private void DrawImages(Graphics g)
        {
            try
            {
                g.DrawImage(m_BriveDorLogo, 50, 10, m_BriveDorLogo.Width, m_BriveDorLogo.Height);
                g.DrawImage(BackupTray.Properties.Resources.ide_MinMaxClose, new Point(Location.X + this.Width - (BackupTray.Properties.Resources.ide_MinMaxClose.Width + 50), 5));
            }
            catch (Exception e)
            {
                objUtil.Write_Trace("Error in Preferences.DrawImages: " + e.Message);
            }
        }

        /// <summary>
        /// Tiles the centre image from 5 pixels past the left cap's width across the strip's width
        /// minus the right cap's width minus 17. It then draws the left cap at x 5 and the right
        /// cap flush with the strip's right edge, disposing each cap after drawing.
        /// </summary>
        private void lbl_BlueStrip_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                Graphics g = e.Graphics;
                Image MyTile = BackupTray.Properties.Resources.pref_strip_topcenter;
                TextureBrush MyBrush = new TextureBrush(MyTile, WrapMode.Tile);
                Rectangle Rect = new Rectangle(BackupTray.Properties.Resources.pref_strip_topleft.Width + 5, 0,
                    lbl_BlueStrip.Width - BackupTray.Properties.Resources.pref_strip_topright.Width - 17, MyTile.Height);
                g.FillRectangle(MyBrush, Rect);

                MyBitmap = BackupTray.Properties.Resources.pref_strip_topleft;
                if (MyBitmap != null)
                {
                    g.DrawImage(MyBitmap, 5, 0, MyBitmap.Width, MyBitmap.Height);
                    MyBitmap.Dispose();
                }

                MyBitmap = BackupTray.Properties.Resources.pref_strip_topright;
                if (MyBitmap != null)
                {
                    g.DrawImage(MyBitmap, lbl_BlueStrip.Width - MyBitmap.Width, 0, MyBitmap.Width, MyBitmap.Height);
                    MyBitmap.Dispose();
                }

            }
            catch (Exception e1)
            {
                objUtil.Write_Trace("Error in Preferences.lbl_BlueStrip_Paint: " + e1.Message);
            }
        }

        /// <summary>
        /// Forces the tab control to repaint on selection. A sender that is not a TabControlEx
        /// yields null, and the resulting exception is logged.
        /// </summary>
        private void tab_MainTabCntrl_Selected(object sender, TabControlEventArgs e)
        {
            try
            {
                (sender as TabControlEx).Invalidate();
            }
            catch (Exception e1)
            {
                objUtil.Write_Trace("Error in Preferences.tab_MainTabCntrl_Selected: " + e1.Message);
            }
        }

        /// <summary>
        /// Re-sizes and re-places the patch on every paint so it lies directly under the strip: 13
        /// pixels narrower, 5 high, starting 9 pixels in from the strip's left.
        /// </summary>
        private void lbl_TabControlPatch_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                lbl_TabControlPatch.Size = new Size(lbl_BlueStrip.Width - 13, 5);
                lbl_TabControlPatch.Location = new Point(lbl_BlueStrip.Left + 9, lbl_BlueStrip.Bottom);

            }
            catch (Exception e1)
            {
                objUtil.Write_Trace("Error in Preferences.lbl_TabControlPatch_Paint: " + e1.Message);
            }
        }

        /// <summary>
        /// The hand cursor lasts only while over the label, because the form and panel mouse-move
        /// handlers reset the cursor to default and remove all tooltips.
        /// </summary>
        private void lblChangePswd_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                this.Cursor = Cursors.Hand;
            }
            catch (Exception e1)
            {
                objUtil.Write_Trace("Error in Preferences.lblChangePswd_MouseMove: " + e1.Message);
            }
        }

        private void Preferences_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                this.Cursor = Cursors.Default;
                toolTip1.RemoveAll();
            }
            catch (Exception e1)
            {
                objUtil.Write_Trace("Error in Preferences.Preferences_MouseMove: " + e1.Message);
            }
        }

        private void panelGeneral_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                SolidBrush MyBrush = new SolidBrush(Color.FromArgb(251, 251, 251));
            }
            catch (Exception e1)
            {
                objUtil.Write_Trace("Error in Preferences.panelGeneral_Paint: " + e1.Message);
            }
        }

        private void panelAdvanced_Paint(object sender, PaintEventArgs e)
        {
        }

        private void panelNetwork_Paint(object sender, PaintEventArgs e)
        {
        }



        private void Panel_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                this.Cursor = Cursors.Default;
                toolTip1.RemoveAll();
            }
            catch (Exception e1)
            {
                objUtil.Write_Trace("Error in Preferences.Panel_MouseMove: " + e1.Message);
            }
        }

       

        /// <summary>
        /// Moves the content of sOldEncFileName to sNewEncFileName as Unicode. The old file is
        /// deleted only when the read gave non-empty text and the write succeeded. The result is
        /// true even when nothing was copied, and false only on an exception. Paths are joined by
        /// plain concatenation, so sFolderPath must end with a separator.
        /// </summary>
        private bool ReadEncFromOldFileAndWriteToNewFile(string sFolderPath, string sOldEncFileName, string sNewEncFileName)
        {
            string sEncValue = string.Empty;
            try
            {
                objUtil.Read_File(sFolderPath, sOldEncFileName, ref sEncValue);

                if (!string.IsNullOrEmpty(sEncValue) && objUtil.WriteFile(sFolderPath, sNewEncFileName, sEncValue, System.Text.Encoding.Unicode))
                {
                    Util.Delete(false, (sFolderPath + sOldEncFileName));
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Reads the signed-in user from the ini and sets up the upgrade controls for that user.
        /// sUserName is also the name ProgressRecieved filters UserList against. Called off the UI
        /// thread, it re-invokes itself through delegateLoadPref.
        /// </summary>
        private void LoadPreferences()
        {
            if (InvokeRequired)
            {
                this.Invoke(new delegateLoadPref(LoadPreferences));
            }
            else
            {
                string strUserName = String.Empty;
                string strResult = string.Empty;
                string strPath = string.Empty;
                try
                {
                    objUtil.ReadUserProfile(string.Concat(LOCALPATH, IBCOMMON, "\\"), IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref strResult);
                    sUserName = strResult;

                    lblAppUsername.Text = strResult;
                    string strInstall = string.Empty;
                    objUtil.ReadUserProfile(string.Concat(LOCALPATH, IBCOMMON, "\\"), IBWINIDRIVEINI, ELMERAIDRIVE, "Install", ref strInstall);
                    ShowNotificMsg();

                    // A sub-account hides the upgrade button, the quota and referral menus and
                    // toolStripMenuItem5, and right-aligns the password label with the hidden
                    // button.
                    if (CheckforSubAccount(strResult))
                    {
                        btnUpgrade.Visible = false;
                        lblChangePswd.Left = btnUpgrade.Right - lblChangePswd.Width;
                        mnuQuotaUpgrade.Visible = false;
                        mnuReferral.Visible = false;
                        toolStripMenuItem5.Visible = false;
                    }
                    else
                    {
                        // When the quota-exceed check passes, the button is shown unless AppID is
                        // "2" or "3", in which case its visibility is left as it was. Both
                        // branches show and enable the quota menu.
                        if (getQuotaExceedMessageStatus(strResult.Trim(), CheckforQuotaExceed(strResult.Trim())))
                        {
                            if (AppID != "2" && AppID != "3")
                            {
                                btnUpgrade.Visible = true;
                            }
                            lblChangePswd.Left = btnUpgrade.Left - lblChangePswd.Width - 10;
                            mnuQuotaUpgrade.Visible = true;
                            mnuQuotaUpgrade.Enabled = true;
                        }
                        else
                        {
                            btnUpgrade.Visible = true;
                            lblChangePswd.Left = btnUpgrade.Right - lblChangePswd.Width - 10;
                            mnuQuotaUpgrade.Visible = true;
                            mnuQuotaUpgrade.Enabled = true;
                        }
                    }

                    bIsRSyncUser = false;
                    string strFile = string.Empty;
                    // Per-user files live in a folder named after the user under LOCALPATH and
                    // IBCOMMON.
                    objUtil.Read_File(string.Concat(LOCALPATH, IBCOMMON, "\\", strResult, "\\"), OPENFILEPATH, ref strFile);

                    IsLoadComplete = true;

                    string sDecPwd = string.Empty;
                    if (strResult != string.Empty)
                    {
                        // The password file is "<user>.txt" in that folder and is decrypted with
                        // Util.DecryptPwd; both steps are skipped for an empty user name.
                        objUtil.Read_File(string.Concat(LOCALPATH, IBCOMMON, "\\", strResult.Trim(), "\\"), string.Concat(strResult.Trim(), ".txt"), ref sDecPwd);
                        sDecPwd = Util.DecryptPwd(sDecPwd);
                    }
                    IsShowUpgrade();
                    // Placement runs last, after the controls have been shown, hidden and moved.
                    SetWindowLocation();

                }
                catch (Exception ex)
                {
                    objUtil.Write_Trace("Error in Preferences.LoadPreferences: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Manual start position makes the form honour Location. The window sits 5 pixels from the
        /// taskbar on its side, at the far end of the screen. With a bottom taskbar 1920 wide at y
        /// 1040 and an 800x600 form, the location is (1115, 435). Any other taskbar position leaves
        /// the location unchanged.
        /// </summary>
        private void SetWindowLocation()
        {
            this.StartPosition = FormStartPosition.Manual;
            Taskbar taskbar = new Taskbar();
            if (taskbar.Position == TaskbarPosition.Top)
            {
                this.Location = new Point(taskbar.Size.Width - this.Width - 5, taskbar.Size.Height + 5);
            }
            else if (taskbar.Position == TaskbarPosition.Bottom)
            {
                this.Location = new Point((taskbar.Size.Width - this.Width - 5), (taskbar.Location.Y - this.Height - 5));
            }
            else if (taskbar.Position == TaskbarPosition.Right)
            {
                this.Location = new Point((taskbar.Location.X - this.Width - 5), (taskbar.Size.Height - this.Height - 5));
            }
            else if (taskbar.Position == TaskbarPosition.Left)
            {
                this.Location = new Point((taskbar.Size.Width + 5), (taskbar.Size.Height - this.Height - 5));
            }
        }

        /// <summary>
        /// Reads the file and loads data into the list view
        /// </summary>
        /// <param name="sFileName"></param>
        /// <param name="lstExclude"></param>
        /// <param name="bFolder"></param>
        private void ReadAndLoadNonDefExData(string sFileName, ref ListView lstExclude, bool bFolder)
        {
            // Each line of the file is a path followed by one flag character, so "C:\Temp1" gives
            // item "C:\Temp", checked. Splitting on both '\r' and '\n' with empty entries removed
            // handles CRLF line ends.
            char[] arrSeperator = new char[2] { '\r', '\n' };
            string strTempString = String.Empty;
            string[] arrData;
            string sNonDefFilters = string.Empty;
            try
            {
                if (objUtil.Read_File(string.Concat(LOCALPATH, IBCOMMON, "\\"), sFileName, ref sNonDefFilters))
                {
                    arrData = sNonDefFilters.Split(arrSeperator, StringSplitOptions.RemoveEmptyEntries);
                    foreach (var sData in arrData)
                    {
                        if (!string.IsNullOrEmpty(sData) && sData.Length > 0)
                        {
                            // A one-character line yields an empty name carrying only the flag.
                            strTempString = sData.Substring(0, sData.Length - 1);
                            // Items are keyed by their text. A new item is added when the text is
                            // absent, or when an item of the other kind already has it (image 1
                            // for folders, 0 for files). Otherwise only the existing item's check
                            // state is updated from the flag.
                            if (!lstExclude.Items.Cast<ListViewItem>().Any(item => item.Text == strTempString)
                                || (lstExclude.Items[strTempString].ImageIndex == 1 && !bFolder)
                                || (lstExclude.Items[strTempString].ImageIndex == 0 && bFolder))
                                lstExclude.Items.Add(strTempString, strTempString, bFolder ? 1 : 0).Checked = (sData.Substring(sData.Length - 1, 1) == "1" ? true : false);
                            else
                                lstExclude.Items[strTempString].Checked = (sData.Substring(sData.Length - 1, 1) == "1" ? true : false);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                objUtil.Write_Trace("Error in Preferences.ReadAndLoadNonDefExData: " + e.Message);
            }
        }

        /// <summary>
        /// Resolves sIniKey to a well-known folder and adds it to the list, ticked; an unrecognised
        /// key leaves the path empty, and nothing is added.
        /// </summary>
        private void ReadAndLoadDefExData(string sFileName, ref ListView lstExclude, string sIniKey, bool bFolder)
        {
            string sPath = "";
            string strTemp = "";
            object objValue = null;
            try
            {
                switch (sIniKey)
                {
                    case "WinDir":
                        {
                            // The environment variable looked up is "windir"; Windows treats
                            // variable names case-insensitively.
                            strTemp = Environment.GetEnvironmentVariable(sIniKey.ToLowerInvariant()).ToString();
                            break;
                        }
                    case "Temp":
                        {
                            strTemp = System.IO.Path.GetTempPath().ToString();
                            break;
                        }
                    case "IBFLD":
                        {
                            strTemp = System.IO.Path.GetDirectoryName(Application.ExecutablePath).ToString();
                            break;
                        }
                    case "TempIntDir":
                        {
                            strTemp = Environment.GetFolderPath(Environment.SpecialFolder.InternetCache).ToString();
                            break;
                        }
                    case "Cookies":
                        {
                            strTemp = Environment.GetFolderPath(Environment.SpecialFolder.Cookies).ToString();
                            break;
                        }
                    case "IBFLD_APP":
                        strTemp = LOCALPATH;
                        break;
                    case "IBFLD_ALLUSERS":
                        // Takes the parent of the user profile, so "C:\Users\a" becomes
                        // "C:\Users\All Users\" followed by ELMERAIDRIVE.
                        string strAppdataPath = Environment.GetEnvironmentVariable("UserProfile");
                        strTemp = strAppdataPath.Substring(0, strAppdataPath.LastIndexOf("\\")) + "\\All Users\\" + ELMERAIDRIVE;
                        break;
                    case "VistaMusic":
                        // Reads the Personal shell folder from the current user's registry hive,
                        // falling back to the machine hive. Its trailing backslash is dropped
                        // before the subfolder is appended, so if both reads fail the result is
                        // just "\My Music".
                        objValue = Util.ReadFromRegistry("HKEY_CURRENT_USER", "Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\Shell Folders", "Personal");
                        if (objValue != null)
                            sPath = objValue.ToString();
                        else
                        {
                            objValue = Util.ReadFromRegistry("HKEY_LOCAL_MACHINE", "Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\Shell Folders", "Personal");
                            if (objValue != null)
                                sPath = objValue.ToString();
                        }

                        if (!string.IsNullOrEmpty(sPath) && sPath.EndsWith("\\"))
                            sPath = sPath.TrimEnd(new char[] { '\\' });

                        strTemp = sPath + "\\My Music";
                        break;
                    case "VistaVideos":
                        objValue = Util.ReadFromRegistry("HKEY_CURRENT_USER", "Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\Shell Folders", "Personal");
                        if (objValue != null)
                            sPath = objValue.ToString();
                        else
                        {
                            objValue = Util.ReadFromRegistry("HKEY_LOCAL_MACHINE", "Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\Shell Folders", "Personal");
                            if (objValue != null)
                                sPath = objValue.ToString();
                        }

                        if (!string.IsNullOrEmpty(sPath) && sPath.EndsWith("\\"))
                            sPath = sPath.TrimEnd(new char[] { '\\' });

                        strTemp = sPath + "\\My Videos";
                        break;
                    case "VistaPictures":
                        objValue = Util.ReadFromRegistry("HKEY_CURRENT_USER", "Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\Shell Folders", "Personal");
                        if (objValue != null)
                            sPath = objValue.ToString();
                        else
                        {
                            objValue = Util.ReadFromRegistry("HKEY_LOCAL_MACHINE", "Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\Shell Folders", "Personal");
                            if (objValue != null)
                                sPath = objValue.ToString();
                        }

                        if (!string.IsNullOrEmpty(sPath) && sPath.EndsWith("\\"))
                            sPath = sPath.TrimEnd(new char[] { '\\' });

                        strTemp = sPath + "\\My Pictures";
                        break;
                    case "VistaApplicationData":
                        // Same lookup pattern as the three media cases, but using the Local
                        // AppData value.
                        objValue = Util.ReadFromRegistry("HKEY_CURRENT_USER", "Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\Shell Folders", "Local AppData");
                        if (objValue != null)
                            sPath = objValue.ToString();
                        else
                        {
                            objValue = Util.ReadFromRegistry("HKEY_LOCAL_MACHINE", "Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\Shell Folders", "Local AppData");
                            if (objValue != null)
                                sPath = objValue.ToString();
                        }

                        if (!string.IsNullOrEmpty(sPath) && sPath.EndsWith("\\"))
                            sPath = sPath.TrimEnd(new char[] { '\\' });

                        strTemp = sPath + "\\Application Data";
                        break;
                }
                // The folder found is listed once, ticked, under its path without the trailing
                // backslash.
                strTemp = strTemp.TrimEnd('\\');
                if (strTemp != "" && !lstExclude.Items.ContainsKey(strTemp))
                {
                    lstExclude.Items.Add(strTemp, strTemp, bFolder ? 1 : 0).Checked = true;
                }
            }
            catch (Exception e)
            {
                objUtil.Write_Trace("Error in Preferences.ReadAndLoadDefExData: " + e.Message);
            }
        }

        /// <summary>
        /// Writes the checked state of a default exclude entry to the settings file
        /// </summary>
        /// <param name="lstExclude"></param>
        /// <param name="sIniKey"></param>
        /// <param name="bFolder"></param>
        private void SaveDefaultExcludes(ref ListView lstExclude, string sIniKey, bool bFolder)
        {
            // Looks the item up by a key equal to sIniKey and writes "True" or "False" under that
            // same ini key. A missing item throws, and the error is logged.
            try
            {
                if (lstExclude.Items[sIniKey].Checked == true)
                {
                    objUtil.WriteUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, sIniKey, "True");
                }
                else
                {
                    objUtil.WriteUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, sIniKey, "False");
                }
            }
            catch (Exception e)
            {
                objUtil.Write_Trace("Error in Preferences.SaveDefaultExcludes: " + e.Message);
            }
        }

        /// <summary>
        /// Checking the box enables the proxy user and password fields. Unchecking disables them
        /// and empties both, so nothing typed earlier remains.
        /// </summary>
        private void chkProxyAuthenticate_Click(object sender, EventArgs e)
        {
            try
            {
                if (chkProxyAuthenticate.Checked == true)
                {
                    lblProxyUsername.Enabled = true;
                    lblProxyPassword.Enabled = true;
                    txtProxyUsername.Enabled = true;
                    txtProxyPassword.Enabled = true;
                }
                else
                {
                    lblProxyUsername.Enabled = false;
                    lblProxyPassword.Enabled = false;
                    txtProxyUsername.Enabled = false;
                    txtProxyPassword.Enabled = false;
                    txtProxyUsername.Text = "";
                    txtProxyPassword.Text = "";
                }
            }
            catch (Exception e1)
            {
                objUtil.Write_Trace("Error in Preferences.chkProxyAuthenticate_Click: " + e1.Message);
            }
        }

        /// <summary>
        /// Single utility instance used across the class for tracing, file reads and writes, and
        /// ini access. Field initializers run before the constructor body, so it is ready for every
        /// handler.
        /// </summary>
        GarviNix.Utility.Util objUtil = new GarviNix.Utility.Util();

    }
}
