/*
 * Loads, compares and saves four groups of settings for the settings screen: CPU throttle, archive
 * cleanup, bandwidth with auto-pause, and the exclude list. Each Load method reads values from
 * INI-style profiles through ObjUtil.ReadUserProfile, fills the bound properties and records
 * string snapshots, either through AddToBriveDorInitialSettings or in ArchiveCleanupDictionary.
 * The IsXxxChanged methods compare current property values with those snapshots. The Save methods
 * write the values back and refresh the snapshots, so later comparisons start from the saved
 * state. Exclude items come from a JSON file of named string sets; the add, remove and reset
 * handlers return early when CheckAndShowBackupRunningMessage returns true.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Forms;
using Client.Utility;
using GarviNix;
using GarviNix.MFTEnumeration;
using GarviNix.TCP;
using GarviNix.Utility;
using BriveDor.ViewModels.BaseViewModels;
using BriveDor.ViewModels.TCP;
using BriveDor.ViewModels.Utility;
using IDUserControlLib.ViewModels.MessageBoxServices;
using IDUserControlLib.ViewModels.Utility;
using BriveDor.ViewModels.ViewModelServices;
using Newtonsoft.Json;
using Sync;

namespace BriveDor.ViewModels.Settings
{
    public partial class SettingsViewModel : BaseViewModel
    {
        #region CPUThrottle

        /// <summary>
        /// Reads two values from the IBWINIDRIVEINI profile: ISCPUTHROTTLE decides whether the
        /// throttle control is shown, and CPUTHROTTLE gives the percentage, which defaults to 100
        /// when empty. The percentage string is recorded as the snapshot before it is converted. A
        /// non-numeric value therefore leaves the snapshot set while Convert.ToInt32 throws, and
        /// the exception is only traced.
        /// </summary>
        private void LoadCPUThrottle()
        {
            try
            {
                string ISCPUTHROTTLE = string.Empty;
                ObjUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "ISCPUTHROTTLE", ref ISCPUTHROTTLE);
                // Only the exact text "1", after trimming, shows the control; any other value,
                // including empty, hides it.
                if (ISCPUTHROTTLE.Trim() == "1")
                {
                    CPUThrottleVisible = true;
                }
                else
                {
                    CPUThrottleVisible = false;
                }

                string strCPUThrottlePercentage = "";
                ObjUtil.ReadUserProfile(GlobalOp.sAppPath + "IBCOMMON\\", IBWINIDRIVEINI, ELMERAIDRIVE, "CPUTHROTTLE", ref strCPUThrottlePercentage);

                if (!String.IsNullOrEmpty(strCPUThrottlePercentage))
                {
                    AddToBriveDorInitialSettings("CPUTHROTTLE", strCPUThrottlePercentage);
                    CPUThrottleValue = Convert.ToInt32(strCPUThrottlePercentage);
                }
                else
                {
                    AddToBriveDorInitialSettings("CPUTHROTTLE", "100");
                    CPUThrottleValue = 100;
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in Settings.LoadCPUThrottle: " + ex.Message);
            }
        }

        /// <summary>
        /// Records the new value as the snapshot first and then writes it to the same CPUTHROTTLE
        /// entry that LoadCPUThrottle reads, so the snapshot holds the new value even when the
        /// write does not succeed.
        /// </summary>
        private void SaveCPUThrottle()
        {
            try
            {
                AddToBriveDorInitialSettings("CPUTHROTTLE", CPUThrottleValue.ToString());
                ObjUtil.WriteUserProfile(GlobalOp.sAppPath + "IBCOMMON\\", IBWINIDRIVEINI, ELMERAIDRIVE, "CPUTHROTTLE", CPUThrottleValue.ToString());
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region ArchiveCleanup

        /// <summary>
        /// Fills the combobox lists, then reads the archive cleanup entries from the per-user
        /// IBWINSERVERINI profile, in the folder built from sAppPath, IBCOMMON and the user name.
        /// The result is stored as string snapshots in ArchiveCleanupDictionary for
        /// IsArchiveCleanupSettingsChanged.
        /// </summary>
        private void LoadArchiveCleanupSettings()
        {
            try
            {
                LoadComboboxData();
                ArchiveCleanupDictionary.Clear();
                GlobalOperation globalClient = new GlobalOperation();
                string AUTOYSNC = "";
                ObjUtil.ReadUserProfile(globalClient.sAppPath + IBCOMMON + "\\" + globalClient.sUsername + "\\", IBWINSERVERINI, ELMERAIDRIVE, "AUTOSYNC", ref AUTOYSNC);
                // With AUTOSYNC "1" the stored days and percent are used, falling back to 30 and 5
                // when empty; with any other value the stored ones are ignored and both defaults
                // apply. For example, AUTOSYNC "1" with an empty AutoSyncDays and AutoSyncPercent
                // "10" gives SelectedDay 30 and SelectedPercent 10.
                if (AUTOYSNC.Trim() == "1")
                {
                    IsPeriodicCleanupOn = true;
                    ObjUtil.ReadUserProfile(globalClient.sAppPath + IBCOMMON + "\\" + globalClient.sUsername + "\\", IBWINSERVERINI, ELMERAIDRIVE, "AutoSyncDays", ref AUTOYSNC);
                    if (AUTOYSNC.Trim() == "")
                    {
                        SelectedDay = 30;
                    }
                    else
                    {
                        SelectedDay = Convert.ToInt32(AUTOYSNC);
                    }
                    ObjUtil.ReadUserProfile(globalClient.sAppPath + IBCOMMON + "\\" + globalClient.sUsername + "\\", IBWINSERVERINI, ELMERAIDRIVE, "AutoSyncPercent", ref AUTOYSNC);
                    if (AUTOYSNC.Trim() == "")
                    {
                        SelectedPercent = 5;
                    }
                    else
                    {
                        SelectedPercent = Convert.ToInt32(AUTOYSNC);
                    }
                }
                else
                {
                    SelectedDay = 30;
                    SelectedPercent = 5;
                    IsPeriodicCleanupOn = false;
                }
                AUTOYSNC = null;
                // IntCleanupPercent is read whatever AUTOSYNC holds; an empty value gives
                // SelectedFilePercent 100.
                ObjUtil.ReadUserProfile(globalClient.sAppPath + IBCOMMON + "\\" + globalClient.sUsername + "\\", IBWINSERVERINI, ELMERAIDRIVE, "IntCleanupPercent", ref AUTOYSNC);
                if (AUTOYSNC.Trim() == "")
                {
                    SelectedFilePercent = 100;
                }
                else
                {
                    SelectedFilePercent = Convert.ToInt32(AUTOYSNC);
                }
                // The dictionary is cleared again right before the adds because Dictionary.Add
                // throws on a key that is already present.
                ArchiveCleanupDictionary.Clear();
                ArchiveCleanupDictionary.Add("PeriodicCleanupEnableSwitch", IsPeriodicCleanupOn.ToString());
                ArchiveCleanupDictionary.Add("cmbInteractivePercentage", Convert.ToString(SelectedFilePercent));
                ArchiveCleanupDictionary.Add("cmbDays", Convert.ToString(SelectedDay));
                ArchiveCleanupDictionary.Add("cmbPerc", Convert.ToString(SelectedPercent));
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in Settings.LoadArchiveCleanupSettings: " + ex.Message);
            }
        }

        /// <summary>
        /// Returns true at the first snapshot that differs from its property, comparing the switch,
        /// days and percent entries in that order as strings. An empty dictionary means no snapshot
        /// was taken and is reported as unchanged. A missing key leaves the out value null, which
        /// never equals the property's string, so it reads as changed.
        /// </summary>
        private bool IsArchiveCleanupSettingsChanged()
        {
            try
            {
                if (ArchiveCleanupDictionary.Count() == 0)
                {
                    return false;
                }

                string periodicCleanupEnableValue;
                ArchiveCleanupDictionary.TryGetValue("PeriodicCleanupEnableSwitch", out periodicCleanupEnableValue);
                if (periodicCleanupEnableValue != IsPeriodicCleanupOn.ToString())
                {
                    return true;
                }

                string strDays;
                ArchiveCleanupDictionary.TryGetValue("cmbDays", out strDays);
                if (strDays != Convert.ToString(SelectedDay))
                {
                    return true;
                }
                string strPercentage;
                ArchiveCleanupDictionary.TryGetValue("cmbPerc", out strPercentage);
                if (strPercentage != Convert.ToString(SelectedPercent))
                {
                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in Settings.IsArchiveCleanupSettingsChanged: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Writes AutoSyncDays and AutoSyncPercent, then AUTOSYNC as "1" or "0", pushes the values
        /// to the remote side and rebuilds the snapshot from the current properties. After that,
        /// IsArchiveCleanupSettingsChanged reports false until the next edit. SelectedFilePercent
        /// is not written here, though its current value goes into the snapshot.
        /// </summary>
        private void SaveArchiveCleanupSettings()
        {
            try
            {
                GlobalOperation globalClient = new GlobalOperation();
                // A false return from the first write triggers one more identical write; the
                // result of the second write is not checked.
                if (!ObjUtil.WriteUserProfile(globalClient.sAppPath + IBCOMMON + "\\" + globalClient.sUsername + "\\", IBWINSERVERINI, ELMERAIDRIVE, "AutoSyncDays", Convert.ToString(SelectedDay)))
                {
                    ObjUtil.WriteUserProfile(globalClient.sAppPath + IBCOMMON + "\\" + globalClient.sUsername + "\\", IBWINSERVERINI, ELMERAIDRIVE, "AutoSyncDays", Convert.ToString(SelectedDay));
                }
                int cmbpercentvalue = SelectedPercent;
                if (!ObjUtil.WriteUserProfile(globalClient.sAppPath + IBCOMMON + "\\" + globalClient.sUsername + "\\", IBWINSERVERINI, ELMERAIDRIVE, "AutoSyncPercent", Convert.ToString(cmbpercentvalue)))
                {
                    ObjUtil.WriteUserProfile(globalClient.sAppPath + IBCOMMON + "\\" + globalClient.sUsername + "\\", IBWINSERVERINI, ELMERAIDRIVE, "AutoSyncPercent", Convert.ToString(cmbpercentvalue));
                }
                if (IsPeriodicCleanupOn)
                {
                    ObjUtil.WriteUserProfile(globalClient.sAppPath + IBCOMMON + "\\" + globalClient.sUsername + "\\", IBWINSERVERINI, ELMERAIDRIVE, "AUTOSYNC", "1");
                }
                else
                {
                    ObjUtil.WriteUserProfile(globalClient.sAppPath + IBCOMMON + "\\" + globalClient.sUsername + "\\", IBWINSERVERINI, ELMERAIDRIVE, "AUTOSYNC", "0");
                }
                // Runs after the writes because UpdatetoRemoteManage reads its values back from
                // the profile rather than from the properties.
                UpdatetoRemoteManage();
                ArchiveCleanupDictionary.Clear();
                ArchiveCleanupDictionary.Add("PeriodicCleanupEnableSwitch", IsPeriodicCleanupOn.ToString());
                ArchiveCleanupDictionary.Add("cmbInteractivePercentage", Convert.ToString(SelectedFilePercent));
                ArchiveCleanupDictionary.Add("cmbDays", Convert.ToString(SelectedDay));
                ArchiveCleanupDictionary.Add("cmbPerc", Convert.ToString(SelectedPercent));
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in Settings.SaveArchiveCleanupSettings: " + ex.Message);
            }
        }

        /// <summary>
        /// Reads AUTOSYNC, AutoSyncDays and AutoSyncPercent back from the per-user profile and
        /// sends them in a RemoteManagArchiveCleanupCommand, both as a dictionary and as a single
        /// item string. A failure is traced and the method returns without retrying.
        /// </summary>
        private void UpdatetoRemoteManage()
        {
            string strauto = string.Empty, strSyncfreqdays = string.Empty, strSyncfreqper = string.Empty, sFinalRMItems = string.Empty;

            GlobalOperation globalClient = new GlobalOperation();
            try
            {
                // These reads use sAppPath as the base folder, the same folder the values are saved under.
                ObjUtil.ReadUserProfile(globalClient.sAppPath + IBCOMMON + "\\" + globalClient.sUsername + "\\", IBWINSERVERINI, ELMERAIDRIVE, "AUTOSYNC", ref strauto);
                ObjUtil.ReadUserProfile(globalClient.sAppPath + IBCOMMON + "\\" + globalClient.sUsername + "\\", IBWINSERVERINI, ELMERAIDRIVE, "AutoSyncDays", ref strSyncfreqdays);
                ObjUtil.ReadUserProfile(globalClient.sAppPath + IBCOMMON + "\\" + globalClient.sUsername + "\\", IBWINSERVERINI, ELMERAIDRIVE, "AutoSyncPercent", ref strSyncfreqper);

                IDictionary<string, string> dictRMItems = new Dictionary<string, string>
                {
                    {"arch_cleanup_checked",strauto},
                    {"freq_days",strSyncfreqdays},
                    {"freq_percent",strSyncfreqper}
                };

                // For AUTOSYNC "1", AutoSyncDays "30" and AutoSyncPercent "5" this yields <item
                // arch_cleanup_checked="1" freq_days="30" freq_percent="5"/>. Values are inserted
                // exactly as read, so an empty entry gives an empty attribute.
                sFinalRMItems = string.Format("<item arch_cleanup_checked=\"{0}\" freq_days=\"{1}\" freq_percent=\"{2}\"/>", strauto, strSyncfreqdays, strSyncfreqper);
                TCPClientWrapper.Instance.SendMessage(new RemoteManagArchiveCleanupCommand(globalClient.sUsername, globalClient.sprofilename, sFinalRMItems, dictRMItems));
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in Settings.UpdatetoRemoteManage: " + ex.Message);
            }
        }
        /// <summary>
        /// Replaces the three option lists with new collections on each call. Days run from 5 to 30
        /// (26 entries), cleanup percentages from "5%" to "25%" (21 entries) and file percentages
        /// from "1%" to "100%" (100 entries).
        /// </summary>
        private void LoadComboboxData()
        {
            try
            {
                DaysList = new ObservableCollection<string>();
                PercentageList = new ObservableCollection<string>();
                FilesPercentageList = new ObservableCollection<string>();

                for (int i = 5; i <= 30; i++)
                {
                    DaysList.Add(i.ToString());
                }
                for (int i = 5; i <= 25; i++)
                {
                    PercentageList.Add(i.ToString() + "%");
                }

                for (int i = 1; i <= 100; i++)
                {
                    FilesPercentageList.Add(i.ToString() + "%");
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in Settings.LoadComboboxData: " + ex.Message);
            }
        }
        #endregion

        #region Exclude
        /// <summary>
        /// Reads AUTOPAUSECHECK from the IBWINIDRIVEINI profile, where only "1" enables auto-pause,
        /// records it as the IsAutoPauseChcked snapshot and loads the matching bandwidth values.
        /// strSyncConfigFile is resolved only while it is empty and a non-empty user name is given.
        /// syncAppDataFilePath is recomputed on every call, and WriteSyncBandwidth writes to it.
        /// </summary>
        private void LoadBandwidthSettings(string strUserName)
        {
            string isAutoPause = string.Empty;

            try
            {
                ObjUtil.ReadUserProfile(GlobalOp.sAppPath + "IBCOMMON\\", ClientConstants.IBWINIDRIVEINI, ClientConstants.ELMERAIDRIVE, "AUTOPAUSECHECK", ref isAutoPause);
                bool bAutoPause = isAutoPause == "1";
                IsAutoPauseChecked = bAutoPause;
                // The same key spelling, IsAutoPauseChcked, is read back by
                // IsBandWidthSettingsChanged and rewritten by SaveBandwidthSettings.
                AddToBriveDorInitialSettings("IsAutoPauseChcked", IsAutoPauseChecked.ToString());
                SetBandwidthValues(bAutoPause);
                if (string.IsNullOrEmpty(strSyncConfigFile) && !string.IsNullOrEmpty(strUserName))
                {
                    strSyncConfigFile = PathEngine.GetSyncConfigFullFilePath(strUserName);
                }
                syncAppDataFilePath = PathEngine.GetSyncAppDataFullFilePath(strUserName);
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in Settings.LoadBandwidthSettings: " + ex.Message);
            }
        }

        /// <summary>
        /// With auto-pause on, the in-use and not-in-use limits are read from the AUTOPAUSE
        /// section, with defaults 25 and 100. With it off, only BANDWIDTH under ELMERAIDRIVE is
        /// read, with default 100. All three properties are recorded as snapshots either way, so
        /// the ones not read keep whatever value they already held. Convert.ToUInt16 accepts 0 to
        /// 65535; a non-numeric or out-of-range string throws, the exception is traced and none of
        /// the three snapshots is recorded.
        /// </summary>
        private void SetBandwidthValues(bool bAutoPauseChecked)
        {
            string bandWidth = string.Empty;
            try
            {
                if (bAutoPauseChecked)
                {
                    ObjUtil.ReadUserProfile(GlobalOp.sAppPath + "IBCOMMON\\", ClientConstants.IBWINIDRIVEINI, "AUTOPAUSE", "BANDWIDTHPAUSE", ref bandWidth);
                    if (bandWidth == "")
                        bandWidth = "25";
                    this.PCinUseBandWidthValue = Convert.ToUInt16(bandWidth);
                    bandWidth = string.Empty;
                    ObjUtil.ReadUserProfile(GlobalOp.sAppPath + "IBCOMMON\\", ClientConstants.IBWINIDRIVEINI, "AUTOPAUSE", "PCNOTINUSE", ref bandWidth);
                    if (bandWidth == "")
                        bandWidth = "100";
                    this.PCNotinUseBandWidthValue = Convert.ToUInt16(bandWidth);
                }
                else
                {
                    bandWidth = string.Empty;
                    ObjUtil.ReadUserProfile(GlobalOp.sAppPath + "IBCOMMON\\", ClientConstants.IBWINIDRIVEINI, ELMERAIDRIVE, "BANDWIDTH", ref bandWidth);
                    if (bandWidth == "")
                        bandWidth = "100";
                    this.ThrottleValue = Convert.ToUInt16(bandWidth);
                }

                AddToBriveDorInitialSettings("PCinUseBandWidthValue", this.PCinUseBandWidthValue.ToString());
                AddToBriveDorInitialSettings("PCNotinUseBandWidthValue", this.PCNotinUseBandWidthValue.ToString());
                AddToBriveDorInitialSettings("ThrottleValue", this.ThrottleValue.ToString());

            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in Settings.SetBandwidthValues: " + ex.Message);
            }
        }

        /// <summary>
        /// Compares each stored snapshot with the current value as strings and returns true at the
        /// first difference, in the order auto-pause, in-use, not-in-use, throttle. An exception is
        /// traced and treated as unchanged.
        /// </summary>
        private bool IsBandWidthSettingsChanged()
        {
            try
            {
                string bAutoPauseChecked, bBandWidthPause, bPCNotinUse, bBandWidth;

                bAutoPauseChecked = GetInitialSettings ( "IsAutoPauseChcked");
                if (bAutoPauseChecked != IsAutoPauseChecked.ToString())
                    return true;

                bBandWidthPause = GetInitialSettings("PCinUseBandWidthValue");
                if (bBandWidthPause != PCinUseBandWidthValue.ToString())
                    return true;

                bPCNotinUse = GetInitialSettings("PCNotinUseBandWidthValue");
                if (bPCNotinUse != PCNotinUseBandWidthValue.ToString())
                    return true;

                bBandWidth = GetInitialSettings("ThrottleValue");
                if (bBandWidth != ThrottleValue.ToString())
                    return true;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in Settings.IsBandWidthSettingsChanged: " + ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Writes the four bandwidth values and updates each snapshot only when its own write
        /// returns true. A value whose write fails therefore stays different from its snapshot, and
        /// IsBandWidthSettingsChanged keeps reporting a change.
        /// </summary>
        private void SaveBandwidthSettings()
        {
            try
            {
                if (ObjUtil.WriteUserProfile(GlobalOp.sAppPath + "IBCOMMON\\", ClientConstants.IBWINIDRIVEINI,
                    "AUTOPAUSE", "PCNOTINUSE",
                    string.Format("{0}", PCNotinUseBandWidthValue.ToString())))
                {
                    AddToBriveDorInitialSettings("PCNotinUseBandWidthValue",
                        PCNotinUseBandWidthValue.ToString());
                }
                if (ObjUtil.WriteUserProfile(GlobalOp.sAppPath + "IBCOMMON\\",
                    ClientConstants.IBWINIDRIVEINI, ClientConstants.ELMERAIDRIVE, "AUTOPAUSECHECK",
                    IsAutoPauseChecked ? "1" : "0"))
                {
                    AddToBriveDorInitialSettings("IsAutoPauseChcked", IsAutoPauseChecked.ToString());
                }

                if (ObjUtil.WriteUserProfile(GlobalOp.sAppPath + "IBCOMMON\\",
                    ClientConstants.IBWINIDRIVEINI, "AUTOPAUSE", "BANDWIDTHPAUSE",
                    string.Format("{0}", PCinUseBandWidthValue.ToString())))
                {
                    AddToBriveDorInitialSettings("PCinUseBandWidthValue",
                        PCinUseBandWidthValue.ToString());
                }

                if (ObjUtil.WriteUserProfile(GlobalOp.sAppPath + "IBCOMMON\\",
                    ClientConstants.IBWINIDRIVEINI, ClientConstants.ELMERAIDRIVE, "BANDWIDTH",
                    string.Format("{0}", ThrottleValue.ToString())))
                {
                    AddToBriveDorInitialSettings("ThrottleValue",
                        ThrottleValue.ToString());
                }
                // bLockSyncWrite keeps a second WriteSyncBandwidth from starting while one is in
                // progress. WriteSyncBandwidth catches its own exceptions, so the reset on the
                // following line is reached even when that write fails.
                if (IDRIVEAPPLICATION == 1 && !bLockSyncWrite)
                {
                    bLockSyncWrite = true;
                    WriteSyncBandwidth();
                    bLockSyncWrite = false;
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in Settings.SaveBandwidthSettings: " + ex.Message);
            }
        }

        /// <summary>
        /// Copies the bandwidth state into the sync configuration at syncAppDataFilePath: on every
        /// call, the auto-pause flag goes to ReadDeviceSpeedTest and the in-use limit to
        /// MaxUploadBandwidth. MaxUploadBandwidthIdle is written only when auto-pause is on, so
        /// with it off the file keeps its previous idle value.
        /// </summary>
        private void WriteSyncBandwidth()
        {
            try
            {
                UserSettingsReaderWriter.SetConfigurationValue(syncAppDataFilePath, ConfigurationKey.ReadDeviceSpeedTest,
                    IsAutoPauseChecked.ToString());
                UserSettingsReaderWriter.SetConfigurationValue(syncAppDataFilePath, ConfigurationKey.MaxUploadBandwidth,
                    PCinUseBandWidthValue.ToString());

                if (IsAutoPauseChecked)
                    UserSettingsReaderWriter.SetConfigurationValue(
                        syncAppDataFilePath, ConfigurationKey.MaxUploadBandwidthIdle, PCNotinUseBandWidthValue.ToString());
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in Settings.WriteSyncBandwidth : " + ex.ToString());
            }
        }

        /// <summary>
        /// Builds the exclude list from the JSON file in the app data IBCOMMON folder, a map from
        /// category key to a set of strings. Default and propagated entries become non-editable
        /// models and user entries editable ones. A missing or empty file, missing keys or a parse
        /// error all yield an empty set; a parse error also writes a trace entry.
        /// </summary>
        private HashSet<SettingsModel> LoadExcludeData()
        {
            HashSet<SettingsModel> lstExcludeItems = new HashSet<SettingsModel>();
            try
            {
                HashSet<SettingsModel> defaultExcludes = new HashSet<SettingsModel>();
                HashSet<SettingsModel> propagatedExcludes = new HashSet<SettingsModel>();
                HashSet<SettingsModel> userExcludes = new HashSet<SettingsModel>();

                string excludeJSON = GarviNix.Utility.Util.GetAppDataPath() + "\\" + IBCOMMON + "\\"
                    + ClientConstants.EXCLUDEJSONFILE;

                if (File.Exists(excludeJSON))
                {
                    string jsonStr = File.ReadAllText(excludeJSON, Encoding.UTF8);

                    if (!string.IsNullOrEmpty(jsonStr))
                    {
                        Dictionary<string, HashSet<string>> dictExcludeItems =
                            JsonConvert.DeserializeObject<Dictionary<string, HashSet<string>>>(jsonStr);

                        if ((dictExcludeItems != null) && dictExcludeItems.ContainsKey(ClientConstants.DEFAULTEXCLUDEITEMSKEY))
                        {
                            defaultExcludes = new HashSet<SettingsModel>(dictExcludeItems[ClientConstants.DEFAULTEXCLUDEITEMSKEY].Select(x =>
                                new SettingsModel(x, false, false, true)));
                        }

                        if ((dictExcludeItems != null) && dictExcludeItems.ContainsKey(ClientConstants.PROPAGATEDEXCLUDEITEMSKEY))
                        {
                            propagatedExcludes = new HashSet<SettingsModel>(dictExcludeItems[ClientConstants.PROPAGATEDEXCLUDEITEMSKEY].Select(x =>
                                new SettingsModel(x, false, false, true)));
                        }

                        if ((dictExcludeItems != null) && dictExcludeItems.ContainsKey(ClientConstants.USEREXCLUDEITEMSKEY))
                        {
                            userExcludes = new HashSet<SettingsModel>(dictExcludeItems[ClientConstants.USEREXCLUDEITEMSKEY].Select(x =>
                                new SettingsModel(x, false, false, false)));
                        }

                        // The three sets are merged with UnionWith, which drops entries that
                        // SettingsModel's equality treats as duplicates. In that case the instance
                        // already in the set is kept, so defaults win over propagated entries, and
                        // both win over user entries.
                        defaultExcludes.UnionWith(propagatedExcludes);
                        defaultExcludes.UnionWith(userExcludes);

                        if (defaultExcludes.Count() > 0)
                        {
                            lstExcludeItems = defaultExcludes;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                this.ObjUtil.Write_Trace("Error in LoadExcludeData :" + ex.Message);
            }

            return lstExcludeItems;
        }

        /// <summary>
        /// Removes the selected exclude row and chooses the row to select next. When the removed
        /// row is the last one, the row before it is chosen: with rows A, B, C and C selected,
        /// index becomes 1, B is kept as the model and C is removed. With a single row the index is
        /// 0 and, since the list is then empty, the selection is left untouched.
        /// </summary>
        private void RemoveExcludeItemCommandExecute(object obj)
        {
            SettingsModel model = null;
            int index = 0;
            try
            {
                if (CheckAndShowBackupRunningMessage())
                {
                    return;
                }

                if (SelectedExcludeItem != null && !String.IsNullOrEmpty(SelectedExcludeItem.FileName))
                {
                    // The last row is recognised by comparing FileName, not by reference.
                    index = excludeItems.Count() <= 1 ? 0 : SelectedExcludeItem.FileName == excludeItems.LastOrDefault().FileName ?
                        excludeItems.IndexOf(SelectedExcludeItem) - 1 : excludeItems.IndexOf(SelectedExcludeItem);

                    model = excludeItems[index];
                    excludeItems.Remove(SelectedExcludeItem);
                }
                if (excludeItems.Count > 0)
                {
                    SelectedExcludeItem = model;
                    SelectedExcludeIndex = index;
                }
            }
            catch (Exception ex)
            {
                this.ObjUtil.Write_UITrace("Error in Settings.RemoveExcludeItemCommandExecute : " + ex.Message);
            }
        }

        /// <summary>
        /// Rows flagged as non-editable cannot be removed; LoadExcludeData and the reset create
        /// such rows for default and propagated entries. An empty list or no selection also
        /// disables the command.
        /// </summary>
        private bool RemoveExcludeItemCommandCanExecute(object obj)
        {
            return ExcludeItems != null && ExcludeItems.Count() > 0 && SelectedExcludeItem != null && !SelectedExcludeItem.IsNonEditableExcludeItem;
        }

        /// <summary>
        /// After a yes answer, and only when no backup is running, rebuilds the exclude list from
        /// three sources: non-editable defaults from ObjUtil.GetDefaultExcludeItems, propagated
        /// items from the JSON file, and editable defaults. User entries in the file are not read,
        /// so the reset drops them. The list is then saved and its first row selected. Finally, TCP
        /// messages ask for a regex refresh and a backup restart.
        /// </summary>
        private void ResetToDefaultExcludeItemCommandExecute(object obj)
        {
            IEnumerable<SettingsModel> lstPropSettingsModel = new HashSet<SettingsModel>();
            IEnumerable<SettingsModel> lstNonEditDefaultExcludeSettingsModel = new HashSet<SettingsModel>();
            IEnumerable<SettingsModel> lstEditDefaultExcludeSettingsModel = new HashSet<SettingsModel>();
            IEnumerable<SettingsModel> finalExcludeItems = new HashSet<SettingsModel>();
            try
            {
                string excludeJSON = APPDATA_PATH + "\\" + IBCOMMON + "\\"
                    + ClientConstants.EXCLUDEJSONFILE;

                if (CheckAndShowBackupRunningMessage())
                {
                    return;
                }
                bool dr = BriveDorMessageBoxForm.ShowYesNoDialog(Util.GetMsg(LocalizationUtility.GetLocalizedMessage("MSG_EXCLUDE_RESET_DEFAULTS"),
                   new string[] { GarviNix.AppResource.ResourceDictionary.Resources.GetResource("ELMERAIDRIVE"), string.Empty, GarviNix.AppResource.ResourceDictionary.Resources.GetResource("ELMERAIDRIVE"),
                GarviNix.AppResource.ResourceDictionary.Resources.GetResource("ELMERAIDRIVE") }), PopupType.InformationPopup, WindowType.GenericWindow);

                if (!dr)
                {
                    return;
                }
                if (File.Exists(excludeJSON))
                {
                    string jsonStr = File.ReadAllText(excludeJSON, Encoding.UTF8);

                    if (!string.IsNullOrEmpty(jsonStr))
                    {
                        Dictionary<string, HashSet<string>> dictExcludeItems =
                            JsonConvert.DeserializeObject<Dictionary<string, HashSet<string>>>(jsonStr);

                        if ((dictExcludeItems != null) && dictExcludeItems.ContainsKey(ClientConstants.PROPAGATEDEXCLUDEITEMSKEY))
                        {
                            lstPropSettingsModel = dictExcludeItems[ClientConstants.PROPAGATEDEXCLUDEITEMSKEY].Select(x =>
                                new SettingsModel(x, false, false, true));
                        }
                    }
                }

                // Indexing with [] throws KeyNotFoundException if either default key is missing.
                // The catch below traces it before the list has been changed.
                Dictionary<string, HashSet<string>> defaultExcludes = ObjUtil.GetDefaultExcludeItems();
                lstNonEditDefaultExcludeSettingsModel = defaultExcludes[ClientConstants.NONEDITABLEDEFAULTEXCLUDEITEMSKEY].
                    Select(x => new SettingsModel(x, false, false, true));
                lstEditDefaultExcludeSettingsModel = defaultExcludes[ClientConstants.EDITABLEDEFAULTEXCLUDEITEMSKEY].
                    Select(x => new SettingsModel(x, false, false, false));

                // Enumerable.Union keeps the first occurrence in source order. An entry equal
                // under SettingsModel's equality to a non-editable default is therefore dropped,
                // and the default's instance stays.
                finalExcludeItems = lstNonEditDefaultExcludeSettingsModel.Union(lstPropSettingsModel);
                finalExcludeItems = finalExcludeItems.Union(lstEditDefaultExcludeSettingsModel);
                ExcludeItems.Clear();
                // The merged models are copied again with the second and third constructor
                // arguments set to false, keeping only FileName and the non-editable flag; ToList
                // also runs the lazy Select queries built above.
                ExcludeItems = new ObservableCollection<SettingsModel>(finalExcludeItems.Select(x => new SettingsModel(x.FileName, false, false,
                    x.IsNonEditableExcludeItem)).ToList());
                // InitialExcludeItems is given a separate copy of the reset list, so the
                // reset list starts out as unchanged.
                InitialExcludeItems = new ObservableCollection<SettingsModel>(ExcludeItems.Select(x => new SettingsModel(x.FileName, false, false,
                    x.IsNonEditableExcludeItem)).ToList());
                this.SaveExcludes();
                if (ExcludeItems.Count() > 0)
                {
                    SelectedExcludeItem = ExcludeItems.FirstOrDefault();
                    SelectedExcludeIndex = 0;
                }

                TCPClientOperations.Instance.SendMessage(new TCPCommand(GarviNix.TCP.Commands.REFRESH_REGEX, string.Empty));
                ExcludedItems.Instance.RefreshExcludedItemsLists();

                if (!UtilDedup.Instance.IsDedupServer)
                {
                    ViewModelService.Instance.IsBackupSetRefreshRequested = true;
                }

                // The restart request names the user's default backup set as "Default BackupSet_"
                // followed by the Windows user name, giving "Default BackupSet_<user>".
                string sOperation = string.Format("<item username=\"{0}\" optype=\"{1}\"/>", strUserName, "backup");
                string sDefaultBackupSetName = "Default BackupSet" + "_" + Environment.UserName;
                TCPClientWrapper.Instance.SendMessage(new RestartBackupMessage(false, strUserName, Environment.UserName, sDefaultBackupSetName, sOperation));
            }
            catch (Exception ex)
            {
                this.ObjUtil.Write_UITrace("Error in Settings.ResetToDefaultExcludeItemCommandExecute : " + ex.Message);
            }
        }

        /// <summary>
        /// Appends an empty, editable row, selects it as the last item and raises SetFocusEvent.
        /// ExcludeItems is created first if it is null, so the add does not depend on a loaded
        /// list.
        /// </summary>
        private void AddExcludeItemExecute(object obj)
        {
            try
            {
                if (CheckAndShowBackupRunningMessage())
                {
                    return;
                }

                if (ExcludeItems == null)
                {
                    ExcludeItems = new ObservableCollection<SettingsModel>();
                }
                SettingsModel model = new SettingsModel(string.Empty, true, true, false);
                ExcludeItems.Add(model);

                if (ExcludeItems.Count > 0)
                {
                    SelectedExcludeItem = ExcludeItems.LastOrDefault();
                    SelectedExcludeIndex = ExcludeItems.Count - 1;
                }
                SetFocusEvent();
            }
            catch (Exception ex)
            {
                this.ObjUtil.Write_UITrace("Error in Settings.AddExcludeItemExecute : " + ex.Message);
            }
        }

        /// <summary>
        /// Gets a path from GetExclusions, then either renames the rows whose FileName equals obj
        /// or adds a new editable row. uiContext.Send runs GetExclusions synchronously on the
        /// captured context, so Path is set before the checks below.
        /// </summary>
        private void InsertFullPathCommandExecute(object obj)
        {
            string Path;
            try
            {
                Path = string.Empty;

                uiContext.Send(x => Path = GetExclusions(), null);
                if (string.IsNullOrEmpty(Path))
                    return;

                bool isFolder = false;
                bool bDriveExists = false;

                // Paths of three characters or fewer, such as a drive root like C:\ (3
                // characters), are rejected with a warning, so a whole drive cannot be excluded
                // this way.
                if (Path.Length <= 3)
                {
                    if (!bDriveExists)
                    {
                        BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizationString("LBL_EXCLUSION_ENTIREDRIVE"),
                            PopupType.WarningPopup, WindowType.GenericWindow, false);
                        bDriveExists = true;
                    }

                    return;
                }
                if (Path.ToLowerInvariant().Trim() == "My Computer".ToLowerInvariant() && !Path.Contains(@":\"))
                {
                    isFolder = this.ObjUtil.IsFolder(Path);
                }

                // obj carries the FileName of the row being edited. When it is non-empty, every
                // row with that name is renamed to the new path, and a new row is added only if
                // none matched.
                if (obj.ToString() != string.Empty)
                {
                    bool bItemExists = false;
                    for (int i = excludeItems.Count - 1; i >= 0; i--)
                    {
                        if (excludeItems[i].FileName == obj.ToString())
                        {
                            excludeItems[i].FileName = Path;
                            bItemExists = true;
                        }
                    }

                    if (!bItemExists)
                    {
                        ExcludeItems.Add(new SettingsModel(Path, isFolder, true, false));
                    }
                }
                else
                {
                    if (!bDriveExists)
                    {
                        ExcludeItems.Add(new SettingsModel(Path, isFolder, true, false));
                    }
                }

                // Selection moves to the last row whether a row was renamed or added.
                SelectedExcludeItem = ExcludeItems.LastOrDefault();
                RemoveFocusEvent();
            }
            catch (Exception ex)
            {
                this.ObjUtil.Write_UITrace("Error in Settings.InsertFullPathExecute : " + ex.Message);
            }
        }

        #endregion
    }
}
