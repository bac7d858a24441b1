/*
 * These Preferences form methods keep the tray's settings and menus in step with INI files under
 * LOCALPATH + IBCOMMON. One common INI holds machine-wide keys, and a per-user server INI sits in
 * a folder named after the user. The handlers seed default keys, pause or resume all backups by
 * writing a stop-until time plus flag files, and place the schedule manager over an external main
 * window. They also turn stored plan, quota and key settings into upgrade-control visibility or
 * numeric status codes. All of them share objUtil for INI, file and trace access, and most catch
 * exceptions and write them to the trace instead of letting them escape.
 */
using System;
using System.Timers;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Text;
using Microsoft.Win32;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Linq;
using Msg = UserControls.MessageBoxForm;
using Utility = GarviNix.Utility.Util;
using GarviNix.AppResource;
using GarviNix.Utility;

namespace BackupTray
{
    public partial class Preferences : Form
    {

        #region Private methods

        /// <summary>
        /// Fills in keys that are missing and never overwrites a value already present, with the
        /// exceptions of TempFolder, ENCON, FILEVER and DECRYPT, which are rewritten on every call.
        /// Most keys go to the common INI; ENCON and MIRROR go to the per-user server INI, so
        /// sUserName must be set before this runs.
        /// </summary>
        private void SetDefaultINIKeys()
        {
            // One buffer is reused for every read. It is reset before each read so that, if a read
            // leaves it untouched, the previous key's value is not mistaken for this key's value.
            String sData = "";
            try
            {
                ////Write available keys and their corresponding entries in idriveforwindows_init_file

                sData = "";
                // COMP, INC and UNCOMP each get "0" only when the read comes back empty.
                objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "COMP", ref sData);
                if (sData == "")
                {
                    objUtil.WriteUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "COMP", "0");
                }

                sData = "";
                objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "INC", ref sData);
                if (sData == "")
                {
                    objUtil.WriteUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "INC", "0");
                }

                sData = "";
                objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UNCOMP", ref sData);
                if (sData == "")
                {
                    objUtil.WriteUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UNCOMP", "0");
                }

                sData = "";
                // AUTOCON defaults to "1", unlike the three keys before it.
                objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "AUTOCON", ref sData);
                if (sData == "")
                {
                    objUtil.WriteUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "AUTOCON", "1");
                }

                // Written without a prior read, so any existing TempFolder is replaced by
                // FILEPATHNAME plus "\IBWINTEMP" each time.
                objUtil.WriteUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "TempFolder", FILEPATHNAME + "\\IBWINTEMP");
                // Uses the user's own folder and the server INI, and resets ENCON to "0" on every
                // call.
                objUtil.WriteUserProfile(LOCALPATH + IBCOMMON + "\\" + sUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "ENCON", "0");

                sData = "";
                objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "SHUTDOWN", ref sData);
                if (sData == "")
                {
                    objUtil.WriteUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "SHUTDOWN", "0");
                }

                sData = "";
                // desktopnotify defaults to "1" when empty.
                objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "desktopnotify", ref sData);
                if (sData == "")
                {
                    objUtil.WriteUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "desktopnotify", "1");
                }

                // FILEVER and DECRYPT are forced to "0" on every call, whatever they held before.
                objUtil.WriteUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "FILEVER", "0");
                objUtil.WriteUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "DECRYPT", "0");

                sData = "";
                // MIRROR is read from and defaulted in the per-user server INI, with a default of
                // "1".
                objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\" + sUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "MIRROR", ref sData);
                if (sData == "")
                {
                    objUtil.WriteUserProfile(LOCALPATH + IBCOMMON + "\\" + sUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "MIRROR", "1");
                }
            }
            catch (Exception e)
            {
                // An exception stops the remaining keys from being written, but the keys already
                // written stay in place.
                objUtil.Write_Trace("Error in SetDefaultINIKeys, Reason: " + e.ToString());
            }
        }

        private void pic_Close_MouseHover(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Hand;
        }

        /// <summary>
        /// Keeps the top-right controls anchored at fixed offsets from the form width. For example,
        /// Width 800 puts pnl_TopRight at 719, btnUpgrade at 670 and pictHelp at 758.
        /// </summary>
        private void Preferences_Resize(object sender, EventArgs e)
        {
            pnl_TopRight.Left = Width - 81;
            btnUpgrade.Left = Width - 130;
            pictHelp.Left = Width - 42;
            // The password label sits 10 px left of whichever control is rightmost and visible.
            // With btnUpgrade.Left 670 and a label width of 100, the label's Left becomes 560.
            if (btnUpgrade.Visible)
            {
                lblChangePswd.Left = btnUpgrade.Left - lblChangePswd.Width - 10;
            }
            else
            {
                lblChangePswd.Left = pictHelp.Left - lblChangePswd.Width - 10;
            }

            lblAppUsername.Left = Width - 361;
            pic_TopSeparator.Left = Width - 393;

            try
            {
                // The title panel is kept 2 px narrower than the form. Any failure while setting
                // it is ignored.
                pnl_Title.Width = this.Width - 2;
            }
            catch { }
        }

        /// <summary>
        /// Chooses the pause length by matching the menu item's caption text, so any caption other
        /// than the three listed gives 0 hours and the click does nothing. The stop time goes
        /// straight into the StopAllBackups key as the long produced by DatetimeToLong.
        /// </summary>
        private void mnuSkipBackup_Click_old(object sender, EventArgs e)
        {
            DateTime dtCurrentTime = DateTime.Now;
            try
            {
                ToolStripMenuItem objTmp = sender as ToolStripMenuItem;
                if (objTmp != null)
                {
                    int iSkipHour = 0;
                    switch (objTmp.Text)
                    {
                        case "For 1 hour":
                            iSkipHour = 1;
                            break;

                        case "For 12 hours":
                            iSkipHour = 12;
                            break;

                        case "For 1 day":
                            iSkipHour = 24;
                            break;

                        default:
                            iSkipHour = 0;
                            break;
                    }

                    if (iSkipHour > 0)
                    {
                        // For example, "For 12 hours" clicked at 10:00 gives a stop time of 22:00
                        // the same day.
                        DateTime dtUpdated = dtCurrentTime.AddHours(iSkipHour);

                        objUtil.WriteUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI,
                                                ELMERAIDRIVE, "StopAllBackups", Utility.DatetimeToLong(dtUpdated).ToString());

                        objUtil.Write_Trace("All Backups are stopped till: " + dtUpdated.ToString());

                        string sData = ResourceDictionary.Resources.GetResource("scheduletermfile");
                        // After the stop time is stored, "1" is written to vsscomplete.txt in the
                        // startup folder, and "3" is written to three termination files in
                        // LOCALPATH. The last of those files takes its name from the
                        // "scheduletermfile" resource.
                        objUtil.WriteFile(System.Windows.Forms.Application.StartupPath, "vsscomplete.txt", "1", System.Text.Encoding.ASCII);
                        objUtil.WriteintoUTF8file(LOCALPATH, "Localbackup_term_" + sUserName + ".txt", "3", true);
                        objUtil.WriteintoUTF8file(LOCALPATH, "backup_term_" + sUserName + ".txt", "3", true);
                        objUtil.WriteintoUTF8file(LOCALPATH, sData, "3", true);

                        // Swaps the menu so that only the resume item is offered while backups are
                        // paused.
                        mnuSkipBackup.Visible = false;
                        mnuResumeBackup.Visible = true;
                    }
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("mnuSkipBackup_Click: " + ex.Message);
            }
        }

        /// <summary>
        /// Does the same pause as the caption-based handler, but reads the hours from the item's
        /// Tag and records the stop time through UpdateStopAllBackupTime instead of writing the key
        /// directly.
        /// </summary>
        private void mnuSkipBackup_Click(object sender, EventArgs e)
        {
            DateTime dtCurrentTime = DateTime.Now;
            try
            {
                ToolStripMenuItem objTmp = sender as ToolStripMenuItem;
                if (objTmp != null)
                {
                    // Each duration item carries its hours in its Tag, so a translated caption still works.
                    int iSkipHour = objTmp.Tag is int ? (int)objTmp.Tag : 0;

                    // A Tag that is not an int, or is zero or negative, leaves everything
                    // unchanged.
                    if (iSkipHour > 0)
                    {
                        // For example, a Tag of 24 clicked Monday at 09:00 gives a stop time of
                        // Tuesday 09:00.
                        DateTime dtUpdated = dtCurrentTime.AddHours(iSkipHour);

                        objUtil.UpdateStopAllBackupTime(BackupStopTimeCategory.IntervalTime, Util.DatetimeToLong(dtUpdated).ToString());

                        objUtil.Write_Trace("All Backups are stopped till: " + dtUpdated.ToString());

                        string sData = ResourceDictionary.Resources.GetResource("scheduletermfile");
                        objUtil.WriteFile(Application.StartupPath, "vsscomplete.txt", "1", Encoding.ASCII);
                        objUtil.WriteintoUTF8file(LOCALPATH, "Localbackup_term_" + sUserName + ".txt", "3", true);
                        objUtil.WriteintoUTF8file(LOCALPATH, "backup_term_" + sUserName + ".txt", "3", true);
                        objUtil.WriteintoUTF8file(LOCALPATH, sData, "3", true);

                        mnuSkipBackup.Visible = false;
                        mnuResumeBackup.Visible = true;
                    }
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("mnuSkipBackup_Click: " + ex.Message);
            }
        }

        /// <summary>
        /// Resumes by setting the IntervalTime stop time to the current moment rather than clearing
        /// it, so the pause is already over.
        /// </summary>
        private void mnuResumeBackup_Click(object sender, EventArgs e)
        {
            try
            {
                objUtil.UpdateStopAllBackupTime(BackupStopTimeCategory.IntervalTime, Util.DatetimeToLong(DateTime.Now).ToString());

                objUtil.Write_Trace("Resuming All Backups");
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("mnuResumeBackup_Click: " + ex.Message);
            }
        }

        /// <summary>
        /// Resumes by writing an empty StopAllBackups value and restores the skip item's
        /// visibility.
        /// </summary>
        private void mnuResumeBackup_Click_old(object sender, EventArgs e)
        {
            try
            {
                mnuSkipBackup.Visible = true;
                mnuResumeBackup.Visible = false;

                objUtil.WriteUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI,
                                        ELMERAIDRIVE, "StopAllBackups", "");

                objUtil.Write_Trace("Resuming All Backups");
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("mnuResumeBackup_Click: " + ex.Message);
            }
        }

        /// <summary>
        /// Does nothing but reset bFromMainUI when frm_ManageSch is null. Otherwise it re-renders
        /// the form for the current language and rebuilds its list before it is shown. How it is
        /// shown depends on bFromMainUI and on whether a top-level window titled with the product
        /// name exists.
        /// </summary>
        private void mnuManageAllSchJob_Click(object sender, EventArgs e)
        {
            GarviNix.Utility.UtilDeclare.RECT lpRect = new GarviNix.Utility.UtilDeclare.RECT();
            try
            {
                if (frm_ManageSch != null)
                {
                    ////Added to align controls for different languages. 
                    UserControls.Utility.LocalizationUtility.RenderControls(frm_ManageSch);

                    ////Clear the Existing List and repopulate again.
                    frm_ManageSch.ManageSch.Sch_list_lv.Items.Clear();
                    // The list view is cleared first so that this reload does not append to the
                    // rows of an earlier opening.
                    frm_ManageSch.ManageSch.ReadSchData(false, true);

                    if (bFromMainUI)
                    {
                        // FindWindow returns 0 when no window has this title.
                        int hwnd = FindWindow(null, Utility.ProductName);

                        if (hwnd != 0)
                        {
                            HandleRef hndl = new HandleRef(this, (System.IntPtr)hwnd);
                            frm_ManageSch.StartPosition = FormStartPosition.CenterParent;

                            try
                            {
                                // Centers the form on the found window's rectangle. For example, a
                                // rect of Left 100, Right 900, Top 50 and Bottom 650 gives 800 x
                                // 600, and a 400 x 300 form lands at (300, 200).
                                if (GarviNix.Utility.UtilDeclare.GetWindowRect(hndl, ref lpRect) == true)
                                {
                                    //Calculate the Width and Height of the Window
                                    int windowWidth = lpRect.Right - lpRect.Left;
                                    int windowHeight = lpRect.Bottom - lpRect.Top;

                                    //Assign the position to the form
                                    frm_ManageSch.Location = new Point((lpRect.Left + (windowWidth / 2)) - (frm_ManageSch.Width / 2),
                                                                        (lpRect.Top + (windowHeight / 2)) - (frm_ManageSch.Height / 2));
                                }
                                // Shown modelessly, owned by the external main window, so it stays
                                // above that window. Any failure here is swallowed.
                                // Off Windows a form's owner must be a form of this process: there
                                // it shows unowned where it was placed.
                                if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                                    frm_ManageSch.Show(new WindowWrapper((System.IntPtr)(hwnd)));
                                else
                                {
                                    // Manual start position makes the form keep the Location
                                    // computed above.
                                    frm_ManageSch.StartPosition = FormStartPosition.Manual;
                                    frm_ManageSch.Show();
                                }
                            }
                            catch { }
                        }
                        else
                        {
                            // With no main window found, the form is shown modally. The lines
                            // after this run only once it closes.
                            frm_ManageSch.ShowDialog();
                        }
                    }
                    else
                    {
                        // Opened from the tray rather than the main UI, the form is shown
                        // modelessly at its own start position.
                        frm_ManageSch.Show();
                    }

                    frm_ManageSch.BringToFront();
                    // Selection is initialised after showing, and the form is then forced to the
                    // foreground by its handle.
                    frm_ManageSch.IntializeSelectedRecord();

                    SetForegroundWindow(frm_ManageSch.Handle.ToInt32());
                }
                // Cleared after every attempt so that the next opening is not treated as coming
                // from the main UI. An exception thrown earlier skips this reset.
                bFromMainUI = false;
            }
            catch (Exception objEx)
            {
                objUtil.Write_Trace("mnuScheduler_Click: " + objEx.Message);
            }
        }

        private void mnuLaunchBriveDor_Click(object sender, EventArgs e)
        {
            LaunchBriveDor();
        }

        /// <summary>
        /// Only the status code is used here. The decrypted key returned through sPrivateKey is
        /// discarded, and the code is passed as text to LaunchPrivateform.
        /// </summary>
        private void mnuEncryptionForm_Click(object sender, EventArgs e)
        {
            String sPrivateKey = String.Empty;
            int iLoginSts = SetGetPvtKey(objUtil, ref sPrivateKey);
            objUtil.Write_Trace("Private keyword recieved Launch from menu with return value" + iLoginSts);
            LaunchPrivateform(iLoginSts.ToString());
        }

        /// <summary>
        /// Returns a status code and, for a stored private key, fills strPvtKey with the decrypted
        /// key. The codes are: 1 for no stored credentials or an empty decrypted key; 5 for a
        /// private key that is set but found in neither the key file nor the registry; 3 for a
        /// default key; 2 or 4 for key setup not done; 0 when the key was loaded, for unrecognised
        /// values, and on any error. The objUtil parameter shadows the form's field.
        /// </summary>
        public int SetGetPvtKey(Util objUtil, ref String strPvtKey)
        {
            String sKeyType = String.Empty;
            String sConfigStatus = String.Empty;
            strPvtKey = String.Empty;

            try
            {
                string sIDPwd = String.Empty;
                objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref sIDPwd);
                string sEncIDPwd = String.Empty;
                // The password file is named after the INI UserName and sits in a folder of the
                // same name. The empty check that follows tests the form's sUserName together with
                // this decrypted password.
                objUtil.Read_File(LOCALPATH + IBCOMMON + "\\" + sIDPwd.Trim() + "\\", sIDPwd.Trim() + ".txt", ref sEncIDPwd);
                sEncIDPwd = Util.DecryptPwd(sEncIDPwd);

                ////If empty directly launch the login screen.
                if (sUserName.Trim() == String.Empty || sEncIDPwd.Trim() == String.Empty)
                    return 1;

                objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\" + sUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "KEYSTATUS", ref sConfigStatus);
                // Comparisons trim and lower-case the stored value, so " Set " counts as SET.
                if (sConfigStatus.Trim().ToLowerInvariant() == "SET".ToLowerInvariant())
                {
                    objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\" + sUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "KEYTYPE", ref sKeyType);
                    if (sKeyType.Trim().ToLowerInvariant() == "PRIVATE".Trim().ToLowerInvariant())
                    {
                        // A key file in the user folder, named by the PvtKeyFile resource, takes
                        // precedence over the registry.
                        if (File.Exists(LOCALPATH + IBCOMMON + "\\" + sUserName + "\\" + ResourceDictionary.Resources.GetResource("PvtKeyFile")))
                        {
                            objUtil.Read_File(LOCALPATH + IBCOMMON + "\\" + sUserName + "\\", ResourceDictionary.Resources.GetResource("PvtKeyFile"), ref strPvtKey);
                            strPvtKey = Util.DecryptPwd(strPvtKey);
                            if (strPvtKey == "")
                                return 1;
                        }
                        else
                        {
                            Object objValue = null;
                            strPvtKey = "";
                            // Falls back to a registry value named after the trimmed user name
                            // plus "encw", trying HKEY_CURRENT_USER first and then
                            // HKEY_LOCAL_MACHINE.
                            objValue = Util.ReadFromRegistry("HKEY_CURRENT_USER", "Software\\" + IDREGPATH, sUserName.Trim() + "encw");
                            if (objValue == null)
                            {
                                objValue = Util.ReadFromRegistry("HKEY_LOCAL_MACHINE", "SOFTWARE\\" + IDREGPATH, sUserName.Trim() + "encw");
                            }
                            if (objValue != null)
                            {
                                strPvtKey = objValue.ToString();
                                strPvtKey = Util.DecryptPwd(strPvtKey);
                                objValue = null;
                                if (strPvtKey == "")
                                    return 1;
                            }
                            else
                            {
                                // Neither source holds the key, so the flag asks for the private
                                // key form and 5 is returned.
                                ShowPrivateKeyForm = true;
                                return 5;
                            }
                        }
                    }
                    else if (sKeyType.Trim().ToLowerInvariant() == "DEFAULT".ToLowerInvariant())////Default Key
                    {
                        return 3; ////Private key form should not be lauch. Since default key already exsist.
                    }
                }
                ////If key configuration is not set, private keyword form should be launched.
                else if (sConfigStatus.Trim().ToLowerInvariant() == "NOT SET".ToLowerInvariant())
                {
                    // Key setup not done: the private key form flag is set before the login
                    // variant is chosen.
                    objUtil.Write_Trace("Recived configstatus as notset");

                    ShowPrivateKeyForm = true;
                    string subaccflag = string.Empty;
                    // Only a SUBACC_ENC_FLAG of "y", in either case, yields 4. Any other value,
                    // including empty, yields 2.
                    objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\" + sUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "SUBACC_ENC_FLAG", ref subaccflag);
                    if (subaccflag.ToLowerInvariant() == "y")
                    {
                        return 4; //// It will lauch the login window to enter user (login) password.
                    }
                    return 2; ////open the login window, to enter accountpassword
                }
                // Reached after a private key loads successfully, or when KEYSTATUS is neither SET
                // nor NOT SET, or when KEYTYPE is neither PRIVATE nor DEFAULT.
                return 0;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Login.SetGetPvtKey: " + ex.Message);
                // Errors return 0, the same code as a successful load, so callers cannot tell the
                // two apart by the code alone.
                return 0;
            }
        }

        /// <summary>
        /// When logged in, opens the "home" web link for the user. Otherwise it formats the
        /// HomeLink resource with the current language code, and opens it only if that resource is
        /// non-empty.
        /// </summary>
        private void mnuBriveDorWebsite_Click(object sender, EventArgs e)
        {
            try
            {
                if (CheckforAppLogin())
                {
                    CallBriveDorWebLinks("home", sUserName);
                }
                else if (ResourceDictionary.Resources.GetResource("HomeLink").Length > 0)
                    System.Diagnostics.Process.Start(string.Format(ResourceDictionary.Resources.GetResource("HomeLink"), strCurLanguageCode));
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("mnuBriveDorWebsite_Click: " + ex.Message);
            }
        }

        /// <summary>
        /// Returns false when the stored user name or its decrypted password is empty. Otherwise
        /// StatusKey "1" means logged in; when StatusKey is not "1", Loggedin "1" counts only while
        /// the GUI executable is running.
        /// </summary>
        public bool CheckforAppLogin()
        {
            String statuskey = "";
            String appstatus = "";
            String strAppUName = "";
            String strAppPwd = "";

            try
            {
                objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref strAppUName);

                objUtil.Read_File(LOCALPATH + IBCOMMON + "\\" + strAppUName.Trim() + "\\", strAppUName.Trim() + ".txt", ref strAppPwd);
                strAppPwd = Util.DecryptPwd(strAppPwd);

                // These checks are not trimmed, so a user name made only of spaces passes here.
                if (strAppUName == "" || strAppPwd == "")
                    return false;

                objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "StatusKey", ref statuskey);
                objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "Loggedin", ref appstatus);

                // For example, StatusKey "0" with Loggedin "1" and the GUI not running returns
                // false, and the same case with the GUI running returns true.
                if (statuskey == "1")
                    return true;
                else if (statuskey != "1" && appstatus != "1")
                    return false;
                else if (statuskey != "1" && appstatus == "1" && Utility.IsExeRunning(BRIVEDOR_GUI_EXE_NAME, false) == false)
                {
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("CheckforAppLogin: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Decides whether to prompt for an upgrade and also sets the visibility of the upgrade
        /// button and menu items as a side effect. An empty user name returns true without touching
        /// any control. Subaccounts and the "ibwin" account type hide the upgrade items and return
        /// false.
        /// </summary>
        private bool IsShowUpgrade()
        {
            String sPlan = "";
            String strAppUName = "";
            String strAppPwd = "";
            String strQuota = "";
            String strSubacc = "";
            string sAccType = string.Empty;
            string DataCenter = string.Empty;
            double dtUsedSpace = 0;
            double dtTotalSpace = 0;

            try
            {
                objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref strAppUName);
                if (String.IsNullOrEmpty(strAppUName))
                    return true;
                strAppUName = strAppUName.Trim();

                objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\" + strAppUName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "SUBACC", ref strSubacc);
                objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\" + strAppUName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "ACCTYPE", ref sAccType);

                if (strSubacc.Trim().ToLowerInvariant() == "true" || sAccType.Trim().ToLowerInvariant() == "ibwin")
                {
                    mnuQuotaUpgrade.Visible = false;
                    mnuReferral.Visible = false;
                    toolStripMenuItem5.Visible = false;

                    btnUpgrade.Hide();
                    // The button is already hidden, so the label is aligned to the right edge of
                    // the button's old slot.
                    lblChangePswd.Left = btnUpgrade.Right - lblChangePswd.Width;
                    return false;
                }

                objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\" + strAppUName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "PLAN", ref sPlan);
                // strAppPwd is reused here to hold the used-space byte count, not a password.
                objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\" + strAppUName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "USPACEBYTES", ref strAppPwd);
                objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\" + strAppUName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "TQUOTA", ref strQuota);
                objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\" + strAppUName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "DATACENTER", ref DataCenter);

                // Missing values become "0" so that Convert.ToInt64 does not throw. Non-numeric
                // text still throws and reaches the catch, which returns true.
                if (strAppPwd == "")
                    strAppPwd = "0";

                if (strQuota == "")
                    strQuota = "0";

                dtUsedSpace = Convert.ToInt64(strAppPwd);
                dtTotalSpace = Convert.ToInt64(strQuota);

                // Business plans and the PRIVATECLOUD data center show and enable the upgrade
                // controls but return false.
                if (sPlan.Trim().ToLowerInvariant() == "BUSINESS".ToLowerInvariant() || DataCenter.ToUpper() == "PRIVATECLOUD")
                {
                    lblChangePswd.Left = btnUpgrade.Left - lblChangePswd.Width - 10;

                    mnuQuotaUpgrade.Visible = true;
                    mnuQuotaUpgrade.Enabled = true;
                    btnUpgrade.Enabled = true;
                    btnUpgrade.Visible = true;

                    return false;
                }
                else if (sPlan.Trim().ToLowerInvariant() == "Personal".ToLowerInvariant() || sPlan.Trim().ToLowerInvariant() == "Paid".ToLowerInvariant())
                {
                    // For example, Personal or Paid with 5,000 bytes used of a 10,000-byte quota
                    // shows the controls and returns false. With 10,000 bytes used the check fails
                    // and the code falls through.
                    if (dtTotalSpace > dtUsedSpace)
                    {
                        lblChangePswd.Left = btnUpgrade.Left - lblChangePswd.Width - 10;

                        mnuQuotaUpgrade.Enabled = true;
                        mnuQuotaUpgrade.Visible = true;
                        btnUpgrade.Enabled = true;
                        btnUpgrade.Visible = true;

                        return false;
                    }
                }
                // Paid at or over quota shows the controls and returns true. Personal at or over
                // quota matches neither this branch nor Unpaid, so it reaches the final return
                // true with the controls unchanged.
                if (sPlan.Trim().ToLowerInvariant() == "Paid".ToLowerInvariant() && dtTotalSpace <= dtUsedSpace)
                {
                    lblChangePswd.Left = btnUpgrade.Left - lblChangePswd.Width - 10;

                    mnuQuotaUpgrade.Enabled = true;
                    mnuQuotaUpgrade.Visible = true;
                    btnUpgrade.Enabled = true;
                    btnUpgrade.Visible = true;

                    return true;
                }
                else if (sPlan.Trim().ToLowerInvariant() == "Unpaid".ToLowerInvariant())
                {
                    lblChangePswd.Left = btnUpgrade.Left - lblChangePswd.Width - 10;

                    mnuQuotaUpgrade.Enabled = true;
                    mnuQuotaUpgrade.Visible = true;
                    btnUpgrade.Enabled = true;
                    btnUpgrade.Visible = true;

                    return true;
                }
                // Any other plan value, including empty, returns true without changing the
                // controls.
                return true;
            }
            catch (Exception)
            {
                return true;
            }
        }

        /// <summary>
        /// Returns the localized "all schedules disabled" message only when IniParams holds
        /// DisableAllSchdulers equal to "1", and an empty string otherwise or on error.
        /// </summary>
        private string GetSchedulejobStatus()
        {
            try
            {
                if (IniParams.ContainsKey("DisableAllSchdulers") && IniParams["DisableAllSchdulers"] == "1")
                {
                    return UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_DISABLEDALLSCHJOBS");
                }
                else
                    return "";
            }
            catch (Exception e)
            {
                objUtil.Write_Trace("Error in GetSchedulejobStatus, Reason: " + e.ToString());
                return "";
            }
        }

        /// <summary>
        /// Expects frmViewLogs to be created already, as mnuViewLogs_Click does. If a window titled
        /// "ViewLogs" exists, that window is brought forward instead of showing the form again.
        /// </summary>
        private void OpenViewLogs()
        {
            try
            {
                int hwnd = FindWindow(null, "ViewLogs");

                if (hwnd == 0)
                {
                    frmViewLogs.Show();
                    frmViewLogs.Activate();

                    SetForegroundWindow(frmViewLogs.Handle.ToInt32());
                }
                else
                {
                    SetForegroundWindow(hwnd);
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Tray - Error in OpenSendErrReport, Reason: " + ex.Message);
            }
        }

        /// <summary>
        /// A closed form is disposed, so the form is rebuilt when it is null or disposed. The user
        /// name is refreshed on every click, whether or not the form was rebuilt.
        /// </summary>
        private void mnuViewLogs_Click(object sender, EventArgs e)
        {
            if (frmViewLogs == null || frmViewLogs.IsDisposed)
            {
                Application.DoEvents();
                frmViewLogs = new UserControls.ViewLogsThin(LOCALPATH, FILEPATHNAME);
                frmViewLogs.StartPosition = FormStartPosition.CenterScreen;
            }

            ////Added to align controls for different languages.
            UserControls.Utility.LocalizationUtility.RenderControls(frmViewLogs);

            frmViewLogs.UserName = sUserName;

            OpenViewLogs();
        }

        /// <summary>
        /// Every keystroke writes the field to the Proxy section and then saves the proxy details.
        /// Any failure is silently ignored.
        /// </summary>
        private void txtProxyServer_TextChanged(object sender, EventArgs e)
        {
            try
            {
                objUtil.WriteUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, "Proxy", "ProxyName", txtProxyServer.Text);
                SaveProxyDetailsForSync();
            }
            catch (Exception) { }
        }

        private void txtProxyPort_TextChanged(object sender, EventArgs e)
        {
            try
            {
                objUtil.WriteUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, "Proxy", "ProxyPort", txtProxyPort.Text);
                SaveProxyDetailsForSync();
            }
            catch (Exception) { }
        }

        private void txtProxyUsername_TextChanged(object sender, EventArgs e)
        {
            try
            {
                objUtil.WriteUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, "Proxy", "ProxyUser", txtProxyUsername.Text);
                SaveProxyDetailsForSync();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// A non-empty password is encrypted with EncryptPwd and written to ibpwtemptxt as Unicode,
        /// after the old file is deleted. An empty box just deletes the file.
        /// </summary>
        private void txtProxyPassword_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (txtProxyPassword.Text != "")
                {
                    string encPassword = txtProxyPassword.Text;
                    encPassword = Util.EncryptPwd(encPassword);
                    Util.Delete(false, LOCALPATH + IBCOMMON + "\\ibpwtemptxt");
                    objUtil.WriteFile(LOCALPATH + IBCOMMON + "\\", "ibpwtemptxt", encPassword, Encoding.Unicode);
                }
                else
                {
                    Util.Delete(false, LOCALPATH + IBCOMMON + "\\ibpwtemptxt");
                }
                SaveProxyDetailsForSync();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Single funnel through which every proxy field handler reaches SaveProxyDetails.
        /// </summary>
        private void SaveProxyDetailsForSync()
        {
            SaveProxyDetails();
        }

        /// <summary>
        /// Decides the upgrade answer without changing visibility, and only enables the upgrade
        /// controls when bUpdateMainScreen is true or an error occurs. An empty name returns true.
        /// A null name passes the check, throws at Trim and lands in the catch, which also returns
        /// true.
        /// </summary>
        private bool IsShowUpgrade(String strUserName, bool bUpdateMainScreen)
        {
            String sPlan = "";
            String strSubacc = "";
            bool BQuotaExceed = false;
            bool bUpgrade = true;


            try
            {
                if (strUserName == "")
                    return true;
                strUserName = strUserName.Trim();

                objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\" + strUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "SUBACC", ref strSubacc);
                // Subaccounts return false before the quota check runs.
                if (strSubacc.Trim().ToLowerInvariant() == "true".ToLowerInvariant())
                {
                    return false;
                }

                objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\" + strUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "PLAN", ref sPlan);
                // The quota check runs for every non-subaccount, before the plan is examined.
                BQuotaExceed = CheckforQuotaExceed(strUserName);
                // Business returns false, Personal or Paid within quota returns false, and Paid
                // over quota or Unpaid returns true. Any other plan, including Personal over
                // quota, keeps the initial true.
                if (sPlan.Trim().ToLowerInvariant() == "BUSINESS".ToLowerInvariant())
                    bUpgrade = false;
                else if ((sPlan.Trim().ToLowerInvariant() == "Personal".ToLowerInvariant() || sPlan.Trim().ToLowerInvariant() == "Paid".ToLowerInvariant())
                         && BQuotaExceed == false)
                    bUpgrade = false;
                else if (sPlan.Trim().ToLowerInvariant() == "Paid".ToLowerInvariant() && BQuotaExceed != false)
                    bUpgrade = true;
                else if (sPlan.Trim().ToLowerInvariant() == "Unpaid".ToLowerInvariant())
                {
                    bUpgrade = true;
                }

                if (bUpdateMainScreen)
                {
                    mnuQuotaUpgrade.Enabled = true;
                    btnUpgrade.Enabled = true;
                }

                return bUpgrade;
            }
            catch (Exception)
            {
                // On failure the controls are enabled whatever bUpdateMainScreen was, and true is
                // returned.
                mnuQuotaUpgrade.Enabled = true;
                btnUpgrade.Enabled = true;
                return true;
            }
        }

        /// <summary>
        /// The four help icon handlers swap images by mouse state: hover shows the highlighted
        /// image, press shows the clicked image, and leave or release restores the normal one.
        /// </summary>
        private void pictHelp_MouseHover(object sender, EventArgs e)
        {
            (sender as PictureBox).Image = Properties.Resources.ide_ico_help_ovr;
        }

        private void pictHelp_MouseLeave(object sender, EventArgs e)
        {
            (sender as PictureBox).Image = Properties.Resources.ide_ico_help_nor;
        }

        private void pictHelp_MouseDown(object sender, MouseEventArgs e)
        {
            (sender as PictureBox).Image = Properties.Resources.ide_ico_help_clk;
        }

        private void pictHelp_MouseUp(object sender, MouseEventArgs e)
        {
            (sender as PictureBox).Image = Properties.Resources.ide_ico_help_nor;
        }

        private void mnuHelp_Click(object sender, EventArgs e)
        {
            try
            {
                // DoEvents before and after Hide lets pending window messages, including the
                // repaint after hiding, run before the help page opens. Errors are ignored.
                Application.DoEvents();
                this.Hide();
                Application.DoEvents();

                System.Diagnostics.Process.Start("https://www.vendor.example/endpoint-backup/help/360/Backup/default");
            }
            catch { }
        }

        /// <summary>
        /// Looks for SUPPORT_FILE in four places: FILEPATHNAME and LOCALPATH, each both directly
        /// and under IBCOMMON. If any copy exists, the user must answer Yes to go on. With no file,
        /// or on an error, the operation proceeds.
        /// </summary>
        private bool ProceedWithOperation()
        {
            try
            {
                if (File.Exists(FILEPATHNAME + SUPPORT_FILE) || File.Exists(FILEPATHNAME + IBCOMMON + "\\" + SUPPORT_FILE)
                        || File.Exists(LOCALPATH + SUPPORT_FILE) || File.Exists(LOCALPATH + IBCOMMON + "\\" + SUPPORT_FILE)
                   )
                {
                    if (Msg.Show(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_WARNINGINTRNLSUPPORT"), "", UserControls.MessageBoxFormButtons.YesNo) == DialogResult.Yes)
                    {
                        return true;
                    }
                    return false;
                }

                return true;
            }
            catch (Exception e)
            {
                objUtil.Write_Trace("Error in CheckforSupportFile, Reason: " + e.ToString());
                return true;
            }
        }

        /// <summary>
        /// Logged-in users get the "referral" web link. Otherwise the HelpDefaultLink resource is
        /// opened unformatted, and only if it is non-empty.
        /// </summary>
        private void mnuReferral_Click(object sender, EventArgs e)
        {
            try
            {
                if (CheckforAppLogin())
                {
                    CallBriveDorWebLinks("referral", sUserName);
                }
                else if (ResourceDictionary.Resources.GetResource("HelpDefaultLink").Length > 0)
                    System.Diagnostics.Process.Start(ResourceDictionary.Resources.GetResource("HelpDefaultLink"));

            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Preferences.mnuReferral_Click: " + ex.Message);
            }
        }
        /// <summary>
        /// Check if there is 24 hrs difference between the given time and current time.
        /// </summary>
        /// <param name="dtPTimer"></param>
        /// <returns>If difference is greater than or equal to 24 hrs, returns true.</returns>
        private bool CalculateTimeDifference(DateTime dtPTimer)
        {
            try
            {
                // A time in the future gives a negative span and so returns false.
                TimeSpan ts = DateTime.Now.Subtract(dtPTimer);

                // Days counts whole days only: 23 h 59 m gives 0 and returns false, while exactly
                // 24 h gives 1 and returns true.
                if (ts.Days >= 1)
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
                // Any failure in the subtraction is treated as less than a day.
                return false;
            }
        }

        #endregion Private methods

    }
}
