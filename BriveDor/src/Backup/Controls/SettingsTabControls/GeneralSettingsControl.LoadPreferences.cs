/*
 * Part of the general settings tab: it reads the user's preferences from the shared ini and the
 * per-user server ini, and sets the tab's checkboxes, counters and panels to match. While it
 * reads, LoadPreferences records each value through AddToBriveDorInitialSettings, and it writes
 * defaults back to the ini for some missing keys. The bfromLoadPreferences flag stays true for the
 * whole load. Two dictionaries collect pending values for the two ini files, and Revertdedupchk
 * either writes the pending dedup choice to disk or rolls it back. The resize handler lines up
 * each row of controls left to right after the panel width changes.
 */
#region using

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BriveDor;
using Microsoft.Win32;
using System.Windows.Forms.VisualStyles;
using Microsoft.VisualBasic;
using UserControls.Utility;

using Newtonsoft.Json;

using System.Web;
using GarviNix.Utility;
using GarviNix.TCP;
using GarviNix.Service;

#endregion using


namespace Backup.Controls.SettingsTabControls
{
    public partial class GeneralSettingsControl : UserControl
    {
        #region Functions

        /// <summary>
        /// Inserts the key or overwrites its value, so a repeated key keeps only its last value.
        /// Any exception is swallowed, so a failed add gives no error to the caller.
        /// </summary>
        private void AddToBriveDorIniDict(string Key, string Value)
        {
            try
            {
                if (BriveDorIniValues.ContainsKey(Key))
                {
                    BriveDorIniValues[Key] = Value;
                }
                else
                {
                    BriveDorIniValues.Add(Key, Value);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Same insert-or-overwrite rule as AddToBriveDorIniDict, but for values bound for the
        /// per-user server ini.
        /// </summary>
        private void AddToBriveDorServerIniDict(string Key, string Value)
        {
            // A key already in the dictionary has its value replaced instead of being added a
            // second time, because Add would throw on a duplicate key.
            try
            {
                if (BriveDorServerIniValues.ContainsKey(Key))
                {
                    BriveDorServerIniValues[Key] = Value;
                }
                else
                {
                    BriveDorServerIniValues.Add(Key, Value);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Scrolling the outer panel hides the know-more panel; the shown code never moves that
        /// panel, so it would stay in place while the content under it scrolled.
        /// </summary>
        private void fpnl_OuterPanel_Scroll(object sender, ScrollEventArgs e)
        {
            try
            {
                pnlKnowMore.Visible = false;
            }
            catch
            {
            }
        }

        private void pnlCDP_Paint(object sender, PaintEventArgs e)
        {

        }

        private void fpnl_OuterPanel_RightToLeftChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Runs on every resize of the outer panel; any exception while placing controls is
        /// swallowed, so a layout failure leaves the controls where they were.
        /// </summary>
        private void fpnl_OuterPanel_Resize(object sender, EventArgs e)
        {
            try
            {
                // The options panel keeps a minimum width 40 pixels narrower than the outer panel,
                // e.g. an outer width of 600 gives a minimum of 560 with no minimum height.
                int iWidth = fpnl_OuterPanel.Width - 40;
                pnlOptions.MinimumSize = new Size(iWidth, 0);
                // Width here is the whole control's width, not the outer panel's, so the CDP panel
                // is kept 60 pixels narrower than the control.
                fpnl_CDP1.Width = Width - 60;

                lblGeneralSettings.Location = new Point(5, 30);

                //verification
                UpDownVerifySelection.Location = new Point(lblVerifyBkpSet.Right + 5, UpDownVerifySelection.Location.Y);
                // Each control in a row is placed at the right edge of the control before it plus
                // a gap, and its Y is kept. The statements must run in this order because every
                // Right they read has to be already updated.
                lblAt.Location = new Point(UpDownVerifySelection.Right + 8, lblAt.Location.Y);
                DTPickerVerifySelection.Location = new Point(lblAt.Right + 8, DTPickerVerifySelection.Location.Y);
                // The OR label and the verify-now button get a wider 37-pixel gap on each side,
                // while the icons after them sit 5 pixels apart.
                lblOR.Location = new Point(DTPickerVerifySelection.Right + 37, lblOR.Location.Y);
                btn_VerifySelectionNow.Location = new Point(lblOR.Right + 37, btn_VerifySelectionNow.Location.Y);
                pictVerifyBkpSet.Location = new Point(btn_VerifySelectionNow.Right + 5, pictVerifyBkpSet.Location.Y);
                pictVerifyLock.Location = new Point(pictVerifyBkpSet.Right + 5, pictVerifyLock.Location.Y);

                //fail percentage
                UpDnFailPerc.Location = new Point(chkFailPerc.Right + 5, UpDnFailPerc.Location.Y);
                // Same chaining as the verification row: checkbox, counter, label, help icon, then
                // lock icon, each 5 pixels after the previous one.
                lblFailPerc.Location = new Point(UpDnFailPerc.Right + 5, lblFailPerc.Location.Y);
                pictFailPerc.Location = new Point(lblFailPerc.Right + 5, pictFailPerc.Location.Y);
                pictFailPercLock.Location = new Point(pictFailPerc.Right + 5, pictFailPercLock.Location.Y);

                //bkp alert
                UpDnNotify.Location = new Point(chk7DaysAlert.Right + 5, UpDnNotify.Location.Y);
                // The alert row starts from chk7DaysAlert, so a longer localized checkbox text
                // pushes the counter, message and icons to the right.
                lblAlertMsg.Location = new Point(UpDnNotify.Right + 5, lblAlertMsg.Location.Y);
                pictAlert7days.Location = new Point(lblAlertMsg.Right + 5, pictAlert7days.Location.Y);
                pictAlertDis.Location = new Point(pictAlert7days.Right + 5, pictAlertDis.Location.Y);

                //automatic update
                pictEnableAutoUpdate.Location = new Point(chkEnableAutoUpdate.Right + 5, pictEnableAutoUpdate.Location.Y);
                // Checkbox rows without a counter only place their help icon and then their lock
                // or disabled icon after the checkbox.
                pictUpdateDis.Location = new Point(pictEnableAutoUpdate.Right + 5, pictUpdateDis.Location.Y);

                //chkIgnoreErrors
                pictIgnoreErrorsHelp.Location = new Point(chkIgnoreErrors.Right + 5, pictIgnoreErrorsHelp.Location.Y);
                pictIgnoreErrorsDis.Location = new Point(pictIgnoreErrorsHelp.Right + 5, pictIgnoreErrorsDis.Location.Y);

                //chkRestoreDest
                pictRestoreHelp.Location = new Point(chkRestoreDest.Right + 5, pictRestoreHelp.Location.Y);
                pictRestoreDis.Location = new Point(pictRestoreHelp.Right + 5, pictRestoreDis.Location.Y);

                //chkshutdown
                pictShutDownDis.Location = new Point(chkshutdown.Right + 5, pictShutDownDis.Location.Y);

                //chkSleepMode
                pictSleepModeHelp.Location = new Point(chkSleepMode.Right + 5, pictSleepModeHelp.Location.Y);
                pictSleepModDis.Location = new Point(pictSleepModeHelp.Right + 5, pictSleepModDis.Location.Y);

                //chkMultiEngine
                pictMultiEngineHelp.Location = new Point(chkMultiEngine.Right + 5, pictMultiEngineHelp.Location.Y);
                // The multi-engine row ends in picMutliChunksLock, and the multi-profile row below
                // ends in allowCurrentProfLock.
                picMutliChunksLock.Location = new Point(pictMultiEngineHelp.Right + 5, picMutliChunksLock.Location.Y);

                //chkMultiProfile
                pictMultiProfileHelp.Location = new Point(chkMultiProfile.Right + 5, pictMultiProfileHelp.Location.Y);
                allowCurrentProfLock.Location = new Point(pictMultiProfileHelp.Right + 5, allowCurrentProfLock.Location.Y);
            }
            catch
            {
            }
        }

        /// <summary>
        /// With revert false, the pending DEDUPCHECKED value is written to the user's server ini
        /// and copied into the initial settings, then the user info update is sent over TCP and to
        /// UtilDedup. With revert true, the checkbox and the pending value are both flipped.
        /// </summary>
        internal void Revertdedupchk(bool revert)
        {
            // The TCP message and the UtilDedup update run on the commit path even when no
            // DEDUPCHECKED value is pending.
            if (!revert)
            {
                if (BriveDorServerIniValues.ContainsKey("DEDUPCHECKED"))
                {
                    objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\" + g_strUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "DEDUPCHECKED", BriveDorServerIniValues["DEDUPCHECKED"]);
                    // The initial-settings copy is updated only if the key is already there, so
                    // after a commit the stored value counts as the starting value.
                    if (BriveDorSettingsInitValues.ContainsKey("DEDUPCHECKED"))
                    {
                        BriveDorSettingsInitValues["DEDUPCHECKED"] = BriveDorServerIniValues["DEDUPCHECKED"];
                    }
                }
                TCPClientWrapper.Instance.SendMessage(new UpdateUsersInfoCommand());
                UtilDedup.Instance.UpdateUsersInfo();
            }
            else
            {
                if (BriveDorServerIniValues.ContainsKey("DEDUPCHECKED"))
                {
                    // Stored "1" maps to the checkbox on and the value flips to "0", and the other
                    // way round. The checkbox and value therefore stay in the inverse relation
                    // LoadPreferences uses, where "0" shows checked.
                    if (BriveDorServerIniValues["DEDUPCHECKED"] == "1")
                    {
                        chkDedupEnable.Checked = true;
                        BriveDorServerIniValues["DEDUPCHECKED"] = "0";
                    }
                    else
                    {
                        chkDedupEnable.Checked = false;
                        BriveDorServerIniValues["DEDUPCHECKED"] = "1";
                    }
                }
            }
        }
        private void fpnl_CDP1_Resize(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Launch runs between the unsubscribe and subscribe calls, so any handlers those calls
        /// detach are not attached while it sets up the controls. After that the remote settings
        /// request is sent for the current profile and the lock settings are applied.
        /// </summary>
        private void GeneralSettingsControl_Load(object sender, EventArgs e)
        {
            UnSubscribeSettingsEvents();
            Launch();
            SubscribeSettingsEvents();
            TCPClientWrapper.Instance.SendMessage(new RemoteManageSettingsCommand(g_strUserName, Util.GetCurrentProfilename(), string.Empty, string.Empty, string.Empty, false));
            UpdatePreferencesLockSettings(prefLockSettings_Instance);
            // Index 0 is selected last, after the lock settings are applied and after the events
            // are attached again.
            ComboVerifySelection.SelectedIndex = 0;
        }

        /// <summary>
        /// this function reads from ini and set the value to controls in general settings
        /// </summary>
        public void LoadPreferences()
        {
            try
            {
                // The flag is cleared both at the normal end and in the catch, so it never stays
                // true after this method returns.
                bfromLoadPreferences = true;
                string readValue = string.Empty;
                string strValue = string.Empty;
                string CDPFreq = string.Empty;
                int iDays;
                pnlKnowMore.Visible = false;

                // Every later per-user read and write builds its folder from this user name, so it
                // must be read before them.
                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref readValue);
                g_strUserName = readValue;

                string install = string.Empty;

                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "Install", ref install);

                if (!string.IsNullOrEmpty(install))
                {
                    // The allow-for-profile panel is shown only when the ini's Install value
                    // matches the current profile name with special characters stripped, ignoring
                    // case. An empty Install value or any other value removes the panel.
                    if (install.ToLowerInvariant() == Util.StripSpecialChars(Util.GetCurrentProfilename()).ToLowerInvariant())
                    {
                        pnlOptions.Controls.Add(flowPanelAllowBriveDorForProfile);
                    }
                    else
                    {
                        pnlOptions.Controls.Remove(flowPanelAllowBriveDorForProfile);
                    }
                }
                else
                {
                    pnlOptions.Controls.Remove(flowPanelAllowBriveDorForProfile);
                }

                // The selection handler is detached while the frequency items are loaded, so
                // filling the combo cannot run cmbCDPFreq_SelectedIndexChanged. It is attached
                // again right after.
                cmbCDPFreq.SelectedIndexChanged -= new EventHandler(cmbCDPFreq_SelectedIndexChanged);

                LoadCDPFrequencyComboItems();

                cmbCDPFreq.SelectedIndexChanged += new EventHandler(cmbCDPFreq_SelectedIndexChanged);
                
                readValue = string.Empty;
                // The open-file path is a file read from the user's folder, not an ini key.
                // Util.StripNull cleans it before it is shown.
                objUtil.Read_File(GlobalOp.sAppPath + IBCOMMON + "\\" + g_strUserName + "\\", OPENFILEPATH, ref readValue);
                txtVSStemppath.Text = Util.StripNull(readValue, false);

                // A blank path falls back to the application path.
                if (txtVSStemppath.Text.Trim() == "")
                {
                    txtVSStemppath.Text = GlobalOp.sAppPath;
                }
                else
                {
                    // A stored path equal to the local application data folder plus strPortable
                    // without spaces is also replaced with the application path. The comparison
                    // ignores case and trailing backslashes.
                    if (txtVSStemppath.Text.Trim().TrimEnd('\\').ToLowerInvariant() == (Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\" + strPortable.Replace(" ", string.Empty).Trim()).ToLowerInvariant())
                    {
                        txtVSStemppath.Text = GlobalOp.sAppPath;
                    }
                }
                AddToBriveDorInitialSettings("OPENFILEPATH", txtVSStemppath.Text);

                readValue = string.Empty;
                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "CDPCHECKED", ref readValue);

                // CDP is shown on only when CDPCHECKED is "1" and the user is not an rsync user,
                // so an rsync user always sees it off whatever the ini says.
                if (readValue.Trim() == "1" && Client.Utility.UserDetails.GetUserDetailsObj().bIsRsyncUser == false)
                {
                    chkCDP.Checked = true;
                    Lbl_CDP_OnOff.Text = "ON";

                    string strOutString = string.Empty;
                    objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "CDPFREQ", ref strOutString);
                    // A missing frequency is filled with the localized real-time string and
                    // written back to the shared ini, so later loads find a value.
                    if(string.IsNullOrEmpty(strOutString))
                    {
                        strOutString = LocalizationUtility.GetLocalizationString("CMB_FREQ_ITEM_REALTIME");
                        objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "CDPFREQ", strOutString);
                    }
                    
                    // Looks up the entry whose value matches the stored frequency, ignoring case.
                    // The combo then shows that entry's key as its text.
                    var item = dictCDPFrequencyItems.FirstOrDefault(i => string.Compare(i.Value, strOutString, true) == 0);

                    string keyName = item.Key;
                  
                    if(!string.IsNullOrEmpty(strOutString))
                    {
                        cmbCDPFreq.SelectedIndex = -1;
                    }

                    // The index is cleared before the text is set, so the combo does not keep
                    // showing a selection from before the load.
                    cmbCDPFreq.Text = keyName;                    

                    cmbCDPFreq.Enabled = lblCDPFreq.Enabled = true;

                    // The stored frequency string, not the displayed key, is what goes into the
                    // initial settings.
                    AddToBriveDorInitialSettings("CDPFREQ", strOutString);
                }
                else
                {
                    chkCDP.Checked = false;
                    Lbl_CDP_OnOff.Text = "OFF";
                    cmbCDPFreq.Enabled = false;
                    // When CDP is off, the combo shows the localized real-time text, but both
                    // dictionaries get the fixed string "Real-time".
                    cmbCDPFreq.Text = LocalizationUtility.GetLocalizationString("CMB_FREQ_ITEM_REALTIME");
                    AddToBriveDorIniDict("CDPFREQ", "Real-time");
                    AddToBriveDorInitialSettings("CDPFREQ", "Real-time");
                }

                readValue = string.Empty;
                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "USEVSS", ref readValue);

                // USEVSS defaults to on: a missing value counts as "1". The temp path box and its
                // button are enabled only while it is on.
                if (string.IsNullOrEmpty(readValue) || readValue == "1")
                {
                    chkVSSforOPenfiles.Checked = true;
                    Lbl_OpenFiles_OnOff.Text = "ON";
                    txtVSStemppath.Enabled = true;
                    btnVSStemppath.Enabled = true;
                    AddToBriveDorInitialSettings("USEVSS", "1");
                }
                else
                {
                    chkVSSforOPenfiles.Checked = false;
                    Lbl_OpenFiles_OnOff.Text = "OFF";
                    txtVSStemppath.Enabled = false;
                    btnVSStemppath.Enabled = false;
                    AddToBriveDorInitialSettings("USEVSS", "0");
                }

                readValue = string.Empty;
                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\" + g_strUserName.Trim() + "\\", IBWINSERVERINI, ELMERAIDRIVE, "SchAlert", ref readValue);

                // A missing SchAlert is written back as "1" to the user's server ini, so the alert
                // starts on by default.
                if (string.IsNullOrEmpty(readValue))
                {
                    objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\" + g_strUserName.Trim() + "\\", IBWINSERVERINI, ELMERAIDRIVE, "SchAlert", "1");
                    chk7DaysAlert.Checked = true;
                }
                else if (readValue.Trim() == "1")
                {
                    chk7DaysAlert.Checked = true;
                }
                else
                {
                    chk7DaysAlert.Checked = false;
                }
                AddToBriveDorInitialSettings("SchAlert", chk7DaysAlert.Checked ? "1" : "0");
                // The day counter is editable only while the alert is checked and the schedule
                // failure alert is not locked.
                UpDnNotify.Enabled = (chk7DaysAlert.Checked && (!prefLockSettings_Instance.IsSchBkpFailureAlertLocked));

                readValue = string.Empty;
                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\" + g_strUserName.Trim() + "\\", IBWINSERVERINI, ELMERAIDRIVE, "NoofDays", ref readValue);
                // NoofDays is parsed as an unsigned 16-bit number. A non-numeric or negative value
                // throws here, the outer catch traces it and clears the flag, and the rest of the
                // load is skipped.
                if (readValue == "") iDays = 0;
                else iDays = Convert.ToUInt16(readValue);

                // The value is clamped to 1 to 30: e.g. "7" gives 7, "45" gives 30, and an empty
                // value becomes 0 and so gives 1. The clamped value, not the raw one, is recorded.
                if (iDays > 0 && iDays <= 30)
                    UpDnNotify.Value = iDays;
                else if (iDays > 30)
                    UpDnNotify.Value = 30;
                else if (iDays < 1)
                    UpDnNotify.Value = 1;
                AddToBriveDorInitialSettings("NoofDays", UpDnNotify.Value.ToString());

                readValue = string.Empty;
                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\" + g_strUserName.Trim() + "\\",
                    IBWINSERVERINI, ELMERAIDRIVE, "FailPercentValue", ref readValue);
                if (string.IsNullOrEmpty(readValue)) iDays = 0;
                else iDays = Convert.ToUInt16(readValue);
                // Fail percentage is kept between 1 and 10: "12" gives 10, and empty or "0" falls
                // back to 5.
                if (iDays > 0 && iDays <= 10)
                    UpDnFailPerc.Value = iDays;
                else if (iDays > 10)
                    UpDnFailPerc.Value = 10;
                else
                    UpDnFailPerc.Value = 5;
                // The default of 5 is written back only when the stored value was missing or zero,
                // so a stored out-of-range value like 12 stays on disk as it is.
                if (iDays == 0)
                {
                    objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\" + g_strUserName.Trim() + "\\", IBWINSERVERINI, ELMERAIDRIVE, "FailPercentValue", UpDnFailPerc.Value.ToString());
                }
                AddToBriveDorInitialSettings("FailPercentValue", UpDnFailPerc.Value.ToString());

                readValue = string.Empty;
                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\" + g_strUserName.Trim() + "\\",
                    IBWINSERVERINI, ELMERAIDRIVE, "FailPercentValueForMissing", ref readValue);
                if (string.IsNullOrEmpty(readValue)) iDays = 0;
                else iDays = Convert.ToUInt16(readValue);

                readValue = string.Empty;
                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\" + g_strUserName.Trim() + "\\",
                    IBWINSERVERINI, ELMERAIDRIVE, "ISDDENABLEDACCOUNT", ref readValue);
                // The dedup controls apply only to accounts with ISDDENABLEDACCOUNT set to "1".
                // Other accounts get the optimize-CPU option hidden and the checkbox checked, with
                // nothing recorded for DEDUPCHECKED.
                if (readValue.Trim() == "1")
                {
                    MakeOptimizeCPUVisible(true);

                    objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\" + g_strUserName.Trim() + "\\",
            IBWINSERVERINI, ELMERAIDRIVE, "DEDUPCHECKED", ref readValue);
                    // The checkbox is the inverse of the stored DEDUPCHECKED: missing or "1" shows
                    // unchecked and records "1", and any other value shows checked and records
                    // "0".
                    if (string.IsNullOrEmpty(readValue))
                    {
                        chkDedupEnable.Checked = false;
                        AddToBriveDorInitialSettings("DEDUPCHECKED", "1");
                    }
                    else if (readValue.Trim() == "1")
                    {
                        chkDedupEnable.Checked = false;
                        AddToBriveDorInitialSettings("DEDUPCHECKED", "1");
                    }
                    else
                    {
                        chkDedupEnable.Checked = true;
                        AddToBriveDorInitialSettings("DEDUPCHECKED", "0");
                    }
                }
                else
                {
                    MakeOptimizeCPUVisible(false);
                    chkDedupEnable.Checked = true;
                }

                string isNetworkResourceOptimised = string.Empty;
                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "ISNETWORKRESOURCEOPTIMISED", ref isNetworkResourceOptimised);
                // Network optimisation, shutdown after backup and restore relocation are on only
                // when their value is exactly "1". A missing value counts as off.
                if (isNetworkResourceOptimised.Trim() == "1")
                {
                    chkoptintwrk.Checked = true;
                    AddToBriveDorInitialSettings("ISNETWORKRESOURCEOPTIMISED", "1");
                }
                else
                {
                    chkoptintwrk.Checked = false;
                    AddToBriveDorInitialSettings("ISNETWORKRESOURCEOPTIMISED", "0");
                }


                // shutdown after backup
                readValue = string.Empty;
                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "SHUTDOWN", ref readValue);

                if (readValue.Trim() == "1")
                {
                    chkshutdown.Checked = true;
                    AddToBriveDorInitialSettings("SHUTDOWN", "1");
                }
                else
                {
                    chkshutdown.Checked = false;
                    AddToBriveDorInitialSettings("SHUTDOWN", "0");
                }


                // restore relocation
                readValue = string.Empty;
                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "RESTORELOC", ref readValue);

                if (readValue.Trim() == "1")
                {
                    chkRestoreDest.Checked = true;
                    AddToBriveDorInitialSettings("RESTORELOC", "1");
                }
                else
                {
                    chkRestoreDest.Checked = false;
                    AddToBriveDorInitialSettings("RESTORELOC", "0");
                }

                //IGNORE ACCESS DENIED FILES OPTION
                readValue = string.Empty;
                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "IGNOREPROTECTIONERRORS", ref readValue);

                // Ignoring protection errors defaults to on: a missing value or "1" checks it.
                if (string.IsNullOrEmpty(readValue) || readValue.Trim() == "1")
                {
                    chkIgnoreErrors.Checked = true;
                    AddToBriveDorInitialSettings("IGNOREPROTECTIONERRORS", "1");
                }
                else
                {
                    chkIgnoreErrors.Checked = false;
                    AddToBriveDorInitialSettings("IGNOREPROTECTIONERRORS", "0");
                }

                //MULTIENGINE FOR BACKUP FILES
                readValue = string.Empty;
                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "MULTIENGINE", ref readValue);

                // Multi-engine is on unless the value is exactly "0", so a missing value also
                // turns it on.
                if (readValue.Trim() == "0")
                {
                    chkMultiEngine.Checked = false;
                    AddToBriveDorInitialSettings("MULTIENGINE", "0");
                }
                else
                {
                    chkMultiEngine.Checked = true;
                    AddToBriveDorInitialSettings("MULTIENGINE", "1");
                }

                // slpeep mode
                readValue = string.Empty;
                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "SLEEPMODE", ref readValue);

                // Sleep mode defaults to on. While it is on, the don't-sleep box is forced checked
                // and disabled, and SLEEPMODEATBACKUP is written as "1" on each load.
                if (string.IsNullOrEmpty(readValue) || readValue.Trim() == "1")
                {
                    chkSleepMode.Checked = true;
                    AddToBriveDorInitialSettings("SLEEPMODE", "1");
                    checkBoxdntslp.Checked = true;
                    checkBoxdntslp.Enabled = false;
                    objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "SLEEPMODEATBACKUP", "1");
                }
                else
                {
                    chkSleepMode.Checked = false;
                    checkBoxdntslp.Enabled = true;
                    AddToBriveDorInitialSettings("SLEEPMODE", "0");
                }
                readValue = string.Empty;
                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "ConsiderBatteryLevel", ref readValue);
                // With the battery option set to "1", the Power value is parsed into the counter,
                // and text that does not parse gives 0.
                if (readValue == "1")
                {
                    checkBoxpowerstat.Checked = true;
                    string percent = "";
                    objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "Power", ref percent);
                    int per = 0;
                    int.TryParse(percent, out per);
                    numericUpDownPower.Value = per;
                }
                else
                {
                    // A missing battery setting is written back as "0" with an empty Power, and
                    // the counter starts at 20. Any other value besides "1" leaves the checkbox
                    // and counter unchanged.
                    if (string.IsNullOrEmpty(readValue))
                    {
                        objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "ConsiderBatteryLevel", "0");
                        objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "Power", "");
                        checkBoxpowerstat.Checked = false;
                        numericUpDownPower.Value = 20;
                    }
                }
                readValue = string.Empty;
                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "SingleProfile", ref readValue);
                if (!string.IsNullOrEmpty(readValue))
                {

                    // SingleProfile holds profile names joined by "<<". For example "Home<<Work<<"
                    // splits into Home and Work, and the empty trailing piece is dropped.
                    var multiProfNames = readValue.Split(new string[] { "<<" }, StringSplitOptions.RemoveEmptyEntries);

                    if (multiProfNames.Count() > 0)
                    { 
                        // The checkbox is on when any listed name matches the current profile name
                        // with special characters stripped, ignoring case. A value made only of
                        // separators yields no names and leaves the checkbox untouched.
                        if (multiProfNames.Any(k => k.ToLowerInvariant() == Util.StripSpecialChars(Util.GetCurrentProfilename()).ToLowerInvariant()))
                        {
                            chkMultiProfile.Checked = true;
                            AddToBriveDorInitialSettings("MultiProfile", "1");
                        }
                        else
                        {
                            chkMultiProfile.Checked = false;
                            AddToBriveDorInitialSettings("MultiProfile", "0");
                        }
                    }

                }
                else
                {
                    chkMultiProfile.Checked = false;
                    AddToBriveDorInitialSettings("MultiProfile", "0");
                }

                //auto update


                string updateExists = string.Empty;
                string autoUpdateDisableDate = string.Empty;

                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "AutoUpdateDate", ref autoUpdateDisableDate);

                // AutoUpdateDate "-1" turns auto update off and is consumed: the date is cleared
                // and AutoUpdateStatus is written as "0", so later loads go by the status alone.
                if (!string.IsNullOrEmpty(autoUpdateDisableDate) && autoUpdateDisableDate == "-1")
                {
                    chkEnableAutoUpdate.Checked = false;
                    objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "AutoUpdateDate", string.Empty);
                    objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "AutoUpdateStatus", "0");
                }
                else
                {
                    updateExists = string.Empty;
                    objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "AutoUpdateStatus", ref updateExists);

                    // Otherwise auto update defaults to on when the status is missing, and is on
                    // only for "1" when a status is present.
                    if (string.IsNullOrEmpty(updateExists))
                    {
                        chkEnableAutoUpdate.Checked = true;
                    }
                    else
                    {
                        chkEnableAutoUpdate.Checked = (updateExists == "1" ? true : false);
                    }
                }

                AddToBriveDorInitialSettings("AutoUpdateStatus", (chkEnableAutoUpdate.Checked == true) ? "1" : "0");

                // The checkbox text is formatted with the product name and current profile name.
                // The help icon is then moved to 4 pixels past the checkbox's right edge.
                chkMultiProfile.Text = string.Format(LocalizationUtility.GetLocalizedMessage("CHKMULTIPROFILE"), Util.ProductName, Util.StripSpecialChars(Util.GetCurrentProfilename()));
                pictMultiProfileHelp.Left = chkMultiProfile.Right + 4;


                readValue = string.Empty;
                updateExists = string.Empty;
                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "IsNewCygWin", ref readValue);
                objUtil.ReadUserProfile(GlobalOp.sAppPath + "IBCOMMON\\", IBWINIDRIVEINI, ELMERAIDRIVE, "ISNEWOPENFILEBACKUP", ref updateExists);
                // The cache path is hidden only when IsNewCygWin is "1" and ISNEWOPENFILEBACKUP is
                // anything but "0", so a missing ISNEWOPENFILEBACKUP also hides it.
                if (readValue == "1" && updateExists != "0")
                {
                    HideCachePath(true);
                }
                else
                {
                    HideCachePath(false);
                }

                //for verification
                if (UtilDedup.Instance.IsDedupServer)
                {
                    // After the verify settings load, the three change handlers are called with
                    // null arguments so the controls that depend on the loaded values are updated
                    // without user input.
                    LoadVerifySelectionSettings();
                    ComboVerifySelection_SelectedIndexChanged(null, null);
                    UpDownVerifySelection_ValueChanged(null, null);
                    DTPickerVerifySelection_ValueChanged(null, null);

                    ComboVerifySelection.Text = "Daily";

                    chkCDP.Visible = fpnl_CDP2.Visible = false;
                    fpnl_VerifySelection.Visible = true;
                    fpnlStartAutoBkp.Hide();
                    fpnl_CDP2.Visible = chkCDP.Visible = true;

                    //For auto backup
                    readValue = string.Empty;
                    // The auto-backup interval starts at 1 minute and stays 1 when
                    // AUTO_BKP_INTERVAL is missing. A non-numeric value throws in Convert.ToInt32
                    // and ends the load through the catch.
                    decimal iMins = 1;
                    objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\" + g_strUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "AUTO_BKP_ENABLED", ref readValue);
                    // A missing or "1" AUTO_BKP_ENABLED checks the box. When it was missing, the
                    // server profile gets "0" and an interval of "15".
                    if (string.IsNullOrEmpty(readValue) || readValue == "1")
                    {
                        chkStartAutoBkp.Checked = true;
                        AddToBriveDorInitialSettings("AUTO_BKP_ENABLED", readValue == "1" ? "1" : "0");
                        if (string.IsNullOrEmpty(readValue))
                        {
                            objUtil.WriteUserServerProfile("AUTO_BKP_ENABLED", "0", g_strUserName);
                            objUtil.WriteUserServerProfile("AUTO_BKP_INTERVAL", "15", g_strUserName);
                        }
                    }
                    else
                    {
                        AddToBriveDorInitialSettings("AUTO_BKP_ENABLED", "0");
                        chkStartAutoBkp.Checked = false;
                    }
                    // The minutes counter is editable only while automatic backup is checked.
                    UpDnStartAutoBkpInMinutes.Enabled = chkStartAutoBkp.Checked;

                    readValue = string.Empty;
                    objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\" + g_strUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "AUTO_BKP_INTERVAL", ref readValue);
                    if (!string.IsNullOrEmpty(readValue))
                        iMins = Convert.ToInt32(readValue);
                    UpDnStartAutoBkpInMinutes.Value = iMins;
                    AddToBriveDorInitialSettings("AUTO_BKP_INTERVAL", iMins.ToString());
                }
                else
                {
                    // Servers without dedup hide both the auto-backup and the verification panels
                    // and show the CDP panel and checkbox.
                    fpnlStartAutoBkp.Hide();
                    fpnl_CDP2.Visible = chkCDP.Visible = true;
                    fpnlStartAutoBkp.Visible = fpnl_VerifySelection.Visible = false;
                }
                
                // Runs after every setting above is loaded and before the flag is cleared, so it
                // sees the final checkbox states.
                EnableDisableCDP(false, g_strUserName);
                pnlKnowMore.Visible = false;
                bfromLoadPreferences = false;
            }
            catch (Exception ex)
            {
                //error load preferences in general settings
                objUtil.Write_Trace("Error in GeneralSettingsControl.LoadPreferences: " + ex);
                bfromLoadPreferences = false;
            }
        }

        /// <summary>
        /// Hide & Show Cache path based on NEWCYGWIN Flag
        /// </summary>
        private void HideCachePath(bool isnewcygwin)
        {
            // Showing the cache path row makes the open-file panel 89 pixels high, and hiding it
            // shrinks the panel to 51, so the rows below move up or down with it.
            if (isnewcygwin)
            {
                flowLayoutPanel14.Visible = false;
                pnlOpenFile.Height = 51;
            }
            else
            {
                flowLayoutPanel14.Visible = true;
                pnlOpenFile.Height = 89;
            }
        }

        #endregion Functions

    }
}
