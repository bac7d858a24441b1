/*
 * Loads each settings group into the view model, finds which groups differ from the values
 * captured at load time, and writes back only the groups that changed. SettingsInitialization
 * clears the InitialSettings baseline and then runs the loaders. Loaders record the baseline
 * either as keyed strings through AddToBriveDorInitialSettings or as the parallel lists
 * arrMapInitDetails and arrUNCInitDetails, and each Is…Changed method compares the live values
 * against that baseline. SaveSettingsCommand runs every save guarded by its check and then
 * notifies the service over TCP. The exclude list loads on a BackgroundWorker whose completion
 * handler fills the live and baseline collections, and network shares are kept as one XML element
 * per line in UNCIMDet.txt.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Security;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using GarviNix;
using GarviNix.BackupRestore;
using GarviNix.TCP;
using GarviNix.Utility;
using GarviNix.Utility.UNC;
using BriveDor.ViewModels.BaseViewModels;
using BriveDor.ViewModels.TCP;
using BriveDor.ViewModels.Utility;
using BriveDor.ViewModels.ViewModelServices;
using BriveDorModels;
using IDUserControlLib.ViewModels.Commands;
using IDUserControlLib.ViewModels.MessageBoxServices;
using IDUserControlLib.ViewModels.Utility;

namespace BriveDor.ViewModels.Settings
{
    public partial class SettingsViewModel : BaseViewModel
    {
        /// <summary>
        /// Creates the default wildcard exclude files if they do not exist
        /// </summary>
        private void RefreshExcludeList()
        {
            // Each default file is written only when it is absent, so a file the user has already
            // edited is left as it is.
            try
            {
                if (!File.Exists(GlobalOp.sAppPath + IBCOMMON + @"\ExcludeWldFld.txt"))
                {
                    // Entries in these files are separated by a bare carriage return, not CRLF.
                    var sBuffer = string.Empty;
                    sBuffer = "BriveDorLocal1" + "\r";
                    // Trimming the trailing backslash makes GetDirectoryName return the folder
                    // that holds the profile, e.g. C:\Users\name gives C:\Users, which becomes
                    // C:\Users\*\AppData1 to match that folder under every profile.
                    var sLogFolders = Path.GetDirectoryName(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile).Trim('\\'));
                    sLogFolders = sLogFolders + "\\*\\AppData1" + "\r";
                    sBuffer = sBuffer + sLogFolders;
                    // Written in Unicode (UTF-16) into the IBCOMMON folder under the application
                    // path.
                    ObjUtil.WriteFile_Append(GlobalOp.sAppPath + IBCOMMON + "\\", "ExcludeWldFld.txt", sBuffer, Encoding.Unicode, false);
                }

                if (!File.Exists(GlobalOp.sAppPath + IBCOMMON + @"\ExcludeWldFile.txt"))
                {
                    const string sBufferFile = "~*.tmp1" + "\r";
                    ObjUtil.WriteFile_Append(GlobalOp.sAppPath + IBCOMMON + "\\", "ExcludeWldFile.txt", sBufferFile, Encoding.Unicode, false);
                }
            }
            catch (Exception ex)
            {

                // Any failure here is only traced, so settings loading goes on without the default
                // files.
                ObjUtil.Write_UITrace("Error in SettingsViewModel.RefreshExcludeList : " + ex.Message);
            }
        }

        /// <summary>
        /// Send runs SettingsInitialization synchronously on the UI synchronization context, so the
        /// caller blocks until loading ends and all bound properties change on the UI thread.
        /// </summary>
        private void SettingsInitializationFromTray()
        {
            uiContext.Send(x => SettingsInitialization(), null);
        }

        private void UpdateForNonDedup()
        {
            try
            {
                // The verify-backup-set option is shown only when the dedup server flag is set.
                VerifyBackupSetVisibility = UtilDedup.Instance.IsDedupServer;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in SettingsViewModel.UpdateForNonDedup : " + ex.Message);
            }
        }

        private void PasswordChangedExecute(object o)
        {
            // Passes the current password field to any subscriber; with no subscriber nothing
            // happens.
            PasswordSetEvent?.Invoke(password);
        }

        private void SaveSettingsCommand(object obj)
        {
            try
            {
                // With the service stopped nothing is saved and the baselines stay as loaded, so
                // the same changes are still pending after the message.
                if (Util.IsServiceStopped())
                {
                    BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizationString("MSG_SAVE_FAILED_SS"), PopupType.Normal, WindowType.Settings);
                    return;
                }
                var strUserName = string.Empty;
                // The user name is read once here and passed to every save that needs it.
                ObjUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + @"\", ClientConstants.IBWINIDRIVEINI, ClientConstants.ELMERAIDRIVE, "UserName", ref strUserName);
                // Each group is checked and saved on its own, so a save that traces an error does
                // not stop the groups after it; any save sets showSuccessPopup.
                if (IsCDPSettingsChanged())
                {
                    SaveCDPSettings();
                    showSuccessPopup = true;
                }
                if (IsGeneralSettingsChanged())
                {
                    SaveGeneralSettings(strUserName);
                    showSuccessPopup = true;
                }
                if (IsFileBackupSettingsChanged())
                {
                    SaveFileBackupSettings(strUserName);
                    showSuccessPopup = true;
                }

                if (IsExcludeDataChanged())
                {
                    SaveExcludeData(strUserName);
                    showSuccessPopup = true;
                }
                if (IsBandWidthSettingsChanged())
                {
                    SaveBandwidthSettings();
                    showSuccessPopup = true;
                }
                if (IsArchiveCleanupSettingsChanged())
                {
                    SaveArchiveCleanupSettings();
                    showSuccessPopup = true;
                }
                if (IsMappedDriveDetailsChanged())
                {
                    SaveMapDriveDetails();
                    showSuccessPopup = true;
                }
                if (IsNetworkDriveDetailsChanged())
                {
                    SaveNetworkDriveDetails();
                    showSuccessPopup = true;
                }
                if (IsBackupSettingsChanged())
                {
                    SaveBackupSettings(strUserName);
                    showSuccessPopup = true;
                }
                // The throttle value is stored first and then sent to the service in a
                // ThrottleCPUUsageCommand, so the running service applies the new value without a
                // restart.
                if (IsCPUThrottleValueChanged())
                {
                    SaveCPUThrottle();
                    showSuccessPopup = true;
                    TCPClientWrapper.Instance.SendMessage(new ThrottleCPUUsageCommand(CPUThrottleValue));
                    ObjUtil.Write_UITrace("Started Throttling CPU...");
                }
                // The saved message is raised even when no group changed; showSuccessPopup is
                // reset right after, so it is true only while the message is raised.
                ViewModelService.Instance.RaiseSavedMessage();
                showSuccessPopup = false;
                // The service is always told to refresh its settings for the current user and
                // profile after a save pass.
                TCPClientWrapper.Instance.SendMessage(new RemoteManageSettingsCommand(strUserName, Util.GetCurrentProfilename(), string.Empty, string.Empty, "UpdateSettingsCmd"));
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in SettingsViewModel.SaveSettingsCommand : " + ex.Message);
            }
        }

        /// <summary>
        /// Stops at the first group that differs; the order does not matter because only the yes/no
        /// answer is used.
        /// </summary>
        private bool IsSettingsChanged()
        {
            try
            {
                if (IsCDPSettingsChanged())
                    return true;
                if (IsGeneralSettingsChanged())
                    return true;
                if (IsFileBackupSettingsChanged())
                    return true;
                if (IsExcludeDataChanged())
                    return true;
                if (IsCPUThrottleValueChanged())
                    return true;
                if (IsBandWidthSettingsChanged())
                    return true;
                if (IsArchiveCleanupSettingsChanged())
                    return true;
                if (IsMappedDriveDetailsChanged())
                    return true;
                if (IsNetworkDriveDetailsChanged())
                    return true;
                if (IsBackupSettingsChanged())
                    return true;
                return false;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in SettingsViewModel.IsSettingsChanged: " + ex.Message);
                // An exception counts as no change, so unloading then goes ahead without asking to
                // save.
                return false;
            }
        }

        private void OpenKnowMoreCommandExecute(object obj)
        {
            try
            {
                // A failure to open the help page is only traced.
                Util.OpenHelpUrl("https://help.vendor.example/online-backup-classic-faq#archive-cleanup");
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in SettingsViewModel.SettingsViewModel.OpenKnowMoreCommandExecute " + ex.Message);
            }
        }

        private void SettingsInitialization()
        {
            try
            {
                // The baseline dictionary is emptied first so that each loader below records a
                // fresh baseline value under its key.
                InitialSettings.Clear();
                // This fills the strUserName field, not a local, and that value is passed to the
                // loaders below.
                ObjUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + @"\", ClientConstants.IBWINIDRIVEINI, ClientConstants.ELMERAIDRIVE, "UserName", ref strUserName);
                LoadLanguageCombo(false);
                LoadCDPSettings();
                LoadGeneralSettings(strUserName);
                LoadFileBackupSettings(strUserName);
                // The exclude list loads on the background worker; ExcludeItems and its baseline
                // are filled later in BgWorkerExclude_RunWorkerCompleted, so they may still hold
                // old data when this method returns.
                bgWorkerLoadExclude.RunWorkerAsync();
                LoadBandwidthSettings(strUserName);
                // Mapped drive details load on the thread pool and are not awaited, so they run
                // alongside the loaders that follow.
                Task.Run(() => LoadMapDriveDetails());
                LoadNetworkDriveDetails();
                LoadAuthentication();
                LoadBackupLocation(strUserName);
                LoadCPUThrottle();
                LoadArchiveCleanupSettings();
                LockSettings(strUserName);
                UpdateForNonDedup();
                // Removing the handler before adding it keeps a single subscription when
                // initialization runs more than once.
                if (!IsUnloadRequired)
                {
                    ViewModelService.Instance.UnLoadSettings -= Instance_UnLoadSettings;
                    ViewModelService.Instance.UnLoadSettings += Instance_UnLoadSettings;
                }

                // Subscribes to CDP enabled and disabled notifications coming from the TCP client
                // operations.
                TCPClientOperations.Instance.CDPEnabledDisabledEvent += Instance_CDPEnabledDisabledEvent;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in SettingsViewModel.SettingsInitialization: " + ex.Message);
            }
        }

        /// <summary>
        /// Rebuilds SharePaths, arrUNCDetails and the arrUNCInitDetails baseline from UNCIMDet.txt,
        /// keeping only shares that are also listed in UncPath.txt.
        /// </summary>
        private void LoadNetworkDriveDetails()
        {
            var sKey = string.Empty;
            var sBuffer = string.Empty;
            var sInternalKey = string.Empty;
            var sInternalKeyDrive = string.Empty;
            var sval = string.Empty;
            MapDetails newNetworkItem = new MapDetails();
            var objUNCUtil = new UncUtil(GlobalOp.sLogPath, FILEPATHNAME);
            var strPassword = string.Empty;
            try
            {
                // A new collection is assigned on each load, so shares from an earlier load do not
                // remain in the list.
                SharePaths = new ObservableCollection<string>();
                var objUtil = new Util(GlobalOp.sLogPath, FILEPATHNAME);
                var strUserName = string.Empty;
                ObjUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + @"\", ClientConstants.IBWINIDRIVEINI, ClientConstants.ELMERAIDRIVE, "UserName", ref strUserName);
                Util.CurrentUser(APPDATA_PATH);
                // When the file is missing sKey stays empty, no lines are parsed and the screen
                // shows no shares.
                if (File.Exists(GlobalOp.sLogPath + @"IBCOMMON\UNCIMDet.txt"))
                {
                    ObjUtil.Read_File(GlobalOp.sLogPath + IBCOMMON + @"\", "UNCIMDet.txt", ref sKey);
                }
                // Splitting on both CR and LF with RemoveEmptyEntries makes CRLF line ends produce
                // no blank lines.
                var sLines = sKey.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                String uniqueUNCPath = string.Empty;
                var sUserName = string.Empty;
                ObjUtil.ReadUserProfile(ObjUtil.APPDATA_PATH + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "username", ref sUserName);
                var sUNCPathFile = ObjUtil.APPDATA_PATH + IBCOMMON + @"\UncPath.txt";
                // UncPath.txt holds ';'-separated share paths, e.g. \\srv\a\;\\srv\b gives two
                // entries.
                ObjUtil.Read_File(ObjUtil.APPDATA_PATH + IBCOMMON + @"\", "UncPath.txt", ref uniqueUNCPath);
                List<string> uncPaths = new List<string>(uniqueUNCPath.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
                arrUNCDetails.Clear();
                arrUNCInitDetails.Clear();
                foreach (var sLine in sLines)
                {
                    // Only lines containing "unc" are parsed; any other line is skipped.
                    if (sLine.Contains("unc"))
                    {
                        // Each line is one self-contained XML element, and Read moves onto it so
                        // that GetAttribute can read its attributes.
                        var reader = XmlReader.Create(new StringReader(sLine));
                        reader.Read();

                        // Matches case-insensitively after trailing backslashes are removed, e.g.
                        // an attribute \\SRV\Share matches the entry \\srv\share\ and existUNCPath
                        // becomes \\srv\share, the UncPath.txt spelling. A line with no match is
                        // dropped.
                        var existUNCPath = uncPaths.Where(a => reader.GetAttribute("unc").ToLower().Equals(a.TrimEnd(new[] { '\\' }).ToLower(), StringComparison.OrdinalIgnoreCase)).FirstOrDefault()?.TrimEnd(new[] { '\\' });
                        if (!string.IsNullOrEmpty(existUNCPath))
                            if (reader.GetAttribute("unc").ToLower().Equals(existUNCPath?.ToLower()))
                            {

                                newNetworkItem = new MapDetails();
                                newNetworkItem.sharepath = existUNCPath;
                                // The drive attribute is stored in lower case.
                                newNetworkItem.driveletter = reader.GetAttribute("drive").ToLower();
                                newNetworkItem.username = reader.GetAttribute("username");
                                strPassword = reader.GetAttribute("password");
                                // The password is held decrypted in memory;
                                // SaveNetworkDriveDetails encrypts it again when it writes the
                                // file.
                                strPassword = Util.DecryptPwd(strPassword);
                                newNetworkItem.Password = strPassword;
                                // A share already in the list is not added again, so a repeated
                                // line in UNCIMDet.txt yields one entry.
                                if (!arrUNCDetails.Any(a => a.sharepath.Equals(newNetworkItem.sharepath)))
                                {
                                    arrUNCDetails.Add(newNetworkItem);
                                    // Both lists receive the same MapDetails instance, so a field
                                    // changed on it shows in both lists.
                                    arrUNCInitDetails.Add(newNetworkItem);
                                    SharePaths.Add(newNetworkItem.sharepath);
                                    // Re-evaluates whether the remove command can run now that the
                                    // list has an entry.
                                    RemoveNetworkDriveCommand.RaiseCanExecuteChanged();
                                }
                                reader.Close(); reader = null;
                            }
                    }
                }
                // The first share is selected and the selection handler is run so that the user
                // name and password fields show its values.
                if (arrUNCDetails.Count > 0)
                {
                    MapDriveEnabled = true;
                    SelectedUNCPath = arrUNCDetails[0].sharepath;
                    NetworkSelectionChangedCommandExecute(null);
                }
                else
                {
                    // Both the property and its backing field are cleared when no share was
                    // loaded.
                    NetworkUserName = "";
                    NetworkPassword = "";
                    networkpassword = "";
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in SettingsViewModel.LoadMapNetworkDriveDetails: " + ex.Message);
            }
            // Runs after the try block even when loading failed, so the verify button state always
            // matches the loaded list.
            VerifyConnection_Enable_NetworkDrive(null, null);
            // Asks the view to clear its password box when no share is listed.
            if (SharePaths == null || SharePaths.Count == 0) ClearPasswordRequested?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Runs on the context that started the worker, so the bound collections are replaced on
        /// the UI thread.
        /// </summary>
        private void BgWorkerExclude_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                if (e.Cancelled)
                {
                    ObjUtil.Write_Trace("BgWorkerExclude_RunWorkerCompleted Operation Cancelled");
                }
                else if (e.Error != null)
                {
                    ObjUtil.Write_Trace(" BgWorkerExclude_RunWorkerCompleted Error in Process :" + e.Error);
                }
                else
                {
                    // Two independent copies are built, so edits to ExcludeItems leave
                    // InitialExcludeItems unchanged as the baseline for IsExcludeDataChanged.
                    var excludeItems = e.Result as HashSet<SettingsModel>;
                    ExcludeItems = new ObservableCollection<SettingsModel>(excludeItems.Select(x => new SettingsModel(x.FileName, x.IsFolder, x.IsSelected, x.IsNonEditableExcludeItem)).ToList());
                    InitialExcludeItems = new ObservableCollection<SettingsModel>(excludeItems.Select(x => new SettingsModel(x.FileName, x.IsFolder, x.IsSelected, x.IsNonEditableExcludeItem)).ToList());
                    // With an empty set LastOrDefault returns null and this line throws; the empty
                    // catch below swallows it, leaving both lists filled but nothing selected.
                    ExcludeItems.LastOrDefault().IsSelected = true;
                    SelectedExcludeItem = ExcludeItems.LastOrDefault();
                }

            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Runs on a worker thread and checks for cancellation only once, before loading starts.
        /// </summary>
        private void BgWorkerExclude_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                var worker = sender as BackgroundWorker;
                if (worker.CancellationPending)
                {
                    e.Cancel = true;
                }
                else
                {
                    // If LoadExcludeData throws, the catch traces it and Result stays null, so the
                    // completion handler sees no Error but also no result.
                    e.Result = LoadExcludeData();
                }
            }
            catch (Exception ex)
            {

                ObjUtil.Write_Trace("Exception in BgWorkerExclude_DoWork:" + ex.Message);
            }
        }

        /// <summary>
        /// Handles the unload request. If anything changed, the user chooses between saving and
        /// discarding.
        /// </summary>
        private void Instance_UnLoadSettings()
        {
            try
            {
                if (IsSettingsChanged())
                {
                    if (BriveDorMessageBoxForm.ShowYesNoDialog(LocalizationUtility.GetLocalizedMessage("MSG_SETTINGS_CHANGED"), PopupType.UnSavedTask, WindowType.Settings))
                    {
                        // Answering Yes saves every changed group and then shows the warning
                        // message.
                        SaveSettingsCommand(null);
                        ViewModelService.Instance.RaiseWarningMessageVisibility();
                    }
                    else
                        if (IsExcludeDataChanged())
                        bgWorkerLoadExclude.RunWorkerAsync();
                }
                // The handler removes itself, so it runs once per subscription;
                // SettingsInitialization adds it again.
                ViewModelService.Instance.UnLoadSettings -= Instance_UnLoadSettings;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in SettingsViewModel.Instance_UnLoadSettings " + ex.Message);
            }
        }

        private void LoadBackupLocation(string strUserName)
        {
            try
            {
                // The backup location shown is the computer name stored for this user, and its
                // string form becomes the baseline.
                BackUpLocation = ObjUtil.GetCompName(strUserName);
                AddToBriveDorInitialSettings("BackUpLocation", BackUpLocation.ToString());
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in SettingsViewModel.LoadBackupLocation " + ex.Message);
            }
        }

        private bool IsBackupSettingsChanged()
        {
            try
            {
                // An ordinal comparison against the upper-cased current value, e.g. a baseline of
                // "PC1" and a current value of "pc1" count as unchanged. A null BackUpLocation
                // throws here and the catch reports no change.
                if (GetInitialSettings("BackUpLocation") != BackUpLocation.ToUpperInvariant().ToString())
                    return true;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in SettingsViewModel.IsBackupSettingsChanged " + ex.Message);
            }
            return false;
        }

        private void SaveBackupSettings(string strUserName)
        {
            try
            {
                // The old baseline is kept so that the dedup step below can tell whether the name
                // really changed.
                var sBackupLocationOld = GetInitialSettings("BackUpLocation");
                if (InitialSettings.ContainsKey("AUTO_BKP_ENABLED"))
                {
                    var autoBackupStatus = GetInitialSettings("AUTO_BKP_ENABLED") == "1";
                }
                // The backing field is upper-cased and assigned through the property, so the view
                // shows the upper-case form.
                BackUpLocation = backUpLocation.ToUpperInvariant();
                // Slashes and then whitespace are trimmed, e.g. "/PC1/" gives "PC1"; an empty
                // result falls back to this machine's name.
                var sMachineName = BackUpLocation.Trim('/').Trim().ToUpper();
                if (sMachineName == "")
                {
                    sMachineName = Environment.MachineName.ToUpper();
                }
                var sMachineNameOld = ObjUtil.GetCompName(strUserName);
                // With no backup or restore running, the name is applied at once and sent to the
                // service as a nickname update. Otherwise it is written to the BACKUP_LOCATION
                // file in the user's folder. Both branches update the baseline.
                if (!IsBackupOrRestoreInProgress)
                {
                    ObjUtil.SetCompName(strUserName, sMachineName, false);
                    TCPClientWrapper.Instance.SendMessage(new UpdateNickName(strUserName, sMachineName, string.Empty));
                    AddToBriveDorInitialSettings("BackUpLocation", BackUpLocation.Trim());
                }
                else
                {
                    ObjUtil.WriteFile(GlobalOp.sAppPath + @"IBCOMMON\" + strUserName + @"\", BACKUP_LOCATION, BackUpLocation, Encoding.Unicode, false);
                    AddToBriveDorInitialSettings("BackUpLocation", BackUpLocation.Trim());
                }
                // On a dedup server a changed name is also written to the local DB XML, and a
                // separate thread updates it on the server.
                if (UtilDedup.Instance.IsDedupServer)
                {
                    if ((sBackupLocationOld != GetInitialSettings("BackUpLocation")))
                    {
                        var filepath = ObjUtil.GetPortablePath(ObjUtil.APPDATA_PATH, BackupSetType.Regular) + strUserName + "\\";
                        ObjUtil.UpdateMPCNameInLocalDBXML(ObjUtil.GetDeviceInfo(strUserName).ServerRoot, filepath, strUserName, GetInitialSettings("BackUpLocation"));
                        // The thread is started and not joined, so the save returns before the
                        // server update finishes.
                        Thread _mpcThread = new Thread(() => this.UpdateMPCinServer(strUserName));
                        _mpcThread.Start();
                    }
                }
                // Compares the name stored before this save with the new location to flag that the
                // backup location changed.
                if (sMachineNameOld != BackUpLocation)
                {
                    ViewModelService.Instance.IsBackupLocationUpdated = true;
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in SettingsViewModel.SaveBackupSettings " + ex.Message);
            }
        }

        /// <summary>
        /// Sends the new machine name to the server using the current baseline value; the response,
        /// the error code and any exception are all ignored.
        /// </summary>
        private void UpdateMPCinServer(string strUserName)
        {
            BucketCreationError createDeviceErr = BucketCreationError.None;
            try
            {
                var stuV5
                            = new BucketManagement(System.Environment.UserName);
                var mpcResponse = stuV5.UpdateMPCName(strUserName, GetInitialSettings("BackUpLocation"), out createDeviceErr);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// When the option has just been cleared, the user is asked to confirm. Answering No sets
        /// it back on; answering Yes disables the control.
        /// </summary>
        private void SchAlertCommandExecute(object obj)
        {
            try
            {
                if (!AlertScheduleFails)
                {
                    if (!BriveDorMessageBoxForm.ShowYesNoDialog(LocalizationUtility.GetLocalizedMessage("CHECKBOX_MSG_SCHALERT"), PopupType.UnSavedTask, WindowType.Settings))
                    {
                        AlertScheduleFails = true;
                    }

                    else
                    {
                        IsEnabledAlertSchFails = false;
                    }
                }

                // While the option is on, the control is enabled only when the lock setting for
                // the scheduled-backup failure alert is set.
                if (AlertScheduleFails)
                {
                    if (prefLockSettings_Instance.IsSchBkpFailureAlertLocked)
                    {
                        IsEnabledAlertSchFails = true;
                    }

                    else
                    {
                        IsEnabledAlertSchFails = false;
                    }
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in SettingsViewModel.SchAlertCommandExecute " + ex.Message);
            }
        }

        private void BatteryCommandExecute(object obj)
        {
            try
            {
                // The battery-stop control is enabled exactly when the battery-stop option is on.
                if (!IsBatteryStopScheduledJobs)
                {
                    IsEnabledBatteryStop = false;
                }

                else
                {
                    IsEnabledBatteryStop = true;
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in SettingsViewModel.BatteryCommandExecute " + ex.Message);
            }
        }

        private void LoadAuthentication()
        {
            try
            {
                // IndexOf returns -1 for a drive not in Drives, which passes this bound check, so
                // a baseline is still recorded for it.
                if (SelectedDrive == null || Drives.IndexOf(SelectedDrive) > arrMapDetails.Count) return;
                AddToBriveDorInitialSettings("SelectedDrive", Convert.ToString(SelectedDrive));
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in SettingsViewModel.LoadAuthentication: " + ex.Message);
            }
        }

        /// <summary>
        /// The setter raises PropertyChanged on every assignment, even when the value is unchanged.
        /// </summary>
        public bool IsNetworkConnectionVerifyEnabled
        {
            get
            {
                return isNetworkConnectionVerifyEnabled;
            }

            set
            {
                isNetworkConnectionVerifyEnabled = value;
                RaisePropertyChanged("IsNetworkConnectionVerifyEnabled");
            }
        }

        public bool IsConnectionVerifyEnabled
        {
            get
            {
                return isConnectionVerifyEnabled;
            }

            set
            {
                isConnectionVerifyEnabled = value;
                RaisePropertyChanged("IsConnectionVerifyEnabled");
            }
        }

        /// <summary>
        /// Pairs each current mapped drive with its baseline by drive letter. A new letter or any
        /// differing path, user name, password or authenticate flag counts as a change. Only
        /// current entries are visited, and an exception reports no change.
        /// </summary>
        private bool IsMappedDriveDetailsChanged()
        {
            try
            {
                foreach (var mapdetail in arrMapDetails)
                {
                    var mapdetailInit = arrMapInitDetails.Cast<MapDetails>().Where(detail => mapdetail.driveletter == detail.driveletter).FirstOrDefault();
                    if (mapdetailInit == null || mapdetailInit.sharepath != mapdetail.sharepath || mapdetailInit.username != mapdetail.username ||
                        mapdetailInit.Password != mapdetail.Password || mapdetailInit.authenticate != mapdetail.authenticate)
                    {
                        return true;
                    }
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Pairs each current share with its baseline by share path and compares user name and
        /// password. A path missing from the baseline counts as a change, and an exception reports
        /// no change.
        /// </summary>
        private bool IsNetworkDriveDetailsChanged()
        {
            try
            {
                foreach (var mapdetail in arrUNCDetails)
                {
                    var mapdetailInit = arrUNCInitDetails.Cast<MapDetails>().Where(detail => mapdetail.sharepath == detail.sharepath).FirstOrDefault();
                    if (mapdetailInit == null || mapdetailInit.sharepath != mapdetail.sharepath || mapdetailInit.username != mapdetail.username ||
                        mapdetailInit.Password != mapdetail.Password)
                    {
                        return true;
                    }

                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        private void SaveMapDriveDetails()
        {
            string strDrive;
            string strTemp = "";
            try
            {
                // The baseline is rebuilt from the entries saved below, so after the save
                // IsMappedDriveDetailsChanged reports no change.
                arrMapInitDetails.Clear();

                List<MapDriveJsonEntry> entries = new List<MapDriveJsonEntry>();
                foreach (var mapdetail in arrMapDetails)
                {
                    strDrive = mapdetail.sharepath;

                    if (!String.IsNullOrEmpty(strDrive))
                    {
                        if (strDrive.Length >= 2)
                        {
                            // Finds the backslash that ends the server name; e.g. \\srv\share
                            // gives ichr 5 and Substring(2, 4) = "srv\". With no backslash after
                            // index 2, strDrive stays the whole path.
                            var ichr = strDrive.IndexOf('\\', 2);
                            if (ichr > 1)
                                strDrive = strDrive.Substring(2, ichr - 1);
                        }
                    }
                    else strDrive = "";
                    strTemp = mapdetail.Password;
                    // Passwords are stored encrypted in the entries.
                    strTemp = Util.EncryptPwd(strTemp);

                    entries.Add(new MapDriveJsonEntry()
                    {
                        Drive = mapdetail.driveletter,
                        Unc = mapdetail.sharepath,
                        Authunticate = mapdetail.authenticate.ToString(),
                        IsOpen = mapdetail.isopen.ToString(),
                        Machine = strDrive,
                        UserName = mapdetail.username,
                        Password = strTemp,
                    });
                    arrMapInitDetails.Add(mapdetail);
                }

                // The JSON entries go to the IBCOMMON folder under the log path; the same drives
                // are also written to MapIMDet.txt below.
                Util.WriteMapDriveEntries(ObjUtil, GlobalOp.sLogPath + "IBCOMMON", entries);

                ModifyMapDriveDetailFile(arrMapDetails);
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in Settings.SaveMapDriveDetails: " + ex.Message);
            }
        }

        private void SaveNetworkDriveDetails()
        {
            string sBuffer;
            string sFileName;
            var sDrvname = "";
            var sKey = string.Empty;
            try
            {
                var strUserName = string.Empty;
                ObjUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + @"\", ClientConstants.IBWINIDRIVEINI, ClientConstants.ELMERAIDRIVE, "UserName", ref strUserName);
                Util.CurrentUser(APPDATA_PATH);
                sFileName = GlobalOp.sLogPath + @"IBCOMMON\\UNCIMDet.txt";

                // The previous file contents are read before the file is deleted, so that lines
                // for other shares can be written back below.
                ObjUtil.Read_File(ObjUtil.APPDATA_PATH + IBCOMMON + @"\", "UNCIMDet.txt", ref sKey);
                var sLines = sKey.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);

                // The file is deleted and then rebuilt by appending one line per share.
                Util.Delete(false, sFileName);
                arrUNCInitDetails.Clear();
                foreach (var item in arrUNCDetails)
                {
                    // The path is split on backslashes after the outer ones are trimmed, e.g.
                    // \\srv\share gives two parts and a drive value of two backslashes, while
                    // \\srv gives one part and "*".
                    string[] arrValues = item.sharepath.Trim('\\').Split('\\');


                    string strTemp1 = "";
                    if (arrValues.Length > 1)
                    {
                        strTemp1 = "\\\\";
                    }
                    else
                    {
                        strTemp1 = "*";
                    }
                    sDrvname = item.Password;
                    sDrvname = Util.EncryptPwd(sDrvname);

                    // The values are escaped, so a share, user name or password holding '&', '"' or
                    // '<' loads again. sLines holds lines without their line end, so no line matches
                    // below; "&apos;" goes back to "'", which a double-quoted value may hold.
                    sBuffer = "<item drive=\"" + strTemp1 + "\" unc=\"" + SecurityElement.Escape(item.sharepath) + "\" username=\"" + SecurityElement.Escape(item.username?.Trim()) + "\" password=\"" + SecurityElement.Escape(sDrvname) + "\" currentuse=\"0\"/>" + Environment.NewLine;
                    if (sLines.Contains(sBuffer))
                    {
                        sBuffer = sBuffer.Replace("&amp;", "&");
                    }

                    sBuffer = sBuffer.Replace("&apos;", "'");
                    ObjUtil.WriteFile_Append(GlobalOp.sLogPath + IBCOMMON + @"\", "UNCIMDet.txt", sBuffer, Encoding.Unicode, false);
                    // Each written share becomes the new baseline, so after the save
                    // IsNetworkDriveDetailsChanged reports no change.
                    arrUNCInitDetails.Add(item);
                }
                // When the file on disk held a different number of lines than the in-memory list,
                // lines for shares the user no longer has are written back unchanged. They keep
                // their stored drive and password text and have their values escaped again, so
                // entries not loaded into this screen survive a save.
                if (sLines.Length != arrUNCDetails.Count)
                {
                    foreach (var drvItem in sLines)
                    {
                        if (drvItem.Contains("drive"))
                        {
                            var reader = XmlReader.Create(new StringReader(drvItem));
                            reader.Read();
                            // Shares are compared case-insensitively, and trimmed on the file side
                            // only.
                            if (!arrUNCDetails.Any(a => a.sharepath.ToLower().Equals(reader.GetAttribute("unc").Trim().ToLower())))
                            {

                                string sEntry = "<item drive=\"" + SecurityElement.Escape(reader.GetAttribute("drive").Trim())
                                + "\" unc=\"" + SecurityElement.Escape(reader.GetAttribute("unc").Trim()) +
                                "\" username=\"" + SecurityElement.Escape(reader.GetAttribute("username").Trim()) +
                                "\" password=\"" + SecurityElement.Escape(reader.GetAttribute("password").Trim()) +
                                "\" currentuse=\"0\"/>" + Environment.NewLine;

                                ObjUtil.WriteFile_Append(GlobalOp.sLogPath + IBCOMMON + @"\", "UNCIMDet.txt", sEntry, Encoding.Unicode, false);
                            }
                        }
                    }
                }
            } 
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in Settings.SaveNetworkDriveDetails: " + ex.Message);
            }
        }


        /// <summary>
        /// Rewrites MapIMDet.txt from scratch, one element per mapped drive, with the drive
        /// letter's trailing colon removed, e.g. "z:" gives "z", and the password encrypted.
        /// </summary>
        private void ModifyMapDriveDetailFile(List<MapDetails> arrMapDetails)
        {
            var strEntry = string.Empty;
            var sIMFilePath = string.Empty;
            var passwordInEnc = string.Empty;
            var strTemparr = string.Empty;
            var strDrvname = string.Empty;
            try
            {
                var sDrivelist = arrMapDetails.Select(a => a.driveletter).ToList();
                sIMFilePath = ObjUtil.APPDATA_PATH + IBCOMMON + @"\" + "MapIMDet.txt";
                if (File.Exists(sIMFilePath))
                    Util.DeleteFileEx(sIMFilePath);
                foreach (var item in arrMapDetails)
                {
                    passwordInEnc = item.Password;
                    passwordInEnc = Util.EncryptPwd(passwordInEnc);

                    strEntry = "<item drive=\"" + item.driveletter.TrimEnd(':') + "\" unc=\"" + item.sharepath + "\" username=\"" + item.username + "\" password=\"" + passwordInEnc + "\"/>" + Environment.NewLine;
                    // Any "&amp;" or "&apos;" text in the values becomes "&" or "'" before the
                    // line is written.
                    strEntry = strEntry.Replace("&amp;", "&");
                    strEntry = strEntry.Replace("&apos;", "'");
                    ObjUtil.WriteFile_Append(ObjUtil.APPDATA_PATH + IBCOMMON + @"\", "MapIMDet.txt", strEntry, Encoding.Unicode, false);
                }
            }
            catch (Exception e)
            {
                ObjUtil.Write_Trace(ObjUtil.FormatExceptionData(e));
            }
        }

        private bool IsCPUThrottleValueChanged()
        {
            try
            {
                // Without a CPUTHROTTLE baseline this reports no change, so the throttle is saved
                // only after LoadCPUThrottle has recorded a value.
                return InitialSettings.ContainsKey("CPUTHROTTLE") && GetInitialSettings("CPUTHROTTLE") != CPUThrottleValue.ToString();
            }
            catch (Exception)
            {

            }
            return false;
        }

    }
}
