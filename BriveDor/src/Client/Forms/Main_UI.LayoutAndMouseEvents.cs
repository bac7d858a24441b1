/*
 * Keeps the main form's layout in step with its state and routes its mouse and timer events. A
 * relocation timer stacks the progress panels around the tab control and the schedule panels, and
 * other timers refresh the MPC label, the restore destination panel and rsync quota. Many click
 * handlers end in CloseDisconnectForm, which commits the MPC text box, hides a disconnect login
 * window and resets abort reasons in the shared INI. The window is dragged through MouseMove
 * handlers that use the moving flag and the m_iWindowPosX/Y offsets, and FormMouseUp ends the
 * drag. The tab Selecting handler checks login state, unsaved settings, mobile-only accounts and
 * running operations, and m_OperComplete's flags gate several of these paths.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;

using Client.Utility;
using Client.ClientEVSOperations;

using Sync;
using UserControls;
using UserControls.Utility;
using GarviNix.Utility;
using AppResource = GarviNix.AppResource;

namespace Client.Forms
{
    public partial class Main_UI : Form
    {
        /// <summary>
        /// Does nothing unless a backup or restore progress flag is set or the disk image panel is
        /// visible. It then repositions the progress panels on every tick, and the layout is chosen
        /// by UserDetails.IDRIVEAPPLICATION: values 1 and 4 stack the panels downward from the tab
        /// headers, value 2 (with the switch panel showing) stacks them upward from that switch,
        /// and any other value stacks them upward from the next-schedule panel.
        /// </summary>
        private void timer_PanelRelocation_Tick(System.Object sender, System.EventArgs e)
        {
            if ((bBackupShowProgreesPanel || bRestoreShowProgreesPanel || pnl_DiskImgProgress.Visible))
            {
                // Both panels are raised above sibling controls that share their area; raising the
                // restore panel second leaves it topmost where the two overlap.
                pnl_BkpMainUI_Progress.BringToFront();
                pnl_MainUI_ProgRest.BringToFront();

                if (UserDetails.IDRIVEAPPLICATION == 1 || UserDetails.IDRIVEAPPLICATION == 4)
                {

                    if (!pnl_BkpMainUI_Progress.Visible)
                    {
                        // The base offset is the last tab's height times the page count plus the
                        // tab control's top. With tabs 40 px tall, 4 pages and the control at 60,
                        // the restore panel goes to 40*4+60+20 = 240.
                        pnl_MainUI_ProgRest.Top = ((tab_MainTabCntrl.LastTabBounds.Height * tab_MainTabCntrl.TabPages.Count) + tab_MainTabCntrl.Top) + 20;

                    }
                    else
                    {
                        // With the backup panel showing, it takes the base offset plus 15, and the
                        // restore panel tucks 5 px up into the backup panel's bottom edge.
                        pnl_BkpMainUI_Progress.Top = ((tab_MainTabCntrl.LastTabBounds.Height * tab_MainTabCntrl.TabPages.Count) + tab_MainTabCntrl.Top) + 15;
                        pnl_MainUI_ProgRest.Top = pnl_BkpMainUI_Progress.Bottom - 5;
                    }

                    if (pnl_DiskImgProgress.Visible)
                    {
                        // The disk image panel sits 10 px below the restore panel when that panel
                        // shows. Otherwise it sits 10 px above pic_DiskImage, so it does not
                        // depend on the restore panel's stale position.
                        if (pnl_MainUI_ProgRest.Visible)
                        {
                            pnl_DiskImgProgress.Top = pnl_MainUI_ProgRest.Bottom + 10;
                        }
                        else
                        {
                            pnl_DiskImgProgress.Top = pic_DiskImage.Top - pnl_DiskImgProgress.Height - 10;
                        }
                    }

                    // The next-schedule panel hides while the restore panel reaches below its top.
                    // Any other case shows it again, unless a scheduled backup or restore is
                    // running, so it reappears on a later tick once the overlap ends.
                    if (pnl_MainUI_ProgRest.Visible && pnl_MainUI_ProgRest.Bottom > pnl_NextSchTime.Top)
                        pnl_NextSchTime.Hide();
                    else
                        if (!bSchBackupIsRunning && !bSchRestoreIsRunning)
                        pnl_NextSchTime.Show();

                    // The scheduled backup panel is hidden on the same kind of overlap, but this
                    // handler never shows it again.
                    if (pnl_SchBackup.Visible && pnl_MainUI_ProgRest.Visible && pnl_MainUI_ProgRest.Bottom > pnl_SchBackup.Top)
                        pnl_SchBackup.Hide();
                }
                else if (UserDetails.IDRIVEAPPLICATION == 2 && pnl_BackupSyncSwitch.Visible)
                {
                    // Panels stack upward from the switch with 10 px gaps. With the switch at 400,
                    // a restore panel 50 tall and a backup panel 60 tall, the restore panel's top
                    // is 340 and the backup panel's top is 270.
                    pnl_MainUI_ProgRest.Top = pnl_BackupSyncSwitch.Top - pnl_MainUI_ProgRest.Height - 10;
                    pnl_BkpMainUI_Progress.Top = pnl_MainUI_ProgRest.Top - pnl_BkpMainUI_Progress.Height - 10;
                }
                else
                {
                    // Same upward stacking, but anchored 30 px above the next-schedule panel
                    // instead of 10.
                    pnl_MainUI_ProgRest.Top = pnl_NextSchTime.Top - pnl_MainUI_ProgRest.Height - 30;
                    pnl_BkpMainUI_Progress.Top = pnl_MainUI_ProgRest.Top - pnl_BkpMainUI_Progress.Height - 10;
                }

                // The panels move over the tab control, so it is repainted so that no traces of
                // their old positions remain.
                tab_MainTabCntrl.Invalidate();
            }
        }

        private void pnl_VersionHistory_Resize(object sender, EventArgs e)
        {
            // The label and the list keep a 9 px margin from the panel's width, the list fills the
            // height left under the label, and the close picture stays pinned 5 px from the right
            // edge.
            lblVersionFileName.Width = pnl_VersionHistory.Width - 9;
            listview_VersionHistory.Width = pnl_VersionHistory.Width - 9;
            listview_VersionHistory.Height = pnl_VersionHistory.Height - lblVersionFileName.Height;
            pict_CloseVerHistory.Left = pnl_VersionHistory.Width - pict_CloseVerHistory.Width - 5;
        }

        /// <summary>
        /// For rsync users the DB status is fetched anew on every hover. A status of "1" gives a
        /// hand cursor and the storage-used tooltip and hides the alert picture. Any other status
        /// gives a wait cursor and the MSG_CAL_QUOTA tooltip and shows the alert. Non-rsync users
        /// always get the storage-used tooltip. The tooltip is set on lbl_Quota, not on the
        /// progress bar that raised the event.
        /// </summary>
        private void prgs_Quota_MouseHover(object sender, EventArgs e)
        {
            try
            {
                if (UserDetails.GetUserDetailsObj().bIsRsyncUser)
                {
                    string sDBStatus = string.Empty;
                    int sDbDate = 0;
                    Clientutil objClientUtil = new Clientutil();
                    objClientUtil.GetDBStatusAndDate(UserDetails.GetUserDetailsObj().sUsername, ref sDBStatus, ref sDbDate);
                    if (sDBStatus == "1")
                    {
                        lbl_Quota.Cursor = System.Windows.Forms.Cursors.Hand;
                        toolTips.SetToolTip(lbl_Quota, AppResource.ToolTips.GetLocalizationString("TT_TOTSTORAGESPACEUSED"));
                        pic_QuotaAlert.Visible = false;
                    }
                    else
                    {
                        lbl_Quota.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                        toolTips.SetToolTip(lbl_Quota, AppResource.ToolTips.GetLocalizationString("MSG_CAL_QUOTA"));
                        pic_QuotaAlert.Visible = true;
                    }
                }
                else
                {
                    toolTips.SetToolTip(lbl_Quota, AppResource.ToolTips.GetLocalizationString("TT_TOTSTORAGESPACEUSED"));
                    pic_QuotaAlert.Visible = false;
                }
            }
            catch (Exception err)
            {
                // Any failure, such as in the DB status lookup, is only traced; the cursor and
                // tooltips keep whatever they were set to before the failure.
                Write_Trace("prgs_Quota_MouseHover: " + err.ToString());
            }
        }

        /// <summary>
        /// Any mouse button opens help. The address is Util.HelpURL followed by the HelpDefaultLink
        /// resource, and nothing is launched unless both are non-empty. There is no try block, so a
        /// failure to start the process reaches the caller.
        /// </summary>
        private void Labels_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (!string.IsNullOrEmpty(AppResource.ResourceDictionary.Resources.GetResource("HelpDefaultLink")) && !string.IsNullOrEmpty(Util.HelpURL))
            {
                Process browserWindow = new Process();
                browserWindow.StartInfo.FileName = (Util.HelpURL + AppResource.ResourceDictionary.Resources.GetResource("HelpDefaultLink"));
                browserWindow.Start();
            }
        }

        /// <summary>
        /// Same status-driven logic as prgs_Quota_MouseHover. This version also puts the same
        /// tooltip on lblSubAcc, so both labels always show matching text.
        /// </summary>
        private void lbl_Quota_MouseHover(object sender, EventArgs e)
        {
            try
            {
                if (UserDetails.GetUserDetailsObj().bIsRsyncUser)
                {
                    string sDBStatus = string.Empty;
                    int sDbDate = 0;
                    Clientutil objClientUtil = new Clientutil();
                    objClientUtil.GetDBStatusAndDate(UserDetails.GetUserDetailsObj().sUsername, ref sDBStatus, ref sDbDate);
                    if (sDBStatus == "1")
                    {
                        lbl_Quota.Cursor = System.Windows.Forms.Cursors.Hand;
                        toolTips.SetToolTip(lbl_Quota, AppResource.ToolTips.GetLocalizationString("TT_TOTSTORAGESPACEUSED"));
                        toolTips.SetToolTip(lblSubAcc, AppResource.ToolTips.GetLocalizationString("TT_TOTSTORAGESPACEUSED"));
                        pic_QuotaAlert.Visible = false;
                    }
                    else
                    {
                        lbl_Quota.Cursor = Cursors.WaitCursor;
                        toolTips.SetToolTip(lbl_Quota, AppResource.ToolTips.GetLocalizationString("MSG_CAL_QUOTA"));
                        toolTips.SetToolTip(lblSubAcc, AppResource.ToolTips.GetLocalizationString("MSG_CAL_QUOTA"));
                        pic_QuotaAlert.Visible = true;
                    }
                }
                else
                {
                    pic_QuotaAlert.Visible = false;
                    toolTips.SetToolTip(lbl_Quota, AppResource.ToolTips.GetLocalizationString("TT_TOTSTORAGESPACEUSED"));
                    toolTips.SetToolTip(lblSubAcc, AppResource.ToolTips.GetLocalizationString("TT_TOTSTORAGESPACEUSED"));
                }
            }
            catch (Exception err)
            {
                Write_Trace("lbl_Quota_MouseHover: " + err.ToString());
            }
        }

        private void txtbox_RestoreDestination_MouseHover(object sender, EventArgs e)
        {
            // The tooltip repeats the full path, which helps when AlignRstDestinationPnl has
            // narrowed the box and the text is clipped.
            toolTips.SetToolTip(txtbox_RestoreDestination, txtbox_RestoreDestination.Text);
        }

        private void pic_Back_MouseHover(object sender, System.EventArgs e)
        {
            toolTips.SetToolTip(pic_Back, AppResource.ToolTips.GetLocalizationString("TT_BACK"));
        }

        /// <summary>
        /// Reads the PLAN, USPACEBYTES and TQUOTA entries from the user's server INI under the log
        /// path, IBCOMMON and user name folder. Empty values are replaced with "0" before
        /// conversion. With parseable values the upgrade button is enabled and true is returned.
        /// Text that Convert.ToInt64 rejects (FormatException or OverflowException) lands in the
        /// catch, which also returns true but leaves the button as it was.
        /// </summary>
        public bool IsShowUpgrade()
        {
            string sDataQuotaType = "";
            string sServerQuota = "";
            string sMaxUserQuota = "";
            try
            {
                GlobalOperation lclGlobalOperation = new GlobalOperation();
                Util objUtil = new Util(lclGlobalOperation.sLogPath, lclGlobalOperation.sEXEPath);
                objUtil.ReadUserProfile(lclGlobalOperation.sLogPath + IBCOMMON + "\\" + lclGlobalOperation.sUsername + "\\", IBWINSERVERINI, ELMERAIDRIVE, "PLAN", ref sDataQuotaType);
                objUtil.ReadUserProfile(lclGlobalOperation.sLogPath + IBCOMMON + "\\" + lclGlobalOperation.sUsername + "\\", IBWINSERVERINI, ELMERAIDRIVE, "USPACEBYTES", ref sServerQuota);
                objUtil.ReadUserProfile(lclGlobalOperation.sLogPath + IBCOMMON + "\\" + lclGlobalOperation.sUsername + "\\", IBWINSERVERINI, ELMERAIDRIVE, "TQUOTA", ref sMaxUserQuota);

                // Without these defaults, a missing INI entry would make Convert.ToInt64 throw on
                // the empty string.
                if (sServerQuota == "") sServerQuota = "0";
                if (sMaxUserQuota == "") sMaxUserQuota = "0";

                Int64 sValueQuotaServer = Convert.ToInt64(sServerQuota);
                Int64 sMaxQuotaUserServer = Convert.ToInt64(sMaxUserQuota);
                {
                    btnUpgrade_Mainfrm.Enabled = true;
                    return true;
                }
            }
            catch (Exception)
            {
                return true;
            }
        }

        private void timer_BkpElapsed_Tick(object sender, EventArgs e)
        {
        }

        private void timer_RstElapsed_Tick(object sender, EventArgs e)
        {
        }

        private void Main_UI_Click(object sender, EventArgs e)
        {
            // Clicking the form's own surface dismisses the disconnect window and commits any MPC
            // edit, like the other click handlers below.
            CloseDisconnectForm();
        }

        private void SearchBar_Click(object sender, EventArgs e)
        {
            CloseDisconnectForm();
        }

        private void tab_MainTabCntrl_Click(object sender, EventArgs e)
        {
            // Clearing this flag stops the Selecting handler's early return for tab 0 from
            // carrying over to later tab changes. Removing all tooltips drops tooltips tied to the
            // page being left.
            bDiskImageClicked4BackClick = false;
            CloseDisconnectForm();
            toolTips.RemoveAll();
        }

        private void pic_Logo_MouseHover(object sender, EventArgs e)
        {
            // The cursor is set on the whole form, not on the logo; MouseLeave puts the arrow
            // back.
            this.Cursor = Cursors.Hand;
        }

        private void pic_Logo_MouseLeave(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Arrow;
        }

        private void pic_Logo_Click(object sender, EventArgs e)
        {
            try
            {
                // The logo link opens only for non-cobranded builds whose LogoClickLink resource
                // is non-empty. If the resource lookup or the process start fails, the catch
                // traces the message and CloseDisconnectForm is skipped for that click.
                if (!Util.IsCoBrandProduct && (AppResource.ResourceDictionary.Resources.GetResource("LogoClickLink").Length > 0))
                {
                    System.Diagnostics.Process browser = new System.Diagnostics.Process();
                    browser.StartInfo.FileName = (AppResource.ResourceDictionary.Resources.GetResource("LogoClickLink"));
                    browser.Start();
                }

                CloseDisconnectForm();
            }
            catch (Exception ex)
            {
                Write_Trace("pic_Logo_Click: " + ex.Message);
            }
        }

        /// <summary>
        /// Turns the MPC edit box back into a label. The name is trimmed and upper-cased, so "
        /// office-pc " becomes "OFFICE-PC", and an empty box falls back to the machine name. The
        /// box text is read before the visibility check, but it is only used when the box is
        /// visible.
        /// </summary>
        private void HideMPCTextBox()
        {
            string TextBoxMPCValue = textBox_MPC.Text.Trim().ToUpper();
            try
            {
                if (!textBox_MPC.Visible) return;

                if (TextBoxMPCValue == "")
                    TextBoxMPCValue = System.Environment.MachineName.ToUpper();

                strResourceValue = LocalizationUtility.GetLocalizationString("MSG_APPCONFIGUREDTOBACKUP");
                // The built-in English template stands in when the localized
                // MSG_APPCONFIGUREDTOBACKUP entry is missing or empty; Util.GetMsg fills the {0}
                // placeholder with the name.
                strResourceValue = String.IsNullOrEmpty(strResourceValue) ? "Application is configured to backup to '{0}' folder in your account." : strResourceValue;

                lbl_MPC.Text = Util.GetMsg(strResourceValue, TextBoxMPCValue);
                lbl_MPC.AutoSize = true;
                // A height of 0 leaves the height unbounded, so the label wraps and grows only
                // downward. Its width is capped so that it ends before the backup button, with
                // room for the edit icon and 10 px. With the button at 500, the label at 20 and a
                // 16 px icon, the cap is 454.
                lbl_MPC.MaximumSize = new Size((btnBackupNow_Mainfrm.Left - lbl_MPC.Left) - pictEditMPC.Width - 10, 0);
                // The edit icon follows the label's new right edge 1 px away; this must run after
                // AutoSize has resized the label.
                pictEditMPC.Left = lbl_MPC.Right + 1;
                textBox_MPC.Hide();
                // Clears any balloon warnings that were raised while the name was being edited.
                toolTipBalloon.RemoveAll();
            }
            catch (Exception ex)
            {
                Write_Trace("HideMPCTextBox: " + ex.Message);
            }
        }

        /// <summary>
        /// Shared reaction to clicks across the form. In order, it commits the MPC edit, hides the
        /// login form if it is showing the disconnect window, resets both abort reasons to "0" in
        /// the shared INI under the log path and IBCOMMON, and hides the backup and schedule visual
        /// images. The backup image is left alone while the backup tab is selected. The
        /// GlobalOperation and Util objects are built outside the try, so failures there reach the
        /// caller. Failures inside the try are swallowed silently and skip the remaining steps.
        /// </summary>
        private void CloseDisconnectForm()
        {
            GlobalOperation lclGlobalOperation = new GlobalOperation();
            Util objUtil = new Util(lclGlobalOperation.sLogPath, lclGlobalOperation.sEXEPath);
            try
            {
                if (textBox_MPC.Visible)
                    HideMPCTextBox();

                // The window type is compared in lower case, so "Disconnect" and "DISCONNECT" both
                // match.
                if (frmLogin.Visible && frmLogin.g_strWindowType.ToLowerInvariant() == "disconnect")
                {
                    frmLogin.Hide();
                }

                // These abort reasons go to the shared INI in the IBCOMMON folder, not to a
                // per-user folder.
                objUtil.WriteUserProfile(lclGlobalOperation.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "ABORT_REASON_backup", "0");
                objUtil.WriteUserProfile(lclGlobalOperation.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "ABORT_REASON_restore", "0");
                if (tab_MainTabCntrl.SelectedTab != Backuptabpage)
                    ShowHideVisualImg(false, "Backup", false);

                if (!bShowRestoreDemo)
                    bShowRestoreDemo = false;
                ShowHideVisualImg(false, "Schedule", false);

            }
            catch
            {
            }
        }

        private void Backuptabpage_Click(object sender, EventArgs e)
        {
            CloseDisconnectForm();
        }

        private void lbl_BlueStrip_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            CloseDisconnectForm();
        }

        private void txtbox_RestoreDestination_Click(object sender, EventArgs e)
        {
            CloseDisconnectForm();
        }

        private void panelRestoreProg_Click(object sender, EventArgs e)
        {
            CloseDisconnectForm();
        }

        private void schControl_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            CloseDisconnectForm();
        }

        private void Main_UI_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            FormMouseUp();
        }

        /// <summary>
        /// Ends any window drag started through FormMouseDown by clearing all three movement flags.
        /// This is why both the form and lbl_Maximize call it on mouse-up.
        /// </summary>
        private void FormMouseUp()
        {
            this.Cursor = Cursors.Arrow;
            bMoveFlag = false;
            bMove = false;
            moving = false;
        }

        /// <summary>
        /// Moves the window only while the left button is held, the window is not maximized and
        /// moving is set. The form shifts by the pointer's client offset from m_iWindowPosX/Y.
        /// Grabbing at (100,10) and moving to (130,15) in client coordinates moves the form 30 px
        /// right and 5 px down.
        /// </summary>
        private void Main_UI_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Left && !(m_WindowMaximized) && moving)
            {
                // bMoveFlag records that an actual move happened during this drag, as opposed to a
                // plain press and release.
                bMoveFlag = true;
                this.Location = new Point((this.Location.X - m_iWindowPosX) + e.X, (this.Location.Y - m_iWindowPosY) + e.Y);
            }
        }

        private void lbl_Maximize_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // A double-click on the title label toggles between maximized and normal, as with a
            // standard caption bar.
            MaxMinWindow();
        }

        private void maximizemenuItem_Click(object sender, EventArgs e)
        {
            // The menu item reuses the picture's click handler and passes its own sender and
            // arguments through unchanged.
            pic_Maximize_Click(sender, e);
        }

        private void closemenuItem_Click(object sender, EventArgs e)
        {
            pic_Close_Click(sender, e);
        }

        private void minimizemenuItem_Click(object sender, EventArgs e)
        {
            pic_Minimize_Click(sender, e);
        }

        private void lbl_Maximize_MouseDown(object sender, MouseEventArgs e)
        {
            // Pressing on the title label starts a drag through FormMouseDown; the MouseMove and
            // MouseUp handlers below complete it.
            FormMouseDown(e);
        }

        private void lbl_Maximize_Move(object sender, EventArgs e)
        {

        }

        private void lbl_Maximize_MouseUp(object sender, MouseEventArgs e)
        {
            FormMouseUp();
        }

        private void lbl_Maximize_MouseMove(object sender, MouseEventArgs e)
        {
            // Same drag arithmetic as Main_UI_MouseMove, for presses that start on the title
            // label.
            if (e.Button == System.Windows.Forms.MouseButtons.Left && !m_WindowMaximized && moving)
            {
                bMoveFlag = true;
                Location = new Point((Location.X - m_iWindowPosX) + e.X, (Location.Y - m_iWindowPosY) + e.Y);
            }
            // FormMove runs on every mouse move over the label, whether or not a drag is in
            // progress.
            FormMove();
        }

        /// <summary>
        /// Pixels taken from the restore destination box by the last overlap fix; 0 means no shrink
        /// is pending.
        /// </summary>
        private int iRstDestTxtShrink = 0;
        /// <summary>
        /// The box's width right after that shrink, used to tell whether something else has resized
        /// the box since.
        /// </summary>
        private int iRstDestTxtShrunkWidth = 0;

        private void AvoidSearchPanelOverlap()
        {

        }

        private void pnl_RestoreDestSelect_SizeChanged(object sender, EventArgs e)
        {
            // A change in the destination panel's size can create or remove the overlap with the
            // search panel, so the alignment is redone.
            AlignRstDestinationPnl();
        }

        /// <summary>
        /// this function hanldes the overlap between search and Restore Destination Panel.
        /// </summary>
        private void AlignRstDestinationPnl()
        {
            try
            {
                // The earlier shrink is undone only while the box keeps the width it left; a resize
                // that set the width afresh since then has already undone it.
                if (iRstDestTxtShrink > 0 && txtbox_RestoreDestination.Width == iRstDestTxtShrunkWidth)
                {
                    txtbox_RestoreDestination.Width += iRstDestTxtShrink;
                    btnRestoreLocal.Location = new Point(txtbox_RestoreDestination.Right + 5, btnRestoreLocal.Top);
                }
                // Cleared on every call, so a shrink is undone at most once, even when the width
                // check above skipped the restore.
                iRstDestTxtShrink = 0;
                if (pnl_SearchPage.Visible)
                {
                    if (pnl_RestoreDestSelect.Right > pnl_SearchPage.Left)
                    {
                        // The text box shrinks by the overlap. With the panel's right at 620 and
                        // the search panel's left at 600, it loses 20 px. The earlier shrink is
                        // undone above before each call applies the current one.
                        iRstDestTxtShrink = (pnl_RestoreDestSelect.Right - (pnl_SearchPage.Left));
                        txtbox_RestoreDestination.Width -= iRstDestTxtShrink;
                        // Records the post-shrink width; the next call restores only if the box
                        // still has exactly this width.
                        iRstDestTxtShrunkWidth = txtbox_RestoreDestination.Width;
                        // The local restore button follows the box's new right edge with a 5 px
                        // gap.
                        btnRestoreLocal.Location = new Point(txtbox_RestoreDestination.Right + 5, btnRestoreLocal.Top);
                    }
                }
            }
            catch (Exception ex)
            {
                Write_Trace("AlignRstDestinationPnl: " + ex.Message);
            }
        }

        private void pnl_SearchPage_VisibleChanged(object sender, EventArgs e)
        {
            // Showing or hiding the search panel adds or removes the overlap, so the alignment is
            // redone.
            AlignRstDestinationPnl();
        }

        private void txtbox_RestoreDestination_Resize(object sender, EventArgs e)
        {
            // DoEvents processes pending window messages while the box resizes, so other event
            // handlers can run before this handler returns.
            Application.DoEvents();
        }

        /// <summary>
        /// Starts archive cleanup through OnlineBackupControl when no backup is running; otherwise
        /// it shows the backup-underway message and does nothing else. Errors are traced through a
        /// Util built for this call.
        /// </summary>
        private void SyncButtonClick()
        {
            GlobalOperation lclGlobalOperation = new GlobalOperation();
            Util objUtil = new Util(lclGlobalOperation.sLogPath, lclGlobalOperation.sEXEPath);
            try
            {
                if (!bBackupIsRunning)
                {
                    OnlineBackupControl.PerformArchiveCleanup();
                }
                else
                {
                    UserControls.MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_BKPUNDERWAY"), string.Empty, MessageBoxFormButtons.Ok);
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in label6_Click, Reason: " + ex.ToString());
            }
        }

        /// <summary>
        /// Opens the sync delete screen, but only when no backup is running and
        /// m_OperComplete.IsSyncComplete is set; if the flag is clear, nothing happens and no
        /// message is shown. Modes 1 and 4 use SyncDeleteForm, and every other mode uses
        /// frm_PortableSyncDelete, stored in frmSyncPortableDelete.
        /// </summary>
        private void SelArchiveClick()
        {
            GlobalOperation lclGlobalOperation = new GlobalOperation();
            Util objUtil = new Util(lclGlobalOperation.sLogPath, lclGlobalOperation.sEXEPath);
            try
            {
                if (!bBackupIsRunning)
                {
                    GlobalOperation ObjGlobalOper = new GlobalOperation();
                    List<string> FomsName = new List<string>();
                    // Application.OpenForms looks the form up by its Name. If no open form is
                    // named Main_UI, objFrm is null and the Handle access below throws, which the
                    // catch traces.
                    Main_UI objFrm = (Main_UI)Application.OpenForms["Main_UI"];
                    if (m_OperComplete.IsSyncComplete)
                    {

                        if (UserDetails.IDRIVEAPPLICATION == 1 || UserDetails.IDRIVEAPPLICATION == 4)
                        {
                            SyncDeleteForm deleteSelected = new SyncDeleteForm();
                            // SetParent makes the new form a child window of the main form, so it
                            // is shown inside the main window.
                            SetParent(deleteSelected.Handle, objFrm.Handle);
                            // The flag is cleared before the screen opens, so a repeated call
                            // while it stays false opens no second screen.
                            m_OperComplete.IsSyncComplete = false;
                            deleteSelected.ShowSyncScreen("syncmessage");
                            deleteSelected.Show();
                        }
                        else
                        {
                            frmSyncPortableDelete = new frm_PortableSyncDelete();
                            SetParent(frmSyncPortableDelete.Handle, objFrm.Handle);
                            m_OperComplete.IsSyncComplete = false;
                            frmSyncPortableDelete.ShowSyncScreen("syncmessage");
                            frmSyncPortableDelete.Show();
                        }

                    }
                }
                else
                {
                    UserControls.MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_BKPUNDERWAY"), string.Empty, MessageBoxFormButtons.Ok);
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in SelArchiveClick, Reason: " + ex.ToString());
            }
        }

        private void label6_MouseUp(object sender, MouseEventArgs e)
        {
            try
            {
                // Only a left-button release starts cleanup, and any exception is swallowed.
                if (e.Button == System.Windows.Forms.MouseButtons.Left)
                {
                    SyncButtonClick();
                }
            }
            catch
            {
            }
        }

        private void pictureBox10_MouseUp(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.Button == System.Windows.Forms.MouseButtons.Left)
                {
                    SyncButtonClick();
                }
            }
            catch
            {
            }
        }

        private void timer_Demo_Tick(object sender, EventArgs e)
        {
            // Before login the timer keeps ticking without doing anything. On the first tick after
            // login it hides every demo visual image, including OnlineBackupControl's, and then
            // stops itself.
            if (UserDetails.GetUserDetailsObj().bLogedin)
            {
                ShowHideVisualImg(false, "backup", false);
                ShowHideVisualImg(false, "restore", false);
                ShowHideVisualImg(false, "schedule", false);
                OnlineBackupControl.ShowHideVisualImg(false);
                timer_Demo.Enabled = false;
            }
        }

        private void pic_RefreshTooltip_Click(object sender, EventArgs e)
        {
            pic_RefreshTooltip.Hide();
        }

        /// <summary>
        /// Returns the height the label needs to show all its text wrapped at its current client
        /// width: the measured text height, raised to at least one font height, plus the vertical
        /// padding. Text that wraps to three 15 px lines, with 2 px padding above and below, gives
        /// 45 + 4 = 49.
        /// </summary>
        public int CalcLabelHeight(Label lbl)
        {
            Size szProposed = new Size(lbl.ClientSize.Width, int.MaxValue);
            // The proposed height is int.MaxValue so only the width limits the layout. WordBreak
            // wraps at that width, and TextBoxControl measures the way a text box lays out text.
            szProposed = TextRenderer.MeasureText(lbl.Text, lbl.Font, szProposed,
                                                TextFormatFlags.WordBreak |
                                                TextFormatFlags.TextBoxControl);
            int nMinHeight = szProposed.Height;
            // Use at least the height of the font
            if (nMinHeight < lbl.Font.Height)
                nMinHeight = lbl.Font.Height;
            // Add the required padding:
            nMinHeight += lbl.Padding.Vertical;
            return nMinHeight;
        }

        /// <summary>
        /// Sets up the backup location label. In modes 2 and 3 the label shows a path built from
        /// the selected drive letter and UserDetails.strPortablePath, so "E" and "Backup" give
        /// E:\Backup\. In other modes the MIRROR entry of the user's server INI, read under the app
        /// path, decides between the backup location panel and the mirror name label with pnl_Sync.
        /// </summary>
        private void DisplayMPCname()
        {
            GlobalOperation lclGlobalOperation = new GlobalOperation();
            Util objUtil = new Util(lclGlobalOperation.sAppPath, lclGlobalOperation.sEXEPath);
            string sMirrorPath = "";
            try
            {
                if (UserDetails.IDRIVEAPPLICATION == 2 || UserDetails.IDRIVEAPPLICATION == 3)
                {
                    sMirrorPath = cmbbox_PortableDrive.Text + ":\\" + UserDetails.strPortablePath + "\\";
                    if (sMirrorPath == "")
                        sMirrorPath = System.Environment.MachineName.ToUpper();

                    if (sMirrorPath != "")
                    {
                        strResourceValue = LocalizationUtility.GetLocalizationString("MSG_BACKUPPATH");
                        strResourceValue = String.IsNullOrEmpty(strResourceValue) ? "Backup path '{0}'" : strResourceValue;

                        lbl_MPC.Text = Util.GetMsg(strResourceValue, sMirrorPath);
                        // The label is given a fixed 285 px width before measuring, so
                        // CalcLabelHeight wraps the path at that width.
                        lbl_MPC.Size = new Size(285, 35);
                        lbl_MPC.Height = CalcLabelHeight(lbl_MPC);
                        // A height over 20 px means the path wrapped, so the label is lifted to
                        // the drive selector's top to make room for the extra lines.
                        if (lbl_MPC.Height > 20)
                            lbl_MPC.Top = pnl_SelectDrive.Top;
                    }
                    else
                        lbl_MPC.Hide();
                }
                else
                {
                    string sMirrorPathExist = "";
                    objUtil.ReadUserProfile(lclGlobalOperation.sAppPath + IBCOMMON + "\\" + lclGlobalOperation.sUsername + "\\", IBWINSERVERINI, ELMERAIDRIVE, "MIRROR", ref sMirrorPathExist);
                    // A MIRROR value of "0" (after trimming) hides the mirror label, edit box and
                    // icon and the sync panel, sets _NoMirrorPath, and shows the backup location
                    // panel when the multiple-backupset picture is visible.
                    if (sMirrorPathExist.Trim() == "0")
                    {
                        if (pic_MultipleBackupset.Visible)
                            pnl_BackupLocation.Visible = true;
                        lbl_MPC.Visible = false;
                        textBox_MPC.Visible = false;
                        pictEditMPC.Visible = false;
                        bDonotLoadAgain = false;
                        _NoMirrorPath = true;
                        pnl_Sync.Visible = false;
                    }
                    else
                    {
                        pnl_BackupLocation.Visible = false;
                        if (pic_MultipleBackupset.Visible)
                            pictEditMPC.Visible = false;
                        bDonotLoadAgain = false;
                        _NoMirrorPath = false;

                        // The sync panel is shown only on the backup tab, with online backup
                        // selected and the search list hidden; otherwise its visibility is left as
                        // it was.
                        if (tab_MainTabCntrl.SelectedTab == Backuptabpage && !listView_Search.Visible && rdbOnlineBackup.Checked)
                        {
                            pnl_Sync.Visible = true;
                            // pnl_Sync sits 5 px from the top of the blue strip, just left of the
                            // help icon with a 15 px gap. With a 900 px strip, a 120 px panel and
                            // a 20 px help icon, x = 900 - 135 - 20 = 745.
                            pnl_Sync.Location = new Point(pnl_BlueStrip.Width - (pnl_Sync.Width + 15) - pictHelp.Width, 5);
                        }
                    }

                    // The label text is built from GetCompName. The label is hidden while the
                    // multiple-backupset panel shows or IsNoMirrorPath() holds, and the edit icon
                    // is hidden on both branches.
                    if (sMirrorPathExist != "0")
                    {
                        sMirrorPath = objUtil.GetCompName(lclGlobalOperation.sUsername);
                        string sStrMsg = LocalizationUtility.GetLocalizationString("LBL_MAINUI_APP_CONFIGURED_TO_BACKUP"); 
                        sStrMsg = string.IsNullOrEmpty(sStrMsg) ? "Application is configured to backup to '{0}' folder in your account." : sStrMsg;

                        lbl_MPC.Text = Util.GetMsg(sStrMsg, sMirrorPath);
                        if (pnl_MultelmeRaset.Visible || IsNoMirrorPath())
                        {
                            lbl_MPC.Hide();
                            pictEditMPC.Hide();
                        }
                        else
                        {
                            pictEditMPC.Hide();
                        }
                        pictEditMPC.Top = lbl_MPC.Top;
                        // The icon is placed against the label even while hidden, so it sits in
                        // the right spot if shown later.
                        pictEditMPC.Left = lbl_MPC.Right + 1;
                    }
                }
            }
            catch (Exception ex)
            {
                Write_Trace("DisplayMPCname: " + ex.Message);
            }
        }

        /// <summary>
        /// Does nothing while any of the eleven m_OperComplete operations is still running, so the
        /// panel does not change under an active operation. Otherwise it reads RESTORELOC from the
        /// shared INI. A value of "1" hides the destination panel and clears bShowRestoreLoc. Any
        /// other value sets bShowRestoreLoc and shows the panel, unless
        /// restore-to-original-location is checked. Exceptions are swallowed.
        /// </summary>
        public void ShowHideRestoreLoc()
        {
            try
            {
                if (!m_OperComplete.IsSearchComplete || !m_OperComplete.IsAuthlistComplete || !m_OperComplete.IsDeleteComplete ||
                        !m_OperComplete.IsReindexingComplete ||
                        !m_OperComplete.IsSnapshotsComplete || !m_OperComplete.IsVersionHistryComplete ||
                        !m_OperComplete.IsGetFldSizeComplete || !m_OperComplete.IsMTOComplete || !m_OperComplete.IsRenameComplete
                        || !m_OperComplete.IsGetPropertiesComplete || !m_OperComplete.IsRestoreFileWriteComplete)
                {
                    return;
                }
                string strRestoreLocEnbl = "";
                GlobalOperation objOper = new GlobalOperation();
                Util objUtil = new Util(objOper.sLogPath, objOper.sEXEPath);
                this.lbl_NotSelected.Hide();

                objUtil.ReadUserProfile(objOper.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "RESTORELOC", ref strRestoreLocEnbl);
                if (strRestoreLocEnbl.Trim() == "1")
                {
                    bShowRestoreLoc = false;
                    pnl_RestoreDestSelect.Hide();
                }
                else
                {
                    bShowRestoreLoc = true;
                    if (!chkRestoreOrigLoc.Checked)
                        pnl_RestoreDestSelect.Show();
                }
            }
            catch
            {
            }
        }

        private void timer_MPCDisplay_Tick(object sender, System.EventArgs e)
        {
            // The MPC label is refreshed only in modes 1 and 4 and only after login. The restore
            // location check runs on every tick, and rsync users also get their quota refreshed
            // from file.
            if (UserDetails.IDRIVEAPPLICATION == 1 || UserDetails.IDRIVEAPPLICATION == 4)
            {
                if (UserDetails.GetUserDetailsObj().bLogedin)
                    DisplayMPCname();
            }
            ShowHideRestoreLoc();
            if (UserDetails.GetUserDetailsObj().bIsRsyncUser)
            {
                EVSGetQuota objGetQuota = new EVSGetQuota();
                objGetQuota.RSyncQuotaDisplay("QuotaFromFile", string.Empty);
            }
        }

        /// <summary>
        /// Only a left-button release starts archive cleanup. For rsync users whose ENCON INI entry
        /// is "1", the MSG_AC_ENC message is shown and cleanup stops. While reindexing runs, a
        /// message is shown instead. Otherwise SyncButtonClick runs, which also refuses while a
        /// backup runs. Any exception is swallowed.
        /// </summary>
        private void pic_ArchiveCleanup_MouseUp(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.Button == System.Windows.Forms.MouseButtons.Left)
                {
                    if (UserDetails.GetUserDetailsObj().bIsRsyncUser)
                    {
                        string szEnc = string.Empty;
                        GlobalOperation lclGlobalOperation = new GlobalOperation();
                        Util objUtil = new Util(lclGlobalOperation.sAppPath, lclGlobalOperation.sEXEPath);
                        objUtil.ReadUserProfile(lclGlobalOperation.sLogPath + IBCOMMON + "\\" + lclGlobalOperation.sUsername + "\\", IBWINSERVERINI, ELMERAIDRIVE, "ENCON", ref szEnc);
                        if (szEnc == "1")
                        {
                            UserControls.MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_AC_ENC"), string.Empty, MessageBoxFormButtons.Ok);
                            return;
                        }
                    }

                    if (!m_OperComplete.IsReindexingComplete)
                    {
                        UserControls.MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_REINDEXINGUNDERWAY"), string.Empty, MessageBoxFormButtons.Ok);
                    }
                    else
                    {
                        SyncButtonClick();
                    }
                }
            }
            catch
            {
            }
        }

        private void pic_ArchiveCleanup_MouseHover(object sender, EventArgs e)
        {

        }
        private void listView_Search_MouseMove(object sender, MouseEventArgs e)
        {
            // The list's cursor is a wait cursor while a search is running; it is checked again on
            // every mouse move.
            if (m_OperComplete.IsSearchComplete)
            {
                listView_Search.Cursor = Cursors.Default;
            }
            else
            {
                listView_Search.Cursor = Cursors.WaitCursor;
            }
        }

        /// <summary>
        /// Asks about unsaved changes in the settings control and then the schedule control. For
        /// each, Yes saves and No drops the changed flag without saving, so the prompt is not
        /// repeated. A failed settings save or an invalid schedule email sets e.Cancel and returns
        /// before any later check. The caller learns of this only through e.Cancel. Exceptions are
        /// swallowed.
        /// </summary>
        private void CheckForSaveChanges(TabControlCancelEventArgs e)
        {
            try
            {
                if (settingsControl.bSettingsChanged)
                {
                    DialogResult result1 = UserControls.MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_SETTINGS_CHANGED"), Util.ProductName, MessageBoxFormButtons.YesNo);

                    if (result1 == DialogResult.Yes)
                    {

                        if (settingsControl.SaveSettings())
                        {
                            // The save-changes confirmation is shown only after SaveSettings
                            // reports success.
                            DisplaySaveChangesPopup(true);
                        }
                        else
                        {
                            e.Cancel = true;
                            return;
                        }
                    }
                    else
                    {
                        settingsControl.bSettingsChanged = false;
                    }

                }

                if (schControl.bSettingsChanged)
                {
                    DialogResult result1 = UserControls.MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_SETTINGS_CHANGED"), Util.ProductName, MessageBoxFormButtons.YesNo);

                    if (result1 == DialogResult.Yes)
                    {
                        if (schControl.IfEmailValid())
                        {
                            schControl.SaveScheduleData();
                        }
                        else
                        {
                            e.Cancel = true;
                            return;
                        }
                    }
                    else
                    {
                        schControl.bSettingsChanged = false;
                    }
                }
            }
            catch
            {
            }
        }

        //Selecting is handled because Selected is raised only after the clicked tab gets the focus
        private void tab_MainTabCntrl_Selecting(object sender, TabControlCancelEventArgs e)
        {
            try
            {
                // Entering tab 0 after a disk image click returns at once, so that switch is
                // allowed without the login, unsaved-settings and operation checks below.
                if (e.TabPageIndex == 0)
                {
                    if (bDiskImageClicked || bDiskImageClicked4BackClick)
                    {
                        return;
                    }
                }

                // After login, tab 0 cannot be selected; before login, every other tab is refused.
                // So tab 0 can only be reached before login, and the other tabs only after it.
                if (e.TabPageIndex < 1 && isLoginSuccessful)
                {
                    e.Cancel = true;
                    return;
                }
                else if (e.TabPageIndex > 0 && !isLoginSuccessful)
                {
                    e.Cancel = true;
                    return;
                }
                // CheckForSaveChanges may set e.Cancel, but the checks below still run afterwards.
                CheckForSaveChanges(e);
                // e.TabPage is the tab being entered, so this mobile-only check runs when
                // entering the schedule tab, unless bIsLocalSchBackup is set.
                if (e.TabPage.Name.Trim().ToLowerInvariant() == "schtabpage" && !bIsLocalSchBackup)
                {
                    //show a message for mobile only account users on the scheduled backup tab
                    GlobalOperation objGlobal = new GlobalOperation();
                    Util objUtil = new Util(objGlobal.sLogPath, objGlobal.sEXEPath);

                    if (objUtil.CheckforMobileOnlyAcc(objGlobal.sUsername))
                    {
                        // Both answers cancel the switch to the schedule tab; choosing upgrade,
                        // which yields DialogResult.Yes, starts the account upgrade first.
                        if (MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_ACCT_MOBILE_ONLY"), string.Empty, MessageBoxFormButtons.UpgradeCancel) == DialogResult.Yes)
                        {
                            UpgradeAccount();
                            e.Cancel = true;
                        }
                        else
                        {
                            e.Cancel = true;
                        }

                        return;
                    }
                }

                // If operations are still running, the switch is cancelled. bIsLocalSchBackup is
                // cleared on both paths, so it skips the mobile-only check for one selection only.
                if (!CheckforOperationComplete())
                {
                    e.Cancel = true;
                    bIsLocalSchBackup = false;
                    return;
                }
                bIsLocalSchBackup = false;
            }
            catch
            {
            }
        }
    }
}
