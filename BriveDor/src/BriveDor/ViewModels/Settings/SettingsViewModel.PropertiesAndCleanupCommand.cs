/*
 * Part of the settings view model. It opens a tree dialog to pick a cache folder, exposes many
 * bindable settings properties, and runs the archive cleanup command on a BackgroundWorker. Most
 * properties store a backing field and raise PropertyChanged by name. A few also run other work
 * when set: language change, drive and share selection, credential updates into the map-detail
 * arrays, and bandwidth values. The cleanup command is a toggle. ArchiveCleanupGeneratingLabel
 * serves as the "running" flag, and the fields bgwArchiveCleanup, frmSyncDelete and isThreadStop
 * are shared by the command, the pop-up close handler and the worker event handlers. The worker
 * must be created and wired before it is started, and its handlers are detached when it completes.
 */
using Client.Utility;
using LordeRex;
using GarviNix;
using GarviNix.Utility;
using BriveDor.ViewModels.BaseViewModels;
using BriveDor.ViewModels.ViewModelServices;
using BriveDor.Views;
using BriveDor.Views.UserControls.Settings;
using IDUserControlLib;
using IDUserControlLib.ViewModels.Commands;
using IDUserControlLib.ViewModels.FolderSelection;
using IDUserControlLib.ViewModels.MessageBoxServices;
using IDUserControlLib.ViewModels.Utility;
using BriveDor.ViewModels.Backup;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DataGrid = System.Windows.Controls.DataGrid;
using Forms = System.Windows.Forms;
using System.Windows.Input;
using static System.Windows.Window;
using MessageBox = IDUserControlLib.ViewModels.MessageBoxServices.BriveDorMessageBoxForm;
using DralaTec;

namespace BriveDor.ViewModels.Settings
{
    public partial class SettingsViewModel : BaseViewModel
    {
        #region Folder Selection

        /// <summary>
        /// Shows a modal tree dialog for choosing a directory and returns the full path of the
        /// chosen node. It returns an empty string when the dialog is cancelled, nothing is
        /// selected, or any exception is thrown; exceptions are written to the UI trace instead of
        /// reaching the caller.
        /// </summary>
        private string SelectCacheFolder(UserControl userControl)
        {
            // The empty string is the only "no folder chosen" signal callers get, so they must
            // test for it rather than for null.
            string selectedDestCache = string.Empty;
            try
            {
                // Configured for directory selection, with its title taken from the resources; the
                // other positional arguments are passed through unchanged.
                TreeViewWindow obj = new TreeViewWindow(Properties.Resources.CACHE_FOLDER_SELECTION_DIALOG_TITLE,
                    "", false, false, false, null,
                    FolderSelectionType.Directory, false, null,
                    FileSelectionType.All, true, "");
                // The owner is the window that hosts the given control. If the control is not
                // inside a window, GetWindow returns null, the next line throws
                // NullReferenceException, and the catch makes the method return the empty string.
                obj.Owner = Window.GetWindow(userControl);
                // The owner window is disabled before the dialog opens; re-enabling it is not done
                // in this method.
                obj.Owner.IsEnabled = false;

                // ShowDialog returns a nullable bool, and only a true result (the dialog was
                // accepted) leads to reading the selection.
                if ((bool)obj.ShowDialog())
                {
                    //Selected path here
                    if (obj.CustomTree.treeView.SelectedItem != null)
                    {
                        // The "as" cast gives null when the selected item is not a
                        // DirectoryNodeViewModel; reading FullPath then throws, and the method
                        // falls back to the empty string.
                        selectedDestCache = (obj.CustomTree.treeView.SelectedItem as DirectoryNodeViewModel).FullPath;
                    }
                }
            }
            catch (Exception e)
            {

                // Builds a message such as "Location: SettingsViewModel.SelectCacheFolder. Error:
                // ...". GetType() gives the runtime type, so a subclass name would appear instead.
                string exMessage = "Location: " + GetType().Name + "." + MethodBase.GetCurrentMethod().Name + ". Error: " + e.ToString();
                ObjUtil.Write_UITrace(exMessage);
            }
            return selectedDestCache;
        }
        #endregion

        #region Property
        /// <summary>
        /// The properties in this region mostly follow one pattern: set the field, then raise
        /// PropertyChanged with a literal name. Most have no equality check, so every assignment
        /// notifies even when the value is unchanged. Each literal must match its property name
        /// exactly, or bound controls will not update.
        /// </summary>
        public string TextProtectionError
        {
            get { return textProtectionError; }
            set
            {
                textProtectionError = value;
                RaisePropertyChanged("TextProtectionError");
            }
        }

        /// <summary>
        /// Besides driving the label, this flag is the cleanup command's running state: false means
        /// the next command starts a cleanup, and true means it stops one.
        /// </summary>
        public bool ArchiveCleanupGeneratingLabel
        {
            get { return archiveCleanupGeneratingLabel; }
            set
            {
                archiveCleanupGeneratingLabel = value;
                RaisePropertyChanged("ArchiveCleanupGeneratingLabel");
            }
        }
       
        public bool IsShowOptimizeNetworkResource
        {
            get { return isShowOptimizeNetworkResource; }
            set
            {
                isShowOptimizeNetworkResource = value;
                RaisePropertyChanged("IsShowOptimizeNetworkResource");
            }
        }
      
        public bool CPUThrottleVisible
        {
            get { return cpuThrootleVisible; }
            set
            {
                cpuThrootleVisible = value;
                RaisePropertyChanged("CPUThrottleVisible");
            }
        }

        public bool IsOptimizeResourceEnabled
        {
            get { return isOptimizeResourceEnabled; }
            set
            {
                isOptimizeResourceEnabled = value;
                RaisePropertyChanged("IsOptimizeResourceEnabled");
            }
        }

        /// <summary>
        /// The cleanup worker waits until this collection's Count equals the number ContinueCleanup
        /// returned. Replacing or clearing it while a cleanup runs changes what that wait compares
        /// against.
        /// </summary>
        public ObservableCollection<string> LstViewArchiveCleanupRecords
        {
            get { return lstViewArchiveCleanupRecords; }
            set
            {
                lstViewArchiveCleanupRecords = value;
                RaisePropertyChanged("LstViewArchiveCleanupRecords");
            }
        }

        
        /// <summary>
        /// Switched by the cleanup code between the localized stop text while a run is active and
        /// the cleanup text when idle.
        /// </summary>
        public string CleanUpNowButtonContent
        {
            get { return cleanUpNowButtonContent; }
            set
            {
                cleanUpNowButtonContent = value;
                RaisePropertyChanged("CleanUpNowButtonContent");
            }
        }
        public bool ShowOperationMessage
        {
            get { return showOperationMessage; }
            set
            {
                showOperationMessage = value;
                RaisePropertyChanged("ShowOperationMessage");
            }
        }
        public bool DeleteSyncEnabled
        {
            get { return deleteSyncEnabled; }
            set
            {
                deleteSyncEnabled = value;
                RaisePropertyChanged("DeleteSyncEnabled");
            }
        }

        public string ArchiveCleanupGeneratingLabelContent
        {
            get { return archiveCleanupGeneratingLabelContent; }
            set
            {
                archiveCleanupGeneratingLabelContent = value;
                RaisePropertyChanged("ArchiveCleanupGeneratingLabelContent");
            }
        }


        public int SelectedExcludeIndex
        {
            get { return selectedExcludeIndex; }
            set
            {
                selectedExcludeIndex = value;
                RaisePropertyChanged("SelectedExcludeIndex");
            }
        }

        public string AccountType
        {
            get { return accounttype; }
            set
            {
                accounttype = value;
                RaisePropertyChanged("AccountType");
            }

        }
        /// <summary>
        /// Unlike most setters here, this one acts only on a real change. CurrentLanguageChanged
        /// runs after the field is updated but before the notification, so it already sees the new
        /// language.
        /// </summary>
        public string SelectedLanguage
        {
            get { return selectedlanguage; }
            set
            {
                if (selectedlanguage != value)
                {
                    selectedlanguage = value;
                    CurrentLanguageChanged();
                    RaisePropertyChanged("SelectedLanguage");
                }

            }
        }
        public string IPAdd
        {
            get { return ipadd; }
            set
            {
                ipadd = value;
                RaisePropertyChanged("IPAdd");
            }
        }
        public string Quota
        {
            get { return quota; }
            set
            {
                quota = value;
                RaisePropertyChanged("Quota");
            }

        }

        public bool VerifyBackupSetVisibility
        {
            get { return verifyBackupSetVisibility; }
            set
            {
                verifyBackupSetVisibility = value;
                RaisePropertyChanged("VerifyBackupSetVisibility");
            }
        }
        /// <summary>
        /// IsBackupInProgress, IsRestoreInProgress and IsBackupOrRestoreInProgress are stored
        /// independently; none of these setters updates the combined flag from the other two.
        /// </summary>
        public bool IsBackupInProgress
        {
            get { return isBackupInProgress; }
            set
            {
                isBackupInProgress = value;
                RaisePropertyChanged("IsBackupInProgress");
            }
        }

        public bool IsRestoreInProgress
        {
            get { return isRestoreInProgress; }
            set
            {
                isRestoreInProgress = value;
                RaisePropertyChanged("IsRestoreInProgress");
            }
        }
        public bool IsBackupOrRestoreInProgress
        {
            get { return isBackupOrRestoreInProgress; }
            set
            {
                isBackupOrRestoreInProgress = value;
                RaisePropertyChanged("IsBackupOrRestoreInProgress");
            }
        }

        public bool IsUnloadRequired
        {
            get { return isUnloadRequired; }
            set
            {
                isUnloadRequired = value;
                RaisePropertyChanged("IsUnloadRequired");
            }
        }

        public SettingsModel SelectedFilePath
        {
            get { return selectedFilePath; }
            set
            {
                selectedFilePath = value;
                RaisePropertyChanged("SelectedFilePath");
            }
        }
        public SettingsModel SelectedExcludeItem
        {
            get { return selectedExcludeItem; }
            set
            {
                selectedExcludeItem = value;
                RaisePropertyChanged("SelectedExcludeItem");
            }
        }

        public bool IsAuthentication
        {
            get { return isAuthentication; }
            set
            {
                isAuthentication = value;
                RaisePropertyChanged("IsAuthentication");
            }
        }
        public bool IsOpenFileBackup
        {
            get { return isOpenFileBackup; }
            set
            {
                isOpenFileBackup = value;
                RaisePropertyChanged("IsOpenFileBackup");
            }
        }
        /// <summary>
        /// Every assignment, including the same value or null, reruns
        /// SelectionChangedCommandExecute. That call happens before the notification and after the
        /// field is set, so the handler reads the new drive.
        /// </summary>
        public string SelectedDrive
        {
            get { return selectedDrive; }
            set
            {
                selectedDrive = value;
                SelectionChangedCommandExecute(null);
                RaisePropertyChanged("SelectedDrive");
            }
        }
        /// <summary>
        /// Same pattern as SelectedDrive: NetworkSelectionChangedCommandExecute is rerun on every
        /// assignment, and it runs before the change notification.
        /// </summary>
        public string SelectedUNCPath
        {
            get { return selectedUNCPath; }
            set
            {
                selectedUNCPath = value;
                NetworkSelectionChangedCommandExecute(null);
                RaisePropertyChanged("SelectedUNCPath");
            }

        }

        public string SelectedFolder
        {
            get { return selectedFolder; }
            set
            {
                selectedFolder = value;
                RaisePropertyChanged("SelectedFolder");
            }
        }
        /// <summary>
        /// Besides storing the name, copies it into the map-detail entry for the selected drive.
        /// This relies on arrMapDetails being kept in the same order as Drives. If SelectedDrive is
        /// not in Drives, IndexOf returns -1 and the indexer throws.
        /// </summary>
        public string UserName
        {
            get { return userName; }
            set
            {
                userName = value;
                if (SelectedDrive != null)
                {
                    // The entry is read, modified and written back to the same index. The
                    // write-back is what makes the change persist if MapDetails is a value type.
                    MapDetails mapDetails = arrMapDetails[Drives.IndexOf(SelectedDrive)];
                    mapDetails.username = userName;
                    arrMapDetails[Drives.IndexOf(SelectedDrive)] = mapDetails;
                }
                RaisePropertyChanged("UserName");
            }
        }
        /// <summary>
        /// Same read-modify-write as UserName, but against arrUNCDetails indexed by the selected
        /// share's position in SharePaths. The two collections must stay parallel.
        /// </summary>
        public string NetworkUserName
        {
            get { return networkUserName; }
            set
            {
                networkUserName = value;
                if (SelectedUNCPath != null)
                {
                    MapDetails mapDetails = arrUNCDetails[SharePaths.IndexOf(SelectedUNCPath)];
                    mapDetails.username = networkUserName;
                    arrUNCDetails[SharePaths.IndexOf(SelectedUNCPath)] = mapDetails;
                }
                RaisePropertyChanged("NetworkUserName");
            }
        }
        public string DriveName
        {
            get { return driveName; }
            set
            {
                driveName = value;
                RaisePropertyChanged("DriveName");
            }
        }

        public bool StartBackupWithinVisible
        {
            get { return startBackupWithinVisible; }
            set
            {
                startBackupWithinVisible = value;
                RaisePropertyChanged("StartBackupWithinVisible");
            }
        }

        public bool StartBackupWithin
        {
            get { return startBackupWithin; }
            set
            {
                startBackupWithin = value;
                RaisePropertyChanged("StartBackupWithin");
            }
        }

        //stat general tab settings

        public bool GeneralSettingsVisible
        {
            get { return generalSettingsVisible; }
            set
            {
                generalSettingsVisible = value;
                RaisePropertyChanged("GeneralSettingsVisible");
            }
        }

        public bool ExcludeFilesVisible
        {
            get { return excludeFilesVisible; }
            set
            {
                excludeFilesVisible = value;
                RaisePropertyChanged("ExcludeFilesVisible");
            }
        }

        /// <summary>
        /// Has no backing field and never raises PropertyChanged itself. The getter reads
        /// ThemeManager's current theme display name, and the setter asks ThemeManager to switch to
        /// the given theme.
        /// </summary>
        public string SelectedTheme
        {
            get => ThemeManager.Instance.CurrentTheme.ExtractThemeDisplayName();
            set => ThemeManager.Instance.ChangeTheme(value);
        }

        /// <summary>
        /// Builds a new list on every read, pairing each theme key from ThemeManager with its
        /// localized display name. The names therefore follow the current language each time the
        /// binding re-reads this property.
        /// </summary>
        public System.Collections.Generic.List<ThemeOption> AvailableThemes =>
            ThemeManager.AvailableThemes.Select(key => new ThemeOption
            {
                Key = key,
                DisplayName = LocalizationUtility.GetLocalizationString(GetThemeLocalizationKey(key))
            }).ToList();

        /// <summary>
        /// Maps a theme key to its localization key; for example, "Dark" becomes
        /// "DARKTHEME_DISPLAYNAME". An unknown key is returned unchanged and used as its own lookup
        /// key, so "Blue" is looked up as "Blue".
        /// </summary>
        private static string GetThemeLocalizationKey(string themeKey)
        {
            switch (themeKey)
            {
                case "Light": return "LIGHTTHEME_DISPLAYNAME";
                case "Dark": return "DARKTHEME_DISPLAYNAME";
                case "System": return "SYSTEMTHEME_DISPLAYNAME";
                default: return themeKey;
            }
        }

        /// <summary>
        /// Computed on each read with no notification, so the binding only picks up a change in
        /// CanChangeTheme when it re-reads this property.
        /// </summary>
        public bool IsThemesComboboxEnabled => ThemeManager.Instance.CanChangeTheme;

        /// <summary>
        /// One of the few setters with an equality check: assigning the current value raises no
        /// notification.
        /// </summary>
        public bool IsDedupEnable
        {
            get => isDedupEnable;
            set
            {
                if (isDedupEnable != value)
                {
                    isDedupEnable = value;
                    RaisePropertyChanged("IsDedupEnable");
                }
            }
        }
        public bool IsShowOptimize
        {
            get => isShowOptimize;
            set
            {
                isShowOptimize = value;
                RaisePropertyChanged("IsShowOptimize");
            }
        }
        public bool NotifyUpdates
        {
            get => notifyUpdates;
            set
            {
                notifyUpdates = value;
                RaisePropertyChanged("NotifyUpdates"); 
            }
        }
        public bool NotifyFailureFailedFiles
        {
            get => notifyFailureFailedFiles;
            set
            {
                notifyFailureFailedFiles = value;
                RaisePropertyChanged("NotifyFailureFailedFiles");
            }
        }
        public decimal MissFilesPer
        {
            get => missFilesPer;
            set
            {
                missFilesPer = value;
                RaisePropertyChanged("MissFilesPer");
            }
        }

        public bool NotifyFailureForMissingFiles
        {
            get => notifyFailureForMissingFiles;
            set
            {
                notifyFailureForMissingFiles = value;
                RaisePropertyChanged("NotifyFailureForMissingFiles");
            }
        }
        
       
        public bool IgnoreFilePermission
        {
            get => ignoreFilePermission;
            set
            {
                ignoreFilePermission = value;
                RaisePropertyChanged("IgnoreFilePermission");
            }
        }
        public bool UploadMultiChunks
        {
            get => uploadMultiChunks;
            set
            {
                uploadMultiChunks = value;
                RaisePropertyChanged("UploadMultiChunks");
            }
        }
        public bool RestoreFileSettings
        {
            get => restoreFileSettings;
            set
            {
                restoreFileSettings = value;
                RaisePropertyChanged("RestoreFileSettings");
            }
        }
        public bool AlertScheduleFails
        {
            get => alertScheduleFails;
            set
            {
                alertScheduleFails = value;
                RaisePropertyChanged("AlertScheduleFails");
            }
        }
        public bool IsEnabledAlertSchFails
        {
            get => isEnabledAlertSchFails;
            set
            {
                isEnabledAlertSchFails = value;
                RaisePropertyChanged("IsEnabledAlertSchFails");
            }
        }
        public bool IsPoweroffScheduledJobs
        {
            get => isPoweroffScheduledJobs;
            set
            {
                isPoweroffScheduledJobs = value;
                RaisePropertyChanged("IsPoweroffScheduledJobs");
            }
        }
        public bool IsBatteryPresent
        {
            get => isBatteryPresent;
            set
            {
                isBatteryPresent = value;
                RaisePropertyChanged("IsBatteryPresent");
            }
        }
        public bool IsBatteryStopScheduledJobs
        {
            get => isBatteryStopScheduledJobs;
            set
            {
                isBatteryStopScheduledJobs = value;
                RaisePropertyChanged("IsBatteryStopScheduledJobs");
            }
        }
        public bool IsEnabledBatteryStop
        {
            get => isEnabledBatteryStop;
            set
            {
                isEnabledBatteryStop = value;
                RaisePropertyChanged("IsEnabledBatteryStop");
            }
        }
        public int BatteryPercentage
        {
            get => batteryPercentage;
            set
            {
                batteryPercentage = value;
                RaisePropertyChanged("BatteryPercentage");
            }
        }
        public bool IsRemotePowerOffLocked
        {
            get => isRemotePowerOffLocked;
            set
            {
                isRemotePowerOffLocked = value;
                RaisePropertyChanged("IsRemotePowerOffLocked");
            }

        }
        public bool IsSingleProfile
        {
            get => isSingleProfile;
            set
            {
                isSingleProfile = value;
                RaisePropertyChanged("IsSingleProfile");
            }

        }
        public string CurrentProfileName
        {
            get => currentProfileName;
            set
            {
                currentProfileName = value;
                RaisePropertyChanged("CurrentProfileName");
            }

        }
        public bool IsHybernate
        {
            get => isHybernate;
            set
            {
                isHybernate = value;
                RaisePropertyChanged("IsHybernate");
            }
        }
        public bool IsRemoteHybernateLocked
        {
            get => isRemoteHybernateLocked;
            set
            {
                isRemoteHybernateLocked = value;
                RaisePropertyChanged("IsRemoteHybernateLocked");
            }
        }

        public decimal AlertBackupsetDays
        {
            get => alertBackupsetDays;
            set
            {
                alertBackupsetDays = value;
                RaisePropertyChanged("AlertBackupsetDays");
            }
        }
        public int RetainWimlibVersion
        {
            get => retainWimlibVersion;
            set
            {
                retainWimlibVersion = value;
                RaisePropertyChanged("RetainWimlibVersion");
            }
        }
        public DateTime NotifyBackupTime
        {
            get => notifyBackupTime;
            set
            {
                notifyBackupTime = value;
                RaisePropertyChanged("NotifyBackupTime");
            }
        }
        public decimal FailurePercentage
        {
            get => failurePercentage;
            set
            {
                failurePercentage = value;
                RaisePropertyChanged("FailurePercentage");
            }
        }

        public decimal ScheduleFailAlertDays
        {
            get => scheduleFailAlertDays;
            set
            {
                scheduleFailAlertDays = value;
                RaisePropertyChanged("ScheduleFailAlertDays");
            }
        }
        public bool IsRemoteScheduleBackupLocked
        {
            get => isRemoteScheduleBackupLocked;
            set
            {
                isRemoteScheduleBackupLocked = value;
                RaisePropertyChanged("IsRemoteScheduleBackupLocked");
            }
        }

        public bool IsShowOpenFilePath
        {
            get => isShowOpenFilePath;
            set
            {
                isShowOpenFilePath = value;
                RaisePropertyChanged("IsShowOpenFilePath");
            }
        }

        public bool CDPChecked
        {
            get => cDPChecked;
            set
            {
                cDPChecked = value;
                RaisePropertyChanged("CDPChecked");
            }
        }

        public bool CDPEnabled
        {
            get => cDPEnabled;
            set
            {
                cDPEnabled = value;
                RaisePropertyChanged("CDPEnabled");
            }
        }

        public int ComboItemSelection
        {
            get => comboItemSelection;
            set
            {
                comboItemSelection = value;
                RaisePropertyChanged("ComboItemSelection");
            }
        }

        public ObservableCollection<string> FrequencyCombo
        {
            get => frequencyCombo;
            set
            {
                frequencyCombo = value;
                RaisePropertyChanged("FrequencyCombo");
            }
        }
        public ObservableCollection<string> Languages
        {
            get => languages;
            set
            {
                languages = value;
                RaisePropertyChanged("Languages");
            }
        }

        public bool IsOpenFileBackupChecked
        {
            get { return isOpenFileBackupChecked; }
            set
            {
                isOpenFileBackupChecked = value;
                RaisePropertyChanged("IsOpenFileBackupChecked");
            }
        }

        public ObservableCollection<SettingsModel> ExcludeItems
        {
            get { return excludeItems; }
            set
            {
                excludeItems = value;
                RaisePropertyChanged("ExcludeItems");
            }
        }

        public ObservableCollection<SettingsModel> InitialExcludeItems
        {
            get { return initialExcludeItems; }
            set
            {
                initialExcludeItems = value;
                RaisePropertyChanged("InitialExcludeItems");
            }
        }

        /// <summary>
        /// Passes the new state to SetBandwidthValues before notifying, so bandwidth-related values
        /// are updated whenever this checkbox value is assigned.
        /// </summary>
        public bool IsAutoPauseChecked
        {
            get { return isAutoPauseChcked; }
            set
            {
                isAutoPauseChcked = value;
                SetBandwidthValues(value);
                RaisePropertyChanged("IsAutoPauseChecked");
            }
        }

        public int PCinUseBandWidthValue
        {
            get { return pCinUseBandWidthValue; }
            set
            {
                pCinUseBandWidthValue = value;
                RaisePropertyChanged("PCinUseBandWidthValue");
            }
        }

        public int PCNotinUseBandWidthValue
        {
            get { return pCNotinUseBandWidthValue; }
            set
            {
                pCNotinUseBandWidthValue = value;
                RaisePropertyChanged("PCNotinUseBandWidthValue");
            }
        }

        public int ThrottleValue
        {
            get { return throttleValue; }
            set
            {
                throttleValue = value;
                RaisePropertyChanged("ThrottleValue");
            }
        }

        public int CPUThrottleValue
        {
            get { return cPUThrottleValue; }
            set
            {
                cPUThrottleValue = value;
                RaisePropertyChanged("CPUThrottleValue");
            }
        }
        public ObservableCollection<string> Drives
        {
            get { return drives; }
            set
            {
                drives = value;
                RaisePropertyChanged("Drives");
            }
        }
        /// <summary>
        /// Also makes RemoveNetworkDriveCommand re-check whether it can run. This happens only when
        /// the whole collection is replaced; adding to or removing from the existing collection
        /// does not pass through this setter.
        /// </summary>
        public ObservableCollection<string> SharePaths
        {
            get { return sharePaths; }
            set
            {
                sharePaths = value;
                RaisePropertyChanged("SharePaths");
                RemoveNetworkDriveCommand.RaiseCanExecuteChanged();
            }
        }
        public bool MapDriveEnabled
        {
            get { return mapDriveEnabled; }
            set
            {
                mapDriveEnabled = value;
                RaisePropertyChanged("MapDriveEnabled");
            }
        }
        public bool IsOpenNetworkMapDrive
        {
            get { return isOpenNetworkMapDrive; }
            set
            {
                isOpenNetworkMapDrive = value;
                RaisePropertyChanged("IsOpenNetworkMapDrive");
            }
        }

        public bool IsPeriodicCleanupOn
        {
            get { return isPeriodicCleanupOn; }
            set
            {
                isPeriodicCleanupOn = value;
                RaisePropertyChanged("IsPeriodicCleanupOn");
            }
        }

        public int SelectedDay
        {
            get { return selectedDay; }
            set
            {
                selectedDay = value;
                RaisePropertyChanged("SelectedDay");
            }
        }

        public int SelectedPercent
        {
            get { return selectedPercent; }
            set
            {
                selectedPercent = value;
                RaisePropertyChanged("SelectedPercent");
            }
        }

        public int SelectedFilePercent
        {
            get { return selectedFilePercent; }
            set
            {
                selectedFilePercent = value;
                RaisePropertyChanged("SelectedFilePercent");
            }
        }
        public ObservableCollection<string> FilesPercentageList
        {
            get { return filesPercentageList; }
            set
            {
                filesPercentageList = value;
                RaisePropertyChanged("FilesPercentageList");
            }
        }
        public ObservableCollection<string> DaysList
        {
            get { return daysList; }
            set
            {
                daysList = value;
                RaisePropertyChanged("DaysList");
            }
        }

        public ObservableCollection<string> PercentageList
        {
            get { return percentageList; }
            set
            {
                percentageList = value;
                RaisePropertyChanged("PercentageList");
            }
        }

        public bool ShowDeleteForm
        {
            get { return showDeleteForm; }
            set
            {
                showDeleteForm = value;
                RaisePropertyChanged("ShowDeleteForm");
            }
        }
        
        #endregion

        #region commands
        /// <summary>
        /// Begines the archive cleaup. 
        /// </summary>
        /// <param name="obj">The object.</param>
        private void ArchiveCleanupNowCommandExecute(object obj)
        {
            // Created here only to supply the user name for the backup-running check below.
            GlobalOperation GlobalOp = new GlobalOperation();
            try
            {
                //Get the back up status first
                if (Util.IsBackupRunning(GlobalOp.sUsername))
                {
                    // Cleanup is refused while a backup is running; the method shows the warning
                    // and does nothing else.
                    MessageBox.Show(LocalizationUtility.GetLocalizedMessage("MSG_BKPUNDERWAY"), PopupType.Exclamation, default(WindowType), false);
                }
                else
                {
                    // The running flag chooses the branch: false starts a new cleanup, and true
                    // cancels the one in progress.
                    if (!ArchiveCleanupGeneratingLabel)
                    {
                        // Cleared before the worker starts, so the worker's wait compares
                        // ContinueCleanup's count against records from this run only.
                        LstViewArchiveCleanupRecords.Clear();
                        // A new pop-up is created for each run, owned by the shell window, and its
                        // close event is wired to the same reset as the stop branch. The worker
                        // later changes this instance's controls.
                        frmSyncDelete = new SyncdeletePopUp();
                        frmSyncDelete.Owner = ShellViewModel.Instance(App.CommandLineArgs).ShellWindow;
                        frmSyncDelete.SyncWindowCloseEvent += FrmSyncDelete_SyncWindowCloseEvent;
                        // The flag and button text are set before the worker starts, so a second
                        // command during the run takes the stop branch.
                        ArchiveCleanupGeneratingLabel = true;
                        CleanUpNowButtonContent = LocalizationUtility.GetLocalizedMessage("MSG_BTN_STOP");
                        // Reset before starting so a stop request from an earlier run does not
                        // affect this one.
                        isThreadStop = false;
                        ViewModelService.Instance.ArchiveCleanUpFilesCount = 0;

                        // A new worker is created for each run. The three handlers attached here
                        // are detached in BgwArchiveCleanup_RunWorkerCompleted.
                        bgwArchiveCleanup = new BackgroundWorker();
                        bgwArchiveCleanup.DoWork +=
                          new DoWorkEventHandler(BgwArchiveCleanup_DoWork);
                        // WorkerReportsProgress must be true, or ReportProgress throws
                        // InvalidOperationException. WorkerSupportsCancellation must be true, or
                        // CancelAsync throws.
                        bgwArchiveCleanup.WorkerReportsProgress = true;
                        bgwArchiveCleanup.WorkerSupportsCancellation = true;
                        bgwArchiveCleanup.ProgressChanged +=
                          new ProgressChangedEventHandler(BgwArchiveCleanup_ProgressChanged);
                        bgwArchiveCleanup.RunWorkerCompleted +=
                                new RunWorkerCompletedEventHandler(
                                  BgwArchiveCleanup_RunWorkerCompleted);
                        // DoWork runs on a thread-pool thread. ProgressChanged and
                        // RunWorkerCompleted come back on the UI thread, because the worker is
                        // started from it.
                        bgwArchiveCleanup.RunWorkerAsync();
                    }
                    else
                    {
                        // Cancellation is cooperative: CancelAsync only sets CancellationPending,
                        // which the worker's wait loop checks. The flag is set alongside it for
                        // code that reads isThreadStop.
                        isThreadStop = true;
                        bgwArchiveCleanup.CancelAsync();

                        // The UI is reset at once, without waiting for the worker to finish.
                        // TrimStart removes any leading access-key ampersands, so "&X" becomes
                        // "X".
                        CleanUpNowButtonContent = LocalizationUtility.GetLocalizedMessage("MSG_BTN_CLEANUP").TrimStart(new char[] { '&' });
                        ArchiveCleanupGeneratingLabel = false;
                    }



                }

            }
            catch (Exception ex)
            {
                // Only the exception message is logged here, not the stack trace.
                ObjUtil.Write_UITrace("Exception in SettingsViewModel.ArchiveCleanupNowCommandExecute Window: " + ex.Message);
            }
        }

        /// <summary>
        /// Runs when the cleanup pop-up is closed and applies the same reset as the stop branch. It
        /// goes through CancelBackgroundOperation so that any exception from the worker is ignored.
        /// </summary>
        private void FrmSyncDelete_SyncWindowCloseEvent()
        {
            isThreadStop = true;
            CancelBackgroundOperation();
            CleanUpNowButtonContent = LocalizationUtility.GetLocalizedMessage("MSG_BTN_CLEANUP").TrimStart(new char[] { '&' });
            ArchiveCleanupGeneratingLabel = false;
        }

        /// <summary>
        /// Requests cancellation of the current cleanup worker and ignores any exception, such as
        /// the NullReferenceException thrown when no cleanup has been started yet.
        /// </summary>
        public void CancelBackgroundOperation()
        {
            try
            {
                bgwArchiveCleanup.CancelAsync();
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Handles the RunWorkerCompleted event of the bgwArchiveCleanup control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RunWorkerCompletedEventArgs"/> instance containing the event data.</param>
        private void BgwArchiveCleanup_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Detaching by building a new delegate works because delegates compare equal when
            // target and method match. After this, the finished worker no longer references this
            // view model through its events.
            bgwArchiveCleanup.DoWork -=
          new DoWorkEventHandler(BgwArchiveCleanup_DoWork);
            bgwArchiveCleanup.ProgressChanged -=
              new ProgressChangedEventHandler(BgwArchiveCleanup_ProgressChanged);
            bgwArchiveCleanup.RunWorkerCompleted -=
                    new RunWorkerCompletedEventHandler(
                      BgwArchiveCleanup_RunWorkerCompleted);
        }

        private void BgwArchiveCleanup_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Runs on the UI thread. UserState is cast to string, so a report with a non-string
            // state would throw InvalidCastException here.
            if (true != bgwArchiveCleanup.CancellationPending)
                UpdateStatus(e.ProgressPercentage, (string)e.UserState);
        }

        /// <summary>
        /// Handles the DoWork event of the BgwArchiveCleanup control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="DoWorkEventArgs"/> instance containing the event data.</param>
        private void BgwArchiveCleanup_DoWork(object sender, DoWorkEventArgs e)
        {
            // Invoke is synchronous and marshals to the UI thread, which owns the pop-up controls.
            // It shows the operation message and disables the delete button before the long work
            // begins.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Background,
             new Action(() =>
             {
                 frmSyncDelete.OperationMessage1.Visibility = Visibility.Visible;
                 frmSyncDelete.SyncDelete.IsEnabled = false;
             }));
            // The returned number is the record count the wait loop below expects to see in
            // LstViewArchiveCleanupRecords.
            long value = ContinueCleanup();
            // Blocks the worker thread until the UI-side record list has caught up with the count
            // ContinueCleanup returned, polling every 500 ms. Items appear to be added through
            // progress reports marshalled to the UI thread, so the worker must not finish before
            // they are all shown. The loop also ends once cancellation is requested, since
            // reports after that point are dropped.
            while (value != LstViewArchiveCleanupRecords.Count && !((BackgroundWorker)sender).CancellationPending)
            {
                Thread.Sleep(500);
            }
            // Restores the pop-up on the UI thread once every record has been listed or the
            // cleanup has been cancelled.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Background,
             new Action(() =>
             {
                 // Hidden, unlike Collapsed, keeps the message's layout space, so the pop-up does
                 // not resize when the message disappears.
                 frmSyncDelete.OperationMessage1.Visibility = Visibility.Hidden;
                 frmSyncDelete.SyncDelete.IsEnabled = true;
             }));
        }
        #endregion
    }
}
