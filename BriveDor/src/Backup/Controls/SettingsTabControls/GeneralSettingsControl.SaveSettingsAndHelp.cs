/*
 * Loads, validates and saves the general preferences page, and shows its help tooltips. Input
 * handlers stage edits through AddToBriveDorIniDict and AddToBriveDorServerIniDict. SaveSettings
 * writes the staged BriveDorIniValues to the shared ini under IBCOMMON and BriveDorServerIniValues
 * to the per-user server ini, then copies the saved values into BriveDorSettingsInitValues. Launch
 * rebinds the page through LoadPreferences, the language list and the lock settings. The
 * isChangeLanguageLoading flag lets code change the language combo without the handler treating it
 * as a user pick. CDP, language and layout state come from the same ini (IBWINIDRIVEINI, section
 * ELMERAIDRIVE) that SaveSettings writes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

using Client.Utility;
using Client;
using GarviNix;
using GarviNix.Utility;
using System.IO;
using GarviNix.TCP;
using System.Management.Automation;
using System.Text;
using UserControls;
using UserControls.Utility;
using GarviNix.Localization;

namespace Backup.Controls.SettingsTabControls
{
    #region Public class Settings

    /// <summary>
    /// This class API supports for configuring the BriveDor applications by collecting the values
    /// from the user for configuration of the application.
    /// </summary>
    public partial class GeneralSettingsControl : UserControl
    {
        #region PrivateMethods
        /// <summary>
        /// Used to change the visiblity
        /// </summary>
        private void MakeOptimizeCPUVisible(bool v)
        {
            // Sets visibility and places the option rows for one of two layouts. ISCPUTHROTTLE "1"
            // shows the optimise-network box. Passing v as true also shows the dedup box. Either
            // condition picks the taller layout: the panel is 310 high and most rows sit 31 pixels
            // lower (chkEnableAutoUpdate at 40 rather than 9). v false with "0" picks the short
            // 278 layout. v false with any other value, such as empty, leaves the layout as it
            // was.
            string strOptimizeCpu = string.Empty;
            objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "ISCPUTHROTTLE", ref strOptimizeCpu);

            if (strOptimizeCpu.Trim() == "1")
            {
                chkoptintwrk.Visible = true;
                pictoptintwrkUpdate.Visible = true;
            }
            else
            {
                chkoptintwrk.Visible = false;
                pictoptintwrkUpdate.Visible = false;
            }

            // Example: v false and ISCPUTHROTTLE "1" reach this block. The dedup box is hidden,
            // but the tall layout still leaves room for the optimise-network row.
            if (v == true || strOptimizeCpu.Trim() == "1")
            {
                if (v == true)
                {
                    //Making Aware of Dedup 
                    chkDedupEnable.Visible = true;
                    // A left margin of 100 indents the optimise-network box while the dedup box is
                    // showing. The other branches reset the margin to 0.
                    chkoptintwrk.Margin = new System.Windows.Forms.Padding(100, 3, 0, 0);
                }
                else if (v == false)
                {
                    chkDedupEnable.Visible = false;
                    chkoptintwrk.Margin = new System.Windows.Forms.Padding(0, 3, 0, 0);
                }

                // Every Top below belongs to the tall layout and must stay in step with the
                // matching value in the short layout. Changing one row alone makes rows overlap.
                pnlOptions.Size = new System.Drawing.Size(546, 310);

                this.pictFailPercLock.Top = 72;
                this.chkMultiEngine.Top = 245;
                this.pictMultiEngineHelp.Top = 248;
                this.chkSleepMode.Top = 215;
                this.picMutliChunksLock.Top = 246;
                this.pictSleepModeHelp.Top = 217;
                this.chkshutdown.Top = 187;
                this.pictSleepModDis.Top = 216;
                this.pictShutDownDis.Top = 189;
                this.flowPanelAllowBriveDorForProfile.Top = 266;

                this.chk7DaysAlert.Top = 159;
                this.pictAlertDis.Top = 163;
                this.chkRestoreDest.Top = 130;
                this.UpDnNotify.Top = 159;
                this.pictRestoreHelp.Top = 132;
                this.pictAlert7days.Top = 163;
                this.chkIgnoreErrors.Top = 98;
                this.lblAlertMsg.Top = 159;
                this.pictRestoreDis.Top = 131;
                this.pictIgnoreErrorsHelp.Top = 100;
                this.chkFailPerc.Top = 69;
                this.pictIgnoreErrorsDis.Top = 99;
                this.UpDnFailPerc.Top = 69;
                this.lblFailPerc.Top = 71;
                this.pictFailPerc.Top = 73;
                this.pictEnableAutoUpdate.Top = 42;
                this.chkEnableAutoUpdate.Top = 40;
            }
            else if (v == false && strOptimizeCpu.Trim() == "0")                
            {
                chkDedupEnable.Visible = false;
                chkoptintwrk.Margin = new System.Windows.Forms.Padding(0, 3, 0, 0);
                // The short layout moves the same controls as the tall one, mostly 31 pixels
                // higher. Any control added to one list needs an entry in the other list too.
                pnlOptions.Size = new System.Drawing.Size(546, 278);
                this.pictFailPercLock.Top = 41;
                this.chkMultiEngine.Top = 214;
                this.pictMultiEngineHelp.Top = 216;
                this.chkSleepMode.Top = 184;
                this.picMutliChunksLock.Top = 215;
                this.pictSleepModeHelp.Top = 186;
                this.chkshutdown.Top = 156;
                this.pictSleepModDis.Top = 185;
                this.pictShutDownDis.Top = 158;
                this.flowPanelAllowBriveDorForProfile.Top = 235;

                this.chk7DaysAlert.Top = 128;
                this.pictAlertDis.Top = 132;
                this.chkRestoreDest.Top = 99;
                this.UpDnNotify.Top = 128;
                this.pictRestoreHelp.Top = 101;
                this.pictAlert7days.Top = 134;
                this.chkIgnoreErrors.Top = 67;
                this.lblAlertMsg.Top = 130;
                this.pictRestoreDis.Top = 100;
                this.pictIgnoreErrorsHelp.Top = 69;
                this.chkFailPerc.Top = 38;
                this.pictIgnoreErrorsDis.Top = 68;
                this.UpDnFailPerc.Top = 38;
                this.lblFailPerc.Top = 40;
                this.pictFailPerc.Top = 42;
                this.pictEnableAutoUpdate.Top = 11;
                this.chkEnableAutoUpdate.Top = 9;
            }
        }

        /// <summary>
        /// Sets the CDP checkbox, its on/off label and the frequency combo, and records the
        /// resulting CDPCHECKED in BriveDorSettingsInitValues. SaveCDPSettings calls it with
        /// bIsRelativePath false. Any exception is swallowed, so the controls can be left partly
        /// updated.
        /// </summary>
        private void EnableDisableCDP(bool bIsRelativePath, string sUserName)
        {
            try
            {
                var blUserIsMobileAccOnly = objUtil.CheckforMobileOnlyAcc(sUserName);
                // Rsync users, relative-path setups and mobile-only accounts get CDP forced off
                // and disabled whatever the ini holds. The initial value is recorded as "0" so
                // that later comparisons start from off.
                if ((Client.Utility.UserDetails.GetUserDetailsObj().bIsRsyncUser || bIsRelativePath || blUserIsMobileAccOnly))                
                {
                        chkCDP.Checked = false;
                        Lbl_CDP_OnOff.Text = "OFF";
                        chkCDP.Enabled = false;
                        lblCDPFreq.Enabled = false;
                        cmbCDPFreq.Enabled = false;
                        AddToBriveDorInitialSettings("CDPCHECKED", "0");
                }                    
                else if (!Client.Utility.UserDetails.GetUserDetailsObj().bIsRsyncUser)
                {
                    string strCDPCheck = string.Empty;
                    // Only this branch reads the stored CDPCHECKED. The forced-off branch above
                    // never reads it.
                    objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "CDPCHECKED", ref strCDPCheck);

                    // A locked CDP setting keeps the checkbox enabled, but with AutoCheck false a
                    // click does not toggle it. The frequency combo is disabled.
                    if (!prefLockSettings_Instance.IsCDPLocked)
                    {
                        chkCDP.AutoCheck = true;
                        cmbCDPFreq.Enabled = true;
                    }
                    else
                    {
                        chkCDP.AutoCheck = false;
                        cmbCDPFreq.Enabled = false;
                    }

                    if (strCDPCheck.Trim() == "1" && !Client.Utility.UserDetails.GetUserDetailsObj().bIsRsyncUser)
                    {
                        chkCDP.Checked = true;
                        Lbl_CDP_OnOff.Text = "ON";
                        // When CDP is on, the frequency combo is usable only if the lock is off.
                        // When CDP is off, the combo is disabled whatever the lock says.
                        cmbCDPFreq.Enabled = !prefLockSettings_Instance.IsCDPLocked;
                        AddToBriveDorInitialSettings("CDPCHECKED", "1");
                    }
                    else
                    {
                        AddToBriveDorInitialSettings("CDPCHECKED", "0");
                        cmbCDPFreq.Enabled = false;
                        chkCDP.Checked = false;
                        Lbl_CDP_OnOff.Text = "OFF";
                    }
                    // The frequency label is enabled in this branch even when CDP is off or
                    // locked. Only the combo follows the CDP state.
                    lblCDPFreq.Enabled = true;
                }
            }
            catch { }
        }
        #endregion

        /// <summary>
        /// This API is call for bind the values to UI depending upon the values in the
        /// configuration file.
        /// When back button is pressed, preferences tab is displayed again.
        /// Hence adding this public method to call the same thing as InitializeComponent()
        /// </summary>
        public void Launch()
        {
            // The order matters: preferences load first, then the language list, then the lock
            // settings, which can disable controls that LoadPreferences just enabled.
            LoadPreferences();
            pnlKnowMore.Visible = false;
            BindLanguages();
            UpdatePreferencesLockSettings(prefLockSettings_Instance);
            // The sync config path is worked out only once, and only after a user name is known.
            // An empty g_strUserName leaves strSyncConfigFile empty until a later call.
            if (string.IsNullOrEmpty(strSyncConfigFile) &&
                !string.IsNullOrEmpty(g_strUserName))
            {
                strSyncConfigFile = Sync.PathEngine.GetSyncConfigFullFilePath(g_strUserName);
            }
        }

        private void BindLanguages()
        {
            // Assigning DataSource and SelectedValue raises SelectedIndexChanged. Setting the flag
            // makes cmbChooseLanguages_SelectedIndexChanged return early, so binding never prompts
            // for a restart.
            isChangeLanguageLoading = true;
            cmbChooseLanguages.DataSource = new BindingSource(LocalizationLanguages.dictLanguages, null);
            cmbChooseLanguages.DisplayMember = "Value";
            cmbChooseLanguages.ValueMember = "Key";
            if (string.IsNullOrEmpty(LocalizationResourceManager.Instance.UserChosenLanguage))
            {
                // With no stored language choice, the combo shows en-US.
                cmbChooseLanguages.SelectedValue = "en-US";
            }
            else
                cmbChooseLanguages.SelectedValue = LocalizationResourceManager.Instance.UserChosenLanguage;

            isChangeLanguageLoading = false;
        }

        /// <summary>
        /// This API will add value to the dictionary of initial settings.
        /// </summary>
        private void AddToBriveDorInitialSettings(string key, string value)
        {
            // Adds the key or overwrites it, so calling it twice for the same key keeps the last
            // value.
            if (!BriveDorSettingsInitValues.ContainsKey(key))
                BriveDorSettingsInitValues.Add(key, value);
            else
                BriveDorSettingsInitValues[key] = value;
        }

        private void cmbCDPFreq_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // The frequency is staged only while CDP is checked. Picking a frequency with CDP
                // off changes nothing that SaveSettings writes.
                if (chkCDP.Checked)
                {
                    // Maps the localized text shown in the combo back to its fixed English value,
                    // ignoring case. For example, the localized real-time entry gives "Real-time".
                    // Text with no match gives a null value.
                    string value = dictCDPFrequencyItems.FirstOrDefault(item => string.Compare(item.Key, cmbCDPFreq.Text.Trim(), true) == 0).Value;
                    AddToBriveDorIniDict("CDPFREQ", value);
                }
            }
            catch { }
        }

        void LoadCDPFrequencyComboItems()
        {
            try
            {
                // Keys are the localized display strings and values are the fixed English strings
                // that get saved. The 10, 30 and 60 entries are built from CMB_FREQ_ITEM_MINS,
                // formatted with the minute count. If two localized strings were equal, Add would
                // throw, the catch would swallow it, and the combo would stay unbound.
                dictCDPFrequencyItems = new Dictionary<string, string>();
                string minsLocalization = LocalizationUtility.GetLocalizationString("CMB_FREQ_ITEM_MINS");
                dictCDPFrequencyItems.Add(LocalizationUtility.GetLocalizationString("CMB_FREQ_ITEM_REALTIME"), "Real-time");
                dictCDPFrequencyItems.Add(string.Format(minsLocalization, 10), string.Format("{0} Minutes", 10));
                dictCDPFrequencyItems.Add(string.Format(minsLocalization, 30), string.Format("{0} Minutes", 30));
                dictCDPFrequencyItems.Add(string.Format(minsLocalization, 60), string.Format("{0} Minutes", 60));
                cmbCDPFreq.DataSource = new BindingSource(dictCDPFrequencyItems, null);
                cmbCDPFreq.DisplayMember = "Key";
                cmbCDPFreq.ValueMember = "Value";
            }
            catch { }
        }

        void LoadVerifySelectionSettings()
        {
            // Reads VerifySelectionDuration from the per-user server ini as "HH:MM:SS" and sets
            // g_strUserName as a side effect. Parse or index errors, such as a value without two
            // colons, are traced and leave the controls unchanged.
            string strSelection = string.Empty;
            try
            {
                string sUserName = string.Empty;
                this.objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref sUserName);
                if (string.IsNullOrEmpty(sUserName))
                    objUtil.Write_Trace("Settings: Failed to read userName from file.");
                g_strUserName = sUserName;
                // The per-user ini path is built from g_strUserName. An empty user name makes this
                // read from the IBCOMMON folder itself.
                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + @"\" + g_strUserName + @"\", IBWINSERVERINI, ELMERAIDRIVE, "VerifySelectionDuration", ref strSelection);
                if (string.IsNullOrEmpty(strSelection))
                {
                    strSelection = "01:00:00";
                }
                string[] sHHMM = strSelection.Split(new char[] { ':' });
                int hour = Convert.ToInt32(sHHMM[0]);
                int min = Convert.ToInt32(sHHMM[1]);
                int sec = Convert.ToInt32(sHHMM[2]);
                // An hour of 0, such as "00:30:00", is replaced by "01:00:00", which is also
                // written back to the server ini. After this step the hour is always at least 1.
                if (hour < 1)//hour is in between 1 to 23 only(if not set default to 01:00 hrs.)
                {
                    strSelection = "01:00:00";
                    objUtil.WriteUserServerProfile("VerifySelectionDuration", "01:00:00", g_strUserName);
                    sHHMM = strSelection.Split(new char[] { ':' });
                    hour = Convert.ToInt32(sHHMM[0]);
                }

                if (hour != 0)
                {
                    // Example: "03:15:30" gives 3 in the up-down, the first unit in the combo, and
                    // today's date at 15:30 in the picker. The picker's hour comes from the second
                    // field and its minute from the third.
                    UpDownVerifySelection.Value = Convert.ToDecimal(sHHMM[0]);
                    this.ComboVerifySelection.SelectedIndex = 0;
                    this.DTPickerVerifySelection.Value = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, Convert.ToInt32(sHHMM[1]), Convert.ToInt32(sHHMM[2]), 0);
                }
                else if (min != 0)
                {
                    UpDownVerifySelection.Value = Convert.ToDecimal(sHHMM[1]);
                    this.ComboVerifySelection.SelectedIndex = 1;
                }
                else if (sec != 0)
                {
                    UpDownVerifySelection.Value = Convert.ToDecimal(sHHMM[2]);
                    this.ComboVerifySelection.SelectedIndex = 2;
                }
                // The initial value comes from PrepareVerifySelectionValue, which works from the
                // controls just set, not from the raw ini string.
                AddToBriveDorInitialSettings("VerifySelectionDuration", PrepareVerifySelectionValue());
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace(objUtil.FormatExceptionData(ex));
            }
        }

        /// <summary>
        /// Writes every staged setting, then refreshes the stored initial values so that later
        /// change checks compare against what was just saved. It returns true even if a step
        /// throws. The exception is swallowed, and the steps before it stay written.
        /// </summary>
        public bool SaveSettings()
        {
            try
            {
                //Finding the state prior to save.
                if (IsValueChanged(true, "DEDUPCHECKED"))
                {
                    // IsOptimizeCPUChanged is set before any write. The loops below overwrite
                    // entries in BriveDorSettingsInitValues, so the check sees the values from
                    // before this save.
                    IsOptimizeCPUChanged = true;
                }
                else
                {
                    IsOptimizeCPUChanged = false;
                }

                if (IsValueChanged(false, "ISNETWORKRESOURCEOPTIMISED"))
                {
                    // The service is told about the new ISNETWORKRESOURCEOPTIMISED value before
                    // the ini is written. If this throws, the catch skips every write below.
                    LSOStatusChangedCommand loLSOCom = new LSOStatusChangedCommand(g_strUserName, GlobalOp.sprofilename, BriveDorIniValues["ISNETWORKRESOURCEOPTIMISED"]);
                    TCPClientWrapper.Instance.SendMessage(loLSOCom);
                }
                foreach (KeyValuePair<string, string> item in BriveDorIniValues)
                {
                    // Each shared-ini key is written. Only keys already tracked in
                    // BriveDorSettingsInitValues get their initial value updated; untracked keys
                    // are written but not added.
                    objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, item.Key, item.Value);
                    if (BriveDorSettingsInitValues.ContainsKey(item.Key))
                        BriveDorSettingsInitValues[item.Key] = item.Value;
                 }
                foreach (KeyValuePair<string, string> item in BriveDorServerIniValues)
                {
                    if (item.Key != "DEDUPCHECKED") //Since DEDUPCHECKED is moved to user...done as enterprise version uses this
                    {
                        // Server-ini keys go to the folder named after g_strUserName, not the user
                        // name read again below.
                        objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + @"\" + g_strUserName + @"\", IBWINSERVERINI, ELMERAIDRIVE, item.Key, item.Value);
                        if (BriveDorSettingsInitValues.ContainsKey(item.Key))
                            BriveDorSettingsInitValues[item.Key] = item.Value;
                    }
                }

                // MultiProfile is always stored here, whether or not it was staged in either
                // dictionary.
                BriveDorSettingsInitValues["MultiProfile"] = (this.chkMultiProfile.Checked) ? "1" : "0";

                if (chkMultiProfile.Checked)
                {
                    // A checked multi-profile box passes false and an unchecked box passes true
                    // for the current profile's SingleProfile entry. The profile name is stripped
                    // of special characters first.
                    objUtil.SetRestLdbIniUploadListing("SingleProfile", Util.StripSpecialChars(Util.GetCurrentProfilename()), false);
                }
                else
                {
                    objUtil.SetRestLdbIniUploadListing("SingleProfile", Util.StripSpecialChars(Util.GetCurrentProfilename()), true);
                }

                #region Verify Selection 
                string sUserName = string.Empty;
                // The user name is read fresh from the ini for the open-file temp path. The path
                // is written as Unicode to the OPENFILEPATH file in that user's folder.
                this.objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref sUserName);
                this.objUtil.WriteFile(GlobalOp.sAppPath + IBCOMMON + @"\" + sUserName + @"\", OPENFILEPATH, Util.StripNull(this.txtVSStemppath.Text, false), Encoding.Unicode);

                BriveDorSettingsInitValues["OPENFILEPATH"] = txtVSStemppath.Text;

                #endregion

                //Send TCP command to server only if optimize cpu is enabled.
                if (IsOptimizeCPUChanged)
                {
                    OptimizeCPUSelected();
                }               
            }
            catch (Exception)
            {
            }
            return true;
        }

        /// <summary>
        /// Clicking a help icon hides the know-more panel and sets the tooltip text. The tooltip
        /// appears on a later hover, not at once.
        /// </summary>
        private void pictCDPHelp_Click(object sender, System.EventArgs e)
        {
            try
            {
                pnlKnowMore.Visible = false;
                toolTip1.SetToolTip(this.pictCDPHelp, GarviNix.TextMessages.ToolTipMessage("Preferences.chkCDP"));
            }
            catch
            { }
        }

        private void pictOpenFile_Click(object sender, System.EventArgs e)
        {

            toolTip1.SetToolTip(this.pictOpenFile, GarviNix.TextMessages.ToolTipMessage("Preferences.chkVSSforOPenfiles"));

        }

        private void pictOpenFileBrowse_Click(object sender, System.EventArgs e)
        {
            toolTip1.SetToolTip(this.pictOpenFileBrowse, GarviNix.TextMessages.ToolTipMessage("Preferences.pictVSStemppath"));
        }

        /// <summary>
        /// Does nothing if the language is unchanged. Otherwise it saves the previous choice,
        /// stores the new one under CurrentLanguage, and switches this thread's UI culture.
        /// </summary>
        private void ChangeApplicationLanguage(string selectedLanguage, bool isFromMainUI)
        {
            if (LocalizationResourceManager.Instance.UserChosenLanguage != selectedLanguage)
            {
                var selectedItem = selectedLanguage.ToString();
                LocalizationResourceManager.Instance.UserChosenPrevLanguage = LocalizationResourceManager.Instance.UserChosenLanguage;
                LocalizationResourceManager.Instance.UserChosenLanguage = selectedItem;
                objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "CurrentLanguage", selectedItem);
                Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(LocalizationResourceManager.Instance.UserChosenLanguage);
                // Resyncing the combo under the guard stops the change handler from prompting
                // again.
                isChangeLanguageLoading = true;
                cmbChooseLanguages.SelectedValue = LocalizationResourceManager.Instance.UserChosenLanguage;
                isChangeLanguageLoading = false;
                // The service is sent LANGUAGECHANGED only when the change starts on this page. A
                // change started from the main UI skips the message.
                if (!isFromMainUI)
                {
                    TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.LANGUAGECHANGED, selectedItem));
                }
            }
        }

        private void HelpIcon_MouseHover(object sender, System.EventArgs e)
        {
            this.Cursor = Cursors.Hand;
        }

        private void HelpIcon_MouseLeave(object sender, System.EventArgs e)
        {
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// The tooltip is formatted with the up-down's value at the time of the click, so it
        /// follows later edits.
        /// </summary>
        private void pictStartAutoBkp_Click(object sender, System.EventArgs e)
        {
            string ssmg = TextMessages.ToolTipMessage("Preferences.pictStartAutoBkp");

            ssmg = string.Format(ssmg, UpDnStartAutoBkpInMinutes.Value.ToString());
            toolTip1.SetToolTip(pictStartAutoBkp, ssmg);
        }

        /// <summary>
        /// A shared handler for the lock icons. Every PictureBox sender gets the same
        /// MSG_LOCKICON_HELP tooltip, and it is set only if that text is non-empty.
        /// </summary>
        private void LockIconsClickOrHover(object sender, System.EventArgs e)
        {
            try
            {
                if (sender is PictureBox)
                {
                    string message = string.Empty;
                    PictureBox picControl = sender as PictureBox;

                    message = GarviNix.AppResource.ToolTips.GetLocalizationString("MSG_LOCKICON_HELP");

                    if (!string.IsNullOrEmpty(message))
                        toolTip1.SetToolTip(picControl, message);
                }
            }
            catch { }

        }

        private void CheckBoxesMouseHover(object sender, System.EventArgs e)
        {
            try
            {
                if (sender is CheckBox)
                {
                    string message = string.Empty;
                    CheckBox chkControl = sender as CheckBox;

                    // && binds tighter than ||, so the tooltip is cleared when the box is
                    // clickable, or when it is chk7DaysAlert and its alert setting is not locked.
                    // RemoveAll clears every tooltip on toolTip1, including those on the help
                    // icons.
                    if (chkControl.AutoCheck || chkControl.Name == "chk7DaysAlert" && !prefLockSettings_Instance.IsSchBkpFailureAlertLocked)
                    {
                        toolTip1.RemoveAll();
                        return;
                    }
                    else
                    {
                        // A box reaching this line is locked, so it is given the lock explanation.
                        message = GarviNix.AppResource.ToolTips.GetLocalizationString("MSG_LOCKICON_HELP");
                    }

                    if (!string.IsNullOrEmpty(message))
                        toolTip1.SetToolTip(chkControl, message);
                }
            }
            catch { }
        }

        /// <summary>
        /// Rereads the user name and reapplies the CDP rules with bIsRelativePath false. This also
        /// resets CDPCHECKED in the initial settings from the ini.
        /// </summary>
        public void SaveCDPSettings()
        {
            string sUserName = "";
            this.objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref sUserName);
            EnableDisableCDP(false, sUserName);
        }

        private void pictVerifyBkpSet_Click(object sender, EventArgs e)
        {
            toolTip1.SetToolTip(this.pictVerifyBkpSet, GarviNix.TextMessages.ToolTipMessage("Preferences.pictVerifyBkpSet"));
        }

        private void pictFailPerc_Click(object sender, EventArgs e)
        {
            string ssmg = TextMessages.ToolTipMessage("Preferences.pictFailPerc");
            // The format string takes the product name as {0} and the current percentage as {1}.
            ssmg = string.Format(ssmg, Util.ProductName, UpDnFailPerc.Value.ToString());
            toolTip1.SetToolTip(pictFailPerc, ssmg);
        }

        private void pictIgnoreErrorsHelp_Click(object sender, EventArgs e)
        {
            toolTip1.SetToolTip(this.pictIgnoreErrorsHelp, GarviNix.TextMessages.ToolTipMessage("Preferences.pictIgnoreErrorsHelp"));
        }

        private void pictMultiEngineHelp_Click(object sender, EventArgs e)
        {
            toolTip1.SetToolTip(this.pictMultiEngineHelp, GarviNix.TextMessages.ToolTipMessage("Preferences.pictMultiEngineHelp"));
        }

        private void pictSleepModeHelp_Click(object sender, EventArgs e)
        {
            toolTip1.SetToolTip(this.pictSleepModeHelp, GarviNix.TextMessages.ToolTipMessage("Preferences.pictSleepModeHelp"));
        }

        private void pictRestoreHelp_Click(object sender, EventArgs e)
        {
            toolTip1.SetToolTip(this.pictRestoreHelp, GarviNix.TextMessages.ToolTipMessage("Preferences.pictRestoreHelp"));
        }

        private void pictEnableAutoUpdate_Click(object sender, EventArgs e)
        {
            toolTip1.SetToolTip(this.pictEnableAutoUpdate, GarviNix.TextMessages.ToolTipMessage("Preferences.pictEnableAutoUpdate"));
        }

        private void pictMultiProfileHelp_Click(object sender, EventArgs e)
        {
            toolTip1.SetToolTip(this.pictMultiProfileHelp, GarviNix.TextMessages.ToolTipMessage("Preferences.pictMultiProfileHelp"));
        }

        private void pictAlert7days_Click(object sender, System.EventArgs e)
        {
            toolTip1.SetToolTip(this.pictAlert7days, GarviNix.TextMessages.ToolTipMessage("Preferences.chk7DaysAlert"));
        }

        private void pictoptintwrkUpdate_Click(object sender, System.EventArgs e)
        {
            toolTip1.SetToolTip(this.pictoptintwrkUpdate, GarviNix.TextMessages.ToolTipMessage("Preferences.pictoptintwrkUpdate"));
        }

        private void btnVSStemppath_Click(object sender, EventArgs e)
        {
            try
            {
                ShowTempFolderBrowser();
            }
            catch { }
        }

        private void ShowTempFolderBrowser()
        {
            try
            {
                // Only a fixed local drive that the user can write to is accepted. Any other pick
                // shows a message and opens a new browser recursively, so each rejection adds a
                // nested dialog, and cancelling returns through all of them.
                LocalFolderBrowseDialog folderBrowse = new LocalFolderBrowseDialog();
                folderBrowse.Caption = LocalizationUtility.GetLocalizedMessage("MSG_SEL_OPENFLBKP");

                string sMessage = string.Empty;
                if (folderBrowse.ShowDialog() == DialogResult.OK)
                {
                    // A selection with no path root, or a cancelled dialog, leaves the text box
                    // unchanged.
                    string selectedRootFolder = Path.GetPathRoot(folderBrowse.SelectedFolder);
                    if (!string.IsNullOrEmpty(selectedRootFolder))
                    {
                        sMessage = string.Empty;
                        DriveInfo diSelectedDrive = new DriveInfo(selectedRootFolder);
                        if (diSelectedDrive.DriveType != DriveType.Fixed)
                        {
                            sMessage = string.Format(LocalizationUtility.GetLocalizedMessage("MSG_OPENFILE_TEMPPATH"), selectedRootFolder.TrimEnd('\\'));
                        }
                        else
                        {
                            if (!objUtil.ChkforWriteAccess_FolderPath(folderBrowse.SelectedFolder))
                            {
                                sMessage = string.Format(LocalizationUtility.GetLocalizedMessage("MSG_PERMISSONDENIED"), folderBrowse.SelectedFolder);
                            }
                        }
                        if (!string.IsNullOrEmpty(sMessage))
                        {
                            MessageBoxForm.Show(sMessage);
                            ShowTempFolderBrowser();
                        }
                        else
                        {
                            this.txtVSStemppath.Text = folderBrowse.SelectedFolder;
                        }
                    }
                }
                // Each dialog is closed only after any nested browser it opened has returned.
                folderBrowse.Close();
            }
            catch { }
        }

        private void cmbChooseLanguages_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            try
            {
                // Ignores code-driven changes and picks of the language already in use. A
                // different language asks whether to restart.
                if (cmbChooseLanguages.SelectedValue != null)
                {
                    var selectedOption = (KeyValuePair<string, string>)cmbChooseLanguages.SelectedItem;
                    if (isChangeLanguageLoading || LocalizationResourceManager.Instance.UserChosenLanguage == cmbChooseLanguages.SelectedValue.ToString())
                        return;
                    // The prompt is built under en-US and the UI culture is then set back to the
                    // stored choice, so the thread's culture is the same after the prompt as
                    // before it.
                    Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("en-US");
                    var dr = MessageBoxForm.Show(string.Format(LocalizationUtility.GetLocalizationString("MSG_RESTART_APP"), selectedOption.Value, Util.ProductName), "", MessageBoxFormButtons.YesNo);
                    Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(LocalizationResourceManager.Instance.UserChosenLanguage);
                    if (dr == DialogResult.Yes)
                    {
                        // On Yes, the language is saved and announced, the restart is requested,
                        // and only then is LanguageChanged raised.
                        ChangeApplicationLanguage(cmbChooseLanguages.SelectedValue.ToString(), false);
                        Util.RestartApp();
                        if (LanguageChanged != null)
                        {
                            LanguageChanged(this, e);
                        }
                    }
                    else
                    {
                        // On No, the combo goes back to the current language without running this
                        // handler again.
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

        private void UpDnFailPerc_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                // Clamps the failure percentage to 1–10. Example: 12 becomes 10, 0 becomes 5, and
                // 7 is staged as "7". Setting Value here raises ValueChanged again, and the repeat
                // call stages the same clamped value.
                if (UpDnFailPerc.Value > 0 && UpDnFailPerc.Value <= 10)
                {
                    AddToBriveDorServerIniDict("FailPercentValue", string.Format("{0}", UpDnFailPerc.Value));
                }
                else if (UpDnFailPerc.Value > 10)
                {
                    UpDnFailPerc.Value = 10;
                    AddToBriveDorServerIniDict("FailPercentValue", "10");
                }
                else
                {
                    UpDnFailPerc.Value = 5;
                    AddToBriveDorServerIniDict("FailPercentValue", "5");
                }
            }
            catch
            { }

        }

        private void UpDnFailPerc_Leave(object sender, EventArgs e)
        {
            int val = 0;
            // Searches the up-down's own child controls for its text box. If the typed text is not
            // a whole number, for example empty or "abc", the value, the text and the staged
            // FailPercentValue all become 5.
            foreach (Control control in UpDnFailPerc.Controls)
            {
                if (control is TextBox)
                {
                    if (int.TryParse(((TextBox)control).Text, out val) == false)
                    {
                        UpDnFailPerc.Value = 5;
                        ((TextBox)control).Text = "5";
                        AddToBriveDorServerIniDict("FailPercentValue", "5");
                    }
                }
            }
        }

        private void UpDnNotify_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                // Clamps the alert day count to 1–30. Example: 45 becomes 30, 0 becomes 2, and 14
                // is staged as "14". Errors are traced rather than swallowed.
                if (UpDnNotify.Value > 0 && UpDnNotify.Value <= 30)
                {
                    AddToBriveDorServerIniDict("NoofDays", string.Format("{0}", UpDnNotify.Value));
                }
                else if (UpDnNotify.Value > 30)
                {
                    UpDnNotify.Value = 30;
                    AddToBriveDorServerIniDict("NoofDays", "30");
                }
                else
                {
                    UpDnNotify.Value = 2;
                    AddToBriveDorServerIniDict("NoofDays", "2");
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Settings.UpDnNotify_ValueChanged: " + ex.Message);
            }
        }

        private void UpDnNotify_Leave(object sender, EventArgs e)
        {
            int val = 0;
            // Typed text that is not a whole number resets the day count, the text and the staged
            // NoofDays to 2.
            foreach (Control control in UpDnNotify.Controls)
            {
                if (control is TextBox)
                {
                    if (int.TryParse(((TextBox)control).Text, out val) == false)
                    {
                        UpDnNotify.Value = 2;
                        ((TextBox)control).Text = "2";
                        AddToBriveDorServerIniDict("NoofDays", "2");
                    }
                }
            }
        }

        private void pictMoreClose_Click(object sender, EventArgs e)
        {
            try
            {
                pnlKnowMore.Visible = false;
            }
            catch { }
        }

        private void chkDedupEnable_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // A checked dedup box stages "0" and an unchecked box stages "1". SaveSettings
                // compares this key first and never writes it to the server ini.
                AddToBriveDorServerIniDict("DEDUPCHECKED", chkDedupEnable.Checked ? "0" : "1");
            }
            catch { }
        }

        /// <summary>
        /// A mouse press on the panel hides the know-more panel.
        /// </summary>
        private void pnl_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                pnlKnowMore.Visible = false;
            }
            catch { }
        }    
    }
    #endregion
}
