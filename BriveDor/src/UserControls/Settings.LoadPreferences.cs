/*
 * Reads saved preferences from INI-style profile files under the application's common folder and
 * applies them to the settings control's checkboxes, sliders, up-down boxes and panels. As it
 * goes, it records each starting value through AddToBriveDorInitialSettings, and for some missing
 * keys it writes a default back. LoadPreferences reads the user name first because several later
 * paths use it as a folder name: the open-file path, the per-user server INI and the computer-name
 * lookup. The helper methods do three separate jobs: one adds or removes the encryption panel for
 * rsync users, one copies an encryption file to a new name, and one rebuilds the three exclusion
 * dictionaries from the list views. Errors are caught inside each method. LoadPreferences traces
 * them, the copy helper returns false and the rest ignore them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using GarviNix.Utility;
using BriveDor;
using System.IO;
using System.Windows.Forms.VisualStyles;
using UserControls.Message;
using Client.Utility;
using UserControls.Utility;


using JComponents.UITools.ExtendedControls;


namespace UserControls
{
    public partial class Settings : UserControl
    {
        /// <summary>
        /// The whole body is one try block, so the first exception stops loading. For example,
        /// Convert.ToUInt16 on a non-numeric or negative INI value skips every setting after it,
        /// and those controls keep whatever values they already had.
        /// </summary>
        private void LoadPreferences()
        {
            try
            {
                // sOutputString is filled with the user name below and then reused as the per-user
                // folder name, so it must not be reassigned before the last server-INI read.
                string sReadOutput = string.Empty;
                string sOutputString = string.Empty;
                string strTemp = string.Empty;
                int uReturn = 0;

                txtMapPassword.UseSystemPasswordChar = true;

                pnlKnowMore.Visible = false;
                // Reads UserName from the ELMERAIDRIVE section of the shared INI. The later
                // per-user reads build their folder from this value.
                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref sOutputString);
                g_strUserName = sOutputString;



                string installtype = string.Empty;
                // The allow-for-profile panel stays in pnlOptions only when the Install key
                // matches the current profile name after special characters are stripped, ignoring
                // case. For example, Install "Work" and profile "work" keep the panel. A missing
                // key or a different name removes it.
                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "Install", ref installtype);

                if (!string.IsNullOrEmpty(installtype))
                {


                    string profileinstall = installtype.ToLowerInvariant();
                    string strCompare = Util.StripSpecialChars(Util.GetCurrentProfilename()).ToLowerInvariant();

                    if (profileinstall == strCompare)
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

                // The frequency handler is detached only while the combo items are loaded. It is
                // attached again before SelectedIndex and Text are set further down, so those
                // later changes do raise it.
                cmbCDPFreq.SelectedIndexChanged -= cmbCDPFreq_SelectedIndexChanged;

                LoadCDPFrequencyComboItems();

                // The computer-name box is filled from a lookup on the user name read above.
                txtMPCName.Text = objUtil.GetCompName(sOutputString);
                cmbCDPFreq.SelectedIndexChanged += cmbCDPFreq_SelectedIndexChanged;
                strTemp = string.Empty;
                // The open-file temp path is read from a file in the user's folder. StripNull then
                // removes null characters from the raw content before it is shown.
                objUtil.Read_File(GlobalOp.sAppPath + IBCOMMON + "\\" + sOutputString + "\\", OPENFILEPATH, ref strTemp);
                this.txtVSStemppath.Text = Util.StripNull(strTemp);
                // An empty or blank stored path falls back to the application path.
                if (this.txtVSStemppath.Text.Trim() == "")
                {
                    this.txtVSStemppath.Text = GlobalOp.sAppPath;
                }
                else if (this.txtVSStemppath.Text.Trim().TrimEnd('\\').ToLowerInvariant() == (Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\" + strPortable.Replace(" ", string.Empty).Trim()).ToLowerInvariant())
                {
                    // A stored path equal to LocalApplicationData plus strPortable with its spaces
                    // removed is also replaced by the application path. The comparison ignores
                    // case and a trailing backslash, so if strPortable were "A B", a stored
                    // "...\Local\AB\" would match.
                    this.txtVSStemppath.Text = GlobalOp.sAppPath;
                }

                // AddToBriveDorInitialSettings records each starting value, so later code can
                // compare the current values against them.
                AddToBriveDorInitialSettings("OPENFILEPATH", txtVSStemppath.Text);
                // The computer name is recorded trimmed, so leading or trailing spaces in the box
                // do not count as a later change.
                AddToBriveDorInitialSettings("MPCNAME", txtMPCName.Text.Trim());
                strTemp = string.Empty;
                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "CDPCHECKED", ref strTemp);

                // CDP is shown as on only when CDPCHECKED is exactly "1" after trimming and the
                // user is not an rsync user. Rsync users always take the else branch, whatever the
                // key holds.
                if (strTemp.Trim() == "1" && !UserDetails.GetUserDetailsObj().bIsRsyncUser)
                {
                    this.chkCDP.Checked = true;
                    string strOutString = string.Empty;
                    objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "CDPFREQ", ref strOutString);

                    // A missing CDPFREQ gets the localized real-time title, which is also written
                    // back to the INI as the stored value.
                    if (String.IsNullOrEmpty(strOutString))
                    {
                        strOutString = LocalizationUtility.GetLocalizationString("CMB_FREQ_ITEM_REALTIME");
                        objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "CDPFREQ", strOutString);
                    }
                    /// 1. Find the selected CDP freq title from dictionary with the old CDPFREQ title retrived from db.
                    /// 2. Synchronize the retrieved CDPFREQ title with the new dictionary item titles which is localized for display.
                    /// 3. Set the selected CDPFREQ Combobox item to display in the new format. 

                    KeyValuePair<string, string> oItem = dictCDPFrequencyItems.FirstOrDefault(item => string.Compare(item.Value, strOutString, true) == 0);

                    // Finds the pair whose Value equals the stored frequency, ignoring case, and
                    // takes its Key as the display title. When nothing matches, FirstOrDefault
                    // returns the default pair, so the title is null and the combo text is set to
                    // null.
                    string sCDPFreqItemTitle = oItem.Key;

                    if (String.IsNullOrEmpty(strOutString))
                    {
                        /// Do Nothing
                        /// Dont set the value to -1 which is default
                    }
                    else
                    {
                        // The selection is cleared before Text is assigned, so the combo shows the
                        // mapped title rather than keeping a previously selected index.
                        cmbCDPFreq.SelectedIndex = -1;
                    }

                    cmbCDPFreq.Text = sCDPFreqItemTitle;
                    
                    cmbCDPFreq.Enabled = true;
                    lblCDPFreq.Enabled = true;
                    // The initial setting records the stored value, not the localized display
                    // title.
                    AddToBriveDorInitialSettings("CDPFREQ", strOutString);
                }
                else 
                {
                    this.chkCDP.Checked = false;
                    this.cmbCDPFreq.Enabled = false;
                    // With CDP off, the combo shows the localized real-time title, but the literal
                    // "Real-time" is what goes into both the INI dictionary and the initial
                    // settings.
                    this.cmbCDPFreq.Text = LocalizationUtility.GetLocalizationString("CMB_FREQ_ITEM_REALTIME");
                    
                    AddToBriveDorIniDict("CDPFREQ", "Real-time");
                    AddToBriveDorInitialSettings("CDPFREQ", "Real-time");
                    
                }
                strTemp = string.Empty;
                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "USEVSS", ref strTemp);
                // USEVSS defaults to on when missing. The temp path box and its browse button are
                // enabled only while VSS is on.
                if (string.IsNullOrEmpty(strTemp) || strTemp == "1")
                {
                    this.chkVSSforOPenfiles.Checked = true;
                    this.txtVSStemppath.Enabled = true;
                    this.btnVSStemppath.Enabled = true;
                    AddToBriveDorInitialSettings("USEVSS", "1");
                }
                else
                {
                    this.chkVSSforOPenfiles.Checked = false;
                    this.txtVSStemppath.Enabled = false;
                    this.btnVSStemppath.Enabled = false;
                    AddToBriveDorInitialSettings("USEVSS", "0");
                }
                // SchAlert is written as "1" to the per-user server INI on every load, and
                // recorded as "1" to match.
                objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\" + sOutputString.Trim() + "\\", IBWINSERVERINI, ELMERAIDRIVE, "SchAlert", "1");
                AddToBriveDorInitialSettings("SchAlert", "1");
                sReadOutput = string.Empty;
                // NoofDays is clamped to 1..30. For example, "45" becomes 30, "12" stays 12, and a
                // missing key becomes 0, which shows as 1. The stored value is not rewritten in
                // any of these cases.
                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\" + sOutputString.Trim() + "\\", IBWINSERVERINI, ELMERAIDRIVE, "NoofDays", ref sReadOutput);
                if (sReadOutput == "")
                {
                    uReturn = 0;
                }
                else
                {
                    uReturn = Convert.ToUInt16(sReadOutput);
                }
                if (uReturn > 0 && uReturn <= 30)
                {
                    UpDnNotify.Value = uReturn;
                }
                else if (uReturn > 30)
                {
                    UpDnNotify.Value = 30;
                }
                else if (uReturn < 1)
                {
                    UpDnNotify.Value = 1;
                }

                // chk7DaysAlert is not set in this method, so its current state decides this. The
                // day count is editable only when that box is checked and the failure-alert
                // setting is not locked.
                if (chk7DaysAlert.Checked == true)
                {
                    if (!prefLockSettings_Instance.IsSchBkpFailureAlertLocked)
                    {
                        UpDnNotify.Enabled = true;
                    }
                    else
                    {
                        UpDnNotify.Enabled = false;
                    }
                }
                else
                {
                    UpDnNotify.Enabled = false;
                }

                AddToBriveDorInitialSettings("NoofDays", UpDnNotify.Value.ToString());
                sReadOutput = string.Empty;
                // FailPercentValue keeps 1..10, caps anything above 10 at 10, and shows 5 for a
                // missing value or 0.
                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\" + sOutputString.Trim() + "\\", IBWINSERVERINI, ELMERAIDRIVE, "FailPercentValue", ref sReadOutput);
                if (string.IsNullOrEmpty(sReadOutput))
                {
                    uReturn = 0;
                }
                else
                {
                    uReturn = Convert.ToUInt16(sReadOutput);
                }
                if (uReturn > 0 && uReturn <= 10)
                {
                    UpDnFailPerc.Value = uReturn;
                }
                else if (uReturn > 10)
                {
                    UpDnFailPerc.Value = 10;
                }
                else
                {
                    UpDnFailPerc.Value = 5;
                }

                // chkFailPerc is not set here either. Its existing state only enables or disables
                // the percentage box.
                if (chkFailPerc.Checked == true)
                {
                    UpDnFailPerc.Enabled = true;
                }
                else
                {
                    UpDnFailPerc.Enabled = false;
                }

                // When the key was missing or "0", the shown default of 5 is written back to the
                // server INI, so the next load reads 5.
                if (uReturn == 0)
                {
                    objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\" + sOutputString.Trim() + "\\", IBWINSERVERINI, ELMERAIDRIVE, "FailPercentValue", UpDnFailPerc.Value.ToString());
                }
                AddToBriveDorInitialSettings("FailPercentValue", UpDnFailPerc.Value.ToString());

                sReadOutput = string.Empty;
                // FailPercentValueForMissing uses the same rules: 1..10 kept, above 10 capped at
                // 10, and missing or 0 shown as 5 and written back.
                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\" + sOutputString.Trim() + "\\", IBWINSERVERINI, ELMERAIDRIVE, "FailPercentValueForMissing", ref sReadOutput);
                if (string.IsNullOrEmpty(sReadOutput))
                {
                    uReturn = 0;
                }
                else
                {
                    uReturn = Convert.ToUInt16(sReadOutput);
                }
                if (uReturn > 0 && uReturn <= 10)
                {
                    UpDownFailPercentMissing.Value = uReturn;
                }
                else if (uReturn > 10)
                {
                    UpDownFailPercentMissing.Value = 10;
                }
                else
                {
                    UpDownFailPercentMissing.Value = 5;
                }

                if (uReturn == 0)
                {
                    objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\" + sOutputString.Trim() + "\\", IBWINSERVERINI, ELMERAIDRIVE, "FailPercentValueForMissing", UpDownFailPercentMissing.Value.ToString());
                }
                AddToBriveDorInitialSettings("FailPercentValueForMissing", UpDownFailPercentMissing.Value.ToString());


                sReadOutput = string.Empty;
                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\" + sOutputString.Trim() + "\\", IBWINSERVERINI, ELMERAIDRIVE, "FailPercentForMissing", ref sReadOutput);
                // FailPercentForMissing defaults to on when missing. The percentage box is enabled
                // only while the checkbox is on.
                if (string.IsNullOrEmpty(sReadOutput) || sReadOutput.Trim() == "1")
                {
                    chkFailForMissing.Checked = true;
                    UpDownFailPercentMissing.Enabled = true;
                    AddToBriveDorInitialSettings("FailPercentForMissing", "1");
                }
                else
                {
                    chkFailForMissing.Checked = false;
                    UpDownFailPercentMissing.Enabled = false;
                    AddToBriveDorInitialSettings("FailPercentForMissing", "0");
                }




                strTemp = string.Empty;
                // SHUTDOWN is on only for an exact "1" after trimming. A missing or other value
                // means off.
                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "SHUTDOWN", ref strTemp);
                if (strTemp.Trim() == "1")
                {
                    this.chkshutdown.Checked = true;
                    AddToBriveDorInitialSettings("SHUTDOWN", "1");
                }
                else
                {
                    this.chkshutdown.Checked = false;
                    AddToBriveDorInitialSettings("SHUTDOWN", "0");
                }
                strTemp = string.Empty;
                // RESTORELOC follows the same rule: only "1" turns it on.
                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "RESTORELOC", ref strTemp);
                if (strTemp.Trim() == "1")
                {
                    this.chkRestoreDest.Checked = true;
                    AddToBriveDorInitialSettings("RESTORELOC", "1");
                }
                else
                {
                    this.chkRestoreDest.Checked = false;
                    AddToBriveDorInitialSettings("RESTORELOC", "0");
                }

                strTemp = string.Empty;
                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "IGNOREPROTECTIONERRORS", ref strTemp);
                // IGNOREPROTECTIONERRORS defaults to on when missing, unlike SHUTDOWN and
                // RESTORELOC.
                if (string.IsNullOrEmpty(strTemp) || strTemp.Trim() == "1")
                {
                    this.chkIgnoreErrors.Checked = true;
                    AddToBriveDorInitialSettings("IGNOREPROTECTIONERRORS", "1");
                }
                else
                {
                    this.chkIgnoreErrors.Checked = false;
                    AddToBriveDorInitialSettings("IGNOREPROTECTIONERRORS", "0");
                }

                strTemp = string.Empty;
                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "MULTIENGINE", ref strTemp);
                // MULTIENGINE is on unless the value is exactly "0", so a missing key means on.
                if (strTemp.Trim() == "0")
                {
                    this.chkMultiEngine.Checked = false;
                    AddToBriveDorInitialSettings("MULTIENGINE", "0");
                }
                else
                {
                    this.chkMultiEngine.Checked = true;
                    AddToBriveDorInitialSettings("MULTIENGINE", "1");
                }

                strTemp = string.Empty;
                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "SLEEPMODE", ref strTemp);

                // SLEEPMODE defaults to on. While it is on, the don't-sleep box is forced checked
                // and disabled, and SLEEPMODEATBACKUP is written as "1". When it is off, that box
                // is only re-enabled and keeps its checked state.
                if (String.IsNullOrEmpty(strTemp) || strTemp.Trim() == "1")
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


                strTemp = string.Empty;
                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "ConsiderBatteryLevel", ref strTemp);
                // Only "1" loads the battery threshold. A missing key writes ConsiderBatteryLevel
                // "0" and an empty Power, then shows 20. Any other value, such as "0", leaves both
                // controls as they were. No initial setting is recorded for battery in any branch.
                if (strTemp == "1")
                {
                    this.checkBoxpowerstat.Checked = true;
                    string strBatteryLevel = "";
                    objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "Power", ref strBatteryLevel);
                    int iBatteryLevel = 0;
                    // When Power is not an integer, TryParse leaves 0. A value outside the
                    // up-down's Minimum..Maximum makes the Value assignment throw, which ends the
                    // load.
                    int.TryParse(strBatteryLevel, out iBatteryLevel);
                    this.numericUpDownPower.Value = (decimal)iBatteryLevel;
                }
                else if (String.IsNullOrEmpty(strTemp))
                {
                    objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "ConsiderBatteryLevel", "0");
                    objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "Power", "");
                    this.checkBoxpowerstat.Checked = false;
                    this.numericUpDownPower.Value = 20;
                }

                strTemp = string.Empty;
                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "SingleProfile", ref strTemp);

                if (!string.IsNullOrEmpty(strTemp))
                {

                    // SingleProfile holds profile names separated by "<<". For example,
                    // "Home<<Work" becomes ["Home","Work"], and empty pieces are dropped.
                    string[] strProfilenamelist = strTemp.Split(new[] { "<<" }, StringSplitOptions.RemoveEmptyEntries);

                    // A value made only of separators, such as "<<<<", splits to nothing. The
                    // checkbox and its initial setting are then left untouched.
                    if (strProfilenamelist.Count() > 0)
                    {
                        // The box is checked when any listed name equals the current stripped
                        // profile name, with both sides lowercased.
                        if (strProfilenamelist.Any(k => k.ToLowerInvariant() == Util.StripSpecialChars(Util.GetCurrentProfilename()).ToLowerInvariant()))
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


                string sAutoUpdateStatus = string.Empty;

                string sAutoUpdateDate = string.Empty;

                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "AutoUpdateDate", ref sAutoUpdateDate);
                // An AutoUpdateDate of "-1" turns auto update off, clears the date and stores
                // status "0".
                if (!string.IsNullOrEmpty(sAutoUpdateDate) && sAutoUpdateDate == "-1")
                {
                    chkEnableAutoUpdate.Checked = false;
                    objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "AutoUpdateDate", string.Empty);
                    objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "AutoUpdateStatus", "0");
                }
                else
                {
                    objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "AutoUpdateStatus", ref sAutoUpdateStatus);

                    // Otherwise a missing AutoUpdateStatus means on, and any stored value turns it
                    // on only when it is exactly "1".
                    if (string.IsNullOrEmpty(sAutoUpdateStatus))
                    {
                        chkEnableAutoUpdate.Checked = true;
                    }
                    else
                    {
                        chkEnableAutoUpdate.Checked = (sAutoUpdateStatus == "1");
                    }
                }
                AddToBriveDorInitialSettings("AutoUpdateStatus", chkEnableAutoUpdate.Checked == true ? "1" : "0");


                // The checkbox text is set before the help icon is placed, because the icon sits 4
                // pixels right of the checkbox's new Right edge.
                chkMultiProfile.Text = String.Format(LocalizationUtility.GetLocalizedMessage("CHKMULTIPROFILE"), Util.ProductName, Util.StripSpecialChars(Util.GetCurrentProfilename()));
                pictMultiProfileHelp.Left = chkMultiProfile.Right + 4;

                strTemp = string.Empty;
                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "AUTOPAUSECHECK", ref strTemp);
                // A missing AUTOPAUSECHECK is treated as "0" before it is recorded, so the initial
                // setting is never empty.
                if (String.IsNullOrEmpty(strTemp))
                {
                    strTemp = "0";
                }
                AddToBriveDorInitialSettings("AUTOPAUSECHECK", strTemp);
                if (strTemp == "1")
                {
                    this.chkbandwidth.Checked = true;
                    sReadOutput = string.Empty;
                    lblBW1.Text = LocalizationUtility.GetLocalizedMessage("PC_IN_USE");
                    // The auto-pause values are read from the AUTOPAUSE section, not from
                    // ELMERAIDRIVE like the other keys.
                    objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, "AUTOPAUSE", "BANDWIDTH", ref sReadOutput);
                    if (sReadOutput == "")
                    {
                        uReturn = 25;
                    }
                    else
                    {
                        uReturn = Convert.ToUInt16(sReadOutput);
                    }
                    sliderBandwidth.Value = uReturn;
                    sReadOutput = string.Empty;
                    objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, "AUTOPAUSE", "BANDWIDTHPAUSE", ref sReadOutput);
                    if (sReadOutput == "")
                    {
                        uReturn = 100;
                    }
                    else
                    {
                        uReturn = Convert.ToUInt16(sReadOutput);
                    }
                    sliderBandwidth.Value = Convert.ToUInt16(uReturn);
                    AddToBriveDorInitialSettings("BANDWIDTHPAUSE", uReturn.ToString());
                    sReadOutput = string.Empty;
                    // PCNOTINUSE defaults to 100 and drives the pause slider.
                    objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, "AUTOPAUSE", "PCNOTINUSE", ref sReadOutput);
                    if (sReadOutput == "")
                    {
                        uReturn = 100;
                    }
                    else
                    {
                        uReturn = Convert.ToUInt16(sReadOutput);
                    }

                    Sliderpause.Value = Convert.ToUInt16(uReturn);
                    AddToBriveDorInitialSettings("PCNOTINUSE", uReturn.ToString());
                }
                else
                {
                    this.chkbandwidth.Checked = false;
                    // With auto-pause off, the pause slider and its labels are hidden, and the
                    // bandwidth slider shows the throttle value instead.
                    Sliderpause.Visible = false;
                    lblPause.Visible = false;
                    lblBW2.Visible = false;
                    lblBW1.Text = LocalizationUtility.GetLocalizedMessage("THROTTLEVALUE");
                    sReadOutput = string.Empty;
                    // BANDWIDTH defaults to 100 on the slider, but the raw string is what gets
                    // recorded, so a missing key records an empty initial value.
                    objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "BANDWIDTH", ref sReadOutput);
                    if (sReadOutput == "")
                    {
                        uReturn = 100;
                    }
                    else
                    {
                        uReturn = Convert.ToUInt16(sReadOutput);
                    }
                    AddToBriveDorInitialSettings("BANDWIDTH", sReadOutput);
                    sliderBandwidth.Value = uReturn;
                }
                // Both percentage labels are refreshed from the final slider values, including the
                // hidden pause slider.
                lablBandWidth.Text = sliderBandwidth.Value.ToString() + "%";
                lblPause.Text = Sliderpause.Value.ToString() + "%";
                EnableDisableCDP(false,sOutputString);
                pnlKnowMore.Visible = false;
                // The verify-selection handlers are called directly with null sender and arguments
                // to sync their dependent controls, so they must accept nulls. The combo text is
                // then set to "Daily".
                if (GarviNix.Utility.UtilDedup.Instance.IsDedupServer)
                {
                    LoadVerifySelectionSettings();
                    ComboVerifySelection_SelectedIndexChanged(null, null);
                    UpDownVerifySelection_ValueChanged(null, null);
                    DTPickerVerifySelection_ValueChanged(null, null);
                    ComboVerifySelection.Text = "Daily";

                    // The CDP controls are hidden and then shown again. After these lines, CDP and
                    // verify-selection are visible and the auto-backup panel is hidden.
                    chkCDP.Visible = fpnl_CDP2.Visible = false;
                    fpnl_VerifySelection.Visible = true;
                    fpnlStartAutoBkp.Hide();
                    fpnl_CDP2.Visible = chkCDP.Visible = true;

                    sReadOutput = string.Empty;
                    decimal bkpInterval = 1;
                    objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\" + g_strUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "AUTO_BKP_ENABLED", ref sReadOutput);
                    // A missing or "1" AUTO_BKP_ENABLED checks the box. A missing key records "0",
                    // and "0" is written through WriteUserServerProfile along with an interval of
                    // 15.
                    if (string.IsNullOrEmpty(sReadOutput) || sReadOutput == "1")
                    {
                        chkStartAutoBkp.Checked = true;

                        AddToBriveDorInitialSettings("AUTO_BKP_ENABLED", sReadOutput == "1" ? "1" : "0");


                        if (string.IsNullOrEmpty(sReadOutput))
                        {
                            objUtil.WriteUserServerProfile("AUTO_BKP_ENABLED", "0", g_strUserName);

                            /// Default value for Auto bkp interval is set to 15 min
                            objUtil.WriteUserServerProfile("AUTO_BKP_INTERVAL", "15", g_strUserName);
                        }
                    }
                    else
                    {
                        AddToBriveDorInitialSettings("AUTO_BKP_ENABLED", "0");
                        chkStartAutoBkp.Checked = false;
                    }
                    UpDnStartAutoBkpInMinutes.Enabled = chkStartAutoBkp.Checked;

                    sReadOutput = string.Empty;
                    objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\" + g_strUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "AUTO_BKP_INTERVAL", ref sReadOutput);
                    // The interval defaults to 1 when no value is read. Otherwise Convert.ToInt32
                    // parses it, and a non-numeric value throws and ends the load.
                    if (!string.IsNullOrEmpty(sReadOutput))
                    {
                        bkpInterval = Convert.ToInt32(sReadOutput);
                    }

                    // The interval up-down is enabled only while the auto-backup box is checked.
                    UpDnStartAutoBkpInMinutes.Value = bkpInterval;
                    AddToBriveDorInitialSettings("AUTO_BKP_INTERVAL", bkpInterval.ToString());
                }
               else
                {
                    fpnlStartAutoBkp.Hide();
                    fpnl_CDP2.Visible = chkCDP.Visible = true;
                    fpnlStartAutoBkp.Visible = fpnl_VerifySelection.Visible = false;
                }

                // For AppID "4", rsync users lose the multi-engine row. The profile panel moves up
                // into that row's place, 7 pixels above the checkbox's top, and pnlOptions shrinks
                // to end 7 pixels below the panel.
                if(AppID == "4")
                {
                    if (UserDetails.GetUserDetailsObj().bIsRsyncUser)
                    {
                        chkMultiEngine.Visible = false;
                        pictMultiEngineHelp.Visible = false;

                        flowPanelAllowBriveDorForProfile.Top = chkMultiEngine.Top - 7;
                        pnlOptions.Height = flowPanelAllowBriveDorForProfile.Bottom + 7;
                    }
                    else
                    {
                        // For other users, the row and layout are restored only when the checkbox
                        // is hidden, so repeated loads do not keep shifting the panel.
                        if (chkMultiEngine.Visible == false)
                        {
                            chkMultiEngine.Visible = true;
                            pictMultiEngineHelp.Visible = true;

                            flowPanelAllowBriveDorForProfile.Top = chkMultiEngine.Bottom + 5;
                            pnlOptions.Height = flowPanelAllowBriveDorForProfile.Bottom + 7;
                        }
                    }
                }

                //// to load cpu throttle settings 
                string readoutput = "";
                // CPUTHROTTLE is read from the literal "IBCOMMON\\" folder rather than through the
                // IBCOMMON value used everywhere else.
                objUtil.ReadUserProfile(GlobalOp.sAppPath + "IBCOMMON\\", IBWINIDRIVEINI, ELMERAIDRIVE, "CPUTHROTTLE", ref readoutput);


                if (!string.IsNullOrEmpty(readoutput))
                {
                    // A value outside the trackbar's range makes the Value assignment throw, which
                    // is caught below. When the key is missing, the trackbar is left as it is and
                    // "100" is recorded.
                    trackBarCPUThrottle.Value = Convert.ToInt32(readoutput);
                    lblThrottlePercentage.Text = string.Format("{0}", trackBarCPUThrottle.Value) + "%";

                    AddToBriveDorInitialSettings("CPUTHROTTLE", readoutput);

                }
                else
                {
                    AddToBriveDorInitialSettings("CPUTHROTTLE", "100");
                }
                
            }
            catch (Exception ex)
            {
                // Only the message is traced. Settings not yet reached keep their previous control
                // values and have no initial-setting entry from this load.
                objUtil.Write_Trace("Error in Settings.LoadPreferences: " + ex.Message);
            }
        }


        /// <summary>
        /// Description : include/exclude encryption UI for rsync user
        /// solution added to fix that encyption UI should not be visible when user select settings option from systay icon by right click
        /// 
        /// </summary>
        private void RSyscUserSettings()
        {
            try
            {
                // The encryption panel is a child of the outer panel only for rsync users. Any
                // exception from the lookup or the control change is discarded.
                if (UserDetails.GetUserDetailsObj().bIsRsyncUser)
                {
                    fpnl_OuterPanel.Controls.Add(pnlEncryption);
                }
                else
                {
                    fpnl_OuterPanel.Controls.Remove(pnlEncryption);   
                }
            }
            catch (Exception )
            {
            }
        }

        #region ReadOLDEncKeyGenOption


        /// <summary>
        /// this method will read data from old encryption file and will write in new file (exist in active profile) file properly without impacting existing encryption files
        /// </summary>
        private bool ReadEncFromOldFileAndWriteToNewFile(string sFolderPath, string sOldEncFileName, string sNewEncFileName)
        {
            string sEncString = string.Empty;
            try
            {
                // The old file is read from the same folder the new file will be written to.
                objUtil.Read_File(sFolderPath, sOldEncFileName, ref sEncString);
                // An empty or unreadable old file means nothing is written or deleted, and the
                // method still returns true.
                if (!string.IsNullOrEmpty(sEncString))
                {
                    // The new file is written as Unicode, and the old one is deleted only when the
                    // write reports success, so a failed write leaves the old file in place. False
                    // is returned only when an exception occurs.
                    if (objUtil.WriteFile(sFolderPath, sNewEncFileName, sEncString, Encoding.Unicode))
                    {
                        Util.Delete(false, sFolderPath + sOldEncFileName);
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region ExcludeItems

        /// <summary>
        /// Rebuilds three name-to-checked dictionaries from the exclusion list views: full paths,
        /// and partial entries split into files and folders by their image index.
        /// </summary>
        private void ReloadExcludeItems()
        {
            try
            {
                #region Exclude Full Path

                // Clear empties the existing instance before a new dictionary replaces it. A
                // duplicate item Text makes ToDictionary throw, which is swallowed, so the field
                // keeps the cleared instance and the dictionaries after it are not rebuilt.
                dictExcludeItems.Clear();
                dictExcludeItems = (from ListViewItem item in lvwExclFullPath.Items
                                    select item
                                   ).ToDictionary(item => item.Text, item => item.Checked);
                #endregion

                #region Exclude Partial File
                dictPartialExcludeFileItems.Clear();
                // Partial entries with image index 0 are treated as files.
                dictPartialExcludeFileItems = (from ListViewItem item in lvwExclPartPath.Items
                                               where item.ImageIndex == 0
                                               select item
                                                ).ToDictionary(item => item.Text, item => item.Checked);

                #endregion

                #region Exclude Partial Folder
                dictPartialExcludeFolderItems.Clear();
                // Partial entries with image index 1 are treated as folders. Entries with any
                // other index go into neither dictionary.
                dictPartialExcludeFolderItems = (from ListViewItem item in lvwExclPartPath.Items
                                                 where item.ImageIndex == 1
                                                 select item
                                               ).ToDictionary(item => item.Text, item => item.Checked);
                #endregion
            }
            catch 
            {

            }
        }
        #endregion
    }
}
