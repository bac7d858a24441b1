/*
 * Loads the settings screen's state from user profile files through ObjUtil, records it in an
 * initial-settings snapshot, and writes some of it back. The state covers continuous data
 * protection (CDP) and its frequency, language, dedup and optimize options, the verification
 * schedule, failure thresholds, retention and lock flags. Each loader copies what it read into the
 * snapshot via AddToBriveDorInitialSettings; IsCDPSettingsChanged and Revertdedupchk compare
 * against or restore from it, and SaveCDPSettings refreshes it after writing. Missing or
 * out-of-range profile values are replaced by defaults, several of which are written back. Actions
 * that clash with a running backup check OnGoingBackupProcess for "ONLINE" and pass work to the
 * TCP client wrapper or a background thread. Most errors are caught and written to the UI trace
 * rather than raised.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Client;
using Client.Utility;
using GarviNix;
using GarviNix.TCP;
using GarviNix.Utility;
using BriveDor.ViewModels.BaseViewModels;
using BriveDor.ViewModels.Utility;
using BriveDor.ViewModels.ViewModelServices;
using IDUserControlLib.ViewModels.MessageBoxServices;
using IDUserControlLib.ViewModels.Utility;
using Uri = System.Uri;
using Newtonsoft.Json;
using WinForms = System.Windows.Forms;
using Screen = System.Windows.Forms.Screen;
using ApplicationCommands = GarviNix.TCP.ApplicationCommands;

namespace BriveDor.ViewModels.Settings
{
    public partial class SettingsViewModel : BaseViewModel
    {
        #region Network Connection

        /// <summary>
        /// Only ever turns the network verify button on, and only when the selected UNC path is one
        /// of SharePaths; turning it off is left to VerifyConnection_Enable_NetworkDrive.
        /// </summary>
        private void EnableNetworkVerifyConnBtn()
        {
            try
            {
                // FindIndex does an exact, case-sensitive string match, so a path that differs
                // only in case or a trailing slash is treated as absent.
                if (SharePaths.ToList().FindIndex(x => x == SelectedUNCPath) != -1)
                    IsNetworkConnectionVerifyEnabled = true;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in Settings.EnableNetworkVerifyConnBtn: " + ex.Message);
            }
        }

        /// <summary>
        /// Paint handler, so it runs again on every repaint. A drive not found in Drives disables
        /// the verify button at once, while a listed drive is enabled through EnableVerifyConnBtn
        /// only when no reply is pending.
        /// </summary>
        private void VerifyConnection_Enable(object sender, WinForms.PaintEventArgs e)
        {
            try
            {
                if (Drives.ToList().FindIndex(x => x == SelectedDrive) == -1)
                {
                    IsConnectionVerifyEnabled = false;
                    return;
                }
                // While waitingForResponse is set, the button keeps its current state, so a
                // repaint does not re-enable it during a verification.
                if (!waitingForResponse) EnableVerifyConnBtn();
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in Settings.VerifyConnection_Enable: " + ex.Message);
            }
        }

        /// <summary>
        /// Network-share counterpart of VerifyConnection_Enable: checks SelectedUNCPath against
        /// SharePaths and defers to EnableNetworkVerifyConnBtn when no reply is pending.
        /// </summary>
        private void VerifyConnection_Enable_NetworkDrive(object sender, WinForms.PaintEventArgs e)
        {
            try
            {
                if (SharePaths.ToList().FindIndex(x => x == SelectedUNCPath) == -1)
                {
                    IsNetworkConnectionVerifyEnabled = false;
                    return;
                }
                if (!waitingForResponse) EnableNetworkVerifyConnBtn();
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in Settings.VerifyConnection_Enable: " + ex.Message);
            }
        }

        #endregion Network Connection

        #region CDP Settings

        /// <summary>
        /// Fills the frequency combo first because both lookups below need FrequencyCombo and
        /// frequencyWithLanngCombo. It then restores the CDP checkbox and frequency from the
        /// profile and records both in the initial-settings snapshot.
        /// </summary>
        private void LoadCDPSettings()
        {
            try
            {
                LoadFrequencyCombo();
                var data = string.Empty;
                ObjUtil.ReadUserProfile(GlobalOp.sAppPath + "IBCOMMON\\", ClientConstants.IBWINIDRIVEINI, ClientConstants.ELMERAIDRIVE, "CDPCHECKED", ref data);
                // CDP shows as on only when the profile holds "1" after trimming and the user is
                // not an rsync user. Any other value, including an empty one, falls to the else
                // branch with the first frequency selected.
                if (data.Trim() == "1" && !(UserDetails.GetUserDetailsObj().bIsRsyncUser))
                {
                    CDPChecked = true;
                    var outstring = string.Empty;
                    ObjUtil.ReadUserProfile(GlobalOp.sAppPath + "IBCOMMON\\", ClientConstants.IBWINIDRIVEINI, ClientConstants.ELMERAIDRIVE, "CDPFREQ", ref outstring);
                    // A missing frequency defaults to the stored value of the first combo item and
                    // is written back, so the next load finds it.
                    if (string.IsNullOrEmpty(outstring))
                    {
                        outstring = frequencyWithLanngCombo[FrequencyCombo[0]];
                        ObjUtil.WriteUserProfile(GlobalOp.sAppPath + "IBCOMMON\\", ClientConstants.IBWINIDRIVEINI, ClientConstants.ELMERAIDRIVE, "CDPFREQ", outstring);
                    }
                    // Matches the stored English value case-insensitively back to its localized
                    // display text; with no match, Key is null and IndexOf yields -1.
                    var sKey = frequencyWithLanngCombo.FirstOrDefault(item => string.Compare(item.Value, outstring, true) == 0).Key;

                    // The reset to -1 is followed at once by the real index. For a stored "30
                    // Minutes", the key is the localized 30-minute text and the index becomes 2.
                    if (!string.IsNullOrEmpty(outstring))
                        ComboItemSelection = -1;
                    ComboItemSelection = FrequencyCombo.IndexOf(sKey);
                    // Recorded as text so IsCDPSettingsChanged can later compare it with
                    // ComboItemSelection.ToString().
                    AddToBriveDorInitialSettings("ComboItemSelection", ComboItemSelection.ToString().Trim());
                }
                else
                {
                    CDPChecked = false;
                    ComboItemSelection = 0;
                    AddToBriveDorInitialSettings("ComboItemSelection", ComboItemSelection.ToString().Trim());
                }
                AddToBriveDorInitialSettings("CDPChecked", CDPChecked.ToString().Trim());
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in Settings.LoadCDPSettings: " + ex.Message);
            }
        }

        /// <summary>
        /// Re-reads the user name from the profile and reapplies the CDP rules with bIsRelativePath
        /// false, so only the rsync and account checks can force CDP off here.
        /// </summary>
        private void Instance_CDPEnabledDisabledEvent()
        {
            string username = "";
            try
            {
                ObjUtil.ReadUserProfile(GlobalOp.sAppPath + "IBCOMMON\\", ClientConstants.IBWINIDRIVEINI, ClientConstants.ELMERAIDRIVE, "UserName", ref username);
                this.EnableDisableCDP(false, username);
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in Settings.Instance_CDPEnabledDisabledEvent: " + ex.Message);
            }
        }

        /// <summary>
        /// Forces CDP off for rsync users, relative paths or accounts flagged by
        /// CheckforMobileOnlyAcc; otherwise it mirrors the CDPCHECKED profile value. The snapshot
        /// entry is stored as "1" or "0" under CDPCHECKED, unlike the True/False text
        /// LoadCDPSettings stores under CDPChecked.
        /// </summary>
        private void EnableDisableCDP(bool bIsRelativePath, string sUserName)
        {
            try
            {
                bool isOnlyBackupAccount = ObjUtil.CheckforMobileOnlyAcc(sUserName);

                if (UserDetails.GetUserDetailsObj().bIsRsyncUser || bIsRelativePath || isOnlyBackupAccount)
                {
                    CDPChecked = false;
                    AddToBriveDorInitialSettings("CDPCHECKED", "0");
                }
                else if (!UserDetails.GetUserDetailsObj().bIsRsyncUser)
                {
                    var data = string.Empty;
                    ObjUtil.ReadUserProfile(GlobalOp.sAppPath + "IBCOMMON\\", ClientConstants.IBWINIDRIVEINI, ClientConstants.ELMERAIDRIVE, "CDPCHECKED", ref data);
                    if (data.Trim() == "1" && !(UserDetails.GetUserDetailsObj().bIsRsyncUser))
                    {
                        CDPChecked = true;
                        AddToBriveDorInitialSettings("CDPCHECKED", "1");
                    }
                    else
                    {
                        AddToBriveDorInitialSettings("CDPCHECKED", "0");
                        CDPChecked = false;
                    }
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in Settings.EnableDisableCDP: " + ex.Message);
            }
        }

        /// <summary>
        /// Builds the display list and a map from each localized display string to the fixed
        /// English value kept in the profile, so the stored value does not depend on the UI
        /// language.
        /// </summary>
        private void LoadFrequencyCombo()
        {
            try
            {
                FrequencyCombo = new ObservableCollection<string>();
                String RealTime = LocalizationUtility.GetLocalizationString("CMB_FREQ_ITEM_REALTIME");
                String Mins = LocalizationUtility.GetLocalizationString("CMB_FREQ_ITEM_MINS");
                
                FrequencyCombo.Add(RealTime);
                // The minutes text is a format string whose {0} receives 10, 30 or 60, giving
                // combo indexes 1 to 3 after real-time at 0.
                FrequencyCombo.Add(string.Format(Mins, "10"));
                FrequencyCombo.Add(string.Format(Mins, "30"));
                FrequencyCombo.Add(string.Format(Mins, "60"));

                // Keys must be distinct. If two localized entries format to the same text, the
                // initializer throws, the catch logs it, and frequencyWithLanngCombo keeps its
                // previous value.
                frequencyWithLanngCombo = new Dictionary<string, string>()
                {
                    {RealTime, "Real-time"},
                    {string.Format(Mins, "10"), string.Format("{0} Minutes", "10")},
                    {string.Format(Mins, "30"), string.Format("{0} Minutes", "30")},
                    {string.Format(Mins, "60"), string.Format("{0} Minutes", "60")},
                };
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in Settings.LoadFrequencyCombo: " + ex.Message);
            }
        }

        #endregion CDP Settings

        #region Preferences

        /// <summary>
        /// Rebuilds the language list on every call. With checkupdate true it stops there;
        /// otherwise it selects the language stored under CurrentLanguage.
        /// </summary>
        private void LoadLanguageCombo(bool checkupdate = false)
        {
            try
            {
                // The order here matches the codes in Convertvaluetolanguage, and every name that
                // method returns appears in this list.
                Languages = new ObservableCollection<string> { "English", "Français", "Deutsch", "Español", "日本語", "Italiano", "Português", "Nederlands", "Polski", "Türkçe", "Bahasa Indonesia", "Tiếng Việt", "한국어", "Українська", "العربية", "Magyar", "Svenska", "Română", "Ελληνικά", "Dansk", "עברית", "Slovenčina", "ไทย", "Български", "Norsk Bokmål", "Bahasa Melayu", "Čeština"};
                
                if (checkupdate)
                    return;
                
                var tempstr = string.Empty;
                ObjUtil.ReadUserProfile(APPDATA_PATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "CurrentLanguage", ref tempstr);
                // With no stored language, English is selected; a stored code unknown to
                // Convertvaluetolanguage yields an empty SelectedLanguage.
                if (string.IsNullOrEmpty(tempstr))
                {
                    SelectedLanguage = "English";
                }
                else
                {
                    SelectedLanguage = Convertvaluetolanguage(tempstr);
                }                
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in Settings.LoadLanguageCombo: " + ex.Message);
            }
        }

        /// <summary>
        /// Maps a culture code to its display name by exact, case-sensitive comparison; e.g.
        /// "de-DE" gives "Deutsch", while "de-de" or "de" gives "".
        /// </summary>
        private string Convertvaluetolanguage(string templang)
        {
            if (templang == "en-US")
                return "English";
            else if (templang == "fr-FR")
                return "Français";
            else if (templang == "de-DE")
                return "Deutsch";
            else if (templang == "es-ES")
                return "Español";
            else if (templang == "ja-JP")
                return "日本語";
            else if (templang == "it-IT")
                return "Italiano";
            else if (templang == "pt-PT")
                return "Português";
            else if (templang == "nl-NL")
                return "Nederlands";
            else if (templang == "pl-PL")
                return "Polski";
            else if (templang == "tr-TR")
                return "Türkçe";
            else if (templang == "id-ID")
                return "Bahasa Indonesia";
            else if (templang == "vi-VN")
                return "Tiếng Việt";
            else if (templang == "ko-KR")
                return "한국어";
            else if (templang == "uk-UA")
                return "Українська";
            else if (templang == "ar-SA")
                return "العربية";
            else if (templang == "hu-HU")
                return "Magyar";
            else if (templang == "sv-SE")
                return "Svenska";
            else if (templang == "ro-RO")
                return "Română";
            else if (templang == "el-GR")
                return "Ελληνικά";
            else if (templang == "da-DK")
                return "Dansk";
            else if (templang == "he-IL")
                return "עברית";
            else if (templang == "sk-SK")
                return "Slovenčina";
            else if (templang == "th-TH")
                return "ไทย";
            else if (templang == "bg-BG")
                return "Български";
            else if (templang == "nb-NO")
                return "Norsk Bokmål";
            else if (templang == "ms-MY")
                return "Bahasa Melayu";
            else if (templang == "cs-CZ")
                return "Čeština";
            // Unknown codes fall through to an empty string rather than to a default language.
            return "";
        }

        #endregion Preferences

        /// <summary>
        /// Compares the text form of the current CDP checkbox and frequency index with the snapshot
        /// written at load or save. Any exception is treated as no change.
        /// </summary>
        private bool IsCDPSettingsChanged()
        {
            try
            {
                if (GetInitialSettings("CDPChecked") != CDPChecked.ToString().Trim())
                    return true;
                else if (GetInitialSettings("ComboItemSelection") != ComboItemSelection.ToString().Trim())
                    return true;
                else
                    return false;
            }
            catch (Exception) { return false; }
        }

        /// <summary>
        /// Writes CDPCHECKED as "1" or "0" and CDPFREQ as the English value for the selected
        /// display text. It then updates the snapshot, so IsCDPSettingsChanged reports no change
        /// until the user edits again.
        /// </summary>
        private void SaveCDPSettings()
        {
            // Current selected item got saved here
            try
            {
                ObjUtil.WriteUserProfile(GlobalOp.sAppPath + "IBCOMMON\\", ClientConstants.IBWINIDRIVEINI, ClientConstants.ELMERAIDRIVE, "CDPCHECKED", CDPChecked ? "1" : "0");
                // An index outside FrequencyCombo, such as -1, throws here after CDPCHECKED has
                // already been written; the catch logs it and the snapshot is left untouched.
                var tempConbo = frequencyWithLanngCombo[FrequencyCombo[ComboItemSelection]];
                // The frequency snapshot is refreshed only when the write reports success, so a
                // failed write still counts as a pending change.
                if (ObjUtil.WriteUserProfile(GlobalOp.sAppPath + "IBCOMMON\\", ClientConstants.IBWINIDRIVEINI, ClientConstants.ELMERAIDRIVE, "CDPFREQ", tempConbo))
                    AddToBriveDorInitialSettings("ComboItemSelection", ComboItemSelection.ToString().Trim());

                AddToBriveDorInitialSettings("CDPChecked", CDPChecked.ToString().Trim());
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in Settings.SaveCDPSettings: " + ex.Message);
            }
        }

        #region Fix Locked Settings

        /// <summary>
        /// Created lazily on first read without raising PropertyChanged; only an assignment through
        /// the setter notifies bindings.
        /// </summary>
        public PreferencesLockSettings prefLockSettings_Instance
        {
            get
            {
                if (this._PrefLockSettings_Instance == null)
                {
                    _PrefLockSettings_Instance = new PreferencesLockSettings();
                }
                return _PrefLockSettings_Instance;
            }
            set
            {
                this._PrefLockSettings_Instance = value;
                RaisePropertyChanged("prefLockSettings_Instance");
            }
        }

        /// <summary>
        /// Turns the remote-managed lock string into per-setting flags. Each position holds one
        /// character: '1' sets the matching flag false, and any other character sets it true.
        /// </summary>
        private void LockSettings(string strUserName)
        {
            // This call sits outside the try, so an exception from it reaches the caller instead
            // of being logged.
            string settings = ObjUtil.GetRemoteManageLockSettings(strUserName);

            try
            {
                // A missing string becomes 41 '0' characters and a short one is padded with '0',
                // so every index read below, up to 40, is in range. Longer strings are used as
                // they are. E.g. "11" makes IsCDPLocked and IsSchBkpFailureAlertLocked false and
                // all other flags true.
                if (string.IsNullOrEmpty(settings))
                    settings = "00000000000000000000000000000000000000000";
                else if (settings.Length < 41)
                {
                    for (int i = settings.Length; i < 41; i++)
                        settings += "0";
                }

                //Backup Set Settings
                prefLockSettings_Instance.IsCDPLocked = (settings[0] == '1') ? false : true;
                prefLockSettings_Instance.IsSchBkpFailureAlertLocked = (settings[1] == '1') ? false : true;
                prefLockSettings_Instance.IsBatteryStopLocked = (settings[28] == '1') ? false : true;

                // preference settings
                prefLockSettings_Instance.IsPowerOffCheckLocked = (settings[2] == '1') ? false : true;
                prefLockSettings_Instance.IsWakeUpCheckLocked = (settings[3] == '1') ? false : true;
                prefLockSettings_Instance.IsWhereToSaveBeforeRestoreLocked = (settings[4] == '1') ? false : true;
                prefLockSettings_Instance.IsSoftwareUpdatesAlertLocked = (settings[5] == '1') ? false : true;
                prefLockSettings_Instance.IsAutoPauseCheckLocked = (settings[6] == '1') ? false : true;
                prefLockSettings_Instance.IsExcludeLocked = (settings[9] == '1') ? false : true;
                prefLockSettings_Instance.IsFailurePercLocked = (settings[25] == '1') ? false : true;
                prefLockSettings_Instance.IsIgnoreProtectionErrorsLocked = (settings[26] == '1') ? false : true;
                prefLockSettings_Instance.IsVerifyBkpSetLocked = (settings[27] == '1') ? false : true;
                prefLockSettings_Instance.IsMissingPercLocked = (settings[29] == '1') ? false : true;
                prefLockSettings_Instance.IsUpldMultiChunksLocked = (settings[30] == '1') ? false : true;

                // backup settings
                prefLockSettings_Instance.IsOpenFileBkpLocked = (settings[34] == '1') ? false : true;
                prefLockSettings_Instance.IsArchiveCleanupLocked = (settings[24] == '1') ? false : true;
                prefLockSettings_Instance.IsRetainVersionsCheckLocked = (settings[40] == '1') ? false : true;

                // These combine AlertScheduleFails and IsBatteryStopScheduledJobs as they stand at
                // this moment, so those values must be loaded before this runs or the enable
                // states will be computed from stale values.
                IsEnabledAlertSchFails = AlertScheduleFails && prefLockSettings_Instance.IsSchBkpFailureAlertLocked;
                IsEnabledBatteryStop = IsBatteryStopScheduledJobs && prefLockSettings_Instance.IsBatteryStopLocked;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in SettingsViewModel.LockSettings: " + ex.Message);
            }
        }

        #endregion Fix Locked Settings

        /// <summary>
        /// Runs the loaders in a fixed sequence. LoadOptimizeResourceSettings sets IsDedupEnable
        /// and, for flagged accounts, the DEDUPCHECKED snapshot that Revertdedupchk later checks
        /// and restores.
        /// </summary>
        private void LoadGeneralSettings(string strUserName)
        {
            LoadVerifySettings(strUserName);
            LoadOptimizeResourceSettings(strUserName);
            LoadOptimizeNetworkResourceSettings(strUserName);
            LoadNotifyUpdateSettings();
            LoadFailPercentageSettings(strUserName);
            LoadFilePermissionSettings();
            LoadFailPercentageMissingSettings(strUserName);
            LoadRestoreSettings();
            LoadBackupSettings(strUserName);
            LoadRetainWimlibVersionSettings(strUserName);
            LoadBatterySettings();
            LoadShutDownSettings();
            LoadSleepModeSettings();
            LoadMultipleChunksSettings();
            LoadMultiProfileSettings();
        }

        /// <summary>
        /// When a backup reports "ONLINE", shows the busy message and reloads the optimize settings
        /// from the profile, undoing the user's selection in the view; otherwise nothing happens
        /// here. A null OnGoingBackupProcess throws and is only logged.
        /// </summary>
        private void CPUSelectCommandCommandExecute(object obj)
        {
            try
            {
                //If user clicked Optimize Now and a backup is running
                if(ViewModelService.Instance.OnGoingBackupProcess.ToUpper() == "ONLINE")
                {
                    BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizationString("LBL_SETTINGS_VERIFYNOW_POPUP_BKP"), PopupType.Status);
                    LoadOptimizeResourceSettings(CurrentUserData.Username);
                    return;
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in Settings.CPUSelectCommandCommandExecute " + ex.Message);

            }
        }

        /// <summary>
        /// Saves the dedup choice, tells the user the work has started, and queues
        /// OptimizeCPUCommand for the current user on a task, so the send does not block the
        /// calling thread.
        /// </summary>
        private void OnOptimizeCPUSelected()
        {
            try
            {
                GlobalOperation objClientInfo = new GlobalOperation();

                // Passing false writes the current IsDedupEnable to the profile and pushes updated
                // user info before the optimize request goes out.
                Revertdedupchk(false);

                BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizationString("LBL_SETTINGS_VERIFYNOW_POPUP"), PopupType.Status);

                new Task(() => TCPClientWrapper.Instance.SendMessage(new OptimizeCPUCommand(GlobalOperation.CurrUser))).Start();
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in Settings.OnOptimizeCPUSelected " + ex.Message);
            }
        }

        /// <summary>
        /// Sends a BackupStatus request for the current user with optype "backup", the process id
        /// and a set name built from the Windows user name. It then blocks the calling thread for
        /// one second; no reply is read here.
        /// </summary>
        private void IsBackupRunning()
        {
            try
            {
                // check if there are any backups running
                GlobalOperation objClientInfo = new GlobalOperation();

                String szMessage = String.Format("<item username=\"{0}\" optype=\"{1}\"/>",
                    objClientInfo.sUsername, "backup");
                TCPClientWrapper.Instance.SendMessage(new ApplicationCommand("MAINUI", ApplicationCommands.BackupStatus, szMessage,
                Process.GetCurrentProcess().Id, "Default BackupSet_" + Environment.UserName));
                Thread.Sleep(1000);
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in Settings.IsBackupRunning " + ex.Message);
            }
        }

        /// <summary>
        /// With revert false, it stores the current dedup choice and notifies both the service and
        /// UtilDedup; with revert true, it restores IsDedupEnable from the snapshot. The profile
        /// write and the restore happen only when the snapshot holds DEDUPCHECKED, which
        /// LoadOptimizeResourceSettings adds only for accounts whose ISDDENABLEDACCOUNT is "1".
        /// </summary>
        private void Revertdedupchk(Boolean revert)
        {
            try
            {
                if (!revert)
                {
                    if (InitialSettings.ContainsKey("DEDUPCHECKED"))
                    {
                        // The stored value is inverted: enabled writes "0" and disabled writes
                        // "1", matching how LoadOptimizeResourceSettings reads it.
                        ObjUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\" + CurrentUserData.Username + "\\", IBWINSERVERINI, ELMERAIDRIVE, "DEDUPCHECKED", IsDedupEnable ? "0" : "1");
                    }

                    TCPClientWrapper.Instance.SendMessage(new UpdateUsersInfoCommand());
                    GarviNix.Utility.UtilDedup.Instance.UpdateUsersInfo();
                }
                else
                {
                    if (InitialSettings.ContainsKey("DEDUPCHECKED"))
                    {
                        // The snapshot holds bool text, so only "True" restores true; anything
                        // else, such as "False" or "", restores false.
                        if (GetInitialSettings("DEDUPCHECKED") == true.ToString())
                        {
                            IsDedupEnable = true;
                            AddToBriveDorInitialSettings("DEDUPCHECKED", IsDedupEnable.ToString().Trim());
                        }
                        else
                        {
                            IsDedupEnable = false;
                            AddToBriveDorInitialSettings("DEDUPCHECKED", IsDedupEnable.ToString().Trim());
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in Settings.Revertdedupchk " + ex.Message);
            }
        }

        /// <summary>
        /// Refuses to start while a backup reports "ONLINE". Otherwise it shows the started message
        /// first, then runs OnVerifyBackupSetSelected on a new thread, off the calling thread.
        /// </summary>
        private void VerifyBackupSetEvent(object o)
        {
            try
            {
                GlobalOperation objClientInfo = new GlobalOperation();
                //check if backup is running
                if (ViewModelService.Instance.OnGoingBackupProcess.ToUpper() == "ONLINE")
                {
                    BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizationString("LBL_SETTINGS_VERIFYNOW_POPUP_BKP"), PopupType.Status);
                    return;
                }
                else
                {
                    BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizationString("LBL_SETTINGS_VERIFYNOW_POPUP"), PopupType.Status);
                }
                new Thread(OnVerifyBackupSetSelected).Start();
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in Settings.VerifyBackupSetEvent " + ex.Message);
            }
        }

        /// <summary>
        /// Runs only on dedup servers. Reads VerifySelectionDuration as "days:hours:minutes",
        /// defaulting to "01:00:00"; a day count below 1 is reset to that default and written back
        /// to the user's server profile.
        /// </summary>
        private void LoadVerifySettings(String strUserName)
        {
            if (GarviNix.Utility.UtilDedup.Instance.IsDedupServer)
            {
                string data = string.Empty;
                try
                {
                    // An empty name is only logged; the read still goes ahead with a path built
                    // from the empty name.
                    if (string.IsNullOrEmpty(strUserName))
                    {
                        ObjUtil.Write_UITrace("Settings: Failed to read userName from file.");
                    }

                    ObjUtil.ReadUserProfile(GlobalOp.sAppPath + "IBCOMMON\\" + strUserName + "\\", ClientConstants.IBWINSERVERINI, ClientConstants.ELMERAIDRIVE, "VerifySelectionDuration", ref data);
                    if (string.IsNullOrEmpty(data))
                    {
                        data = "01:00:00";
                    }

                    // Fewer than three parts, or non-numeric parts, throw here. The catch logs
                    // both the message and the formatted exception data, and the properties set
                    // below keep their previous values.
                    string[] temptimer = data.Split(':');
                    int day = Convert.ToInt32(temptimer[0]);
                    int hours = Convert.ToInt32(temptimer[1]);
                    int mins = Convert.ToInt32(temptimer[2]);
                    if (day < 1)
                    {
                        data = "01:00:00";
                        ObjUtil.WriteUserServerProfile("VerifySelectionDuration", "01:00:00", strUserName);
                        temptimer = data.Split(':');
                        day = Convert.ToInt32(temptimer[0]);
                    }
                    // Fixed at 91 on every load, whatever the profile holds.
                    MissFilesPer = 91;

                    // Example: "02:14:30" gives AlertBackupsetDays 2, VerifySelectionType 0 and
                    // NotifyBackupTime today at 14:30:00.
                    if (day != 0)
                    {
                        AlertBackupsetDays = Convert.ToDecimal(temptimer[0]);
                        VerifySelectionType = 0;
                        NotifyBackupTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day,
                           Convert.ToInt32(temptimer[1]),
                           Convert.ToInt32(temptimer[2]), 0);  //set time here
                    }
                    else if (hours != 0)
                    {
                        AlertBackupsetDays = Convert.ToDecimal(temptimer[1]);
                        VerifySelectionType = 1;
                    }
                    else if (mins != 0)
                    {
                        AlertBackupsetDays = Convert.ToDecimal(temptimer[2]);
                        VerifySelectionType = 2;
                    }
                    // NotifyBackupTime is recorded with DateTime.ToString, so the snapshot text
                    // follows the current culture's format.
                    AddToBriveDorInitialSettings("AlertBackupsetDays", AlertBackupsetDays.ToString());
                    AddToBriveDorInitialSettings("NotifyBackupTime", NotifyBackupTime.ToString());
                }
                catch (Exception ex)
                {
                    ObjUtil.Write_UITrace("Error in Settings.LoadVerifySettings " + ex.Message);
                    ObjUtil.Write_UITrace(ObjUtil.FormatExceptionData(ex));
                }
            }
        }

        /// <summary>
        /// Reads the auto-update preference. An AutoUpdateDate of "-1" turns notifications off,
        /// clears that date and writes AutoUpdateStatus "0", so the override applies once and later
        /// loads read the status instead.
        /// </summary>
        private void LoadNotifyUpdateSettings()
        {
            string data = string.Empty;
            var TempKeyName = string.Empty;
            try
            {
                ObjUtil.ReadUserProfile(GlobalOp.sAppPath + "IBCOMMON\\", ClientConstants.IBWINIDRIVEINI, ClientConstants.ELMERAIDRIVE, "AutoUpdateDate", ref TempKeyName);
                if (!String.IsNullOrEmpty(TempKeyName) && TempKeyName == "-1")
                {
                    NotifyUpdates = false;
                    ObjUtil.WriteUserProfile(GlobalOp.sAppPath + "IBCOMMON\\", ClientConstants.IBWINIDRIVEINI, ClientConstants.ELMERAIDRIVE, "AutoUpdateDate", string.Empty);
                    ObjUtil.WriteUserProfile(GlobalOp.sAppPath + "IBCOMMON\\", ClientConstants.IBWINIDRIVEINI, ClientConstants.ELMERAIDRIVE, "AutoUpdateStatus", "0");
                }
                else
                {
                    ObjUtil.ReadUserProfile(GlobalOp.sAppPath + "IBCOMMON\\", ClientConstants.IBWINIDRIVEINI, ClientConstants.ELMERAIDRIVE, "AutoUpdateStatus", ref data);
                    // A missing status counts as on; otherwise only "1" means on, so "0", " 1" or
                    // any other text is off.
                    if (string.IsNullOrEmpty(data))
                        NotifyUpdates = true;
                    else
                    {
                        if (data == "1")
                            NotifyUpdates = true;
                        else NotifyUpdates = false;
                    }
                }
                AddToBriveDorInitialSettings("AutoUpdateStatus", NotifyUpdates.ToString().Trim());
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in Settings.LoadNotifyUpdateSettings " + ex.Message);
            }
        }

        /// <summary>
        /// Reads two shared-profile flags: ISCPUTHROTTLE decides whether the network option is
        /// shown, and ISNETWORKRESOURCEOPTIMISED sets its state. Only exactly "1" after trimming
        /// counts as on, and only the second flag goes into the snapshot.
        /// </summary>
        private void LoadOptimizeNetworkResourceSettings(String strUserName)
        {
            try
            {
                string data = string.Empty;
                ObjUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "ISCPUTHROTTLE", ref data);

                if (data.Trim() == "1")
                {
                    IsShowOptimizeNetworkResource = true;
                }
                else
                {
                    IsShowOptimizeNetworkResource = false;
                }

                string OptNetData = string.Empty;
                ObjUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "ISNETWORKRESOURCEOPTIMISED", ref OptNetData);

                if (OptNetData.Trim() == "1")
                {
                    IsOptimizeResourceEnabled = true;
                }
                else
                {
                    IsOptimizeResourceEnabled = false;
                }

                AddToBriveDorInitialSettings("ISNETWORKRESOURCEOPTIMISED", IsOptimizeResourceEnabled.ToString().Trim());
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in Settings.LoadOptimizeNetworkResourceSettings " + ex.Message);
            }
        }

        /// <summary>
        /// Reads ISDDENABLEDACCOUNT from the user's server profile; only when it is "1" is the
        /// option shown and DEDUPCHECKED read and snapshotted.
        /// </summary>
        private void LoadOptimizeResourceSettings(String strUserName)
        {
            // load only if isddenabled account exists is true
            var data = string.Empty;
            try
            {
                // strUserName must not be null, or Trim throws; the catch logs it and the
                // properties stay unchanged.
                ObjUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\" + strUserName.Trim() + "\\", IBWINSERVERINI, ELMERAIDRIVE, "ISDDENABLEDACCOUNT", ref data);
                if (data.Trim() == "1")
                {
                    IsShowOptimize = true;
                    ObjUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\" + strUserName.Trim() + "\\", IBWINSERVERINI, ELMERAIDRIVE, "DEDUPCHECKED", ref data);
                    // Inverted flag: a missing value or "1" means IsDedupEnable false, and any
                    // other value means true; e.g. "0" enables it.
                    if (string.IsNullOrEmpty(data) || data.Trim() == "1")
                    {
                        IsDedupEnable = false;
                    }
                    else
                    {
                        IsDedupEnable = true;
                    }
                    AddToBriveDorInitialSettings("DEDUPCHECKED", IsDedupEnable.ToString().Trim());
                }
                else
                {
                    // Accounts without the flag hide the option but still get IsDedupEnable true,
                    // with no snapshot entry.
                    IsShowOptimize = false;
                    IsDedupEnable = true;
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in Settings.LoadOptimizeResourceSettings " + ex.Message);
            }
        }

        /// <summary>
        /// Reads FailPercentValue from the user's server profile and clamps it into 1..10,
        /// substituting 5 when it is missing or 0.
        /// </summary>
        private void LoadFailPercentageSettings(String strUserName)
        {
            var data = string.Empty;
            int failPerc = 0;
            try
            {
                ObjUtil.ReadUserProfile(GlobalOp.sAppPath + "IBCOMMON\\" + strUserName.Trim() + "\\", ClientConstants.IBWINSERVERINI, ClientConstants.ELMERAIDRIVE, "FailPercentValue", ref data);
                // Convert.ToUInt16 throws on negative, non-numeric or above-65535 text; the catch
                // logs it and skips the rest.
                if (string.IsNullOrEmpty(data))
                    failPerc = 0;
                else
                    failPerc = Convert.ToUInt16(data);

                // Examples: "7" stays 7, "25" becomes 10, and "" or "0" becomes 5.
                if (failPerc > 0 && failPerc <= 10)
                    FailurePercentage = failPerc;
                else if (failPerc > 10)
                    FailurePercentage = 10;
                else
                    FailurePercentage = 5;

                // Only the missing or zero case writes the default 5 back; an oversized value such
                // as 25 is clamped on screen but left as is in the profile.
                if (failPerc == 0)
                {
                    ObjUtil.WriteUserProfile(GlobalOp.sAppPath + "IBCOMMON\\" + strUserName.Trim() + "\\", ClientConstants.IBWINSERVERINI, ClientConstants.ELMERAIDRIVE, "FailPercentValue", FailurePercentage.ToString());
                }
                AddToBriveDorInitialSettings("FailurePercentage", FailurePercentage.ToString());
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in Settings.LoadFailPercentageSettings " + ex.Message);
            }
        }

        /// <summary>
        /// Reads MAX_LOCAL_BACKUP_SESSIONS from the shared profile as weeks and converts it to
        /// days, so "3" gives 21. An empty value writes "4" back and uses 28.
        /// </summary>
        private void LoadRetainWimlibVersionSettings(String strUserName)
        {
            var data = string.Empty;
            int noOfDays = 0;

            try
            {
                ObjUtil.ReadUserProfile(GlobalOp.sAppPath + "IBCOMMON\\", ClientConstants.IBWINIDRIVEINI, ClientConstants.ELMERAIDRIVE, "MAX_LOCAL_BACKUP_SESSIONS", ref data);
                // Convert.ToInt16 throws on non-numeric text or values outside the short range;
                // the catch logs it and RetainWimlibVersion keeps its previous value.
                if (string.IsNullOrEmpty(data))
                {
                    ObjUtil.WriteUserProfile(GlobalOp.sAppPath + "IBCOMMON\\", ClientConstants.IBWINIDRIVEINI, ClientConstants.ELMERAIDRIVE, "MAX_LOCAL_BACKUP_SESSIONS", "4");
                    noOfDays = 28;
                }
                else
                    noOfDays = Convert.ToInt16(data) * 7;

                RetainWimlibVersion = noOfDays;
                AddToBriveDorInitialSettings("RetainWimlibVersion", RetainWimlibVersion.ToString());
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in Settings.LoadRetainWimlibVersionSettings " + ex.Message);
            }
        }
    }
}
