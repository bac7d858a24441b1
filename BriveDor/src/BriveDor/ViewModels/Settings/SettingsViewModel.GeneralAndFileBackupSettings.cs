/*
 * Loads general and file-backup preferences from INI-style profile files into bindable properties,
 * detects whether the user changed them, and writes them back. Each loader reads a key through
 * ObjUtil.ReadUserProfile, applies a default or clamps the value to a range, sets the property,
 * and records its string form with AddToBriveDorInitialSettings. The change checks compare those
 * recorded strings with the current property values through GetInitialSettings, so a loader, its
 * change check and its save must use the same key and the same ToString formatting. Machine-wide
 * keys live in ClientConstants.IBWINIDRIVEINI under the common folder, and per-user keys live in
 * IBWINSERVERINI under a subfolder named after strUserName. The save methods write every value and
 * then refresh the recorded snapshot, so a change check right after a save reports nothing
 * changed.
 */
using GarviNix.Utility;
using BriveDor.ViewModels.BaseViewModels;
using BriveDor.ViewModels.Utility;
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using GarviNix.TCP;
using Microsoft.Win32;
using GarviNix;
using System.Linq;
using System.Windows;
using BriveDor.ViewModels.ViewModelServices;
using System.Windows.Controls;
using System.Management;

namespace BriveDor.ViewModels.Settings
{
    public partial class SettingsViewModel : BaseViewModel
    {
        #region private Methods

        /// <summary>
        /// Reads IGNOREPROTECTIONERRORS from the common-folder file and records the result under
        /// "IgnoreFilePermission", the key IsGeneralSettingsChanged compares. Any exception is
        /// logged, and the property and snapshot are then left as they were.
        /// </summary>
        private void LoadFilePermissionSettings()
        {
            string strOutValue = string.Empty;

            try
            {
                ObjUtil.ReadUserProfile(GlobalOp.sAppPath + ClientConstants.IBCOMMON + "\\", ClientConstants.IBWINIDRIVEINI,
                    ClientConstants.ELMERAIDRIVE, "IGNOREPROTECTIONERRORS", ref strOutValue);

                // A missing or empty value counts as enabled, so only an explicit value other than
                // "1" turns the option off. For example, " 1 " gives true after Trim, and "0"
                // gives false.
                if (string.IsNullOrEmpty(strOutValue) || strOutValue.Trim() == "1")
                    IgnoreFilePermission = true;
                else
                    IgnoreFilePermission = false;

                AddToBriveDorInitialSettings("IgnoreFilePermission", IgnoreFilePermission.ToString());
            }
            catch (Exception exception)
            {
                ObjUtil.Write_UITrace("Error in Settings.LoadFilePermissionSettings " + exception.Message);
            }
        }//End LoadFilePermissionSettings


        /// <summary>
        /// Loads two per-user values: the allowed percentage of missing files and whether to notify
        /// on missing files. The user folder name is trimmed before it is used in the path.
        /// </summary>
        private void LoadFailPercentageMissingSettings(string strUserName)
        {
            string strOutValue = string.Empty;
            int intOutVal = 0;

            try
            {
                ObjUtil.ReadUserProfile(GlobalOp.sAppPath + ClientConstants.IBCOMMON + "\\" + strUserName.Trim() + ClientConstants.BACKSLASH,
                    ClientConstants.IBWINSERVERINI, ClientConstants.ELMERAIDRIVE, "FailPercentValueForMissing", ref strOutValue);

                if (string.IsNullOrEmpty(strOutValue))
                    intOutVal = 0;
                else
                    intOutVal = System.Convert.ToUInt16(strOutValue);

                // Clamps to the range 1–10: a stored "7" stays 7, "25" becomes 10, and an empty or
                // "0" value becomes the default 5. The parsed value is unsigned, so the final
                // branch only handles zero.
                if (intOutVal > 0 && intOutVal <= 10)
                {
                    MissFilesPer = intOutVal;
                }
                else if (intOutVal > 10)
                {
                    MissFilesPer = 10;
                }
                else
                {
                    MissFilesPer = 5;
                }

                // The default is written back only when nothing usable was stored, so the file
                // then holds 5. A clamped value above 10 is not written back here; it reaches the
                // file only when SaveGeneralSettings runs.
                if (intOutVal == 0)
                    ObjUtil.WriteUserProfile(GlobalOp.sAppPath + ClientConstants.IBCOMMON + "\\" + strUserName.Trim() + ClientConstants.BACKSLASH,
                                                ClientConstants.IBWINSERVERINI, ClientConstants.ELMERAIDRIVE, "FailPercentValueForMissing", MissFilesPer.ToString());

                AddToBriveDorInitialSettings("MissFilesPer", MissFilesPer.ToString());

                // Clears the buffer before reusing it, so a read that leaves the ref argument
                // untouched cannot carry over the earlier percentage text.
                strOutValue = string.Empty;

                ObjUtil.ReadUserProfile(GlobalOp.sAppPath + ClientConstants.IBCOMMON + "\\" + strUserName.Trim() + ClientConstants.BACKSLASH,
                    ClientConstants.IBWINSERVERINI, ClientConstants.ELMERAIDRIVE, "FailPercentForMissing", ref strOutValue);

                // FailPercentForMissing also defaults to enabled when it is absent or empty.
                if (string.IsNullOrEmpty(strOutValue) || strOutValue.Trim() == "1")
                    NotifyFailureForMissingFiles = true;
                else
                    NotifyFailureForMissingFiles = false;

                AddToBriveDorInitialSettings("NotifyFailureForMissingFiles", NotifyFailureForMissingFiles.ToString());
            }
            catch (Exception exception)
            {
                ObjUtil.Write_UITrace("Error in Settings.LoadFailPercentageMissingSettings " + exception.Message);
            }
        }//End LoadFailPercentageMissingSettings

        /// <summary>
        /// Public loader for RESTORELOC that also drives the restore view. Only a trimmed "1"
        /// enables RestoreFileSettings, so an absent key leaves it off.
        /// </summary>
        public void LoadRestoreSettings()
        {
            string strOutValue = string.Empty;

            try
            {
                ObjUtil.ReadUserProfile(GlobalOp.sAppPath + ClientConstants.IBCOMMON + "\\", ClientConstants.IBWINIDRIVEINI,
                    ClientConstants.ELMERAIDRIVE, "RESTORELOC", ref strOutValue);

                if (strOutValue.Trim() == "1")
                {
                    RestoreFileSettings = true;
                    // The restore screen's location settings are hidden when the saved setting is
                    // on and shown otherwise, so the two views stay opposite. This goes through
                    // the RestoreViewModelService singleton, whose RestoreVM must already exist.
                    RestoreViewModelService.Instance.RestoreVM.IsRestoreLocationSettingsVisible = false;
                }
                else
                {
                    RestoreFileSettings = false;
                    RestoreViewModelService.Instance.RestoreVM.IsRestoreLocationSettingsVisible = true;
                }

                AddToBriveDorInitialSettings("RestoreFileSettings", RestoreFileSettings.ToString());
            }
            catch (Exception exception)
            {
                ObjUtil.Write_UITrace("Error in Settings.LoadRestoreSettings " + exception.Message);
            }
        }//End LoadRestoreSettings

        /// <summary>
        /// Loads the scheduled-backup failure alert switch and the number of days used for that
        /// alert, both from the per-user file.
        /// </summary>
        private void LoadBackupSettings(string strUserName)
        {
            string strOutValue = string.Empty;
            int intOutVal = 0;

            try
            {
                ObjUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\" + strUserName.Trim() + "\\", IBWINSERVERINI,
                    ELMERAIDRIVE, "SchAlert", ref strOutValue);

                if (string.IsNullOrEmpty(strOutValue))
                {
                    // A missing SchAlert key is written back as "1" during load, so the alert is
                    // on by default and persists that way.
                    ObjUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\" + strUserName.Trim() + "\\", IBWINSERVERINI,
                      ELMERAIDRIVE, "SchAlert", "1");
                    AlertScheduleFails = true;
                }
                else if (strOutValue.Trim() == "1")
                {
                    AlertScheduleFails = true;
                }
                else
                {
                    AlertScheduleFails = false;
                }

                // The enabled state is true only when the alert is on and the lock flag
                // IsSchBkpFailureAlertLocked is also true. With the alert off, it is false
                // regardless of the lock.
                IsEnabledAlertSchFails = AlertScheduleFails && prefLockSettings_Instance.IsSchBkpFailureAlertLocked;

                AddToBriveDorInitialSettings("AlertScheduleFails", AlertScheduleFails.ToString());

                strOutValue = string.Empty;

                ObjUtil.ReadUserProfile(GlobalOp.sAppPath + ClientConstants.IBCOMMON + "\\" + strUserName.Trim() + ClientConstants.BACKSLASH,
                   ClientConstants.IBWINSERVERINI, ClientConstants.ELMERAIDRIVE, "NoofDays", ref strOutValue);

                // Only an exact empty string is mapped to 0 here. A null would also give 0 through
                // Convert.ToUInt16, while invalid text throws to the catch.
                if (strOutValue == "")
                    intOutVal = 0;
                else
                    intOutVal = System.Convert.ToUInt16(strOutValue);

                // Clamps NoofDays to 1–30: "7" stays 7, "45" becomes 30, and empty or "0" becomes
                // 1. The unsigned parse means the last branch sees only 0, and the clamped value
                // is not written back during load.
                if (intOutVal > 0 && intOutVal <= 30)
                {
                    ScheduleFailAlertDays = intOutVal;
                }
                else if (intOutVal > 30)
                {
                    ScheduleFailAlertDays = 30;
                }
                else if (intOutVal < 1)
                {
                    ScheduleFailAlertDays = 1;
                }

                AddToBriveDorInitialSettings("ScheduleFailAlertDays", ScheduleFailAlertDays.ToString());
            }
            catch (Exception exception)
            {
                ObjUtil.Write_UITrace("Error in SettingsViewModel.LoadBackupSettings " + exception.Message);
            }
        }//End LoadBackupSettings

        /// <summary>
        /// Reads SHUTDOWN from the common-folder file. Unlike the permission and missing-file
        /// options, this one defaults to off: only a trimmed "1" enables it.
        /// </summary>
        private void LoadShutDownSettings()
        {
            string strOutValue = string.Empty;

            try
            {
                ObjUtil.ReadUserProfile(GlobalOp.sAppPath + ClientConstants.IBCOMMON + "\\", ClientConstants.IBWINIDRIVEINI,
                       ClientConstants.ELMERAIDRIVE, "SHUTDOWN", ref strOutValue);

                if (strOutValue.Trim() == "1")
                    IsPoweroffScheduledJobs = true;
                else
                    IsPoweroffScheduledJobs = false;

                AddToBriveDorInitialSettings("IsPoweroffScheduledJobs", IsPoweroffScheduledJobs.ToString());
            }
            catch (Exception exception)
            {
                ObjUtil.Write_UITrace("Error in Settings.LoadShutDownSettings " + exception.Message);
            }
        }//End LoadShutDownSettings

        /// <summary>
        /// Sets battery presence from the live power status, then loads the battery-stop switch and
        /// its threshold percentage.
        /// </summary>
        private void LoadBatterySettings()
        {
            try
            {
                // BatteryChargeStatus reports NoSystemBattery on machines without a battery; every
                // other status, including Unknown, counts as present.
                if (SystemInformation.PowerStatus.BatteryChargeStatus == BatteryChargeStatus.NoSystemBattery)
                    IsBatteryPresent = false;
                else
                    IsBatteryPresent = true;

                string strOutValue = string.Empty;

                ObjUtil.ReadUserProfile(GlobalOp.sAppPath + ClientConstants.IBCOMMON + "\\", ClientConstants.IBWINIDRIVEINI,
                    ClientConstants.ELMERAIDRIVE, "ConsiderBatteryLevel", ref strOutValue);

                // The stop switch and its enabled flag are always set together from the same "1"
                // check, so the threshold control follows the saved switch.
                if (strOutValue.Trim() == "1")
                {
                    IsBatteryStopScheduledJobs = true;
                    IsEnabledBatteryStop = true;
                }
                else
                {
                    IsBatteryStopScheduledJobs = false;
                    IsEnabledBatteryStop = false;
                }

                AddToBriveDorInitialSettings("IsBatteryStopScheduledJobs", IsBatteryStopScheduledJobs.ToString());

                strOutValue = string.Empty;

                ObjUtil.ReadUserProfile(GlobalOp.sAppPath + ClientConstants.IBCOMMON + "\\", ClientConstants.IBWINIDRIVEINI,
                     ClientConstants.ELMERAIDRIVE, "Power", ref strOutValue);

                // TryParse leaves the value at 0 when the text is empty or not a number, and that
                // falls into the lowest clamp.
                int.TryParse(strOutValue, out int intBatteryperc);
                // Keeps the threshold within 20–50: "35" stays 35, "80" becomes 50, and "10", "-5"
                // or unparsable text become 20.
                if (intBatteryperc >= 20 && intBatteryperc <= 50)
                {
                    BatteryPercentage = intBatteryperc;
                }
                else if (intBatteryperc > 50)
                {
                    BatteryPercentage = 50;
                }
                else
                {
                    BatteryPercentage = 20;
                }

                // Recorded under "Power", the same key IsGeneralSettingsChanged compares and
                // SaveGeneralSettings refreshes.
                AddToBriveDorInitialSettings("Power", BatteryPercentage.ToString());
            }
            catch (Exception exception)
            {
                ObjUtil.Write_UITrace("Error in SettingsViewModel.LoadBatterySettings " + exception.Message);
            }
        }//End LoadBatterySettings

        /// <summary>
        /// Loads SLEEPMODE, which only enables the option when it is a trimmed "1".
        /// </summary>
        private void LoadSleepModeSettings()
        {
            string strOutValue = string.Empty;

            try
            {
                ObjUtil.ReadUserProfile(GlobalOp.sAppPath + ClientConstants.IBCOMMON + "\\", ClientConstants.IBWINIDRIVEINI,
                   ClientConstants.ELMERAIDRIVE, "SLEEPMODE", ref strOutValue);

                if (strOutValue.Trim() == "1")
                {
                    IsHybernate = true;
                    // When sleep mode is on, loading also writes SLEEPMODEATBACKUP as "1". This
                    // method only ever sets that key, and never clears it when sleep mode is off.
                    ObjUtil.WriteUserProfile(GlobalOp.sAppPath + ClientConstants.IBCOMMON + "\\", ClientConstants.IBWINIDRIVEINI,
                               ClientConstants.ELMERAIDRIVE, "SLEEPMODEATBACKUP", "1");
                }
                else
                {
                    IsHybernate = false;
                }

                AddToBriveDorInitialSettings("IsHybernate", IsHybernate.ToString());
            }
            catch (Exception exception)
            {
                ObjUtil.Write_UITrace("Error in SettingsViewModel.LoadSleepModeSettings " + exception.Message);
            }
        }//End LoadSleepModeSettings

        /// <summary>
        /// Decides whether the current profile appears in the "&lt;&lt;"-separated SingleProfile
        /// list in the common-folder file. It also builds the quoted display name shown for the
        /// profile.
        /// </summary>
        private void LoadMultiProfileSettings()
        {
            string strOutValue = string.Empty;

            try
            {
                ObjUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE,
                    "SingleProfile", ref strOutValue);

                // Strips special characters from the profile name, lowercases it and trims it. For
                // example, a profile named "Work" is displayed as ("work").
                string CurrentProfile = Util.StripSpecialChars((Util.GetCurrentProfilename())).ToLowerInvariant().Trim();
                CurrentProfileName = "(\"" + CurrentProfile + "\")";
                if (!string.IsNullOrEmpty(strOutValue))
                {
                    string[] strICFProfiles = strOutValue.Split(new string[] { "<<" },
                                            StringSplitOptions.RemoveEmptyEntries);
                    if (strICFProfiles.Count() > 0)
                    {
                        // The match is case-insensitive against each split entry. For example, a
                        // stored "Home<<Work" with the current profile "work" splits into
                        // ["Home","Work"], matches, and sets IsSingleProfile to true.
                        if (strICFProfiles.Any(k => k.ToLowerInvariant() == Util.StripSpecialChars((Util.GetCurrentProfilename()))
                        .ToLowerInvariant()))
                        {
                            IsSingleProfile = true;
                            AddToBriveDorInitialSettings("SingleProfile", IsSingleProfile.ToString());
                        }
                        else
                        {
                            IsSingleProfile = false;
                            AddToBriveDorInitialSettings("SingleProfile", IsSingleProfile.ToString());
                        }
                    }
                }
                else
                {
                    // An absent or empty list means the current profile is not single.
                    IsSingleProfile = false;
                    AddToBriveDorInitialSettings("SingleProfile", IsSingleProfile.ToString());
                }
            }
            catch (Exception exception)
            {
                ObjUtil.Write_UITrace("Error in Settings.LoadMultiProfileSettings " + exception.Message);
            }
        }//End LoadMultiProfileSettings

        /// <summary>
        /// Reads MULTIENGINE. Only an explicit trimmed "0" disables multi-chunk upload, so absent
        /// or any other value leaves it enabled.
        /// </summary>
        private void LoadMultipleChunksSettings()
        {
            string strOutValue = string.Empty;

            try
            {
                ObjUtil.ReadUserProfile(GlobalOp.sAppPath + ClientConstants.IBCOMMON + "\\", ClientConstants.IBWINIDRIVEINI,
                    ClientConstants.ELMERAIDRIVE, "MULTIENGINE", ref strOutValue);
                if (strOutValue.Trim() == "0")
                {
                    UploadMultiChunks = false;
                }
                else
                {
                    //IB-641 Upload thread multiplier : since IB-567 by default it is true
                    UploadMultiChunks = true;
                }

                AddToBriveDorInitialSettings("UploadMultiChunks", UploadMultiChunks.ToString());
            }
            catch (Exception exception)
            {
                ObjUtil.Write_UITrace("Error in Settings.LoadMultipleChunksSettings " + exception.Message);
            }
        }//End LoadMultipleChunksSettings

        #endregion

        #region Common Methods

        /// <summary>
        /// Builds the three-field, colon-separated VerifySelectionDuration value.
        /// VerifySelectionType decides which field holds AlertBackupsetDays.
        /// </summary>
        private string PrepareVerifySelectionValue()
        {
            StringBuilder strSchDuration = new StringBuilder();
            try
            {
                // Type 0 gives days:hour:minute, with Hour and Minute appended as plain integers
                // without padding. For example, 3 days at 14:05 becomes "3:14:5".
                if (VerifySelectionType == 0)
                {
                    strSchDuration.Append(AlertBackupsetDays);
                    strSchDuration.Append(":");
                    strSchDuration.Append(NotifyBackupTime.Hour);
                    strSchDuration.Append(":");
                    strSchDuration.Append(NotifyBackupTime.Minute);
                }
                else if (VerifySelectionType == 1)
                {
                    // Type 1 puts the value in the middle field, so 3 becomes "00:3:00"; type 2
                    // puts it last, giving "00:00:3". Any other type leaves the builder empty and
                    // returns "".
                    strSchDuration.Append("00:");
                    strSchDuration.Append(AlertBackupsetDays);
                    strSchDuration.Append(":00");
                }
                else if (VerifySelectionType == 2)
                {
                    strSchDuration.Append("00:00:");
                    strSchDuration.Append(AlertBackupsetDays);
                }
            }
            catch (Exception exception)
            {
                // On any exception, the partial text is discarded and the fixed fallback "1:00:00"
                // is returned instead.
                strSchDuration.Clear();
                strSchDuration.Append("1:00:00");
                ObjUtil.Write_UITrace("Error in Settings.PrepareVerifySelectionValue " + exception.Message);
            }
            return strSchDuration.ToString();
        }//End PrepareVerifySelectionValue

        /// <summary>
        /// Returns true at the first key whose recorded string differs from the current property's
        /// ToString. If every key matches, or an exception is thrown (which is logged), it returns
        /// false.
        /// </summary>
        private bool IsGeneralSettingsChanged()
        {
            try
            {
                // The backup-set alert values are compared only on a dedup server, matching
                // SaveGeneralSettings, which records them only in that case.
                if (UtilDedup.Instance.IsDedupServer)
                {
                    if (GetInitialSettings("AlertBackupsetDays") != AlertBackupsetDays.ToString())
                        return true;
                }

                if (UtilDedup.Instance.IsDedupServer)
                {
                    if (GetInitialSettings("NotifyBackupTime") != NotifyBackupTime.ToString())
                        return true;
                }

                // DEDUPCHECKED is compared only when the snapshot already holds the key. Without
                // it, a dedup change alone does not count as a change.
                if (InitialSettings.ContainsKey("DEDUPCHECKED"))
                {
                    if (GetInitialSettings("DEDUPCHECKED") != IsDedupEnable.ToString().Trim())
                        return true;
                }

                // The value is trimmed because the snapshot was recorded with Trim. A formatting
                // mismatch here would report a change that is not real.
                if (GetInitialSettings("ISNETWORKRESOURCEOPTIMISED") != IsOptimizeResourceEnabled.ToString().Trim())
                    return true;

                if (GetInitialSettings("AutoUpdateStatus") != NotifyUpdates.ToString().Trim())
                    return true;

                if (GetInitialSettings("FailurePercentage") != FailurePercentage.ToString())
                    return true;

                if (GetInitialSettings("RetainWimlibVersion") != RetainWimlibVersion.ToString())
                    return true;

                if (GetInitialSettings("IgnoreFilePermission") != IgnoreFilePermission.ToString())
                    return true;

                if (GetInitialSettings("RestoreFileSettings") != RestoreFileSettings.ToString())
                    return true;

                if (GetInitialSettings("MissFilesPer") != MissFilesPer.ToString())
                    return true;

                if (GetInitialSettings("NotifyFailureForMissingFiles") != NotifyFailureForMissingFiles.ToString())
                    return true;

                if (GetInitialSettings("ScheduleFailAlertDays") != ScheduleFailAlertDays.ToString())
                    return true;

                if (GetInitialSettings("IsBatteryStopScheduledJobs") != IsBatteryStopScheduledJobs.ToString())
                    return true;

                // BatteryPercentage is stored under the key "Power", not under its property name.
                if (GetInitialSettings("Power") != BatteryPercentage.ToString())
                    return true;

                if (GetInitialSettings("IsPoweroffScheduledJobs") != IsPoweroffScheduledJobs.ToString())
                    return true;

                if (GetInitialSettings("IsHybernate") != IsHybernate.ToString())
                    return true;

                if (GetInitialSettings("UploadMultiChunks") != UploadMultiChunks.ToString())
                    return true;

                if (GetInitialSettings("SingleProfile") != IsSingleProfile.ToString())
                    return true;

                if (GetInitialSettings("AlertScheduleFails") != AlertScheduleFails.ToString())
                    return true;
            }
            catch (Exception exception)
            {
                ObjUtil.Write_UITrace("Error in SettingsViewModel.IsGeneralSettingsChanged " + exception.Message);
            }

            return false;
        }//End IsGeneralSettingsChanged

        /// <summary>
        /// Persists every general setting, then refreshes the snapshot and notifies other
        /// components. The order matters because some steps compare against the old snapshot.
        /// </summary>
        private void SaveGeneralSettings(string strUserName)
        {
            try
            {
                // The dedup comparison must run before the snapshot refresh below, otherwise
                // OnOptimizeCPUSelected would never see a difference.
                if (InitialSettings.ContainsKey("DEDUPCHECKED"))
                {
                    if (GetInitialSettings("DEDUPCHECKED") != IsDedupEnable.ToString().Trim())
                    {
                        OnOptimizeCPUSelected();
                    }
                }

                // Integer division: a RetainWimlibVersion of 21 gives 3 and 20 gives 2, while
                // anything under 7 gives 0. The result is written as MAX_LOCAL_BACKUP_SESSIONS.
                int intResult = RetainWimlibVersion / 7;

                // The writes that follow store booleans as "1"/"0" and numbers via ToString.
                // DEDUPCHECKED is the exception and is written inverted: an enabled dedup stores
                // "0". Per-user keys go under strUserName, which is not trimmed here.
                ObjUtil.WriteUserProfile(GlobalOp.sAppPath + ClientConstants.IBCOMMON + "\\" + strUserName + "\\", ClientConstants.IBWINSERVERINI,
                                          ClientConstants.ELMERAIDRIVE, "VerifySelectionDuration", PrepareVerifySelectionValue());

                //Notify Updates status
                ObjUtil.WriteUserProfile(GlobalOp.sAppPath + ClientConstants.IBCOMMON + "\\", ClientConstants.IBWINIDRIVEINI,
                     ClientConstants.ELMERAIDRIVE, "AutoUpdateStatus", (NotifyUpdates ? "1" : "0"));

                //Enable/Disable DEDUP ini entry
                ObjUtil.WriteUserProfile(GlobalOp.sAppPath + ClientConstants.IBCOMMON + "\\" + strUserName + "\\", ClientConstants.IBWINSERVERINI,
                                          ClientConstants.ELMERAIDRIVE, "DEDUPCHECKED", (IsDedupEnable ? "0" : "1"));

                //Optimize Resource
                ObjUtil.WriteUserProfile(GlobalOp.sAppPath + ClientConstants.IBCOMMON + "\\", ClientConstants.IBWINIDRIVEINI,
                     ClientConstants.ELMERAIDRIVE, "ISNETWORKRESOURCEOPTIMISED", (IsOptimizeResourceEnabled ? "1" : "0"));

                //FailPercentValue
                ObjUtil.WriteUserProfile(GlobalOp.sAppPath + ClientConstants.IBCOMMON + "\\" + strUserName + "\\", ClientConstants.IBWINSERVERINI,
                     ClientConstants.ELMERAIDRIVE, "FailPercentValue", FailurePercentage.ToString());

                // MAX_LOCAL_BACKUP_SESSIONS
                ObjUtil.WriteUserProfile(GlobalOp.sAppPath + ClientConstants.IBCOMMON + "\\", ClientConstants.IBWINIDRIVEINI,
                    ClientConstants.ELMERAIDRIVE, "MAX_LOCAL_BACKUP_SESSIONS", intResult.ToString());

                // Ignore file permission errors
                ObjUtil.WriteUserProfile(GlobalOp.sAppPath + ClientConstants.IBCOMMON + "\\", ClientConstants.IBWINIDRIVEINI,
                     ClientConstants.ELMERAIDRIVE, "IGNOREPROTECTIONERRORS", (IgnoreFilePermission == true) ? "1" : "0");

                //FailPercentValueForMissing : Missing file fail %
                ObjUtil.WriteUserProfile(GlobalOp.sAppPath + ClientConstants.IBCOMMON + "\\" + strUserName + "\\", ClientConstants.IBWINSERVERINI,
                    ClientConstants.ELMERAIDRIVE, "FailPercentValueForMissing", MissFilesPer.ToString());

                //FailPercentForMissing : Notify Backupto admin if missing local files detected
                ObjUtil.WriteUserProfile(GlobalOp.sAppPath + ClientConstants.IBCOMMON + "\\" + strUserName + "\\", ClientConstants.IBWINSERVERINI,
                    ClientConstants.ELMERAIDRIVE, "FailPercentForMissing", NotifyFailureForMissingFiles == true ? "1" : "0");

                //Restore file settings
                ObjUtil.WriteUserProfile(GlobalOp.sAppPath + ClientConstants.IBCOMMON + "\\", ClientConstants.IBWINIDRIVEINI,
                    ClientConstants.ELMERAIDRIVE, "RESTORELOC", (RestoreFileSettings == true) ? "1" : "0");

                //Backup Schedule Failure Alert
                ObjUtil.WriteUserProfile(GlobalOp.sAppPath + ClientConstants.IBCOMMON + "\\" + strUserName + "\\", ClientConstants.IBWINSERVERINI,
                    ClientConstants.ELMERAIDRIVE, "NoofDays", ScheduleFailAlertDays.ToString());

                //IsBatteryStopScheduledJobs
                ObjUtil.WriteUserProfile(GlobalOp.sAppPath + ClientConstants.IBCOMMON + "\\", ClientConstants.IBWINIDRIVEINI,
                    ClientConstants.ELMERAIDRIVE, "ConsiderBatteryLevel", (IsBatteryStopScheduledJobs == true) ? "1" : "0");

                //Battery Percentage
                ObjUtil.WriteUserProfile(GlobalOp.sAppPath + ClientConstants.IBCOMMON + "\\", ClientConstants.IBWINIDRIVEINI,
                    ClientConstants.ELMERAIDRIVE, "Power", BatteryPercentage.ToString());

                // Powered Off Scheduled Jobs
                ObjUtil.WriteUserProfile(GlobalOp.sAppPath + ClientConstants.IBCOMMON + "\\", ClientConstants.IBWINIDRIVEINI,
                    ClientConstants.ELMERAIDRIVE, "SHUTDOWN", (IsPoweroffScheduledJobs == true) ? "1" : "0");

                // Put Systemin Sleep
                ObjUtil.WriteUserProfile(GlobalOp.sAppPath + ClientConstants.IBCOMMON + "\\", ClientConstants.IBWINIDRIVEINI,
                   ClientConstants.ELMERAIDRIVE, "SLEEPMODE", (IsHybernate == true) ? "1" : "0");

                // Upload multi chunks
                ObjUtil.WriteUserProfile(GlobalOp.sAppPath + ClientConstants.IBCOMMON + "\\", ClientConstants.IBWINIDRIVEINI,
                    ClientConstants.ELMERAIDRIVE, "MULTIENGINE", (UploadMultiChunks == true) ? "1" : "0");

                // single profile: the stored value lists profile names separated by "<<"
                string strSingleProfiles = string.Empty;
                // Read-modify-write of the shared SingleProfile list, so the entries belonging to
                // other profiles are preserved.
                ObjUtil.ReadUserProfile(GlobalOp.sAppPath + ClientConstants.IBCOMMON + "\\", ClientConstants.IBWINIDRIVEINI,
                    ClientConstants.ELMERAIDRIVE, "SingleProfile", ref strSingleProfiles);
                string strCurProfile = Util.StripSpecialChars((Util.GetCurrentProfilename()));
                // Removes every case-insensitive occurrence of the current profile, then adds it
                // back once if IsSingleProfile is set. For example, "Home<<work" with current
                // profile "Work" becomes "Home" when off and "Home<<Work" when on.
                var lstSingleProfiles = (strSingleProfiles ?? string.Empty).Split(new string[] { "<<" }, StringSplitOptions.RemoveEmptyEntries)
                    .Where(k => k.ToLowerInvariant() != strCurProfile.ToLowerInvariant()).ToList();
                if (IsSingleProfile)
                    lstSingleProfiles.Add(strCurProfile);
                ObjUtil.WriteUserProfile(GlobalOp.sAppPath + ClientConstants.IBCOMMON + "\\", ClientConstants.IBWINIDRIVEINI,
                    ClientConstants.ELMERAIDRIVE, "SingleProfile", string.Join("<<", lstSingleProfiles));

                // Schedule failure alert
                ObjUtil.WriteUserProfile(GlobalOp.sAppPath + ClientConstants.IBCOMMON + "\\" + strUserName + "\\", ClientConstants.IBWINSERVERINI,
                       ClientConstants.ELMERAIDRIVE, "SchAlert", (AlertScheduleFails == true) ? "1" : "0");

                // Passes the inverse of IsSingleProfile for the current stripped profile name.
                ObjUtil.SetRestLdbIniUploadListing("SingleProfile", Util.StripSpecialChars((Util.GetCurrentProfilename())),
                    IsSingleProfile ? false : true);

                //Update initial Settings with changed settings
                if (UtilDedup.Instance.IsDedupServer)
                {
                    // Refreshing the snapshot after the writes makes IsGeneralSettingsChanged
                    // report no change until the user edits again. The dedup-only keys are
                    // refreshed under the same condition they are compared under.
                    AddToBriveDorInitialSettings("AlertBackupsetDays", AlertBackupsetDays.ToString());
                    AddToBriveDorInitialSettings("NotifyBackupTime", NotifyBackupTime.ToString());
                }
                AddToBriveDorInitialSettings("AutoUpdateStatus", NotifyUpdates.ToString().Trim());
                AddToBriveDorInitialSettings("DEDUPCHECKED", IsDedupEnable.ToString().Trim());
                // Recorded under "OptimizeResourceChecked", which the change check does not read,
                // so the comparison below still sees the earlier ISNETWORKRESOURCEOPTIMISED value.
                AddToBriveDorInitialSettings("OptimizeResourceChecked", IsOptimizeResourceEnabled.ToString().Trim());
                AddToBriveDorInitialSettings("FailurePercentage", FailurePercentage.ToString());
                AddToBriveDorInitialSettings("RetainWimlibVersion", RetainWimlibVersion.ToString());
                AddToBriveDorInitialSettings("IgnoreFilePermission", IgnoreFilePermission.ToString());
                AddToBriveDorInitialSettings("RestoreFileSettings", RestoreFileSettings.ToString());
                AddToBriveDorInitialSettings("MissFilesPer", MissFilesPer.ToString());
                AddToBriveDorInitialSettings("NotifyFailureForMissingFiles", NotifyFailureForMissingFiles.ToString());
                AddToBriveDorInitialSettings("ScheduleFailAlertDays", ScheduleFailAlertDays.ToString());
                AddToBriveDorInitialSettings("IsBatteryStopScheduledJobs", IsBatteryStopScheduledJobs.ToString());
                AddToBriveDorInitialSettings("Power", BatteryPercentage.ToString());
                AddToBriveDorInitialSettings("IsPoweroffScheduledJobs", IsPoweroffScheduledJobs.ToString());
                AddToBriveDorInitialSettings("IsHybernate", IsHybernate.ToString());
                AddToBriveDorInitialSettings("UploadMultiChunks", UploadMultiChunks.ToString());
                AddToBriveDorInitialSettings("SingleProfile", IsSingleProfile.ToString());
                AddToBriveDorInitialSettings("AlertScheduleFails", AlertScheduleFails.ToString());

                // Only when the optimize-resource state actually changed does this send
                // LSOStatusChangedCommand over the TCP client with "1" or "0", and then record the
                // new value.
                if (GetInitialSettings("ISNETWORKRESOURCEOPTIMISED") != IsOptimizeResourceEnabled.ToString().Trim())
                {
                    TCPClientWrapper.Instance.SendMessage(new LSOStatusChangedCommand(strUserName, GlobalOp.sprofilename,
                        IsOptimizeResourceEnabled == true ? "1" : "0"));
                    AddToBriveDorInitialSettings("ISNETWORKRESOURCEOPTIMISED", IsOptimizeResourceEnabled.ToString().Trim());
                }

                // Also writes the open-file cache path here, null characters stripped and
                // Unicode-encoded. The snapshot entry uses the key "OPENFILEPATH", while the
                // file-backup change check reads "SelectedFolder".
                ObjUtil.WriteFile(GlobalOp.sAppPath + IBCOMMON + "\\" + strUserName + "\\", OPENFILEPATH,
                    Util.StripNull(SelectedFolder), Encoding.Unicode);
                AddToBriveDorInitialSettings("OPENFILEPATH", SelectedFolder);

                // Runs after RESTORELOC is written, so the restore view can refresh its location
                // controls.
                RestoreViewModelService.Instance.RestoreVM.SetRestoreLocationVisibility();
            }
            catch (Exception exception)
            {
                // An exception stops the remaining steps: values already written stay in the
                // files, while later writes and the snapshot refresh are skipped.
                ObjUtil.Write_UITrace("Error in SettingsViewModel.SaveGeneralSettings " + exception.Message);
            }
        }//End SaveGeneralSettings

        #endregion

        #region File Backup

        /// <summary>
        /// Loads the open-file switch first and then the cache folder and its visibility; the two
        /// have no data dependency on each other.
        /// </summary>
        private void LoadFileBackupSettings(string strUserName)
        {
            LoadOpenFileCheckSetings();
            LoadFileCacheBackupSettings(strUserName);
        }//End LoadFileBackupSettings()

        /// <summary>
        /// obj is cast with as, so anything that is not a UserControl reaches SelectCacheFolder as
        /// null. An empty or null result, such as a cancelled dialog, leaves SelectedFolder
        /// unchanged.
        /// </summary>
        private void OpenFileBrowse(object obj)
        {
            try
            {
                string strSelectionPath = SelectCacheFolder(obj as System.Windows.Controls.UserControl);
                if (!String.IsNullOrEmpty(strSelectionPath))
                {
                    SelectedFolder = strSelectionPath;
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in Settings.OpenFileBrowse " + ex.Message);
            }
        }//End OpenFileBrowse()

        /// <summary>
        /// Reads USEVSS, where absent or empty means enabled. The "1" test is not trimmed, so " 1"
        /// counts as disabled.
        /// </summary>
        private void LoadOpenFileCheckSetings()
        {
            string strOutValue = string.Empty;

            try
            {
                ObjUtil.ReadUserProfile(GlobalOp.sAppPath + ClientConstants.IBCOMMON + "\\", ClientConstants.IBWINIDRIVEINI,
                    ClientConstants.ELMERAIDRIVE, "USEVSS", ref strOutValue);

                if (string.IsNullOrEmpty(strOutValue) || strOutValue == "1")
                    IsOpenFileBackupChecked = true;
                else
                    IsOpenFileBackupChecked = false;

                AddToBriveDorInitialSettings("IsOpenFileBackupChecked", IsOpenFileBackupChecked.ToString());
            }
            catch (Exception exception)
            {
                ObjUtil.Write_UITrace("Error in Settings.LoadOpenFileCheckSetings " + exception.Message);
            }
        }//End LoadOpenFileCheckSetings()

        /// <summary>
        /// Loads the cache folder from the per-user file, falls back to the application path, and
        /// decides whether the path field is shown.
        /// </summary>
        private void LoadFileCacheBackupSettings(string strUserName)
        {
            string strOutValue = string.Empty;

            try
            {
                ObjUtil.Read_File(GlobalOp.sAppPath + ClientConstants.IBCOMMON + "\\" + strUserName + "\\",
                                   ClientConstants.OPENFILEPATH, ref strOutValue);

                SelectedFolder = Util.StripNull(strOutValue);

                // An empty path falls back to GlobalOp.sAppPath. So does a path equal to
                // LocalApplicationData + "\" + strPortable with its spaces removed, compared
                // case-insensitively after trimming a trailing backslash.
                if (SelectedFolder.Trim() == "")
                    SelectedFolder = GlobalOp.sAppPath;
                else if ((SelectedFolder.Trim().TrimEnd('\\').ToLowerInvariant()) == (Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) +
                    "\\" + strPortable.Replace(" ", string.Empty).Trim()).ToLowerInvariant())
                    SelectedFolder = GlobalOp.sAppPath;

                // The snapshot is taken after the fallback, so the substituted path becomes the
                // baseline and is not reported as a change.
                AddToBriveDorInitialSettings("SelectedFolder", SelectedFolder);

                string strisNewCygWin = string.Empty;
                string strisNewOpenfileitm = string.Empty;
                ObjUtil.ReadUserProfile(GlobalOp.sAppPath + ClientConstants.IBCOMMON + "\\", ClientConstants.IBWINIDRIVEINI,
                    ClientConstants.ELMERAIDRIVE, "IsNewCygWin", ref strisNewCygWin);
                ObjUtil.ReadUserProfile(GlobalOp.sAppPath + ClientConstants.IBCOMMON + "\\", ClientConstants.IBWINIDRIVEINI,
                    ClientConstants.ELMERAIDRIVE, "ISNEWOPENFILEBACKUP", ref strisNewOpenfileitm);

                // The path is hidden only when IsNewCygWin is exactly "1" and ISNEWOPENFILEBACKUP
                // is anything other than exactly "0". That includes an absent or empty value.
                if (strisNewCygWin == "1" && strisNewOpenfileitm != "0")
                {
                    HideCachePath(true);
                }
                else
                {
                    HideCachePath(false);
                }
            }
            catch (Exception exception)
            {
                ObjUtil.Write_UITrace("Error in Settings.LoadFileCacheBackupSettings " + exception.Message);
            }
        }

        /// <summary>
        /// Inverts the flag: passing true hides the open-file path field, passing false shows it.
        /// </summary>
        private void HideCachePath(bool isnewcygwin)
        {
            IsShowOpenFilePath = !isnewcygwin;
        }

        /// <summary>
        /// Compares the two file-backup keys recorded by the loaders and by SaveFileBackupSettings.
        /// Exceptions, including a null SelectedFolder, are swallowed and reported as no change.
        /// </summary>
        private bool IsFileBackupSettingsChanged()
        {
            try
            {
                if (GetInitialSettings("IsOpenFileBackupChecked") != IsOpenFileBackupChecked.ToString())
                    return true;

                if (GetInitialSettings("SelectedFolder") != SelectedFolder.ToString())
                    return true;
            }
            catch (Exception)
            {
            }
            return false;
        }//End IsFileBackupSettingsChanged()

        /// <summary>
        /// Writes USEVSS and the cache-path file, then refreshes the same two snapshot keys that
        /// IsFileBackupSettingsChanged reads. If a write throws, the snapshot keeps its old values.
        /// </summary>
        private void SaveFileBackupSettings(string strUserName)
        {
            try
            {
                ObjUtil.WriteUserProfile(GlobalOp.sAppPath + ClientConstants.IBCOMMON + "\\", ClientConstants.IBWINIDRIVEINI,
                    ClientConstants.ELMERAIDRIVE, "USEVSS", IsOpenFileBackupChecked ? "1" : "0");

                //Openfile Cache Backup Path
                ObjUtil.WriteFile(GlobalOp.sAppPath + ClientConstants.IBCOMMON + "\\" + strUserName + "\\", ClientConstants.OPENFILEPATH,
                        Util.StripNull(SelectedFolder), Encoding.Unicode);

                AddToBriveDorInitialSettings("IsOpenFileBackupChecked", IsOpenFileBackupChecked.ToString());
                AddToBriveDorInitialSettings("SelectedFolder", SelectedFolder.ToString());
            }
            catch (Exception exception)
            {
                ObjUtil.Write_UITrace("Error in Settings.SaveFileBackupSettings " + exception.Message);
            }
        }//End SaveFileBackupSettings()

        #endregion
    }
}
