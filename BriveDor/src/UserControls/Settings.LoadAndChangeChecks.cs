/*
 * Loads this settings control's preferences into its controls, applies remote-management lock
 * flags that grey out or disable those controls, and tells whether the user has changed anything
 * since loading. Settings_Load detaches the change handlers, runs Launch to fill every section,
 * reattaches the handlers, sends a remote-manage settings command over TCP, and then reapplies the
 * locks. Lock state arrives as a string of '0'/'1' characters; fixed character positions map onto
 * flags in prefLockSettings_Instance. Change detection compares the snapshot in
 * BriveDorSettingsInitValues with BriveDorIniValues or BriveDorServerIniValues, and also checks
 * the mapped-drive, verify-selection and exclude data. g_strUserName is shared state:
 * UpdatePreferencesLockSettings and LoadVerifySelectionSettings write it, and Launch and
 * Settings_Load read it.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Client.Utility;
using Client.UserControls;
using System.Management.Automation.Runspaces;
using UserControls.Custom;
using System.Management.Automation;
using GarviNix.Entities;
using GarviNix.Utility;
using GarviNix.TCP;
using GarviNix;
using UserControls.BackUp;
using UserControls.Utility;
using Sync;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Management;

#pragma warning disable CS0169, CS0168

namespace UserControls
{
    #region Settings
    public partial class Settings : UserControl
    {
        /// <summary>
        /// Reads the user name from the common profile ini into g_strUserName, fetches that user's
        /// lock string, turns single characters into lock flags, and then updates every affected
        /// control. Locked controls get the grey colour (110, 110, 110) and a visible lock picture,
        /// and are either made unclickable or disabled.
        /// </summary>
        public void UpdatePreferencesLockSettings()
        {
            string Path = GlobalOp.sAppPath + IBCOMMON + "\\";
            string strLockSettings = "";
            objUtil.ReadUserProfile(Path, IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref g_strUserName);
            
            // The lock string is fetched for the user name read on the previous line, so an empty
            // name goes through to GetRemoteManageLockSettings unchanged.
            strLockSettings = objUtil.GetRemoteManageLockSettings(g_strUserName);
            try
            {
                // With no lock string at all, forty zeros are used, so every flag below becomes
                // false and nothing is locked.
                if (string.IsNullOrEmpty(strLockSettings))
                {
                    strLockSettings = "0000000000000000000000000000000000000000";
                }
                else if (strLockSettings.Length < 35)
                {   
                    
                    for (int i = strLockSettings.Length; i < 35; i++)
                    {
                        strLockSettings += "0";
                    }
                }
            
                // A flag is true only when its character is exactly '1'; any other character means
                // unlocked. Positions 7, 8, 10 to 24, 28 and 31 to 33 are not read here.
                prefLockSettings_Instance.IsCDPLocked = strLockSettings[0] == '1';
                prefLockSettings_Instance.IsSchBkpFailureAlertLocked = strLockSettings[1] == '1';
                prefLockSettings_Instance.IsPowerOffCheckLocked = strLockSettings[2] == '1';
                prefLockSettings_Instance.IsWakeUpCheckLocked = strLockSettings[3] == '1';
                prefLockSettings_Instance.IsWhereToSaveBeforeRestoreLocked = strLockSettings[4] == '1';
                prefLockSettings_Instance.IsSoftwareUpdatesAlertLocked = strLockSettings[5] == '1';
                prefLockSettings_Instance.IsAutoPauseCheckLocked = strLockSettings[6] == '1';
                prefLockSettings_Instance.IsExcludeLocked = strLockSettings[9] == '1';
                prefLockSettings_Instance.IsFailurePercLocked = strLockSettings[25] == '1';
                prefLockSettings_Instance.IsIgnoreProtectionErrorsLocked = strLockSettings[26] == '1';
                prefLockSettings_Instance.IsVerifyBkpSetLocked = strLockSettings[27] == '1';
                prefLockSettings_Instance.IsMissingPercLocked = strLockSettings[29] == '1';
                prefLockSettings_Instance.IsUpldMultiChunksLocked = strLockSettings[30] == '1';
                prefLockSettings_Instance.IsOpenFileBkpLocked = strLockSettings[34] == '1';
            }
            catch { }
            #region "Backup Preferences- CDP,UpDnStartAutoBkpInMinutes,cmbCDPFreq,ScheduleFailureAlert,UpDnNotify,UpdateSoftUpdates,ShutDown,Sleepmode"
            // Setting AutoCheck to false stops a click from toggling the box while it still looks
            // enabled. The CDP lock covers both the CDP and the start-auto-backup boxes.
            chkStartAutoBkp.AutoCheck = chkCDP.AutoCheck = !(prefLockSettings_Instance.IsCDPLocked);
            lblAutoBkp.ForeColor = chkStartAutoBkp.ForeColor = chkCDP.ForeColor = (prefLockSettings_Instance.IsCDPLocked) ? Color.FromArgb(110, 110, 110) : Color.Black;
            pictCDPDis.Visible = prefLockSettings_Instance.IsCDPLocked ? true : false;
            UpDnStartAutoBkpInMinutes.Enabled = !(prefLockSettings_Instance.IsCDPLocked);
            // The frequency combo needs CDP both unlocked and checked at the moment this runs.
            cmbCDPFreq.Enabled = (!(prefLockSettings_Instance.IsCDPLocked) && chkCDP.Checked);


            chkEnableAutoUpdate.AutoCheck = !(prefLockSettings_Instance.IsSoftwareUpdatesAlertLocked);
            chkEnableAutoUpdate.ForeColor = (prefLockSettings_Instance.IsSoftwareUpdatesAlertLocked) ?
                Color.FromArgb(110, 110, 110) : Color.Black;
            pictUpdateDis.Visible = prefLockSettings_Instance.IsSoftwareUpdatesAlertLocked;

            chkRestoreDest.AutoCheck = !(prefLockSettings_Instance.IsWhereToSaveBeforeRestoreLocked);
            chkRestoreDest.ForeColor = (prefLockSettings_Instance.IsWhereToSaveBeforeRestoreLocked) ?
                Color.FromArgb(110, 110, 110) : Color.Black;
            pictRestoreDis.Visible = prefLockSettings_Instance.IsWhereToSaveBeforeRestoreLocked ? true : false;
            
            // The failure-percent controls use Enabled rather than AutoCheck, so WinForms draws
            // them as disabled instead of recolouring them.
            chkFailPerc.Enabled = !prefLockSettings_Instance.IsFailurePercLocked;
            UpDnFailPerc.Enabled = !prefLockSettings_Instance.IsFailurePercLocked;
            pictFailPercLock.Visible = prefLockSettings_Instance.IsFailurePercLocked;

            chkFailForMissing.Enabled = !prefLockSettings_Instance.IsMissingPercLocked;
            // The missing-file percentage box also needs chkFailForMissing to be checked.
            UpDownFailPercentMissing.Enabled = !prefLockSettings_Instance.IsMissingPercLocked && chkFailForMissing.Checked;
            pictFailPercentForMissing.Enabled= !prefLockSettings_Instance.IsMissingPercLocked;
            picLockMissing.Visible = prefLockSettings_Instance.IsMissingPercLocked;


            chkMultiEngine.Enabled = !prefLockSettings_Instance.IsUpldMultiChunksLocked;
            pictMultiEngineHelp.Enabled = !prefLockSettings_Instance.IsUpldMultiChunksLocked;
            picMutliChunksLock.Visible = prefLockSettings_Instance.IsUpldMultiChunksLocked;

            chkVSSforOPenfiles.Enabled = !prefLockSettings_Instance.IsOpenFileBkpLocked;
            pictOpenFile.Enabled = !prefLockSettings_Instance.IsOpenFileBkpLocked;
            picOpenBkpLock.Visible = prefLockSettings_Instance.IsOpenFileBkpLocked;
            lblCache.Enabled = !prefLockSettings_Instance.IsOpenFileBkpLocked;
            txtVSStemppath.Enabled = !prefLockSettings_Instance.IsOpenFileBkpLocked;
            // The temp-path browse button also needs the open-file (VSS) box to be checked.
            btnVSStemppath.Enabled = !prefLockSettings_Instance.IsOpenFileBkpLocked && chkVSSforOPenfiles.Checked;
            pictOpenFileBrowse.Enabled = !prefLockSettings_Instance.IsOpenFileBkpLocked;

            chkIgnoreErrors.AutoCheck = !(prefLockSettings_Instance.IsIgnoreProtectionErrorsLocked);
            chkIgnoreErrors.ForeColor = (prefLockSettings_Instance.IsIgnoreProtectionErrorsLocked) ?
                Color.FromArgb(110, 110, 110) : Color.Black;
            pictIgnoreErrorsDis.Visible = prefLockSettings_Instance.IsIgnoreProtectionErrorsLocked;


            #endregion
            #region "Data Integrity Preferences-  verifysel, verifyselfreq,VerifySelnow"
            // The verify-backup-set lock greys three labels and disables the up-down, combo,
            // button and date picker together.
            lblVerifyBkpSet.ForeColor = lblAt.ForeColor = lblOR.ForeColor = (prefLockSettings_Instance.IsVerifyBkpSetLocked) ?
                Color.FromArgb(110, 110, 110) : Color.Black;
            UpDownVerifySelection.Enabled = !(prefLockSettings_Instance.IsVerifyBkpSetLocked);
            ComboVerifySelection.Enabled = !(prefLockSettings_Instance.IsVerifyBkpSetLocked);
            btn_VerifySelectionNow.Enabled = DTPickerVerifySelection.Enabled = !(prefLockSettings_Instance.IsVerifyBkpSetLocked);
            pictVerifyLock.Visible = prefLockSettings_Instance.IsVerifyBkpSetLocked;
            #endregion
            #region Bandwidth and backup filters settings- chkbandwidth, Sliderpause, sliderBandwidth,lvwExclPartPath, lvwExclFullPath
            chkbandwidth.AutoCheck = !prefLockSettings_Instance.IsAutoPauseCheckLocked;
            chkbandwidth.ForeColor = (prefLockSettings_Instance.IsAutoPauseCheckLocked) ?
                Color.FromArgb(110, 110, 110) : Color.Black;
            // One auto-pause lock disables both the bandwidth slider and the pause slider.
            sliderBandwidth.Enabled = Sliderpause.Enabled = !(prefLockSettings_Instance.IsAutoPauseCheckLocked);
            pictBWDis.Visible = prefLockSettings_Instance.IsAutoPauseCheckLocked ? true : false;

            // Both exclude lists are disabled, whichever of the two LoadExcludeData is currently
            // showing.
            lvwExclPartPath.Enabled = lvwExclFullPath.Enabled = !(prefLockSettings_Instance.IsExcludeLocked);
            pictExclDis.Visible = prefLockSettings_Instance.IsExcludeLocked;
            #endregion
            #region "Notifications- chk7DaysAlert,UpDnNotify,chkshutdown,chkSleepMode"
            // The schedule-failure alert lock greys the label and disables the days up-down;
            // chk7DaysAlert itself is not touched here.
            lblAlertMsg.ForeColor = (prefLockSettings_Instance.IsSchBkpFailureAlertLocked) ?
                Color.FromArgb(110, 110, 110) : Color.Black;
            pictAlertDis.Visible = prefLockSettings_Instance.IsSchBkpFailureAlertLocked;
            UpDnNotify.Enabled = !(prefLockSettings_Instance.IsSchBkpFailureAlertLocked);


            chkshutdown.AutoCheck = !(prefLockSettings_Instance.IsPowerOffCheckLocked);
            chkshutdown.ForeColor = (prefLockSettings_Instance.IsPowerOffCheckLocked) ? Color.FromArgb(110, 110, 110) : Color.Black;
            pictShutDownDis.Visible = prefLockSettings_Instance.IsPowerOffCheckLocked ? true : false;


            chkSleepMode.AutoCheck = !(prefLockSettings_Instance.IsWakeUpCheckLocked);
            chkSleepMode.ForeColor = (prefLockSettings_Instance.IsWakeUpCheckLocked) ? Color.FromArgb(110, 110, 110) : Color.Black;
            pictSleepModDis.Visible = prefLockSettings_Instance.IsWakeUpCheckLocked ? true : false;

            #endregion
        }

        /// <summary>
        /// Handlers are detached before Launch so that values set while loading do not run the
        /// CheckedChanged or ValueChanged handlers. They are reattached afterwards so that only
        /// user edits reach them.
        /// </summary>
        private void Settings_Load(object sender, EventArgs e)
        {
            UnSubscribeSettingsEvents();
            Launch();
            SubscribeSettingsEvents();
            // The command carries the user name read during Launch and the current profile name;
            // the remaining arguments are empty strings and false.
            TCPClientWrapper.Instance.SendMessage(new RemoteManageSettingsCommand(g_strUserName, Util.GetCurrentProfilename(), string.Empty, string.Empty, string.Empty, false));
            // Locks are applied again after the command is sent. UpdateBandWidthLockSettings only
            // refreshes the auto-pause flag, so the controls show that flag only on the next
            // UpdatePreferencesLockSettings call.
            UpdatePreferencesLockSettings();
            UpdateBandWidthLockSettings();
            // The handlers are attached again at this point, so
            // ComboVerifySelection_SelectedIndexChanged runs if this changes the index.
            ComboVerifySelection.SelectedIndex = 0;
            // Puts the help icon 2 pixels right of label3's right edge at a fixed y of 17. For
            // example, label3 at X 10 with width 100 puts the icon at X 112.
            pictMapDriveHelp.Location = new Point(label3.Location.X + label3.Width + 2, 17);
        }

        /// <summary>
        /// This list must match SubscribeSettingsEvents exactly. A control added to only one of the
        /// two lists would lose its handler or get it twice. Removing a handler that is not
        /// attached does nothing.
        /// </summary>
        private void UnSubscribeSettingsEvents()
        {
            this.chkCDP.CheckedChanged -= new System.EventHandler(this.chkCDP_CheckedChanged);
            this.chkMultiProfile.CheckedChanged -= new System.EventHandler(this.chkMultiProfile_CheckedChanged);
            this.chkSleepMode.CheckedChanged -= new System.EventHandler(this.chkSleepMode_CheckedChanged);
            this.chkshutdown.CheckedChanged -= new System.EventHandler(this.chkshutdown_CheckedChanged);
            this.chk7DaysAlert.CheckedChanged -= new System.EventHandler(this.chk7DaysAlert_CheckedChanged);
            this.chkFailPerc.CheckedChanged -= new System.EventHandler(this.chkFailPerc_CheckedChanged);
            this.chkRestoreDest.CheckedChanged -= new System.EventHandler(this.chkRestoreDest_CheckedChanged);
            this.chkIgnoreErrors.CheckedChanged -= new System.EventHandler(this.chkIgnoreErrors_CheckedChanged);
            this.chkMultiEngine.CheckedChanged -= new System.EventHandler(this.chkMultiEngine_CheckedChanged);
            this.chkEnableAutoUpdate.CheckedChanged -= new System.EventHandler(this.chkEnableAutoUpdate_CheckedChanged);
            this.ComboVerifySelection.SelectedIndexChanged -= new System.EventHandler(this.ComboVerifySelection_SelectedIndexChanged);
            this.UpDownVerifySelection.ValueChanged -= new System.EventHandler(this.UpDownVerifySelection_ValueChanged);
            this.DTPickerVerifySelection.ValueChanged -= new System.EventHandler(this.DTPickerVerifySelection_ValueChanged);
        }

        /// <summary>
        /// Reattaches the handlers that UnSubscribeSettingsEvents removed, one for one.
        /// </summary>
        private void SubscribeSettingsEvents()
        {
            this.chkCDP.CheckedChanged += new System.EventHandler(this.chkCDP_CheckedChanged);
            this.chkMultiProfile.CheckedChanged += new System.EventHandler(this.chkMultiProfile_CheckedChanged);
            this.chkSleepMode.CheckedChanged += new System.EventHandler(this.chkSleepMode_CheckedChanged);
            this.chkshutdown.CheckedChanged += new System.EventHandler(this.chkshutdown_CheckedChanged);
            this.chk7DaysAlert.CheckedChanged += new System.EventHandler(this.chk7DaysAlert_CheckedChanged);
            this.chkFailPerc.CheckedChanged += new System.EventHandler(this.chkFailPerc_CheckedChanged);
            this.chkRestoreDest.CheckedChanged += new System.EventHandler(this.chkRestoreDest_CheckedChanged);
            this.chkIgnoreErrors.CheckedChanged += new System.EventHandler(this.chkIgnoreErrors_CheckedChanged);
            this.chkMultiEngine.CheckedChanged += new System.EventHandler(this.chkMultiEngine_CheckedChanged);
            this.chkEnableAutoUpdate.CheckedChanged += new System.EventHandler(this.chkEnableAutoUpdate_CheckedChanged);
            this.ComboVerifySelection.SelectedIndexChanged += new System.EventHandler(this.ComboVerifySelection_SelectedIndexChanged);
            this.UpDownVerifySelection.ValueChanged += new System.EventHandler(this.UpDownVerifySelection_ValueChanged);
            this.DTPickerVerifySelection.ValueChanged += new System.EventHandler(this.DTPickerVerifySelection_ValueChanged);
        }


        #region Bandwidth/Autopause settings
        /// <summary>
        /// AUTOPAUSECHECK equal to "1" turns auto-pause on: the pause slider and its labels are
        /// shown. The bandwidth slider is then read from the AUTOPAUSE section's BANDWIDTHPAUSE
        /// (default 25), and the pause slider from PCNOTINUSE (default 100). When auto-pause is
        /// off, BANDWIDTH from the main section is used (default 100). A non-numeric stored value
        /// makes Convert.ToUInt16 throw, and nothing here catches it.
        /// </summary>
        public void LoadBandwidthSettings()
        {
            String autopauseStatus = string.Empty;
            String BandwidthThrottleVal = string.Empty;

            objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "AUTOPAUSECHECK", ref autopauseStatus);
            bool CheckBoxValue = autopauseStatus == "1";
            chkbandwidth.Checked = CheckBoxValue;
            Sliderpause.Visible = CheckBoxValue;
            lblPause.Visible = CheckBoxValue;
            lblBW2.Visible = CheckBoxValue;

            if (CheckBoxValue)
            {
                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, "AUTOPAUSE", "BANDWIDTHPAUSE", ref BandwidthThrottleVal);
                if (BandwidthThrottleVal == "")
                {
                    BandwidthThrottleVal = "25";
                }
                sliderBandwidth.Value = Convert.ToUInt16(BandwidthThrottleVal);
                // Cleared so that the empty-value test below reflects only the PCNOTINUSE read.
                BandwidthThrottleVal = string.Empty;
                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, "AUTOPAUSE", "PCNOTINUSE", ref BandwidthThrottleVal);
                if (BandwidthThrottleVal == "")
                {
                    BandwidthThrottleVal = "100";
                }
                Sliderpause.Value = Convert.ToUInt16(BandwidthThrottleVal);
            }
            else
            {
                lblBW1.Text = LocalizationUtility.GetLocalizedMessage("THROTTLEVALUE");
                BandwidthThrottleVal = string.Empty;
                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "BANDWIDTH", ref BandwidthThrottleVal);
                if (BandwidthThrottleVal == "")
                {
                    BandwidthThrottleVal = "100";
                }
                sliderBandwidth.Value = Convert.ToUInt16(BandwidthThrottleVal);
            }
            // Both labels show the slider value with a percent sign, for example 25 gives "25%".
            // The pause label is set even while hidden.
            lablBandWidth.Text = sliderBandwidth.Value + "%";
            lblPause.Text = Sliderpause.Value + "%";

            UpdateBandWidthLockSettings();

        }

        /// <summary>
        /// Refreshes only the auto-pause flag (character 6) and changes no control. The user name
        /// comes from a new local GlobalOperation that hides the GlobalOp member, not from
        /// g_strUserName.
        /// </summary>
        public void UpdateBandWidthLockSettings()
        {
            string strLockSettings = string.Empty;
            GlobalOperation GlobalOp = new GlobalOperation();
            strLockSettings = objUtil.GetRemoteManageLockSettings(GlobalOp.sUsername);
            // Strings shorter than 22 characters, including empty ones, leave the flag as it was.
            if (!string.IsNullOrEmpty(strLockSettings) && strLockSettings.Length >= 22)
            {
                prefLockSettings_Instance.IsAutoPauseCheckLocked = strLockSettings[6] == '1';
            }
        }
        #endregion

        /// <summary>
        /// Maps a frequency in seconds to a display label, for example "300" gives "5 Minutes" and
        /// "86400" gives "24 Hours". Numbers not listed give an empty string, and so does null,
        /// which Convert.ToInt64 turns into 0. Text that is not a number or is too large throws
        /// inside the try and also returns an empty string.
        /// </summary>
        private string GetProperStringVal(string sBackupFreqVal)
        {
            string sData = string.Empty;
            try
            {
                switch (Convert.ToInt64(sBackupFreqVal))
                {
                    case 60:
                        sData = "Every Minute";
                        break;
                    case 300:
                        sData = "5 Minutes";
                        break;
                    case 600:
                        sData = "10 Minutes";
                        break;
                    case 900:
                        sData = "15 Minutes";
                        break;
                    case 1800:
                        sData = "30 Minutes";
                        break;
                    case 3600:
                        sData = "1 Hour";
                        break;
                    case 7200:
                        sData = "2 Hours";
                        break;
                    case 18000:
                        sData = "5 Hours";
                        break;
                    case 36000:
                        sData = "10 hours";
                        break;
                    case 43200:
                        sData = "12 Hours";
                        break;
                    case 86400:
                        sData = "24 Hours";
                        break;
                    default:
                        break;
                }

                return sData;
            }
            catch
            {
                return string.Empty;
            }
        }

        #region Public methods

        /// <summary>
        /// Shows the CPU-throttling panel and header only when ISCPUTHROTTLE is "1", then runs the
        /// loaders. UpdatePreferencesLockSettings comes after them so that locks apply on top of
        /// the loaded values. It also fills g_strUserName, which the sync-config check below
        /// depends on.
        /// </summary>
        public void Launch()
        {
            objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "ISCPUTHROTTLE", ref iscputhrottleenabled);

            if (iscputhrottleenabled == "1")
            {
                flowPnlCpuThrottling.Show();
                pnlHeader_CPUThrottle.Show();
            }
            else
            {
                flowPnlCpuThrottling.Hide();
                pnlHeader_CPUThrottle.Hide();

            }
            LoadPreferences();
            LoadMapDriveDetails();
            LoadExcludeData();
            BindLanguages();
            UpdatePreferencesLockSettings();
            // The sync config path is worked out only once, and only when a user name is known.
            if (string.IsNullOrEmpty(strSyncConfigFile) && !string.IsNullOrEmpty(g_strUserName))
            {
                strSyncConfigFile = PathEngine.GetSyncConfigFullFilePath(g_strUserName);
            }
            // The localized template gets the product name inserted at its placeholder.
            lblBackupLocation.Text = string.Format(LocalizationUtility.GetLocalizedMessage("LBLBACKUPLOCATION"), Util.ProductName);

        }

        /// <summary>
        /// Both lists are cleared first so that running Launch again does not add the entries
        /// twice. Default excludes are loaded before non-default ones, then both lists are rebuilt.
        /// PREF_EXCLUDE_LSTVIEW_HEADER2 decides which of the two lists is visible.
        /// </summary>
        private void LoadExcludeData()
        {
            lvwExclFullPath.Items.Clear();
            lvwExclPartPath.Items.Clear();

            LoadDefaultExcludes();
            LoadNonDefaultExcludes();
            ReloadExcludeItems();
            if (PREF_EXCLUDE_LSTVIEW_HEADER2.Checked)
            {
                lvwExclPartPath.Show();
                lvwExclFullPath.Hide();
            }
            else
            {
                lvwExclPartPath.Hide();
                lvwExclFullPath.Show();
            }
        }

        /// <summary>
        /// Returns true at the first setting found changed, so later checks are skipped. A false
        /// first argument compares against BriveDorIniValues, and true compares against
        /// BriveDorServerIniValues. Any exception is traced and reported as no change.
        /// </summary>
        private bool IsSettingsChanged()
        {
            try
            {
                if (IsValueChanged(false, "CDPCHECKED"))
                {
                    return true;
                }
                if (IsValueChanged(false, "CDPFREQ"))
                {
                    return true;
                }
                if (IsValueChanged(false, "USEVSS"))
                {
                    return true;
                }
                if (IsValueChanged(false, "SHUTDOWN"))
                {
                    return true;
                }
                if (IsValueChanged(false, "RESTORELOC"))
                {
                    return true;
                }
                if (IsValueChanged(false, "SLEEPMODE"))
                {
                    return true;
                }
                if (IsValueChanged(false, "AutoUpdateStatus"))
                {
                    return true;
                }
                if (IsValueChanged(false, "IGNOREPROTECTIONERRORS"))
                {
                    return true;
                }
                if (IsValueChanged(false, "MULTIENGINE"))
                {
                    return true;
                }
                if (IsValueChanged(true, "SchAlert"))
                {
                    return true;
                }
                if (IsValueChanged(true, "NoofDays"))
                {
                    return true;
                }
                if (IsValueChanged(true, "BANDWIDTH"))
                {
                    return true;
                }
                if (IsValueChanged(true, "BANDWIDTHPAUSE"))
                {
                    return true;
                }
                if (IsValueChanged(false, "AUTOPAUSECHECK"))
                {
                    return true;
                }
                if (IsValueChanged(true, "PCNOTINUSE"))
                {
                    return true;
                }
                // These three values are compared directly with the controls rather than through
                // IsValueChanged. A key missing from the snapshot is never counted as a change.
                if (BriveDorSettingsInitValues.ContainsKey("OPENFILEPATH"))
                {
                    // Trailing whitespace in the text box is ignored, so "C:\Temp " matches a
                    // stored "C:\Temp".
                    if (BriveDorSettingsInitValues["OPENFILEPATH"] != txtVSStemppath.Text.TrimEnd())
                    {
                        return true;
                    }
                }
                if (BriveDorSettingsInitValues.ContainsKey("MultiProfile"))
                {
                    // The checkbox is turned into "1" or "0" to match how the snapshot stores it.
                    if (BriveDorSettingsInitValues["MultiProfile"] != ((chkMultiProfile.Checked) ? "1" : "0"))
                    {
                        return true;
                    }
                }
                if (BriveDorSettingsInitValues.ContainsKey("MPCNAME"))
                {
                    if (BriveDorSettingsInitValues["MPCNAME"] != txtMPCName.Text)
                    {
                        return true;
                    }
                }
                if (IsValueChanged(true, "FailPercent"))
                {
                    return true;
                }
                if (IsValueChanged(true, "FailPercentValue"))
                {
                    return true;
                }
                if (IsValueChanged(true, "FailPercentForMissing"))
                {
                    return true;
                }
                if (IsValueChanged(true, "FailPercentValueForMissing"))
                {
                    return true;
                }
                // Mapped drives, verify selection and exclude list are checked after the simple
                // keys.
                if (IsMappedDriveDetailsChanged())
                {
                    return true;
                }
                if (IsVerifySelectionSettingsChanged())
                {
                    return true;
                }
                if (IsExcludeListChanged())
                {
                    return true;
                }
                if (IsValueChanged(false, "CPUTHROTTLE"))
                {
                    return true;
                }
            }
            catch (Exception exp)
            {
                objUtil.Write_Trace("Error in IsSettingsChanged: " + exp.Message);
                return false;
            }
            return false;

        }

        /// <summary>
        /// Reports a change only when the key is in both the chosen current dictionary and the
        /// snapshot and the two strings differ; string != compares by value. If the key is missing
        /// from either dictionary, the result is false.
        /// </summary>
        private bool IsValueChanged(bool bIsServerIniKey, string key)
        {
            try
            {
                if (bIsServerIniKey)
                {
                    if (BriveDorServerIniValues.ContainsKey(key))
                    {
                        if (BriveDorSettingsInitValues.ContainsKey(key))
                        {
                            if (BriveDorServerIniValues[key] != BriveDorSettingsInitValues[key])
                            {
                                return true;
                            }
                        }
                    }
                }
                else
                {
                    if (BriveDorIniValues.ContainsKey(key))
                    {
                        if (BriveDorSettingsInitValues.ContainsKey(key))
                        {
                            if (BriveDorIniValues[key] != BriveDorSettingsInitValues[key])
                            {
                                return true;
                            }
                        }
                    }
                }
                return false;
            }
            catch (Exception exp)
            {
                objUtil.Write_Trace("Error in IsValueChanged: " + exp.Message);
                return false;
            }
        }

        /// <summary>
        /// For each current mapping, finds the first initial mapping with the same drive letter. A
        /// missing match, or any difference in share path, user name, password or authenticate
        /// flag, counts as a change. Only current entries are walked, so a drive found only in the
        /// initial list does not make this return true.
        /// </summary>
        private bool IsMappedDriveDetailsChanged()
        {
            foreach (MapDetails mapdetail in arrMapDetails)
            {
                // Cast throws if arrMapInitDetails holds anything that is not a MapDetails. There
                // is no catch here, so IsSettingsChanged catches it and returns false.
                MapDetails temp = arrMapInitDetails.Cast<MapDetails>().Where(detail => mapdetail.driveletter == detail.driveletter).FirstOrDefault();
                if (temp == null
                    || temp.sharepath != mapdetail.sharepath
                    || temp.username != mapdetail.username
                    || temp.Password != mapdetail.Password
                    || temp.authenticate != mapdetail.authenticate)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Verify selection counts as changed only when VerifySelectionDuration in the server
        /// values differs from the snapshot.
        /// </summary>
        private bool IsVerifySelectionSettingsChanged()
        {
            if (IsValueChanged(true, "VerifySelectionDuration"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads InteractiveBackup.txt from the application path. Content of exactly "1" returns
        /// false. Anything else, empty content included, returns true. A read error is traced and
        /// returns false.
        /// </summary>
        private bool IsInteractiveBackupCompleted()
        {
            string sInteractiveBackup = string.Empty;
            try
            {
                objUtil.File_ReadLineAll(GlobalOp.sAppPath, "InteractiveBackup.txt", false, Encoding.UTF8, 0, ref sInteractiveBackup);
                if (sInteractiveBackup == "1")
                {
                    return false;
                }
                return true;
            }
            catch (Exception exp)
            {
                objUtil.Write_Trace("IsInteractiveBackupCompleted: " + exp.Message);
                return false;
            }
        }

        /// <summary>
        /// Reads the user name into a local that hides the field, traces when it is empty, and then
        /// copies it to the field. The duration is read from that user's server ini as "HH:MM:SS",
        /// with "01:00:00" as the default.
        /// </summary>
        private void LoadVerifySelectionSettings()
        {
            string strVerifySelectionDuration = string.Empty;
            try
            {
                string g_strUserName = string.Empty;
                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref g_strUserName);
                if (string.IsNullOrEmpty(g_strUserName))
                {
                    objUtil.Write_Trace("Settings: Failed to read userName from file.");
                }
                this.g_strUserName = g_strUserName;
                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\" + g_strUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "VerifySelectionDuration", ref strVerifySelectionDuration);
                if (string.IsNullOrEmpty(strVerifySelectionDuration))
                {
                    strVerifySelectionDuration = "01:00:00";
                }
                // Fewer than three fields throws IndexOutOfRangeException, and a non-numeric field
                // throws FormatException. Both are traced by the catch below, which leaves the
                // controls untouched and records no snapshot value.
                string[] arrVerifySelectionDuration = strVerifySelectionDuration.Split(':');
                int HRS = Convert.ToInt32(arrVerifySelectionDuration[0]);
                int Min = Convert.ToInt32(arrVerifySelectionDuration[1]);
                int sec = Convert.ToInt32(arrVerifySelectionDuration[2]);
                // Hours below 1, negatives included, are reset to "01:00:00" and written back to
                // the server profile. For example, "00:30:00" is stored again as "01:00:00".
                if (HRS < 1)
                {
                    strVerifySelectionDuration = "01:00:00";
                    objUtil.WriteUserServerProfile("VerifySelectionDuration", "01:00:00", g_strUserName);
                    arrVerifySelectionDuration = strVerifySelectionDuration.Split(':');
                    HRS = Convert.ToInt32(arrVerifySelectionDuration[0]);
                }
                if (HRS != 0)
                {
                    UpDownVerifySelection.Value = Convert.ToDecimal(arrVerifySelectionDuration[0]);
                    ComboVerifySelection.SelectedIndex = 0;
                    // The second and third fields become the picker's hour and minute. For
                    // example, "03:15:30" sets the up-down to 3 and the picker to 15:30. A second
                    // field above 23 throws here and is caught.
                    DTPickerVerifySelection.Value = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, Convert.ToInt32(arrVerifySelectionDuration[1]), Convert.ToInt32(arrVerifySelectionDuration[2]), 0);
                }
                else if (Min != 0)
                {
                    UpDownVerifySelection.Value = Convert.ToDecimal(arrVerifySelectionDuration[1]);
                    ComboVerifySelection.SelectedIndex = 1;
                }
                else if (sec != 0)
                {
                    UpDownVerifySelection.Value = Convert.ToDecimal(arrVerifySelectionDuration[2]);
                    ComboVerifySelection.SelectedIndex = 2;
                }
                // The value rebuilt from the controls is recorded as the initial value, and
                // IsVerifySelectionSettingsChanged later compares server values against it.
                AddToBriveDorInitialSettings("VerifySelectionDuration", PrepareVerifySelectionValue());
            }
            catch (Exception exp)
            {
                objUtil.Write_Trace(objUtil.FormatExceptionData(exp));
            }
        }
        #endregion
    }
    #endregion
}
