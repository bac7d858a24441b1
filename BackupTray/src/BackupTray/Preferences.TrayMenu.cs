/*
 * Implements the tray-icon side of the Preferences form. It reads flags and counters from the INI
 * profile files under LOCALPATH + IBCOMMON, and turns them into counters and a next-schedule
 * message for a caller outside the form. It also rebuilds the tray menu's text, images, visibility
 * and enabled states each time the menu opens. Click handlers write the same INI keys
 * (PAUSEBACKUP_SCH, DisableAllSchdulers), mirror them into IniParams and a TCP command, and the
 * next mnuTray_Opening pass reads back what they wrote. Launch helpers either bring the GUI
 * executable's window forward with FindWindow, ShowWindow and SetForegroundWindow or start the
 * executable, sometimes with a tab argument. Most methods catch exceptions and write them to the
 * trace log instead of rethrowing.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using GarviNix;
using System.Globalization;
using BackupTray.Properties;
using System.Security.Cryptography;
using System.Xml.Serialization;
using System.Web;
using System.ComponentModel;
using System.Xml.XPath;
using System.Linq;
using Microsoft.Win32;
using GarviNix.AppResource;
using GarviNix.TCP;
using GarviNix.Utility;
using UserControls;
using UserControls.Utility;

namespace BackupTray
{
    public partial class Preferences : Form
    {
        #region CallFromDLL
        /*BOC:Function for launching BriveDor via DLL*/
        public bool BackupNotificaiton(bool bUseCurrentLoginUser, out Int64 nTotCnt, out Int64 nTotSyncCnt, out Int64 nTotErrCnt, out Int64 nTotBkdCnt, out string strNextTransferTime)
        {
            // On success this fills the four counters and the next-schedule message and returns
            // true. If any step in the outer try throws, every output is zeroed and it returns
            // false, so one unparsable counter value fails the whole call rather than only that
            // count.
            string sDefaultUserName = "";
            string sConfigPassword = "";
            string sNextTransferTime = "";
            string backsetorrestore = string.Empty;

            try
            {
                // Get the folder details from the dll
                nTotCnt = 0L;
                // The out parameters are assigned before any read so that every path, including
                // the catch, leaves them set. Each counter below stays 0 when its key is missing
                // or empty.
                nTotSyncCnt = 0L;
                nTotErrCnt = 0L;
                nTotBkdCnt = 0L;
                strNextTransferTime = "";
                string strTotCnt = "";
                // Each counter is read as text from the ELMERAIDRIVE section of IBWINIDRIVEINI,
                // normalized by ConvertToType and then parsed with Int64.Parse.
                objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "CONSIDERCNT", ref strTotCnt);
                if (strTotCnt != "")
                {
                    nTotCnt = Int64.Parse(GarviNix.Utility.Util.ConvertToType("Int64", strTotCnt));
                }
                else
                {
                    nTotCnt = 0L;
                }
                // strTotCnt is cleared before each read, so the empty check that follows looks at
                // the key just read and not at leftover text from the previous counter.
                strTotCnt = "";
                objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "SYNCCNT", ref strTotCnt);
                if (strTotCnt != "")
                {
                    nTotSyncCnt = Int64.Parse(GarviNix.Utility.Util.ConvertToType("Int64", strTotCnt));
                }
                else
                {
                    nTotSyncCnt = 0L;
                }
                strTotCnt = "";
                objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "ERRORCNT", ref strTotCnt);
                // The error count uses two separate checks instead of if/else but gets the same
                // result as the other counters: 0 for an empty value, the parsed number otherwise.
                if (strTotCnt == "")
                {
                    nTotErrCnt = 0L;
                }
                if (strTotCnt != "")
                {
                    nTotErrCnt = Int64.Parse(GarviNix.Utility.Util.ConvertToType("Int64", strTotCnt));
                }
                strTotCnt = "";
                objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "BACKEDUPCNT", ref strTotCnt);
                if (strTotCnt != "")
                {
                    nTotBkdCnt = Int64.Parse(GarviNix.Utility.Util.ConvertToType("Int64", strTotCnt));
                }
                else
                {
                    nTotBkdCnt = 0L;
                }
                // When the caller does not force the logged-in user, the account in CURRBACC is
                // tried first. An empty value or "0" there falls back to UserName, so with
                // bUseCurrentLoginUser true only UserName is used.
                if (!bUseCurrentLoginUser)
                {
                    objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "CURRBACC", ref sDefaultUserName);
                }
                if (String.IsNullOrEmpty(sDefaultUserName) || sDefaultUserName.Trim() == "0")
                { objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref sDefaultUserName); }
                // The password file is <user>\<user>.txt under the common folder and is decrypted
                // with Util.DecryptPwd; the user name is trimmed for both the folder and the file
                // name.
                objUtil.Read_File(LOCALPATH + IBCOMMON + "\\" + sDefaultUserName.Trim() + "\\", sDefaultUserName.Trim() + ".txt", ref sConfigPassword);
                sConfigPassword = Util.DecryptPwd(sConfigPassword);
                // Runs before the message logic below, which reads sBackupsetname,
                // sSchedulerDateTime and sSmallDate for this user.
                GetImmediateSchedulerData(sDefaultUserName);
                // The word placed into the message is the localized restore word when the set is
                // RESTORE_SET, compared case-insensitively, and the localized backup word
                // otherwise.
                if (sBackupsetname.ToLowerInvariant() == RESTORE_SET.ToLowerInvariant())
                { backsetorrestore = LocalizationUtility.GetLocalizedMessage("MSG_OPTIT_REST"); } //this word option set as "Restore" and not as "Restoration"
                else
                {
                    backsetorrestore = LocalizationUtility.GetLocalizedMessage("MSG_OPTIT_BKP"); //this word option set as "Backup" and not as "Backup Now"
                    string LastSchBkpsetype = string.Empty;
                    objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LastSchBkpset", ref LastSchBkpsetype);
                }
                // A dated message is built only when a schedule time exists, sSmallDate is neither
                // of the two special values and a user name is known. If sSmallDate is shorter
                // than 12 characters, sNextTransferTime stays empty.
                if (sSchedulerDateTime != "" && sSmallDate != "000000010000" && sSmallDate != "000000000000" && sDefaultUserName != "")
                {
                    //this should be 12 character
                    if (sSmallDate.Length >= 12)
                    {
                        try
                        {
                            // The stored time must match MM-dd-yyyy H:mm:ss in the invariant
                            // culture; it is then re-rendered with DateTime.ToString in the
                            // current culture. If parsing fails, the catch below puts the raw
                            // stored text into the message instead.
                            sNextTransferTime = string.Format(LocalizationUtility.GetLocalizedMessage("MSG_YOUR_NXT_SCHED"), backsetorrestore, LocalizationUtility.GetLocalizedMessage("MSG_START_ON"), System.DateTime.ParseExact(sSchedulerDateTime, "MM-dd-yyyy H:mm:ss", CultureInfo.InvariantCulture).ToString());
                        }
                        catch
                        {
                            sNextTransferTime = string.Format(LocalizationUtility.GetLocalizedMessage("MSG_YOUR_NXT_SCHED"), backsetorrestore, LocalizationUtility.GetLocalizedMessage("MSG_START_ON"), sSchedulerDateTime);
                        }
                    }
                }
                else
                {
                    // strNextTrfValue keeps the raw schedule time even when no dated message is
                    // shown. The value "000000010000" selects the immediate-start message; any
                    // other case selects the no-scheduled-jobs message.
                    strNextTrfValue = sSchedulerDateTime;
                    if (sSmallDate == "000000010000")
                    {
                        sNextTransferTime = LocalizationUtility.GetLocalizedMessage("MSG_NEXT") + backsetorrestore + LocalizationUtility.GetLocalizedMessage("MSG_OP_START_IMDTLY");

                    }
                    else
                    {
                        sNextTransferTime = LocalizationUtility.GetLocalizedMessage("MSG_YOUR_NXT_SCH_EVENT_NO_SCHJOBS");
                    }
                }
                // While a scheduled job runs, the message can be replaced twice: first with the
                // in-progress text when the schedule belongs to this user, then with the paused
                // text if PAUSEBACKUP_SCH is "1". A paused job therefore reports paused even when
                // it belongs to another user.
                if (CheckforSchduleBackupStatus())
                {
                    try
                    {
                        // The ManageScheduler form is created on first use and reused afterwards,
                        // and ReadSchData reloads its data before the ownership check. A failure
                        // anywhere in this block keeps whatever message was set up to that point.
                        if (frm_ManageSch == null)
                        {
                            frm_ManageSch = new ManageScheduler();
                        }
                        frm_ManageSch.ManageSch.ReadSchData(false, false);
                        if (frm_ManageSch.ManageSch.IsSchForCurrentUser(sDefaultUserName))
                        {
                            sNextTransferTime = LocalizationUtility.GetLocalizedMessage("MSG_SCHJOB_PRGS");
                        }
                        string PAUSEBACKUP_SCH = string.Empty;
                        objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PAUSEBACKUP_SCH", ref PAUSEBACKUP_SCH);
                        if (PAUSEBACKUP_SCH == "1")
                        {
                            sNextTransferTime = LocalizationUtility.GetLocalizedMessage("MSG_BKP_PAUSE");
                        }
                    }
                    catch
                    {

                    }
                }
                else
                {
                    // With no scheduled job running, the progress form is hidden. Because this
                    // method can run on a thread other than the form's, the Hide call goes through
                    // Invoke whenever InvokeRequired is true.
                    if (frmProgress.InvokeRequired)
                    {
                        frmProgress.Invoke(new MethodInvoker(() =>
                        {
                            if (frmProgress.Visible)
                            {
                                frmProgress.Hide();
                            }
                        }));
                    }
                    else
                    {
                        if (frmProgress.Visible)
                        {
                            frmProgress.Hide();
                        }
                    }
                }
                strNextTransferTime = sNextTransferTime;
                return true;
            }
            catch(Exception e)
            {
                nTotCnt = 0L;
                nTotSyncCnt = 0L;
                nTotErrCnt = 0L;
                nTotBkdCnt = 0L;
                strNextTransferTime = "";
                objUtil.Write_Trace("Error in Preferences.BackupNotificaiton: " + e.Message);
                return false;
            }

        }
        private bool getQuotaExceedMessageStatus(string strUsrName, bool bQuotaExceeded)
        {
            // Decides from the PLAN value in the user's IBWINSERVERINI, trimmed and compared
            // case-insensitively. BUSINESS and Unpaid give true, Personal only when the quota is
            // not exceeded, Paid in both cases, and any other or empty plan gives false; for
            // example, Personal with bQuotaExceeded true returns false. An exception, such as a
            // null strUsrName reaching Trim, is traced and yields false.
            string sProductPlan = "";
            bool bShowExpiryMsg = false;
            try
            {
                objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\" + strUsrName.Trim() + "\\", IBWINSERVERINI, ELMERAIDRIVE, "PLAN", ref sProductPlan);

                if (sProductPlan.Trim().ToLowerInvariant() == "BUSINESS".ToLowerInvariant())
                {
                    bShowExpiryMsg = true;
                }
                else 
                {
                    if (sProductPlan.Trim().ToLowerInvariant() == "Personal".ToLowerInvariant() ||
                        sProductPlan.Trim().ToLowerInvariant() == "Paid".ToLowerInvariant())
                    {
                        if (bQuotaExceeded == false)
                        {
                            bShowExpiryMsg = true;
                        }
                    }
                    if (sProductPlan.Trim().ToLowerInvariant() == "Paid".ToLowerInvariant())
                    {
                        if (bQuotaExceeded == true)
                        {
                            bShowExpiryMsg = true;
                        }

                    }
                }
                if (sProductPlan.Trim().ToLowerInvariant() == "Unpaid".ToLowerInvariant())
                {
                    bShowExpiryMsg = true;
                }
                return bShowExpiryMsg;
                
            }
            catch (Exception e)
            {
                objUtil.Write_Trace("Error in Preferences.getQuotaExceedMessageStatus: " + e.Message);
                return false;
            }
        }
        #endregion

        #region Menu Creation

        #region Open saved files

        //Launches BriveDorWindows application
        private void LaunchBriveDor()
        {
            // Brings the GUI executable's window forward if it is already running for this
            // profile, and starts it otherwise. The early return while MAINUI_LOADING is "1" stops
            // clicks made during startup from launching a second instance, since no window is
            // found yet.
            string InteractiveMaintenance = string.Empty;
            try
            {
                objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "MAINUI_LOADING", ref InteractiveMaintenance);
                if (InteractiveMaintenance == "1")//Findwindow will return 0 till the time mainui not loaded
                {
                    return;
                }
                int iHandle = 0;
                // The window is looked up by its title: strPortable normally, "Login" for a thin
                // client.
                if (IsThinClient == false)
                {
                    iHandle = FindWindow(null, strPortable);
                }
                else
                {
                    iHandle = FindWindow(null, "Login");
                }
                // A launch happens when no window was found or the process is not running from the
                // current profile. In that second case a window belonging to another profile's
                // instance is not brought forward.
                if (iHandle == 0 || GarviNix.Utility.Util.IsProcessRunningFromCurrentProfile(BRIVEDOR_GUI_EXE_NAME) == false)
                {

                    if (System.IO.File.Exists(FILEPATHNAME + BRIVEDOR_GUI_EXE_NAME))
                    {
                        // IsSettingsCall is used up by a single launch: that launch passes the
                        // "settings" argument and the flag is reset, so later launches open the
                        // default view.
                        if (IsSettingsCall)
                        {
                            Process.Start(FILEPATHNAME + BRIVEDOR_GUI_EXE_NAME, "settings");
                            IsSettingsCall = false;
                        }
                        else
                        {
                            Process.Start(FILEPATHNAME + BRIVEDOR_GUI_EXE_NAME);
                        }
                        // WM_MAINUI_LOADCOMPLETE in the INI file and m_MainUILoadComplete are both
                        // reset after each launch, so the new instance's load starts from
                        // not-complete.
                        objUtil.WriteUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "WM_MAINUI_LOADCOMPLETE", "0");
                        //To avoid error message on mainui startup have initialized false.
                        m_MainUILoadComplete = false;
                    }
                }
                else
                {
                    // 1 is the Win32 SW_SHOWNORMAL command, which restores a minimized window
                    // before it is given focus.
                    ShowWindow(iHandle, 1);
                    SetForegroundWindow(iHandle);
                }
            }
            catch (Exception e)
            {
                objUtil.Write_Trace("Error in Preferences.LaunchBriveDor: " + e.Message);
            }
        }

        //Write first bit in the file
        private bool WriteFirstBit(string sFileName, string sBitInfo)
        {
            // Replaces the first two characters of the UTF-16 text in the named file under
            // LOCALPATH + IBCOMMON with sBitInfo and keeps the rest. For example, sBitInfo "1"
            // over existing text "ab\r\nrest" gives "1\r\nrest". When the file is missing or
            // empty, "\r\n" is appended to sBitInfo; text of only one or two characters is
            // dropped, leaving just sBitInfo. Returns false on any exception.
            string strReadFileInfo = "";
            string strFileInfo = "";
            FileStream fs = null;
            byte[] b = null;

            try
            {
                if (File.Exists(LOCALPATH + IBCOMMON + "\\" + sFileName))
                {
                    fs = System.IO.File.Open(LOCALPATH + IBCOMMON + "\\" + sFileName, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite);
                    // The whole file is read as bytes and decoded with Encoding.Unicode, which is
                    // UTF-16 little-endian.
                    b = new BinaryReader(fs).ReadBytes((int)fs.Length);
                    if (b.Length != 0)
                    {
                        strReadFileInfo = System.Text.Encoding.Unicode.GetString(b);
                    }
                    if (strReadFileInfo == "")
                    {
                        sBitInfo = sBitInfo + "\r\n";
                    }
                    if (fs != null)
                    {
                        fs.Close();
                        fs.Dispose();
                    }
                }
                else
                {
                    sBitInfo = sBitInfo + "\r\n"; ;
                }
                // Substring(2) removes the first two characters of the old text, and sBitInfo
                // takes their place.
                strFileInfo = sBitInfo + (strReadFileInfo.Length > 2 ? strReadFileInfo.Substring(2) : "");
                objUtil.WriteFile(LOCALPATH + "\\" + IBCOMMON + "\\", sFileName, strFileInfo, Encoding.Unicode);
                return (true);
            }
            catch
            {
                return (false);
            }
        }

        #endregion

        //Updates the tray menu items before the menu opens
        private void mnuTray_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The menu is rebuilt from the INI files on every opening instead of cached state, so
            // values written by the click handlers or other processes appear the next time it
            // opens. Some items are set more than once in this method, and the later assignment is
            // the one that stays.
            string strPauseFlag = "";
            try
            {
                //BOC: Added for 11.0.0.9 Product Enhancement
                string AdoptLogout = string.Empty;
                // The logout item reads SWITCH_USER only when a user is configured, no delete
                // notification is pending for that user, the computer is not marked deleted and
                // AdoptLogout is not "1". In every other case it reads "Sign in".
                objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref sUserName);
                string IS_DELETE_NOTIF_PENDING = string.Empty;
                objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\" + sUserName.Trim() + "\\", IBWINSERVERINI, ELMERAIDRIVE, "IS_DELETE_NOTIF_PENDING", ref IS_DELETE_NOTIF_PENDING);
                if (!string.IsNullOrEmpty(sUserName))
                {
                    objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\" + sUserName.Trim() + "\\", IBWINSERVERINI, ELMERAIDRIVE, "AdoptLogout", ref AdoptLogout);
                    objUtil.Write_Trace("[ADOPTLOGOUT] : adoptlogut value " + AdoptLogout);
                    if (IS_DELETE_NOTIF_PENDING != "1" && !DeleteComputerUtil.IsComputerDeleted(sUserName.Trim(), GarviNix.Utility.Util.GetCurrentProfilename().Trim()))
                    {
                        mnuLogout.Text = (AdoptLogout == "1") ? "Sign in" : SWITCH_USER;
                    }
                    else
                    {
                        mnuLogout.Text = "Sign in";
                    }
                }
                else
                {
                    mnuLogout.Text = "Sign in";
                }
                //EOC: Added for 11.0.0.9 Product Enhancement

                // For BriveDor Thin Client
                if (IsThinClient && (!string.IsNullOrEmpty(sUserName)) && IS_DELETE_NOTIF_PENDING != "1" && !DeleteComputerUtil.IsComputerDeleted(sUserName.Trim(), GarviNix.Utility.Util.GetCurrentProfilename().Trim()))
                {
                    // Shown only for a thin client under the same user and deletion conditions as
                    // above. The label is shortened by GetTrayUserName while the hover handler
                    // shows the full name as a tooltip, and prevUser records which user was
                    // displayed.
                    mnuLoggedInUser.Visible = true;
                    string sCurrentUserName = GetTrayUserName(sUserName);
                    mnuLoggedInUser.Text = sCurrentUserName;
                    mnuLoggedInUser.MouseEnter += Preferences_MouseHover;
                    prevUser = sUserName;
                }
                else
                {
                    mnuLoggedInUser.Visible = false;
                }
                //To enable switch user option to original location restore.
                if (GarviNix.Utility.Util.CurrentUser(LOCALPATH) != GarviNix.Utility.Util.GetCurrentProfilename())
                {
                    // When the user recorded for LOCALPATH differs from the running profile, the
                    // Windows account name is written as AppProfileUser.
                    objUtil.WriteUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "AppProfileUser", Environment.UserName);
                }
                //added to enable and disable cancel backup and pause backup from the right click menu
                if (CheckforSchduleBackupStatus())
                {
                    // While a scheduled job runs, stop and pause are enabled. View Progress is
                    // offered only if the GUI executable is not already running for this profile.
                    mnuStopSchBackup.Enabled = true;
                    mnuPauseBackup.Enabled = true;

                    if (!GarviNix.Utility.Util.IsExeRunning(BRIVEDOR_GUI_EXE_NAME, GarviNix.Utility.Util.GetCurrentProfilename()))
                    {
                        mnu_ViewProgress_1.Enabled = true;
                    }
                    else
                    {
                        mnu_ViewProgress_1.Enabled = false;
                    }

                    if (IDRIVEAPPLICATION == ApplicationID.ELMERA_OEM)
                    {

                        // For ApplicationID.ELMERA_OEM, pause is disabled again when
                        // dt_struct.dwData is 2 or when the running scheduled set is RESTORE_SET.
                        if ((int)dt_struct.dwData == 2)
                        {
                            mnuPauseBackup.Enabled = false;
                        }
                        else
                        {
                            if (objUtil.GetCurrentScheduledBackupSetName().ToLowerInvariant().Equals(RESTORE_SET.ToLowerInvariant()))
                            {
                                //Unable to Pause the Scheduled Job as this operation is already in progress from command line (or) Dashboard.
                                mnuPauseBackup.Enabled = false;
                            }
                            else
                            {
                                mnuPauseBackup.Enabled = true;
                            }
                        }
                    }

                    // In both branches the pause item's image and text follow PAUSEBACKUP_SCH.
                    // This matters because mnuPauseBackup_Click decides which way to toggle by
                    // comparing this text.
                    objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PAUSEBACKUP_SCH", ref strPauseFlag);
                    if (strPauseFlag == "1")
                    {
                        mnuPauseBackup.Image = (Image)resourceManager.GetObject(ResourceDictionary.Resources.GetResource("IMG_TRAYMNU_RESUME"));
                        mnuPauseBackup.Text = LocalizationUtility.GetLocalizedMessage("TT_RESUMESCHBACKUP");
                    }
                    else
                    {
                        mnuPauseBackup.Image = (Image)resourceManager.GetObject(ResourceDictionary.Resources.GetResource("IMG_TRAYMNU_PAUSE"));
                        mnuPauseBackup.Text = LocalizationUtility.GetLocalizedMessage("TT_PAUSESCHBACKUP");
                    }
                }
                else
                {
                    objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PAUSEBACKUP_SCH", ref strPauseFlag);
                    if (strPauseFlag == "1")
                    {
                        mnuPauseBackup.Image = (Image)resourceManager.GetObject(ResourceDictionary.Resources.GetResource("IMG_TRAYMNU_RESUME"));
                        mnuPauseBackup.Text = LocalizationUtility.GetLocalizedMessage("TT_RESUMESCHBACKUP");
                    }
                    else
                    {
                        mnuPauseBackup.Image = (Image)resourceManager.GetObject(ResourceDictionary.Resources.GetResource("IMG_TRAYMNU_PAUSE"));
                        mnuPauseBackup.Text = LocalizationUtility.GetLocalizedMessage("TT_PAUSESCHBACKUP");
                    }
                    // With no scheduled job, pause and stop are disabled. View Progress stays
                    // enabled only when IniParams has "InteractiveRunning" set to "1" and the GUI
                    // executable is not running for this profile; ContainsKey guards the lookup
                    // when the key is absent.
                    mnuPauseBackup.Enabled = false;
                    mnuStopSchBackup.Enabled = false;

                    if (IniParams.ContainsKey("InteractiveRunning") && IniParams["InteractiveRunning"] == "1" && !GarviNix.Utility.Util.IsExeRunning(BRIVEDOR_GUI_EXE_NAME, GarviNix.Utility.Util.GetCurrentProfilename()))
                    {
                        mnu_ViewProgress_1.Enabled = true;
                    }
                    else
                    {
                        mnu_ViewProgress_1.Enabled = false;
                    }
                }

                string strDisColor = "";
                objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "DisableAllSchdulers", ref strDisColor);

                // When DisableAllSchdulers is "1", the item offers to enable the jobs and Manage
                // All is disabled. The schedule-file check further down can enable Manage All
                // again.
                if (strDisColor.Trim() == "1")
                {
                    mnuDisableBackupSch.Text = LocalizationUtility.GetLocalizedMessage("MSG_ENBLE");
                    mnuDisableBackupSch.Image = (Image)resourceManager.GetObject(ResourceDictionary.Resources.GetResource("IMG_TRAYMNU_ENABLE"));
                    mnuDisableBackupSch.Text = LocalizationUtility.GetLocalizedMessage("MSG_ENBLE_JOBS");
                    mnuDisableBackupSch.Image = (Image)resourceManager.GetObject(ResourceDictionary.Resources.GetResource("IMG_TRAYMNU_ENABLE"));
                    mnuManageAllSchJob.Enabled = false;
                }
                else
                {
                    mnuDisableBackupSch.Text = LocalizationUtility.GetLocalizedMessage("MSG_DISABLE");
                    mnuDisableBackupSch.Image = (Image)resourceManager.GetObject(ResourceDictionary.Resources.GetResource("IMG_TRAYMNU_DISABLE"));
                    mnuDisableBackupSch.Text = LocalizationUtility.GetLocalizedMessage("MSG_DISABLE_JOBS");
                    mnuDisableBackupSch.Image = (Image)resourceManager.GetObject(ResourceDictionary.Resources.GetResource("IMG_TRAYMNU_DISABLE"));

                    mnuManageAllSchJob.Enabled = true;
                }
                objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "CDPCHECKED", ref strDisColor);

                string sConfigPassword = "";

                // UserName is read again and, when present, its decrypted password. An empty name
                // or password disables Status and the enable/disable item; CDP is disabled either
                // way.
                objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref sUserName);
                if (sUserName != "")
                {
                    objUtil.Read_File(LOCALPATH + IBCOMMON + "\\" + sUserName.Trim() + "\\", sUserName.Trim() + ".txt", ref sConfigPassword);
                    sConfigPassword = Util.DecryptPwd(sConfigPassword);
                }
                mnuWebManagement.Visible = false;
                if (sUserName == "" || sConfigPassword == "")
                {
                    mnuCDP.Enabled = false;
                    mnuStatus.Enabled = false;
                    mnuDisableBackupSch.Enabled = false;

                }
                else
                {
                    mnuStatus.Enabled = true;
                    mnuDisableBackupSch.Enabled = true;
                    mnuCDP.Enabled = false;
                }
                string sSchFileContent = "";
                // Scheduler is enabled only when the schedule data file can be read and holds more
                // than 10 characters. In that case Manage All is enabled only if the text contains
                // "bksetname=" in any letter case. A shorter file or a failed read leaves Manage
                // All as set earlier.
                if (objUtil.Read_File(LOCALPATH + IBCOMMON + "\\", SCHDATAFILE, ref sSchFileContent))
                {
                    mnuScheduler.Enabled = true;
                    if (sSchFileContent.Length > 10)
                    {
                        if (sSchFileContent.ToLowerInvariant().Contains("bksetname="))
                        {
                            mnuManageAllSchJob.Enabled = true;
                        }
                        else
                        {
                            mnuManageAllSchJob.Enabled = false;
                        }
                    }
                    else
                    {
                        mnuScheduler.Enabled = false;
                    }
                }
                else
                {
                    mnuScheduler.Enabled = false;
                }
                // This status tag is applied after the encryption block: "1" disables the
                // enable/disable item and any other value enables it, which overrides the
                // credential check above.
                string StatusTag = objUtil.CustomXMLReadTagValue(LOCALPATH + @"\" + IBCOMMON + @"\", SCHDATAFILE, @"status");
                // KEYSTATUS from the user's IBWINSERVERINI goes into strConfiStatus, and
                // SetGetPvtKey returns a status flag. The encryption item is hidden when KEYSTATUS
                // is empty, shown as configuration for any value other than SET, shown as settings
                // for SET with flag 5, and hidden otherwise.
                objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\" + sUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "KEYSTATUS", ref strConfiStatus);
                // To keep the menu item visible, if key management is locked or not reset.
                string sEncStr = string.Empty;
                int nStatusFlag = SetGetPvtKey(objUtil, ref sEncStr);
                if (string.IsNullOrEmpty(strConfiStatus))
                {
                    // Do not display menu item if Key is not set.
                    mnuEncryptionForm.Visible = false;
                }
                else if (strConfiStatus.Trim().ToLowerInvariant() != "SET".ToLowerInvariant())
                {
                    mnuEncryptionForm.Text = "Encryption Configuration";
                    mnuEncryptionForm.ToolTipText = "Set an encryption key for your machine";
                    mnuEncryptionForm.Visible = true;
                }
                else if ((strConfiStatus.Trim().ToLowerInvariant() == "SET".ToLowerInvariant()) && (nStatusFlag == 5)) // 5- CLOSE
                {
                    mnuEncryptionForm.Text = "Encryption Settings";
                    mnuEncryptionForm.ToolTipText = "Validate the encryption key for your machine";
                    mnuEncryptionForm.Visible = true;
                }
                else
                {
                    mnuEncryptionForm.Visible = false;
                }
                if (StatusTag == "1")
                {
                    mnuDisableBackupSch.Enabled = false;
                }
                else
                {
                    mnuDisableBackupSch.Enabled = true;
                }
                // CDP is hidden for RSync users and for ApplicationID.BRIVEDOR_NSP and
                // ApplicationID.ELMERA; only ApplicationID.BRIVEDOR updates the sync item.
                // Application.DoEvents lets pending window messages be processed before
                // ShowHideStopAllBackups runs.
                if (bIsRSyncUser)
                {
                    mnuCDP.Visible = false;
                }
                else
                {
                    if (IDRIVEAPPLICATION == ApplicationID.BRIVEDOR_NSP || IDRIVEAPPLICATION == ApplicationID.ELMERA)
                    {
                        mnuCDP.Visible = false;
                    }
                    if (IDRIVEAPPLICATION == ApplicationID.BRIVEDOR)
                    {
                        ShowHideSyncMenuItem();
                    }
                    Application.DoEvents();
                    ShowHideStopAllBackups();
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in mnuTray_Opening, reason: " + ex.Message);
            }
        }

        //thinclient: To display the current logged in user name as a tooltip it mouse hover on it.
        /// <summary>
        /// Tooltip values are replaced so that it wont get hang if user name contains cross icon[0x2327] in tooltip.
        /// </summary>
        private void Preferences_MouseHover(object sender, EventArgs e)
        {
            // UserName is read on every hover, so the tooltip shows the full, untruncated name
            // currently stored. An empty value leaves the previous tooltip in place.
            string sCurrentLoginUser = string.Empty;
            objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref sCurrentLoginUser);
            if (!string.IsNullOrEmpty(sCurrentLoginUser))
            {
                mnuLoggedInUser.ToolTipText = sCurrentLoginUser;
            }
        }

        private string GetTrayUserName(string uname)
        {
            // Names longer than 20 characters are shortened to the first 10, "..." and the last 7;
            // for example, "abcdefghijklmnopqrstuvwx" (24 characters) becomes "Current User :
            // abcdefghij...rstuvwx". Names of 20 characters or fewer are appended whole. A null
            // name throws inside the try, and the bare prefix is returned.
            string sCurrentUserName = "Current User : " ;
            try
            {
                if (uname.Length > 20)
                {
                    string sTempFirst = uname.Substring(0, 10);
                    string sTempLast = uname.Substring(uname.Length - 7, 7);
                    sCurrentUserName = sCurrentUserName + sTempFirst + "..." + sTempLast ;
                }
                else
                {
                    sCurrentUserName = sCurrentUserName + uname;
                }
                return sCurrentUserName;
            }
            catch (Exception)
            {
                objUtil.Write_Trace("Exception occured while parsing username in GetTrayUserName");
                return sCurrentUserName;
            }
        }
        #region Manage Backup
        //pauses or resumes the scheduled job
        private void mnuPauseBackup_Click(object sender, System.EventArgs e)
        {
            // Toggles by comparing the item text with the localized pause string, so it relies on
            // mnuTray_Opening having set that text from PAUSEBACKUP_SCH. Each direction updates
            // the menu item, the INI flag, IniParams["PauseStatus"], a PauseCommand sent through
            // TCPClientWrapper and the progress form, in that order.
            try
            {
                if (mnuPauseBackup.Text == LocalizationUtility.GetLocalizedMessage("TT_PAUSESCHBACKUP"))
                {
                    mnuPauseBackup.Text = LocalizationUtility.GetLocalizedMessage("TT_RESUMESCHBACKUP");
                    mnuPauseBackup.Image = (Image)resourceManager.GetObject(ResourceDictionary.Resources.GetResource("IMG_TRAYMNU_RESUME"));
                    objUtil.WriteUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PAUSEBACKUP_SCH", "1");
                    AddToIniParams("PauseStatus", "1");

                    // An optype of 5 sends the command as PauseType.Restore and every other value
                    // as PauseType.Backup; resuming below uses the same split.
                    if (optype == 5)
                        GarviNix.TCP.TCPClientWrapper.Instance.SendMessage(new GarviNix.TCP.PauseCommand(PauseType.Restore, sUserName, "1"));//"Restore"
                    else
                        GarviNix.TCP.TCPClientWrapper.Instance.SendMessage(new GarviNix.TCP.PauseCommand(PauseType.Backup, sUserName, "1"));

                    frmProgress.SetRestPauseStatus(true);
                }
                else
                {
                    mnuPauseBackup.Text = LocalizationUtility.GetLocalizedMessage("TT_PAUSESCHBACKUP");
                    mnuPauseBackup.Image = (Image)resourceManager.GetObject(ResourceDictionary.Resources.GetResource("IMG_TRAYMNU_PAUSE"));
                    objUtil.WriteUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PAUSEBACKUP_SCH", "0");
                    AddToIniParams("PauseStatus", "0");
                    if (optype == 5)
                        GarviNix.TCP.TCPClientWrapper.Instance.SendMessage(new GarviNix.TCP.PauseCommand(PauseType.Restore, sUserName, "0"));//"Restore"
                    else
                        GarviNix.TCP.TCPClientWrapper.Instance.SendMessage(new GarviNix.TCP.PauseCommand(PauseType.Backup, sUserName, "0"));

                    frmProgress.SetRestPauseStatus(false);
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in mnuPauseBackup_Click, reason: " + ex.Message);
            }
        }

        //disables the scheduled job
        private void mnuDisableBackupSch_Click(object sender, System.EventArgs e)
        {
            string sBackupOnStart = "";
            try
            {
                // Flips DisableAllSchdulers: the INI flag, IniParams and a
                // CMD_DISABLE_ALL_SCHEDULERS command all receive the new value, with
                // IsProfileSpecific false on the command. Any stored value other than "1",
                // including empty, counts as enabled, so the click then disables.
                objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "DisableAllSchdulers", ref sBackupOnStart);

                if (sBackupOnStart.Trim() == "1")
                {
                    objUtil.WriteUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "DisableAllSchdulers", "0");
                    AddToIniParams("DisableAllSchdulers", "0");
                    GarviNix.TCP.TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.CMD_DISABLE_ALL_SCHEDULERS, "0")
                    {
                        IsProfileSpecific = false
                    });
                    mnuDisableBackupSch.Text = LocalizationUtility.GetLocalizedMessage("MSG_DISABLE_JOBS");
                    mnuDisableBackupSch.Image = (Image)resourceManager.GetObject(ResourceDictionary.Resources.GetResource("IMG_TRAYMNU_DISABLE"));

                    // Manage All is enabled in both branches here; the next menu opening
                    // recomputes it from the flag and the schedule file.
                    mnuManageAllSchJob.Enabled = true;
                }
                else
                {
                    objUtil.WriteUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "DisableAllSchdulers", "1");
                    AddToIniParams("DisableAllSchdulers", "1");
                    GarviNix.TCP.TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.CMD_DISABLE_ALL_SCHEDULERS, "1")
                    {
                        IsProfileSpecific = false
                    });
                    mnuDisableBackupSch.Text = LocalizationUtility.GetLocalizedMessage("MSG_ENBLE_JOBS");
                    mnuDisableBackupSch.Image = (Image)resourceManager.GetObject(ResourceDictionary.Resources.GetResource("IMG_TRAYMNU_ENABLE"));
                    mnuManageAllSchJob.Enabled = true;
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in mnuDisableBackupSch_Click, reason: " + ex.Message);
            }
        }

        //terminates the scheduled job
        private void mnuStopSchBackup_Click(object sender, System.EventArgs e)
        {
            // Cancels the scheduled job by resetting the schedule data through ChangeSchFileData
            // and writing "3" into both the backup and restore termination files under LOCALPATH,
            // then clears the balloon text.
            objUtil.ChangeSchFileData("0", "");
            objUtil.WriteintoUTF8file(LOCALPATH, SCH_TERM_FILE, "3", true);
            objUtil.WriteintoUTF8file(LOCALPATH, SCH_RESTORE_TERM_FILE, "3", true);
            strBalloonTipText = "";
        }

        #endregion

        #region Open briveDor Files

        //Try to open File Manager if its opened is already then it shows windows in the front and takes the focus.
        private void mnuEditScheduler_Click(object sender, System.EventArgs e)
        {
            try
            {
                // The window is looked up by the ELMERAIDRIVE title. The GUI executable is started
                // with the "schtab" argument when no window is found or IsExeRunning, called here
                // with false rather than a profile name, reports it is not running.
                int iHandle = FindWindow(null, ELMERAIDRIVE);
                if (iHandle == 0 || !GarviNix.Utility.Util.IsExeRunning(BRIVEDOR_GUI_EXE_NAME, false))
                {
                    if (System.IO.File.Exists(FILEPATHNAME + BRIVEDOR_GUI_EXE_NAME))
                    {
                        Process.Start(FILEPATHNAME + BRIVEDOR_GUI_EXE_NAME, "schtab");
                    }
                }
                else
                {
                    // An existing window is restored and focused, and DoEvents lets the resulting
                    // activation messages be processed before the handler returns.
                    ShowWindow(iHandle, 1);
                    SetForegroundWindow(iHandle);
                    System.Windows.Forms.Application.DoEvents();

                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in mnuEditScheduler_Click, reason: " + ex.Message);
            }
        }
        #endregion
        #endregion
    }
}
