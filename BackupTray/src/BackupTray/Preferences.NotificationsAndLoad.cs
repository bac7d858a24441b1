/*
 * Loads the tray's preferences form and keeps a string cache, IniParams, in step with values read
 * from the shared profile INI files, the schedule data file and the registry. On load the form
 * reads the user name, sets menus and upgrade controls, hooks the window procedure once, and then
 * calls LoadIniDetails to seed the cache and run the desktop and backup notification checks. Later
 * calls such as ShowQuotaLimitNotification and SetResetSyncStatus read keys that LoadIniDetails
 * seeded. User-initiated closing is cancelled: the form saves proxy autocomplete history, sets
 * tray icon visibility and hides itself.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;

using System.ServiceProcess;
using System.Web.Security;
using GarviNix;
using GarviNix.Utility;
using UserControls;
using UserControls.Utility;
using GarviNix.AppResource;
using System.Net.NetworkInformation;

using CSNamedPipeClient;
using System.Linq;

using GarviNix.TCP;
using UserControls.Properties;
using Sync;


namespace BackupTray
{
    public partial class Preferences : Form
    {

        #region "Function Definitions"


        /// <summary>
        /// Only the value "1" counts as over quota: it starts quotatimer and stores the localized
        /// quota message in lorsaRelToolTipText. Any other value, including empty, stops and
        /// disables the timer. The cached QUOTALIMIT is updated only if the key already exists,
        /// which LoadIniDetails ensures by seeding it at load time.
        /// </summary>
        private void ShowQuotaLimitNotification(string quotalimit)
        {
            try
            {
                string username = sUserName;
                if (quotalimit == "1")
                {
                    quotatimer.Enabled = true;
                    quotatimer.Start();
                    lorsaRelToolTipText = LocalizationUtility.GetLocalizedMessage("MSG_QUOTA_EXCEEDED");
                }
                else
                {
                    quotatimer.Stop();
                    quotatimer.Enabled = false;
                }
                if (IniParams.ContainsKey("QUOTALIMIT"))
                {
                    AddToIniParams("QUOTALIMIT", quotalimit);
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in ShowQuotaLimitNotification: " + ex.Message);
            }
        }
        /// <summary>
        /// Sync counts as enabled only when contents is exactly "1"; null, empty or any other value
        /// disables it. Enabling only sets the flag; all the other work here runs on disable.
        /// </summary>
        private void SetResetSyncStatus(string contents)
        {
            try
            {
                if (contents != null && contents != "" && contents == "1")
                {
                    bSyncEnabled = true;
                }
                else
                {
                    bSyncEnabled = false;
                }
                if (bSyncEnabled == false)
                {
                    // Both keys are read from the IniParams cache that LoadIniDetails fills. If no
                    // schedule exists or all schedulers are disabled, the disabled tray icon is
                    // used; otherwise the normal one is.
                    if ((IniParams.ContainsKey("ScheduleEmpty") && IniParams["ScheduleEmpty"] == "1") || (IniParams.ContainsKey("DisableAllSchdulers") && IniParams["DisableAllSchdulers"] == "1"))
                    {
                        notifyIconTray.Icon = trayIcon_dis;
                    }
                    else
                    {
                        notifyIconTray.Icon = trayIcon;
                    }
                    ResetTrayIcon();
                    // After the icon is reset, the sync process is told over the named pipe, and
                    // the sync config is marked as not having finished its first run.
                    pipeSyncSender.SendMessage("TBIPC104");
                    UserSettingsReaderWriter.SetConfigurationValue(strSyncConfigFile, ConfigurationKey.SYNC_FIRST_TIME_COMPLETE, "False");
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in SetResetSyncStatus: " + ex.Message);
            }
        }
        /// <summary>
        /// Reads the "&lt;&lt;"-separated NotifyUsers list and reloads preferences once for each
        /// entry, marshalling RemoteLoadMethod to the UI thread when called from another thread. It
        /// then handles a pending WM_MNGALLSCH request and writes the list back unchanged, both to
        /// the profile and to the cache. Errors are swallowed at each step, so one failing entry
        /// doesn't stop the rest.
        /// </summary>
        private void ShowNotification()
        {
            string notifyusers = string.Empty;
            string[] usernames = null;
            string istoloadusers = string.Empty;
            try
            {
                string username = sUserName;

                objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "NotifyUsers", ref notifyusers);
                if (notifyusers.Trim() != "")
                {
                    // The separator is removed and so are empty pieces, so "<<alice<<bob" gives
                    // two entries, "alice" and "bob".
                    usernames = notifyusers.Split(new string[] { "<<" }, StringSplitOptions.RemoveEmptyEntries);
                }
                if (usernames != null && usernames.Length >= 0)
                {
                    foreach (string tmpuser in usernames)
                    {
                        // Each entry has its own try block, so an exception in LoadPreferences for
                        // one entry skips only that entry.
                        try
                        {
                            if (this.InvokeRequired)
                            {
                                this.Invoke(new RemoteLoadDelegate(RemoteLoadMethod));
                            }

                            if (istoloadusers != "0" && istoloadusers != "")
                            {
                                objUtil.WriteUserProfile(LOCALPATH + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "WM_LOGIN_CHANGE", "0");
                            }
                            LoadPreferences();
                        }
                        catch
                        {

                        }
                    }
                    // WM_MNGALLSCH is a one-shot request flag: when it is "1" it is reset to "0"
                    // before the manage-all-schedules window opens, so the request is handled
                    // once.
                    istoloadusers = string.Empty;
                    objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "WM_MNGALLSCH", ref istoloadusers);
                    if (istoloadusers == "1")
                    {
                        try
                        {
                            if (this.InvokeRequired)
                            {
                                this.Invoke(new RemoteLoadDelegate(RemoteLoadMethod));
                            }
                            if (istoloadusers != "0" && istoloadusers != "")
                            {
                                objUtil.WriteUserProfile(LOCALPATH + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "WM_MNGALLSCH", "0");
                            }
                            // The flag is set before the click handler is called directly with
                            // null arguments, so the handler acts as if it were opened from the
                            // main UI.
                            bFromMainUI = true;
                            mnuManageAllSchJob_Click(null, null);
                        }
                        catch
                        {

                        }
                    }
                    // Pumps pending window messages and then pauses 300 ms before the list is
                    // written back.
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(300);
                }

                objUtil.WriteUserProfile(LOCALPATH + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "NotifyUsers", notifyusers);
                AddToIniParams("NotifyUsers", notifyusers);
            }
            catch
            {

            }
        }

        #endregion

        #region "Declaration"

        /// <summary>
        /// Returns an empty string when the schedule data file can be read, is longer than 10
        /// characters and contains "bksetname=" in any case. In every other case it returns the
        /// localized "no scheduled jobs" message. For example, a file holding "BkSetName=Docs" (14
        /// characters) yields "". An exception is traced and also yields "".
        /// </summary>
        private string CheckForNoSchJob()
        {
            string sSchInfo = string.Empty;
            string strdata = string.Empty;

            try
            {
                // Creates the helper on demand, so the method can run before objUtil has been set
                // up elsewhere.
                if (objUtil == null)
                {
                    objUtil = new Util(LOCALPATH, FILEPATHNAME);
                }

                if (objUtil.Read_File(LOCALPATH + IBCOMMON + @"\", SCHDATAFILE, ref strdata))
                {
                    if (strdata.Length > 10 && strdata.ToLowerInvariant().Contains("bksetname="))
                    {
                        Application.DoEvents();
                    }
                    else
                    {
                        sSchInfo = LocalizationUtility.GetLocalizedMessage("MSG_NO_SCH_JOBS");
                    }
                }
                else
                {
                    sSchInfo = LocalizationUtility.GetLocalizedMessage("MSG_NO_SCH_JOBS");
                }

                return sSchInfo;
            }
            catch (Exception ie)
            {
                objUtil.Write_Trace("Error in Preferences.ReadScheduleJob: " + ie.Message);
                return string.Empty;
            }
        }

        private void timer_ReadSchData_Tick(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Does nothing unless the current profile's ibwincurjobname marker file exists. The file
        /// name is built from the profile name with special characters removed. If the admin has
        /// blocked alerts, the marker is deleted and the method stops. Otherwise it gathers backup
        /// counts through BackupNotificaiton, refreshes quota status, then reads the marker and
        /// deletes it.
        /// </summary>
        private void ShowDesktopNotification()
        {
            string username = "";

            username = sUserName;
            bool bsetintittoolbalext = false;
            bool bovewrite = false;
            if ((new FileInfo(LOCALPATH + @"\" + IBCOMMON + @"\ibwincurjobname_" + Util.StripSpecialChars(Util.GetCurrentProfilename()) + ".txt")).Exists)
            {
                long nScanned = 0;
                long nBackedup = 0;
                long nFailed = 0;
                long nPercent = 0;
                string sLine = "";
                string strAlertBlock = string.Empty;

                objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + @"\" + username + @"\", IBWINSERVERINI, ELMERAIDRIVE, "MSPALERTBLOCK", ref strAlertBlock);

                if (strAlertBlock == "1")
                {
                    // The marker is deleted even when alerts are blocked, so the same job does not
                    // trigger this check again on the next load.
                    Util.Delete(false, LOCALPATH + @"\" + IBCOMMON + @"\ibwincurjobname_" + Util.StripSpecialChars(Util.GetCurrentProfilename()) + ".txt");
                    objUtil.Write_Trace("Desktop notification is blocked by Admin for " + username);
                    return;
                }

                BackupNotificaiton(false, out nScanned, out nBackedup, out nFailed, out nPercent, out sLine);

                getQuotaExceedMessageStatus(username, CheckforQuotaExceed(username));

                // The marker is checked again because BackupNotificaiton and the quota check run
                // in between.
                if ((new FileInfo(LOCALPATH + @"\" + IBCOMMON + @"\ibwincurjobname_" + Util.StripSpecialChars(Util.GetCurrentProfilename()) + ".txt")).Exists)
                {
                    string szJobTypeLeft = string.Empty;
                    try
                    {
                        objUtil.Read_File_ASCII(LOCALPATH + @"\" + IBCOMMON + @"\", "ibwincurjobname_" + Util.StripSpecialChars(Util.GetCurrentProfilename()) + ".txt", ref szJobTypeLeft);
                        Util.Delete(false, LOCALPATH + @"\" + IBCOMMON + @"\ibwincurjobname_" + Util.StripSpecialChars(Util.GetCurrentProfilename()) + ".txt");
                        // Waits 100 ms after the delete and then checks that the file is gone. The
                        // follow-up work runs only when the delete took effect; a file that is
                        // still there, or any exception, skips it.
                        Thread.Sleep(100);
                        if (File.Exists(LOCALPATH + @"\" + IBCOMMON + @"\ibwincurjobname_" + Util.StripSpecialChars(Util.GetCurrentProfilename()) + ".txt"))
                        {
                            bsetintittoolbalext = false;
                        }
                        else
                        {
                            bsetintittoolbalext = true;
                        }
                    }
                    catch
                    {
                        bsetintittoolbalext = false;
                    }
                    if (bsetintittoolbalext == true)
                    {
                        // When bShowDesktopNotification is false, which ShowBackupNotification
                        // sets after it shows a balloon, this pass only sets it back to true, so
                        // the next job can notify again.
                        if (bShowDesktopNotification)
                        {
                            string lastBackupAccount = string.Empty;
                            objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "CURRBACC", ref lastBackupAccount);
                            // Falls back to the signed-in user when CURRBACC is blank, and to
                            // "Backup" when the marker file held no job type.
                            if (lastBackupAccount.Trim() == "")
                            {
                                lastBackupAccount = username;
                            }
                            if (string.IsNullOrEmpty(szJobTypeLeft))
                            {
                                szJobTypeLeft = "Backup";
                            }
                        }
                        else
                        {
                            bShowDesktopNotification = true;
                        }
                    }
                    bovewrite = true;

                }
            }
        }

        /// <summary>
        /// Walks the "&lt;&lt;"-separated NotifyUsers list and acts only on entries that match the
        /// signed-in user, ignoring case and surrounding spaces. A matching user whose
        /// MSPALERTBLOCK is "1" is skipped. If CheckforBackupError returns text, it is shown as a
        /// 20-second tray balloon and the loop stops. If it returns nothing, the user is removed
        /// from the pending list.
        /// </summary>
        private void ShowBackupNotification()
        {
            string username = "";
            string password = "";
            string notifyuser = string.Empty;
            string[] tmpUsernames = null;
            string sBlockMsp = string.Empty;
            bool bQuotaExceed = false;
            string alertMsg = string.Empty;
            string username_notify = string.Empty;
            string balloonMsg = string.Empty;

            try
            {
                username = sUserName;
                
                objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "NotifyUsers", ref notifyuser);
                if (notifyuser.Trim() != "")
                {
                    tmpUsernames = notifyuser.Split(new string[] { "<<" }, StringSplitOptions.RemoveEmptyEntries);
                }
                if (tmpUsernames != null && tmpUsernames.Length >= 0)
                {
                    foreach (string user in tmpUsernames)
                    {
                        username_notify = user;
                        // The comparison trims and lowercases both names, so " Alice" in the list
                        // matches "alice" as the signed-in user.
                        if (!string.IsNullOrEmpty(username_notify) && (username.Trim().ToLowerInvariant() == username_notify.Trim().ToLowerInvariant()))
                        {
                            objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + @"\" + username_notify + @"\", IBWINSERVERINI, ELMERAIDRIVE, "MSPALERTBLOCK", ref sBlockMsp);

                            if (sBlockMsp == "1")
                            {
                                objUtil.Write_Trace("Alert notification is blocked by Admin for " + username_notify);
                                continue;
                            }
                            balloonMsg = CheckforBackupError(username_notify);
                            if (!string.IsNullOrEmpty(balloonMsg) && balloonMsg.Trim().Length > 0)
                            {
                                string cancelMsp = string.Empty;
                                objUtil.CheckForCancelAccount(password, "", ref cancelMsp);
                                if (cancelMsp != "E" && cancelMsp != "C") // Do not show quota exceed dialog if it is cancelled or expired account
                                {
                                    getQuotaExceedMessageStatus(username_notify, bQuotaExceed);
                                    IsShowUpgrade(username_notify.Trim(), true);
                                }
                                // The notice is shown as the tray's balloon.
                                Invoke(new MethodInvoker(delegate
                                {
                                    notifyIconTray.BalloonTipTitle = strPortable;
                                    notifyIconTray.BalloonTipText = balloonMsg;
                                    notifyIconTray.ShowBalloonTip(20000);
                                }));
                                // The flag is cleared on the UI thread when called from another
                                // thread, and directly otherwise. Both branches then leave the
                                // loop, so at most one balloon is shown per call.
                                // ShowDesktopNotification later sets the flag back to true.
                                if (InvokeRequired)
                                {
                                    Invoke(new MethodInvoker(delegate
                                    {
                                        bShowDesktopNotification = false;
                                    }));
                                    break;
                                }
                                else
                                {
                                    bShowDesktopNotification = false;
                                    break;
                                }
                            }
                            else
                            {
                                // Rebuilds the list without this user, keeping the "<<" prefix on
                                // every entry. For example, "<<alice<<bob" with alice matched and
                                // no error becomes "<<bob". Entries are compared exactly, so every
                                // copy of the same name is dropped. The new list is saved to the
                                // profile and to the cache.
                                notifyuser = "";
                                if (username_notify.Trim() != "")
                                {
                                    for (int j = 0; j < tmpUsernames.Length; j++)
                                    {
                                        if (username_notify != tmpUsernames[j])
                                        {
                                            notifyuser = notifyuser + "<<" + tmpUsernames[j];
                                        }
                                    }
                                }
                                objUtil.WriteUserProfile(LOCALPATH + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "NotifyUsers", notifyuser);
                                AddToIniParams("NotifyUsers", notifyuser);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in ShowBackupNotification() " + ex.Message);
            }
        }
        /// <summary>
        /// Does work only when nCount is a multiple of 10, including 0, and then resets it to 0;
        /// any other value returns "" at once. For example, nCount 7 returns "", while 10 runs the
        /// checks. The text returned is the next schedule, replaced by the in-progress message
        /// while a scheduled backup runs, which is in turn replaced by the paused message when
        /// PAUSEBACKUP_SCH is "1".
        /// </summary>
        private string ScheduleProgressDetails(ref bool bOnceCall)
        {
            string sSchInfo = "";

            string temp_sSchInfo = "";
            try
            {
                if ((nCount % 10) == 0)
                {
                    sSchInfo = GetNextImmediateSchedulerData(sUserName);
                    // A blank next-schedule string leaves temp_sSchInfo empty, so the caller gets
                    // "".
                    if (sSchInfo.Trim() != "")
                    {
                        temp_sSchInfo = sSchInfo;
                    }
                    if (CheckforSchduleBackupStatus())
                    {
                        // bOnceCall is owned by the caller and passed by ref. If a receive call is
                        // pending and this is the first time, the pending flag is consumed and
                        // bOnceCall is set. Tracing the cases: pending true with once false flips
                        // both and then calls pReceiveMsg; pending true with once true makes no
                        // call; pending false always calls.
                        if (bpReceiveCall && bOnceCall == false)
                        {
                            bpReceiveCall = false;
                            bOnceCall = true;
                        }

                        temp_sSchInfo = LocalizationUtility.GetLocalizedMessage("MSG_SCHJOB_PRGS");

                        string sBackupPauseStatus = string.Empty;
                        objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "PAUSEBACKUP_SCH", ref sBackupPauseStatus);
                        if (sBackupPauseStatus == "1")
                        {
                            temp_sSchInfo = LocalizationUtility.GetLocalizedMessage("MSG_BKP_PAUSE");
                        }
                        if (bpReceiveCall == false)
                        {
                            pReceiveMsg(new IntPtr(0), false);
                        }
                    }
                    else
                    {
                        // When no scheduled backup is running, the balloon text is cleared, the
                        // progress form is hidden if shown, and both flags are reset so the next
                        // run starts fresh.
                        strBalloonTipText = "";

                        if (frmProgress.Visible == true)
                        {
                            frmProgress.Hide();
                        }
                        bOnceCall = false;
                        bpReceiveCall = false;
                    }
                    nCount = 0; 
                }
                return temp_sSchInfo;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in ScheduleProgressDetails, Reason: " + ex.ToString());
                return "";
            }
        }

        /// <summary>
        /// Inserts or overwrites, so a repeated key keeps only its latest value. Failures are
        /// traced and not rethrown.
        /// </summary>
        private void AddToIniParams(string Key, string value)
        {
            try
            {
                if (IniParams.ContainsKey(Key) == true)
                {
                    IniParams[Key] = value;
                }
                else
                {
                    IniParams.Add(Key, value);
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in AddToIniParams: " + ex.Message);
            }
        }

        private void AlignControlsByApplication()
        {
            // Sets the application ID that the branches later in Preferences_Load test, so it must
            // run before them.
            IDRIVEAPPLICATION = ApplicationID.BRIVEDOR;
        }
        private void AlignCommonControls()
        {
            pictProxy.Left = 0;
        }

        /// <summary>
        /// Runs when the form loads. Some values of m_Options keep the form hidden: "min", "mini",
        /// "mininstall" and "minremotepc" (after trimming, in any case), and any value that
        /// contains "senderr". Without tray write permission the application closes. The user name
        /// is read first because the account checks, the profile paths and LoadIniDetails all use
        /// it.
        /// </summary>
        private void Preferences_Load(object sender, EventArgs e)
        {
            try
            {
                pnl_Title.Location = new Point(1, 1);
                bool bshowForm = true;
                if (m_Options.Trim().ToLowerInvariant() == "min" || m_Options.Trim().ToLowerInvariant() == "mini" || m_Options.Trim().ToLowerInvariant() == "mininstall" || m_Options.Trim().ToLowerInvariant() == "minremotepc" || m_Options.Trim().IndexOf("senderr", StringComparison.InvariantCultureIgnoreCase) >= 0)
                {
                    bshowForm = false;
                    this.Hide();
                }

                if (!objUtil.CheckUserWritePermission("tray"))
                {
                    ApplicationClose();
                }

                lbl_Version_Pref.Text = "v" + Util.GetAppVersion() + "  " + Util.GetReleaseDate();
                ResourceDictionary.Resources.GetResource("Title");
                AlignControlsByApplication();
                mnuLaunchBriveDor.Text = string.Format(LocalizationUtility.GetLocalizedMessage("MSG_START"), strPortable);
                mnuQuit.Text = LocalizationUtility.GetLocalizedMessage("MSG_QUIT") + strPortable + LocalizationUtility.GetLocalizedMessage("MSG_TRAY");
                mnuCheckForUpdate.ToolTipText = LocalizationUtility.GetLocalizedMessage("MSG_UPGRADE_LATEST") + strPortable;
                AlignCommonControls();
                AlignUpdateControls();

                txtProxyPassword.UseSystemPasswordChar = true;
                m_BriveDorLogo = Properties.Resources.ide_pref_logo;


                sUserName = string.Empty;
                objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref sUserName);
                objUtil.SetRestLdbIniUploadListing("NotifyUsers", sUserName, false);
                lblAppUsername.Text = sUserName.Trim();
                frmProgress.UserName = sUserName;
                ShowNotificMsg();
                string acclist = string.Empty;
                // Only the account type "IBWIN" marks the user as an RSync user; any other value,
                // or none, clears the flag.
                objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + @"\" + sUserName.Trim() + @"\", IBWINSERVERINI, ELMERAIDRIVE, "ACCTYPE", ref acclist);
                if (acclist == "IBWIN")
                {
                    bIsRSyncUser = true;
                }
                else
                {
                    bIsRSyncUser = false;
                }
                // Sub-accounts hide every upgrade and referral entry point, and the password link
                // moves to end at the hidden button's right edge. Other accounts keep the link 10
                // px left of the upgrade button.
                if (CheckforSubAccount(sUserName.Trim()))
                {
                    btnUpgrade.Visible = false;
                    lblChangePswd.Left = btnUpgrade.Right - lblChangePswd.Width;
                    mnuQuotaUpgrade.Visible = false;
                    mnuReferral.Visible = false;
                    toolStripMenuItem5.Visible = false;
                }
                else
                {
                    if (getQuotaExceedMessageStatus(sUserName.Trim(), CheckforQuotaExceed(sUserName.Trim())))
                    {
                        // When over quota, AppID "2" and "3" leave the upgrade button's visibility
                        // as it was, while the upgrade menu item is shown either way.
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
                        lblChangePswd.Left = btnUpgrade.Left - lblChangePswd.Width - 10;
                        btnUpgrade.Visible = true;
                        mnuQuotaUpgrade.Visible = true;
                        mnuQuotaUpgrade.Enabled = true;
                    }
                }
                objUtil.WriteUserProfile(LOCALPATH + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "MultiPC", "1");
                wifiDetails = objUtil.GetWifiDetails();
                if (bshowForm)
                {
                    string sLogin = "";
                    objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "Loggedin", ref sLogin);
                    // Tab choice: "excltab" opens the exclude tab, a logged-in user ("1") gets tab
                    // 0, and anyone else gets tab 3.
                    if (m_Options.Trim().ToLowerInvariant() == "excltab")
                    {
                        OpenSelectedTab(EXCLUDE_TAB);
                    }
                    else if (sLogin == "1")
                    {
                        OpenSelectedTab(0);
                    }
                    else
                    {
                        OpenSelectedTab(3);
                    }
                }
                LoadTrayImages();
                // bLoadCalled makes sure the window procedure delegate and the hook are set up
                // only once, even if the form loads again. Keeping the delegate in the newWndProc
                // field keeps a reference to it for as long as the form exists.
                if (bLoadCalled == false)
                {
                    bLoadCalled = true;
                    if (IDRIVEAPPLICATION == ApplicationID.BRIVEDOR || IDRIVEAPPLICATION == ApplicationID.BRIVEDOR_NSP)
                    {
                        // BriveDor builds keep the existing tray text; other builds show
                        // strPortable.
                        Thread.Sleep(10);
                    }
                    else
                    {
                        notifyIconTray.Text = strPortable;
                    }
                    newWndProc = new Win32WndProc(fWindowProc);
                    pHook();
                }

                // LoadIniDetails runs after the user name and the hook are set up, because it
                // reads per-user INI paths and sends TCP messages for sUserName.
                LoadIniDetails();
                if (IDRIVEAPPLICATION == ApplicationID.ELMERA || IDRIVEAPPLICATION == ApplicationID.ELMERA_OEM)
                {
                    notifyIconTray.Text = strPortable;
                    lblChangePswd.Visible = false;
                    mnuBriveDorWebsite.Visible = false;
                    mnuCDP.Visible = false;
                }
                BindLanguages();
                // After a remote launch the whole load still runs, and then the application
                // closes.
                if (LaunchedFromRemote)
                {
                    objUtil.Write_Trace("Closing preference in   preference load");
                    ApplicationClose();
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in preference load : " + ex.Message);
            }
        }

        /// <summary>
        /// Only a close by the user is cancelled and turned into a hide. Other close reasons, such
        /// as application exit or Windows shutdown, go ahead. Before hiding, the proxy server, port
        /// and user name are each added to their comma list in AutoComp.ini and used as
        /// autocomplete sources.
        /// </summary>
        private void Preferences_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                try
                {
                    string strtemp = string.Empty;
                    objUtil.ReadFromIni(LOCALPATH + IBCOMMON + @"\", "AutoComp.ini", "ProxySettings", "Server", ref strtemp);
                    // Split drops empty pieces, so the stored list "a,b" gives ["a","b"]. Typing
                    // "c" appends it as "a,b,c". An empty stored list gives ",c", which Trim(',')
                    // saves as "c".
                    List<string> lstServers = new List<string>(strtemp.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries));
                    if (!lstServers.Contains(txtProxyServer.Text))
                    {
                        strtemp = strtemp + "," + txtProxyServer.Text;
                        objUtil.WriteIntoIni(LOCALPATH + IBCOMMON + @"\", "AutoComp.ini", "ProxySettings", "Server", strtemp.Trim(','));
                    }
                    // The autocomplete source is rebuilt from the updated string, so a value saved
                    // on this close is offered when the form next opens.
                    txtProxyServer.Invalidate();
                    if (!string.IsNullOrEmpty(strtemp.Trim(',')))
                    {
                        string[] strsplitUser = strtemp.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                        AutoCompleteStringCollection AutoComplUsers = new AutoCompleteStringCollection();
                        AutoComplUsers.AddRange(strsplitUser);
                        txtProxyServer.AutoCompleteCustomSource = AutoComplUsers;
                    }
                    lstServers.Clear();
                    strtemp = string.Empty;
                    objUtil.ReadFromIni(LOCALPATH + IBCOMMON + @"\", "AutoComp.ini", "ProxySettings", "Port", ref strtemp);
                    lstServers = new List<string>(strtemp.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries));
                    if (!lstServers.Contains(txtProxyPort.Text))
                    {
                        strtemp = strtemp + "," + txtProxyPort.Text;
                        objUtil.WriteIntoIni(LOCALPATH + IBCOMMON + @"\", "AutoComp.ini", "ProxySettings", "Port", strtemp.Trim(','));
                    }
                    txtProxyPort.Invalidate();
                    if (!string.IsNullOrEmpty(strtemp.Trim(',')))
                    {
                        string[] strsplitUser = strtemp.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                        AutoCompleteStringCollection AutoComplUsers = new AutoCompleteStringCollection();
                        AutoComplUsers.AddRange(strsplitUser);
                        txtProxyPort.AutoCompleteCustomSource = AutoComplUsers;
                    }
                    lstServers.Clear();
                    strtemp = string.Empty;
                    objUtil.ReadFromIni(LOCALPATH + IBCOMMON + @"\", "AutoComp.ini", "ProxySettings", "Username", ref strtemp);
                    lstServers = new List<string>(strtemp.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries));
                    if (!lstServers.Contains(txtProxyUsername.Text))
                    {
                        strtemp = strtemp + "," + txtProxyUsername.Text;
                        objUtil.WriteIntoIni(LOCALPATH + IBCOMMON + @"\", "AutoComp.ini", "ProxySettings", "Username", strtemp.Trim(','));
                    }
                    txtProxyUsername.Invalidate();
                    if (!string.IsNullOrEmpty(strtemp.Trim(',')))
                    {
                        string[] strsplitUser = strtemp.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                        AutoCompleteStringCollection AutoComplUsers = new AutoCompleteStringCollection();
                        AutoComplUsers.AddRange(strsplitUser);
                        txtProxyUsername.AutoCompleteCustomSource = AutoComplUsers;
                    }
                    lstServers.Clear();
                    // The tray icon's visibility is set before the form hides, so a quit flag in
                    // the registry takes effect right away.
                    SetTrayIconVisibility(objUtil);
                    this.Hide();
                }
                catch { }
            }
        }

        private void SetTrayIconVisibility(Util objUtil)
        {
            object obj1 = null;
            string _user = "";
            objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + @"\", IBWINIDRIVEINI, "BriveDor360", "UserName", ref _user);
            // An HKLM value "<user>_trayQuit" equal to "1" hides the tray icon; a missing value or
            // any other value shows it. The user name here is read from the "BriveDor360" section.
            obj1 = Util.ReadFromRegistry("HKEY_LOCAL_MACHINE", "SOFTWARE\\" + IDREGPATH, _user.Trim() + "_trayQuit");
            string str = obj1 != null ? obj1.ToString() : string.Empty;
            if (str == "1")
            {
                notifyIconTray.Visible = false;
            }
            else
            {
                notifyIconTray.Visible = true;
            }
        }

        /// <summary>
        /// Seeds the IniParams cache that other methods read: NotifyUsers, QUOTALIMIT, schedule
        /// status, DisableAllSchdulers, PauseStatus, SyncEnabled, the sync restart and change
        /// flags, and ScheduleEmpty. The desktop and backup notification checks run early in this
        /// sequence. It also asks the service over TCP for the tray logo and user status. Any
        /// exception stops the remaining reads and is traced.
        /// </summary>
        private void LoadIniDetails()
        {
            try
            {

                string notifyusers = "";
                string quotalimitval = "";
                string str = "";
                string strdata = "";
                string strSyncEble = "";
                string restart_sync = "";
                string change_syncfolder = "";
                string reset_syncpswd = "";
                string setsch = "";

                objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "NotifyUsers", ref notifyusers);
                AddToIniParams("NotifyUsers", notifyusers);
                objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + @"\" + sUserName + @"\", IBWINSERVERINI, ELMERAIDRIVE, "QUOTALIMIT", ref quotalimitval);
                AddToIniParams("QUOTALIMIT", quotalimitval);
                // Desktop notification runs before backup notification, so a balloon shown there
                // can clear bShowDesktopNotification after this pass.
                ShowDesktopNotification();
                ShowBackupNotification();
                string getschstatus = objUtil.CustomXMLReadTagValue(LOCALPATH + @"\" + IBCOMMON + @"\", SCHDATAFILE, "status");
                if (!string.IsNullOrEmpty(getschstatus))
                {
                    AddToIniParams("SCHJOBSTARTED", getschstatus);
                }
                objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "DisableAllSchdulers", ref setsch);
                // Only a value that is present updates the cache. "1" sets bNoSchEvent and any
                // other value clears it; a missing value leaves both as they were.
                if (!string.IsNullOrEmpty(setsch))
                {
                    AddToIniParams("DisableAllSchdulers", setsch);
                    if (setsch == "1")
                        bNoSchEvent = true;
                    else
                        bNoSchEvent = false;
                }
                objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "PAUSEBACKUP_SCH", ref str);
                if (!string.IsNullOrEmpty(str))
                {
                    AddToIniParams("PauseStatus", str);
                }
                // The TCP requests are sent only once a user name is known, since they carry it as
                // their argument.
                if (!string.IsNullOrEmpty(sUserName))
                {
                    TCPClientWrapper.Instance.SendMessage(new TCPCommand(GarviNix.TCP.Commands.ChangeTrayLogo, sUserName));
                    TCPClientWrapper.Instance.SendMessage(new TCPCommand(GarviNix.TCP.Commands.GetUserStatus, sUserName));
                }
                objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + @"\" + sUserName + @"\", IBWINSERVERINI, "Sync", "SyncEnabled", ref strSyncEble);
                // A missing SyncEnabled is stored as "0" and counts as disabled. When disabled,
                // the tray icon is reset right away.
                if (!string.IsNullOrEmpty(strSyncEble))
                {
                    AddToIniParams("SyncEnabled", strSyncEble);
                    if (strSyncEble == "1")
                    {
                        bSyncEnabled = true;
                    }
                    else
                    {
                        bSyncEnabled = false;
                    }
                }
                else
                {
                    if (strSyncEble == string.Empty)
                    {
                        AddToIniParams("SyncEnabled", "0");
                        bSyncEnabled = false;
                    }
                }
                if (bSyncEnabled == false)
                {
                    ResetTrayIcon();
                }

                objUtil.ReadUserProfile(LOCALPATH + @"\" + IBCOMMON, IBWINIDRIVEINI, "Sync", "RestartSync", ref restart_sync);
                if (!string.IsNullOrEmpty(restart_sync))
                {
                    AddToIniParams("RestartSync", restart_sync);
                }

                objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + @"\" + sUserName + @"\", IBWINSERVERINI, "Sync", "syncFolderChanged", ref change_syncfolder);
                if (!string.IsNullOrEmpty(change_syncfolder))
                {
                    AddToIniParams("syncFolderChanged", change_syncfolder);
                }
                objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + @"\" + sUserName + @"\", IBWINSERVERINI, "Sync", "SyncPasswordReset", ref reset_syncpswd);
                if (!string.IsNullOrEmpty(reset_syncpswd))
                {
                    AddToIniParams("SyncPasswordReset", reset_syncpswd);
                }

                if (File.Exists(LOCALPATH + IBCOMMON + @"\" + SCHDATAFILE) == true)
                {
                    objUtil.Read_File(LOCALPATH + IBCOMMON + @"\", SCHDATAFILE, ref strdata);
                    if (strdata.Trim() != "")
                    {
                        // ScheduleEmpty is rewritten for every non-empty line, so only the last
                        // such line decides it. A line counts as a schedule only when it has a
                        // backup set name, a user name and a scheduled day. For example, a valid
                        // line followed by an invalid one ends with ScheduleEmpty "1".
                        string[] temp = strdata.Split('\n');
                        GarviNix.Utility.GlobalType.Scheduledval val;


                        if (temp.Length != 0)
                        {
                            for (int i = 0; i < temp.Length; i++)
                            {
                                val = new GarviNix.Utility.GlobalType.Scheduledval();
                                if (temp[i] != "")
                                {
                                    objUtil.LoadToSchedulerStruct(temp[i], ref val);
                                    if (!string.IsNullOrEmpty(val.BackupsetName) && !string.IsNullOrEmpty(val.username) && !string.IsNullOrEmpty(val.ScheduledForDay))
                                    {
                                        AddToIniParams("ScheduleEmpty", "0");
                                        bEmptySch = false;
                                    }
                                    else
                                    {
                                        AddToIniParams("ScheduleEmpty", "1");
                                        bEmptySch = true;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // A blank or missing schedule file also marks the schedule as empty, which
                        // SetResetSyncStatus reads to choose the disabled tray icon.
                        AddToIniParams("ScheduleEmpty", "1");
                        bEmptySch = true;
                    }

                }
                else
                {
                    AddToIniParams("ScheduleEmpty", "1");
                    bEmptySch = true;
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in LoadIniDetails: " + ex.Message);
            }
        }

        #endregion
    }
}
