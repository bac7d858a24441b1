/*
 * Handles the main window's menu, mouse and drive-selection events. Pressed, released and leave
 * events swap button images, cursors and label colours. Menu items write flags to the user profile
 * settings and notify the background service through the shared TCP client. The portable-drive
 * combo box is rebuilt from the machine's logical drives on every drop-down. A new drive choice is
 * checked against the backup set, write access and existing data before it is saved as
 * PortableDrive, and then the name display, restore view and quota are refreshed. Reindexing runs
 * on a worker thread while the UI thread keeps pumping messages, guarded by a completion flag.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Backup;
using Backup.Controls;
using Client.ClientEVSOperations;
using Client.Utility;
using GarviNix;
using GarviNix.Utility;
using Microsoft.Win32;
using UserControls;
using UserControls.Utility;
using Backup.Forms;
using System.Security.Principal;
using GarviNix.TCP;
using System.Linq;
using System.Drawing.Imaging;
using AppResourceDictionary = GarviNix.AppResource.ResourceDictionary;

namespace Client.Forms
{
    public partial class Main_UI : Form
    {
        #region Schedule Menu
        /// <summary>
        /// Clears the global scheduler-disable flag by writing "0". It then asks the service,
        /// through the shared TCP client, to reload its files for all profiles rather than one.
        /// Last, it recomputes the next schedule time shown in the schedule control. Any failure is
        /// only traced, so the profile write may stand even if the message fails.
        /// </summary>
        private void mnu_SchEnable_Click(object sender, EventArgs e)
        {
            GlobalOperation objGlobaloper = new GlobalOperation();
            Util objUtil = new Util(objGlobaloper.sLogPath, objGlobaloper.sEXEPath);
            try
            {
                // The flag is written under the application path. Other settings in this file are
                // read from or written to the log path instead, so a change of base folder must be
                // matched at each call.
                objUtil.WriteUserProfile(objGlobaloper.sAppPath + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "DisableAllSchdulers", "0");
                TCPClient client = TCPClientWrapper.Instance;
                var messageClientCommand = new TCPCommand(Commands.UpdateServiceFiles, "0") { IsProfileSpecific = false };
                client.SendMessage(messageClientCommand);
                schControl.GetNextScheduleTime(false);
            }
            catch (Exception err)
            {
                Write_Trace("mnu_SchEnable_Click: " + err.Message);
            }
        }

        /// <summary>
        /// Writes PAUSEBACKUP_SCH as "0" to clear the stored pause of scheduled backups. The
        /// service is sent a scheduled PauseCommand only when a scheduled backup is running.
        /// Otherwise the stored flag alone changes.
        /// </summary>
        private void mnu_SchResume_Click(object sender, EventArgs e)
        {
            GlobalOperation objGlobaloper = new GlobalOperation();
            Util objUtil = new Util(objGlobaloper.sLogPath, objGlobaloper.sEXEPath);
            string UserName = "";
            // This read sits outside the try block, so an exception here leaves the handler
            // without the trace call. An absent value leaves UserName as "", which is then sent
            // with the command.
            objUtil.ReadUserProfile(objGlobaloper.sLogPath + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref UserName);

            try
            {


                objUtil.WriteUserProfile(objGlobaloper.sAppPath + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "PAUSEBACKUP_SCH", "0");
                // With no scheduled backup running, no resume message is needed, so only the
                // profile flag is updated.
                if (bSchBackupIsRunning)
                {
                    TCPClientWrapper.Instance.SendMessage(new PauseCommand(PauseType.Scheduled, UserName, "0"));
                }
            }
            catch (Exception ex)
            {
                Write_Trace("Menu_Resume_Click: " + ex.Message);
            }

        }

        /// <summary>
        /// Brings up the scheduled-backup progress view in the tray program. It starts that program
        /// first when its window is missing or its exe is not running.
        /// </summary>
        private void pnl_SchBackup_Progress()
        {
            GlobalOperation objGlobaloper = new GlobalOperation();
            Util objUtil = new Util(objGlobaloper.sAppPath, objGlobaloper.sEXEPath);
            string ExeName = "";

            try
            {
                int hwnd = 0;
                hwnd = FindWindow(null, UserDetails.strPrefWindow);
                ExeName = UserDetails.strTrayExeName;
                // Either test alone is enough to relaunch. The "mini" argument is passed to the
                // exe, and nothing is started when the exe file is absent from sEXEPath.
                if (hwnd == 0 || !Util.IsExeRunning(ExeName, false))
                {
                    if (File.Exists(objGlobaloper.sEXEPath + ExeName))
                    {
                        Process.Start(objGlobaloper.sEXEPath + ExeName, "mini");
                    }
                }

                // The pause is only 2 milliseconds before the window is looked up again. If the
                // new process has not yet created its window, hwnd stays 0 and nothing further
                // happens.
                Thread.Sleep(2);
                hwnd = FindWindow(null, UserDetails.strPrefWindow);
                if (hwnd != 0)
                {
                    // With the service stopped, no progress message is sent; HandleServiceStop
                    // deals with that state instead.
                    if (Util.IsServiceStopped())
                    {
                        HandleServiceStop();
                    }
                    else
                    {
                        // The service is asked to relay WM_SCH_PROG, and the tray window is then
                        // raised so the user sees the progress.
                        TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.WindowsMessage, "WM_SCH_PROG"));
                        SetForegroundWindow(hwnd);
                    }
                }
            }
            catch (Exception err)
            {
                Write_Trace("Error in Menu_Resume_Click, Reason: " + err.Message);
            }
        }

        #endregion

        #region Right Pane Controls
        private void pic_ArchiveCleanup_MouseLeave(object sender, EventArgs e)
        {

        }
        private void pic_ArchiveCleanup_MouseDown(object sender, MouseEventArgs e)
        {

        }
        #endregion Right Pane Controls

        #region Left Pane
        private void pic_Back_MouseLeave(object sender, EventArgs e)
        {

        }
        private void pic_Back_MouseDown(object sender, MouseEventArgs e)
        {

        }
        private void pic_Back_MouseUp(object sender, MouseEventArgs e)
        {

        }
        #endregion Left Menu

        #region Form Close and Minimize Button Click Events
        private void pic_Close_MouseLeave(object sender, EventArgs e)
        {
            // Each image button here follows one pattern: the "_clk" image on mouse down, and the
            // "_nor" image on mouse up or when the pointer leaves.
            pic_Close.Image = Backup.Properties.Resources.ide_pic_Close_nor;
        }

        private void pic_Close_MouseDown(object sender, MouseEventArgs e)
        {
            pic_Close.Image = Backup.Properties.Resources.ide_pic_Close_clk;
        }

        private void pic_Close_MouseUp(object sender, MouseEventArgs e)
        {
            pic_Close.Image = Backup.Properties.Resources.ide_pic_Close_nor;

        }

        private void pic_Minimize_MouseLeave(object sender, EventArgs e)
        {
            pic_Minimize.Image = Backup.Properties.Resources.ide_ico_minimize_nor;
        }

        private void pic_Minimize_MouseDown(object sender, MouseEventArgs e)
        {
            pic_Minimize.Image = Backup.Properties.Resources.ide_ico_minimize_clk;

        }

        private void pic_Minimize_MouseUp(object sender, MouseEventArgs e)
        {
            pic_Minimize.Image = Backup.Properties.Resources.ide_ico_minimize_nor;
        }
        private void pic_Maximize_MouseLeave(object sender, EventArgs e)
        {
            if (!m_WindowMaximized)
            {

            }
            else
            {

            }
        }

        private void pic_Maximize_MouseDown(object sender, MouseEventArgs e)
        {
            if (!m_WindowMaximized)
            {

            }
            else
            {

            }
        }

        private void pic_Maximize_MouseUp(object sender, MouseEventArgs e)
        {

            if (!m_WindowMaximized)
            {

            }
            else
            {

            }
        }
        #endregion

        #region TreeView Button Mouse Events

        /// <summary>
        /// Leaving any tree-view button resets the cursor on the whole form, not just on the
        /// button.
        /// </summary>
        private void pictureBox12_MouseLeave(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// The handler casts sender, so it must stay wired only to PictureBox controls; any other
        /// sender would give null and throw here.
        /// </summary>
        private void pictureBox12_MouseDown(object sender, MouseEventArgs e)
        {
            (sender as PictureBox).Image = Backup.Properties.Resources.blueTheme_trash_click_icon;
        }

        private void pictureBox12_MouseUp(object sender, MouseEventArgs e)
        {
            (sender as PictureBox).Image = Backup.Properties.Resources.blueTheme_delete_icon;
        }

        private void pictureBox1111_MouseLeave(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Arrow;
        }

        private void pictureBox1111_MouseDown(object sender, MouseEventArgs e)
        {
            (sender as PictureBox).Image = Backup.Properties.Resources.blueTheme_refresh_click_icon;
        }

        private void pictureBox1111_MouseUp(object sender, MouseEventArgs e)
        {
            (sender as PictureBox).Image = Backup.Properties.Resources.blueTheme_refresh_icon;
        }



        private void Label_Empty_Trash_MouseDown(object sender, MouseEventArgs e)
        {
            // The lighter blue shows the pressed state, and mouse up restores the darker link
            // blue.
            this.label_Empty_Trash.ForeColor = Color.FromArgb(6, 148, 242);
        }

        private void Label_Empty_Trash_MouseUp(object sender, MouseEventArgs e)
        {
            this.label_Empty_Trash.ForeColor = Color.FromArgb(0, 113, 188);
        }



        private void Label_Empty_Trash_MouseHover(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Hand;
        }

        private void Label_Empty_Trash_MouseLeave(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Arrow;
        }

        private void pictTreeViewShare_MouseLeave(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Arrow;
        }

        private void pictTreeViewShare_MouseDown(object sender, MouseEventArgs e)
        {
            // The pressed share image is shown only for the remote tree. MouseUp always sets the
            // normal image, which matches the current image when the local tree is shown.
            if (!IsLocalTreeview)
            {
                (sender as PictureBox).Image = Backup.Properties.Resources.blueTheme_share_click_icon;
            }
        }

        private void pictTreeViewShare_MouseUp(object sender, MouseEventArgs e)
        {
            (sender as PictureBox).Image = Backup.Properties.Resources.blueTheme_share_icon;
        }
        #endregion TreeView Button Mouse Events

        #region Trash Button Mouse Events
        private void pictureBox1_MouseLeave(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Arrow;
            // Leaving the trash picture also resets label2's colour, so the picture and its label
            // return to normal together.
            this.label2.ForeColor = Color.White;
        }

        private void pictureBox1_MouseDown(object sender, MouseEventArgs e)
        {
            // A press counts only for the remote tree. It clears bIsLocalBkp so that later trash
            // actions treat the selection as remote, and it colours the trash control.
            if (!IsLocalTreeview)
            {
                bIsLocalBkp = false;
                this.pic_Trash.ForeColor = Color.FromArgb(6, 148, 242);
            }
        }

        private void pictureBox1_MouseUp(object sender, MouseEventArgs e)
        {
            this.pic_Trash.ForeColor = Color.FromArgb(0, 113, 188);
        }
        #endregion Trash Button Mouse Events

        #region Trash_Putback Mouse Events
        private void pictureBox3_MouseLeave(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Arrow;
        }

        private void pictureBox3_MouseDown(object sender, MouseEventArgs e)
        {
            pic_TrashPutBack.Image = Backup.Properties.Resources.blueTheme_putback_click_icon;
        }

        private void pictureBox3_MouseUp(object sender, MouseEventArgs e)
        {
            pic_TrashPutBack.Image = Backup.Properties.Resources.blueTheme_putback_icon;
        }
        #endregion

        #region Restore_Trash Mouse Events
        private void Restore_Trash_MouseLeave(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Arrow;
        }

        private void Restore_Trash_MouseDown(object sender, MouseEventArgs e)
        {
            (sender as PictureBox).Image = Backup.Properties.Resources.blueTheme_restore_click_icon;

        }

        private void Restore_Trash_MouseUp(object sender, MouseEventArgs e)
        {
            (sender as PictureBox).Image = Backup.Properties.Resources.blueTheme_restore_icon;
        }
        #endregion

        #region Trash Label Mouse Events

        private void label2_MouseLeave(object sender, EventArgs e)
        {
            this.label2.ForeColor = Color.White;
            // The normal trash image comes from the localization resources. When none is found,
            // the current image is kept rather than set to null.
            Image img = (Image)LocalizationUtility.GetLocalizationObject("ide_main_ico_trash_nor");
            if (img != null)
            {
                this.pic_Trash.Image = img;

            }
        }

        private void label2_MouseDown(object sender, MouseEventArgs e)
        {
            this.label2.ForeColor = Color.White;
            // Pressing the label mirrors a press on the trash picture. Passing null is allowed
            // only because pictureBox1_MouseDown and pictureBox1_MouseUp never read their
            // arguments.
            pictureBox1_MouseDown(null, null);
        }

        private void label2_MouseUp(object sender, MouseEventArgs e)
        {
            pictureBox1_MouseUp(null, null);
        }

        #endregion Trash Label Mouse Events

        #region Stop Pause and Resume Button

        private void pictBkpstop_MouseLeave(object sender, EventArgs e)
        {
            pictBkpstop.Image = Backup.Properties.Resources.ide_ico_stop_nor;
        }

        private void pictBkpstop_MouseDown(object sender, MouseEventArgs e)
        {
            pictBkpstop.Image = Backup.Properties.Resources.ide_ico_stop_clk;
        }

        private void pictBkpstop_MouseUp(object sender, MouseEventArgs e)
        {
            pictBkpstop.Image = Backup.Properties.Resources.ide_ico_stop_nor;
        }

        private void pictBkpPauseRes_MouseLeave(object sender, EventArgs e)
        {
            // The icon shows the action the button will take. While a backup is paused it offers
            // resume, otherwise it offers pause.
            if (bPauseBackup)
            {
                this.pictBkpPauseRes.Image = Backup.Properties.Resources.ide_ico_resume_nor;
            }
            else
            {
                this.pictBkpPauseRes.Image = Backup.Properties.Resources.ide_ico_pause_nor;
            }
        }


        // (1) Stop button
        private void pic_StopOperartion_MouseHover(object sender, EventArgs e)
        {
            this.pic_StopOperartion.Image = Backup.Properties.Resources.ide_ico_stop_ovr;
        }

        private void pic_StopOperartion_MouseLeave(object sender, EventArgs e)
        {
            this.pic_StopOperartion.Image = Backup.Properties.Resources.ide_ico_stop_nor;
        }

        private void pic_StopOperartion_MouseDown(object sender, MouseEventArgs e)
        {
            this.pic_StopOperartion.Image = Backup.Properties.Resources.ide_ico_stop_clk;
        }

        /// <summary>
        /// Any movement over the button puts back the normal image. The hover image set in
        /// MouseHover therefore lasts only until the pointer moves.
        /// </summary>
        private void pic_StopOperartion_MouseMove(object sender, MouseEventArgs e)
        {
            this.pic_StopOperartion.Image = Backup.Properties.Resources.ide_ico_stop_nor;
        }
        #endregion Stop Pause and Resume Button

        #region Restore Stop Button
        private void pictReststop_MouseLeave(object sender, EventArgs e)
        {

        }

        private void pictReststop_MouseDown(object sender, MouseEventArgs e)
        {

        }

        private void pictReststop_MouseUp(object sender, MouseEventArgs e)
        {

        }
        #endregion

        #region "User Name and Submenu Click Event"
        /// <summary>
        /// Resets the drop-down arrow image on any button release. Only a left click while logged
        /// in goes on to call ShowLoginScreen with "DisConnect".
        /// </summary>
        private void lbl_UserName_MouseUp(object sender, MouseEventArgs e)
        {
            try
            {
                pic_UsernameDownArrow.Image = Backup.Properties.Resources.more_icon_1;
                if (e.Button == MouseButtons.Left)
                {
                    if (UserDetails.GetUserDetailsObj().bLogedin)
                    {
                        ShowLoginScreen("DisConnect", "");
                    }
                }
            }
            catch (Exception Error)
            {
                // The catch builds its own Util and logs the full exception text, including the
                // stack, rather than only the message.
                GlobalOperation objGlobal = new GlobalOperation();
                Util objUtil = new Util(objGlobal.sLogPath, objGlobal.sEXEPath);
                objUtil.Write_Trace("Error in lbl_UserName_MouseUp. Reason: " + Error.ToString());

            }
        }

        #region Submenu
        /// <summary>
        /// Refills the drive list with one entry per logical drive, keeping just the letter. For
        /// example, "E:\" has Length 3, so Substring(0, 1) yields "E".
        /// </summary>
        private void AddDrivestocombobox()
        {
            try
            {
                // Clearing first stops a drive from appearing twice when the list is rebuilt on
                // each drop-down, and it also drops the current selection.
                cmbbox_PortableDrive.Items.Clear();

                string[] lstDrives = System.Environment.GetLogicalDrives();

                foreach (string DriveString in lstDrives)
                {
                    string result = DriveString.Substring(0, DriveString.Length - 2);
                    DriveInfo objDriveinfo = new DriveInfo(result);

                    cmbbox_PortableDrive.Items.Add(result);
                }
            }
            catch (Exception Error)
            {
                Write_Trace("AddDrivestocombobox: " + Error.Message);
            }

        }

        /// <summary>
        /// The list is rebuilt on every open, so drives attached since the last open show up.
        /// </summary>
        private void cmbbox_PortableDrive_DropDown(object sender, EventArgs e)
        {
            AddDrivestocombobox();
        }

        private void cmbbox_PortableDrive_DropDownClosed(object sender, EventArgs e)
        {
            try
            {
                // Rebuilding the list clears the selection. This step puts back a selection, the
                // first drive, so later code that indexes Items by SelectedIndex does not get -1.
                if (cmbbox_PortableDrive.Items.Count > 0 && cmbbox_PortableDrive.SelectedItem == null)
                {

                    cmbbox_PortableDrive.SelectedIndex = 0;

                }
            }
            catch (Exception Error)
            {
                Write_Trace("cmbbox_PortableDrive_DropDownClosed: " + Error.Message);
            }

        }

        /// <summary>
        /// Returns the local backup folder path with a trailing backslash, or "" on any exception.
        /// For APP_ID "2" or "3" the path comes from the combo box; for any other value it comes
        /// from the stored drive settings.
        /// </summary>
        public string GetPortablePath()
        {
            string PortablePath = "";
            GlobalOperation objGlobal = new GlobalOperation();
            Util objUtil = new Util(objGlobal.sAppPath, objGlobal.sEXEPath);
            String drivePath = String.Empty;
            try
            {
                if (APP_ID == "2" || APP_ID == "3")
                {
                    if (cmbbox_PortableDrive.InvokeRequired == true)
                    {
                        // Called from a worker thread, the method re-runs itself on the UI thread
                        // through Invoke and returns that result as a string.
                        return Invoke(new PortableDelegate(GetPortablePath)).ToString();
                    }
                    else
                    {
                        // For example, the selected item "E" gives "E:\" plus strPortablePath plus
                        // "\". An empty item shows a message instead and leaves the result "". A
                        // SelectedIndex of -1 throws here, and the catch then returns "".
                        if (cmbbox_PortableDrive.Items[cmbbox_PortableDrive.SelectedIndex].ToString() != "")
                            PortablePath = cmbbox_PortableDrive.Items[cmbbox_PortableDrive.SelectedIndex].ToString() + ":\\" + UserDetails.strPortablePath + "\\";
                        else
                            MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_SELECTLOCALBKPDRIVE"), "", MessageBoxFormButtons.OK);
                    }
                }
                else
                {
                    // PortableDrive is read from the application path, but PortableNameAndType
                    // from the log path. The two values together let DriveDetails.ParseDriveString
                    // decide the drive's connection type and path.
                    objUtil.ReadUserProfile(objGlobal.sAppPath + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "PortableDrive", ref drivePath);
                    String portableDrivePath = string.Empty;
                    objUtil.ReadUserProfile(objGlobal.sLogPath + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "PortableNameAndType", ref portableDrivePath);
                    DriveDetails drive = DriveDetails.ParseDriveString(drivePath, portableDrivePath);
                    string AppName = string.Empty;
                    // APP_ID "1" picks one local folder name, and any other value picks the other.
                    // That name becomes the last folder of the returned path.
                    if (APP_ID == "1")
                        AppName = "BriveDorLocal";
                    else
                        AppName = "ElmeRaLocal";

                    // A file system drive yields a letter path such as "E:\BriveDorLocal\". A
                    // share whose stored path starts with a backslash keeps its UNC form, adding
                    // the name after it. Any other case is treated like a drive letter, or a
                    // folder off Windows (saved whole, it takes no colon).
                    if (drive.DriveConnectionType == DriveConnectionType.FILESYSTEM)
                    {
                        PortablePath = String.Format("{0}:\\{1}\\", drive.Path.Trim(new char[] { '\\' }), AppName);
                    }
                    else if ((drivePath.StartsWith(@"\") && drive.DriveConnectionType == DriveConnectionType.SHARE))
                    {
                        PortablePath = drive.Path + "\\" + AppName + "\\";
                    }
                    else
                    {
                        // For example, a stored drivePath of "E" has Length 1, so the result is
                        // the trimmed path plus ":\" plus the folder name plus "\". A longer
                        // stored path gets only "\" before the folder name.
                        PortablePath = drive.Path.Trim(new char[] { '\\' }) + (drivePath.Length == 1 ? @":\" : @"\") + AppName + @"\";
                    }

                }
                return PortablePath;
            }
            catch (Exception err)
            {

                Write_Trace("GetPortablePath: " + err.Message);
                return "";
            }
        }

        /// <summary>
        /// Looks up the install folder for AppID in the uninstall key under the current user first,
        /// then under the local machine. It returns "" when neither key holds the app path value.
        /// </summary>
        private string GetPathInstalled(string AppID)
        {
            string BackupPath = "";
            GlobalOperation objGlobal = new GlobalOperation();
            Util objUtil = new Util(objGlobal.sLogPath, objGlobal.sEXEPath);
            try
            {
                Object regValue = null;

                // The key name is built from AppID with Util.GetMsg and ends in "_is1". The value
                // name read is the installer's app path entry.
                regValue = Util.ReadFromRegistry("HKEY_CURRENT_USER", Util.GetMsg(@"Software\Microsoft\Windows\CurrentVersion\Uninstall\{0}_is1", AppID), "Inno Setup: App Path");

                if (regValue == null)
                {
                    regValue = Util.ReadFromRegistry("HKEY_LOCAL_MACHINE", Util.GetMsg(@"Software\Microsoft\Windows\CurrentVersion\Uninstall\{0}_is1", AppID), "Inno Setup: App Path");
                }
                if (regValue != null)
                {
                    BackupPath = regValue.ToString();
                }
                return BackupPath;
            }
            catch (Exception ex)
            {
                Write_Trace("Error in Main_UI.GetPathInstalled: " + ex.Message);
                // An empty string means "not found" to callers; pic_BriveDorOnlineBackup_Click
                // then sends the user to the download link.
                return "";
            }
        }

        /// <summary>
        /// Opens the online backup program, or the right web page when it is not installed. The
        /// program to look for comes from the StrPrevID resource; when that is empty,
        /// GetPathInstalled is called with "".
        /// </summary>
        private void pic_BriveDorOnlineBackup_Click(object sender, EventArgs e)
        {
            #region Check Installed Product
            string Install64 = "", AppIDCompare = "";
            string FilePath = "";
            try
            {
                if (AppResourceDictionary.Resources.GetResource("StrPrevID").Length > 0)
                {
                    Install64 = AppResourceDictionary.Resources.GetResource("StrPrevID");
                }

                FilePath = GetPathInstalled(Install64);
               
                // A found install folder leads to the per-application branch. Only
                // IDRIVEAPPLICATION values 2 and 3 act; any other value does nothing.
                if (FilePath != "")
                {
                    int hwnd = 0;
                    if (UserDetails.IDRIVEAPPLICATION == 2)
                    {
                        // An existing window with this title means the program is already running,
                        // so it is shown and raised instead of started a second time.
                        hwnd = FindWindow(null, "BriveDor®");
                        if (hwnd == 0)
                        {
                            // The current exe name is tried first, then the earlier one. When
                            // neither file exists in the install folder, a web page is opened.
                            if (File.Exists(FilePath + @"\" + AppResourceDictionary.Resources.GetResource("ONLINEAPPEXE")))
                            {
                                Process.Start(FilePath + @"\" + AppResourceDictionary.Resources.GetResource("ONLINEAPPEXE"));
                            }
                            else if (File.Exists(FilePath + @"\" + AppResourceDictionary.Resources.GetResource("PREV_ONLINEAPPEXE")))
                            {
                                Process.Start(FilePath + @"\" + AppResourceDictionary.Resources.GetResource("PREV_ONLINEAPPEXE"));
                            }
                            else
                            {
                                Process.Start("https://www.vendor.example/thankyou_win.htm");
                            }
                        }
                        else
                        {
                            // A show command of 1 shows the window in its normal state, restoring
                            // it if it was minimized, before it is brought to the front.
                            ShowWindow(hwnd, 1);
                            SetForegroundWindow(hwnd);
                        }
                    }
                    else if (UserDetails.IDRIVEAPPLICATION == 3)
                    {
                        hwnd = FindWindow(null, "ElmeRa");
                        if (hwnd == 0)
                        {
                            // This application has no fallback exe name, so a missing ONLINEAPPEXE
                            // goes straight to the setup download.
                            if (File.Exists(FilePath + @"\" + AppResourceDictionary.Resources.GetResource("ONLINEAPPEXE")))
                            {
                                Process.Start(FilePath + @"\" + AppResourceDictionary.Resources.GetResource("ONLINEAPPEXE"));
                            }
                            else
                            {
                                Process.Start("http://www.vendor.example/downloads/setup.exe");
                            }
                        }
                        else
                        {
                            ShowWindow(hwnd, 1);
                            SetForegroundWindow(hwnd);
                        }
                    }
                }
                else
                {
                    // With no install found, the download link is opened only when that resource
                    // is non-empty.
                    if (AppResourceDictionary.Resources.GetResource("DownloadLink").Length > 0)
                        Process.Start(AppResourceDictionary.Resources.GetResource("DownloadLink"));
                }
            }
            catch (Exception ex)
            {
                Write_Trace("Error in Main_UI.pic_BriveDorOnlineBackup_Click: " + ex.Message);
            }
            #endregion Check Installed Product


        }

        /// <summary>
        /// Returns false when the drive chosen in the combo box may not be used as the local backup
        /// target, judged against the user's BackSetData.txt. A missing or unreadable file, or
        /// empty content, all return true.
        /// </summary>
        private bool IsDestPathValid()
        {
            string TargetLocation = "";
            string uData = "";
            try
            {
                GlobalOperation objGlobal = new GlobalOperation();
                Util objUtil = new Util(objGlobal.sLogPath, objGlobal.sEXEPath);
                if (File.Exists(objGlobal.sAppPath + "\\" + IBCOMMON + "\\" + objGlobal.sUsername + "\\BackSetData.txt"))
                {
                    if (objUtil.Read_File(objGlobal.sAppPath + "\\" + IBCOMMON + "\\" + objGlobal.sUsername, "\\BackSetData.txt", ref uData))
                    {
                        // With nothing selected, the first drive is chosen before indexing.
                        // Changing SelectedIndex here can raise the combo box's
                        // SelectedIndexChanged event.
                        if (cmbbox_PortableDrive.SelectedIndex < 0)
                        {
                            cmbbox_PortableDrive.SelectedIndex = 0;
                        }

                        TargetLocation = cmbbox_PortableDrive.Items[cmbbox_PortableDrive.SelectedIndex].ToString().Trim();

                        if (uData.Trim() != "")
                        {
                            // The target is refused when the backup set data holds that drive's
                            // root, holds the root in its last three characters, or holds the
                            // current portable path. For example, a choice of "E" with data ending
                            // in "E:\" returns false. Data shorter than three characters makes
                            // Substring throw, and the catch returns false.
                            if (uData.Contains(TargetLocation + @":\" + "\b") || uData.Substring(uData.Length - 3).Contains(TargetLocation + @":\") || uData.Contains(GetPortablePath()))
                            {
                                return false;
                            }
                            else
                            {
                                return true;
                            }
                        }
                        else
                        {
                            return true;
                        }
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                Write_Trace("Error in Main_UI.IsDestPathValid: " + ex.Message);
                // Any exception is treated as an invalid destination, so the caller keeps the
                // previous drive.
                return false;
            }
        }
        /// <summary>
        /// Validates a newly chosen portable drive and, only if every check passes, saves it as
        /// PortableDrive and refreshes the dependent views. Each failed check puts the previous
        /// drive back in the combo box and returns.
        /// </summary>
        private void cmbbox_PortableDrive_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Selection changes made while the form is hidden or no user is logged in are ignored,
            // which includes changes made while the list is filled.
            if (!this.Visible || !UserDetails.GetUserDetailsObj().bLogedin)
                return;
            GlobalOperation objGlobal = new GlobalOperation();
            Util objUtil = new Util(objGlobal.sLogPath, objGlobal.sEXEPath);
            string PrevLocaDrive = "";

            objUtil.ReadUserProfile(objGlobal.sLogPath + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "PortableDrive", ref PrevLocaDrive);

            // Only the first character of the stored value is kept. For example, "E:\" becomes
            // "E", which is comparable with the drive letters in the combo box.
            if (PrevLocaDrive.Length > 0)
                PrevLocaDrive = PrevLocaDrive[0].ToString();
            // bPermission is set when a write-access failure resets the text. If that reset raises
            // this event again with the old drive, the event is swallowed once and the flag is
            // cleared, so no second check or save happens.
            if (PrevLocaDrive.ToLowerInvariant() == cmbbox_PortableDrive.Text.ToLowerInvariant() && bPermission)
            {
                bPermission = false;
                return;
            }
            // With no drive stored yet, every check is skipped and the selection is saved
            // directly.
            if (PrevLocaDrive != "")
            {
                if (!IsDestPathValid())
                {
                    MessageBoxForm.Show(Util.GetMsg(LocalizationUtility.GetLocalizedMessage("MSG_CANTSELECTPDRIVELOCATION"), cmbbox_PortableDrive.Text), "", MessageBoxFormButtons.OK);
                    cmbbox_PortableDrive.Text = PrevLocaDrive;
                    return;
                }
                if (PrevLocaDrive == cmbbox_PortableDrive.Text.Trim())
                {
                    return;
                }
                // The write check runs on the portable folder under the new drive letter, for
                // example "F:\" plus strPortablePath plus "\".
                if (!objUtil.ChkforWriteAccess_Folder(cmbbox_PortableDrive.Text + @":\" + UserDetails.strPortablePath + "\\"))
                {

                    bPermission = true;
                    MessageBoxForm.Show(Util.GetMsg(LocalizationUtility.GetLocalizedMessage("MSG_PERMISSONDENIED"), cmbbox_PortableDrive.Text), "", MessageBoxFormButtons.OK);
                    cmbbox_PortableDrive.Text = PrevLocaDrive;
                    return;
                }
                else
                {
                    // When the previous drive already holds the user's data, the user must confirm
                    // the move. Answering No restores the old drive and skips the save.
                    if (CheckforfilesinDrive(PrevLocaDrive, objGlobal, objUtil))
                    {
                        if (MessageBoxForm.Show(Util.GetMsg(LocalizationUtility.GetLocalizedMessage("MSG_CHANGELOCALBKPLOCATION"), new string[] { PrevLocaDrive, cmbbox_PortableDrive.Text }), "", MessageBoxFormButtons.YesNo) == DialogResult.No)
                        {
                            cmbbox_PortableDrive.Text = PrevLocaDrive;
                            return;
                        }

                    }
                }

            }
            // Saving comes before the refresh calls, because they read the newly stored drive.
            objUtil.WriteUserProfile(objGlobal.sLogPath + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "PortableDrive", cmbbox_PortableDrive.Text);
            DisplayMPCname();
            RefreshClickFromRestoreTabHeader(sender, e);
            GetPortableQuato();

        }

        /// <summary>
        /// Reports whether the user's folder under the previous drive's portable path is found by
        /// EVSDelete.DeleteFolder with these flags, passing through the true or false it returns.
        /// An exception gives false, so the caller asks for no confirmation.
        /// </summary>
        private bool CheckforfilesinDrive(string strDriveLetter, GlobalOperation GlobalOp, Util objUtil)
        {
            try
            {
                EVSDelete objDelete = new EVSDelete(ref listView_Search, true, null, true);
                if (objDelete.DeleteFolder(strDriveLetter + @":\" + UserDetails.strPortablePath + "\\" + GlobalOp.sUsername, false, objUtil, true))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Write_Trace("Error in Main_UI.CheckforfilesinDrive: " + ex.Message);
                return false;
            }

        }
        /// <summary>
        /// Gets the size of the portable backup root "/" and shows it as the local quota in both
        /// the local and the online backup controls. An empty size is shown as "0 KB". This uses
        /// the class-level objGlobal, not a local GlobalOperation.
        /// </summary>
        public void GetPortableQuato()
        {
            string sQuotaSize = "";
            try
            {
                EVSGetFolderSize objEvsGetDir = new EVSGetFolderSize("/", objGlobal, true);
                sQuotaSize = objEvsGetDir.cont_GetFolderSize(false);
                if (sQuotaSize == "")
                {
                    sQuotaSize = "0 KB";
                }
                LocalBackupControl.SetLocalQuota(sQuotaSize);
                OnlineBackupControl.SetLocalQuota(sQuotaSize);
            }
            catch (Exception ex)
            {
                Write_Trace("GetPortableQuato :  " + ex.Message);
            }
        }

        public bool GetRestore2OriginalStatus()
        {
            try
            {
                return chkRestoreOrigLoc.Checked;
            }
            catch (Exception ex)
            {
                Write_Trace("GetRestore2OriginalStatus :  " + ex.Message);
                return false;
            }
        }

        #endregion
        #endregion

        #region Dynamic Move of lablel
        private void lblStorageSpace_SizeChanged(object sender, EventArgs e)
        {
            try
            {
                // Keeps the label's right edge 20 pixels left of the online backup picture and 6
                // pixels below its top as the text width changes. For example, a picture Left of
                // 500 and a label Width of 120 place the label at X 360.
                lblStorageSpace.Location = new System.Drawing.Point(pic_BriveDorOnlineBackup.Left - lblStorageSpace.Width - 20, pic_BriveDorOnlineBackup.Top + 6);

            }
            catch
            { }
        }
        #region Reindex Quota
        /// <summary>
        /// Clicking the storage label recalculates and redisplays the quota.
        /// </summary>
        private void lblStorageSpace_Click(object sender, EventArgs e)
        {
            GetPortableQuato();
        }
        #endregion Refresh Quota

        #region REINDEX DB
        /// <summary>
        /// Rebuilds the local database on a worker thread after the user confirms.
        /// IsReindexingComplete blocks a second run while one is in progress.
        /// </summary>
        private void mnu_Reindex_Click(object sender, EventArgs e)
        {
            GlobalOperation GlobalObj = new GlobalOperation();
            Util objUtil = new Util(GlobalObj.sLogPath, GlobalObj.sEXEPath);
            try
            {
                if (!m_OperComplete.IsReindexingComplete)
                {
                    return;
                }
                // The flag is cleared before the prompt so that a repeat click while the dialog is
                // open returns early. Every later path, including No and exceptions, sets it back
                // to true.
                m_OperComplete.IsReindexingComplete = false;
                if (MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_ARRANGEANDVERIFYPDATA"), "", MessageBoxFormButtons.YesNo) == DialogResult.Yes)
                {
                    WriteLog dbRecreate = new WriteLog();

                    ThreadStart objTh_defDB = delegate
                    {
                        dbRecreate.DBRecreation();
                    };

                    Thread objThread = new Thread(objTh_defDB);
                    objThread.Start();
                    ShowProcessing(true, LocalizationUtility.GetLocalizedMessage("MSG_REINDEX_DB"));
                    cmbbox_drivelist.Enabled = false;

                    // Polling every 20 ms with DoEvents keeps the window painting and responsive
                    // while this handler waits for the worker. It also allows other handlers to
                    // run during the wait, which the flag guards against for this menu item.
                    do
                    {
                        Thread.Sleep(20);
                        Application.DoEvents();
                    } while (objThread.IsAlive);
                    // The quota and remote tree are refreshed only after the worker has finished,
                    // so they show the rebuilt data.
                    m_OperComplete.IsReindexingComplete = true;
                    GetPortableQuato();
                    RefreshTree(_treeView_Remote);
                }
                m_OperComplete.IsReindexingComplete = true;
            }
            catch (Exception err)
            {
                m_OperComplete.IsReindexingComplete = true;
                Write_Trace("mnu_Reindex_Click: " + err.Message);
            }
        }        
        #endregion Reindex DB
        #endregion Menu Item change

        private void cmbbox_PortableDrive_Click(object sender, EventArgs e)
        {

        }

        private void FilterLogFiles_SelectedIndexChanged(object sender, MouseEventArgs e)
        {

        }

        private void cmbbox_PortableDrive_Click_1(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Opens the login help page that fits the visible login panel. The standard login page is
        /// used for the login panel, for any other panel, and when no login form exists. It opens
        /// only when both the LoginLink resource and Util.HelpURL are non-empty.
        /// </summary>
        private void LoginHelpIconClick(object sender, EventArgs e)
        {
            if (frmLogin != null)
            {
                if (frmLogin.panel_Login_Lgn.Visible)
                {
                    if (AppResourceDictionary.Resources.GetResource("LoginLink").Length > 0 && !string.IsNullOrEmpty(AppResourceDictionary.Resources.GetResource("LoginLink")) && !string.IsNullOrEmpty(Util.HelpURL))
                    {
                        Process.Start(Util.HelpURL + AppResourceDictionary.Resources.GetResource("LoginLink"));
                    }
                }
                else if (frmLogin.ssoPanel.Visible)
                {
                    // The single sign-on panel gets its own fixed help page appended to HelpURL,
                    // without the emptiness checks used for the other cases.
                    Process.Start(Util.HelpURL + "single_sign_on.htm");
                }
                else
                {
                    if (AppResourceDictionary.Resources.GetResource("LoginLink").Length > 0 && !string.IsNullOrEmpty(AppResourceDictionary.Resources.GetResource("LoginLink")) && !string.IsNullOrEmpty(Util.HelpURL))
                    {
                        Process.Start(Util.HelpURL + AppResourceDictionary.Resources.GetResource("LoginLink"));
                    }
                }
            }
            else
            {
                if (AppResourceDictionary.Resources.GetResource("LoginLink").Length > 0 && !string.IsNullOrEmpty(AppResourceDictionary.Resources.GetResource("LoginLink")) && !string.IsNullOrEmpty(Util.HelpURL))
                {
                    Process.Start(Util.HelpURL + AppResourceDictionary.Resources.GetResource("LoginLink"));
                }
            }
        }
    }
}
