/*
 * Handles tray-menu and preferences-window events for the backup client. These events toggle
 * continuous data protection and web or remote management, reopen the error-report form, show
 * scheduled-backup progress, relabel the sign-in item, and open account web pages. Most handlers
 * read and write keys in profile files under LOCALPATH + IBCOMMON, which holds a shared file plus
 * one folder per stored user name. They then push changes to the background service through the
 * shared TCPClientWrapper.Instance. The stored user name and its decrypted password file decide
 * whether an action goes ahead or falls back to the HomeLink page. Most failures are written to
 * the trace log or swallowed rather than shown to the user.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Globalization;
using System.Diagnostics;
using Microsoft.Win32;
using UserControls;
using System.Security.Principal;
using System.Net.Sockets;
using GarviNix;
using GarviNix.Scheduler;
using GarviNix.Connect;
using GarviNix.TCP;
using GarviNix.AppResource;
using AppResource = GarviNix.AppResource;
using GarviNix.Utility;
using GarviNix.Localization;
using UserControls.Utility;
using System.Threading;


namespace BackupTray
{
    public partial class Preferences : Form
    {
        #region Functions

        #region Controller Functions
        /// <summary>
        /// Toggles continuous data protection based on the menu item's state before the click.
        /// Enabling needs both ProceedWithOperation and a Yes answer. Disabling needs only a Yes
        /// answer. Either way the profile is updated, the service is told, and a settings command
        /// is sent at the end.
        /// </summary>
        private void mnuCDP_Click(object sender, EventArgs e)
        {
            try
            {
                #region Enable
                // The check mark, image and profile keys change only inside the confirmed
                // branches, so answering No leaves all of them as they were.
                if (!this.mnuCDP.Checked)
                {
                    if (ProceedWithOperation())
                    {
                        // The prompt text is built by Util.GetMsg from the localized message and
                        // the CDPLimit resource value.
                        if (UserControls.MessageBoxForm.Show(Util.GetMsg(LocalizationUtility.GetLocalizedMessage("MSG_ENABLECDPOPTION"), AppResource.ResourceDictionary.Resources.GetResource("CDPLimit")), string.Empty, UserControls.MessageBoxFormButtons.YesNo) == DialogResult.Yes)
                        {
                            this.mnuCDP.Checked = true;

                            this.mnuCDP.Image = (System.Drawing.Image)(resourceManager.GetObject(AppResource.ResourceDictionary.Resources.GetResource("IMG_TRAYMNU_CDP_CLK")));

                            // The profile keys are written before the SERVICE_CDP message is sent,
                            // so anything reading them when the message arrives already sees "1"
                            // and "Real-time".
                            objUtil.WriteUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "CDPCHECKED", "1");
                            objUtil.WriteUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "CDPFREQ", "Real-time");
                            // The dllstat key in the CDP section of WatcherStatus.ini is reset to
                            // "0" only when enabling; the disable branch leaves it untouched.
                            objUtil.WriteUserProfile(LOCALPATH + IBCOMMON + "\\", "WatcherStatus.ini", "CDP", "dllstat", "0");

                            // send to service
                            TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.SERVICE_CDP, "1"));
                        }
                    }
                }

                #endregion Enable

                #region Disable
                else if (this.mnuCDP.Checked)
                {
                    // Unlike enabling, disabling skips ProceedWithOperation and asks only the
                    // Yes/No question.
                    if (UserControls.MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_DISABLECDPOPTION"), string.Empty, UserControls.MessageBoxFormButtons.YesNo) == DialogResult.Yes)
                    {
                        this.mnuCDP.Checked = false;

                        this.mnuCDP.Image = (System.Drawing.Image)(resourceManager.GetObject(AppResource.ResourceDictionary.Resources.GetResource("IMG_TRAYMNU_CDP_NOR")));

                        objUtil.WriteUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "CDPCHECKED", "0");
                        // CDPFREQ is written as an empty value rather than removed, so readers
                        // find the key present but blank.
                        objUtil.WriteUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "CDPFREQ", string.Empty);

                        //send to service
                        TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.SERVICE_CDP, "0"));
                    }
                }
                #endregion Disable

                // This step runs after either branch, even when the user answered No or
                // ProceedWithOperation refused. Every click that doesn't throw therefore sends a
                // RemoteManageSettingsCommand.
                TCPClient tcpClient = TCPClientWrapper.Instance;

                //Update this CDP status to server..
                RemoteManageSettingsCommand remManSettingsCmd = new RemoteManageSettingsCommand(sUserName, Util.GetCurrentProfilename(),
                                              String.Empty, string.Empty, String.Empty, false);

                // The profile name passed to the constructor from Util.GetCurrentProfilename() is
                // replaced here with Environment.UserName before the command is sent.
                remManSettingsCmd.ProfileName = Environment.UserName;

                tcpClient.SendMessage(remManSettingsCmd);
            }
            catch (Exception Ex)
            {
                // An exception from any step, including the TCP sends, is only traced, so the menu
                // and profile may already hold the new state when this runs.
                objUtil.Write_Trace("Error in mnuCDP_Click, Reason: " + Ex.Message);
            }
        }

        /// <summary>
        /// Takes one of two paths depending on ACCTYPE for the user in the sUserName field. Any
        /// value other than "ibwin" (compared case-insensitively) toggles RemoteManage and sends a
        /// RemoteManageStatusCommand. An "ibwin" account acts only when AppID is "4": it launches
        /// the WEBEXE helper and reads its outcome back from the OLWA ErrVal key. For "ibwin" with
        /// any other AppID the click does nothing.
        /// </summary>
        private void mnuWebManagement_Click(object sender, EventArgs e)
        {

            // These locals shadow the fields of the same names. Only the ACCTYPE lookup below uses
            // the field; every later path uses the user name stored in the shared profile.
            String sAccType = "";
            String sUserName = "";

            try
            {
                objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\" + this.sUserName.Trim() + "\\", IBWINSERVERINI, ELMERAIDRIVE, "ACCTYPE", ref sAccType);

                if (sAccType.ToLowerInvariant() != "ibwin")
                {
                    objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref sUserName);

                    string sEncPwd = "";
                    // The password is read from <name>.txt in that user's folder. An empty user
                    // name, or a password that decrypts to empty, stops here with the sign-in
                    // prompt.
                    objUtil.Read_File(LOCALPATH + IBCOMMON + "\\" + sUserName + "\\", sUserName + ".txt", ref sEncPwd);
                    sEncPwd = Util.DecryptPwd(sEncPwd);

                    if ((sUserName == "") || (sEncPwd == ""))
                    {
                        UserControls.MessageBoxForm.Show(string.Format(LocalizationUtility.GetLocalizedMessage("MSG_LOGINTOIDRIVE"), Util.ProductName), string.Empty, MessageBoxFormButtons.OK);
                        return;
                    }
                    else
                    {
                        if (!this.mnuWebManagement.Checked)
                        {
                            if (ProceedWithOperation())
                            {
                                string sAdoptLogout = string.Empty;
                                objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\" + sUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "AdoptLogout", ref sAdoptLogout);

                                // AdoptLogout "1" blocks enabling and shows the same sign-in
                                // prompt used for missing credentials.
                                if (sAdoptLogout == "1")
                                {
                                    UserControls.MessageBoxForm.Show(string.Format(LocalizationUtility.GetLocalizedMessage("MSG_LOGINTOIDRIVE"), Util.ProductName), string.Empty, MessageBoxFormButtons.OK);
                                    return;
                                }


                                this.mnuWebManagement.Checked = true;

                                this.mnuWebManagement.Image = (System.Drawing.Image)(resourceManager.GetObject(AppResource.ResourceDictionary.Resources.GetResource("IMG_TRAYMNU_REMOTEMNG_CLK")));

                                // The RemoteManage key and the value sent to the service are
                                // opposites: enabling writes "1" and sends "0", while disabling
                                // below writes "0" and sends "1".
                                objUtil.WriteUserProfile(LOCALPATH + IBCOMMON + "\\" + sUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "RemoteManage", "1");

                                TCPClientWrapper.Instance.SendMessage(new RemoteManageStatusCommand(sUserName, "0"));
                            }
                        }
                        else if (this.mnuWebManagement.Checked)
                        {
                            string sUserLogout = string.Empty;
                            objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\" + sUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "RemoteLogout", ref sUserLogout);

                            // RemoteLogout "1" blocks disabling with its own message, before any
                            // confirmation is asked.
                            if (sUserLogout == "1")
                            {
                                UserControls.MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_REMOTEMANAGE_LOGIN"), string.Empty, MessageBoxFormButtons.OK);
                                return;
                            }

                            // The item is unchecked and the key cleared only after a Yes answer;
                            // answering No changes nothing.
                            if (UserControls.MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_REMOTEMANAGE"), string.Empty, UserControls.MessageBoxFormButtons.YesNo) == DialogResult.Yes)
                            {
                                objUtil.WriteUserProfile(LOCALPATH + IBCOMMON + "\\" + sUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "RemoteManage", "0");

                                this.mnuWebManagement.Checked = false;

                                this.mnuWebManagement.Image = (System.Drawing.Image)(resourceManager.GetObject(AppResource.ResourceDictionary.Resources.GetResource("IMG_TRAYMNU_REMOTEMNG_NOR")));

                                TCPClientWrapper.Instance.SendMessage(new RemoteManageStatusCommand(sUserName, "1"));
                            }
                        }
                    }

                }
                else
                {
                    // For "ibwin" accounts with any AppID other than "4" there is no else branch,
                    // so the click has no effect.
                    if (AppID == "4")
                    {
                        objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref sUserName);

                        string sEncPwd = "";
                        objUtil.Read_File(LOCALPATH + IBCOMMON + "\\" + sUserName + "\\", sUserName + ".txt", ref sEncPwd);
                        sEncPwd = Util.DecryptPwd(sEncPwd);
                        if ((sUserName == "") || (sEncPwd == ""))
                        {
                            UserControls.MessageBoxForm.Show(string.Format(LocalizationUtility.GetLocalizedMessage("MSG_LOGINTOIDRIVE"), Util.ProductName), string.Empty, MessageBoxFormButtons.OK);
                            return;
                        }
                        else
                        {
                            if (!this.mnuWebManagement.Checked)
                            {
                                if (ProceedWithOperation())
                                {
                                    this.mnuWebManagement.Checked = true;

                                    this.mnuWebManagement.Image = (System.Drawing.Image)(resourceManager.GetObject(AppResource.ResourceDictionary.Resources.GetResource("IMG_TRAYMNU_REMOTEMNG_CLK")));

                                    // ErrVal is reset to "0" before the helper starts, so a -1, -2
                                    // or -3 left by an earlier run is not read back as this run's
                                    // result.
                                    objUtil.WriteUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, "OLWA", "ErrVal", "0");
                                    objUtil.WriteUserProfile(LOCALPATH + IBCOMMON + "\\" + sUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "WebManage", "1");

                                    // The same IsExeRunning call with true is repeated on each
                                    // failure path below before the menu is reset.
                                    Util.IsExeRunning(AppResource.ResourceDictionary.Resources.GetResource("WEBEXE"), true);
                                    // Each short sleep is paired with DoEvents so the tray UI
                                    // keeps processing messages while the helper starts.
                                    Thread.Sleep(100);
                                    Application.DoEvents();
                                    ProcessStartInfo OLWAWindows = new ProcessStartInfo();
                                    OLWAWindows.FileName = FILEPATHNAME + AppResource.ResourceDictionary.Resources.GetResource("WEBEXE");
                                    OLWAWindows.Arguments = AppID;
                                    OLWAWindows.CreateNoWindow = true;
                                    OLWAWindows.UseShellExecute = false;
                                    OLWAWindows.WindowStyle = ProcessWindowStyle.Hidden;
                                    // If the helper file is missing, nothing starts, but ErrVal is
                                    // still read as "0". No failure branch matches, so the item
                                    // stays checked and WebManage stays "1".
                                    if (File.Exists(OLWAWindows.FileName))
                                    {
                                        Process.Start(OLWAWindows);
                                    }
                                    // The helper gets only about 100 ms before ErrVal is read. If
                                    // it hasn't written a result by then, "0" is read and the
                                    // enable stands.
                                    Thread.Sleep(100);
                                    Application.DoEvents();
                                    string strError = "";
                                    objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, "OLWA", "ErrVal", ref strError);
                                    // Three codes undo the enable in the same way: WebManage back
                                    // to "0", the IsExeRunning call, and the item unchecked with
                                    // the normal image. -1 shows the authentication-failed
                                    // message, -2 the account-canceled message, and -3 resets
                                    // without a message.
                                    if (strError == "-1")
                                    {
                                        UserControls.MessageBoxForm.Show(String.Format(LocalizationUtility.GetLocalizedMessage("MSG_AUTHENTICATIONFAILED"),Util.ProductName), string.Empty, MessageBoxFormButtons.OK);
                                        objUtil.WriteUserProfile(LOCALPATH + IBCOMMON + "\\" + sUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "WebManage", "0");
                                        Util.IsExeRunning(AppResource.ResourceDictionary.Resources.GetResource("WEBEXE"), true);
                                        this.mnuWebManagement.Checked = false;
                                        this.mnuWebManagement.Image = (System.Drawing.Image)(resourceManager.GetObject(AppResource.ResourceDictionary.Resources.GetResource("IMG_TRAYMNU_REMOTEMNG_NOR")));
                                        return;
                                    }
                                    else if (strError == "-2")
                                    {
                                        UserControls.MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_ACCOUNTCANCELED"), string.Empty, MessageBoxFormButtons.OK);
                                        objUtil.WriteUserProfile(LOCALPATH + IBCOMMON + "\\" + sUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "WebManage", "0");
                                        Util.IsExeRunning(AppResource.ResourceDictionary.Resources.GetResource("WEBEXE"), true);
                                        this.mnuWebManagement.Checked = false;
                                        this.mnuWebManagement.Image = (System.Drawing.Image)(resourceManager.GetObject(AppResource.ResourceDictionary.Resources.GetResource("IMG_TRAYMNU_REMOTEMNG_NOR")));
                                        return;
                                    }
                                    else if (strError == "-3")
                                    {
                                        objUtil.WriteUserProfile(LOCALPATH + IBCOMMON + "\\" + sUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "WebManage", "0");
                                        Util.IsExeRunning(AppResource.ResourceDictionary.Resources.GetResource("WEBEXE"), true);
                                        this.mnuWebManagement.Checked = false;
                                        this.mnuWebManagement.Image = (System.Drawing.Image)(resourceManager.GetObject(AppResource.ResourceDictionary.Resources.GetResource("IMG_TRAYMNU_REMOTEMNG_NOR")));
                                        return;
                                    }
                                }
                                else
                                {
                                    // When ProceedWithOperation refuses, the same reset as the
                                    // failure codes runs, even though the helper was never
                                    // started.
                                    objUtil.WriteUserProfile(LOCALPATH + IBCOMMON + "\\" + sUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "WebManage", "0");
                                    Util.IsExeRunning(AppResource.ResourceDictionary.Resources.GetResource("WEBEXE"), true);
                                    this.mnuWebManagement.Checked = false;
                                    this.mnuWebManagement.Image = (System.Drawing.Image)(resourceManager.GetObject(AppResource.ResourceDictionary.Resources.GetResource("IMG_TRAYMNU_REMOTEMNG_NOR")));
                                }
                            }
                            else if (this.mnuWebManagement.Checked)
                            {
                                // The item is unchecked before the question is asked. Answering No
                                // at the prompt restores the checked image and state and rewrites
                                // WebManage "1".
                                this.mnuWebManagement.Checked = false;

                                this.mnuWebManagement.Image = (System.Drawing.Image)(resourceManager.GetObject(AppResource.ResourceDictionary.Resources.GetResource("IMG_TRAYMNU_REMOTEMNG_NOR")));

                                if (UserControls.MessageBoxForm.Show(
                                    LocalizationUtility.GetLocalizedMessage("MSG_REMOTEMANAGE"), string.Empty,
                                    UserControls.MessageBoxFormButtons.YesNo) == DialogResult.Yes)
                                {
                                    objUtil.WriteUserProfile(LOCALPATH + IBCOMMON + "\\" + sUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "WebManage", "0");
                                    Util.IsExeRunning(AppResource.ResourceDictionary.Resources.GetResource("WEBEXE"), true);
                                    this.mnuWebManagement.Checked = false;

                                    this.mnuWebManagement.Image = (System.Drawing.Image)(resourceManager.GetObject(AppResource.ResourceDictionary.Resources.GetResource("IMG_TRAYMNU_REMOTEMNG_NOR")));
                                }
                                else
                                {
                                    this.mnuWebManagement.Image = (System.Drawing.Image)(resourceManager.GetObject(AppResource.ResourceDictionary.Resources.GetResource("IMG_TRAYMNU_REMOTEMNG_CLK")));
                                    this.mnuWebManagement.Checked = true;
                                    objUtil.WriteUserProfile(LOCALPATH + IBCOMMON + "\\" + sUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "WebManage", "1");
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                // Any exception, including one from Process.Start, is only traced, and the menu
                // keeps whatever state it had reached.
                objUtil.Write_Trace("Error in mnuWebManagement_Click, Reason: " + Ex.Message);
            }
        }

        // Open Sendmail to report an error.
        private void OpenSendErrReport()
        {
            try
            {
                // Shows the current frmSendReport, activates it, and passes its window handle as
                // an int to SetForegroundWindow to bring it to the front. Any exception is
                // discarded without a trace.
                frmSendReport.Show();
                frmSendReport.Activate();
                SetForegroundWindow((int)frmSendReport.Handle);
            }
            catch (Exception)
            {
            }
        }

        private void mnuSendErrReport_Click(object sender, EventArgs e)
        {
            // The previous form is disposed and a new one is built with an empty argument on each
            // click, so nothing typed earlier carries over. RenderControls localizes the new form
            // before it is shown.
            frmSendReport.Dispose();
            frmSendReport = new SendErrorReport("");
            LocalizationUtility.RenderControls(frmSendReport);
            OpenSendErrReport();
        }

        /// <summary>
        /// Asks a new Scheduler for the user's next job and turns the answer into a localized
        /// sentence. The result is "starts immediately" when the immediate flag is set, "starts on"
        /// followed by the time when a time exists, or "no scheduled jobs" when no time was
        /// returned. Any exception returns an empty string.
        /// </summary>
        private string GetNextImmediateSchedulerData(string sUsername)
        {
            string nextSchJobDateTime = string.Empty;
            string sScheduleLabel = string.Empty;
            string sScheduleID = string.Empty;
            string sScheduleFreq = string.Empty;
            bool bImdtlyScheduler = false;
            Scheduler objScheduler = new Scheduler(LOCALPATH);
            // This local Util shadows the objUtil field, so the trace in the catch block is
            // written through this instance.
            Util objUtil = new Util(LOCALPATH, FILEPATHNAME);

            try
            {
                objScheduler.GetImmediateSchedulerData(sUsername, objUtil, IBCOMMON, ref nextSchJobDateTime, ref sScheduleLabel, ref sScheduleID, ref sScheduleFreq, ref bImdtlyScheduler);

                if (!string.IsNullOrEmpty(nextSchJobDateTime))
                {
                    // The stored time is month-day-year with a 24-hour hour that may be one digit.
                    // It is re-rendered with DateTime.ToString in the current culture. A value
                    // that doesn't match the pattern throws FormatException, which is caught and
                    // turns the result into an empty string instead of a message.
                    nextSchJobDateTime = DateTime.ParseExact(nextSchJobDateTime, "MM-dd-yyyy H:mm:ss", System.Globalization.CultureInfo.InvariantCulture).ToString();
                }

                if (!string.IsNullOrEmpty(nextSchJobDateTime))
                {
                    // The immediate flag is checked only when a time exists, so a set flag with an
                    // empty time still gives the "no scheduled jobs" message.
                    if (bImdtlyScheduler)
                    {
                        return LocalizationUtility.GetLocalizedMessage("MSG_NXT_SCHD_JOB_START_IMDTLY");
                    }
                    return LocalizationUtility.GetLocalizedMessage("MSG_NXT_SCHD_JOB_START_ON") + " " + nextSchJobDateTime;
                }
                return LocalizationUtility.GetLocalizedMessage("MSG_YOUR_NXT_SCH_EVENT_NO_SCHJOBS");
            }
            catch (Exception Ex)
            {
                objUtil.Write_Trace("Error in Preferences.GetNextImmediateSchedulerData: (" + nextSchJobDateTime + ")" + Ex.Message);
                return string.Empty;
            }
        }

        private void mnuCheckForUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                CheckForUpdates();
            }
            catch (Exception Ex)
            {
                objUtil.Write_Trace("Error in Preferences.mnuCheckForUpdate_Click: " + Ex.Message);
            }
        }

        /// <summary>
        /// Runs on every tab change. It loads application resources once per process, using
        /// Program.bLoadResource as the guard, then realigns controls with AlignCtrlDefault. If
        /// Manual proxy is selected but both server and port are blank, it switches to No Proxy.
        /// </summary>
        private void tab_PrefTabCntrl_SelectedIndexChanged(object sender, EventArgs e)
        {

            string sUserName = "";

            try
            {
                if (!Program.bLoadResource)
                {
                    AppResource.ResourceDictionary.Resources.LoadResources(Program.appId);
                    Program.bLoadResource = true;
                }
                objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref sUserName);
                string pwd = "";
                // All tooltips on toolTip1 are cleared each time the tab changes.
                toolTip1.RemoveAll();

                if (sUserName != "")
                {
                    objUtil.Read_File(LOCALPATH + IBCOMMON + "\\" + sUserName.Trim() + "\\", sUserName.Trim() + ".txt", ref pwd);
                    pwd = Util.DecryptPwd(pwd);
                }

                AlignCtrlDefault();
                if (rbManual.Checked)
                {
                    // Both fields must be blank after trimming; a server without a port, or a port
                    // without a server, keeps Manual selected.
                    if (string.IsNullOrEmpty(txtProxyServer.Text.Trim()) && string.IsNullOrEmpty(txtProxyPort.Text.Trim()))
                    {
                        rbNoProxy.Checked = true;
                    }
                }
            }
            catch (Exception Ex)
            {
                objUtil.Write_Trace("Error in tab_PrefTabCntrl_SelectedIndexChanged, Reason: " + Ex.Message);
            }
            
        }

        private void notifyIconTray_BalloonTipClosed(object sender, EventArgs e)
        {
            try
            {
                // Clearing the flag lets other code know no balloon tip is showing once the user
                // or a timeout closes it.
                bBallonVisible = false;
            }
            catch (Exception Ex)
            {
                objUtil.Write_Trace("Error in notifyIconTray_BalloonTipClosed, Reason: " + Ex.Message);
            }
        }

        /// <summary>
        /// A left click while CheckforSchduleBackupStatus returns true may show the
        /// scheduled-backup progress window. Every mouse-up, with any button, then refreshes the
        /// sign-in/switch-user menu item from the stored account state.
        /// </summary>
        private void notifyIconTray_MouseUp(object sender, MouseEventArgs e)
        {
            String sAccType = string.Empty;
            try
            {
                int winid = 0;
                if (e.Button == MouseButtons.Left && CheckforSchduleBackupStatus())
                {
                    objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "SchBackupMode", ref sAccType);
                    {
                        List<string> processOwners = Util.GetProcessOwners(BRIVEDOR_GUI_EXE_NAME);
                        // Progress is shown when the GUI executable isn't running under the
                        // current profile, or when it is running but frmProgress belongs to a
                        // different user than the sUserName field.
                        if (!processOwners.Contains(Util.GetCurrentProfilename()) || (processOwners.Contains(Util.GetCurrentProfilename()) && frmProgress.UserName != sUserName))
                        {
                            if (frmProgress.Visible == false)
                            {
                                ShowSchProgress();
                            }
                            winid = 0;
                            // FindWindow matches the exact title "Backup - Progress", and 0 means
                            // no such window, so the foreground call is skipped.
                            winid = FindWindow(null, "Backup - Progress");
                            if (winid != 0)
                            {
                                SetForegroundWindow(winid);
                            }
                        }
                    }
                }
                //Update deleted account status
                try
                {
                    // Failures in this inner block are swallowed without a trace, leaving the menu
                    // item with its previous text and image.
                    int winid2 = FindWindow(null, "Login");
                    string sUserNametwo = string.Empty;
                    string adoptLogout = string.Empty;
                    objUtil.ReadUserProfile(string.Concat(LOCALPATH, IBCOMMON, "\\"), IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref sUserNametwo);
                    if (!string.IsNullOrEmpty(sUserNametwo))
                    {
                        objUtil.ReadUserProfile(string.Concat(LOCALPATH, IBCOMMON, "\\", sUserNametwo.Trim(), "\\"), IBWINSERVERINI, ELMERAIDRIVE, "AdoptLogout", ref adoptLogout);
                        objUtil.Write_Trace("[ADOPTLOGOUT] : adoptlogut value " + adoptLogout);
                        string sComputerName = string.Empty;
                        // The IS_DELETE_NOTIF_PENDING key is read into sComputerName and checked
                        // below.
                        objUtil.ReadUserProfile(string.Concat(LOCALPATH, IBCOMMON, "\\", sUserNametwo.Trim(), "\\"), IBWINSERVERINI, ELMERAIDRIVE, "IS_DELETE_NOTIF_PENDING", ref sComputerName);
                        //Update deleted account status
                        if (adoptLogout == "1")
                        {
                            mnuLogout.Text = "Sign in";
                            mnuLogout.Image = Properties.Resources.tray_icon_login;
                        }
                        else
                        {
                            mnuLogout.Text = SWITCH_USER;
                            mnuLogout.Image = Properties.Resources.switch_user_icon;
                        }

                        // A pending-delete value of "1", or DeleteComputerUtil reporting this
                        // profile's computer as deleted, overrides the switch-user label set just
                        // above.
                        if (sComputerName == "1" || DeleteComputerUtil.IsComputerDeleted(sUserNametwo.Trim(), GarviNix.Utility.Util.GetCurrentProfilename().Trim()))
                        {
                            mnuLogout.Text = "Sign in";
                            mnuLogout.Image = Properties.Resources.tray_icon_login;
                        } 
                    }
                    else
                    {
                        // With no stored user name, the item always offers sign-in.
                        mnuLogout.Text = "Sign in";
                        mnuLogout.Image = Properties.Resources.tray_icon_login;
                    }
                }

                catch
                {
                }
            }
            catch (Exception Ex)
            {
                objUtil.Write_Trace("Error in notifyIconTray_MouseUp, Reason: " + Ex.Message);
            }
        }

        private void mnuStatus_Click(object sender, EventArgs e)
        {
            try
            {
                Int64 iFileCount = 0, iModified = 0, iNew = 0, iSize = 0;
                string sMessage = "", sLoginUser = "";
                objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref sLoginUser);
                // BackupNotificaiton is called with true; the counts and message it returns are
                // not used in this method, and any exception is discarded.
                BackupNotificaiton(true, out iFileCount, out iModified, out iNew, out iSize, out sMessage);

                string Ret = string.Empty;
                objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\" + sLoginUser + "\\", IBWINSERVERINI, "Sync", "SyncEnabled", ref Ret);
            }
            catch (Exception)
            {
            }
        }

        #endregion Controller Functions

        #region Backup Now

        private void pic_Minimize_MouseMove(object sender, MouseEventArgs e)
        {
            // The minimize tooltip is reassigned on every mouse move over the picture, using the
            // current localized text.
            toolTips.SetToolTip(pic_Minimize, AppResource.ToolTips.GetLocalizationString("TT_MINIMIZE"));
        }

        #endregion Backup Now

        #region "Proxy Details"

        /// <summary>
        /// Returns true only when both ProxyName and ProxyPort in the Proxy section of the shared
        /// profile are non-empty. Any exception returns false. It uses its own Util instance rather
        /// than the field.
        /// </summary>
        public Boolean GetProxyStatus()
        {
            Util objUtil = new Util(LOCALPATH, FILEPATHNAME);
            string strProxyIP = "";
            string strProxyPort = "";
            try
            {
                objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, "Proxy", "ProxyName", ref strProxyIP);
                objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, "Proxy", "ProxyPort", ref strProxyPort);


                if (strProxyIP != "" && strProxyPort != "")
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }
        #endregion "Proxy Details"

        #region Password

        private void Click_ChangePassword()
        {
            try
            {
                // The operation type sent to the server depends on bIsRSyncUser. The sUserName
                // field is passed as is, and an empty value makes CallBriveDorWebLinks look up the
                // stored user.
                if (bIsRSyncUser)
                {
                    CallBriveDorWebLinks("pwd_change", sUserName);
                }
                else
                {
                    CallBriveDorWebLinks("pwd_chng", sUserName);
                }
            }
            catch (Exception Ex)
            {
                objUtil.Write_Trace("Error in Preferences.Click_ChangePassword: " + Ex.ToString());
            }
        }

        /// <summary>
        /// Opens an account web page for the given operation type. It resolves the user and
        /// decrypts the password, picks a server domain by application ID and account type, and
        /// posts the credentials in a query string. If the reply contains SUCCESS:, the browser
        /// opens on a success link carrying the returned token. Missing credentials, a missing
        /// server name, a failed post or a non-success reply open HomeLink instead, whenever that
        /// resource is non-empty.
        /// </summary>
        public void CallBriveDorWebLinks(String sType, string strUserName)
        {
            string sPassword = "";
            string sResult = "";
            String sAccType = "", sServerName = "";
            bool bProxyStatus = false;
            try
            {
                // The parameter is reassigned from the shared profile, so callers may pass an
                // empty name to mean the stored user.
                if (String.IsNullOrEmpty(strUserName))
                {
                    objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref strUserName);
                }

                if (strUserName != "")
                {
                    objUtil.Read_File(LOCALPATH + IBCOMMON + "\\" + strUserName.Trim() + "\\", strUserName.Trim() + ".txt", ref sPassword);
                    sPassword = Util.DecryptPwd(sPassword);
                }

                // When HomeLink is empty this check does not return, and the method continues with
                // a blank name or password.
                if ((strUserName == "") || (sPassword == ""))
                {
                    if (AppResource.ResourceDictionary.Resources.GetResource("HomeLink").Length > 0)
                    {
                        // HomeLink is used as a format string with strCurLanguageCode as its
                        // single argument.
                        Process.Start(string.Format(AppResource.ResourceDictionary.Resources.GetResource("HomeLink"), strCurLanguageCode));
                        return;
                    }
                }

                objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\" + strUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "ACCTYPE", ref sAccType);
                string strSuccessLink = string.Empty;
                string sPassiveUrlAfterLogin = string.Empty;
                string sDomainname = string.Empty;

                // BRIVEDOR applications take the domain from the TomcatServerName resource. ELMERA
                // applications take it from SERVERNAME in the user's server profile. Any other
                // application ID leaves the domain empty.
                if (IDRIVEAPPLICATION == ApplicationID.BRIVEDOR || IDRIVEAPPLICATION == ApplicationID.BRIVEDOR_NSP)
                {
                    if (AppResource.ResourceDictionary.Resources.GetResource("TomcatServerName").Length > 0)
                    {
                        sDomainname = AppResource.ResourceDictionary.Resources.GetResource("TomcatServerName");
                    }
                }
                else if (IDRIVEAPPLICATION == ApplicationID.ELMERA || IDRIVEAPPLICATION == ApplicationID.ELMERA_OEM)
                {
                    objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\" + strUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "SERVERNAME", ref sServerName);

                    if (!string.IsNullOrEmpty(sServerName))
                    {
                        // For IBSYNC, one particular server name (compared case-insensitively) is
                        // swapped for a fixed alternate host, and any other name is used as is.
                        // IBWIN always gets the fixed host, and other account types leave the
                        // domain empty.
                        if (!string.IsNullOrEmpty(sAccType) && sAccType == "IBSYNC")
                        {
                            if (sServerName.ToLowerInvariant() == "www.vendor.example")
                            {
                                sDomainname = "www5.vendor.example";
                            }
                            else
                            {
                                sDomainname = sServerName;
                            }
                        }
                        else if (!string.IsNullOrEmpty(sAccType) && sAccType == "IBWIN")
                        {
                            sDomainname = "www5.vendor.example";
                        }
                    }
                    else
                    {
                        // An empty SERVERNAME sends the user to HomeLink and returns, provided
                        // that resource is non-empty.
                        if (AppResource.ResourceDictionary.Resources.GetResource("HomeLink").Length > 0)
                        {
                            Process.Start(string.Format(AppResource.ResourceDictionary.Resources.GetResource("HomeLink"), strCurLanguageCode));
                            return;
                        }
                    }
                }

                // Both link variants are gated on ServerParameters being non-empty; if it is
                // empty, strSuccessLink stays empty and the post below still runs. Name and
                // password are URL-encoded but sType is not. For example, user "a b" with password
                // "x&y" and type pwd_chng produces prefix + "a+b&pwd=x%26y&op_type=pwd_chng".
                if (AppResource.ResourceDictionary.Resources.GetResource("ServerParameters").Length > 0)
                {
                    if (!string.IsNullOrEmpty(sAccType) && sAccType == "IBWIN")
                    {
                        // The account type is compared case-sensitively here, but with ToUpper in
                        // the reply handling below, so a lowercase type takes the ServerParameters
                        // link and then the lowercase check below.
                        strSuccessLink = AppResource.ResourceDictionary.Resources.GetResource("ServerParametersrsync") + System.Web.HttpUtility.UrlEncode(strUserName) + "&pwd=" + System.Web.HttpUtility.UrlEncode(sPassword) + "&op_type=" + sType;
                    }
                    else
                    {
                        strSuccessLink = AppResource.ResourceDictionary.Resources.GetResource("ServerParameters") + System.Web.HttpUtility.UrlEncode(strUserName) + "&pwd=" + System.Web.HttpUtility.UrlEncode(sPassword) + "&op_type=" + sType;
                    }

                }

                bProxyStatus = GetProxyStatus();

                HttpConnect objHttpConnect = new HttpConnect(LOCALPATH, FILEPATHNAME);

                // The call posts to the chosen domain with the built link, an empty body, the
                // proxy flag from GetProxyStatus and a JSON content type. It returns success as a
                // bool and the reply text in sResult.
                Boolean boolResp = objHttpConnect.ExecutePost(sDomainname, strSuccessLink, "", bProxyStatus, "POST", out sResult, "application/json");

                if (boolResp)
                {
                    // Only leading and trailing newlines are trimmed. Contains and Replace treat
                    // SUCCESS: anywhere in the reply, so "SUCCESS:abc123\r\n" becomes the token
                    // "abc123".
                    sResult = sResult.Trim(new char[] { '\n', '\r' });
                    if (sResult.Contains("SUCCESS:"))
                    {
                        sResult = sResult.Replace("SUCCESS:", "");
                        if (!string.IsNullOrEmpty(sAccType) && sAccType.ToUpper() == "IBSYNC")
                        {
                            if (AppResource.ResourceDictionary.Resources.GetResource("SuccessLink").Length > 0)
                            {
                                if (IDRIVEAPPLICATION == ApplicationID.ELMERA || IDRIVEAPPLICATION == ApplicationID.ELMERA_OEM)
                                {
                                    Process.Start("https://" + sDomainname + AppResource.ResourceDictionary.Resources.GetResource("SuccessLink") + sResult);
                                }
                                else if (IDRIVEAPPLICATION == ApplicationID.BRIVEDOR || IDRIVEAPPLICATION == ApplicationID.BRIVEDOR_NSP)
                                {
                                    Process.Start(string.Format(AppResource.ResourceDictionary.Resources.GetResource("SuccessLink"), sResult, LocalizationResourceManager.Instance.UserChosenLanguage.Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries)[0]));
                                }
                            }
                        }
                        else if (!string.IsNullOrEmpty(sAccType) && sAccType.ToUpper() == "IBWIN")
                        {
                            // For IBWIN the token is appended to SuccessLinkrsync with no domain.
                            // Any account type other than IBSYNC or IBWIN opens nothing on
                            // success.
                            if (AppResource.ResourceDictionary.Resources.GetResource("SuccessLinkrsync").Length > 0)
                            {
                                Process.Start(AppResource.ResourceDictionary.Resources.GetResource("SuccessLinkrsync") + sResult);
                            }
                        }
                    }
                    else
                    {
                        // A reply without SUCCESS: is treated like a failed post and opens
                        // HomeLink.
                        if (AppResource.ResourceDictionary.Resources.GetResource("HomeLink").Length > 0)
                        {
                            Process.Start(string.Format(AppResource.ResourceDictionary.Resources.GetResource("HomeLink"), strCurLanguageCode));
                        }
                    }
                }
                else
                {
                    if (AppResource.ResourceDictionary.Resources.GetResource("HomeLink").Length > 0)
                    {
                        Process.Start(string.Format(AppResource.ResourceDictionary.Resources.GetResource("HomeLink"), strCurLanguageCode));
                    }
                }
            }
            catch (Exception Ex)
            {
                // Exceptions, including a failing Process.Start or a missing '-'-free language
                // entry, are traced with the full exception text.
                objUtil.Write_Trace("Error in Preferences.CallBriveDorWebLinks: " + Ex.ToString());
            }
        }

        private void lblChangePswd_Click(object sender, EventArgs e)
        {
            try
            {

                // Only a logged-in app goes on to the password change; otherwise HomeLink opens
                // when the resource is non-empty, and every exception is discarded.
                Boolean bProceed = CheckforAppLogin();
                if (bProceed)
                {
                    Click_ChangePassword();
                }
                else
                {
                    if (AppResource.ResourceDictionary.Resources.GetResource("HomeLink").Length > 0)
                    {

                        Process.Start(string.Format(AppResource.ResourceDictionary.Resources.GetResource("HomeLink"), strCurLanguageCode));

                    }

                }
            }
            catch (Exception)
            {
            }
        }

        #endregion "Password"

        #endregion  Functions

        private void pictProxy_Click(object sender, EventArgs e)
        {
            // The proxy tooltip is assigned on click rather than on hover, using
            // TextMessages.ToolTipMessage.
            toolTip1.SetToolTip(this.pictProxy, TextMessages.ToolTipMessage("Preferences.pictProxy"));
        }

        public void NullifyBallon()
        {
            try
            {
                // Clearing strBalloonTipText empties the stored balloon text.
                strBalloonTipText = "";
            }
            catch (Exception Ex)
            {
                objUtil.Write_Trace("Error in NullifyBallon, Reason: " + Ex.ToString());
            }
        }
    }
}
