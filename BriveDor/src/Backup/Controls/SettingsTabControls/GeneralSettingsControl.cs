/*
 * Shows the general backup settings page and records each change the user makes so the host form
 * can tell whether anything differs from the loaded values. Each check box, spinner and list
 * handler passes a key and its new text value to AddToBriveDorIniDict or
 * AddToBriveDorServerIniDict. IsSettingsChanged, read through bSettingsChanged, compares the
 * current values for a fixed set of keys against the baseline in BriveDorSettingsInitValues.
 * UpdatePreferencesLockSettings greys out and freezes controls whose settings are locked, and the
 * handlers read the same lock flags through prefLockSettings_Instance. Clearing the three
 * dictionaries through ResetValues or by setting bSettingsChanged to false makes the page report
 * no changes.
 */
#region NameSpace

using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using GarviNix.Utility;

#endregion

namespace Backup.Controls.SettingsTabControls
{
    public partial class GeneralSettingsControl : UserControl
    {
        /// <summary>
        /// Maps the text shown in the CDP frequency list to the value stored under CDPFREQ;
        /// chkCDP_CheckedChanged looks up the list's current text here, ignoring case.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, string> dictCDPFrequencyItems;

        #region Class Variables

        GarviNix.Utility.Util objUtil;
        Client.Utility.GlobalOperation GlobalOp;
        private bool isChangeLanguageLoading = false;
        private bool bsettingschanged;
        private bool bfromLoadPreferences;
        /// <summary>
        /// Several handlers read lock flags from this field without a null check, so it must be set
        /// before the user can change the fail percentage or schedule alert boxes; otherwise their
        /// catch blocks swallow or log the error.
        /// </summary>
        public UserControls.PreferencesLockSettings prefLockSettings_Instance;
        private bool IsOptimizeCPUChanged;

        /// <summary>
        /// Current values of keys that IsValueChanged checks when its first argument is false,
        /// compared against the same keys in BriveDorSettingsInitValues.
        /// </summary>
        System.Collections.Generic.Dictionary<string, string> BriveDorIniValues = new System.Collections.Generic.Dictionary<string, string>();
        /// <summary>
        /// Current values of keys that IsValueChanged checks when its first argument is true, such
        /// as SchAlert, FailPercent and VerifySelectionDuration.
        /// </summary>
        System.Collections.Generic.Dictionary<string, string> BriveDorServerIniValues = new System.Collections.Generic.Dictionary<string, string>();
        /// <summary>
        /// Baseline values for the keys being compared; a key absent here is never reported as
        /// changed, whatever the other two dictionaries hold.
        /// </summary>
        System.Collections.Generic.Dictionary<string, string> BriveDorSettingsInitValues = new System.Collections.Generic.Dictionary<string, string>();

        private string FILEPATHNAME = String.Empty;
        private string IBCOMMON = String.Empty; 

        private string IBWINSERVERINI = String.Empty; 
        private string IBWINIDRIVEINI = String.Empty;
        private string ELMERAIDRIVE = String.Empty; 
        String g_strUserName = string.Empty;
        private string OPENFILEPATH = String.Empty;
        private string strPortable = String.Empty;
        private string strSyncConfigFile = string.Empty;
        #endregion

        #region "ContextMenu"
        private ContextMenu emptyContextMenu = new ContextMenu();
        #endregion

        #region Constructor
        public GeneralSettingsControl()
        {
            InitializeComponent();

            IBWINSERVERINI = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("IBWINSERVERINI");
            IBWINIDRIVEINI = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
            ELMERAIDRIVE = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");            
            IBCOMMON = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("IBCOMMON");
            OPENFILEPATH = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("openfilepath");
            GlobalOp = new Client.Utility.GlobalOperation();
            // The Util helper is built with the log path, the executable path and the current
            // profile name after special characters are stripped, and later handlers use it for
            // tracing and for reading profile values.
            objUtil = new GarviNix.Utility.Util(GlobalOp.sLogPath, GlobalOp.sEXEPath, Util.StripSpecialChars(Util.GetCurrentProfilename()));
            strPortable = Util.ProductName;
           
            string userName = string.Empty;
            // The user name has to be read before the next call, because the sync configuration
            // path is built from it.
            objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref userName);
            g_strUserName = userName;

            // Stores the current profile, with special characters stripped, as the last selected
            // profile in this user's sync configuration file every time the control is
            // constructed.
            Sync.UserSettingsReaderWriter.SetConfigurationValue(Sync.PathEngine.GetSyncConfigFullFilePath(userName), Sync.ConfigurationKey.LAST_SELECTED_PROFILE,Util.StripSpecialChars(Util.GetCurrentProfilename()));
            strPortable = Util.ProductName;

            // An empty ContextMenu means right-clicking the notify spinner shows no menu items.
            UpDnNotify.ContextMenu = emptyContextMenu;
            lblknowMore.Text = "The Continuous Data Protection feature backs up files and folders in frequent intervals, on detecting changes in the files. It is not a replacement for the schedule backup operation -  which backs up all the files in your Backup set and takes place even if you have enabled Continuous Data Protection.\n\nContinuous Data Protection will be skipped if immediate or scheduled\nbackup is running and resume once the ongoing backup job is complete.";
        }
        #endregion

        /// <summary>
        /// After these three dictionaries are cleared, every IsValueChanged call returns false and
        /// the explicit key checks in IsSettingsChanged also fail, so bSettingsChanged reads false
        /// until the values are filled again.
        /// </summary>
        internal void ResetValues()
        {
            BriveDorSettingsInitValues.Clear();
            BriveDorIniValues.Clear();
            BriveDorServerIniValues.Clear();
        }

        #region Property definitions

        /// <summary>
        /// Get and Set Whether Settings Value is Changed
        /// </summary>
        public bool bSettingsChanged
        {
            // The getter recomputes the answer on each read and overwrites the backing field, so
            // any value previously assigned through the setter is replaced by a fresh comparison.
            get { return bsettingschanged = IsSettingsChanged(); }
            set
            {
                bsettingschanged = value;

                // Setting false does more than store the flag: it clears the baseline and both
                // current-value dictionaries, which makes later reads return false until new
                // values are recorded.
                if (!bsettingschanged)
                {
                     BriveDorSettingsInitValues.Clear();
                    BriveDorIniValues.Clear();
                    BriveDorServerIniValues.Clear();
                }
            }
        }
	
        

        #endregion

        /// <summary>
        /// Returns true as soon as any tracked key differs from its baseline; thanks to
        /// short-circuit evaluation the later checks do not run once a difference is found.
        /// </summary>
        private bool IsSettingsChanged()
        {
            try
            {
                // These keys are looked up in BriveDorIniValues; a key missing from either
                // dictionary counts as unchanged.
                if (IsValueChanged(false, "CDPCHECKED") ||
                    IsValueChanged(false, "CDPFREQ") ||
                    IsValueChanged(false, "USEVSS") ||
                    IsValueChanged(false, "SHUTDOWN") ||
                    IsValueChanged(false, "RESTORELOC") ||
                    IsValueChanged(false, "SLEEPMODE") ||
                    IsValueChanged(false, "AutoUpdateStatus") ||
                    IsValueChanged(false, "IGNOREPROTECTIONERRORS") ||
                    IsValueChanged(false, "MULTIENGINE") ||
                    IsValueChanged(false, "ISNETWORKRESOURCEOPTIMISED"))
                {
                    return true;
                }

                // The schedule alert, both failure percentage pairs and, further down, the verify
                // duration and DEDUPCHECKED are looked up in BriveDorServerIniValues instead.
                if (IsValueChanged(true, "SchAlert") ||
                    IsValueChanged(true, "NoofDays"))
                {
                    return true;
                }

                 if (IsValueChanged(true, "FailPercent") ||
                    IsValueChanged(true, "FailPercentValue"))
                {
                    return true;
                }

                if (IsValueChanged(true, "FailPercentForMissing") ||
                    IsValueChanged(true, "FailPercentValueForMissing"))
                {
                    return true;
                }

                // These two settings are compared with the live controls rather than a
                // current-value dictionary: the cache path text with trailing white space removed,
                // and the multi-profile box as "1" or "0". Each is checked only when its baseline
                // key exists.
                if ((BriveDorSettingsInitValues.ContainsKey("OPENFILEPATH") && BriveDorSettingsInitValues["OPENFILEPATH"] != (txtVSStemppath.Text.TrimEnd())) ||
                    (BriveDorSettingsInitValues.ContainsKey("MultiProfile") && BriveDorSettingsInitValues["MultiProfile"] != (chkMultiProfile.Checked ? "1" : "0")))
                {
                    return true;
                }
			
			if (IsVerifySelectionSettingsChanged())
                {
                    return true;
                }
                if (IsValueChanged(true, "DEDUPCHECKED"))
                {
                    return true;
                }
            }
            catch (Exception)
            {
            }

            // Reached both when nothing differs and when any comparison throws, so an error reads
            // as no change.
            return false;
        }

        /// <summary>
        /// Compares only the VerifySelectionDuration key; the value compared is the text built by
        /// PrepareVerifySelectionValue.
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
        /// 
        /// </summary>
        /// <param name="bIsServerIniKey"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        private bool IsValueChanged(bool bIsServerIniKey, string key)
        {
            // Returns true only when both dictionaries contain the key and their texts differ by
            // exact, case-sensitive string comparison; for example a baseline of "1" and a current
            // value of "0" gives true.
            try
            {
                if (bIsServerIniKey)
                {
                    if (BriveDorServerIniValues.ContainsKey(key) &&
                            BriveDorSettingsInitValues.ContainsKey(key))
                    {
                        if (BriveDorServerIniValues[key] != BriveDorSettingsInitValues[key])
                        {
                            return true;
                        }

                        return false;
                    }
                }
                else
                {
                    if (BriveDorIniValues.ContainsKey(key) &&
                            BriveDorSettingsInitValues.ContainsKey(key))
                    {
                        if (BriveDorIniValues[key] != BriveDorSettingsInitValues[key])
                        {
                            return true;
                        }

                        return false;
                    }
                }

                // Covers a key missing from either dictionary, which counts as unchanged.
                return false;
            }
            catch (Exception ex)
            {
                // Errors are traced through objUtil and reported as no change.
                objUtil.Write_Trace("Error in IsValueChanged: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Applies the lock flags from the argument, not from the field of the same name, and does
        /// not store the argument. Locked settings get grey text, a visible lock picture and either
        /// AutoCheck off or Enabled off.
        /// </summary>
        public void UpdatePreferencesLockSettings(UserControls.PreferencesLockSettings prefLockSettings_Instance)
        {
            // With AutoCheck off the box still shows its saved state but a click no longer toggles
            // it.
            chkStartAutoBkp.AutoCheck = chkCDP.AutoCheck = !prefLockSettings_Instance.IsCDPLocked;
	        lblAutoBkp.ForeColor = chkStartAutoBkp.ForeColor = chkCDP.ForeColor = prefLockSettings_Instance.IsCDPLocked ? Color.FromArgb(110, 110, 110) : Color.Black;
            pictCDPDis.Visible = prefLockSettings_Instance.IsCDPLocked;
            
            UpDnStartAutoBkpInMinutes.Enabled = !prefLockSettings_Instance.IsCDPLocked;
            // The frequency list needs both conditions: CDP unlocked and CDP switched on.
            cmbCDPFreq.Enabled = !prefLockSettings_Instance.IsCDPLocked && chkCDP.Checked;

            chkEnableAutoUpdate.AutoCheck = !prefLockSettings_Instance.IsSoftwareUpdatesAlertLocked;
            chkEnableAutoUpdate.ForeColor = prefLockSettings_Instance.IsSoftwareUpdatesAlertLocked ? Color.FromArgb(110, 110, 110) : Color.Black;
            pictUpdateDis.Visible = prefLockSettings_Instance.IsSoftwareUpdatesAlertLocked;

            chkRestoreDest.AutoCheck = !prefLockSettings_Instance.IsWhereToSaveBeforeRestoreLocked;
            chkRestoreDest.ForeColor = prefLockSettings_Instance.IsWhereToSaveBeforeRestoreLocked ? Color.FromArgb(110, 110, 110) : Color.Black;
            pictRestoreDis.Visible = prefLockSettings_Instance.IsWhereToSaveBeforeRestoreLocked;
            CheckBox chkFailPerc_Instance = chkFailPerc;
            Label lblFailPerc_Instance = lblFailPerc;
	    lblFailPerc_Instance.ForeColor = chkFailPerc_Instance.ForeColor = prefLockSettings_Instance.IsFailurePercLocked ? Color.FromArgb(110, 110, 110) : Color.Black;
	    UpDnFailPerc.Enabled = !prefLockSettings_Instance.IsFailurePercLocked;
            pictFailPercLock.Visible = prefLockSettings_Instance.IsFailurePercLocked;

	    chkMultiEngine.AutoCheck = !prefLockSettings_Instance.IsUpldMultiChunksLocked;
            chkMultiEngine.ForeColor = prefLockSettings_Instance.IsUpldMultiChunksLocked ? Color.FromArgb(110, 110, 110) : Color.Black;
            pictMultiEngineHelp.Enabled = !prefLockSettings_Instance.IsUpldMultiChunksLocked;
            picMutliChunksLock.Visible = prefLockSettings_Instance.IsUpldMultiChunksLocked;

            chkVSSforOPenfiles.Enabled = !prefLockSettings_Instance.IsOpenFileBkpLocked;
            pictOpenFile.Enabled = !prefLockSettings_Instance.IsOpenFileBkpLocked;
            picOpenBkpLock.Visible = prefLockSettings_Instance.IsOpenFileBkpLocked;
            lblCache.Enabled = !prefLockSettings_Instance.IsOpenFileBkpLocked;
            txtVSStemppath.Enabled = !prefLockSettings_Instance.IsOpenFileBkpLocked;
            // The browse button also depends on open file backup being ticked, matching what
            // chkVSSforOPenfiles_Click does when the box is toggled.
            btnVSStemppath.Enabled = !prefLockSettings_Instance.IsOpenFileBkpLocked && chkVSSforOPenfiles.Checked;
            pictOpenFileBrowse.Enabled = !prefLockSettings_Instance.IsOpenFileBkpLocked;

            chkIgnoreErrors.AutoCheck = !prefLockSettings_Instance.IsIgnoreProtectionErrorsLocked;
            chkIgnoreErrors.ForeColor = prefLockSettings_Instance.IsIgnoreProtectionErrorsLocked ? Color.FromArgb(110, 110, 110) : Color.Black;
            pictIgnoreErrorsDis.Visible = prefLockSettings_Instance.IsIgnoreProtectionErrorsLocked;

            Label lblVerifyBkpSet_Instance = lblVerifyBkpSet;
            
	    
            lblAt.ForeColor = lblOR.ForeColor = prefLockSettings_Instance.IsVerifyBkpSetLocked ? Color.FromArgb(110, 110, 110) : Color.Black;

	    lblVerifyBkpSet_Instance.ForeColor = prefLockSettings_Instance.IsVerifyBkpSetLocked ? Color.FromArgb(110, 110, 110) : Color.Black;
            UpDownVerifySelection.Enabled = !prefLockSettings_Instance.IsVerifyBkpSetLocked;
            ComboVerifySelection.Enabled = !prefLockSettings_Instance.IsVerifyBkpSetLocked;
            // Chained assignment: the verify-now button and the time picker both take the unlocked
            // state.
            btn_VerifySelectionNow.Enabled = 
		DTPickerVerifySelection.Enabled = !prefLockSettings_Instance.IsVerifyBkpSetLocked;
            pictVerifyLock.Visible = prefLockSettings_Instance.IsVerifyBkpSetLocked;

	    lblAlertMsg.ForeColor = prefLockSettings_Instance.IsSchBkpFailureAlertLocked ? Color.FromArgb(110, 110, 110) : Color.Black;
            UpDnNotify.Enabled = !prefLockSettings_Instance.IsSchBkpFailureAlertLocked;
            chk7DaysAlert.AutoCheck = !prefLockSettings_Instance.IsSchBkpFailureAlertLocked;
            chk7DaysAlert.ForeColor = prefLockSettings_Instance.IsSchBkpFailureAlertLocked ? Color.FromArgb(110, 110, 110) : Color.Black;
            pictAlertDis.Visible = prefLockSettings_Instance.IsSchBkpFailureAlertLocked;

            //OperatationSettings
	    
            chkshutdown.AutoCheck = !prefLockSettings_Instance.IsPowerOffCheckLocked;
            chkshutdown.ForeColor = prefLockSettings_Instance.IsPowerOffCheckLocked ? Color.FromArgb(110, 110, 110) : Color.Black;
            pictShutDownDis.Visible = prefLockSettings_Instance.IsPowerOffCheckLocked;

            chkSleepMode.AutoCheck = !prefLockSettings_Instance.IsWakeUpCheckLocked;
            chkSleepMode.ForeColor = prefLockSettings_Instance.IsWakeUpCheckLocked ? Color.FromArgb(110, 110, 110) : Color.Black;
            pictSleepModDis.Visible = prefLockSettings_Instance.IsWakeUpCheckLocked;
        }


        /// <summary>
        /// Detaching these handlers lets code set the controls without recording values or showing
        /// prompts; removing a handler that is not attached has no effect. The open file box is not
        /// listed because it reacts to Click, not CheckedChanged.
        /// </summary>
        private void UnSubscribeSettingsEvents()
        {
            chkCDP.CheckedChanged -= new System.EventHandler(chkCDP_CheckedChanged);

            chkoptintwrk.CheckedChanged -= new System.EventHandler(chkNetworkResourceOptimise_CheckedChanged);
            chkMultiProfile.CheckedChanged -= new System.EventHandler(chkMultiProfile_CheckedChanged);
            chkSleepMode.CheckedChanged -= new System.EventHandler(chkSleepMode_CheckedChanged);
            chkshutdown.CheckedChanged -= new System.EventHandler(chkshutdown_CheckedChanged);
            chk7DaysAlert.CheckedChanged -= new System.EventHandler(chk7DaysAlert_CheckedChanged);

            chkFailPerc.CheckedChanged -= new System.EventHandler(chkFailPerc_CheckedChanged);

            chkRestoreDest.CheckedChanged -= new System.EventHandler(chkRestoreDest_CheckedChanged);
            chkIgnoreErrors.CheckedChanged -= new System.EventHandler(chkIgnoreErrors_CheckedChanged);
            chkMultiEngine.CheckedChanged -= new System.EventHandler(chkMultiEngine_CheckedChanged);

            chkEnableAutoUpdate.CheckedChanged -= new System.EventHandler(chkEnableAutoUpdate_CheckedChanged);
            ComboVerifySelection.SelectedIndexChanged -= new EventHandler(ComboVerifySelection_SelectedIndexChanged);
            DTPickerVerifySelection.ValueChanged -= new EventHandler(DTPickerVerifySelection_ValueChanged);
            UpDownVerifySelection.ValueChanged -= new EventHandler(UpDownVerifySelection_ValueChanged);
        }

        /// <summary>
        /// Attaches the same handlers that UnSubscribeSettingsEvents removes; calling this twice
        /// without an unsubscribe in between would attach each handler twice, so each change would
        /// be recorded twice.
        /// </summary>
        private void SubscribeSettingsEvents()
        {
            chkCDP.CheckedChanged += new System.EventHandler(chkCDP_CheckedChanged);

            chk7DaysAlert.CheckedChanged += new System.EventHandler(chk7DaysAlert_CheckedChanged);
            chkoptintwrk.CheckedChanged += new System.EventHandler(chkNetworkResourceOptimise_CheckedChanged);
            chkMultiProfile.CheckedChanged += new System.EventHandler(chkMultiProfile_CheckedChanged);
            chkSleepMode.CheckedChanged += new System.EventHandler(chkSleepMode_CheckedChanged);
            chkshutdown.CheckedChanged += new System.EventHandler(chkshutdown_CheckedChanged);
            chkFailPerc.CheckedChanged += new System.EventHandler(chkFailPerc_CheckedChanged);

            chkRestoreDest.CheckedChanged += new System.EventHandler(chkRestoreDest_CheckedChanged);
            chkIgnoreErrors.CheckedChanged += new System.EventHandler(chkIgnoreErrors_CheckedChanged);
            chkMultiEngine.CheckedChanged += new System.EventHandler(chkMultiEngine_CheckedChanged);

            chkEnableAutoUpdate.CheckedChanged += new System.EventHandler(chkEnableAutoUpdate_CheckedChanged);
            ComboVerifySelection.SelectedIndexChanged += new EventHandler(ComboVerifySelection_SelectedIndexChanged);
            DTPickerVerifySelection.ValueChanged += new EventHandler(DTPickerVerifySelection_ValueChanged);
            UpDownVerifySelection.ValueChanged += new EventHandler(UpDownVerifySelection_ValueChanged);
        }

        #region FormEvents
        
        void chkFailPerc_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                    // Both branches give the same result: the spinner is enabled only when the
                    // failure percentage lock is off. The check box state itself is not consulted.
                    if (!prefLockSettings_Instance.IsFailurePercLocked)
                    {
                        UpDnFailPerc.Enabled = !prefLockSettings_Instance.IsFailurePercLocked;
                    }
                    else
                    {
                        UpDnFailPerc.Enabled = false;
                    }

                try
                {
                    // Records the box state as "1" or "0" under FailPercent in the server value
                    // set.
                    AddToBriveDorServerIniDict("FailPercent", (chkFailPerc.Checked) ? "1" : "0");
                }
                catch
                {
                }
            }
            catch
            {
            }
        }
	
        private void chk7DaysAlert_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
				// The confirmation appears only when the user clears the box outside a preferences
				// load. Answering No sets Checked back to true, which raises this handler again;
				// that inner run sees a checked box, shows no prompt and records "1", and then the
				// outer run also records "1".
				if (!bfromLoadPreferences && !chk7DaysAlert.Checked)
				{
					if (UserControls.MessageBoxForm.Show(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("CHECKBOX_MSG_SCHALERT"), "", UserControls.MessageBoxFormButtons.YesNo) == DialogResult.No)
					{
						chk7DaysAlert.Checked = true;
					}
				}
                AddToBriveDorServerIniDict("SchAlert", (chk7DaysAlert.Checked) ? "1" : "0");
                // The days spinner can be used only while the alert is on and its lock is off.
                UpDnNotify.Enabled = chk7DaysAlert.Checked && !prefLockSettings_Instance.IsSchBkpFailureAlertLocked;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in GeneralSettiongsControl.chk7DaysAlert_CheckedChanged, Reason: " + ex);
            }
        }

        /// <summary>
        /// Builds the verify duration as three colon-separated fields. For Days with spinner 5 and
        /// picker time 14:07 it gives "05:14:07"; for Hours with 6 it gives "00:6:00"; for Minutes
        /// with 30 it gives "00:00:30". A selection other than these three words gives an empty
        /// string.
        /// </summary>
        public string PrepareVerifySelectionValue()
        {
            System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();

            try
            {
                // PadLeft only pads to two characters, so 12 days stays "12" and 5 becomes "05";
                // the hour and minute come from the picker's time of day.
                if (ComboVerifySelection.SelectedItem.ToString() == "Days")
                {
                    strBuilder.Append(Convert.ToString(UpDownVerifySelection.Value).PadLeft(2, '0'));
                    strBuilder.Append(":");
                    strBuilder.Append(DTPickerVerifySelection.Value.Hour.ToString().PadLeft(2, '0'));
                    strBuilder.Append(":");
                    strBuilder.Append(DTPickerVerifySelection.Value.Minute.ToString().PadLeft(2, '0'));
                }
                else if (ComboVerifySelection.SelectedItem.ToString() == "Hours")
                {
                    // The hour value is written without padding, and 6 hours yields "00:6:00".
                    strBuilder.Append("00:");
                    strBuilder.Append(Convert.ToString(UpDownVerifySelection.Value));
                    strBuilder.Append(":00");
                }
                else if (ComboVerifySelection.SelectedItem.ToString() == "Minutes")
                {
                    strBuilder.Append("00:00:");
                    strBuilder.Append(Convert.ToString(UpDownVerifySelection.Value));
                }
            }
            catch (Exception)
            {
                // Any exception, such as no selected item, replaces whatever was built with the
                // fixed text "1:00:00".
                strBuilder.Clear();
                strBuilder.Append("1:00:00");
            }

            return strBuilder.ToString();
        }

        /// <summary>
        /// Index 0 is treated as Days here and in VaildateUpDnVal, while
        /// PrepareVerifySelectionValue matches the item text, so the list's item order and texts
        /// must stay in step.
        /// </summary>
        private void ComboVerifySelection_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // The spinner is clamped first, so the recorded duration uses the adjusted value.
                VaildateUpDnVal();
                if (ComboVerifySelection.SelectedIndex == 0)
                {
                    // The "at" label and the time picker only apply to a day-based interval.
                    lblAt.Visible = DTPickerVerifySelection.Visible = true;
                }
                else
                {
                    lblAt.Visible = DTPickerVerifySelection.Visible = false;
                }
                // Any change to the unit, number or time records the same key with the freshly
                // built text, so IsVerifySelectionSettingsChanged compares one combined value.
                AddToBriveDorServerIniDict("VerifySelectionDuration", PrepareVerifySelectionValue());
            }
            catch { }
        }

        private void UpDownVerifySelection_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                // Setting the spinner inside VaildateUpDnVal raises ValueChanged again; the nested
                // call finds the value in range and records the same text.
                VaildateUpDnVal();
                AddToBriveDorServerIniDict("VerifySelectionDuration", PrepareVerifySelectionValue());
            }
            catch { }
        }

        private void DTPickerVerifySelection_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                // Only the day form uses the picker's time, but the value is rebuilt for every
                // unit.
                AddToBriveDorServerIniDict("VerifySelectionDuration", PrepareVerifySelectionValue());
            }
            catch { }
        }

        /// <summary>
        /// For days the spinner is held between 1 and 30, for example 45 becomes 30 and 0 becomes
        /// 1; for minutes anything above 59 becomes 59.
        /// </summary>
        private void VaildateUpDnVal()
        {
            if (ComboVerifySelection.SelectedIndex == 0)  //days
            {
                if (UpDownVerifySelection.Value > 30)
                {
                    UpDownVerifySelection.Value = 30;
                }

                if (UpDownVerifySelection.Value < 1)
                {
                    UpDownVerifySelection.Value = 1;
                }
            }
            else if (ComboVerifySelection.SelectedIndex == 1)  //hours
            {
                if (UpDownVerifySelection.Value > 22)
                {
                    UpDownVerifySelection.Value = 23;
                }
            }
            else if (ComboVerifySelection.SelectedIndex == 2) //min
            {
            
                if (UpDownVerifySelection.Value > 59)
                {
                    UpDownVerifySelection.Value = 59;
                }
            }
        }

        /// <summary>
        /// Switching CDP on records CDPCHECKED as "1", enables the frequency controls and shows the
        /// explanation panel; switching it off records "0" and hides them, leaving CDPFREQ as it
        /// was.
        /// </summary>
        private void chkCDP_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (chkCDP.Checked)
                {
                    AddToBriveDorIniDict("CDPCHECKED", "1");
                    cmbCDPFreq.Enabled = true;
                    lblCDPFreq.Enabled = true;
                    pnlKnowMore.Visible = true;
                    // The explanation panel is placed at the CDP panel's left edge, 50 pixels
                    // below its top, and brought to the front so other controls do not cover it.
                    pnlKnowMore.Location = new System.Drawing.Point(this.fpnl_CDP1.Left, this.fpnl_CDP1.Top + 50);
                    pnlKnowMore.BringToFront();
                    // The English value of the current frequency is stored on every enable, so it
                    // is recorded even if the user never touches the list.
                    AddToBriveDorIniDict("CDPFREQ", dictCDPFrequencyItems.FirstOrDefault(item => string.Compare(item.Key, cmbCDPFreq.Text.Trim(), true) == 0).Value);
                    Lbl_CDP_OnOff.Text = "ON";
                }
                else
                {
                    AddToBriveDorIniDict("CDPCHECKED", "0");
                    cmbCDPFreq.Enabled = false;
                    lblCDPFreq.Enabled = false;
                    pnlKnowMore.Visible = false;
                    Lbl_CDP_OnOff.Text = "OFF";
                }
            }
            catch { }
        }

        /// <summary>
        /// Handled on Click rather than CheckedChanged, so setting Checked from code does not
        /// record USEVSS or change the cache path controls.
        /// </summary>
        private void chkVSSforOPenfiles_Click(object sender, EventArgs e)
        {
            try
            {
                if (chkVSSforOPenfiles.Checked)
                {
                    AddToBriveDorIniDict("USEVSS", "1");
                    txtVSStemppath.Enabled = btnVSStemppath.Enabled = true;
                    Lbl_OpenFiles_OnOff.Text = "ON";
                }
                else
                {
                    AddToBriveDorIniDict("USEVSS", "0");
                    txtVSStemppath.Enabled = btnVSStemppath.Enabled = false;
                    Lbl_OpenFiles_OnOff.Text = "OFF";
                }
            }
            catch { }
        }

        private void chkMultiProfile_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
	    
                // The key written here differs from the "MultiProfile" key that IsSettingsChanged
                // reads, which compares the check box directly instead. SingleProfile lists the
                // single profiles' names joined by "<<", as the loader reads it.
                string strProfiles = string.Empty;
                string strCurProfile = Util.StripSpecialChars(Util.GetCurrentProfilename());
                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "SingleProfile", ref strProfiles);
                // Removes the current profile from the stored list ignoring case, then adds it
                // back only when the box is ticked; with "Home<<Work" and current profile "work",
                // ticking gives "Home<<work" and clearing gives "Home".
                var lstProfiles = strProfiles.Split(new[] { "<<" }, StringSplitOptions.RemoveEmptyEntries).Where(k => k.ToLowerInvariant() != strCurProfile.ToLowerInvariant()).ToList();
                if (chkMultiProfile.Checked)
                    lstProfiles.Add(strCurProfile);
                AddToBriveDorIniDict("SingleProfile", string.Join("<<", lstProfiles));
            }
            catch
            {
            }
        }
       
        private void chkEnableAutoUpdate_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                AddToBriveDorIniDict("AutoUpdateStatus", (chkEnableAutoUpdate.Checked) ? "1" : "0");
                // Every toggle of the update box also records an empty AutoUpdateDate next to the
                // new status.
                AddToBriveDorIniDict("AutoUpdateDate", String.Empty);
            }
            catch
            {
            }
        }

       

        private void chkRestoreDest_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // Each of the simple check box handlers from here down records its box as "1" or
                // "0" under a single key in the local value set.
                AddToBriveDorIniDict("RESTORELOC", (chkRestoreDest.Checked) ? "1" : "0");
            }
            catch
            {
            }
        }

        private void chkIgnoreErrors_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                AddToBriveDorIniDict("IGNOREPROTECTIONERRORS", (chkIgnoreErrors.Checked) ? "1" : "0");
            }
            catch
            {
            }
        }

        private void chkMultiEngine_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                AddToBriveDorIniDict("MULTIENGINE", (chkMultiEngine.Checked) ? "1" : "0");
            }
            catch
            {
            }
        }

        private void chkNetworkResourceOptimise_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                AddToBriveDorIniDict("ISNETWORKRESOURCEOPTIMISED", (chkoptintwrk.Checked) ? "1" : "0");
            }
            catch
            {
            }
        }

        private void chkSleepMode_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                AddToBriveDorIniDict("SLEEPMODE", (chkSleepMode.Checked) ? "1" : "0");
                // With sleep mode on the companion box is forced checked and disabled; turning it
                // off unchecks it and lets the user change it again. That companion box is not
                // recorded in any dictionary.
                if (chkSleepMode.Checked)
                {
                    checkBoxdntslp.CheckState = CheckState.Checked;
                    checkBoxdntslp.Enabled = false;
                }
                else
                {
                    checkBoxdntslp.CheckState = CheckState.Unchecked;
                    checkBoxdntslp.Enabled = true;
                }
            }
            catch
            {
            }
        }

        private void chkshutdown_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                AddToBriveDorIniDict("SHUTDOWN", (chkshutdown.Checked) ? "1" : "0");
            }
            catch
            {
            }
        }

        #endregion


        /// <summary>
        /// The verify-now request is passed to the VerifySelectionNowClicked subscribers on the
        /// calling thread; this control does no verifying itself.
        /// </summary>
        private void btn_VerifySelectionNow_Click(object sender, EventArgs e)
        {
            VerifySelectionNowThreadProc();
        }


        private void VerifySelectionNowThreadProc()
        {
            OnVerifySelectionNowClicked(new EventArgs());
        }

        private void OptimizeCPUSelected()
        {
            OnOptimizeCPUSelected(new EventArgs());
        }

        #region Events
        /// <summary>
        /// OnVerifySelectionNowClicked.
        /// </summary>
        /// <param name="e"></param>
        private void OnVerifySelectionNowClicked(EventArgs e)
        {
            // With no subscribers the click has no effect.
            if (VerifySelectionNowClicked != null)
            {
                // Invokes the delegates.
                VerifySelectionNowClicked(this, e);
            }
        }

        private void OnOptimizeCPUSelected(EventArgs e)
        {
            // Raises OptimizeCPUSelectedEvent for the host, through the same null check as the
            // verify-now event.
            if (OptimizeCPUSelectedEvent != null)
            {
                // Invokes the delegates.
                OptimizeCPUSelectedEvent(this, e);
            }
        }

        public event EventHandler VerifySelectionNowClicked;
        public event EventHandler OptimizeCPUSelectedEvent;
        public event EventHandler LanguageChanged;

        #endregion       
    }
}
