/*
 * Handles main-window events for login state, search, tab layout, scheduling from image-backup
 * forms, forced logoff, computer linking and forced rescans of the default backup set. The
 * handlers share form fields such as isLoginSuccessful, bBackupIsRunning,
 * CurrentProgressForBkpsetName and strAdvBkpSetName. Per-user settings are read and written
 * through ReadUserProfile and WriteUserProfile in the user's ini folder under IBCOMMON, and work
 * for the service is sent as messages through TCPClientWrapper.Instance. Tab indices picked in
 * some handlers depend on the order that frmLogin_StatusChanged sets after login. Methods that can
 * be called off the UI thread use Invoke before touching the login form.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Management;
using System.Management.Automation;
using System.Resources;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography;
using System.Threading;
using System.Web.Script.Serialization;
using System.Windows.Forms;
using Backup;
using Backup.Forms;
using Client.Utility;
using GarviNix.MFTEnumeration;
using GarviNix.TCP;
using GarviNix.Utility;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UserControls;
using UserControls.Utility;

namespace Client.Forms
{
    public partial class Main_UI : Form
    {
        /// <summary>
        /// Passes the online control's reload request to the network backup control, so both
        /// controls refresh their backup set lists together.
        /// </summary>
        private void OnlineBackupControl_ReloadNetworkBackupset()
        {
            NetworkBackupControl.ReloadBackupSet();
        }

        /// <summary>
        /// After a change to the system clock or time zone, .NET keeps returning the old cached
        /// zone and culture data. Clearing both caches makes later local-time conversions use the
        /// new settings. Any failure is only traced.
        /// </summary>
        private void SystemEvents_TimeChanged(object sender, EventArgs e)
        {
            try
            {
                objUtil.Write_Trace("SystemEvents TimeChanged triggered from MainUI");
                TimeZoneInfo.ClearCachedData();
                System.Globalization.CultureInfo.CurrentCulture.ClearCachedData();
            }
            catch (Exception ex)
            {
                Write_Trace("SystemEvents_TimeChanged MainUI: " + ex.Message);
            }
        }

        /// <summary>
        /// Records which login source is active so other code in the form can use it later. Any
        /// exception here is ignored.
        /// </summary>
        private void FrmLogin_LoginSourceChanged(Client.Forms.LoginSource loginSource)
        {
            try
            {
                currentLoginSource = loginSource;
            }
            catch
            { }
        }

        /// <summary>
        /// Tab indices follow the order set in frmLogin_StatusChanged. With a cloud drive the order
        /// is Sync, Backup, Restore, Schedule from index 1, so Restore is index 3. Otherwise
        /// Restore is index 2. Selecting the online restore radio button afterwards opens the
        /// restore page in online mode.
        /// </summary>
        private void DiskImageControl_DiskImageRestoreClick(object sender, EventArgs e)
        {
            try
            {
                DiskImageDynamicPanel.Visible = false;
                if (UtilDedup.Instance.IsCloudDrive)
                {
                    tab_MainTabCntrl.SelectTab(3);
                }
                else
                {
                    tab_MainTabCntrl.SelectTab(2);
                }

                rbOnlineRestore.Checked = true;
            }
            catch
            { }
        }

        /// <summary>
        /// Thread body that runs the backward-compatibility check against the application path.
        /// Exceptions are swallowed, because an unhandled exception on a worker thread would end
        /// the whole process.
        /// </summary>
        private static void MachineBackupCompatibilityThread(GlobalOperation GlobalOp, BackWardCompatibe objBackComp)
        {
            try
            {
                objBackComp.MachineBackupCompatibility(GlobalOp.sAppPath);
            }
            catch
            { }
        }

        /// <summary>
        /// Runs when the mouse button is released on the search bar's clear icon. It empties the
        /// query and leaves any other panel as it is.
        /// </summary>
        private void SearchBar_clearIcon_mouseUp(object sender, MouseEventArgs e)
        {
            try
            {
                SearchBar.SearchText = "";
                // The search's or the trash's list gives way to the tree again.
                if (IsSearchWindow)
                    UpdateTrashWindow(false);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Calls setSearchParameters first, so the three placeholder prompts (account, trash,
        /// portable) are current before they are compared. The clear icon is shown only for a real
        /// query. Empty text and any placeholder hide it, and the match ignores case. For example,
        /// a placeholder typed in capitals still hides the icon.
        /// </summary>
        private void SearchBar_SearchBoxVisibleEvent(string text)
        {
            setSearchParameters();

            if (string.IsNullOrEmpty(text))
            {
                SearchBar.m_ClearIcon.Visible = false;
            }
            else
            {
                if ((text.ToLowerInvariant() == searchAccount.ToLowerInvariant()) ||
                    (text.ToLowerInvariant() == searchTrash.ToLowerInvariant()) ||
                    (text.ToLowerInvariant() == searchPoratble.ToLowerInvariant()))
                {
                    SearchBar.m_ClearIcon.Visible = false;
                }
                else
                    SearchBar.m_ClearIcon.Visible = true;
            }
        }

        /// <summary>
        /// Starts a search from the search bar. The user must be logged in, and placeholder text
        /// counts as no query. Rsync users are blocked while a backup or restore runs, and
        /// reindexing must be finished. The search then runs either over the backup tree or over
        /// trash, depending on IsTrashSearch.
        /// </summary>
        private void Search_MouseUp(object sender, MouseEventArgs e)
        {
            try
            {
                if (!UserDetails.GetUserDetailsObj().bLogedin)
                {
                    MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("Please Login to Search your account."), string.Empty);
                    return;
                }

                setSearchParameters();
                // A placeholder prompt left in the box must not be sent as a search term, so it is
                // cleared here.
                if ((SearchBar.SearchText.ToLowerInvariant() == searchAccount.ToLowerInvariant()) ||
                    (SearchBar.SearchText.ToLowerInvariant() == searchTrash.ToLowerInvariant()) ||
                    (SearchBar.SearchText.ToLowerInvariant() == searchPoratble.ToLowerInvariant()))
                {
                    SearchBar.SearchText = "";
                }
                SearchBar.m_RoundTextbox.ForeColor = System.Drawing.Color.Black;
                // An empty textbox ends the handler with no search and no message.
                if (SearchBar.m_RoundTextbox.Text != "")
                {
                    // Only rsync users are refused while a backup or restore is running. Other
                    // users go straight to the reindexing check.
                    if (UserDetails.GetUserDetailsObj().bIsRsyncUser)
                    {
                        if (bBackupIsRunning)
                        {
                            MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_BKPUNDERWAY"), string.Empty);
                            return;
                        }
                        if (bRestoreIsRunning)
                        {
                            MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_RSTUNDERWAY"), string.Empty);
                            return;
                        }
                    }
                    // Searching before reindexing has finished is refused with a message, and the
                    // current result list is left as it is.
                    if (m_OperComplete.IsReindexingComplete)
                    {
                        // Earlier results are removed so the new search fills an empty list.
                        listView_Search.m_ListViewControl.Items.Clear();

                        if (!IsTrashSearch)
                        {
                            // A search is treated as local when the Backup tab shows the local
                            // backup view, or when the Restore tab shows the local tree. Every
                            // other tab and mode searches the online account.
                            if ((tab_MainTabCntrl.SelectedTab == Backuptabpage && isLocalBackupSelected) ||
                               (tab_MainTabCntrl.SelectedTab == Restoretabpage && IsLocalTreeview))
                                bIsLocalBkp = true;
                            else
                                bIsLocalBkp = false;
                            // The location label depends on the application type. Application
                            // types not listed in either branch keep the label text they already
                            // had.
                            if (UserDetails.IDRIVEAPPLICATION == (Int64)UserDetails.ApplicationType.ELMERA
                            || UserDetails.IDRIVEAPPLICATION == (Int64)UserDetails.ApplicationType._DRCADMIN)
                            {
                                if (bIsLocalBkp)
                                {
                                    lblSearchPath.Text = LocalizationUtility.GetLocalizedMessage("LOCATION") + LocalizationUtility.GetLocalizedMessage("DEVICELOCATION");
                                }
                                else
                                {
                                    lblSearchPath.Text = LocalizationUtility.GetLocalizedMessage("LOCATION") + LocalizationUtility.GetLocalizedMessage("ACCOUNTLOCATION");
                                }
                            }
                            else if (UserDetails.IDRIVEAPPLICATION == (Int64)UserDetails.ApplicationType.ELMERAUSER
                                || UserDetails.IDRIVEAPPLICATION == (Int64)UserDetails.ApplicationType.USERADMIN)
                            {
                                // For these application types the label shows the portable path
                                // followed by the username and a closing bracket.
                                lblSearchPath.Text = LocalizationUtility.GetLocalizedMessage("LOCATION") + GetPortablePath() + UserDetails.GetUserDetailsObj().sUsername + "]";
                            }

                            // Searches always start from the root path "/".
                            m_SreachPath = "/";
                            ShowOperationMsg(LocalizationUtility.GetLocalizedMessage("MSG_SEARCHING"));
                            UpdateSearchWindow();
                            // A normal search passes mode value 2 and false to Search. cont_Search
                            // then uses the local/online choice made above.
                            Client.ClientEVSOperations.Search OEVSSearch = new ClientEVSOperations.Search(SearchBar.m_RoundTextbox.Text, "/", "0", ref listView_Search, 2, false, objGlobal);
                            OEVSSearch.cont_Search(bIsLocalBkp);
                        }
                        else
                        {
                            // Trash searches switch the view to the trash list first, pass mode
                            // value 1 and true, and always search online.
                            UpdateTrashWindow(true);
                            Client.ClientEVSOperations.Search OEVSSearch = new ClientEVSOperations.Search(SearchBar.m_RoundTextbox.Text, "/", "0", ref listView_Search, 1, true, objGlobal);
                            OEVSSearch.cont_Search(false);
                        }
                    }
                    else
                    {
                        MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_REINDEXINGUNDERWAY"), string.Empty);                        
                    }
                }
            }
            catch (Exception ex)
            {
                Write_Trace("SearchBar_txt_KeyPress: " + ex.Message);
            }
        }

        /// <summary>
        /// Any click on the online backup control hides the demo cues while the demo timer is
        /// running.
        /// </summary>
        private void OnlineBackupControl_Click()
        {
            try
            {
                if (timer_Demo.Enabled == true)
                {
                    HideCues();
                }
            }
            catch (Exception ex)
            {
            }
        }


        /// <summary>
        /// Keeps the login result and, after a successful login, lays out the tabs for the account
        /// type. ISCLOUDDRIVE is read from the user's ini file, and only the exact value "1" marks
        /// a cloud drive. A cloud drive gets Sync, Backup, Restore, Schedule at indices 1 to 4.
        /// Otherwise the order is Backup, Restore, Schedule, Sync. Checking index 1 first avoids
        /// reassigning pages that are already in place. On logout, index 0 is selected.
        /// </summary>
        private void frmLogin_StatusChanged(bool isLogin)
        {
            isLoginSuccessful = isLogin;
            if (isLoginSuccessful)
            {
                string sIsCloud = string.Empty;
                objUtil.ReadUserProfile(Util.GetLocalPath() + IBCOMMON + "\\" + UserDetails.GetUserDetailsObj().sUsername + "\\", IBWINSERVERINI, ELMERAIDRIVE, "ISCLOUDDRIVE", ref sIsCloud);
                if (sIsCloud == "1")
                {
                    UtilDedup.Instance.IsCloudDrive = true;
                }
                else
                {
                    UtilDedup.Instance.IsCloudDrive = false;
                }

                if (UtilDedup.Instance.IsCloudDrive)
                {
                    if (tab_MainTabCntrl.TabPages[1] != Synctabpage)
                    {
                        tab_MainTabCntrl.TabPages[1] = Synctabpage;
                        tab_MainTabCntrl.TabPages[2] = Backuptabpage;
                        tab_MainTabCntrl.TabPages[3] = Restoretabpage;
                        tab_MainTabCntrl.TabPages[4] = Schtabpage;
                    }
                }
                else
                {
                    if (tab_MainTabCntrl.TabPages[1] != Backuptabpage)
                    {
                        tab_MainTabCntrl.TabPages[1] = Backuptabpage;
                        tab_MainTabCntrl.TabPages[2] = Restoretabpage;
                        tab_MainTabCntrl.TabPages[3] = Schtabpage;
                        tab_MainTabCntrl.TabPages[4] = Synctabpage;
                    }
                }

                // An optional resource picks the tab control style. When present it must parse as
                // Int32, because Int32.Parse is called here with no try block.
                if (GarviNix.AppResource.ResourceDictionary.Resources.GetResource("MainTabControlType").Length > 0)
                {
                    tab_MainTabCntrl.SetControlType(Int32.Parse(GarviNix.AppResource.ResourceDictionary.Resources.GetResource("MainTabControlType")));
                }
                // After the layout is set, the first page after index 0 is opened.
                tab_MainTabCntrl.SelectedIndex = 1;
            }
            else
            {
                tab_MainTabCntrl.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Keeps the restore header's parts sized to the restore title panel. The blue strip takes
        /// the panel width, and each child width grows or shrinks by the same difference. For
        /// example, strip 800 → 900 gives a difference of 100, so an icon panel of 300 becomes 400.
        /// </summary>
        private void PnlRestoreTitle_SizeChanged(object sender, EventArgs e)
        {
            string curSelTab = tab_MainTabCntrl.SelectedTab.Name.Trim().ToLowerInvariant();
            if (curSelTab == "restoretabpage")
            {
                int pnlbluestrip_prewidth = pnl_BlueStrip.Width;
                pnl_BlueStrip.Width = pnlRestoreTitle.Width;
                // Live widths are cached only while the icon panel has a width above 0. When it is
                // 0, the cached field values plus the difference are used instead.
                if ((pnl_RestoreIcons.Width > 0))
                {
                    pnl_restoreIcons_Width = pnl_RestoreIcons.Width;
                    lbl_Dummy_Width = label_Restore_SelectDevice.Width;
                    lbl_Dummy_Width1 = Restore_selectdrive.Width;
                }

                int pnlbluestrip_diff = pnl_BlueStrip.Width - pnlbluestrip_prewidth;

                pnl_restoreIcons_Width = pnl_restoreIcons_Width + pnlbluestrip_diff;
                lbl_Dummy_Width = lbl_Dummy_Width + pnlbluestrip_diff; ;
                lbl_Dummy_Width1 = lbl_Dummy_Width1 + pnlbluestrip_diff;
                pnl_RestoreIcons.Width = pnl_restoreIcons_Width;
                label_Restore_SelectDevice.Width = lbl_Dummy_Width;
                Restore_selectdrive.Width = lbl_Dummy_Width1;

                // Pins the search icons 20 px from the strip's right edge, at y = 3. For example,
                // strip 900 and icons 100 wide gives x = 780.
                pnl_SearchIcons.Location = new System.Drawing.Point(((pnl_BlueStrip.Width) - (pnl_SearchIcons.Width + 20)), 3);

            }
        }

        /// <summary>
        /// Returns true when a PowerShell instance can be created. Any exception, for example a
        /// missing runtime, is logged and the method returns false.
        /// </summary>
        private bool IsPowershellInstalled()
        {
            bool found = false;
            try
            {
                using (System.Management.Automation.PowerShell PowerShellInstance = System.Management.Automation.PowerShell.Create())
                {
                    if (PowerShellInstance != null)
                    {
                        found = true;
                    }
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace(objUtil.FormatExceptionData(ex));
            }
            return found;
        }

        /// <summary>
        /// Opens the scheduler for a backup set picked on the disk image form. A set name ending in
        /// "[local]" in any letter case marks a local schedule. The set is added to the scheduler's
        /// combo box. The back arrow is moved onto the blue strip at x = 10 on the header's row,
        /// and sFromTabPage is set so Back returns to the Backup tab. Exceptions are swallowed, so
        /// a failure partway leaves the steps already done in place.
        /// </summary>
        private void DiskImageForm_LaunchSchedulerScreen(AdvanceBackup.ScheduleEventArgs e)
        {
            try
            {                
                strAdvBkpSetName = e.BackupSet.ToString();
                if (e.BackupSet.ToLowerInvariant().EndsWith("[local]"))
                {
                    bIsLocalSchBackup = true;
                }
                else
                {
                    bIsLocalSchBackup = false;
                }
                bIsSrvrLocalBkpSelected = e.IsLocalBackup;
                tab_MainTabCntrl.SelectedTab = tab_MainTabCntrl.TabPages["Schtabpage"];

                schControl.AddBackupsetToSchCmbbox(e.BackupSet);

                pic_Back.Parent = pnl_BlueStrip;

                Point itemLocation = this.PointToScreen(pic_Back.Location);
                itemLocation = pnl_BlueStrip.PointToClient(itemLocation);
                pic_Back.Location = new Point(10, lbl_Header.Top);
                pic_Back.Visible = true;
                sFromTabPage = "Backuptabpage";
                pic_Back.BringToFront();
                DiskImageDynamicPanel.Hide();
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Does the same as DiskImageForm_LaunchSchedulerScreen, but for the system backup form.
        /// For example, "Docs [LOCAL]" sets bIsLocalSchBackup to true. The back arrow again leads
        /// to the Backup tab.
        /// </summary>
        private void SysBackupForm_LaunchSchedulerScreen(AdvanceBackup.ScheduleEventArgs e)
        {
            try
            {
                strAdvBkpSetName = e.BackupSet.ToString();
                if (e.BackupSet.ToLowerInvariant().EndsWith("[local]"))
                {
                    bIsLocalSchBackup = true;
                }
                else
                {
                    bIsLocalSchBackup = false;
                }
                bIsSrvrLocalBkpSelected = e.IsLocalBackup;
                tab_MainTabCntrl.SelectedTab = tab_MainTabCntrl.TabPages["Schtabpage"];
                schControl.AddBackupsetToSchCmbbox(e.BackupSet);

                pic_Back.Parent = pnl_BlueStrip;

                Point itemLocation = this.PointToScreen(pic_Back.Location);
                itemLocation = pnl_BlueStrip.PointToClient(itemLocation);
                pic_Back.Location = new Point(10, lbl_Header.Top);
                pic_Back.Visible = true;
                sFromTabPage = "Backuptabpage";
                pic_Back.BringToFront();
                DiskImageDynamicPanel.Hide();
            }
            catch (Exception ex) { }
        }

        private void OnlineBackupControl_BackupPendingNotificationEvent(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Logs out when the service reports that this computer was deleted, adopted or had its
        /// adoption cancelled. The message starts as the combined "deleted or replaced" text.
        /// CloudDelete and DeleteOrAdopted change it to the "deleted" text, ComputerAdopted to the
        /// "replaced" text, and ComputerAdoptCancelled to an empty message.
        /// </summary>
        public void LogOffFromAccount(LogOffAccountReason reason = LogOffAccountReason.DeleteOrAdopted)
        {
            string errorMsg = "You have been logged out as this computer has been deleted or replaced by another computer.";
            if(reason == LogOffAccountReason.CloudDelete || reason == LogOffAccountReason.DeleteOrAdopted)
            {
                errorMsg = "You have been logged out as this computer has been deleted.";
            }
            else if (reason == LogOffAccountReason.ComputerAdopted)
            {
                errorMsg = "You have been logged out as this computer has been replaced by another computer.";
            }
            else if (reason == LogOffAccountReason.ComputerAdoptCancelled)
            {
                errorMsg = String.Empty;
            }
            GlobalOperation GlobalOp = new GlobalOperation();
            // Uses a local Util built from a new GlobalOperation, not the form's objUtil field.
            Util objUtil = new Util(GlobalOp.sAppPath, GlobalOp.sEXEPath);
            try
            {
                // IsComputerDeleted is written as "0" only for a cancelled adoption. Every other
                // reason writes "1" and traces the message.
                if (reason == LogOffAccountReason.ComputerAdoptCancelled)
                {
                    objUtil.WriteUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\" + GlobalOp.sUsername + "\\", IBWINSERVERINI, ELMERAIDRIVE, "IsComputerDeleted", "0");
                    objUtil.Write_Trace("Machine logged out. Reason: You have been logged out as this computer adoption is cancelled by user.");
                }
                else
                {
                    objUtil.WriteUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\" + GlobalOp.sUsername + "\\", IBWINSERVERINI, ELMERAIDRIVE, "IsComputerDeleted", "1");
                    objUtil.Write_Trace("Machine logged out. Reason: " + errorMsg);
                }
                syncSettings.DeleteShortcut();

                // Each flag is true when that adoption form is not open, or is open but not
                // visible. Logoff goes ahead only when all five are true, so an adoption dialog on
                // screen is never replaced by the login screen.
                bool AdoptPCHomeHidden = !(Application.OpenForms["AdoptPCHome"] != null && ((AdoptPCHome)Application.OpenForms["AdoptPCHome"]).Visible);
                bool AdoptPCHidden = !(Application.OpenForms["AdoptPC"] != null && ((AdoptPC)Application.OpenForms["AdoptPC"]).Visible);
                bool AdoptPCRenameHidden = !(Application.OpenForms["AdoptPCRename"] != null && ((AdoptPCRename)Application.OpenForms["AdoptPCRename"]).Visible);
                bool AdoptPCReplaceHidden = !(Application.OpenForms["AdoptPCReplace"] != null && ((AdoptPCReplace)Application.OpenForms["AdoptPCReplace"]).Visible);
                bool AdoptPCResultHidden = !(Application.OpenForms["AdoptPCResult"] != null && ((AdoptPCResult)Application.OpenForms["AdoptPCResult"]).Visible);
                if (AdoptPCHomeHidden && AdoptPCHidden && AdoptPCRenameHidden && AdoptPCReplaceHidden && AdoptPCResultHidden)
                {
                    // The same logoff steps run either through Invoke or directly, so the login
                    // form is always changed on the UI thread.
                    if (frmLogin.InvokeRequired)
                    {
                        this.Invoke((System.Windows.Forms.MethodInvoker)delegate ()
                        {
                            frmLogin.Disconnect(this);
                            frmLogin.SetErrorMessage(errorMsg);
                            frmLogin.SetWinSizeProper(0);
                            frmLogin.textBox_Password.Text = string.Empty;
                            frmLogin.textBox_Password.Focus();
                            ShowLoginScreen("loginusername", string.Empty);
                        });
                    }
                    else
                    {
                        frmLogin.Disconnect(this);
                        frmLogin.SetErrorMessage(errorMsg);
                        frmLogin.SetWinSizeProper(0);
                        frmLogin.textBox_Password.Text = string.Empty;
                        frmLogin.textBox_Password.Focus();
                        ShowLoginScreen("loginusername", string.Empty);
                    }
                    // After logoff, an adoption sets AdoptLogout and a cloud delete sets
                    // IS_DELETE_NOTIF_PENDING in the profile. Other reasons write neither value.
                    if(reason == LogOffAccountReason.ComputerAdopted)
                    {
                        objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\" + GlobalOp.sUsername + "\\", IBWINSERVERINI, ELMERAIDRIVE, "AdoptLogout", "1");
                    }
                    else if (reason == LogOffAccountReason.CloudDelete)
                    {
                        objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\" + GlobalOp.sUsername + "\\", IBWINSERVERINI, ELMERAIDRIVE, "IS_DELETE_NOTIF_PENDING", "1");
                    }
                }
                else
                {
                    // Reached when an adoption form is visible. The logoff is skipped and only
                    // traced.
                    objUtil.Write_Trace("Adoption logout failed, condition failed. adopt status : " + (AdoptPCHomeHidden && AdoptPCHidden && AdoptPCRenameHidden && AdoptPCReplaceHidden && AdoptPCResultHidden).ToString());
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("LogOffFromAccount: " + ex.Message);
            }
        }

        /// <summary>
        /// Shows the "deleted" logoff on the login screen. A call from another thread re-enters
        /// itself through Invoke and returns, so the body only runs on the UI thread. Update()
        /// repaints the form before the login screen is shown.
        /// </summary>
        public void DeleteComputerLogOff()
        {
            GlobalOperation GlobalOp = new GlobalOperation();
            Util objUtil = new Util(GlobalOp.sAppPath, GlobalOp.sEXEPath);
            try
            {
                if (frmLogin.InvokeRequired)
                {
                    this.Invoke((System.Windows.Forms.MethodInvoker)delegate ()
                    {
                        DeleteComputerLogOff();
                    });
                    return;
                }

                frmLogin.SetErrorMessage("You have been logged out as this computer has been deleted.");
                Update();
                frmLogin.textBox_Password.Text = string.Empty;
                frmLogin.Disconnect(this);
                ShowLoginScreen("loginusername", string.Empty);
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("DeleteComputerLogOff: " + ex.Message);
            }
        }

        /// <summary>
        /// Links this computer to a device in the account. If the device list cannot be fetched
        /// (canContinue false), nothing else happens. An empty list asks for a new bucket, which
        /// returns the device id. Otherwise the user adopts an existing device, and the list and
        /// stored DeviceId are reloaded afterwards.
        /// </summary>
        public void LinkComputer()
        {
            List<ComboBoxItemDeviceID> deviceIDNodes = new List<ComboBoxItemDeviceID>();
            GlobalOperation GlobalOp = new GlobalOperation();
            Util objUtil = new Util(GlobalOp.sLogPath, GlobalOp.sEXEPath);
            bool canContinue;
            string errmsg = string.Empty;
            string deviceId = string.Empty;

            deviceIDNodes = InvokeDeviceListCommand(GlobalOp, out canContinue, out errmsg);

            if (canContinue)
            {
                if (deviceIDNodes.Count == 0)
                {
                    deviceId = RequestForNewBucket(deviceIDNodes, GlobalOp, objUtil);
                }
                else
                {
                    // Sends NO_ACTIVITY for the default backup set before the adoption dialog
                    // opens.
                    TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.NO_ACTIVITY, DEFAULT_BKPSET));

                    bool isAdoptionSuccessfull = false;
                    // Invoke is synchronous, so isAdoptionSuccessfull is set before the following
                    // lines read it.
                    if (InvokeRequired)
                    {
                        Invoke((System.Windows.Forms.MethodInvoker)delegate ()
                        {
                            isAdoptionSuccessfull = AdoptPC(deviceIDNodes);
                        });
                    }
                    else
                    {
                        isAdoptionSuccessfull = AdoptPC(deviceIDNodes);
                    }

                    // Reloading here replaces both the list and canContinue. The final check below
                    // therefore uses the second fetch's result.
                    deviceIDNodes = InvokeDeviceListCommand(GlobalOp, out canContinue, out errmsg);
                    objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\" + GlobalOp.sUsername + "\\", IBWINSERVERINI, ELMERAIDRIVE, "DeviceId", ref deviceId);
                    // Only a successful adoption tells the service, with a NewDevice change from
                    // the RESTORE source, that the default set now belongs to this device.
                    if (isAdoptionSuccessfull)
                    {
                        var tcpClient = TCPClientWrapper.Instance;
                        var backupsetConfigChanged = new BackupSetContentChanged(GlobalOp.sUsername, DEFAULT_BKPSET, false, BackupSetChangeType.NewDevice, new List<string>(), string.Empty, EnumRequestSource.RESTORE)
                        {
                            ProfileName = Util.StripSpecialChars(Util.GetCurrentProfilename())
                        };
                        tcpClient.SendMessage(backupsetConfigChanged);
                    }
                }
                if (canContinue)
                {
                    FillComboDeviceList(deviceIDNodes, deviceId);
                }
            }
        }

        private void SetOnlineBkpHasMapDrive(bool mappedSetExists)
        {
            bOnlineBkpHasMapDrive = mappedSetExists;
        }
        /// <summary>
        /// Starts a forced rescan of the default backup set after the CPU optimisation option
        /// changes. If an online interactive or scheduled backup of the default set is running, the
        /// user chooses whether to restart it. Yes keeps the new setting and stops the backup on a
        /// worker thread. No reverts the checkbox and ends the handler. In every other case the
        /// change is kept and an information message is shown.
        /// </summary>
        private void SettingsControl_OnOptimizeCPUSelectedEvent(object sender, EventArgs e)
        {
            GlobalOperation GlobalOp = new GlobalOperation();
            string sBackupType = string.Empty;
            Thread threadcheck = null;
            if (bBackupIsRunning)
            {
                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\" + GlobalOp.sUsername + "\\", IBWINSERVERINI, ELMERAIDRIVE
               , "BACKUPTYPE", ref sBackupType);
                if (CurrentProgressForBkpsetName == DEFAULT_BKPSET)
                {
                    if (sBackupType == "ONLINE_INT" || sBackupType == "ONLINE_SCH")
                    {
                        if (DialogResult.Yes == MessageBoxForm.Show("Backup is in Progress. Click on 'Yes' if you wish to restart the ongoing backup. Click 'No' otherwise.", MessageBoxFormButtons.YesNo))
                        {
                            settingsControl.RevertDedupChk(false);
                            threadcheck = new Thread(IsBackupRunning);
                            threadcheck.Start();
                        }
                        else
                        {
                            settingsControl.RevertDedupChk(true);
                            return;
                        }
                    }
                    else
                    {
                        settingsControl.RevertDedupChk(false);
                        MessageBoxForm.Show("Your online backup set will be scanned and the files in the backup set will be updated for backup.", MessageBoxFormButtons.OK);
                    }
                }
                else
                {
                    settingsControl.RevertDedupChk(false);
                    MessageBoxForm.Show("Your online backup set will be scanned and the files in the backup set will be updated for backup.", MessageBoxFormButtons.OK);
                }

                // wait until the backup is successfully stopped
                while (threadcheck != null && threadcheck.IsAlive)
                {
                    System.Windows.Forms.Application.DoEvents();
                    Thread.Sleep(500);
                }
            }
            else
            {
                settingsControl.RevertDedupChk(false);
                MessageBoxForm.Show("Your online backup set will be scanned and the files in the backup set will be updated for backup.", MessageBoxFormButtons.OK);
            }
            // Runs on a worker thread. It reads the content of "Default BackupSet_" plus the
            // stripped profile name and sends it as an unchanged-content FORCEBACKUP request, so
            // the service rescans the set.
            var thrd1 = new Thread(() =>
            {
                string bkpSetName, bkpSetCaption;
                List<string> itemList = new List<string>();
                bkpSetCaption = Util.StripSpecialChars(Util.GetCurrentProfilename());
                bkpSetName = "Default BackupSet_" + bkpSetCaption;
                objUtil.GetBackupSetContent(bkpSetName, GlobalOp.sUsername, ref itemList);
                var tcpClient = TCPClientWrapper.Instance;
                var backupsetConfigChanged = new BackupSetContentChanged(GlobalOp.sUsername, bkpSetName, false, BackupSetChangeType.InNoContentDidChanged, itemList, string.Empty, EnumRequestSource.FORCEBACKUP)
                {
                    ProfileName = bkpSetCaption
                };
                tcpClient.SendMessage(backupsetConfigChanged);
            });
            thrd1.Start();
        }

        /// <summary>
        /// Follows the same flow as the CPU optimisation handler but leaves the checkbox alone. A
        /// running online default-set backup is stopped only when the user answers Yes, and the
        /// forced rescan request is then sent on a worker thread.
        /// </summary>
        public void settingsControl_VerifySelectionNowClicked(object sender, EventArgs e)
        {
            GlobalOperation GlobalOp = new GlobalOperation();
            string sBackupType = string.Empty;
            Thread threadcheck = null;
            if (bBackupIsRunning)
            {
                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\" + GlobalOp.sUsername + "\\", IBWINSERVERINI, ELMERAIDRIVE
               , "BACKUPTYPE", ref sBackupType);
                if (CurrentProgressForBkpsetName == DEFAULT_BKPSET)
                {
                    if (sBackupType == "ONLINE_INT" || sBackupType == "ONLINE_SCH")
                    {
                        if (DialogResult.Yes == MessageBoxForm.Show("Backup is in Progress. Click on 'Yes' if you wish to restart the ongoing backup. Click 'No' otherwise.", MessageBoxFormButtons.YesNo))
                        {
                            threadcheck = new Thread(IsBackupRunning);
                            threadcheck.Start();
                        }
                        else
                        {
                            return;
                        }
                    }
                    else
                    {
                        MessageBoxForm.Show("Your online backup set will be scanned and the files in the backup set will be updated for backup.", MessageBoxFormButtons.OK);
                    }
                }
                else
                {
                    MessageBoxForm.Show("Your online backup set will be scanned and the files in the backup set will be updated for backup.", MessageBoxFormButtons.OK);
                }

                // wait until the backup is successfully stopped
                while (threadcheck != null && threadcheck.IsAlive)
                {
                    System.Windows.Forms.Application.DoEvents();
                    Thread.Sleep(500);
                }
            }
            else
                MessageBoxForm.Show("Your online backup set will be scanned and the files in the backup set will be updated for backup.", MessageBoxFormButtons.OK);
            var thrd1 = new Thread(() =>
            {
                string bkpSetName, bkpSetCaption;
                List<string> itemList = new List<string>();
                bkpSetCaption = Util.StripSpecialChars(Util.GetCurrentProfilename());
                bkpSetName = "Default BackupSet_" + bkpSetCaption;
                objUtil.GetBackupSetContent(bkpSetName, GlobalOp.sUsername, ref itemList);
                var tcpClient = TCPClientWrapper.Instance;
                var backupsetConfigChanged = new BackupSetContentChanged(GlobalOp.sUsername, bkpSetName, false, BackupSetChangeType.InNoContentDidChanged, itemList, string.Empty, EnumRequestSource.FORCEBACKUP)
                {
                    ProfileName = bkpSetCaption
                };
                tcpClient.SendMessage(backupsetConfigChanged);
            });
            thrd1.Start();
        }

        /// <summary>
        /// Asks the service to pause the user's backup. The item XML carries the username and
        /// optype "backup", together with this process id and the set name built from the Windows
        /// user name. After a 1-second pause, the online backup is stopped with code "98".
        /// </summary>
        private void IsBackupRunning()
        {
            GlobalOperation GlobalOp = new GlobalOperation();

            string xmlPausedItemList = string.Format(@"<item username=""{0}"" optype=""{1}""/>"
                         , GlobalOp.sUsername, "backup");
            TCPClientWrapper.Instance.SendMessage(new ApplicationCommand("MAINUI", ApplicationCommands.PAUSE_OPERATION, xmlPausedItemList, Process.GetCurrentProcess().Id, ("Default BackupSet_" + Environment.UserName)));
            Thread.Sleep(1000);
            OnlineBackupControl.StopBackup("98");
        }

        /// <summary>
        /// Tells the service that the exclude list changed, through a RestartBackupMessage. The
        /// flag is true only when a backup of the default set is running, and in that case the
        /// running backup is stopped with code "101" one second later. Otherwise the message is
        /// sent with false and nothing is stopped.
        /// </summary>
        private void settingsControl_ExcludeListChanged(bool isBackupRunning)
        {
            objUtil.Write_Trace("[ExcludeListChange:2 - Received ExcludeListChanged event");
            GlobalOperation GlobalOp = new GlobalOperation();
            var xmlPausedItemList = string.Format(@"<item username=""{0}"" optype=""{1}""/>",
                GlobalOp.sUsername, "backup");
            var defaultBkpSetName = "Default BackupSet_" + Environment.UserName;
            if (isBackupRunning && CurrentProgressForBkpsetName == DEFAULT_BKPSET)
            {
                TCPClientWrapper.Instance.SendMessage(new RestartBackupMessage(true, GlobalOp.sUsername, Environment.UserName, defaultBkpSetName, xmlPausedItemList));
                Thread.Sleep(1000);
                OnlineBackupControl.StopBackup("101");
            }
            else
            {
                TCPClientWrapper.Instance.SendMessage(new RestartBackupMessage(false, GlobalOp.sUsername, Environment.UserName, defaultBkpSetName, xmlPausedItemList));
            }
        }

        /// <summary>
        /// A drop on the advanced backup control brings the Backup tab to the front.
        /// </summary>
        private void advancedBackup1_ItemDragDropped(object sender, ItemDragDroppedEventArgs e)
        {
            tab_MainTabCntrl.SelectedTab = Backuptabpage;
        }

        /// <summary>
        /// A drop on the backup control brings the Server tab to the front.
        /// </summary>
        private void backupControl_ItemDragDropped(object sender, ItemDragDroppedEventArgs e)
        {
            tab_MainTabCntrl.SelectedTab = Servertabpage;
        }
        /// <summary>
        /// Status "1" pauses service polling by clearing pending server calls and stopping both
        /// timers. Any other status turns polling back on.
        /// </summary>
        private void advancedBackup1_StopServicePolling(object sender, Util.StatusEventArgs e)
        {
            if (e.Status == "1")
            {
                serveractivecalls.Clear();
                servicetestertimer.Stop();
                servicetestertimer.Enabled = false;
                waittimer.Stop();
                waittimer.Enabled = false;
            }
            else
            {
                servicetestertimer.Start();
                servicetestertimer.Enabled = true;
                waittimer.Enabled = true;
            }
        }
        /// <summary>
        /// Refreshes the remote storage management view when a backup set is added. Errors are only
        /// traced.
        /// </summary>
        private void backupControl_OnBackupsetAdded(string backupsetname)
        {
            try
            {
                UpdateRemoteManageStorge(true);
            }
            catch (Exception ex)
            {
                Write_Trace("backupControl_OnBackupsetAdded: " + ex.Message);
            }
        }

        private void backupControl_OnBackupsetChanged(string backupsetname)
        {
            // The name is kept as the current backup set for handlers that act on it later.
            m_CurrentBackupSet = backupsetname;
        }

        /// <summary>
        /// The set name always comes from the Windows user name, while the username argument
        /// selects whose content is read. Returns true only when the content can be read and holds
        /// at least one item, so an empty set counts as not available.
        /// </summary>
        public bool IsNetworkBackupsetAvailable(string username)
        {
            string strSetName = string.Concat(new object[]
            {
                "MappedDriveBackupSet_Online_",
                Environment.UserName
            });
            GlobalOperation globalOperation = new GlobalOperation();
            Util util = new Util(globalOperation.sLogPath, globalOperation.sEXEPath);
            List<string> list = new List<string>();
            return util.ReadBackupSetContent(strSetName, username, out list) && list.Count > 0;
        }

        /// <summary>
        /// Forwards the save result from Util to the popup logic.
        /// </summary>
        private void Main_UI_UpdateSaveStatus(object sender, Util.UpdateStatusEventArgs e)
        {
            DisplaySaveChangesPopup(e.IsSuccess);
        }

        /// <summary>
        /// A failed save hides the status panel and stops the timer. A successful save shows the
        /// panel and starts a 10-second timer, whose Tick handler takes over once it fires.
        /// </summary>
        public void DisplaySaveChangesPopup(bool IsSuccess)
        {
            if (!IsSuccess)
            {
                UpdateSchAndSaveStatusPanel(false);
                timer_UpdateSaveStatus.Enabled = false;
                return;
            }
            timer_UpdateSaveStatus.Interval = 10000;
            timer_UpdateSaveStatus.Enabled = true;
            timer_UpdateSaveStatus.Tick += new EventHandler(timer_UpdateSaveStatus_Tick);
            UpdateSchAndSaveStatusPanel(true);
        }
    }
}
