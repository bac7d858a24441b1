/*
 * Keeps the tray's helper processes running and handles the Preferences form's menus, buttons and
 * language combo. A periodic check restarts the background, web and service executables when they
 * are not found. Other handlers show backup progress, check for a newer build and open a download
 * page, start the notification timer, and show or hide menus from values in the user's INI profile
 * files. A language change is saved to the profile, applied to the thread UI culture and this
 * form's child windows, and can be sent over TCP. The isChangeLanguageLoading flag stops the
 * combo's change handler from acting while the code itself sets the selection.
 */
#region NameSpace
using GarviNix;
using GarviNix.Localization;
using GarviNix.TCP;
using GarviNix.Utility;
using BackupTray.Forms;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Media;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using System.Security.Principal;
using System.Runtime.InteropServices.ComTypes;
using Sync;
using CSNamedPipeClient;
using GarviNix.AppResource;
using System.Globalization;
using UserControls;
using UserControls.Utility;
#endregion

namespace BackupTray
{
    #region Preferences Class
    public partial class Preferences : Form
    {
        #region Check for Processes and Restart those not working

        /// <summary>
        /// Runs one pass of process checks: it may restart the web process on the restart timer,
        /// then starts each of the background, web and service executables that is not running. The
        /// web process is started only under the conditions checked below.
        /// </summary>
        private void CheckandStartServices()
        {

            string sBackgroundMutex = string.Empty;
            // Used only as part of the global mutex name built in the background check below.
            sBackgroundMutex = "B0A4A961E2D04df5AEFEACC8909F8321";
            try
            {
                #region Begin Execution of Backup Processes

                //Tray - Need to restart processes if they fail to restart quickly
                if (this.CalculateTimeDifference(this.ProcessRestartTimer))
                {
                    // While a scheduled backup is running, the restart timer is pushed an hour
                    // ahead instead of restarting the web process. Otherwise the timer is reset to
                    // now before the web executable check is called with its flag set.
                    if (!this.CheckforSchduleBackupStatus())
                    {
                        this.ProcessRestartTimer = System.DateTime.Now;
                        Util.IsExeRunning(ResourceDictionary.Resources.GetResource("WEBEXE"), true);
                    }
                    else
                    {
                        this.ProcessRestartTimer = this.ProcessRestartTimer.AddHours(1);
                    }
                    System.Threading.Thread.Sleep(100);
                }

                #endregion

                #region Check if all exes are running

                // The background process counts as down only when its executable is not found and
                // the per-user global mutex, named "Global\" + the constant + AppID + "_" +
                // current user, is not held either. This keeps a second copy from starting while
                // one still runs.
                if (!Util.IsExeRunning(ResourceDictionary.Resources.GetResource("BackgroundExe"), false)
                    && !objUtil.IsBackGroundRunning("Global\\" + sBackgroundMutex + AppID + "_" + Util.CurrentUser(LOCALPATH)))
                {
                    Util.CreateProcess(FILEPATHNAME + ResourceDictionary.Resources.GetResource("BackgroundExe"));
                    // After a fresh background start, SCHJOBSTARTED is written back as "0" to the
                    // INI parameters.
                    AddToIniParams("SCHJOBSTARTED", "0");
                }

                if (!Util.IsExeRunning(ResourceDictionary.Resources.GetResource("WEBEXE"), false))
                {
                    // The web process is started only when no support file exists
                    // (ProceedWithOperation returns false), the web management menu is checked,
                    // and the user's server INI has ACCTYPE equal to "ibwin", ignoring case.
                    if (!ProceedWithOperation(true) && this.mnuWebManagement.Checked)
                    {
                        string dataCenter = string.Empty;
                        objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\" + sUserName.Trim() + "\\", IBWINSERVERINI,
                            ELMERAIDRIVE, "ACCTYPE", ref dataCenter);
                        if (dataCenter.ToLowerInvariant() == "ibwin")
                        {
                            Util.StartProcess(FILEPATHNAME + ResourceDictionary.Resources.GetResource("WEBEXE"), AppID);
                        }
                    }
                }

                if (!Util.IsExeRunning(ResourceDictionary.Resources.GetResource("SERVICEEXE"), false))
                {
                    // The service is installed first, then started 200 ms later by a separate
                    // executable. Both take an empty argument string.
                    Util.StartProcess(FILEPATHNAME + ResourceDictionary.Resources.GetResource("INSTALLSERVICE"), "");
                    Thread.Sleep(200);
                    Util.StartProcess(FILEPATHNAME + ResourceDictionary.Resources.GetResource("STARTSERVICE"), "");
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Any failure resets the restart timer to now, so the next web-process restart
                // waits for a full timer interval.
                ProcessRestartTimer = System.DateTime.Now;
                objUtil.Write_Trace("Tray - Error in CheckandStartServices, Reason: " + ex.ToString());
            }

        }
        #endregion

        #region User's functions

        /// <summary>
        /// Returns true when the support file exists in any of four places: the install folder, its
        /// common subfolder, the local path, or the local common subfolder. It also returns true if
        /// the check throws, so an error counts as the file being present.
        /// </summary>
        private bool ProceedWithOperation(bool bNoMessage)
        {
            try
            {
                if ((File.Exists(FILEPATHNAME + SUPPORT_FILE) == true) || (File.Exists(FILEPATHNAME + IBCOMMON + "\\" + SUPPORT_FILE) == true)
                    || (File.Exists(LOCALPATH + SUPPORT_FILE) == true) || (File.Exists(LOCALPATH + IBCOMMON + "\\" + SUPPORT_FILE) == true))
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
                objUtil.Write_Trace("Error in ProceedWithOperation(bool), Reason: " + ex.ToString());
                return true;
            }
        }

        #endregion

        #region Button

        /// <summary>
        /// Opens the help page only when both the help base URL and the "Networklink" resource are
        /// non-empty. The page URL is the two joined.
        /// </summary>
        private void pictHelp_Click(object sender, EventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(ResourceDictionary.Resources.GetResource("Networklink")) &&
                    !string.IsNullOrEmpty(Util.HelpURL))
                {
                    Process.Start(Util.HelpURL + ResourceDictionary.Resources.GetResource("Networklink"));
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Preferences.pictHelp_Click: " + ex.Message);
                return;
            }
        }

        /// <summary>
        /// The four pictHelp mouse handlers swap between the normal, hover and clicked images.
        /// MouseUp and MouseLeave both put the normal image back.
        /// </summary>
        private void pictHelp_MouseDown_1(object sender, MouseEventArgs e)
        {
            try
            {
                pictHelp.Image = BackupTray.Properties.Resources.ide_ico_helpsm_clk;
            }
            catch { }
        }

        private void pictHelp_MouseUp_1(object sender, MouseEventArgs e)
        {
            try
            {
                pictHelp.Image = BackupTray.Properties.Resources.ide_ico_helpsm_nor;
            }
            catch { }
        }

        private void pictHelp_MouseHover_1(object sender, EventArgs e)
        {
            try
            {
                pictHelp.Image = BackupTray.Properties.Resources.ide_ico_helpsm_ovr;
            }
            catch { }
        }

        private void pictHelp_MouseLeave_1(object sender, EventArgs e)
        {
            try
            {
                pictHelp.Image = BackupTray.Properties.Resources.ide_ico_helpsm_nor;
            }
            catch { }
        }

        /// <summary>
        /// Adds the control's location to that of each parent up to the first Form ancestor, giving
        /// form-relative coordinates. Example: a control at (5,10) in a panel at (20,30) on the
        /// form gives (25,40). The control must sit inside a Form; otherwise the loop reaches a
        /// null parent and throws.
        /// </summary>
        public Point GetPositionInForm(Control ctrl)
        {
            Point pos = ctrl.Location;
            Control p = ctrl.Parent;
            while (!(p is Form))
            {
                pos.Offset(p.Location.X, p.Location.Y);
                p = p.Parent;
            }
            return pos;
        }

        #endregion

        private void Preferences_Shown(object sender, EventArgs e)
        {
            try
            {
                // Set before anything else here, so the load is marked complete even if the work
                // below throws.
                IsLoadComplete = true;

                // The start options "min", "mini", "mininstall" and "minremotepc" (trimmed, any
                // case), or any option containing "senderr", hide the form when it is first shown.
                // The options are then cleared so the form is not hidden again.
                if (m_Options.Trim().ToLowerInvariant() == "min" ||
                    m_Options.Trim().ToLowerInvariant() == "mini" ||
                    m_Options.Trim().ToLowerInvariant() == "mininstall" ||
                    m_Options.Trim().ToLowerInvariant() == "minremotepc" ||
                    m_Options.Trim().IndexOf("senderr", StringComparison.InvariantCultureIgnoreCase) >= 0)
                {
                    this.Hide();
                    m_Options = string.Empty;
                }

                string strSyncInfo = LocalizationUtility.GetLocalizationString("LBLSYNCSTATUS_DNFRM");
                if (string.IsNullOrEmpty(strSyncInfo))
                {
                    strSyncInfo = "Sync status";
                }

                // Sync state is queried only when the sync process is running and the tray tooltip
                // does not yet contain the localized "Sync status" text. The English text is used
                // when no localization is found.
                if (Util.IsExeRunning("id_sync.exe", false) && !syncToolTipMessage.Contains(strSyncInfo))
                {
                    if (string.IsNullOrEmpty(strSyncConfigFile) && !string.IsNullOrEmpty(sUserName))
                    {
                        strSyncConfigFile = PathEngine.GetSyncConfigFullFilePath(sUserName);
                    }

                    string sSyncPaused = UserSettingsReaderWriter.GetConfigurationValue(strSyncConfigFile, ConfigurationKey.Paused);

                    // Paused only when the config value equals "True", ignoring case. An empty or
                    // missing value means the sync is not paused.
                    bIsSyncPaused = !string.IsNullOrEmpty(sSyncPaused) && string.Compare(sSyncPaused, "True", true) == 0;

                    if ((pipeSyncSender != null) && !bIsSyncPaused)
                    {
                        // When the pipe exists and sync is not paused, a request is sent over it
                        // and sync is marked enabled. When sync is paused, the paused state is
                        // shown locally through ParseSyncMessage instead.
                        pipeSyncSender.SendMessage("TBIPC105");
                        bSyncEnabled = true;
                    }
                    else if (bIsSyncPaused)
                    {
                        ParseSyncMessage("1063||" + LocalizationUtility.GetLocalizedMessage("PAUSED"));
                    }
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Preferences_Shown: " + ex.Message);
            }
        }

        #region Progress

        /// <summary>
        /// Shows the help text that asks the user to start the service, with the service display
        /// name filled in. The "Click here" link opens RunDialogHandler.
        /// </summary>
        private void ShowServiceStartHelp (LinkLabelLinkClickedEventArgs e)
        {
            MessageBoxForm.Show(string.Format(LocalizationUtility.GetLocalizedMessage("MSG_SERVICE_STOP_HELP"), ResourceDictionary.Resources.GetResource("ServiceDisplayName")), "Click here", true, RunDialogHandler);
        }


        private void mnu_ViewProgress_Click(object sender, EventArgs e)
        {
            try
            {
                // If the service is stopped, the user sees the stopped-service message plus the
                // start help, and no progress is shown.
                if (Util.IsServiceStopped())
                {
                    MessageBoxForm.Show(string.Format(LocalizationUtility.GetLocalizedMessage("MSG_SERVICE_STOPPED"), Util.ProductName) + "\n\n" + string.Format(LocalizationUtility.GetLocalizedMessage("MSG_SERVICE_STOP_HELP"), ResourceDictionary.Resources.GetResource("ServiceDisplayName")), "Click here", true, RunDialogHandler);
                    return;
                }

                // Lists the owners of the GUI process. The current profile appearing in this list
                // means the GUI is already running for this user.
                List<string> processOwners = Util.GetProcessOwners(BRIVEDOR_GUI_EXE_NAME);

                string strProgLoggedIn = "";

                objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "Loggedin", ref strProgLoggedIn);

                // While an interactive backup is running, the GUI is launched and this method then
                // blocks the UI thread. It polls each second, 10 times at most, until the GUI runs
                // under the current profile and waits 3 s more before sending the show-progress
                // command. If the process does not appear, nothing is sent.
                if (IniParams.ContainsKey("InteractiveRunning") && IniParams["InteractiveRunning"] == "1")
                {
                    IsSettingsCall = false;
                    LaunchBriveDor();

                    for (int tries = 0; processOwners.Contains(Util.GetCurrentProfilename()) == false && tries < 10; tries++)
                    {
                        processOwners.Clear();
                        processOwners = Util.GetProcessOwners(BRIVEDOR_GUI_EXE_NAME);
                        Thread.Sleep(1000);
                    }
                    if (processOwners.Contains(Util.GetCurrentProfilename()) == false)
                    {
                        return;
                    }

                    Thread.Sleep(3000);

                    GarviNix.TCP.TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.SHOWPROGRESS, "ShowProgress"));
                }
                else
                {
                    // With no interactive backup running, progress goes to the GUI over TCP only
                    // when the GUI runs under this profile, the progress form's user matches
                    // sUserName ignoring case, and the profile's Loggedin value is "1".
                    if (processOwners.Contains(Util.GetCurrentProfilename()) && (frmProgress.UserName.ToLowerInvariant() == sUserName.ToLowerInvariant()) && (strProgLoggedIn == "1"))
                    {
                        GarviNix.TCP.TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.SHOWPROGRESS, "ShowProgress"));
                    }
                    else if (frmProgress != null)
                    {

                        string strBackupMode = string.Empty;
                        objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "SchBackupMode", ref strBackupMode);

                        ShowSchProgress();
                    }
                    ShowSchProgress();
                }
            }
            catch
            {

            }
        }

        private void toolTips_Draw(object sender, DrawToolTipEventArgs e)
        {
            try
            {
                // Tooltips are drawn by hand: background, then border, then the text in 12-pixel
                // Arial at (1,1).
                Font f = new Font("Arial", 12, GraphicsUnit.Pixel);
                e.DrawBackground();
                e.DrawBorder();
                e.Graphics.DrawString(e.ToolTipText, f, Brushes.Black, new PointF(1, 1));
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("toolTips_Draw: " + ex.Message);
            }
        }

        #endregion

        /// <summary>
        /// Sets the notification timer's first interval from NotificMsgTime, a tick count read from
        /// the signed-in user's server INI, and starts the timer. With no stored value the interval
        /// is 2 minutes.
        /// </summary>
        private void ShowNotificMsg()
        {
            try
            {
                string dataCenter = string.Empty;
                // Despite the variable name, this reads the UserName value, which is the folder
                // that holds the user's server INI.
                objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI,
                    ELMERAIDRIVE, "UserName", ref dataCenter);

                string timervalue = string.Empty;
                objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\" + dataCenter.Trim() + "\\", IBWINSERVERINI,
                    ELMERAIDRIVE, "NotificMsgTime", ref timervalue);

                if (string.IsNullOrEmpty(timervalue))
                    timer_NotificMsg.Interval = 120000;
                else
                {
                    DateTime currenttime = DateTime.Now;

                    // A value that is not numeric throws here. The error is logged and the timer
                    // is not started.
                    Int64 timerval = Convert.ToInt64(timervalue);
                    DateTime checktime = new DateTime(timerval);

                    TimeSpan ts = currenttime.Subtract(checktime);
                    // TimeSpan.Days truncates toward zero, so this branch runs only when the
                    // stored time is at least one whole day in the future.
                    if (ts.Days < 0)
                        timer_NotificMsg.Interval = 86400000; //24 hrs
                    else if (ts.Days >= 1)
                        timer_NotificMsg.Interval = 120000; //2 minute
                    else
                    {
                        double totaldiffinmilliseconds = ts.TotalMilliseconds;
                        // Less than a day since the stored time: the timer fires 2 minutes after
                        // the 24-hour mark. Example: 6 h elapsed gives 120000 + (86400000 -
                        // 21600000) = 64920000 ms. A stored time up to a day ahead gives a
                        // negative elapsed time, so the interval comes out above 24 h.
                        if (86400000 - totaldiffinmilliseconds > 0)
                            timer_NotificMsg.Interval = 120000 + (int)(86400000 - ts.TotalMilliseconds);
                        else
                            timer_NotificMsg.Interval = 86400000;
                    }
                }
                timer_NotificMsg.Start();
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Preferences.ShowNotificMsg: " + ex.Message);
            }
        }

        private void timer_NotificMsg_Tick(object sender, EventArgs e)
        {
            try
            {
                // After the first tick, the timer repeats every 24 hours.
                this.timer_NotificMsg.Interval = 24 * 60 * 60 * 1000; //24 hrs

            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Preferences.timer_NotificMsg_Tick: " + ex.ToString());
            }
        }

        #region Miscellaneous

        /// <summary>
        /// Asks whether a newer version exists. If none does, the user sees the "latest version"
        /// message. Otherwise the user is asked to upgrade, and on Yes the download page for the
        /// product opens.
        /// </summary>
        private void CheckForUpdates()
        {
            try
            {
                string param = string.Empty;
                if (!objUtil.CheckForNewVersion(false, ref param))
                {
                    MessageBoxForm.Show(Util.GetMsg(LocalizationUtility.GetLocalizedMessage("MSG_LATESTVERSION"), strPortable),
                        "", MessageBoxFormButtons.OK);
                    return;
                }
                // The caption picks the download target: "BriveDor360Win" by default, or the
                // co-brand product name with spaces removed.
                string caption = "BriveDor360Win";
                if (Util.IsCoBrandProduct)
                {
                    caption = Util.ProductName.Replace(" ", "");
                }

                if (MessageBoxForm.Show(Util.GetMsg(LocalizationUtility.GetLocalizedMessage("MSG_UPGRADETOLATEST"), strPortable), "", MessageBoxFormButtons.YesNo) == DialogResult.Yes)
                {
                    if (Util.IsCoBrandProduct)
                    {
                        if (ResourceDictionary.Resources.GetResource("CheckForUpdateLinkCoBrand").Length > 0)
                        {
                            // For co-brand builds, the link returned by the version check is
                            // appended to the co-brand update link. Nothing opens when that
                            // resource is empty.
                            Process.Start(ResourceDictionary.Resources.GetResource("CheckForUpdateLinkCoBrand") + param);
                        }
                    }
                    else
                    {
                        bool bIsCustomBuild = Util.IsCustomBuildSetup;
                        if (caption.ToLowerInvariant() == "brivedor360win")
                        {
                            string caseVersioning = @"https://downloads.backupvendor.example/downloads/Setup.exe";
                            // The GUID is added without its dashes, as 32 hex characters in a "v"
                            // query value, so each download request has a different URL.
                            string guid = Guid.NewGuid().ToString();
                            guid = guid.Replace("-", "");
                            Process.Start(caseVersioning + "?v=" + guid);
                        }
                        else if (caption.ToLowerInvariant() == "ibwin")
                        {
                            if (bIsCustomBuild)
                            {
                                Process.Start(ResourceDictionary.Resources.GetResource("CheckForUpdateLinkCustom"));
                            }
                            else
                            {
                                Process.Start(string.Format(ResourceDictionary.Resources.GetResource("CheckForUpdateLink"), "ElmeRa"));
                            }
                        }
                        else if (caption.ToLowerInvariant() == "idriveexpresswin")
                        {
                            Process.Start(string.Format(ResourceDictionary.Resources.GetResource("CheckForUpdateLink"), "BriveDorExpress"));
                        }
                        else
                        {
                            Process.Start(string.Format(ResourceDictionary.Resources.GetResource("CheckForUpdateLink"), caption));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Preferences.UpdateInstalClick: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Shows the auto-update popup when a newer version is found. It runs only for the profile
        /// that owns the app, when auto-update is not set to "0", and when the last check date is
        /// not later than today.
        /// </summary>
        private void AutoUpdateCall()
        {
            try
            {
                string strLastAutoUpdateCheck = string.Empty;
                string strAutoUpdateStatus = string.Empty;

                string strAppProfileUsername = string.Empty;
                objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "AppProfileUser", ref strAppProfileUsername);
                if (string.IsNullOrEmpty(strAppProfileUsername) || (strAppProfileUsername.ToLowerInvariant() != Util.StripSpecialChars(Util.GetCurrentProfilename()).ToLowerInvariant()))
                {
                    //autoupdate should not trigger if AppProfileName not matching with currentprofilename , since it will show autoupdate popup for app profile first
                    // then on default account, which would be from idriveonlinebackup.exe.config
                    return;
                }

                // An empty AutoUpdateStatus counts as enabled. Only the exact value "0" turns the
                // check off.
                objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "AutoUpdateStatus", ref strAutoUpdateStatus);
                if (!string.IsNullOrEmpty(strAutoUpdateStatus) && strAutoUpdateStatus == "0")
                {
                    return; // autoupdate is not enabled
                }

                objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "AutoUpdateDate", ref strLastAutoUpdateCheck);
                if (!string.IsNullOrEmpty(strLastAutoUpdateCheck))
                {
                    // AutoUpdateDate must be in "dd-MM-yyyy" form, such as "05-03-2024". Any other
                    // form throws and is logged, and no check is made. Any past date lets the
                    // check go ahead.
                    DateTime dtLastAutoUpdateCheck = DateTime.ParseExact(strLastAutoUpdateCheck, "dd-MM-yyyy", CultureInfo.InvariantCulture);
                    TimeSpan timeSpanValForCheckintervalDays = DateTime.Now.Subtract(dtLastAutoUpdateCheck);
                    if (timeSpanValForCheckintervalDays.TotalDays < 0)
                    {
                        //override daycount when date mismatches - it happens when use set current time backward                        
                        return;
                    }
                }

                string strNewVersionLink = string.Empty;
                //check for new version 
                if (objUtil.CheckForNewVersion(true, ref strNewVersionLink))
                {
                    //if available then show the popup
                    UpdateNotification updatenotif = new UpdateNotification(string.Empty, strNewVersionLink);
                    // The setup name is set on the popup as well as passed to its constructor.
                    // TopMost keeps it above other windows.
                    updatenotif.strSetupName = strNewVersionLink;
                    updatenotif.TopMost = true;
                    updatenotif.Show();
                    // Pumps pending messages so the non-modal popup paints right away.
                    Application.DoEvents();

                    //else nothing

                }

            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Preferences.AutoUpdateCall: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Sends two script calls with the same credentials and the computer name looked up for
        /// that user: activation first, then the OS information. A failure in the first call skips
        /// the second, and the error is only logged.
        /// </summary>
        private void ScriptCalls(string sTmpUsername, string sTmpPassword)
        {
            try
            {
                objUtil.ActivateLocalScripCall(sTmpUsername, sTmpPassword, objUtil.GetCompName(sTmpUsername), true);

                objUtil.SendOSInfoScriptCall(sTmpUsername, sTmpPassword, objUtil.GetCompName(sTmpUsername), true, false);
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("ScriptCalls: " + ex.ToString());
            }
        }

        #endregion

        #region Upgrade/Check to check interactive backup is completed or not
        /// <summary>
        /// Reports the interactive backup as still running while the InteractiveRunning INI
        /// parameter is "1". It also reports it as not completed if the check throws.
        /// </summary>
        private bool IsInteractiveBackupCompleted()
        {
            try
            {
                if (IniParams.ContainsKey("InteractiveRunning") && IniParams["InteractiveRunning"] == "1")
                {
                    return false;
                }

                return true;

            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("IsInteractiveBackupCompleted: " + ex.Message);
                return false;
            }
        }
        #endregion

        #region Upgrade this account click

        private void btnUpgrade_Click(object sender, EventArgs e)
        {
            try
            {
                // When the app login is present, the same path as the Upgrade Account menu is
                // used, with null sender and arguments. Otherwise the UpgradeLink resource is
                // opened in the browser, if it is non-empty.
                if (CheckforAppLogin())
                {
                    mnuUpgradeAccount_Click (null, null);
                }
                else if (ResourceDictionary.Resources.GetResource("UpgradeLink").Length > 0)
                {
                    Process.Start(ResourceDictionary.Resources.GetResource("UpgradeLink"));
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Preferences.btnUpgrade_Click: " + ex.Message);
                return;
            }
        }

        private void btnUpgrade_MouseHover(object sender, EventArgs e)
        {
            try
            {
                // The tooltip text is set on each hover, so it always uses the current
                // localization.
                toolTips.SetToolTip(btnUpgrade, ToolTips.GetLocalizationString("TT_UPGRADEHIGHSTORAGE"));
            }
            catch { }
        }

        #endregion

        #region Check For Updates click

        private void btnCheckUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                CheckForUpdates();
            }
            catch { }
        }

        private void btnCheckUpdate_MouseHover(object sender, EventArgs e)
        {
            try
            {
                toolTips.SetToolTip(btnCheckUpdate, string.Format(ToolTips.GetLocalizationString("TT_CHECKLATEST"), strPortable));
            }
            catch { }
        }
        #endregion

        /// <summary>
        /// Binds the language combo to the language dictionary, showing each value and storing each
        /// key, then selects the current language. The loading flag is held the whole time so the
        /// bind and select do not trigger the change handler.
        /// </summary>
        private void BindLanguages()
        {

            isChangeLanguageLoading = true;

            BindingSource source1 = new BindingSource(LocalizationLanguages.dictLanguages, null);
            cmbChooseLanguages.DataSource = source1;
            cmbChooseLanguages.DisplayMember = "Value";
            cmbChooseLanguages.ValueMember = "Key";

            cmbChooseLanguages.SelectedValue = LocalizationResourceManager.Instance.UserChosenLanguage;

            isChangeLanguageLoading = false;

        }

        private void cmbChooseLanguages_SelectedIndexChanged(object sender, EventArgs e)
        {

            try
            {

                if (cmbChooseLanguages.SelectedValue != null)
                {
                    // SelectedItem holds a dictionary entry, so its Value is the display name
                    // shown in the restart prompt.
                    KeyValuePair<string, string> valuePair = (KeyValuePair<string, string>)cmbChooseLanguages.SelectedItem;

                    // Nothing happens while the code itself is setting the selection, or when the
                    // chosen key is already the active language.
                    if (isChangeLanguageLoading || LocalizationResourceManager.Instance.UserChosenLanguage == cmbChooseLanguages.SelectedValue.ToString())
                        return;

                    // The restart prompt is built and shown with the thread UI culture set to
                    // en-US. The culture is then set back to the current language.
                    Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
                    DialogResult res = MessageBoxForm.Show(string.Format(LocalizationUtility.GetLocalizationString("MSG_RESTART_APP"), valuePair.Value, Util.ProductName), "", MessageBoxFormButtons.YesNo);
                    Thread.CurrentThread.CurrentUICulture = new CultureInfo(LocalizationResourceManager.Instance.UserChosenLanguage);

                    if (res == DialogResult.Yes)
                    {
                        // On Yes, the language is saved and sent over TCP (isFromMainUI is false),
                        // then the app restarts and this instance closes.
                        ChangeApplicationLanguage(cmbChooseLanguages.SelectedValue.ToString(), false);
                        Util.RestartApp();
                        ApplicationClose();
                    }
                    else
                    {
                        // On No, the combo goes back to the active language under the loading
                        // flag, so the handler does not run again.
                        isChangeLanguageLoading = true;
                        cmbChooseLanguages.SelectedValue = LocalizationResourceManager.Instance.UserChosenLanguage;
                        isChangeLanguageLoading = false;
                    }
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Exception in : cmbChooseLanguages_SelectedIndexChanged " + ex.ToString());
            }
        }

        /// <summary>
        /// Does nothing when the language is unchanged. Otherwise it keeps the previous language,
        /// saves the new one as CurrentLanguage in the common INI, and switches the thread UI
        /// culture. It then re-renders the windows and sets the combo again under the loading flag.
        /// </summary>
        private void ChangeApplicationLanguage(string selectedLanguage, bool isFromMainUI)
        {

            if (LocalizationResourceManager.Instance.UserChosenLanguage != selectedLanguage)
            {
                string strLang = selectedLanguage.ToString();
                LocalizationResourceManager.Instance.UserChosenPrevLanguage = LocalizationResourceManager.Instance.UserChosenLanguage;
                LocalizationResourceManager.Instance.UserChosenLanguage = strLang;
                objUtil.WriteUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "CurrentLanguage", strLang);
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(LocalizationResourceManager.Instance.UserChosenLanguage);

                RerenderWindow();
                isChangeLanguageLoading = true;
                cmbChooseLanguages.SelectedValue = LocalizationResourceManager.Instance.UserChosenLanguage;
                isChangeLanguageLoading = false;

                // The CHANGELANGUAGE command goes over TCP only when the change started here. A
                // change that came from the main UI is not sent back to it.
                if (!isFromMainUI)
                {
                    TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.CHANGELANGUAGE, strLang));
                }
            }
        }

        /// <summary>
        /// Re-applies localized text to this form and its context menus, then realigns the layouts,
        /// because text length changes control widths. Each child form that has been created
        /// re-renders itself, and the notify-area form's controls are rendered directly.
        /// </summary>
        private void RerenderWindow()
        {
            LocalizationUtility.RenderControls(this);
            RefreshContextMenuStrips();
            AlignControlsByApplication();
            AlignCommonControls();
            AlignUpdateControls();

            toolTips.SetToolTip(pictHelp, ToolTips.GetLocalizationString("MSG_ONLINE_HELP"));

            if (frm_ManageSch != null)
            {
                frm_ManageSch.RerenderWindow();
            }
            if (frmSendReport != null)
            {
                frmSendReport.RerenderWindow();
            }
            if (frmViewLogs != null)
            {
                frmViewLogs.RerenderWindow();
            }
            if (frmNotifyArea != null)
            {
                LocalizationUtility.RenderControls(frmNotifyArea);
            }
            if (frmProgress != null)
            {
                frmProgress.RerenderWindow();
            }

            mnuLaunchBriveDor.Text = string.Format(LocalizationUtility.GetLocalizedMessage("MSG_START"), strPortable);

            string serviceType = string.Empty;

            objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI,
                ELMERAIDRIVE, "IsMSP", ref serviceType);
            serviceType = "1";

            if (serviceType == "1")
            {
                IsThinClient = true;
            }

            if (IsThinClient)
            {
                RerenderForThinClient();
            }


        }

        /// <summary>
        /// Hides the launch, scheduler, settings, website and progress menu items and shows Help.
        /// The stop/resume backup items are set by ShowHideStopAllBackups.
        /// </summary>
        private void RerenderForThinClient()
        {
            this.mnuLaunchBriveDor.Visible = false;
            this.mnuScheduler.Visible = false;
            this.mnuSettings.Visible = false;
            this.mnuBriveDorWebsite.Visible = false;

            this.mnuHelp.Visible = true;

            //Check for stopstartall Backup url
            this.ShowHideStopAllBackups();
            this.mnu_ViewProgress_1.Visible = false;
            string isLoggedIn = string.Empty;
            objUtil.ReadUserProfile(objUtil.APPDATA_PATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "Loggedin", ref isLoggedIn);
        }

        /// <summary>
        /// Sets the same menu visibility as ShowHideStopAllBackups, but works out the stopped state
        /// itself: StopAllBackups holds a long value that is converted to a time, and backups count
        /// as stopped while now is earlier than that time.
        /// </summary>
        private void ShowHideStopAllBackupsOld()
        {
            string showHide = "0";
            objUtil.ReadUserProfile(objUtil.APPDATA_PATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "EnableStopAllBackupsInTray", ref showHide);
            if (string.IsNullOrEmpty(showHide) || (!string.IsNullOrEmpty(showHide) && showHide == "0"))
            {
                mnuSkipBackup.Visible = false;
                mnuResumeBackup.Visible = false;
                return;
            }

            bool stopBackup = false;
            string stopValue = string.Empty;
            objUtil.ReadUserProfile(objUtil.APPDATA_PATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "StopAllBackups", ref stopValue);
            if (!string.IsNullOrEmpty(stopValue))
            {
                DateTime? stopBackupTime = GarviNix.Utility.Util.LongtoDatetime(stopValue);
                // A value that does not convert becomes DateTime.MinValue, so backups do not count
                // as stopped.
                stopBackup = ((DateTime.Now < (stopBackupTime == null ? DateTime.MinValue : (DateTime)stopBackupTime)) ? true : false);
            }
            if (stopBackup)
            {
                mnuSkipBackup.Visible = false;
                mnuResumeBackup.Visible = true;
            }
            else
            {
                mnuSkipBackup.Visible = true;
                mnuResumeBackup.Visible = false;
            }
        }

        /// <summary>
        /// Both the Skip and Resume items stay hidden unless EnableStopAllBackupsInTray is set to
        /// something other than "0". When it is set, Resume shows while a stop time exists and has
        /// not expired, and Skip shows otherwise.
        /// </summary>
        private void ShowHideStopAllBackups()
        {
            string showHide = "0";
            objUtil.ReadUserProfile(objUtil.APPDATA_PATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "EnableStopAllBackupsInTray", ref showHide);
            if (string.IsNullOrEmpty(showHide) || (!string.IsNullOrEmpty(showHide) && showHide == "0"))
            {
                mnuSkipBackup.Visible = false;
                mnuResumeBackup.Visible = false;
                return;
            }

            bool stopBackup = false;
            // With no stop time recorded, stopBackup stays false, so the Skip item is shown.
            if (!string.IsNullOrEmpty( objUtil.GetBackupStopTime( BackupStopTimeCategory.StopAllBackup)))
            {
                if (objUtil.IsBackupStopExpired (BackupStopTimeCategory.StopAllBackup))
                {
                    stopBackup = false;
                }
                else
                {
                    stopBackup = true;
                }
            }
            if (stopBackup)
            {
                mnuSkipBackup.Visible = false;
                mnuResumeBackup.Visible = true;
            }
            else
            {
                mnuSkipBackup.Visible = true;
                mnuResumeBackup.Visible = false;
            }
        }

        private void AlignUpdateControls()
        {
            // Centers controls in the update panel by setting the left margin to half the panel
            // width minus half the control width. Example: a 300-px panel and a 100-px button give
            // a margin of 150 - 50 = 100.
            int TotalHalf = this.updateFlowPanel.Width / 2;
            int logoHalf = pict_Logo.Width / 2;
            int versionHalf = lbl_Version_Pref.Width / 2;
            int checkhalf = btnCheckUpdate.Width / 2;

            this.pict_Logo.Margin = new System.Windows.Forms.Padding(TotalHalf - logoHalf, this.pict_Logo.Margin.Top, this.pict_Logo.Margin.Right, this.pict_Logo.Margin.Bottom);
            this.lbl_Version_Pref.Margin = new System.Windows.Forms.Padding(TotalHalf - logoHalf, this.lbl_Version_Pref.Margin.Top, this.lbl_Version_Pref.Margin.Right, this.lbl_Version_Pref.Margin.Bottom);
            this.btnCheckUpdate.Margin = new System.Windows.Forms.Padding(TotalHalf - checkhalf, this.btnCheckUpdate.Margin.Top, this.btnCheckUpdate.Margin.Right, this.btnCheckUpdate.Margin.Bottom);
        }

        /// <summary>
        /// Uses the clicked menu item's text as the user name to display, then updates the tray
        /// progress for that user.
        /// </summary>
        private void item_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem item = sender as ToolStripMenuItem;
            displayusername = item.Text;
            notifyIconTray_Progress(true);
        }

        private void toolStripMenuItem7_Click(object sender, EventArgs e)
        {
            // The settings-call flag is set before the launch, then the ShowSettings command is
            // sent over TCP.
            this.IsSettingsCall = true;
            LaunchBriveDor();
            GarviNix.TCP.TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.ShowSettings, string.Empty));
        }

        private void btnProxyOk_Click(object sender, EventArgs e)
        {
            CloseClick();
        }

        private void mnuLoggedInUser_Click(object sender, EventArgs e)
        {
            string isLoggedIn = string.Empty;
            string adoptLogout = string.Empty;
            // Despite its name, isLoggedIn holds the UserName value. An empty value means no one
            // is signed in.
            objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref isLoggedIn);
            if (!string.IsNullOrEmpty(isLoggedIn))
            {
                // AdoptLogout is read from the signed-in user's own server INI folder. The value
                // "1" shows the replaced-computer message instead of the signed-in message.
                objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\" + isLoggedIn.Trim() + "\\", IBWINSERVERINI, ELMERAIDRIVE, "AdoptLogout", ref adoptLogout);
                objUtil.Write_Trace("[ADOPTLOGOUT] : adoptlogut value " + adoptLogout);
                if (adoptLogout == "1")
                {
                    MessageBoxForm.Show("You have been logged out as this computer has been replaced by another computer.");
                    return;
                }
                MessageBoxForm.Show("Currently you are logged in as " + isLoggedIn + ". To manage backup, restore and other settings log in to www.backupvendor.example");
            }
            else
            {
                MessageBoxForm.Show("Please login to brivedor to manage backup, restore and other settings");
            }
        }

        /// <summary>
        /// Disposes the designer-created components container, when it exists, on explicit
        /// disposal, then lets the base Form release the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

    }

    #endregion
}
