/*
 * Drives the clone-computer screen through a singleton with a private constructor. It holds
 * visibility flags for three views: a selection view, an entire-machine view and a disk image view
 * with four tabs. Relay commands switch between these views. Choosing disk clone first asks
 * ViewModelService whether a server restore is running, then picks a tab from the operation type
 * stored in the user profile INI, falling back to the drive image tab. Choosing entire-machine
 * backup first checks the OS version. Each disk image tab setter publishes its number, 1 to 4, to
 * DiskImageViewModelService when the tab turns on.
 */
using System;
using BriveDor.ViewModels.BaseViewModels;
using GarviNix.Utility;
using BriveDor.ViewModels.ServerBackup.Clone_Computer_Backup;
using IDUserControlLib.ViewModels.Commands;
using BriveDor.ViewModels.ViewModelServices;
using IDUserControlLib.ViewModels.MessageBoxServices;
using IDUserControlLib.ViewModels.Utility;
using GarviNix;

namespace BriveDor.ViewModels.ServerBackup.Clone_Computer_Backup
{
    public class CCBackupViewModel : BaseViewModel
    {
        #region public properties

        private static CCBackupViewModel instance;

        /// <summary>
        /// The constructor builds only the two restore view models, so both backup fields start out
        /// null.
        /// </summary>
        public DriveImageBackupVieModel driveImageBackupVieModel;

        public DriveImageBackupVieModel systemImageBackupVieModel;

        public DriveImageRestoreVieModel driveImageRestoreVieModel;

        public DriveImageRestoreVieModel systemImageRestoreVieModel;

        #endregion

        #region Icommands

        public RelayCommand DiskCloneCommand { get; set; }

        public RelayCommand EMBCommand { get; set; }

        public RelayCommand GotoMainSelectionCommand { get; set; }

        public RelayCommand GoToRestoreCommand { get; set; }

        public RelayCommand GoToRestoreMediaBuilderCommand { get; set; }

        /// <summary>
        /// Creates the instance on first read, with no locking; the setter can replace it with any
        /// value, including null, and the next read then builds a new one.
        /// </summary>
        public static CCBackupViewModel Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new CCBackupViewModel();
                }
                return instance;
            }
            set { instance = value; }
        }

        #endregion

        #region private properties

        private bool isCloneBackupVisible;

        public bool IsCloneBackupVisible
        {
            get
            {
                return isCloneBackupVisible;
            }
            set
            {
                if (isCloneBackupVisible != value)
                {
                    isCloneBackupVisible = value;
                    this.RaisePropertyChanged("IsCloneBackupVisible");
                }
            }
        }

        private bool isC2CSelectionVisible;

        public bool IsC2CSelectionVisible
        {
            get
            {
                return isC2CSelectionVisible;
            }
            set
            {
                if (isC2CSelectionVisible != value)
                {
                    isC2CSelectionVisible = value;
                    this.RaisePropertyChanged("IsC2CSelectionVisible");
                }
            }
        }

        private bool isEntireMachineTabVisible;

        public bool IsEntireMachineTabVisible
        {
            get
            {
                return isEntireMachineTabVisible;
            }
            set
            {
                // Turning this view on also selects the entire-machine backup tab; turning it off
                // leaves that tab flag as it was.
                if (isEntireMachineTabVisible != value)
                {
                    if (value)
                    {
                        IsEntireMachineBackupTab = value;
                    }

                    isEntireMachineTabVisible = value;
                    RaisePropertyChanged("IsEntireMachineTabVisible");
                }
            }
        }

        private bool isEntireMachineBackupTab;

        public bool IsEntireMachineBackupTab
        {
            get
            {
                return isEntireMachineBackupTab;
            }
            set
            {
                // Raises PropertyChanged even when the value is unchanged. For example,
                // EMBCommandExecute sets this to true after IsEntireMachineTabVisible may already
                // have done so, and bindings are notified each time.
                if (isEntireMachineBackupTab != value)
                {
                    isEntireMachineBackupTab = value;
                }

                RaisePropertyChanged("IsEntireMachineBackupTab");
            }
        }

        private bool isDiskCloneTabVisible;

        public bool IsDiskCloneTabVisible
        {
            get { return isDiskCloneTabVisible; }
            set
            {
                if (isDiskCloneTabVisible != value)
                {
                    isDiskCloneTabVisible = value;
                    this.RaisePropertyChanged("IsDiskCloneTabVisible");
                }
            }
        }

        private bool isDriveImageTab;

        public bool IsDriveImageTab
        {
            get
            {
                return isDriveImageTab;
            }
            set
            {
                // DiskImageBackupSelected is written only on a false-to-true change, with 1 for
                // this tab; the other tab setters write 2, 3 and 4. Turning one tab on does not
                // clear the other tab flags here. The notification below fires even without a
                // change.
                if (isDriveImageTab != value)
                {
                    isDriveImageTab = value;
                    if (value)
                    {
                        DiskImageViewModelService.Instance.DiskImageBackupSelected = 1;
                    }
                }

                RaisePropertyChanged("IsDriveImageTab");
            }
        }

        private bool isSystemImageTab;

        public bool IsSystemImageTab
        {
            get
            {
                return isSystemImageTab;
            }
            set
            {
                if (isSystemImageTab != value)
                {
                    isSystemImageTab = value;
                    if (value)
                    {
                        DiskImageViewModelService.Instance.DiskImageBackupSelected = 2;
                    }
                }
                RaisePropertyChanged("IsSystemImageTab");
            }
        }

        private bool isRestoreDriveImageTab;

        public bool IsRestoreDriveImageTab
        {
            get
            {
                return isRestoreDriveImageTab;
            }
            set
            {
                if (isRestoreDriveImageTab != value)
                {
                    isRestoreDriveImageTab = value;
                    if (value)
                    {
                        // The value 3 matches the number given to driveImageRestoreVieModel in the
                        // constructor.
                        DiskImageViewModelService.Instance.DiskImageBackupSelected = 3;
                    }
                }
                RaisePropertyChanged("IsRestoreDriveImageTab");
            }
        }

        private bool isOsSystemImageTab;

        public bool IsOsSystemImageTab
        {
            get
            {
                return isOsSystemImageTab;
            }
            set
            {
                if (isOsSystemImageTab != value)
                {
                    isOsSystemImageTab = value;
                    if (value)
                    {
                        // The value 4 matches the number given to systemImageRestoreVieModel in
                        // the constructor.
                        DiskImageViewModelService.Instance.DiskImageBackupSelected = 4;
                    }
                }
                RaisePropertyChanged("IsOsSystemImageTab");
            }
        }

        private bool isDiskCloneProgressVisible;

        public bool IsDiskCloneProgressVisible
        {
            get
            {
                return isDiskCloneProgressVisible;
            }
            set
            {
                if (isDiskCloneProgressVisible != value)
                {
                    isDiskCloneProgressVisible = value;
                    this.RaisePropertyChanged("IsDiskCloneProgressVisible");
                }
            }
        }

        #endregion

        #region Constructor

        private CCBackupViewModel()
        {
            // Every can-execute delegate returns true, so these commands never disable their
            // buttons.
            DiskCloneCommand = new RelayCommand(o => { DiskCloneCommandExecute(o); }, p => { return true; });
            EMBCommand = new RelayCommand(o => { EMBCommandExecute(o); }, p => { return true; });
            GotoMainSelectionCommand = new RelayCommand(o => { ViewSelectionScreen(); }, p => { return true; });
            GoToRestoreCommand = new RelayCommand(o => { GoToRestoreCommandExecute(); }, p => { return true; });
            GoToRestoreMediaBuilderCommand = new RelayCommand(o => { GoToRestoreMediaBuilderCommandExecute(); }, p => { return true; });
            // The restore tabs (3 drive image, 4 system image) load when their tab is chosen.
            driveImageRestoreVieModel = new DriveImageRestoreVieModel(3);
            systemImageRestoreVieModel = new DriveImageRestoreVieModel(4);
        }


        #endregion

        #region Private Method

        /// <summary>
        /// Back-navigation target. When IsCloneBackupVisible is set, it returns to the selection
        /// view and hides both the entire-machine and disk clone views. Otherwise it goes through
        /// EMBCommandExecute, which shows the entire-machine view only if CheckValidforEMB passes.
        /// </summary>
        public void ViewSelectionScreen()
        {
            try
            {
                if (IsCloneBackupVisible)
                {
                    IsEntireMachineTabVisible = false;
                    IsC2CSelectionVisible = true;
                    IsDiskCloneTabVisible = false;
                }
                else
                {
                    // EMBCommandExecute ignores its argument, so any object works here.
                    EMBCommandExecute(new object());
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Only asks ViewModelService to show the restore view; this class's own visibility flags
        /// stay as they are.
        /// </summary>
        private void GoToRestoreCommandExecute()
        {
            try
            {
                ViewModelService.Instance.SetRestoreVisibility(true);

            }
            catch (Exception ex)
            {

            }
        }

        private void GoToRestoreMediaBuilderCommandExecute()
        {
            try
            {
                // Hands the download address of the restore media builder to the shell, which
                // opens it with the default handler.
                System.Diagnostics.Process.Start("https://www.vendor.example/downloads/ISO/RestoreMediaBuilderSetup.exe");
            }
            catch
            {

            }
        }

        private void EMBCommandExecute(object o)
        {
            try
            {

                // When the check fails, CheckValidforEMB has already shown the message, so no flag
                // changes here.
                if (CheckValidforEMB() == true)
                {
                    IsEntireMachineTabVisible = true;
                    IsC2CSelectionVisible = false;
                    IsDiskCloneTabVisible = false;
                    IsEntireMachineBackupTab = true;
                }

            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Does nothing while ViewModelService reports a server restore in progress. Otherwise it
        /// first turns on the tab of any pending disk image operation, then defaults to the drive
        /// image tab if no tab flag is on, and only then swaps the views. Example: a stored type of
        /// RestoreHDD turns on IsOsSystemImageTab, so the default is skipped.
        /// </summary>
        private void DiskCloneCommandExecute(object o)
        {
            try
            {
                if (!ViewModelService.Instance.CheckServerRestoreProgress())
                {
                    SetDiskCloneScreenDuringProgress();
                    if (!(IsDriveImageTab || IsSystemImageTab || IsRestoreDriveImageTab || IsOsSystemImageTab))
                    {
                        IsDriveImageTab = true;
                    }

                    IsDiskCloneTabVisible = true;
                    IsC2CSelectionVisible = false;
                    IsEntireMachineTabVisible = false;
                }
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Reads DiskImageOpType from the profile INI under the application path and turns on the
        /// matching tab. Backup selects drive image, BackupHDD selects system image, Restore
        /// selects the restore drive image tab, and RestoreHDD selects the OS system image tab.
        /// Matching is exact and case-sensitive, so an empty or unknown value selects nothing.
        /// </summary>
        private void SetDiskCloneScreenDuringProgress()
        {
            try
            {
                string bkpOpType = string.Empty;


                ObjUtil.ReadUserProfile(GlobalOp.sAppPath + this.IBCOMMON + "\\", this.IBWINIDRIVEINI, this.ELMERAIDRIVE, "DiskImageOpType", ref bkpOpType);

                // DummyProgressBackup passes this outer test but matches neither inner branch, so
                // it selects no tab.
                if (bkpOpType.Equals("Backup") ||
                    bkpOpType.Equals("BackupHDD") || bkpOpType.Equals("DummyProgressBackup"))
                {
                    if (bkpOpType.Equals("Backup"))
                    {
                        IsDriveImageTab = true;
                    }
                    else if (bkpOpType.Equals("BackupHDD"))
                    {
                        IsSystemImageTab = true;
                    }
                }
                else if (bkpOpType.Equals("Restore"))
                {
                    IsRestoreDriveImageTab = true;
                }
                else if (bkpOpType.Equals("RestoreHDD"))
                {
                    IsOsSystemImageTab = true;
                }
            }
            catch (Exception ex)
            {

            }
        }
        #endregion
        #region Checking for Windows OS

        /// <summary>
        /// Gets the OS version from GetOsVersionEMB and, when that returns 0, rebuilds it from the
        /// registry. It returns false, after showing the localized message, for versions up to 6.0,
        /// and for exactly 6.1 when osname has no "7". Every other version returns true, as does
        /// any exception caught by the outer handler.
        /// </summary>
        bool CheckValidforEMB()
        {
            try
            {
                double ver;
                double versionStr = 0;
                string osname = string.Empty;
                versionStr = ObjUtil.GetOsVersionEMB(ref osname);
                ObjUtil.Write_UITrace("DiskImageForm.pnlEMB_Click: os version is " + versionStr.ToString());
                try
                {
                    // The registry fallback computes major + minor / 10. Example: major 10 and
                    // minor 0 give 10.0; major 6 and minor 3 give 6.3. If the major value is
                    // missing, the version stays 0 and the check below rejects it.
                    if (versionStr == 0)
                    {
                        ObjUtil.Write_Trace("DiskImageForm.pnlEMB_Click: version = 0.0");
                        Object regobj = null;
                        string tempVer = string.Empty;
                        regobj = Util.ReadFromRegistry("HKEY_LOCAL_MACHINE", "SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion", "CurrentMajorVersionNumber");
                        if (regobj != null)
                        {
                            versionStr = Convert.ToDouble(regobj.ToString());
                            regobj = Util.ReadFromRegistry("HKEY_LOCAL_MACHINE", "SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion", "CurrentMinorVersionNumber");
                            if (regobj != null)
                            {
                                tempVer = regobj.ToString();
                                versionStr = versionStr + (Convert.ToDouble(tempVer) / 10.0);
                            }
                        }
                        ObjUtil.Write_UITrace("CheckValidforEMB: After reading registry. version = " + Convert.ToString(versionStr));
                    }
                }
                catch (Exception ex)
                {
                    // A registry or conversion error is logged, and the version keeps what was
                    // computed so far: 0 if the major read failed, or just the major number if
                    // only the minor failed.
                    ObjUtil.Write_UITrace("Error in CheckValidforEMB: version = 0.0" + ex.ToString());
                }
                ver = versionStr;
                if (ver <= 6.0)
                {
                    BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizationString("MSG_POPUP_CLONE_WIN7_ONLY"), PopupType.Information, WindowType.Normal, false);
                    return false;
                }
                else if (ver == 6.1)
                {
                    if (!osname.Contains("7"))
                    {
                        BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizationString("MSG_POPUP_CLONE_WIN7_ONLY"), PopupType.Information, WindowType.Normal, false);
                        return false;
                    }

                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in CheckValidforEMB: " + ex.ToString());
            }
            return true;
        }
        #endregion
    }
}
