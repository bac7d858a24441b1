/*
 * Sets up the main window when it loads, and handles the events that the load wires up. The load
 * sets drive and restore-destination defaults, chooses between auto-login and disconnect, and
 * subscribes the backup controls and the schedule control. Settings are read and written through
 * GarviNix.Utility.Util profile calls under the IBCOMMON folder. Several handlers here read back
 * keys the load writes, such as PortableDrive and ServerBackupMaxVer. The online, local and
 * network backup controls share one set of handlers, so localBackupCtrl_LaunchBackup tells them
 * apart by the backup type it is passed. A local backup goes from that method, through its drive
 * warning dialog, into StartLocalBackup.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Client.Forms
{
    public partial class Main_UI : System.Windows.Forms.Form
    {
        #region "Private Events"
        /// <summary>
        /// Runs the whole start-up sequence in one try block. If any step throws, every later step
        /// is skipped and only the message is traced. The steps are: set layout, pick the portable
        /// drive, log in or disconnect, restore saved settings, notify the preferred window,
        /// subscribe to control events, and initialise the three backup controls.
        /// </summary>
        private void Main_UI_Load(object sender, EventArgs e)
        {
            string strRemoteLogout = string.Empty;
            string strUsername = string.Empty;


            try
            {

                var _GlobalOp = new Client.Utility.GlobalOperation();
                LoadFormSizePosition();

                var objUtil = new GarviNix.Utility.Util(_GlobalOp.sLogPath, _GlobalOp.sEXEPath, GarviNix.Utility.Util.StripSpecialChars(_GlobalOp.sprofilename));
                EnableControls(false);

                // MAINUI_LOADING is set to 1 here and back to 0 near the end of the load. If a
                // step in between throws, the catch only traces, so the value stays 1.
                objUtil.WriteUserProfile(_GlobalOp.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "MAINUI_LOADING", "1");
                lblSubAcc.Left = pnl_Upgrade.Right  - pic_ViewLogs.Width - lblSubAcc.Width - 10;
                pnl_Sync.Parent = pnl_BlueStrip;
                pnl_BriveDorSync.Parent = pnl_BlueStrip;
				pnl_RestoreSch.Parent = pnl_BlueStrip;
				pnlChooseLanguage.Parent = pnl_BlueStrip;

                // Keeps the window-procedure delegate in a field before pHook runs, so the
                // delegate stays referenced for as long as the form holds it.
                newWndProc = new Win32WndProc(fWindowProc);
                pHook();

                // Stretches the restore destination box to fill the tab page's width, less the
                // widths of its neighbouring controls and a fixed margin. The local-restore button
                // is then placed 5 pixels to the right of the box.
                txtbox_RestoreDestination.Width = Restoretabpage.Width - btnRestoreNow_MainUI_Rstfrm.Width - pnl_RestoreDestSelect.Left - lbl_RestoreLocation_MainUIRstfrm.Width - btnRestoreLocal.Width - 120;
                btnRestoreLocal.Location = new Point(txtbox_RestoreDestination.Right + 5, btnRestoreLocal.Top);


				// For IDRIVEAPPLICATION 2 or 3, the server tab is removed and the
				// multiple-backup-set picture is hidden. For 1, only the picture is hidden. Any
				// other value keeps both.
				if (Client.Utility.UserDetails.IDRIVEAPPLICATION == 2 || Client.Utility.UserDetails.IDRIVEAPPLICATION == 3)
                {
                    tab_MainTabCntrl.TabPages.Remove(Servertabpage);
                    pic_MultipleBackupset.Visible = false;
                }
                else if (Client.Utility.UserDetails.IDRIVEAPPLICATION == 1)
                {
                    pic_MultipleBackupset.Visible = false;
                }

                lbl_VisualHelp.Location = new Point(60, this.Height - 65);
                if (Client.Utility.UserDetails.IDRIVEAPPLICATION == 2 || Client.Utility.UserDetails.IDRIVEAPPLICATION == 3)
                {
                    pic_StopOperartion.Hide();
                    // The portable-drive combo is filled first, so the saved letter can be matched
                    // against what is listed.
                    AddDrivestocombobox();

                    //set default drive
                    if (cmbbox_PortableDrive.Items.Count > 0)
                    {
                        string SelectedDrive = "";

                        // Only the first character of the saved PortableDrive value is used. For
                        // example, a stored "E:\" becomes "E", and that is matched against the
                        // combo items.
                        objUtil.ReadUserProfile(_GlobalOp.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PortableDrive", ref SelectedDrive);
                        try
                        {
                            if (!string.IsNullOrEmpty(SelectedDrive))
                            {
                            
                                SelectedDrive = SelectedDrive[0].ToString();
                                if (cmbbox_PortableDrive.Items.Contains(SelectedDrive))
                                {
                                    try
                                    {
                                        // GetAccessControl on "E:\" throws when the drive cannot
                                        // be read. In that case the combo shows the drive letter
                                        // of the EXE path instead, and the saved value is left
                                        // unchanged.
                                        System.IO.Directory.GetAccessControl(SelectedDrive + ":\\");
                                        cmbbox_PortableDrive.Text = SelectedDrive;
                                    }
                                    catch
                                    {
                                        cmbbox_PortableDrive.Text = System.IO.Path.GetPathRoot(_GlobalOp.sEXEPath)[0].ToString();
                                    }
                                }
                                else
                                {
                                    // A saved letter that is not in the list is replaced by the
                                    // EXE path's drive letter, and that letter is written back so
                                    // the next load finds a listed drive.
                                    string str = System.IO.Path.GetPathRoot(_GlobalOp.sEXEPath);
                                    cmbbox_PortableDrive.Text = str[0].ToString();
                                    objUtil.WriteUserProfile(_GlobalOp.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PortableDrive", cmbbox_PortableDrive.Text);
                                }

                            }
                            else
                            {
                                // When nothing is saved yet, the EXE path's drive letter becomes
                                // the default and is persisted.
                                cmbbox_PortableDrive.Text = System.IO.Path.GetPathRoot(_GlobalOp.sEXEPath)[0].ToString();
                                objUtil.WriteUserProfile(_GlobalOp.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PortableDrive", cmbbox_PortableDrive.Text);
                            }
                        }
                        catch
                        {
                            // Any exception in the selection above, such as indexing an empty root
                            // string, falls back to the first listed drive.
                            cmbbox_PortableDrive.SelectedIndex = 0;
                        }
                    }
                    pnl_SelectDrive.Location = new Point(btnBackupNow_Mainfrm.Left - pnl_SelectDrive.Width - 50, btnBackupNow_Mainfrm.Top - 2);
                }

                // RemoteLogout is read from a folder named after the saved UserName under
                // IBCOMMON, so the user name has to be read first.
                objUtil.ReadUserProfile(_GlobalOp.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI,ELMERAIDRIVE,"UserName",ref strUsername);
                objUtil.ReadUserProfile(_GlobalOp.sLogPath + IBCOMMON +"\\"+strUsername+"\\", IBWINSERVERINI, ELMERAIDRIVE, "RemoteLogout", ref strRemoteLogout);


                // The login screen is shown and pending window messages are processed before the
                // login attempt, so the screen paints before AutoLogin runs.
                ShowLoginScreen("loginusername", string.Empty);
                Application.DoEvents();

                // Only the exact string "1" takes the disconnect branch. An empty or missing
                // RemoteLogout value goes to AutoLogin.
                if (strRemoteLogout != "1")
                {
                    AutoLogin(objUtil, _GlobalOp);

                }
                else
                {
                    // On a remote logout, the 2FA value for the saved user is set to "1",
                    // restoreCount is reset and the user is disconnected, instead of being logged
                    // in automatically.
                    objUtil.Set2FAValue(strUsername, "1");
                    restoreCount = 0;
                    DisconnectUser();

                }
                BindLanguages();
                IsShowUpgrade();
                // A new GlobalOperation is created after the login branch. The sAppPath and
                // sUsername values read below come from this instance, not from the one created at
                // the start.
                _GlobalOp = new Client.Utility.GlobalOperation();
                FilterLogFiles.SelectedIndex = 0;
                string filter = "";

                // The restore destination is kept in RestoreDestination.txt. An empty read falls
                // back to the user's Personal (Documents) folder, which is written back as Unicode
                // text so the next load reads a value.
                objUtil.Read_File(_GlobalOp.sAppPath + IBCOMMON + "\\", "RestoreDestination.txt", ref filter);
                if (filter != "")
                {
                    txtbox_RestoreDestination.Text = filter;

                }
                else
                {

                    txtbox_RestoreDestination.Text = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
                    objUtil.WriteFile(_GlobalOp.sAppPath + IBCOMMON + "\\", "RestoreDestination.txt", txtbox_RestoreDestination.Text, System.Text.Encoding.Unicode);

                }
                // Both schedule and sync settings widths are derived from the tab control's width
                // minus its header width and twice the control's own left offset, less a fixed
                // margin.
                schControl.Width = tab_MainTabCntrl.Width - tab_MainTabCntrl.HeaderWidth - schControl.Left * 2 - 95;
                syncSettings.Width = tab_MainTabCntrl.Width - tab_MainTabCntrl.HeaderWidth - syncSettings.Left * 2 - 95;
                lbl_Version_MainUI.Text = UserControls.Utility.LocalizationUtility.GetLocalizedMessage("LBL_MAINUI_VERSION") + "  " + GarviNix.Utility.Util.GetAppVersion();
                if (Client.Utility.UserDetails.IDRIVEAPPLICATION != 1)
                {
                    DisplayMPCname();
                }
                int hWnd = 0;

                // FindWindow returns 0 when no window has the title strPrefWindow. Otherwise
                // WM_MAINUI_LOADCOMPLETE is sent, and SendMessage waits until that window has
                // handled it.
                hWnd = FindWindow(null, Client.Utility.UserDetails.strPrefWindow);
                if (hWnd != 0)
                {
                    SendMessage(new IntPtr(hWnd), WM_MAINUI_LOADCOMPLETE, 0, 0);
                }

                string blnShowRestorelocationOnStartup = string.Empty;
                objUtil.ReadUserProfile(_GlobalOp.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "RESTORELOC", ref blnShowRestorelocationOnStartup);
                // A trimmed RESTORELOC of "1" sets bShowRestoreLoc to false. Any other value,
                // including empty, sets it to true. ShowHideRestoreLoc then acts on the flag.
                if (blnShowRestorelocationOnStartup.Trim() == "1")
                {
                    bShowRestoreLoc = false;
                }
                else
                {
                    bShowRestoreLoc = true;
                }
                ShowHideRestoreLoc();
                // pnl_BackupLocation is moved onto the backup tab and anchored bottom, left and
                // right so it stretches with the tab. It sits 10 pixels to the right of the
                // multiple-backup-set picture.
                Backuptabpage.Controls.Add(pnl_BackupLocation);
                pnl_BackupLocation.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                pnl_BackupLocation.Location = new Point(pic_MultipleBackupset.Right + 10, pic_MultipleBackupset.Top);

                objUtil.WriteUserProfile(_GlobalOp.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "MAINUI_LOADING", "0");
                pnl_BackupSyncSwitch.Visible = false;
                // For IDRIVEAPPLICATION 1 or 4, the MPC text box is made visible before
                // HideMPCTextBox is called.
                if (Client.Utility.UserDetails.IDRIVEAPPLICATION == 1 || Client.Utility.UserDetails.IDRIVEAPPLICATION == 4)
                {
                    textBox_MPC.Visible = true;
                    HideMPCTextBox();
                }
                ShowHideC2CImage();
                // All three backup controls raise LaunchSchedulerScreen into the same handler. The
                // same sharing applies to the LaunchBackup, progress-panel and drive-changed
                // subscriptions below.
                OnlineBackupControl.LaunchSchedulerScreen += new Backup.Controls.BackupCntrl.LaunchScheduleHandler(BackupCtrl_LaunchSchedulerScreen);
                LocalBackupControl.LaunchSchedulerScreen += new Backup.Controls.BackupCntrl.LaunchScheduleHandler(BackupCtrl_LaunchSchedulerScreen);
                NetworkBackupControl.LaunchSchedulerScreen += new Backup.Controls.BackupCntrl.LaunchScheduleHandler(BackupCtrl_LaunchSchedulerScreen);

                // SetLocalDriveinRestoreTree writes item 1 of the restore-tree combo, so the combo
                // needs at least two items at this point.
                SetLocalDriveinRestoreTree();
                // The index is set before SelectedIndexChanged is subscribed, so the initial
                // selection does not run the change handler.
                cmbbox_RestoreTreeType.SelectedIndex = 0;
                cmbbox_RestoreTreeType.SelectedIndexChanged += new EventHandler(cmbbox_RestoreTreeType_SelectedIndexChanged);
                cmbbox_RestoreTreeType.DropDown += new EventHandler(cmbbox_RestoreTreeType_DropDown);

                OnlineBackupControl.LaunchBackup += new Backup.Controls.BackupCntrl.LaunchBackupHandler(localBackupCtrl_LaunchBackup);
                OnlineBackupControl.ShowProgressPanel += new System.EventHandler(backupControl_ShowProgressPanel);
                OnlineBackupControl.HideProgressPanel += new System.EventHandler(backupControl_HideProgressPanel);
                OnlineBackupControl.SelectedDriveChanged += new Backup.Controls.BackupCntrl.SelectedIndexChangedHandler(backupControl_SelectedDriveChanged);

                LocalBackupControl.LaunchBackup += new Backup.Controls.BackupCntrl.LaunchBackupHandler(localBackupCtrl_LaunchBackup);
                LocalBackupControl.ShowProgressPanel += new System.EventHandler(backupControl_ShowProgressPanel);
                LocalBackupControl.HideProgressPanel += new System.EventHandler(backupControl_HideProgressPanel);
                LocalBackupControl.SelectedDriveChanged += new Backup.Controls.BackupCntrl.SelectedIndexChangedHandler(backupControl_SelectedDriveChanged);

                NetworkBackupControl.LaunchBackup += new Backup.Controls.BackupCntrl.LaunchBackupHandler(localBackupCtrl_LaunchBackup);
                NetworkBackupControl.ShowProgressPanel += new System.EventHandler(backupControl_ShowProgressPanel);
                NetworkBackupControl.HideProgressPanel += new System.EventHandler(backupControl_HideProgressPanel);
                NetworkBackupControl.SelectedDriveChanged += new Backup.Controls.BackupCntrl.SelectedIndexChangedHandler(backupControl_SelectedDriveChanged);

                OnlineBackupControl.LaunchArchiveCleanupWindow += new Backup.Controls.BackupCntrl.LaunchArchiveCleanupHandler(pic_ArchiveCleanup_MouseUp);
                schControl.SchUpgradeClick += new UserControls.SchControl.SchUpgradeAcc(schControl_SchUpgradeClick);
                schControl.ScheduleDataChanged += new UserControls.SchControl.SchDataChanged(schControl_ScheduleDataChanged);
                // The window's header strip (its title and log filter) lies over the top of the tab
                // at every size: the schedule's rows start below it.
                schControl.Padding = new System.Windows.Forms.Padding(0, 34, 0, 0);
                string maxadvbkpvers = string.Empty;
                // ServerBackupMaxVer splits folder and file differently from the other keys: the
                // backslash is on the file name, and the base is sAppPath. The default write below
                // and the change handler use the same split.
                objUtil.ReadUserProfile(_GlobalOp.sAppPath + IBCOMMON, "\\" + IBWINIDRIVEINI, ELMERAIDRIVE, "ServerBackupMaxVer", ref maxadvbkpvers);
                if (!string.IsNullOrEmpty(maxadvbkpvers))
                {
                    cmbbox_AdvBkpVersions.Text = maxadvbkpvers.Trim();
                }
                else
                {
                    // With no saved value, the combo shows 3 and 3 is persisted. Both happen
                    // before SelectedIndexChanged is subscribed, so neither is written twice by
                    // the handler.
                    cmbbox_AdvBkpVersions.Text = "3";
                    objUtil.WriteUserProfile(_GlobalOp.sAppPath + IBCOMMON, "\\" + IBWINIDRIVEINI, ELMERAIDRIVE, "ServerBackupMaxVer", "3");
                }
                cmbbox_AdvBkpVersions.SelectedIndexChanged += new EventHandler(cmbbox_AdvBkpVersions_SelectedIndexChanged);

                string sErrorRetryCount = string.Empty;
                // The retry count is kept under PTRY_ followed by the user name. When that key is
                // empty, nPvtRetryCnt keeps its current value.
                objUtil.ReadUserProfile(_GlobalOp.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PTRY_" + _GlobalOp.sUsername, ref sErrorRetryCount);
                if (!string.IsNullOrEmpty(sErrorRetryCount))
                {
                    nPvtRetryCnt = Convert.ToInt16(GarviNix.Utility.Util.ConvertToType("int16", sErrorRetryCount));
                }
                var sUsername = _GlobalOp.sUsername;

                if (bIsInstallation)
                {
                    GarviNix.Scheduler.SchBackup objSch = new GarviNix.Scheduler.SchBackup(_GlobalOp.sAppPath, _GlobalOp.sEXEPath);
                    // If GlobalOperation gives no user name, the saved UserName is read from the
                    // sAppPath copy of the profile file.
                    if (string.IsNullOrEmpty(sUsername))
                        objUtil.ReadUserProfile(_GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref sUsername);
                    if (!string.IsNullOrEmpty(sUsername) && objSch.IsMultiUserforProfile(sUsername, GarviNix.Utility.Util.StripSpecialChars(_GlobalOp.sprofilename)))
                    {
                        // The warning is shown before the deletion thread starts. The thread is a
                        // foreground thread by default, so the process does not end until
                        // DeletePrevUserRecord returns.
                        UserControls.MessageBoxForm.Show(string.Format(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_USER_DETAILS_REMOVE_WARNING"), ELMERAIDRIVE), "");
                        System.Threading.Thread thrDelete = new System.Threading.Thread(
                        () =>
                        {
                            objSch.DeletePrevUserRecord(sUsername, GarviNix.Utility.Util.StripSpecialChars(_GlobalOp.sprofilename));

                        }
                        );
                        thrDelete.Start();
                    }
                }
                AlignRestorePanel();

                // OS version 6.2 and above uses a wider drive combo and drop-down. Earlier
                // versions use the narrower sizes.
                if (System.Environment.OSVersion.Version.Major > 6 || (System.Environment.OSVersion.Version.Major == 6 && System.Environment.OSVersion.Version.Minor >= 2))
                {
                    this.cmbbox_drivelist.Width = 99;
                    this.cmbbox_drivelist.DropDownWidth = 90;
                }
                else
                {
                    this.cmbbox_drivelist.Width = 75;
                    this.cmbbox_drivelist.DropDownWidth = 66;
                }

                // A transparent panel 700 by 1 pixels, docked to fill, is placed in row 7, column
                // 0 of the backup tab layout. The following DoEvents lets the layout apply before
                // the backup controls initialise.
                pnl_dummy7 = new System.Windows.Forms.Panel();
                pnl_dummy7.BackColor = Color.Transparent;
                pnl_dummy7.Size = new System.Drawing.Size(700, 1);
                pnl_dummy7.Dock = DockStyle.Fill;
                tableLayout_Backuptab.Controls.Add(pnl_dummy7, 0, 7);
                Application.DoEvents();

                // The controls are initialised only after all their events have been subscribed,
                // so anything they raise during initialisation reaches the handlers.
                OnlineBackupControl.InitializeBackupControl();
                LocalBackupControl.InitializeBackupControl();
                NetworkBackupControl.InitializeBackupControl();
                OnlineBackupControl.StartTimerforDefaultBackupsetUpdate();

                // Checking the online backup option makes it the selected backup mode once loading
                // finishes.
                rdbOnlineBackup.Checked = true;
                tableLayout_Backuptab.Top = 0;
                tableLayout_Backuptab.Height = Backuptabpage.Height - 10;
            }
            catch (Exception ex)
            {
                Write_Trace("Main_UI_Load: " + ex.Message);
            }
        }
        /// <summary>
        /// Starts the "gsuite" workspace login and then puts back the picture's normal image. If
        /// WorkspaceLogin throws, the image is left as it was and the error is swallowed.
        /// </summary>
        private void NavigatetoGoogleWorkSpace(object sender, EventArgs e)
        {
            try
            {
                WorkspaceLogin("gsuite");
                pic_WorkSpaceNavigator.Image = Backup.Properties.Resources.ide_winLHS_c2c_normal;
            }
            catch
            {

            }
        }
        /// <summary>
        /// Restores the normal image when the pointer leaves, undoing any hover or selection image.
        /// </summary>
        private void Pic_WorkSpaceNavigator_MouseLeave(object sender, EventArgs e)
        {
            try
            {
                pic_WorkSpaceNavigator.Image = Backup.Properties.Resources.ide_winLHS_c2c_normal;
            }
            catch
            {

            }
        }
        /// <summary>
        /// The picture is split at half its height, using integer division. For example, with a
        /// height of 80 the split is at 40: a click at y=40 goes to "gsuite" and a click at y=41
        /// goes to "ms365".
        /// </summary>
        private void Pic_WorkSpaceNavigator_MouseClick(object sender, MouseEventArgs e)
        {
            try
            {
                var yPoint = pic_WorkSpaceNavigator.Height / 2;
                if (e.Y <= yPoint)
                {
                    pic_WorkSpaceNavigator.Image = Backup.Properties.Resources.ide_winLHS_c2c_workspaceSelect;
                    NavigatetoGoogleWorkSpace(sender, e);
                }
                else
                {
                    pic_WorkSpaceNavigator.Image = Backup.Properties.Resources.ide_winLHS_c2c_365Select;
                    NavigatetoMicrosoft365WorkSpace(sender, e);
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Swaps in the hover image for whichever half is under the pointer. The bottom 6 pixels
        /// are ignored; with a height of 80, y values 74 to 79 leave the image unchanged.
        /// </summary>
        private void Pic_WorkSpaceNavigator_MouseHover(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.Y < pic_WorkSpaceNavigator.Height - 6)
                {
                    var yPoint = pic_WorkSpaceNavigator.Height / 2;
                    if (e.Y <= yPoint)
                    {
                        pic_WorkSpaceNavigator.Image = Backup.Properties.Resources.ide_winLHS_c2c_workspaceHover;
                    }
                    else
                    {
                        pic_WorkSpaceNavigator.Image = Backup.Properties.Resources.ide_winLHS_c2c_365hover;
                    }
                }
            }
            catch
            {

            }
        }


        /// <summary>
        /// Reads OFF365_SHARE from the user's server profile file. Only a value equal to "false",
        /// ignoring case, returns false, and that case first starts the "ms365" workspace login.
        /// Empty values, other values and exceptions all return true.
        /// </summary>
        private bool AdvancedBackup1_IsOFF365_SHAREEnabled()
        {
            try
            {
                var globaloperation = new Client.Utility.GlobalOperation();
                string CurrValue = "";
                objUtil.ReadUserProfile(globaloperation.sAppPath + "\\" + IBCOMMON + "\\" + globaloperation.sUsername + "\\", IBWINSERVERINI, ELMERAIDRIVE, "OFF365_SHARE", ref CurrValue);
                if (CurrValue.ToLowerInvariant() == "false")
                {
                    NavigatetoMicrosoft365WorkSpace(null, null);
                    return false;
                }
                else
                {
                    return true;
                }

            }
            catch (Exception ex)
            {
                Write_Trace("Main_UI.AdvancedBackup1_IsOFF365_SHAREEnabled: " + ex);
                return true;
            }
        }
        private void NavigatetoMicrosoft365WorkSpace(object sender, EventArgs e)
        {
            try
            {
                WorkspaceLogin("ms365");
                pic_WorkSpaceNavigator.Image = Backup.Properties.Resources.ide_winLHS_c2c_normal;
            }
            catch 
            { 
            
            }
        }
        /// <summary>
        /// Shows the progress panel and clears bShowBckupProgressClicked. Any backup control
        /// raising ShowProgressPanel lands here.
        /// </summary>
        private void backupControl_ShowProgressPanel(object sender, EventArgs e)
        {
			pnl_BkpMainUI_Progress.Visible = true;
            bShowBckupProgressClicked = false;
        }

        /// <summary>
        /// HideProgressPanel from any backup control is handled by calling ShowBackupProgress.
        /// </summary>
        private void backupControl_HideProgressPanel(object sender, EventArgs e)
        {
            ShowBackupProgress();
        }

        /// <summary>
        /// Forwards a schedule change to the TCP client as a RemoteManageSchCommand. The command
        /// carries the current user and profile from UserDetails and the schedule control's current
        /// backup set name. A send failure is traced, and the local schedule data is left as it is.
        /// </summary>
        private void schControl_ScheduleDataChanged(string content, string schdata, string deletedSchData)
        {
            
            try
            {
                GarviNix.TCP.TCPClientWrapper.Instance.SendMessage(new GarviNix.TCP.RemoteManageSchCommand(Client.Utility.UserDetails.GetUserDetailsObj().sUsername,schControl.CurrentBackupsetName,content, Client.Utility.UserDetails.GetUserDetailsObj().sProfilename, schdata, deletedSchData));

            }
            catch (Exception ex)
            {
                Write_Trace("schControl_ScheduleDataChanged: " + ex.Message);
            }
            
        }

        #endregion


        #region "UI Events"
        /// <summary>
        /// To check if the selected path has write permission
        /// </summary>
        /// <param name="strSelectedPath">Path of the selected folder</param>
        public bool CheckForPermission(string strSelectedPath)
        {
            // Returns true only when the drive is ready and the existing folder nearest to the
            // path passes the write check. An empty string returns false. A null path, or one
            // whose first character is not a drive letter, throws inside the try and returns
            // false.
            var oGlbObj = new Client.Utility.GlobalOperation();
            var objUtil = new GarviNix.Utility.Util(oGlbObj.sLogPath, oGlbObj.sEXEPath);
            bool bHasAccess = false;
            string strFolderDrive = "";
            try
            {
                // The drive letter is the first character. A single character such as "D" is taken
                // as the drive itself and expanded to "D:\".
                if (strSelectedPath.Length > 1)
                { strFolderDrive = strSelectedPath.Substring(0, 1); }
                else if (strSelectedPath.Length == 1)
                {
                    strFolderDrive = strSelectedPath;
                    strSelectedPath = strSelectedPath + ":\\";
                }
                else return false;
                var objDriveInfo = new System.IO.DriveInfo(strFolderDrive);
                bHasAccess = objDriveInfo.IsReady;
                // A folder not made yet is made by the restore: the check looks where it will be
                // made, in the nearest folder above it that exists.
                while (!System.IO.Directory.Exists(strSelectedPath) && !string.IsNullOrEmpty(System.IO.Path.GetDirectoryName(strSelectedPath)))
                    strSelectedPath = System.IO.Path.GetDirectoryName(strSelectedPath);
                if (bHasAccess)
                    bHasAccess = objUtil.ChkforWriteAccess_Folder(strSelectedPath);
                return bHasAccess;
            }
            catch (Exception err)
            {
                objUtil.Write_Trace("Error in MainUI.CheckForPermission: " + err.Message);
                return false;
            }
        }

        /// <summary>
        /// The schedule control's upgrade request goes to the same UpgradeAccount flow as the
        /// mobile-only prompt.
        /// </summary>
        private void schControl_SchUpgradeClick()
        {
            UpgradeAccount();

        }

        #endregion

        #region private events
        /// <summary>
        /// Runs when any backup control changes its drive. It relabels the local restore entry,
        /// rebuilds the drive list, reselects the saved portable drive, and refreshes the restore
        /// tree if the local tree is showing.
        /// </summary>
        private void backupControl_SelectedDriveChanged()
        {
            try
            {
                SetLocalDriveinRestoreTree();

                //populate combobox
                string[] diskArray = System.Environment.GetLogicalDrives();
                cmbbox_drivelist.Items.Clear();
                foreach (string diskLetter in diskArray)
                {
                    // Logical drives come back like "C:\"; trimming backslashes and colons leaves
                    // "C", the form the saved value is compared against.
                    cmbbox_drivelist.Items.Add(diskLetter.TrimEnd('\\', ':'));
                }
                string SelectedDrive = "";
                // This read uses the sAppPath copy of PortableDrive. A full value such as "E:\"
                // will not match the single-letter items, so the system drive is selected.
                objUtil.ReadUserProfile(Client.Utility.UserDetails.GetUserDetailsObj().sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PortableDrive", ref SelectedDrive);
                if (string.IsNullOrEmpty(SelectedDrive))
                {
                    SelectedDrive = System.IO.Path.GetPathRoot(System.Environment.SystemDirectory)[0].ToString();
                }
                System.IO.DriveInfo objDrive = new System.IO.DriveInfo(SelectedDrive);
                // IsReady is checked only when the letter is listed, because of the short-circuit.
                // An unready drive falls back to the system drive's letter.
                if (cmbbox_drivelist.Items.Contains(SelectedDrive) && objDrive.IsReady)
                {
                    cmbbox_drivelist.SelectedIndex = cmbbox_drivelist.Items.IndexOf(SelectedDrive);
                }
                else
                {
                    cmbbox_drivelist.SelectedIndex = cmbbox_drivelist.Items.IndexOf(System.IO.Path.GetPathRoot(System.Environment.SystemDirectory)[0].ToString());
                }
                if (IsLocalTreeview)
                {
                    RefreshClickFromRestoreTabHeader(null, null);
                }
            }
            catch (Exception ex)
            {
                Write_Trace("localBackupCtrl_SelectedDriveChanged: " + ex.Message);
            }
        }

        /// <summary>
        /// Builds the text for item 1 of the restore-tree combo from the saved PortableDrive and
        /// PortableNameAndType. A network drive shows its parsed display name; any other drive
        /// shows the letter, for example "E" becomes "[E:\]" after the localized label.
        /// </summary>
        private void SetLocalDriveinRestoreTree()
        {
            string portableDrive = string.Empty;

            Client.Utility.GlobalOperation globalobj = new Client.Utility.GlobalOperation();
            GarviNix.Utility.Util objUtil = new GarviNix.Utility.Util(globalobj.sAppPath, globalobj.sEXEPath, GarviNix.Utility.Util.StripSpecialChars(globalobj.sprofilename));
            try
            {
                objUtil.ReadUserProfile(globalobj.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PortableDrive", ref portableDrive);
                string sPortableDriveType = string.Empty;
                objUtil.ReadUserProfile(globalobj.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PortableNameAndType", ref sPortableDriveType);
                // The drive details are parsed from the raw saved value before the empty-value
                // fallback below, so an empty PortableDrive is parsed as empty.
                GarviNix.Utility.DriveDetails SelectedDriveDetails = GarviNix.Utility.DriveDetails.ParseDriveString(portableDrive, sPortableDriveType);
                if (string.IsNullOrEmpty(portableDrive))
                {
                    portableDrive = System.IO.Path.GetPathRoot(System.Environment.SystemDirectory)[0].ToString();
                }
                string text = string.Empty;
                String strLocLocalDevice = UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_LOCAL_DEVICE");
                if(SelectedDriveDetails.DriveConnectionType == GarviNix.Utility.DriveConnectionType.Network)
                {
                    text = strLocLocalDevice + " [" + SelectedDriveDetails.DisplayName + "]";
                }
                else
                {
                    text = strLocLocalDevice + " [" + portableDrive + ":\\]";
                }
                cmbbox_RestoreTreeType.Items[1] = text;
                cmbbox_RestoreTreeType.Refresh();
            }
            catch (Exception ex)
            {
                Write_Trace("SetLocalDriveinRestoreTree: " + ex.Message);
            }
        }

        /// <summary>
        /// Relabels the local entry each time the list opens, but only while the local tree is not
        /// the one showing.
        /// </summary>
        private void cmbbox_RestoreTreeType_DropDown(object sender, EventArgs e)
        {
            try
            {
                if (!IsLocalTreeview)
                {
                    SetLocalDriveinRestoreTree();
                }
            }
            catch (Exception ex)
            {
                Write_Trace("cmbbox_RestoreTreeType_DropDown: " + ex.Message);
            }
        }
        /// <summary>
        /// Persists whatever text the versions combo holds on every selection change, using the
        /// same folder and file split as the load.
        /// </summary>
        private void cmbbox_AdvBkpVersions_SelectedIndexChanged(object sender, EventArgs e)
        {
            Client.Utility.GlobalOperation globalobj = new Client.Utility.GlobalOperation();
            GarviNix.Utility.Util objUtil = new GarviNix.Utility.Util(globalobj.sAppPath, globalobj.sEXEPath);

            try
            {
                objUtil.WriteUserProfile(globalobj.sAppPath + IBCOMMON, "\\" + IBWINIDRIVEINI, ELMERAIDRIVE, "ServerBackupMaxVer", cmbbox_AdvBkpVersions.Text);
            }
            catch (Exception ex)
            {
                Write_Trace("cmbbox_AdvBkpVersions_SelectedIndexChanged: " + ex.Message);

            }
        }

        /// <summary>
        /// Shared LaunchBackup handler for all three controls. It returns true once the backup has
        /// been dispatched, and false when it is refused or fails. backupLocation is set before any
        /// check, so it is updated even when the launch is refused.
        /// </summary>
        bool localBackupCtrl_LaunchBackup(string sPortableDrive, GarviNix.Utility.Util.BackupControlType backuptype, bool isForcerestart = false)
        {
            var globaloperation = new Client.Utility.GlobalOperation();
            GarviNix.Utility.Util objUtil = new GarviNix.Utility.Util(globaloperation.sAppPath, globaloperation.sEXEPath);
            string chkMsgForBkp = string.Empty;
            backupLocation = sPortableDrive;
            try
            {

                // A mobile-only account always returns false. Answering Yes also opens the upgrade
                // flow.
                if (this.objUtil.CheckforMobileOnlyAcc(globaloperation.sUsername))
                {
                    if (UserControls.MessageBoxForm.Show(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_ACCT_MOBILE_ONLY"), "", UserControls.MessageBoxFormButtons.YesNo) == DialogResult.Yes)
                    {
                        UpgradeAccount();
                        return false;
                    }
                    else
                    {
                        return false;
                    }


                }
                Application.DoEvents();
                if (backuptype == GarviNix.Utility.Util.BackupControlType.OnlineBackup)
                {
                    // With APP_ID "1", online backups always use DEFAULT_BKPSET. Otherwise they
                    // use the set chosen in the online control.
                    if (APP_ID == "1")
                    {
                        m_CurrentBackupSet = DEFAULT_BKPSET ;
                    }
                    else
                    {
                        m_CurrentBackupSet = OnlineBackupControl.BackupSetName;
                    }
                    OnlineBackupControl.ShowProgress = true;
                    bkptype = GarviNix.TCP.BackupType.OnlineBackup;
                    btnBackupNow_Click(this, null);
                }
                else if (backuptype == GarviNix.Utility.Util.BackupControlType.NetworkBackup)
                {
                    m_CurrentBackupSet = MAPPED_DRIVE_BACKUPSET_NAME;
                    NetworkBackupControl.ShowProgress = true;
                    bkptype = GarviNix.TCP.BackupType.NetworkBackup;
                    btnBackupNow_Click(this, null);

                }
                else
                {
                    // A local backup is refused while reindexing is not complete.
                    if (!m_OperComplete.IsReindexingComplete)
                    {
                        UserControls.MessageBoxForm.Show(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_REINDEXINGUNDERWAY"), "");
                        return false;
                    }

                    
                    objUtil.ReadUserProfile(globaloperation.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "BkpDriveDstnMsgShow", ref chkMsgForBkp);
                    // The destination warning appears only when BkpDriveDstnMsgShow is "0" or
                    // empty, and the call is not a forced restart. Any other saved value skips it.
                    if (chkMsgForBkp == "0" || string.IsNullOrEmpty(chkMsgForBkp))
                    {
                        if (!isForcerestart)
                        {

                            var dlgFrmTemp = new UserControls.MessageBoxForm();

                            string strDriveFormat = objUtil.GetDriveFormat(sPortableDrive);
                            // The message is chosen by drive kind: network gives a Wi-Fi warning,
                            // removable gives the standard message, and any other drive gives a
                            // warning message. The FAT32 note is appended when the drive format is
                            // fat32, ignoring case.
                            if (objUtil.PortableDriveType == GarviNix.Utility.DriveConnectionType.Network)
                            {
                                if (strDriveFormat.ToLowerInvariant() == "fat32")
                                {
                                    dlgFrmTemp.SetMessage(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_WIFI_BKP_WARNING") + UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_SELECTEDFORLOCALBKP_FAT32"), strDonotShowAgain);
                                }
                                else
                                {
                                    dlgFrmTemp.SetMessage(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_WIFI_BKP_WARNING"), strDonotShowAgain);
                                }
                            }
                            else
                            {
                                if (objUtil.IsRemovableDrive(sPortableDrive))
                                {
                                    if (strDriveFormat.ToLowerInvariant() == "fat32")
                                    {
                                        dlgFrmTemp.SetMessage(GarviNix.Utility.Util.GetMsg(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_SELECTEDFORLOCALBKP") + UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_SELECTEDFORLOCALBKP_FAT32"), sPortableDrive), strDonotShowAgain);
                                    }
                                    else
                                    {
                                        dlgFrmTemp.SetMessage(GarviNix.Utility.Util.GetMsg(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_SELECTEDFORLOCALBKP"), sPortableDrive), strDonotShowAgain);
                                    }
                                }
                                else
                                {
                                    if (strDriveFormat.ToLowerInvariant() == "fat32")
                                    {
                                        dlgFrmTemp.SetMessage(GarviNix.Utility.Util.GetMsg(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_SELECTEDFORLOCALBKP_WARNING") + UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_SELECTEDFORLOCALBKP_FAT32"), sPortableDrive), strDonotShowAgain);

                                    }
                                    else
                                    {
                                        dlgFrmTemp.SetMessage(GarviNix.Utility.Util.GetMsg(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_SELECTEDFORLOCALBKP_WARNING"), sPortableDrive), strDonotShowAgain);
                                    }
                                }
                            }
                            var res = dlgFrmTemp.ShowDialog();

                            // The don't-show-again checkbox state is saved whatever the answer, so
                            // ticking it and then choosing No still suppresses the next prompt.
                            string chkMsgForBkpDrive = dlgFrmTemp.IsChecked ? "1" : "0";
                            objUtil.WriteUserProfile(globaloperation.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "BkpDriveDstnMsgShow", chkMsgForBkpDrive);
                            // Only No cancels. Any other dialog result goes on to the local
                            // backup.
                            if (res == DialogResult.No)
                            {
                                return false;
                            }
                        }

                    }

                    m_CurrentBackupSet = LOCALBKPSET_NAME;
                    LocalBackupControl.ShowProgress = true;
                    StartLocalBackup();
                }
                return true;
            }
            catch (Exception ex)
            {
                Write_Trace("localBackupCtrl_LaunchLocalBackup: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Starts a local backup through UILocalBackup, given this window's handle. The status and
        /// log events are subscribed before cont_Backup runs, so events raised while it runs reach
        /// this form. IsLocalBackupComplete is cleared and StopBackupTransfer(false) runs first.
        /// Failures are only traced.
        /// </summary>
        private void StartLocalBackup()
        {
            try
            {
                var objUILocalBackup = new Client.ClientEVSOperations.UILocalBackup(Handle.ToInt64(), "");
                objUILocalBackup.LocalBckupStatChngd += m_Backup_LocalBckupStatChngd;
                m_OperComplete.IsLocalBackupComplete = false;

                StopBackupTransfer(false);
                BACKUP_DUMMY_PROGRESS = 0;
                objUILocalBackup.ViewLog += m_Backup_ViewLog;
                objUILocalBackup.cont_Backup();
            }
            catch (Exception ex)
            {
                Write_Trace("Error in StartLocalBackup:" + ex.Message);
            }
        }

        private void m_Backup_LocalBckupStatChngd(string status)
        {

        }

        /// <summary>
        /// Raised by the local backup started in StartLocalBackup, and opens the log view.
        /// </summary>
        private void m_Backup_ViewLog()
        {
            ShowLog();
        }
        #endregion
    }

}
