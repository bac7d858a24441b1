/*
 * Runs the restore-tab controls of the main window, paints its background and handles moving,
 * closing and the exit prompt. Picking the restore tree type fills the drive list, or the device
 * list on a dedup server, and then builds the remote tree on a new thread. The chosen drive is
 * stored as PortableDrive in a profile INI and sent to the agent over TCP. ApplicationExit checks
 * in order: reindexing, manual backup/restore/disk-image runs for the current profile, the
 * vmwrst.txt and sqlrst.txt marker files, and finally a quit prompt that can be turned off. The
 * running-state flags, m_OperComplete and the profile values are shared across these handlers.
 */
namespace Client.Forms
{
    using AdvanceBackup;
    using Backup.Controls;
    using Backup.Forms;
    using Backup.Properties;
    using Client.TreeViews;
    using Client.Utility;
    using GarviNix.TCP;
    using GarviNix.Utility;
    using Microsoft.Win32;
    using System;
    using System.Diagnostics;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.IO;
    using System.Management;
    using System.Text;
    using System.Threading;
    using System.Windows.Forms;
    using UserControls;
    using UserControls.Utility;

    public partial class Main_UI : System.Windows.Forms.Form
    {
        /// <summary>
        /// Stores a newly picked drive and tells the agent, but only when it differs from the
        /// stored PortableDrive. Combo items and the stored value are both bare letters, so they
        /// compare directly. For example, SystemDirectory "C:\Windows\system32" gives Substring
        /// "C:", which TrimEnd turns into "C".
        /// </summary>
        private void Cmbbox_drivelist_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Returns when no item is selected, so the combo can be cleared or set to -1 without
            // doing anything.
            if (cmbbox_drivelist.SelectedItem == null)
                return;
            string sCurDrive = "";
            objUtil.ReadUserProfile(UserDetails.GetUserDetailsObj().sAppPath + this.IBCOMMON + "\\", this.IBWINIDRIVEINI, this.ELMERAIDRIVE, "PortableDrive", ref sCurDrive);
            string sSelectedBackupDrive = cmbbox_drivelist.SelectedItem.ToString();
            //One time Upgrade path is required when DefaultPortableDrive (same as Install drive) is empty (no need to move to actual PortableDrive run for other customers)
            if (sCurDrive == "")
            {
                // With no stored drive, the system drive letter counts as the current one. Picking
                // that same drive then writes nothing and sends nothing.
                sCurDrive = Environment.SystemDirectory.Substring(0, 2).TrimEnd('\\', ':');
            }
            if (sCurDrive != sSelectedBackupDrive)
            {
                DriveInfo di = new DriveInfo(sSelectedBackupDrive);

                // A drive that is not ready is refused and the stored one is selected again. That
                // re-selection runs this handler again, but it now matches sCurDrive and exits. If
                // sCurDrive is not in the list, IndexOf gives -1, SelectedItem becomes null and
                // the handler returns at the null check.
                if (!(di.IsReady))
                {
                    MessageBoxForm.Show(string.Format(LocalizationUtility.GetLocalizedMessage("MSG_SELECT_DRIVE_NOT_CONNECTED"), di.Name), "", MessageBoxFormButtons.OK);
                    cmbbox_drivelist.SelectedIndex = cmbbox_drivelist.Items.IndexOf(sCurDrive);
                    return;
                }
                // Writes to the INI under sAppPath + IBCOMMON before the local backup control and
                // the agent are updated. Anything that reads PortableDrive afterwards sees the new
                // letter.
                objUtil.WriteUserProfile(UserDetails.GetUserDetailsObj().sAppPath + this.IBCOMMON + "\\", this.IBWINIDRIVEINI, this.ELMERAIDRIVE, "PortableDrive", sSelectedBackupDrive);
                LocalBackupControl.UpdateLocalBackupLocationFromRestore(sSelectedBackupDrive);
                //notify agent only;no need to notify Backup as it gets reloaded again on tab change
                TCPClient tcp = TCPClientWrapper.Instance;
                TCPCommand command = new TCPCommand(Commands.UPDATE_PORTABLE_DRIVE, sSelectedBackupDrive);
                // Marked not profile-specific, so the command carries only the drive letter as a
                // global setting.
                command.IsProfileSpecific = false;
                tcp.SendMessage(command);
            }
        }

        /// <summary>
        /// Switches the restore view between the local drive tree (also used for rsync users) and
        /// the account tree. It rearranges icons and labels for each mode, then rebuilds the remote
        /// tree in the background. Exceptions are only traced, so a failure can leave the layout
        /// half changed.
        /// </summary>
        private void cmbbox_RestoreTreeType_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (UserDetails.GetUserDetailsObj().bPrivateCloud) pic_Snapshots.Visible = false;
                // While a restore runs, only one of the two progress panels shows: the main one
                // hides when the restore panel is visible and shows otherwise.
                if (panelRestoreProg.Visible && bRestoreIsRunning) pnl_MainUI_ProgRest.Visible = false;
                else if (bRestoreIsRunning && !panelRestoreProg.Visible) pnl_MainUI_ProgRest.Visible = true;

                // On a dedup server the device list is cleared and the remote tree disabled until
                // GetDeviceList(false) fills the list again.
                if (UtilDedup.Instance.IsDedupServer)
                {
                    cmbbox_DeviceList.Items.Clear();
                    this.TreeView_Remote.m_treeViewAdv.Enabled = false;
                    if (IsLocalTreeview)
                    {
                        pic_Snapshots.Hide();
                    } else {
                        pic_Refresh.Show();
                        pictTreeViewShare.Show();
                        pic_Delete.Show();
                        pic_Snapshots.Show();
                        pic_Trash.Show();
                        label_Restore_SelectDevice.Show();
                        Restore_selectdrive.Hide();
                        cmbbox_drivelist.Hide();
                    }
                    GetDeviceList(false);
                }
                else
                    pic_Snapshots.Hide();

                if (IsLocalTreeview || UserDetails.GetUserDetailsObj().bIsRsyncUser)
                {
                    strResourceValue = LocalizationUtility.GetLocalizationString("LBL_MAINUI_SEARCHPORTABLE");
                    strResourceValue = ((string.IsNullOrEmpty(strResourceValue)) ? "Search your Device" : strResourceValue);
                    SearchBar.m_RoundTextbox.Text = strResourceValue;
                    pic_Trash.Visible = false;
                    this.cmbbox_drivelist.Visible = true;
                    // GetLogicalDrives returns roots like "D:\". Trimming '\' and ':' leaves "D",
                    // the same form stored as PortableDrive.
                    string[] drives = Environment.GetLogicalDrives();
                    cmbbox_drivelist.Items.Clear();
                    foreach (string drive in drives)
                        cmbbox_drivelist.Items.Add(drive.TrimEnd('\\', ':'));

                    string sCurDrive = "";
                    objUtil.ReadUserProfile(UserDetails.GetUserDetailsObj().sAppPath + this.IBCOMMON + "\\", this.IBWINIDRIVEINI, this.ELMERAIDRIVE, "PortableDrive", ref sCurDrive);
                    if (string.IsNullOrEmpty(sCurDrive))
                    {
                        // Path.GetPathRoot gives "C:\" for a system directory on C, and [0] takes
                        // the letter "C".
                        sCurDrive = Path.GetPathRoot(Environment.SystemDirectory)[0].ToString();
                    }

                    DriveInfo drv = new DriveInfo(sCurDrive);
                    // Setting SelectedIndex here raises Cmbbox_drivelist_SelectedIndexChanged.
                    // Worked case: the stored drive is "E" and it is not ready, so "C" is
                    // selected. That handler reads "E", sees a mismatch, finds C ready and saves
                    // "C" as the new PortableDrive.
                    if (this.cmbbox_drivelist.Items.Contains(sCurDrive) && drv.IsReady)
                    {
                        this.cmbbox_drivelist.SelectedIndex = this.cmbbox_drivelist.Items.IndexOf(sCurDrive);
                    }
                    else
                    {
                        this.cmbbox_drivelist.SelectedIndex = this.cmbbox_drivelist.Items.IndexOf(Path.GetPathRoot(Environment.SystemDirectory)[0].ToString());
                    }
                    Restore_selectdrive.Visible = true;
                    pictTreeViewShare.Visible = false;
                    // Refresh sits 20 px left of Delete. With a 24 px wide refresh icon, its Left
                    // becomes 75 - 24 - 20 = 31.
                    pic_Delete.Left = 75;
                    pic_Refresh.Left = pic_Delete.Left - pic_Refresh.Width - 20;
                    pic_RestoreSch.Hide();
                    label_Restore_SelectDevice.Visible = false;
                    this.pnl_RestoreIcons.Location = new Point(this.pnl_BlueStrip.Width - this.pnl_RestoreIcons.Width, 5);
                    // The local branch passes false and the account branch passes true.
                    AddRemoveVerColumn(false);
                    // DoEvents lets the rearranged controls repaint before the tree is rebuilt.
                    Application.DoEvents();
                }
                else
                {
                    Application.DoEvents();
                    // While reindexing is still running, the account view needs the user to stop
                    // it first. Yes writes "2" into terminate_reindex.txt under the current user's
                    // IDTEMP folder and marks reindexing complete. No shows the processing
                    // overlay, disables the drive combo and returns without starting the tree
                    // build.
                    if (!m_OperComplete.IsReindexingComplete)
                    {
                        GlobalOperation g = new GlobalOperation();
                        GarviNix.Utility.Util objUtility = new GarviNix.Utility.Util(g.sLogPath, g.sEXEPath);
                        if (MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_STOPREINDEXING"), "", MessageBoxFormButtons.YesNo) == DialogResult.Yes)
                        {
                            objUtility.WriteFile(g.sAppPath + GarviNix.Utility.Util.CurrentUser(objUtility.APPDATA_PATH) + "\\IDTEMP\\", "terminate_reindex.txt", "2", System.Text.Encoding.Unicode);
                            m_OperComplete.IsReindexingComplete = true;
                        }
                        else
                        {
                            ShowProcessing(true, LocalizationUtility.GetLocalizedMessage("MSG_REINDEX_DB"));
                            cmbbox_drivelist.Enabled = false;
                            return;
                        }
                    }
                    strResourceValue = LocalizationUtility.GetLocalizationString("LBL_MAINUI_SEARCHACCOUNT");
                    strResourceValue = ((string.IsNullOrEmpty(strResourceValue)) ? "Search your account" : strResourceValue);
                    SearchBar.m_RoundTextbox.Text = strResourceValue;
                    pic_Trash.Visible = (!IsLocalTreeview);
                    this.pictTreeViewShare.Visible = true;
                    this.cmbbox_drivelist.Visible = false;
                    Restore_selectdrive.Visible = false;

                    // These fixed pixel offsets lay out the account-mode icon row. Trash is placed
                    // 10 px to the right of the snapshots icon.
                    this.pic_Trash.Left = this.pic_Snapshots.Right + 10;
                    pictTreeViewShare.Left = 88;
                    pic_Refresh.Left = 17;
                    pic_Delete.Left = 51;//24 rotation images are with width = 20;10 + 24 + 10 + 7;
                    pnl_RestoreIcons.Left = 412;
                    // The schedule icon shows only when IDRIVEAPPLICATION is 4. Otherwise a dedup
                    // server shows the select-device label.
                    if (UserDetails.IDRIVEAPPLICATION == 4)
                    {
                        pic_RestoreSch.Show();
                        this.pnl_RestoreIcons.Left = pnl_BlueStrip.Width - pnl_RestoreIcons.Width - 173;
                        this.pnl_RestoreSch.Location = new Point(this.pnl_BlueStrip.Width - (this.pnl_RestoreSch.Width + 15) - pictHelp.Width, 5);
                    }
                    else if (UtilDedup.Instance.IsDedupServer)
                    {
                        label_Restore_SelectDevice.Visible = true;
                    }
                    // This assignment runs on every account-mode path, so the icons panel always
                    // ends up 5 px right of the device list, whatever Left was set above.
                    this.pnl_RestoreIcons.Location = new Point(this.pnl_DeviceList.Right + 5, 5);
                    AddRemoveVerColumn(true);
                    Application.DoEvents();
                }
                label5.Hide();
                pictureBox33.Hide();
                Application.DoEvents();
                // InitializeRemoteTree runs on a new thread that is started and never joined, so
                // this handler returns while the tree is still loading.
                new Thread(() => {
                    InitializeRemoteTree();
                }).Start();
            }
            catch (Exception err) {
                Write_Trace("cmbbox_RestoreTreeType_SelectedIndexChanged: " + err.Message);
            }
        }

        private void BackupCtrl_LaunchSchedulerScreen(string item)
        {
            try
            {
                // Opens the scheduler tab with the given backup set added to its combo. The back
                // button moves onto the blue strip at x = 10, level with the header.
                tab_MainTabCntrl.SelectedTab = tab_MainTabCntrl.TabPages["Schtabpage"];
                schControl.AddBackupsetToSchCmbbox(item);
                this.pic_Back.Parent = pnl_BlueStrip;
                Point p1 = this.PointToScreen(pic_Back.Location);
                p1 = pnl_BlueStrip.PointToClient(p1);
                this.pic_Back.Location = new Point(1 * 10, this.lbl_Header.Top);
                pic_Back.Visible = true;
                // Records the tab the user came from, set here to the backup tab.
                sFromTabPage = "Backuptabpage";
                pic_Back.BringToFront();
            }
            catch (Exception Ex)
            {
                Write_Trace("localBackupCtrl_LaunchSchedulerScreen: " + Ex.Message);
            }
        }
        
        /// <summary>
        /// Paints the near-white client area and a blue left bar as wide as the tab header plus 2
        /// px. It adds a vertical gradient over that bar's top part down to the tab control's Top,
        /// and a grey separator at y = 65 from the bar's edge to the right edge.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            try
            {
                Rectangle winRect = new Rectangle(0, 0, ClientSize.Width, ClientSize.Height);
                Rectangle bottomBorderRect = new Rectangle(0, this.Height - 1, this.Width, 1);
                Rectangle leftBorderRect = new Rectangle(0, 0, 1, this.Height);
                Rectangle topBorderRect = new Rectangle(0, 0, this.Width, 1);
                Rectangle rightBorderRect = new Rectangle(this.Width - 1, 0, 1, this.Height);

                // FillRectangle runs only for a non-empty area, so a minimized or collapsed client
                // size skips the fill.
                if (winRect.Width > 0 && winRect.Height > 0)
                {
                    SolidBrush sb = new SolidBrush(Color.FromArgb(251, 253, 254));
                    e.Graphics.FillRectangle(sb, winRect);
                }
                SolidBrush myBrush = new SolidBrush(Color.FromArgb(120, 150, 166));
                if (!m_WindowMaximized)
                {
                    // The resize grip appears only when the window is not maximized. It sits 16 px
                    // from the right and 39 px from the bottom, measured from the form's outer
                    // size.
                    e.Graphics.DrawImage(Resources.ide_main_dragresize, this.Width - Resources.ide_main_dragresize.Width - 16, this.Height - Resources.ide_main_dragresize.Height - 39, Resources.ide_main_dragresize.Width, Resources.ide_main_dragresize.Height);
                }
                int imgWidth = this.Width;
                int textWidth = lbl_UserName.Left;

                Rectangle barRect = new Rectangle(0, 0, tab_MainTabCntrl.HeaderWidth + 2, ClientSize.Height);
                if (barRect.Width > 0 && barRect.Height > 0)
                {
                    SolidBrush sb2 = new SolidBrush(Color.FromArgb(0, 113, 188));
                    e.Graphics.FillRectangle(sb2, barRect);
                }

                Color c1 = Color.FromArgb(0, 94, 156);
                Color c2 = Color.FromArgb(0, 113, 188);

                Rectangle gradientRectangle =
                   new Rectangle(0, 1, tab_MainTabCntrl.HeaderWidth + 2, tab_MainTabCntrl.Top);
                // The 90-degree angle makes the gradient run top to bottom, from the darker c1 to
                // the bar colour c2.
                LinearGradientBrush gradientBrush =
                   new LinearGradientBrush(gradientRectangle, c1, c2, 90F, true);
                e.Graphics.FillRectangle(gradientBrush, gradientRectangle);
                

                e.Graphics.DrawLine(new Pen(Color.FromArgb(163, 175, 185)), tab_MainTabCntrl.HeaderWidth + 2, 65, this.Width, 65);
            }
            catch (Exception e1)
            {
                // Any paint error is traced, and the remaining drawing steps of that pass are
                // skipped.
                Write_Trace("OnPaintBackground: " + e1.Message);
            }
        }

        private void Createline(int top)
        {
            // Draws the same grey separator as OnPaintBackground at a chosen y. It uses
            // CreateGraphics outside the paint cycle, so the next repaint of that area erases the
            // line.
            CreateGraphics().DrawLine(new Pen(Color.FromArgb(163, 175, 185)), tab_MainTabCntrl.HeaderWidth + 2, top, this.Width, top);
        }

        private void MenuItem_Move(object sender, EventArgs e)
        {
            // Starts a keyboard/menu move: it sets bMove and puts the pointer near the top centre
            // of the form. For a form at x = 100 with width 800, the pointer goes to x = 500, 10
            // px below the top.
            bMove = true;
            this.Cursor = Cursors.SizeAll;
            Cursor.Position = new Point(this.Location.X + this.Width / 2, this.Location.Y + 10);
        }

        // Handle Move
        private void Main_UI_Move(object sender, System.EventArgs e)
        {
            // Keeps the disk-image panel above other controls while the form moves. Stale tooltips
            // are cleared.
            if (this.DiskImageDynamicPanel.Visible)
            {
                DiskImageDynamicPanel.BringToFront();
            }
            toolTips.RemoveAll();
            FormMove();
        }

        // Handle Move
        private void FormMove()
        {
            try
            {
                // Shows the move cursor only while bMoveFlag is set. The tab control is
                // invalidated so its header repaints at the new position.
                if (bMoveFlag)
                    this.Cursor = Cursors.SizeAll;
                tab_MainTabCntrl.Invalidate();
            }
            catch (Exception e)
            {
                Write_Trace("FormMove: " + e.Message);
            }
        }

        private void pic_Close_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Close runs the form's normal closing events. If it throws, the catch ends the
                // process.
                Close();
            }
            catch (Exception e1)
            {
                Write_Trace("pic_Close_Click: " + e1.Message);
                // process will be killed when the close action fails
                Process.GetCurrentProcess().Kill();
            }
        }

        /// <summary>
        /// Returns true once the app has been closed (or the process killed) and false when the
        /// user keeps it open. The reindexing question comes first, so No there leaves every other
        /// check unasked.
        /// </summary>
        private bool ApplicationExit()
        {
            GlobalOperation objOper = new GlobalOperation();
            GarviNix.Utility.Util objUtility = new GarviNix.Utility.Util(objOper.sLogPath, objOper.sEXEPath, GarviNix.Utility.Util.StripSpecialChars(objOper.sprofilename));
            string msgString = string.Empty;
            try
            {
                Application.DoEvents();
                if (!m_OperComplete.IsReindexingComplete)
                {
                    if (MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_STOPREINDEXING"), "", MessageBoxFormButtons.YesNo) == DialogResult.Yes)
                    {
                        objUtility.WriteFile(objOper.sAppPath + GarviNix.Utility.Util.CurrentUser(objUtility.APPDATA_PATH) + "\\IDTEMP\\", "terminate_reindex.txt", "2", System.Text.Encoding.Unicode);
                        m_OperComplete.IsReindexingComplete = true;
                    }
                    else
                        return false;
                }

                // A running scheduled backup skips this whole prompt. Otherwise the prompt applies
                // when a manual backup or manual restore runs, or the local backup is incomplete.
                if (!bSchBackupIsRunning && (((bBackupIsRunning && !bSchBackupIsRunning) || (bRestoreIsRunning && !bSchRestoreIsRunning)) || !m_OperComplete.IsLocalBackupComplete))
                {
                    // Prompts only when the running backup or restore belongs to the current
                    // profile, or a disk-image operation runs. In other cases the code falls
                    // through to the marker-file checks.
                    if (bckuprunningforprofile == objOper.sprofilename || restrunningforprofile == objOper.sprofilename || diskImageForm.DiskImageControl.bDiskImageRunning != DiskImageOpType.None)
                    {
                        string sRestOpStr = String.Empty;
                        // Builds the operation label shown in the warning. For example, a manual
                        // backup plus a manual restore gives MSG_BKP + " / " + MSG_RESTORE. A lone
                        // disk-image backup gives MSG_DISK_IMAGE + " " + MSG_BKP.
                        if (((bBackupIsRunning && !bSchBackupIsRunning) || !m_OperComplete.IsLocalBackupComplete) && bRestoreIsRunning && !bSchRestoreIsRunning)
                        {
                            sRestOpStr = LocalizationUtility.GetLocalizedMessage("MSG_BKP") + " / " + LocalizationUtility.GetLocalizedMessage("MSG_RESTORE");
                        }
                        else if ((diskImageForm.DiskImageControl.bDiskImageRunning != DiskImageOpType.None) && (diskImageForm.DiskImageControl.bDiskImageRunning == DiskImageOpType.Backup) && bRestoreIsRunning && !bSchRestoreIsRunning)
                        {
                            sRestOpStr = LocalizationUtility.GetLocalizedMessage("MSG_DISK_IMAGE") + " " + LocalizationUtility.GetLocalizedMessage("MSG_BKP") + " / " + LocalizationUtility.GetLocalizedMessage("MSG_RESTORE");
                        }
                        else
                        {
                            if (((bBackupIsRunning && !bSchBackupIsRunning) || (!m_OperComplete.IsLocalBackupComplete)) && (diskImageForm.DiskImageControl.bDiskImageRunning != DiskImageOpType.None) && (diskImageForm.DiskImageControl.bDiskImageRunning == DiskImageOpType.Restore))
                            {
                                sRestOpStr = LocalizationUtility.GetLocalizedMessage("MSG_BKP") + " / " + LocalizationUtility.GetLocalizedMessage("MSG_DISK_IMAGE") + " " + LocalizationUtility.GetLocalizedMessage("MSG_RESTORE");
                            }
                            else
                            {
                                if (((bBackupIsRunning && !bSchBackupIsRunning) || (!m_OperComplete.IsLocalBackupComplete))) sRestOpStr = LocalizationUtility.GetLocalizedMessage("MSG_BKP");
                                else
                                {
                                    if ((diskImageForm.DiskImageControl.bDiskImageRunning != DiskImageOpType.None) && (diskImageForm.DiskImageControl.bDiskImageRunning == DiskImageOpType.Backup))
                                    {
                                        sRestOpStr = LocalizationUtility.GetLocalizedMessage("MSG_DISK_IMAGE") + " " + LocalizationUtility.GetLocalizedMessage("MSG_BKP");
                                    }
                                    else
                                    {
                                        if ((diskImageForm.DiskImageControl.bDiskImageRunning != DiskImageOpType.None) && (diskImageForm.DiskImageControl.bDiskImageRunning == DiskImageOpType.Restore))
                                        {
                                            sRestOpStr = LocalizationUtility.GetLocalizedMessage("MSG_DISK_IMAGE") + " " + LocalizationUtility.GetLocalizedMessage("MSG_RESTORE");
                                        }
                                        else
                                        {
                                            if (bRestoreIsRunning && !bSchRestoreIsRunning)
                                            {
                                                sRestOpStr = LocalizationUtility.GetLocalizedMessage("MSG_RESTORE");
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        msgString = LocalizationUtility.GetLocalizedMessage("MSG_APPCLOSEWARNING");
                        if (File.Exists(objOper.sLogPath + IBCOMMON + "\\vmwrst.txt"))
                        {
                            msgString += "\n\n" + "[VMware restore operation is in progress, closing the application will cancel the VMware restore]";
                        }
                        // The label fills the {0} slot of MSG_APPCLOSEWARNING. When vmwrst.txt
                        // exists, an extra bracketed notice is appended first.
                        DialogResult res = MessageBoxForm.Show(string.Format(msgString, sRestOpStr), GarviNix.Utility.Util.ProductName, MessageBoxFormButtons.YesNoCancel);
                        // No stops each current-profile operation and ends the marker-file restore
                        // before closing. Yes closes and leaves the operations running. Cancel
                        // keeps the app open.
                        if (res == DialogResult.No)
                        {
                            if (bckuprunningforprofile == objOper.sprofilename)
                            {
                                StopBackupTransfer(true);
                                BackupEnd();
                            }

                            if (restrunningforprofile == objOper.sprofilename)
                            {
                                StopRestoreTransfer(true);
                                RestoreEnd();
                            }

                            if (diskImageForm.DiskImageControl.bDiskImageRunning != DiskImageOpType.None)
                            {
                                // Writes "3" to sch_term_diskimg.txt in the log path before
                                // DiskImageEnd runs.
                                objUtility.WriteintoUTF8file(objOper.sLogPath, "sch_term_diskimg.txt", "3", true);
                                DiskImageEnd();
                            }
                            if (File.Exists(objOper.sLogPath + IBCOMMON + "\\vmwrst.txt"))
                            {
                                EndVMwareRestore(objOper);
                            }
                        }
                        if (res != DialogResult.Cancel)
                        {
                            if (res == DialogResult.Yes)
                            {
                                // if scenario is yes and backup is to be stopped as per user choice then backup control in client indicates the current running operation to launch backup logs
                                if ((bBackupIsRunning && !bSchBackupIsRunning) || (bRestoreIsRunning && !bSchRestoreIsRunning) || (!m_OperComplete.IsLocalBackupComplete && !OnlineBackupControl.ScheduleBkpRunning) || diskImageForm.DiskImageControl.bDiskImageRunning != DiskImageOpType.None)
                                {
                                    // Sends the agent "MSG_BCKUPRESTRUNNING:" plus the operation
                                    // label.
                                    TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.BCREXIT_LAUNCHLOGS, "MSG_BCKUPRESTRUNNING" + ":" + sRestOpStr));
                                }
                                // Even on Yes, the vmwrst.txt restore is ended when
                                // advancedBackup1 reports a restore in progress.
                                if (advancedBackup1.IsRestoreInProgress && File.Exists(objOper.sLogPath + IBCOMMON + "\\vmwrst.txt"))
                                {
                                    EndVMwareRestore(objOper);
                                }
                            }
                            ApplicationClose();
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }

                // On Yes this calls ApplicationClose but does not return. Control continues to the
                // sqlrst.txt check and then to the quit prompt.
                if (File.Exists(objOper.sLogPath + IBCOMMON + "\\vmwrst.txt"))
                {
                    msgString = "VMware restore operation is in progress. Would you like to close the application?" + "\n\n" + "[VMware restore operation will be cancelled]";
                    if (MessageBoxForm.Show(msgString, GarviNix.Utility.Util.ProductName, MessageBoxFormButtons.YesNo) == DialogResult.Yes)
                    {
                        EndVMwareRestore(objOper);
                        ApplicationClose();
                    }
                    else
                        return false;
                }

                if (File.Exists(objOper.sLogPath + IBCOMMON + "\\sqlrst.txt"))
                {
                    msgString = "SQL Server restore operation is in progress. Would you like to close the application?" + "\n\n" + "[SQL Server restore operation will be cancelled]";
                    if (MessageBoxForm.Show(msgString, GarviNix.Utility.Util.ProductName, MessageBoxFormButtons.YesNo) == DialogResult.Yes)
                    {
                        EndSQLRestore(objOper);
                        ApplicationClose();
                    }
                    else
                        return false;
                }

                string windowName = "";
                // An APPCLOSEMSG value of "1" skips the quit prompt. This INI is under sLogPath +
                // IBCOMMON, not the sAppPath path used for PortableDrive.
                objUtility.ReadUserProfile(objOper.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "APPCLOSEMSG", ref windowName);
                if (windowName.Trim() != "1")
                {
                    MessageBoxForm frm = new MessageBoxForm();
                    frm.SetMessage(LocalizationUtility.GetLocalizedMessage("MSG_LIKE_QUIT_APP"), strDonotShowAgain);
                    DialogResult result = frm.ShowDialog();
                    // The "do not show again" state is saved every time the prompt appears, even
                    // when the user answers No.
                    string sAppCloseMsg = (frm.IsChecked) ? "1" : "0";
                    objUtility.WriteUserProfile(objOper.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "APPCLOSEMSG", sAppCloseMsg);
                    if (result == DialogResult.No)
                        return false;
                }
                ApplicationClose();
                return true;
            }
            catch (Exception e1)
            {
                // Any error during exit is traced and the process is killed instead of being left
                // half closed.
                Write_Trace("ApplicationExit(): " + e1.Message + e1.ToString());
                Process.GetCurrentProcess().Kill();
                return true;
            }
        }

        /// <summary>
        /// When sqlrst.txt exists, calls IsExeRunning with true for id_sqlbackup.exe. It then
        /// creates an empty sqlrstcancel.txt next to the marker. Errors are only traced.
        /// </summary>
        private void EndSQLRestore(GlobalOperation objOper)
        {
            try
            {
                if (File.Exists(objOper.sLogPath + IBCOMMON + "\\sqlrst.txt"))
                {
                    string processname = "id_sqlbackup.exe";
                    GarviNix.Utility.Util.IsExeRunning(processname, true);

                    File.WriteAllText(objOper.sLogPath + IBCOMMON + "\\sqlrstcancel.txt", "");
                }
            }
            catch (Exception e)
            {
                Write_Trace("Main_UI.EndSQLRestore: " + e.Message.ToString());
            }
        }

        private void EndVMwareRestore(GlobalOperation objOper)
        {
            try
            {
                if (File.Exists(objOper.sLogPath + IBCOMMON + "\\vmwrst.txt"))
                {
                    string vmwrst = string.Empty;
                    objUtil.Read_File(objOper.sLogPath + IBCOMMON + "\\", "vmwrst.txt", Encoding.Unicode, ref vmwrst);
                    GarviNix.Utility.Util.DeleteFileEx(objOper.sLogPath + IBCOMMON + "\\vmwrst.txt");

                    string[] strarray = vmwrst.Trim().Split(new char[1] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
                    // With fewer than two lines nothing is logged. The marker has already been
                    // deleted by this point.
                    if (strarray.Length >= 2)
                    {
                        // Convert.ToInt64 throws on non-numeric text. The catch traces it, and the
                        // IsExeRunning calls below are then skipped.
                        DateTime backuptime = new DateTime(Convert.ToInt64(strarray[0]));
                        string vmfile = strarray[1];

                        if (strarray.Length >= 3)
                        {
                            for (int p = 2; p <= strarray.Length - 1; p++)
                            {
                                objUtil.Write_Log(String.Format("\\{0}\\{1}\\{2}\\{3}", GarviNix.Utility.Util.CurrentUser(objOper.sLogPath), "Session", "Restore", vmfile), strarray[p], 0);
                            }
                        }
                        objUtil.Write_Log(String.Format("\\{0}\\{1}\\{2}\\{3}", GarviNix.Utility.Util.CurrentUser(objOper.sLogPath), "Session", "Restore", vmfile), "VMware restore operation cancelled by user.", 2);
                        objUtil.WriteToXMLFile(backuptime, DateTime.Now.ToLocalTime(), GarviNix.Utility.Util.CurrentUser(objOper.sLogPath), vmfile, 0, (strarray.Length - 2) / 2, 0, 0, 0, "VMware restore", "string", true);
                    }
                }
                // These run whenever no exception occurs, whether or not the marker existed.
                GarviNix.Utility.Util.IsExeRunning("vmdisk.exe", true);
                GarviNix.Utility.Util.IsExeRunning("vmdisk6.5.exe", true);
            }
            catch (Exception e)
            {
                Write_Trace("Main_UI.EndVMwareRestore: " + e.Message.ToString());
            }
        }

        /// <summary>
        /// Asks whether to stop the current profile's backup and restore. Yes stops whichever of
        /// them belongs to that profile and returns true, even if neither does. No or an error
        /// returns false.
        /// </summary>
        private bool BackupRestoreTerminationMsg()
        {
            try
            {
                    if (MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_STOPBACKUPRESTORE"), "", MessageBoxFormButtons.YesNo) == DialogResult.Yes)
                    {
                        if (bckuprunningforprofile == UserDetails.GetUserDetailsObj().sProfilename)
                        {
                            StopBackupTransfer(true);
                            BackupEnd();
                        }

                        if (restrunningforprofile == UserDetails.GetUserDetailsObj().sProfilename)
                        {
                            StopRestoreTransfer(true);
                            RestoreEnd();
                        }
                        return true;
                    }
                    else
                        return false;
            }
            catch (Exception e1)
            {
                Write_Trace("BackupRestoreTerminationMsg: " + e1.Message);
                return false;
            }
        }
    }
}
