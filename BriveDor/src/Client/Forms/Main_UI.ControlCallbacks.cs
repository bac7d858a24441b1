/*
 * Event handlers for the main window: they react to the backup, schedule, login, disk image and
 * sync controls, update panels, and pass changes on to the background service through the
 * TCPClientWrapper singleton. Changes such as renaming or deleting a backup set are applied
 * locally first and then announced with a remote-manage command. CreateClient hooks the TCP events
 * and starts servicetestertimer. Each tick while the service is up records a timestamp in
 * serveractivecalls, sends it as a ServiceExeTest and starts waittimer. If waittimer fires while
 * calls are still pending and the service executable is running, every hook is removed and
 * CreateClient runs again on a new thread. RerenderWindow reapplies localized text and layout
 * after the language is configured.
 */
#region NAMESPACES

using Client.Forms;
using GarviNix;
using GarviNix.AppResource;
using GarviNix.Localization;
using GarviNix.TCP;
using GarviNix.Utility;
using System;
using System.Drawing;
using System.Linq;
using System.Management;
using System.Management.Automation;
using System.Security.Principal;
using System.Threading;
using System.Timers;
using System.Web;
using System.Windows.Forms;
using System.Xml.Serialization;
using UserControls;
using UserControls.Utility;

#endregion NAMESPACES

namespace Client.Forms
{
    public partial class Main_UI : Form
    {
        /// <summary>
        /// Passing true saves the current visibility of the two schedule panels into schStatus and
        /// schNextStatus and hides them so the save status panel can be shown. Passing false
        /// restores them from those fields. A true call must come first, or false restores whatever
        /// the fields already hold. In both cases the disk image picture is shown and the system
        /// backup picture is hidden.
        /// </summary>
        private void UpdateSchAndSaveStatusPanel(bool displaySaveStaus)
        {
            if (displaySaveStaus)
            {
                schStatus = pnl_SchBackup.Visible;
                schNextStatus = pnl_NextSchTime.Visible;

                pnl_SchBackup.Visible = false;
                pnl_NextSchTime.Visible = false;
            }
            else
            {
                pnl_SchBackup.Visible = schStatus;
                pnl_NextSchTime.Visible = schNextStatus;
            }

            pnlSaveStatus.Visible = displaySaveStaus;
            pnlSaveStatus.BringToFront();
            pic_DiskImage.Visible = true;
            pic_SystemBackup.Visible = false;
        }

        /// <summary>
        /// Restores the schedule panels and then disables the timer, so each start of the timer
        /// gives one restore.
        /// </summary>
        private void timer_UpdateSaveStatus_Tick(object sender, EventArgs e)
        {
            UpdateSchAndSaveStatusPanel(false);
            timer_UpdateSaveStatus.Enabled = false;
        }

        #region Callback Functions
        /// <summary>
        /// Acts only when both names are non-empty. The schedule record is renamed first, and then
        /// the service is told with isAdded set to true.
        /// </summary>
        private void backupControl_OnBackupSetNameRenamed(string prevbkpset, string updatedbkpset)
        {
            if ((!string.IsNullOrEmpty(prevbkpset)) && (!string.IsNullOrEmpty(updatedbkpset)))
            {
                schControl.RenameBckSetName(prevbkpset, updatedbkpset);
                UpdateRemoteManageStorge(true);
            }
        }

        /// <summary>
        /// The isAdded flag goes to the service unchanged. Send failures are written to the trace
        /// and not rethrown, so the calling handler carries on.
        /// </summary>
        private void UpdateRemoteManageStorge(bool isAdded)
        {
            try
            {
                TCPClientWrapper.Instance.SendMessage(new RemoteManagBkpsetNameCommand(Client.Utility.UserDetails.GetUserDetailsObj().sUsername, Client.Utility.UserDetails.GetUserDetailsObj().sProfilename, isAdded, "bkpnames"));
            }
            catch (Exception ex)
            {
                Write_Trace("UpdateRemoteManageStorge: " + ex.Message);
            }
        }

        /// <summary>
        /// The confirmation text depends on whether schedule data exists for this user and set.
        /// Both prompts insert the set name into the localized message.
        /// </summary>
        private void backupControl_OnDeleteBackupSet(string backupsetname)
        {
            try
            {
                DialogResult result;
                Client.Utility.GlobalOperation glb = new Client.Utility.GlobalOperation();
                Util objUtil = new Util(glb.sAppPath, glb.sEXEPath);

                if (schControl.IsSchDataAvailable(glb.sUsername, backupsetname))
                {
                    result = MessageBoxForm.Show (GarviNix.Utility.Util.GetMsg(LocalizationUtility.GetLocalizedMessage("MSG_BKPSET_DELETE"), backupsetname), "", MessageBoxFormButtons.YesNo);
                }
                else
                {
                    result = MessageBoxForm.Show(GarviNix.Utility.Util.GetMsg(LocalizationUtility.GetLocalizedMessage("MSG_BKPSET_DELETE_WITHOUT_NOTE"), backupsetname), "", MessageBoxFormButtons.YesNo);
                }

                if (result == DialogResult.Yes)
                {
                    // The schedule record is removed only when RemoveBackupSet reports success.
                    // The online control update and the service notice below run after any Yes
                    // answer, whatever that result was.
                    if (objUtil.RemoveBackupSet(backupsetname, GarviNix.Utility.BackupSetType.Backup, glb.sUsername))
                        schControl.RemoveSchRecord(backupsetname);
                    OnlineBackupControl.RemoveBackupSet(backupsetname);

                    UpdateRemoteManageStorge(false);
                }
            }
            catch (Exception)
            {
                // Exceptions are rethrown unchanged to whoever raised the delete event.
                throw;
            }
        }

        /// <summary>
        /// Writes IntCleanupPercent=100 into the signed-in user's profile file, in the folder built
        /// from the app path, IBCOMMON and the user name. The top-right panel is then moved.
        /// </summary>
        private void frmLogin_LoginCompleted(object sender, EventArgs e)
        {
            Client.Utility.GlobalOperation glb = new Client.Utility.GlobalOperation();
            Util objUtil = new Util(glb.sLogPath, glb.sEXEPath);
            objUtil.WriteUserProfile(glb.sAppPath + this.IBCOMMON + "\\" + glb.sUsername + "\\", this.IBWINSERVERINI, this.ELMERAIDRIVE, "IntCleanupPercent", "100");
            MoveTopRightPanel();
            // IsSettingsTabOpen asks for the settings tab after login. It is cleared once the tab
            // is shown, so the switch happens only once.
            if (IsSettingsTabOpen)
            {
                this.tab_MainTabCntrl.SelectedTab = Settingstabpage;
                IsSettingsTabOpen = false;
            }
        }
        /// <summary>
        /// Tells the service that a log item was removed, with the current user and profile names.
        /// </summary>
        void frm_Logview_LogItemDeleted(object sender, EventArgs e)
        {
            TCPClientWrapper.Instance.SendMessage(new RemoteManageLogCommand(Client.Utility.UserDetails.GetUserDetailsObj().sUsername, Client.Utility.UserDetails.GetUserDetailsObj().sProfilename, "LogItem"));
        }

        /// <summary>
        /// The label is moved only while it is visible. It sits 2 px to the right of the message
        /// label. The progress picture is right-aligned in its panel with a 2 px margin, 1 px above
        /// the label's top.
        /// </summary>
        private void backupControl_UpdatePrgrsPercentage(object sender, Util.ProgressStateEventArgs e)
        {
            lbl_BkpPerctDispaly.Text = e.ProgrsPercentage;
            lbl_BkpPerctDispaly.Visible = e.bIsLabelVisible;

            if (lbl_BkpPerctDispaly.Visible)
            {
                lbl_BkpPerctDispaly.Location = new Point(lbl_BkpMsgDisplay.Right + 2, lbl_BkpMsgDisplay.Top);
                pic_ShowBkPrgs.Location = new Point(pnl_BkpMainUI_Progress.Right - pic_ShowBkPrgs.Width - 2, lbl_BkpPerctDispaly.Top - 1); //Display Backup Progress
            }
        }

        /// <summary>
        /// A language change closes the application through ApplicationClose rather than
        /// re-localizing the open window.
        /// </summary>
        private void settingsControl_LanguageChanged(object sender, EventArgs e)
        {
            ApplicationClose();
        }

        /// <summary>
        /// Online mode shows the account search hint and local mode shows the portable hint.
        /// isLocalBackupSelected keeps the opposite of isOnline.
        /// </summary>
        private void backupControl_BackupTypeChanged(bool isOnline)
        {

            if (isOnline)
            {
                this.SearchBar.m_RoundTextbox.Text = LocalizationUtility.GetLocalizedMessage("LBL_MAINUI_SEARCHACCOUNT");
            }
            else
            {
                this.SearchBar.m_RoundTextbox.Text = LocalizationUtility.GetLocalizedMessage("LBL_MAINUI_SEARCHPORTABLE");
            }
            this.isLocalBackupSelected = !isOnline; // to identifiy, the selcted mode is backup or backup local.

            // The sync panel is shown only in online mode and only when _NoMirrorPath is false.
            if (!_NoMirrorPath)
                pnl_Sync.Visible = isOnline;
            else
                pnl_Sync.Visible = false;

            // The sync panel is right-aligned before the help picture with a 15 px gap. For
            // example, a strip 800 wide, a panel 120 wide and a help picture 24 wide give x = 800
            // - 135 - 24 = 641, with y fixed at 5.
            this.pnl_Sync.Location = new Point(this.pnl_BlueStrip.Width - (this.pnl_Sync.Width + 15) - pictHelp.Width, 5);
        }

        /// <summary>
        /// Sends the changed set's name, together with the user and profile names, to the service.
        /// Failures are traced and not rethrown.
        /// </summary>
        private void backupControl_OnBackupsetcontentChanged(string backupsetname)
        {
            try
            {
                TCPClientWrapper.Instance.SendMessage(new RemoteManageBkpSetCommand(Client.Utility.UserDetails.GetUserDetailsObj().sUsername, backupsetname, Client.Utility.UserDetails.GetUserDetailsObj().sProfilename, "bkpsetcmd"));
            }
            catch (Exception ex)
            {
                Write_Trace("backupControl_OnBackupsetChanged: " + ex.Message);
            }
        }

        /// <summary>
        /// Switches the main tab control to the settings page.
        /// </summary>
        private void backupControl_ShowBackupSettings(object sender, EventArgs e)
        {
            this.tab_MainTabCntrl.SelectedTab = Settingstabpage;
        }
        #endregion

        /// <summary>
        /// Routes the stop event of all five controls to HandleServiceStop. Each call adds one more
        /// subscription, so a second call would run HandleServiceStop twice per event.
        /// </summary>
        private void SubscribeToServiceStopEvents()
        {
            advancedBackup1.HandleServiceStopped += new EventHandler(advancedBackup1_HandleServiceStopped);
            schControl.HandleServiceStopped += new EventHandler(schControl_HandleServiceStopped);
            frmLogin.HandleServiceStopped += new EventHandler(frmLogin_HandleServiceStopped);
            diskImageForm.DiskImageControl.HandleServiceStopped += new EventHandler(diskImageControl1_HandleServiceStopped);
            OnlineBackupControl.HandleServiceStopped += new EventHandler(backupControl1_HandleServiceStopped);
        }

        void backupControl1_HandleServiceStopped(object sender, EventArgs e)
        {
            HandleServiceStop();
        }

        void schControl_HandleServiceStopped(object sender, EventArgs e)
        {
            HandleServiceStop();
        }

        void advancedBackup1_HandleServiceStopped(object sender, EventArgs e)
        {
            HandleServiceStop();
        }

        void frmLogin_HandleServiceStopped(object sender, EventArgs e)
        {
            HandleServiceStop();
        }

        void diskImageControl1_HandleServiceStopped(object sender, EventArgs e)
        {
            HandleServiceStop();
        }

        #region Localization Implementation
        /// <summary>
        /// Configures the localization language first, so every later lookup in this method uses
        /// the new language. Any exception skips the remaining steps and is written to the trace.
        /// </summary>
        private void RerenderWindow()
        {
            try
            {
                LocalizationResourceManager.Instance.ConfigureLocalizationLanguage();
                // The tab control type is changed only when the resource is non-empty. int.Parse
                // throws on a non-numeric value, which ends the rest of the re-render through the
                // catch below.
                if ((ResourceDictionary.Resources.GetResource("MainTabControlType")).Length > 0)
                    this.tab_MainTabCntrl.SetControlType(int.Parse(ResourceDictionary.Resources.GetResource("MainTabControlType")));

                LocalizationUtility.RenderControls(this);
                LocalizationUtility.RenderContextMenuControls(this.Menu_Local);
                LocalizationUtility.RenderContextMenuControls(this.Menu_Restore);
                LocalizationUtility.RenderContextMenuControls(this.Menu_Search);
                LocalizationUtility.RenderContextMenuControls(this.Menu_SchEnable);
                LocalizationUtility.RenderContextMenuControls(this.Menu_Restoreset);
                LocalizationUtility.RenderContextMenuControls(this.Menu_BkpSet);
                LocalizationUtility.RenderContextMenuControls(this.Menu_Resume);
                LocalizationResourceManager.Instance.IsFormLoaded = true;

                // Falls back to a built-in "YesNoCheckBox:" text when the localized string is null
                // or empty.
                strDonotShowAgain = LocalizationUtility.GetLocalizationString("MSG_YESNO_CHKBOX");
                strDonotShowAgain = string.IsNullOrEmpty(strDonotShowAgain) ? "YesNoCheckBox:Do not show this message again." : strDonotShowAgain;

                _treeView_Remote.Columns[0].Header = LocalizationUtility.GetLocalizedMessage("MAINUI_LOCALTV_COLUMN_NAME"); ;
                _treeView_Remote.Columns[1].Header = LocalizationUtility.GetLocalizedMessage("MAINUI_LOCALTV_COLUMN_SIZE");
                _treeView_Remote.Columns[2].Header = LocalizationUtility.GetLocalizedMessage("MAINUI_LOCALTV_COLUMN_VERSION");
                _treeView_Remote.Columns[2].TooltipText = LocalizationUtility.GetLocalizedMessage("TT_COL_VERSION");
                _treeView_Remote.Columns[3].Header = LocalizationUtility.GetLocalizedMessage("MAINUI_LOCALTV_COLUMN_DATEMODIFIED");
                this.Sch_LV_Restoreset_Ctrl.m_ListViewControl.Columns[0].Text = LocalizationUtility.GetLocalizationString("MAINUI_RESTORESET_HEADER_NAME");

                sliderBandwidth.Left = lblBwUsage.Right + 2;
                lbl_BWPercentage.Left = sliderBandwidth.Right;
                pic_BWHelp.Left = lbl_BWPercentage.Right - 10;

                // Adds the localized "more" entry with the value -100.
                VerDetailInitList.Add(new VersionDetails(LocalizationUtility.GetLocalizedMessage("MSG_MORE"), "-100"));

                if (VersionDetailsLst != null)
                {
                    VersionDetailsLst.Clear();
                }

                // Builds seven entries for i = 4 to 10. Each label is the number followed by the
                // "most recent" text, and each value is i - 1, so i = 4 gives the label "4…" with
                // the value "3".
                for (int i = 4; i < 11; i++)
                {
                    VersionDetailsLst.Add(new VersionDetails((i) + LocalizationUtility.GetLocalizedMessage("MSG_MOST_RECENT"), (i - 1).ToString()));
                }

                string tabHeaderText = string.Empty;
                // The header is chosen from the selected tab's lower-cased name. A name with no
                // case here leaves the header empty. The restore and schedule headers also depend
                // on the dedup server state and on bRestoreSchedule.
                switch (this.tab_MainTabCntrl.SelectedTab.Name.ToLowerInvariant())
                {
                    case "backuptabpage": tabHeaderText = LocalizationUtility.GetLocalizedMessage("LBL_MAINUI_SELECT_FILES_FOR_BKP"); break;
                    case "restoretabpage": tabHeaderText = GarviNix.Utility.UtilDedup.Instance.IsDedupServer ? LocalizationUtility.GetLocalizedMessage("LBL_MAINUI_RST_HEADER_DEDUP") : LocalizationUtility.GetLocalizedMessage("LBL_MAINUI_RST_HEADER_NONDEDUP"); break;
                    case "localbkptabpage": tabHeaderText = LocalizationUtility.GetLocalizedMessage("LBL_MAINUI_LOCALBKP_HEADER"); break;
                    case "schtabpage": tabHeaderText = bRestoreSchedule ? LocalizationUtility.GetLocalizedMessage("LBL_SCH_HEADER_RESTORE") : LocalizationUtility.GetLocalizedMessage("LBL_SCH_HEADER"); break;
                    case "synctabpage": tabHeaderText = LocalizationUtility.GetLocalizedMessage("LBL_MAINUI_SYNC_HEADER"); break;
                    case "servertabpage": tabHeaderText = LocalizationUtility.GetLocalizedMessage("MSG_ADV_BKP_RESTORE"); break;
                }
                this.lbl_Header.Text = tabHeaderText;
                // Places the restore tree combo box after the header. Its x is the header's right
                // edge plus the combo's own width plus 80.
                this.cmbbox_RestoreTreeType.Location = new Point(lbl_Header.Right + this.cmbbox_RestoreTreeType.Width + 80, this.cmbbox_RestoreTreeType.Location.Y);

                this.lblBkpEstTotalSize.Text = LocalizationUtility.GetLocalizedMessage("LBL_MAINUI_APP_FILES_SIZE_LOADING");

                this.lbl_NxtSchStatic.Text = LocalizationUtility.GetLocalizedMessage("MSG_NEXT_SCH_EVENT");

                this.lbl_Version_MainUI.Text = LocalizationUtility.GetLocalizedMessage("LBL_MAINUI_VERSION") + "  " + Util.GetAppVersion();

                IsShowUpgradeSubAcc();

                // The search bar text is refreshed only when the UpdateSearchBarText resource is
                // non-empty.
                if ((ResourceDictionary.Resources.GetResource("UpdateSearchBarText")).Length > 0)
                    UpdateSearchBarText(GetSearchDeviceKey());

                // The user name label is updated only for a signed-in user.
                if (Client.Utility.UserDetails.GetUserDetailsObj().bLogedin)
                    lbl_UserName.Text = Client.Utility.UserDetails.GetUserDetailsObj().sUsername;

                // Child browsers and file browser models are re-localized only when they exist,
                // and for browsers only when not disposed.
                if (m_LocalBrowser != null && !m_LocalBrowser.IsDisposed)
                {
                    m_LocalBrowser.RerenderWindow();
                }

                if (m_RemoteBrowser != null && !m_RemoteBrowser.IsDisposed)
                {
                    m_RemoteBrowser.RerenderWindow();
                }
                if (m_FBModel != null)
                {
                    m_FBModel.Localize();
                }
                if (m_FBLocalModel != null)
                {
                    m_FBLocalModel.Localize();
                }

                this.m_RestoreOrigLoc.IsFromRestoreButton = true;
                AlignRestorePanel();
                // The current selection is saved only when items exist, because the list is
                // rebuilt below. With an empty list, lastSelectedIndexOfRestoreTree keeps its
                // earlier value.
                if (cmbbox_RestoreTreeType.Items.Count > 0)
                {
                    this.lastSelectedIndexOfRestoreTree = this.cmbbox_RestoreTreeType.SelectedIndex;
                }
                cmbbox_RestoreTreeType.Items.Clear();
                cmbbox_RestoreTreeType.Items.Add(LocalizationUtility.GetLocalizedMessage("MSG_ONLINE_ACCOUNT"));
                cmbbox_RestoreTreeType.Items.Add(LocalizationUtility.GetLocalizedMessage("MSG_LOCAL_DEVICE"));
                // A value of -1 means there is no selection to restore. Otherwise the same index
                // is selected again after the two localized items are re-added.
                if (this.lastSelectedIndexOfRestoreTree != -1)
                    this.cmbbox_RestoreTreeType.SelectedIndex = this.lastSelectedIndexOfRestoreTree;
              
            }
            catch (Exception ex)
            {
                Write_Trace("Main_UI: " + objUtil.FormatExceptionData(ex));
            }
        }
        #endregion

        private void Main_UI_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // An exit requested through Application.Exit skips the exit check, so the user is
                // not asked again.
                if (e.CloseReason == CloseReason.ApplicationExitCall) //case: while exit from exit button
                    return;
                
                // The handler removes itself before calling ApplicationExit, so a close raised
                // inside that call does not re-enter here. If the exit is refused, the close is
                // cancelled and the handler is attached again for the next attempt.
                this.FormClosing -= Main_UI_FormClosing;
                bool result = ApplicationExit();
                if (!result)
                {
                    e.Cancel = true;
                    this.FormClosing += Main_UI_FormClosing;
                }
            }
            catch (Exception ex)
            {
                Write_Trace("Main_UI_FormClosing: " + ex.Message);
            }
        }

       
        #region Bug 6363 - search tooltip localization

        /// <summary>
        /// Application values 1 or 4 pick the account search text, and 2 or 3 pick the device text,
        /// each with an English fallback. Any other value returns whatever strResourceValue already
        /// held from an earlier call.
        /// </summary>
        private string GetSearchDeviceKey()
        {
            if (Client.Utility.UserDetails.IDRIVEAPPLICATION == 1 || Client.Utility.UserDetails.IDRIVEAPPLICATION == 4)
            {
                strResourceValue = LocalizationUtility.GetLocalizationString("SEARCHACCOUNT");
                strResourceValue = string.IsNullOrEmpty(strResourceValue) ? "Search your account" : strResourceValue;
            }
            else if (Client.Utility.UserDetails.IDRIVEAPPLICATION == 2 || Client.Utility.UserDetails.IDRIVEAPPLICATION == 3)
            {
                strResourceValue = LocalizationUtility.GetLocalizationString("SEARCHPORTABLE");
                strResourceValue = string.IsNullOrEmpty(strResourceValue) ? "Search your Device" : strResourceValue;
            }
            return strResourceValue;
        }
        #endregion

     

        /// <summary>
        /// The help panel and the help picture share the same tooltip key.
        /// </summary>
        private void SetToolTips()
        {
            toolTips.SetToolTip(lbl_BackupProgress, GarviNix.AppResource.ToolTips.GetLocalizationString("TT_SCHEDULE_BKP_UNDERWAY"));
            toolTips.SetToolTip(this.pictSelectiveSync, GarviNix.AppResource.ToolTips.GetLocalizationString("TT_SYNC_SELECTIVE_SYNC"));
            toolTips.SetToolTip(this.pictEditMPC, GarviNix.AppResource.ToolTips.GetLocalizationString("TT_EDIT_FOLDER_NAME"));
            toolTips.SetToolTip(this.pnl_Help, GarviNix.AppResource.ToolTips.GetLocalizationString("MSG_ONLINE_HELP"));
            toolTips.SetToolTip(this.pictHelp, GarviNix.AppResource.ToolTips.GetLocalizationString("MSG_ONLINE_HELP"));
        }

        /// <summary>
        /// When raised on a worker thread, the handler re-invokes itself on the panel's UI thread
        /// with the same arguments and returns.
        /// </summary>
        void diskImageControl1_HideShowPanels(object sender, EventArgs e)
        {
            if (pnl_DiskImgProgress.InvokeRequired)
            {
                pnl_DiskImgProgress.Invoke(new EventHandler(diskImageControl1_HideShowPanels), new object[] { sender, e });
                return;                
            }
            // The progress panel is hidden, and the button image reset, only when the running
            // operation type is neither None nor Restore.
            if (diskImageForm.DiskImageControl.bDiskImageRunning != Backup.Controls.DiskImageOpType.None && diskImageForm.DiskImageControl.bDiskImageRunning != Backup.Controls.DiskImageOpType.Restore)
            {
                pnl_DiskImgProgress.Visible = false;
                pic_DiskImage.Image = GetResourceObject("ide_btn_DiskImgBck_norm");
            }
        }

        /// <summary>
        /// Every step up to the layout change runs only when the previous and current user names
        /// differ. Running backup and restore are ended for the previous user.
        /// </summary>
        private void frmLogin_LoginChanged(object sender, Util.UserChangedEventArgs e)
        {
            try
            {
                Client.Utility.GlobalOperation glb = new Client.Utility.GlobalOperation();
                Util objUtil = new Util(glb.sLogPath, glb.sEXEPath);
                string sPrevUsrName = e.PrevUserName;
                string sCurrUsrName = e.CurrentUser;
                if (sPrevUsrName != sCurrUsrName)
                {
                    BackupEnd();
                    string isPaused = string.Empty;
                    // Reads PAUSEBACKUP from the previous user's profile. A value of "1" asks the
                    // service to clear that user's paused set and records the flag and the
                    // previous name for later use.
                    objUtil.ReadUserProfile(glb.sAppPath + IBCOMMON + "\\" + sPrevUsrName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "PAUSEBACKUP", ref isPaused);
                    if (isPaused == "1")
                    {
                        TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.ClearPausedBackupSet, sPrevUsrName));
                        clearpausedbckuprestore = true;
                        _prevuser = sPrevUsrName;
                    }
                    // Transfers are stopped only when the running backup or restore belongs to the
                    // profile name now held by GlobalOperation.
                    if (bckuprunningforprofile == glb.sprofilename)
                    {
                        StopBackupTransfer(true);

                        m_OperComplete.IsLocalBackupComplete = true;
                        LocalBackupEnd();
                    }
                    RestoreEnd();

                    if (restrunningforprofile == glb.sprofilename)
                    {
                        StopRestoreTransfer(true);
                    }
                    DiskImageEnd();

                    // Rsync users get a backup layout 15 px taller than the tab page. Other users
                    // get it moved to the top and 10 px shorter.
                    if (Client.Utility.UserDetails.GetUserDetailsObj().bIsRsyncUser)
                    {
                        tableLayout_Backuptab.Height = this.Backuptabpage.Height + 15;
                    }
                    else
                    {
                        tableLayout_Backuptab.Top = 0;
                        tableLayout_Backuptab.Height = this.Backuptabpage.Height - 10;
                    }
                }

               // The private cloud layout is applied on every login change, even when the user
               // name did not change. Any exception in this handler is silently ignored.
               if (Client.Utility.UserDetails.GetUserDetailsObj().bPrivateCloud)
               {
                   fpnl_BackupRadioButtons.Hide();
                   this.AlignBackupControl(Util.BackupControlAlign.AccessKey);
               }
               else
               {
                   fpnl_BackupRadioButtons.Show();
                   this.AlignBackupControl(Util.BackupControlAlign.Default);
               }
            }
            catch
            {
            }

        }
        #region Disk Image Implementation
        /// <summary>
        /// Returns true only when the disk image operation may start. A running online backup or
        /// restore blocks it with a message.
        /// </summary>
        private bool diskImageControl1_LaunchDiskImgBkpRst(string strBackupOrRestore)
        {
            try
            {
                if (bBackupIsRunning)
                {
                    MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage( "MSG_ONLINE_BKP_PROGRESS_ERR"),"", MessageBoxFormButtons.Ok);
                    return false;
                }
                else if (bRestoreIsRunning)
                {
                    MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage( "MSG_ONLINE_RST_PROGRESS_ERR"),"", MessageBoxFormButtons.Ok);
                    return false;
                }
                else if (!m_OperComplete.IsLocalBackupComplete)
                {
                    Client.Utility.GlobalOperation glb = new Client.Utility.GlobalOperation();
                    Util objUtil = new Util(glb.sAppPath, glb.sEXEPath, GarviNix.Utility.Util.StripSpecialChars( glb.sprofilename));

                    if (MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage( "MSG_BKP_LOCAL_BKP_CANCEL"), "", MessageBoxFormButtons.YesNo) == System.Windows.Forms.DialogResult.No)
                    {
                        return false;
                    }

                    objUtil.WriteUserProfile(glb.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "BlockLocalSummary", "1");
                    objUtil.WriteintoUTF8file(glb.sAppPath, "Localbackup_term_" + glb.sUsername + ".txt", "3", true);
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion
        /// <summary>
        /// Positions the top-right panel 30 px from the window's right edge. For example, a window
        /// 1000 wide and a panel 200 wide give x = 770.
        /// </summary>
        internal void LoginVisibilitiesinMainUI()
        {
            HideCues();
            pic_Help.Visible = false;
            pnl_TopRight.Location = new Point(this.Width - (pnl_TopRight.Width + 30), 10);
            pnl_NextSchTime.Visible = false;
            syncSettings.DeleteShortcut();

        }

        /// <summary>
        /// Forwards the new sync folder status to the service unchanged.
        /// </summary>
        private void syncSettings_SyncFolderChanged(object sender, Util.StatusEventArgs e)
        {
            //to invoke the service Series change here..
            TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.HandleSyncfolderChange, e.Status));
        }

        /// <summary>
        /// Waits 100 ms and pumps pending window messages before switching to the restore tab. Any
        /// error is ignored.
        /// </summary>
        private void advancedBackup1_ShowRestoreTab(object sender, EventArgs e)
        {
            try
            {
                Thread.Sleep(100);
                Application.DoEvents();
                this.tab_MainTabCntrl.SelectedTab = Restoretabpage;
            }
            catch { }
        }

        /// <summary>
        /// The service is told about the status first, and then the local sync controls are enabled
        /// or disabled to match.
        /// </summary>
        private void syncSettings_SyncStatusUpdated(object sender, Util.StatusEventArgs e)
        {
            //to invoke the service Series change here..
            TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.HandleSyncStatusChange, e.Status));
            SyncEnableDisable();
        }

        /// <summary>
        /// Attaches the connection, message and close handlers and the two timer handlers, then
        /// starts the liveness timer. The disk image notice has its own empty catch, so a failure
        /// there does not stop the remaining subscriptions.
        /// </summary>
        private void CreateClient()
        {
            try
            {
                TCPClientWrapper.Instance.clientConnected += new EventHandler<EventArgs>(client_clientConnected);
                TCPClientWrapper.Instance.MessageReceived += new MessageReceivedEventHandler(Instance_MessageReceived);
                try
                { 
                    diskImageForm.DiskImageControl.ClientCreated();
                }
                catch (Exception)
                { 
                
                }
                TCPClientWrapper.Instance.CloseApp += Instance_CloseApp;
                servicetestertimer.Elapsed += new ElapsedEventHandler(servicetestertimer_Elapsed);
                waittimer.Elapsed += new ElapsedEventHandler(waittimer_Elapsed);
                servicetestertimer.Start();
                // A settings control opens the link while the window is built: when the link came
                // up before these hooks, the window registers now.
                if (TCPClientWrapper.Instance.LinkUp)
                    client_clientConnected(this, EventArgs.Empty);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Stopping the timer first makes each probe time out only once. Pending entries while the
        /// service process still runs mean no reply arrived.
        /// </summary>
        private void waittimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                waittimer.Stop();
                if (serveractivecalls.Count > 0 && Util.IsExeRunning(ResourceDictionary.Resources.GetResource("SERVICEEXE"), false))
                {
                    // Every handler is detached before listening stops, and CreateClient is then
                    // rerun on a new thread. Without the detach, the rerun would attach each
                    // handler a second time.
                    serveractivecalls.Clear();
                    TCPServer.WriteLog("Main UI no reply from service" + Environment.NewLine);
                    TCPClientWrapper.Instance.clientConnected -= client_clientConnected;
                    TCPClientWrapper.Instance.MessageReceived -= Instance_MessageReceived;
                    TCPClientWrapper.Instance.ServerStopped -= Instance_ServerStopped;
                    diskImageForm.DiskImageControl.ClientDisposed();
                    TCPClientWrapper.Instance.CloseApp -= Instance_CloseApp;
                    servicetestertimer.Elapsed -= servicetestertimer_Elapsed;
                    waittimer.Elapsed -= waittimer_Elapsed;
                    TCPClientWrapper.Instance.StopListening();
                    Thread th = new Thread(CreateClient);
                    th.Start();
                }
                else if (IsServiceStopped())
                {
                    serveractivecalls.Clear();
                    TCPClientWrapper.Instance.ServerStopped -= Instance_ServerStopped;
                    EndBackupRestore();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// While the service runs, each tick records the current long time string as a pending
        /// probe, sends it as a ServiceExeTest and starts waittimer, then returns.
        /// </summary>
        private void servicetestertimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (!IsServiceStopped())
            {
                string date = DateTime.Now.ToLongTimeString();
                serveractivecalls.Add(date);
                TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.ServiceExeTest, date));
                waittimer.Start();
                return;
            }
            else if (IsServiceStopped() && !bIsSvcStopWarningShown)
            {
                bIsSvcStopWarningShown = true;
                ServiceName = ResourceDictionary.Resources.GetResource("ServiceDisplayName");
                MessageBoxForm.Show(String.Format(LocalizationUtility.GetLocalizedMessage("MSG_SERVICE_STOPPED"), Util.ProductName) + "\n\n" + String.Format(LocalizationUtility.GetLocalizedMessage("MSG_SERVICE_STOP_HELP"), ServiceName), "Click here", true, RunDialogHandler);
            }

            // Runs on every tick where the service is stopped, including ticks after the warning
            // was shown.
            EndBackupRestore();
        }
    }
}
