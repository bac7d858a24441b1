/*
 * Backs the VMware restore screen: the constructor prepares state, commands and two background
 * workers, and the methods below start a restore and build the list of VMs offered for renaming.
 * StartRestore turns a mapped network drive letter into a UNC path, asking for credentials when it
 * does so. It then saves the login details to vmwrst.ini and sets the progress flags. Finally it
 * hands the selected disk paths to one of the two workers, chosen by IsRestoreFromBKPFolder.
 * LoadSelectedVMs and LoadSelectedVMsBkp turn path lists into deduplicated VMDisplayModel entries,
 * replace SelectedVMs and link each entry's IsValid changes to IsFormValid.
 */
using System.Collections.Generic;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using GarviNix.Utility;
using System.Linq;
using GarviNix;
using BriveDor.ViewModels.Restore;
using BriveDor.ViewModels.ViewModelServices;
using BriveDor.ViewModels.Utility;
using BriveDor.ViewModels.EVSOperations;
using IDUserControlLib.ViewModels.Utility;
using IDUserControlLib.ViewModels.Commands;
using IDUserControlLib.ViewModels.MessageBoxServices;
using System.IO;
using BriveDor.ViewModels.BaseViewModels;
using IDUserControlLib.Views.Windows;
using IDUserControlLib.Views.Windows.NetworkPathBox;
using BriveDor.Views.Windows;
using TreeControls.Tree;
using Newtonsoft.Json;
using Microsoft.Win32;
using IDUserControlLib.ViewModels.Folder_Selection;
using VmwareBackup;
using System.Net.NetworkInformation;
using BriveDor.ViewModels.ServerBackup.CommonControls;
using static VmwareBackup.VmwareStreamingClient;
using System.Net.Sockets;
using System.Threading;
using System.Globalization;

namespace BriveDor.ViewModels.ServerBackup.VMWare
{
    public partial class VMwareRestoreViewModel : BaseViewModel, ITreeModel
    {
        private List<string> _selectedVms = new List<string>();

        Queue<string> _rootFoldersToQueryVms = new Queue<string>();

        private Dictionary<string, VMWareViewModel.VMLoginDetails> VMWareDictLoginDetails = new Dictionary<string, VMWareViewModel.VMLoginDetails>();

        private List<string> lstVMWareRestoreCheckedItems = new List<string>();

        private string IBWININI = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");


        private List<string> VMWareRestoreLogList = new List<string>();

        private HashSet<string> VmwarerestoreVMSuccess = new HashSet<string>();
        private HashSet<string> VMwarerestoreVMFailure = new HashSet<string>();
        private string sVMWareSessionlog = string.Empty;

        public List<VMDisplayModel> DisplaySelVMs = new List<VMDisplayModel>();
        /// <summary>
        /// Single-character field separators: SeparatorHash holds the control character U+0006 and
        /// SeparatorHypen holds a tab, whatever their names suggest.
        /// </summary>
        public string SeparatorHash = '\u0006'.ToString();
        public string SeparatorHypen = '\t'.ToString();

        /// <summary>
        /// Disk file extension for restored disks; it starts as .vhdx.
        /// </summary>
        private string _restoreDiskExtension = ".vhdx";

        List<string> _hostVmNameList = new List<string>();

        /// <summary>
        /// The close-popup command is never disabled.
        /// </summary>
        private bool CanExecuteCloseVMwarePopupCommand()
        {
            return true;
        }

        /// <summary>
        /// Writes "3" when stop is true and "0" otherwise into restore_term_&lt;username&gt;.txt
        /// under the application path. Any write error is only traced, so callers get no signal
        /// that the request was not recorded.
        /// </summary>
        public void StopRestoreTransfer(bool stop)
        {
            try
            {
                ObjUtil.WriteintoUTF8file(CurrentUserData.AppPath, "restore_term_" + CurrentUserData.Username + ".txt", stop ? "3" : "0", true);
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in RestoreCommonGrid.StopRestoreTransfer: " + ex.Message.ToString());
            }
        }
        /// <summary>
        /// Returns the trimmed, non-blank lines of the file in order. For example, the lines "
        /// a.vmdk ", "" and "b.vmdk" give ["a.vmdk", "b.vmdk"]. A missing file is traced but not
        /// returned on early.
        /// </summary>
        public List<string> ReadVmwareFilePaths(string filePath)
        {
            List<string> paths = new List<string>();
            try
            {
                if (!File.Exists(filePath))
                {
                    ObjUtil.Write_Trace("File is not found ::" + filePath);
                }
                // ReadAllLines loads the whole file before the loop starts. If the file is missing
                // or unreadable, it throws into the catch and the method returns an empty list,
                // never a partial one.
                foreach (var line in File.ReadAllLines(filePath))
                {
                    var trimmedLine = line.Trim();
                    if (!string.IsNullOrEmpty(trimmedLine))
                    {
                        paths.Add(trimmedLine);
                    }
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_Trace("Error reading VMware file: " + ex.Message);
            }
            return paths;
        }

        /// <summary>
        /// Starts true so the wizard opens on its initial step.
        /// </summary>
        bool _isInitialStepVisible = true;
        /// <summary>
        /// Puts every wizard step flag back to the initial step before closing, so the next time
        /// the popup opens it starts from the beginning.
        /// </summary>
        private void ExecuteCloseVMwarePopup()
        {
            try
            {
                IsInitialStepVisible = true;
                IsCloudRestoreStepVisible = false;
                IsStep1Visible = false;
                IsStep2Visible = false;
                IsStep3Visible = false;
                IsStep4Visible = false;
                IsHostSelectionVisible = false;
                IsRestoreProgressTabVisible = false;


                // If no popup window is set, Close throws; the catch only traces it, and the flags
                // above have already been reset.
                _vmwarePopupWindow.Close();
                // Cleared so no reference to a closed window is kept.
                _vmwarePopupWindow = null;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in ExecuteCloseVMwarePopup: " + ex.Message.ToString());
            }
        }

        private bool _isLoginSucceed = true;

        private bool _isConnectButtonVisible = true;

        private bool _isVSphereRestoreSelected = true;

        public string RootNodeName { get; set; } = GarviNix.Localization.LocalizationResourceManager.GetLocalizedMessage("MSG_MY_ACCOUNT");

        string loginButtonContent = LocalizationUtility.GetLocalizationString("VMWARE_LOGIN");

        /// <summary>
        /// The leading space separates this label from the text it follows.
        /// Instance_ApplicationLanguageChanged rebuilds it the same way.
        /// </summary>
        String thisPC = " " + LocalizationUtility.GetLocalizationString("LBL_THIS_COMP");
        public List<string> listofvmName = new List<string>();
        public List<string> vmmc =new List<string>();
        string AppPath = string.Empty;
        string ExePath = string.Empty;
        string ProfileName = string.Empty;
        string IBWINSERVERINI = string.Empty;
        string IBWINIDRIVEINI = string.Empty;
        string ELMERAIDRIVE = string.Empty;
        string IBCOMMON = string.Empty;
        private Dictionary<string, List<VMWareViewModel.VMWareVirtualMachineDetails>> VMwDictEsx = new Dictionary<string, List<VMWareViewModel.VMWareVirtualMachineDetails>>();
        private Dictionary<string, List<VirtualMachineInfo>> VMwDictDataCenter = new Dictionary<string, List<VirtualMachineInfo>>();
        private Dictionary<string, List<VirtualMachineInfo>> VMwDictVCenter = new Dictionary<string, List<VirtualMachineInfo>>();

        public ObservableCollection<VMDisplayModel> SelectedVMs { get; set; } = new ObservableCollection<VMDisplayModel>();

        private bool _isCommonHeaderVisible = true;

        object _object = new object();
        object _objectRefresh = new object();

        private bool _isBackButtonEnabled = true;
        private string _destinationFolder = string.Empty;

        /// <summary>
        /// Folder name used when the backup set follows the two-step VMware backup layout.
        /// </summary>
        private string IBIDVMWAREDATA = Constants.VMWARE_BKP_FOLDER_TWO_STEP;
        private bool _isAscendingSort = true;
        private string _sortByColumnName = "name";
        public VMwareRestoreViewModel()
        {
            // Resets the path and profile strings. The fields are also initialised to empty where
            // they are declared.
            AppPath = string.Empty;
            ExePath = string.Empty;
            ProfileName = string.Empty;
            IBWINSERVERINI = string.Empty;
            IBWINIDRIVEINI = string.Empty;
            ELMERAIDRIVE = string.Empty;
            IBCOMMON = string.Empty;
            objUtil = new Util();
            // Captured so UI objects can be created on the constructing thread. It is null when
            // the view model is not built on a thread that has a synchronization context.
            uiContext = SynchronizationContext.Current;
            // By default a powered-on target VM is powered off and the restore continues rather
            // than being skipped.
            RestoreSettings = new StreamingRestoreSettings
            {
                powerOffAndContinue = true,
                ignoreAndContinuePoweredOnVM = false,
            };

            if (RestoreTreeVM == null)
            {
                RestoreTreeVM = new RestoreGridViewModel(AuthListType.OnlineTreeview, uiContext);
            }

            // The live restore and the backup-folder restore each get their own worker. Both
            // report completion through the same bgVMwRestore_RunWorkerCompleted handler.
            bgwVMwareRestore = new BackgroundWorker();
            bgwVMwareRestore.DoWork += new DoWorkEventHandler(bgVMwRestore_DoWork);
            bgwVMwareRestore.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgVMwRestore_RunWorkerCompleted);
            bgwVMwareRestoreBkp = new BackgroundWorker();
            bgwVMwareRestoreBkp.DoWork += new DoWorkEventHandler(bgVMwRestore_DoWorkBkp);
            bgwVMwareRestoreBkp.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgVMwRestore_RunWorkerCompleted);


            // Keeps the localized root node name and "this computer" label in step with the
            // application language.
            ViewModelService.Instance.ApplicationLanguageChanged += Instance_ApplicationLanguageChanged;

            VMWareTreeBackupData = new ObservableCollection<VMWareVirtualMachinesModel>();
            VMWareLocalBackupOnly = false;
            VMWareExpressBackupOnly = false;
            IsLoginButtonEnabled = true;
            // The default vSphere HTTPS port.
            VMWarePort = "443";
            VMWareIPcomboBoxitems = new ObservableCollection<ComboBoxItem>();
            EsxiHostRestoreItems = new ObservableCollection<string>();
            parent_children = new Dictionary<TreeDetails, List<TreeDetails>>();

            parent_children_Vcenter = new Dictionary<TreeDetails, Dictionary<TreeDetails, List<TreeDetails>>>();

            VMWareConnectingLabelVisible = false;
            IsRestoreProgressTabVisible = false;
            IsVMWareRestoreButtonEnabled = true;
            DummyProgressValue = 0;
            RefreshDevicesCommand = new RelayCommand(o => RefreshCommandExecuteDevice(true), o => true);
            //Login Command
            LogintoELXiCommand = new RelayCommand(o => LogintoELXiCommandExecute(o), o => ValidateStep2());
            CancelVMwareLoginCommand = new RelayCommand(o => CancelVMwareRestoreLoginCommandExecute(o), o => true);
            VMWareScheduleNowCommand = new RelayCommand(o => VMWareScheduleNowCommandExecute(o), o => true);
            VMWareRestoreNowCommand = new RelayCommand(o => VMWareRestoreNowCommandExecute(o), o => true);
            VMWareResetLoginDetailsCommand = new RelayCommand(o => VMWareResetLoginDetailsCommandExecute(o), o => true);
            TempPathFileBrowserCommand = new RelayCommand(o => TempPathFileBrowserCommandExecute(o), o => true);
            VMWareRemoveSelectedCredentialsCommand = new RelayCommand(o => VMWareRemoveSelectedCredentialsCommandExecute(o), o => true);
            VMWareRemoveAllCredentialsCommand = new RelayCommand(o => VMWareRemoveAllCredentialsCommandExecute(o), o => true);
            OnHelpVMWareRestoreCommand = new RelayCommand(o => OnHelpVMWareRestoreCommandExecute(o));
            // The async lambda is fire-and-forget from the command's point of view, so exceptions
            // from CloudRestoreCommandExecute are not seen by RelayCommand.
            CloudRestoreCommand = new RelayCommand(async o => await CloudRestoreCommandExecute(o));

            BrowseRestorePathCommand = new RelayCommand(o => BrowseRestorePathCommandExecute(), o => true);
            PasswordChangedCommand = new RelayCommand(o => PasswordChangedCommandExecute(o), o => true);
            // Subscribes to this initial collection instance only. LoadSelectedVMs and
            // LoadSelectedVMsBkp later assign new collections to SelectedVMs.
            SelectedVMs.CollectionChanged += SelectedVMs_CollectionChanged;

            if (uiContext != null)
            {
                // Send runs the delegate synchronously on the captured context. _treeList1
                // therefore exists before the constructor continues, but only when a context was
                // captured.
                uiContext.Send(x =>
                {
                    _treeList1 = new TreeList();
                }, null);
            }

            VMWareTreeRestoreData = new ObservableCollection<VMWareVirtualMachinesModel>();
            BackupSetFileBrowserCommand = new RelayCommand(o => BackupSetFileBrowserCommandExecute(o), o => true);

            // The snapshot header view model is created only if none exists yet.
            if (RestoreSnapShotHeaderVM == null)
            {
                RestoreSnapShotHeaderVM = new VmSnapShotViewModel();
            }

            SnapShotsCommand = new RelayCommand(o => SnapShotsCommandExecute(o), o => true);
            SnapShotViewOpened += Instance_SnapShotViewOpened;
            SnapShotViewClosed += Instance_SnapShotViewClosed;
            IsRestoreTreeAnyItemIsCheckedEvent += VMwareStreamingRestore_IsRestoreTreeAnyItemIsCheckedEvent;
            // Seeds the snapshot time with the current time, formatted month-day-year with a
            // 24-hour clock in the invariant culture so the format does not change with the user's
            // locale.
            RestoreSnapShotHeaderVM.SnapShotDateTime = System.DateTime.Now.ToString("MM-dd-yyyy HH:mm:ss", CultureInfo.InvariantCulture);

            VmwareRestoreProgressInstance = new ServerBackupProgressViewModel();
            isVMWareRestoreProgressSubScribed = false;
            // Matches RestoreSettings above: a powered-on VM is powered off before restoring.
            SelectedBehaviour = BehaviourOption.PowerOffAndRestore;
        }
        /// <summary>
        /// Refreshes only RootNodeName and thisPC; other localized strings are read when they are
        /// used.
        /// </summary>
        private void Instance_ApplicationLanguageChanged()
        {
            RootNodeName = GarviNix.Localization.LocalizationResourceManager.GetLocalizedMessage("MSG_MY_ACCOUNT");
            thisPC = " " + LocalizationUtility.GetLocalizationString("LBL_THIS_COMP");
        }

        #region VMware Restore Methods     
        /// <summary>
        /// VmdkListItems is passed unchanged to whichever worker runs. Any exception, including an
        /// empty backup folder path at backupPath[0], is shown in an error box and no worker
        /// starts.
        /// </summary>
        private void StartRestore(List<string> VmdkListItems)
        {
            try
            {
                string backupPath = VMWareBackupSetFolder;
                string strDrive = backupPath[0].ToString();
                // Only a drive letter whose DriveInfo reports a network drive is rewritten. Local
                // drives and paths already in UNC form go through as they are.
                if (Char.IsLetter(strDrive, 0)
                       && (new DriveInfo(strDrive).DriveType == DriveType.Network))
                {
                    //if Restore path exist with the network Drive letter, generating path with the UNC path
                    string strUNC = ObjUtil.LetterToUNCPath(strDrive);
                    // If no UNC path can be found for the mapped letter, the user is told and the
                    // restore stops before anything is written to vmwrst.ini.
                    if (String.IsNullOrEmpty(strUNC.Trim()))
                    {
                        BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizationString("MSG_VMREST_UNCERROR") + strDrive, PopupType.Error, 0, false);
                        return;
                    }
                    else
                    {
                        // Substring(2) drops the drive letter and colon. For example,
                        // "Z:\Backups\vm1" with UNC "\\server\share" becomes
                        // "\\server\share\Backups\vm1".
                        backupPath = strUNC + backupPath.Substring(2);
                        ObjUtil.Write_Trace("VMWareRestore UNC Path - Old: " + backupPath);

                        MapDriveAuthWindow mapDriveAuthWindow = new MapDriveAuthWindow(strDrive, strUNC, true);
                        // Makes the credentials dialog owned by the main shell window, so
                        // CenterOwner below places it over that window.
                        foreach (Window window in Application.Current.Windows)
                        {
                            if (window.ToString().Equals("BriveDor.Shell"))
                                mapDriveAuthWindow.Owner = window;
                        }
                        mapDriveAuthWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                        mapDriveAuthWindow.ShowDialog();
                        // A false Result means the credentials dialog did not succeed, so the
                        // restore is abandoned before any settings are saved.
                        if (!((MapDriveAuthWindowViewModel)mapDriveAuthWindow.DataContext).Result)
                        {
                            ObjUtil.Write_Trace("result " + ((MapDriveAuthWindowViewModel)mapDriveAuthWindow.DataContext).Result);
                            return;
                        }
                        else
                        {
                            // The dialog may return a different UNC path than the one first
                            // resolved. When it does, that path's prefix replaces the first one in
                            // the backup path.
                            if (!string.IsNullOrEmpty(((MapDriveAuthWindowViewModel)mapDriveAuthWindow.DataContext).UNCPath) && ((MapDriveAuthWindowViewModel)mapDriveAuthWindow.DataContext).UNCPath != strUNC)
                            {
                                backupPath = backupPath.Replace(strUNC, ((MapDriveAuthWindowViewModel)mapDriveAuthWindow.DataContext).UNCPath);
                            }

                        }
                        ObjUtil.Write_Trace("VMWareRestore UNC Path: After update: " + backupPath);

                        // Stored back so the workers and later steps use the UNC form instead of
                        // the drive letter.
                        VMWareBackupSetFolder = backupPath;
                    }
                }

                // VM version and host login details are saved to vmwrst.ini under the
                // ELMERAIDRIVE section before the worker starts, so the background restore can
                // read them from there.
                ObjUtil.WriteUserProfile(Util.GetAppDataPath() + IBCOMMON + "\\",
                                        "vmwrst.ini",
                                        ELMERAIDRIVE,
                                        "VMVersion",
                                        VMVersion.Trim());
                // Write Login Details
                ObjUtil.WriteUserProfile(Util.GetAppDataPath() + IBCOMMON + "\\",
                                        "vmwrst.ini",
                                        ELMERAIDRIVE,
                                        "LoginIP",
                                        VMWareIPAdress.Trim());

                ObjUtil.WriteUserProfile(Util.GetAppDataPath() + IBCOMMON + "\\",
                                        "vmwrst.ini",
                                        ELMERAIDRIVE,
                                        "LoginPort",
                                        VMWarePort.Trim());

                ObjUtil.WriteUserProfile(Util.GetAppDataPath() + IBCOMMON + "\\",
                                        "vmwrst.ini",
                                        ELMERAIDRIVE,
                                        "LoginUserName",
                                        VMWareUserName.Trim());
                // The password is saved only after Util.EncryptString and is not trimmed, unlike
                // the other login values.
                ObjUtil.WriteUserProfile(Util.GetAppDataPath() + IBCOMMON + "\\",
                                        "vmwrst.ini",
                                        ELMERAIDRIVE,
                                        "LoginPassword",
                                        Util.EncryptString(VMWarePassword));

                // Tells the rest of the application that a server restore has started, before the
                // flags below switch the view to progress.
                ViewModelService.Instance.ServerRestoreStartStopStatus(true, string.Format(Util.GetMsg(LocalizationUtility.GetLocalizedMessage("MSG_TAB_RESTORE_PROGRESS"), "VMWare Server")));

                IsRestoreProgressTextVisible = true;
                IsVMWareRestoreInProgress = true;
                IsRestoreProgressTabVisible = true;
                ViewModelService.Instance.IsRestoreInProgress = true;
                VmwareRestoreProgressInstance.IsElapsedTimeVisible = true;
                // Clears any earlier progress so elapsed time and counts start fresh for this run.
                VmwareRestoreProgressInstance.ProgressReset(false);
                VmwareRestoreProgressInstance.HeaderText = LocalizationUtility.GetLocalizationString("VMWARE_RESTORE_PROGRESS");

                // Restoring from a backup folder and a normal restore use separate workers with
                // separate DoWork handlers. If the chosen worker is already busy, RunWorkerAsync
                // throws and the catch below reports it.
                if (IsRestoreFromBKPFolder)
                {
                    bgwVMwareRestoreBkp.RunWorkerAsync(VmdkListItems);
                }
                else
                {
                    bgwVMwareRestore.RunWorkerAsync(VmdkListItems);
                }
            }
            catch (Exception ex)
            {
                BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizationString("VMWARE_ERR_WHILE_RST") + ex.Message.ToString(), PopupType.Error, 0, false);
            }
        }

        /// <summary>
        /// Returns the path segment just before a bracketed segment that is followed by a segment
        /// containing ".vmdk". For example, "vmdk=Backup/MyVM/[ds1]/MyVM.vmdk" splits into Backup,
        /// MyVM, [ds1], MyVM.vmdk, and the method returns "MyVM". It returns an empty string when
        /// nothing matches.
        /// </summary>
        private string ExtractVMName(string path)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(path)) return string.Empty;

                // Removes the "vmdk=" prefix and changes forward slashes to backslashes, so both
                // separator styles split the same way.
                var normalized = path.Replace("vmdk=", "").Replace('/', '\\');
                var parts = normalized.Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);

                for (int i = 0; i < parts.Length; i++)
                {
                    // The i >= 1 check means a bracketed first segment can never match, because
                    // there is no segment before it to return.
                    if (parts[i].Contains("[") &&
                        parts[i].Contains("]") &&
                        parts.Length > i + 1 &&
                        parts[i + 1].Contains(".vmdk") && i >= 1)
                    {
                        return parts[i - 1];
                    }
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_Trace("Exception in ExtractVMName :" + ex.Message);
            }

            return string.Empty;
        }

        /// <summary>
        /// Builds one display entry per VM name. Several disks of the same VM collapse to the first
        /// entry, and paths that yield no name are skipped.
        /// </summary>
        private void LoadSelectedVMs(List<string> backupPaths)
        {
            try
            {
                var updatedVMs = new List<VMDisplayModel>();
                var seenKeys = new HashSet<string>();

                foreach (var path in backupPaths)
                {
                    var vmName = ExtractVMName(path);

                    // HashSet.Add returns false for a name already seen, so only the first path
                    // for each VM creates an entry.
                    if (!string.IsNullOrEmpty(vmName) && seenKeys.Add(vmName))
                    {
                        // The proposed new name starts as the original name, and IsNewVM is false
                        // until the user changes it.
                        var newVM = new VMDisplayModel
                        {
                            MachineName = vmName,
                            IsNewVM = false,
                            NewVMName = vmName
                        };

                        // Subscribe to IsValid change to refresh form validity
                        newVM.PropertyChanged += (s, e) =>
                        {
                            if (e.PropertyName == "IsValid")
                            {
                                RaisePropertyChanged(nameof(IsFormValid));
                            }
                        };

                        updatedVMs.Add(newVM);
                    }
                }
                // Replaces the collection instead of editing it, so bindings must be told through
                // the RaisePropertyChanged call that follows. The CollectionChanged handler added
                // in the constructor is not attached to this new instance.
                SelectedVMs = new ObservableCollection<VMDisplayModel>(updatedVMs);
                RaisePropertyChanged(nameof(SelectedVMs));
                RaisePropertyChanged(nameof(IsFormValid));
            }
            catch (Exception ex)
            {
                ObjUtil.Write_Trace("Exception in LoadSelectedVMs : " + ex.Message);
            }
        }

        /// <summary>
        /// Like LoadSelectedVMs, but each distinct non-empty path becomes its own entry without
        /// extracting a VM name. Duplicate paths are skipped.
        /// </summary>
        private void LoadSelectedVMsBkp(List<string> backupPaths)
        {
            try
            {
                var updatedVMs = new List<VMDisplayModel>();
                var seenKeys = new HashSet<string>();

                foreach (var path in backupPaths)
                {
                    if (!string.IsNullOrEmpty(path) && seenKeys.Add(path))
                    {
                        // MachineName keeps the full path. NewVMName takes the text after the last
                        // '/', so "dc/host/VM1" proposes "VM1". A path with no '/' is used whole,
                        // and backslashes are not split.
                        var newVM = new VMDisplayModel
                        {
                            MachineName = path,
                            IsNewVM = false,
                            NewVMName = path.Split('/').Last()
                        };

                        // Subscribe to IsValid change to refresh form validity
                        newVM.PropertyChanged += (s, e) =>
                        {
                            if (e.PropertyName == "IsValid")
                            {
                                RaisePropertyChanged(nameof(IsFormValid));
                            }
                        };

                        updatedVMs.Add(newVM);
                    }
                }
                SelectedVMs = new ObservableCollection<VMDisplayModel>(updatedVMs);
                RaisePropertyChanged(nameof(SelectedVMs));
                RaisePropertyChanged(nameof(IsFormValid));
            }
            catch (Exception ex)
            {
                ObjUtil.Write_Trace("Exception in LoadSelectedVMsExpress : " + ex.Message);
            }
        }
        #endregion
    }
}
