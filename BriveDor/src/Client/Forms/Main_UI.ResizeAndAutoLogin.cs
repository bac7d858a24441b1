/*
 * Keeps the main window's layout in step with its size and state, and decides at startup whether
 * the saved account is signed in without prompting. The resize handler compares the new window
 * state with LastWindowState. It puts back the pre-maximize bounds when the window leaves
 * maximized, and writes a minimized flag to the profile while the tray executable runs. It then
 * repositions the panels against the form, the blue strip and the tab control, with helper methods
 * doing the dependent positions. AutoLogin reads flags and credentials from profile files under
 * the log and app paths and signs the account off when a delete or adopt flag is set. Otherwise it
 * passes the stored credentials to the login form, and falls back to a login screen when data is
 * missing or an exception is thrown.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Forms;

using Backup.Properties;
using Backup.Controls;
using Client.Utility;
using GarviNix;
using GarviNix.Utility;
using Backup;

using Newtonsoft.Json;
using UserControls;

using Synctask = System.Threading.Tasks.Task;
using Synctasklist = System.Collections.Generic.List<System.Threading.Tasks.Task>;
using UserControls.Utility;
using Sync;
using Microsoft.Win32;
using AdvanceBackup;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace Client.Forms
{
    public partial class Main_UI : Form
    {
        #region Event Handler

        /// <summary>
        /// Runs on every resize, including state changes. Later steps read positions set earlier in
        /// the same call: pnl_TopRight before lbl_Maximize, pnl_NextSchTime before
        /// ShowHideC2CImage, and pnl_RestoreIcons before pic_RefreshTooltip. Reordering them can
        /// place controls against stale coordinates. Any exception is only traced, so the layout
        /// can be left partly updated.
        /// </summary>
        private void Main_UI_Resize(object sender, EventArgs e)
        {
            try
            {
                if (this.WindowState != LastWindowState)
                {
                    // Coming back from minimized forces a repaint before any other layout work.
                    if (this.LastWindowState == FormWindowState.Minimized)
                    {

                        this.Refresh();
                    }

                    // When leaving maximized, the bounds saved in the bef_max_* fields are put
                    // back. This is skipped when the saved width equals the primary screen's
                    // working-area width, and the window then keeps the size the system gives it.
                    if (this.WindowState == FormWindowState.Normal && this.LastWindowState == FormWindowState.Maximized)
                    {
                        if (this.bef_max_width != Screen.PrimaryScreen.WorkingArea.Width)
                        {
                            this.Left = bef_max_left;
                            this.Top = bef_max_top;
                            this.Width = bef_max_width;
                            this.Height = bef_max_height;
                        }
                        this.m_WindowMaximized = false;
                        HideCues();
                    }

                    // The new state is stored before the maximized check, so later Resize events
                    // with an unchanged state skip this whole block.
                    LastWindowState = this.WindowState;
                    if (this.WindowState == FormWindowState.Maximized)
                    {
                        this.Refresh();
                        this.m_WindowMaximized = true;
                        HideCues();
                    }
                }



                // While minimized, MainAppMin is written as "1" to the common profile, but only if
                // the tray executable is running. This method never writes it back to another
                // value.
                if (this.WindowState == FormWindowState.Minimized)
                {
                    GlobalOperation GlobalGP = new GlobalOperation();
                    HideCues();
                    bool bExeAlreadyRunning = Util.IsExeRunning(UserDetails.strTrayExeName, false);
                    if (bExeAlreadyRunning)
                    {
                        objUtil.WriteUserProfile(GlobalGP.sLogPath + this.IBCOMMON + "\\", this.IBWINIDRIVEINI, this.ELMERAIDRIVE, "MainAppMin", "1");
                    }
                }

                if (DiskImageDynamicPanel.Visible == true)
                {
                    DiskImageDynamicPanel.BringToFront();
                }

                // Example: the combo box's x is the header's right edge plus the combo's own width
                // plus 80, so header right 200 and width 150 give x = 430. The y position is
                // unchanged.
                cmbbox_RestoreTreeType.Location = new Point(lbl_Header.Right + cmbbox_RestoreTreeType.Width + 80, cmbbox_RestoreTreeType.Location.Y);
                toolTipBalloon.RemoveAll();
                // The tab control fills the form from its own location, leaving 25 pixels on the
                // right and 50 at the bottom. A 1000x700 form with the tab control at (180, 90)
                // gives 795x560.
                tab_MainTabCntrl.Width = this.Width - tab_MainTabCntrl.Location.X - 25;
                tab_MainTabCntrl.Height = this.Height - tab_MainTabCntrl.Location.Y - 50;

                // MoveTopRightPanel positions everything from this.Width, so it is skipped while
                // minimized.
                if (this.WindowState != FormWindowState.Minimized)
                {
                    MoveTopRightPanel();
                }

                lbl_TabControlPatch.Size = new Size(pnl_BlueStrip.Width - 8, 5);

                // Both schedule panels are pinned 122 pixels above the form's bottom edge, so they
                // follow vertical resizes.
                pnl_NextSchTime.Location = new Point(8, this.Height - 122);
                pnl_SchBackup.Location = new Point(0, this.Height - 122);

                pnlSaveStatus.Location = new Point(10, pic_WorkSpaceNavigator.Top);

                ShowHideC2CImage();
                pnl_MainUI_ProgRest.Top = pnl_BkpMainUI_Progress.Top + 10 + pnl_MainUI_ProgRest.Height;
                // Right-aligned inside the blue strip: x = strip width − (panel width + 15) − help
                // icon width. For example, 900 − (120 + 15) − 24 = 741.
                pnl_Sync.Location = new Point(this.pnl_BlueStrip.Width - (pnl_Sync.Width + 15) - pictHelp.Width, 5);
                pnl_RestoreSch.Location = new Point(this.pnl_BlueStrip.Width - (pnl_RestoreSch.Width + 15) - pictHelp.Width, 5);
                pnlChooseLanguage.Location = new Point(this.pnl_BlueStrip.Width - (pnlChooseLanguage.Width - 2), 5);
                if ((this.tab_MainTabCntrl.SelectedTab == this.Synctabpage))
                {
                    AlignSelectiveSyncLabel();
                }
                // The IDRIVEAPPLICATION value selects which restore icon panel is placed. Values 1
                // and 4 move pnl_RestoreIcons, with 4 also depending on IsLocalTreeview. Values 2
                // and 3 move pnl_RestorePortable below.
                if (UserDetails.IDRIVEAPPLICATION == 1)
                    pnl_RestoreIcons.Location = new Point(pnl_DeviceList.Right + 5, 5);
                else if (UserDetails.IDRIVEAPPLICATION == 4)
                {
                    if (IsLocalTreeview)
                    {
                        pnl_RestoreIcons.Left = this.pnl_BlueStrip.Width - pnl_RestoreIcons.Width + 47;
                    }
                    else
                    {
                        pnl_RestoreIcons.Location = new Point(this.pnl_BlueStrip.Width - (pnl_RestoreIcons.Width + 20) - pictHelp.Width - pnl_RestoreSch.Width, 3);
                    }
                }
                if (UserDetails.IDRIVEAPPLICATION == 2 || UserDetails.IDRIVEAPPLICATION == 3)
                    pnl_RestorePortable.Location = new Point(this.pnl_BlueStrip.Width - (pnl_RestorePortable.Width + 20) - pictHelp.Width, 7);
                pnl_SearchIcons.Location = new Point(this.pnl_BlueStrip.Width - (pnl_SearchIcons.Width + 20), 3);
                // label_Empty_Trash is moved only while visible, ending 10 pixels left of
                // pic_TrashPutBack.
                if (label_Empty_Trash.Visible)
                {
                    pnl_TrashIcons.Location = new Point(this.pnl_BlueStrip.Width - (pnl_TrashIcons.Width + 20), 3);
                    label_Empty_Trash.Location = new Point(pic_TrashPutBack.Left - label_Empty_Trash.Width - 10, 5);
                }
                else
                {
                    pnl_TrashIcons.Location = new Point(this.pnl_BlueStrip.Width - (pnl_TrashIcons.Width + 20), 3);
                }


                pnl_SearchPage.Left = tab_MainTabCntrl.SelectedTab.Width - pnl_SearchPage.Width - 10;
                // While the login form is showing, it is repositioned through LoginLocation. If
                // its window type is "disconnect" (compared case-insensitively), it is then
                // hidden.
                if (this.frmLogin != null && this.frmLogin.Visible)
                {
                    LoginLocation(this.frmLogin);
                    if (this.frmLogin.g_strWindowType.ToLowerInvariant() == "disconnect")
                        this.frmLogin.Hide();

                }
                // The label spans from the form's left edge to 5 pixels short of pnl_TopRight. It
                // relies on MoveTopRightPanel having placed that panel earlier in this call.
                lbl_Maximize.Width = (pnl_TopRight.Left) - 5;
                lbl_Maximize.Height = pnl_TopRight.Bottom - 3;
                lbl_VisualHelp.Location = new Point(60, this.Height - 65);
                AlignRestorePanel();
                btnRestoreLocal.Location = new Point(txtbox_RestoreDestination.Right + 5, btnRestoreLocal.Top);

                // The width is the tab control's width minus its header width, minus twice the
                // control's left offset, minus 95. syncSettings is resized only when it is not
                // null.
                schControl.Width = tab_MainTabCntrl.Width - tab_MainTabCntrl.HeaderWidth - (schControl.Left * 2) - 95;
                if (syncSettings != null)
                    syncSettings.Width = tab_MainTabCntrl.Width - tab_MainTabCntrl.HeaderWidth - (syncSettings.Left * 2) - 95;
                AlignRstDestinationPnl();
                if (UserDetails.IDRIVEAPPLICATION == 2 || UserDetails.IDRIVEAPPLICATION == 3)
                {
                    pic_RefreshTooltip.Location = new Point(pnl_RestorePortable.Left + 10, pnl_BlueStrip.Bottom + 30);
                }
                else if (UserDetails.IDRIVEAPPLICATION == 1)
                    pic_RefreshTooltip.Location = new Point(pnl_RestoreIcons.Left + 10, pnl_BlueStrip.Bottom + 30);
                pnl_BackupLocation.Size = new Size(Backuptabpage.Width - pic_MultipleBackupset.Width - btnBackupNow_Mainfrm.Width - 80, pnl_BackupLocation.Height);
                lbl_WaterMarkRstset_Mainfrm.Location = new Point((Sch_LV_Restoreset_Ctrl.Width / 2) - lbl_WaterMarkRstset_Mainfrm.Width / 2, (Sch_LV_Restoreset_Ctrl.Height / 2) - 6);
                pnl_AdvBkpVersions.Location = new Point(pnl_BlueStrip.Width-pnl_AdvBkpVersions.Width-pictHelp.Width-30, lbl_Header.Top-5);

                HideMPCTextBox();
                // While a restore runs and its progress panel is visible, the splitter is set so
                // the lower pane is 100 pixels high. The height check keeps SplitterDistance from
                // becoming zero or negative.
                if (bRestoreIsRunning || bSchRestoreIsRunning)
                {
                    if (panelRestoreProg.Visible && splitContainer2.Height > 100)
                    {
                        splitContainer2.SplitterDistance = splitContainer2.Height - 100;
                    }
                }

                schControl.BringToFront();
                // Centers lblNoItems in the restore tab page on both axes.
                lblNoItems.Left = (this.Restoretabpage.Width - lblNoItems.Width) / 2;
                lblNoItems.Top = (this.Restoretabpage.Height - lblNoItems.Height) / 2;

                pnl_SearchPage.Location = listview_VersionHistory.Visible == true ? new Point(this.RestoreNow_pnl.Right - pnl_SearchPage.Width - 10, this.RestoreNow_pnl.Top + pnl_RestoreDestSelect.Top) : new Point(this.RestoreNow_pnl.Right - pnl_SearchPage.Width - 10, this.RestoreNow_pnl.Top + pnl_RestoreDestSelect.Top);

                // DoEvents dispatches pending window messages before the forced repaint. That can
                // include another Resize event, which then runs this handler again before this
                // call returns.
                Application.DoEvents();
                this.Refresh();
            }
            catch (Exception ex)
            {
                Write_Trace("Main_UI_Resize: " + ex.Message);
            }
        }

        /// <summary>
        /// Example: 700 − 20 − 100 − 250 = 330 for the text box width. It is then reduced by how
        /// far chkRestoreOrigLoc exceeds 175 pixels, so a 195-pixel checkbox gives 310, and a
        /// narrower checkbox widens the box. The local-restore button then sits 5 pixels to its
        /// right.
        /// </summary>
        void AlignRestorePanel()
        {
            try
            {

                txtbox_RestoreDestination.Width = btnRestoreNow_MainUI_Rstfrm.Left - pnl_RestoreDestSelect.Left - (lbl_RestoreLocation_MainUIRstfrm.Width) - 250;
                var diff = chkRestoreOrigLoc.Width - 175;
                txtbox_RestoreDestination.Width = txtbox_RestoreDestination.Width - diff;
                btnRestoreLocal.Left = txtbox_RestoreDestination.Right + 5;
            }
            catch (Exception e)
            {
                Write_Trace("Error in AlignRestorePanel: " + e.ToString());
            }
        }

        /// <summary>
        /// Acts only while pic_WorkSpaceNavigator is already visible. For sub-accounts it hides the
        /// picture, so later calls do nothing, and places pic_DiskImage 10 pixels above
        /// pnl_NextSchTime. Otherwise the navigator's bottom edge ends 10 pixels below
        /// pnl_NextSchTime's top. The disk image is placed 15 pixels above the navigator, and the
        /// navigator image is reset to its normal resource on each call.
        /// </summary>
        private void ShowHideC2CImage()
        {
            try
            {
                if (pic_WorkSpaceNavigator.Visible)
                {
                    if (IsSubAccount)
                    {
                        pic_WorkSpaceNavigator.Hide();
                        pic_DiskImage.Location = new Point(13, this.pnl_NextSchTime.Top - pic_DiskImage.Height - 10);
                    }
                    else
                    {
                        pic_WorkSpaceNavigator.Show();
                        pic_WorkSpaceNavigator.Location = new Point(13, this.pnl_NextSchTime.Top + 10 - pic_WorkSpaceNavigator.Height);
                        pic_DiskImage.Location = new Point(13, pic_WorkSpaceNavigator.Top - pic_DiskImage.Height- 15);
                        pic_WorkSpaceNavigator.Image = Resources.ide_winLHS_c2c_normal;
                    }

                }
            }
            catch (Exception e)
            {
                Write_Trace("Error in ShowHideC2CImage: " + e.ToString());
            }
        }


        /// <summary>
        /// Places pnl_TopRight 30 pixels from the form's right edge at y = 10, with pnl_Upgrade
        /// just under it. When the upgrade button is hidden, the quota and user name panels shift
        /// right by the button's width, less 5, to use the freed space. For IDRIVEAPPLICATION 2 or
        /// 3 it also places the backup picture and the storage label to its left.
        /// </summary>
        void MoveTopRightPanel()
        {
            try
            {
                pnl_TopRight.Location = new Point(this.Width - (pnl_TopRight.Width + 30), 10);
                pnl_Upgrade.Location = new Point(this.Width - (pnl_Upgrade.Width + 40), pnl_TopRight.Bottom - 6);
                if (btnUpgrade_Mainfrm.Visible)
                {
                    Pnl_Quto.Location = new Point(pnl_Upgrade.Location.X - Pnl_Quto.Width - 20, pnl_Upgrade.Location.Y + 26);
                    UserName_Panel.Location = new Point(pnl_Upgrade.Location.X - UserName_Panel.Width - 20, pnl_Upgrade.Location.Y + 8);
                }
                else
                {
                    Pnl_Quto.Location = new Point(pnl_Upgrade.Location.X - Pnl_Quto.Width - 15 + btnUpgrade_Mainfrm.Width, pnl_Upgrade.Location.Y + 26);
                    UserName_Panel.Location = new Point(pnl_Upgrade.Location.X - UserName_Panel.Width - 15 + btnUpgrade_Mainfrm.Width, pnl_Upgrade.Location.Y + 8);
                }
                if (UserDetails.IDRIVEAPPLICATION == 2 || UserDetails.IDRIVEAPPLICATION == 3)
                {
                   pic_BriveDorOnlineBackup.Location = new Point(this.Width - (pic_BriveDorOnlineBackup.Width + 30), pnl_TopRight.Bottom +20);
                   lblStorageSpace.Location = new Point(pic_BriveDorOnlineBackup.Left - (lblStorageSpace.Width+20), pic_BriveDorOnlineBackup.Top+6);
                }

            }
            catch (Exception ex)
            {
                Write_Trace("MoveTopRightPanel: " + ex.Message);
            }
        }
        #endregion

        /// <summary>
        /// Sets currentLoginSource to FROM_LOGIN_BUTTON before anything else. The account name
        /// comes from UserName in the common IBWINIDRIVEINI, and per-user settings are read from a
        /// subfolder named by the trimmed name. Three flags end the method early with a log-off,
        /// checked in this order: a pending delete notification, a deleted computer, and
        /// AdoptLogout.
        /// </summary>
        private void AutoLogin(Util objUtil, GlobalOperation GlobalOp)
        {
            string statuskey = "", userName = "", password = "";

            currentLoginSource = LoginSource.FROM_LOGIN_BUTTON;
            try
            {
                objUtil.Write_Trace("AutoLogin call: ");
                objUtil.ReadUserProfile(GlobalOp.sLogPath + this.IBCOMMON + "\\", this.IBWINIDRIVEINI, this.ELMERAIDRIVE, "UserName", ref userName);


                string IsDeleteNotifPending = "";
                objUtil.ReadUserProfile(GlobalOp.sLogPath + this.IBCOMMON + "\\" + userName.Trim() + "\\", this.IBWINSERVERINI, this.ELMERAIDRIVE, "IS_DELETE_NOTIF_PENDING", ref IsDeleteNotifPending);
                // A pending delete notification sets the 2FA value to "1" for the user and logs
                // off with CloudDelete. Sync is stopped first unless SyncEnabled reads exactly
                // "0", so an empty value also stops it.
                if (IsDeleteNotifPending == "1")
                {
                    objUtil.Set2FAValue(userName, "1");
                    string IsSyncEnabled = "";
                    objUtil.ReadUserProfile(objUtil.APPDATA_PATH + this.IBCOMMON + "\\" + GlobalOp.sUsername.Trim() + "\\", this.IBWINSERVERINI, "Sync", "SyncEnabled", ref IsSyncEnabled);
                    if (IsSyncEnabled != "0")
                        StopSync();
                    LogOffFromAccount(LogOffAccountReason.CloudDelete);
                    return;
                }

                if (DeleteComputerUtil.IsComputerDeleted(userName.Trim(), GlobalOp.sprofilename))
                {
                    objUtil.Write_Trace("IsComputerDeleted :true");
                    LogOffFromAccount(LogOffAccountReason.DeleteOrAdopted);
                    return;
                }

                string luser = "", loggedIn = "";
                // StatusKey and Loggedin come from the common IBWINIDRIVEINI. ISGOOGLEACCOUNT
                // comes from the per-user IBWINSERVERINI under sAppPath, not sLogPath.
                objUtil.ReadUserProfile(GlobalOp.sLogPath + this.IBCOMMON + "\\", this.IBWINIDRIVEINI, this.ELMERAIDRIVE, "StatusKey", ref statuskey);
                objUtil.ReadUserProfile(GlobalOp.sAppPath + this.IBCOMMON + "\\" + userName + "\\", this.IBWINSERVERINI, this.ELMERAIDRIVE, "ISGOOGLEACCOUNT", ref luser);
                objUtil.ReadUserProfile(GlobalOp.sAppPath + this.IBCOMMON + "\\", this.IBWINIDRIVEINI, this.ELMERAIDRIVE, "Loggedin", ref loggedIn);

                // Auto-login goes ahead when either the status key is 1 or the account is flagged
                // as a Google account, unless the account was signed out (Loggedin 0: Disconnect,
                // Switch User). Otherwise the username login screen is shown.
                if ((statuskey == "1" || luser.Trim() == "1") && loggedIn != "0")
                {
                    string username = "";
                    // EmailUserName is the name shown in the label when present. UserName is read
                    // again into userName for the credential lookup.
                    objUtil.ReadUserProfile(GlobalOp.sLogPath + this.IBCOMMON + "\\", this.IBWINIDRIVEINI, this.ELMERAIDRIVE, "EmailUserName", ref username);

                    userName = "";
                    objUtil.ReadUserProfile(GlobalOp.sLogPath + this.IBCOMMON + "\\", this.IBWINIDRIVEINI, this.ELMERAIDRIVE, "UserName", ref userName);
                    if (userName != "")
                    {
                        string logoutstatus = "";
                        objUtil.ReadUserProfile(GlobalOp.sLogPath + this.IBCOMMON + "\\" + userName.Trim() + "\\", this.IBWINSERVERINI, this.ELMERAIDRIVE, "AdoptLogout", ref logoutstatus);
                        if (logoutstatus == "1")
                        {
                            LogOffFromAccount(LogOffAccountReason.DeleteOrAdopted);
                            return;
                        }
                        else
                        {
                            // The password is read from "<user>.txt" in the user's folder and
                            // decrypted. When userName is empty this is skipped and the password
                            // stays "".
                            objUtil.Read_File(GlobalOp.sLogPath + this.IBCOMMON + "\\" + userName.Trim() + "\\", userName.Trim() + ".txt", ref password);
                            password = Util.DecryptPwd(password);
                        }
                    }

                    // This tests the label's text as it stands before it is set from the stored
                    // names below. An empty label or an empty password creates the default backup
                    // set and shows the full "Login" screen.
                    if (lbl_UserName.Text.Trim() == "" || password == "")
                    {
                        lbl_UserName.Text = LocalizationUtility.GetLocalizedMessage("MSG_LOGIN_URACCT");
                        CreateDefaultBackupset();
                        LoadBackupSet(null);
                        ShowLoginScreen("Login", "");
                        return;
                    }
                    else
                    {
                        // The credentials are stored on the shared UserDetails object before the
                        // login form runs.
                        Client.Utility.UserDetails.GetUserDetailsObj().sUsername = userName;
                        Client.Utility.UserDetails.GetUserDetailsObj().sPassword = password;

                    }
                    if (username.Trim() != "")
                    {
                        lbl_UserName.Text = username;
                    }
                    else
                    {
                        lbl_UserName.Text = userName;
                    }
                    if (lbl_UserName.Text.Trim() != "" && password != "")
                    {
                        // The fourth argument is true only when the email user name matches the
                        // account user name after trimming. The first argument is the label's Tag,
                        // not its Text.
                        if (username.Trim() == userName.Trim())
                        {
                            frmLogin.setLoginDetails(lbl_UserName.Tag.ToString(), password, true, true);

                        }
                        else
                        {
                            frmLogin.setLoginDetails(lbl_UserName.Tag.ToString(), password, true, false);
                        }

                        // The login runs with the FROM_AUTO_LOGIN_OTHERS source, and isAutoLogin
                        // is set only after Login_Click returns.
                        frmLogin.Login_Click(LoginSource.FROM_AUTO_LOGIN_OTHERS);
                        isAutoLogin = true;
                        ShowHideVisualImg(false, "Backup", false);
                    }
                    // Reached whenever the auto-login branch ran and no early return happened.
                    // advancedBackup1 gets its paths and user name from a newly created
                    // GlobalOperation.
                    GlobalOperation GlobalOp_new = new GlobalOperation();
                    advancedBackup1.ApplicationDetails = new AdvanceBackup.AppDetails
                    {
                        AppDataPath = GlobalOp_new.sAppPath,
                        ExePath = GlobalOp_new.sEXEPath,
                        UserName = GlobalOp_new.sUsername,
                    };

                }
                else
                {
                    lbl_UserName.Text = LocalizationUtility.GetLocalizedMessage("MSG_LOGIN_URACCT");
                    ShowLoginScreen("LoginUsername", "");
                }
            }
            catch (Exception ex)
            {
                // On any exception, the special-folder variant of the default backup set is
                // created instead of CreateDefaultBackupset. The full "Login" screen is shown
                // rather than "LoginUsername".
                objUtil.Write_Trace("Error in AutoLogin: " + ex.Message);
                lbl_UserName.Text = LocalizationUtility.GetLocalizedMessage("MSG_LOGIN_URACCT");
                CreateDefaultBackupsetforsplfolder();
                LoadBackupSet(null);
                ShowLoginScreen("Login", "");

            }
        }



    }
}
