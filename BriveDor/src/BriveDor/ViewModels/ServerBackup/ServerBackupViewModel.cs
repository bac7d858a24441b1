/*
 * Hosts the server-backup area as a single shared view model: each command checks that its
 * prerequisite is present, swaps CurrentChildViewModel to the matching child view model's static
 * instance, then calls UpdateShellVisibilities to show the server grid and hide the server popup
 * on the shell. Child view models are reached through their own static instances. This class
 * pushes login, tab and destination flags into them so that reopening a view resumes where it left
 * off. The VMware tab and login state lives here as bindable properties that the VMware commands
 * set. CheckMapDrive validates a network drive letter, asking for credentials when needed and
 * saving them to the mapped-drive list.
 */
#region Using Directives

using GarviNix.Utility;
using BriveDor.ViewModels.BaseViewModels;
using BriveDor.ViewModels.ServerBackup.BrickExchange;
using BriveDor.ViewModels.ServerBackup.Clone_Computer_Backup;
using BriveDor.ViewModels.ServerBackup.ExchangeServer;
using BriveDor.ViewModels.ServerBackup.Hyperv;
using BriveDor.ViewModels.ServerBackup.MS_SharePoint;
using BriveDor.ViewModels.ServerBackup.Office365;
using BriveDor.ViewModels.ServerBackup.Oracle_Server;
using BriveDor.ViewModels.ServerBackup.VMWare;
using BriveDor.ViewModels.ServerBackup.SQLServer;
using BriveDor.ViewModels.ServerBackup.System_State;
using BriveDor.ViewModels.Utility;
using BriveDor.ViewModels.ViewModelServices;
using IDUserControlLib.ViewModels.Commands;
using IDUserControlLib.ViewModels.MessageBoxServices;
using IDUserControlLib.ViewModels.Utility;
using IDUserControlLib.Views.Windows.NetworkPathBox;
using OracleLib;
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using GarviNix.AdvanceBackup.HyperV;
using VmwareBackup;

#endregion Using Directives

namespace BriveDor.ViewModels.ServerBackup
{
    /// <summary>
    /// Only one instance exists: the constructor is private and callers go through Instance, so
    /// every child view model that stores "this" as a back-reference points at the same object.
    /// </summary>
    public class ServerBackupViewModel : BaseViewModel
    {
        #region Fields

        public delegate void RefreshVmwareTreeViewHandler();

        /// <summary>
        /// Captured once, when the singleton is built; UpdateShellVisibilities and
        /// CCbackupViewCommandExecute write shell flags through this reference.
        /// </summary>
        ShellViewModel shellViewModelInstance = ShellViewModel.Instance();

        /// <summary>
        /// Holds the most recent credentials dialog; CheckMapDrive replaces it each time it reaches
        /// the dialog step, and reads the result back through its DataContext.
        /// </summary>
        private MapDriveAuthWindow MapDriveDetails;

        private bool _office365Visibility = false;
        /// <summary>
        /// Lazy&lt;T&gt; with the default constructor runs the factory once, on the first read of
        /// Instance, and blocks other threads until it finishes. That first read also subscribes
        /// the SQL handler to TCP messages in the constructor.
        /// </summary>
        private static readonly Lazy<ServerBackupViewModel> instance = new Lazy<ServerBackupViewModel>(() => new ServerBackupViewModel());
        private BaseViewModel _currentChildViewModel;

        /// <summary>
        /// VMware screen state shared with the VMware commands below; all of these fields start
        /// false, so the first VMware open decides which page shows.
        /// </summary>
        private bool isVMWareBackupTabVisible = false;
        private bool isVMWareRestoreTabVisible = false;
        private bool isVMWareBackupRadioButton = false;
        private bool isVMWareRestoreRadioButton = false;
        private bool isLoginPageVisible = false;
        private bool isVMwareLoginSuccess = false;
        private bool isLoginButtonEnabled = false;

        #endregion Fields

        /// <summary>
        /// Raised by MSSharePointServerViewCommandExecute instead of opening the view when the
        /// service is reported stopped; with no subscriber nothing is shown and the view is not
        /// opened.
        /// </summary>
        public event EventHandler HandleServiceStopped;

        public bool Office365Visibility
        {
            get { return _office365Visibility; }
            set { SetProperty(ref _office365Visibility, value); }
        }

        public BaseViewModel CurrentChildViewModel
        {
            get { return _currentChildViewModel; }
            // The setter does not compare old and new values, so assigning the current child again
            // still raises the change notification and clears the cursor.
            set
            {
                try
                {
                    _currentChildViewModel = value;
                    // For any child except SqlServerControlViewModel, the override cursor is
                    // cleared on the UI thread through the dispatcher, so a busy cursor set
                    // elsewhere goes away when the view changes; the SQL view keeps whatever
                    // cursor is set.
                    if (!(value is SqlServerControlViewModel))
                    {
                        Application.Current.Dispatcher.Invoke<System.Windows.Input.Cursor>(() =>
                        {
                            System.Windows.Input.Mouse.OverrideCursor = null;
                            return null;
                        });
                    }
                    // Any exception from the dispatcher call or this notification is caught and
                    // dropped, so the field can already hold the new child even if no notification
                    // went out.
                    RaisePropertyChanged("CurrentChildViewModel");
                }
                catch { }
            }
        }

        public static ServerBackupViewModel Instance
        {
            get { return instance.Value; }
        }

        /// <summary>
        /// Starts true; its setter notifies on every assignment, changed or not.
        /// </summary>
        private bool isVMwareRestoreTabEnabled = true;

        public bool IsVMwareRestoreTabEnabled
        {
            get { return isVMwareRestoreTabEnabled; }
            set
            {
                isVMwareRestoreTabEnabled = value;
                RaisePropertyChanged("IsVMwareRestoreTabEnabled");
            }
        }

        #region Constructors

        /// <summary>
        /// Every command's can-execute predicate returns true, so the gating (installed checks,
        /// progress checks) happens inside each execute method rather than by disabling buttons.
        /// </summary>
        private ServerBackupViewModel()
        {
            SqlServerViewCommand = new RelayCommand(o => SqlServerViewCommandExecute(o), o => true);
            // The SQL backup view model receives TCP messages from here on; since the constructor
            // runs only once, the handler is attached once.
            GarviNix.TCP.TCPClientWrapper.Instance.MessageReceived += BriveDor.ViewModels.ServerBackup.SQLServer.SqlBackupViewModel.Instance.Instance_MessageReceived;

            ExchangeServerViewCommand = new RelayCommand(o => ExchangeServerViewCommandExecute(o), o => true);
            ExchangeBrickLevelViewCommand = new RelayCommand(o => ExchangeBrickLevelViewCommandExecute(o), o => true);
            MSSharePointServerViewCommand = new RelayCommand(o => MSSharePointServerViewCommandExecute(o), o => true);
            OracleServerViewCommand = new RelayCommand(o => OracleServerViewCommandExecute(o), o => true);
            SystemStateViewCommand = new RelayCommand(o => SystemStateViewCommandExecute(o), o => true);
            HyperVViewCommand = new RelayCommand(o => HyperVViewCommandExecute(o), o => true);
            VMWareViewCommand = new RelayCommand(o => VMWareViewCommandExecute(o), o => true);

            OpenVMWareBackupLoginWindowCommand = new RelayCommand(o => OpenVMWareBackupLoginWindow(o), o => true);
            OpenVMWareRestoreLoginWindowCommand = new RelayCommand(o => OpenVMWareRestoreLoginWindow(o), o => true);

            Office365ViewCommand = new RelayCommand(o => Office365ViewCommandExecute(o), o => true);
        }

        #endregion Constructors

        /// <summary>
        /// Reads the user name from the common INI under the log path, then the OFFICE365 key from
        /// that user's server INI under the app path. Only a value equal to "false" in any case
        /// hides the tab: "FALSE" hides it, while an empty value, a missing key or "no" shows it.
        /// </summary>
        public void HideOffice365()
        {
            try
            {
                string bvalue = "";
                string username = "";
                ObjUtil.ReadUserProfile(GlobalOp.sLogPath + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref username);
                ObjUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + @"\" + username + @"\", IBWINSERVERINI, ELMERAIDRIVE, "OFFICE365", ref bvalue);
                if (!string.IsNullOrEmpty(bvalue) && string.Compare(bvalue.ToLower(), "false", true) == 0)
                {
                    this.Office365Visibility = false;
                }
                else { this.Office365Visibility = true; }
            }
            catch (Exception error)
            {
                ObjUtil.Write_UITrace("Error in ServerBackupViewodel.HideServerTabs" + error.ToString());
            }
        }

        /// <summary>
        /// Called when leaving the scheduler. It shows the server grid without resetting shell
        /// controls, then sets the current child's login or backup-tab flag so that the view
        /// returns to its post-login screen instead of the login page. Children not listed below
        /// get only the shell update.
        /// </summary>
        public void SchedulerBackButtonClick()
        {
            this.UpdateShellVisibilities(false);
            if (CurrentChildViewModel is VMWareViewModel)
            {
                this.IsVMwareLoginSuccess = true;
                // The VMware case is the only one that also moves the shell back to the server
                // backup tab.
                ShellViewModel.Instance(null).CurrentSelectedTab = ShellViewModel.SelectedTab.ServerBackupTab;
            }
            else if (CurrentChildViewModel is BriveDor.ViewModels.ServerBackup.SQLServer.SqlServerControlViewModel)
            {
                BriveDor.ViewModels.ServerBackup.SQLServer.SqlServerControlViewModel.Instance.LoginSuccess = true;
            }
            else if (CurrentChildViewModel is BriveDor.ViewModels.ServerBackup.Office365.Office365ControlViewModel)
            {
                BriveDor.ViewModels.ServerBackup.Office365.Office365ControlViewModel.GetInstance.Office365LoginVM.IsLoginSuccess = true;
            }
            else if (CurrentChildViewModel is ExchangeServerControlViewModel)
            {
                ExchangeServerControlViewModel.Instance.IsExchangeServerBackupTabChecked = true;
            }
            else if (CurrentChildViewModel is BrickExchangeControlViewModel)
            {
                BrickExchangeControlViewModel.Instance.IsBrickExchangeServerBackupTabChecked = true;
            }
            else if (CurrentChildViewModel is BriveDor.ViewModels.ServerBackup.Oracle_Server.OracleServerControlViewModel)
            {
                BriveDor.ViewModels.ServerBackup.Oracle_Server.OracleServerControlViewModel.GetInstance.OracleServerLoginWindowVM.IsLoginSuccess = true;
            }
        }

        #region Async

        /// <summary>
        /// Returns true when the drive is usable: either it is already an open network drive, or
        /// the user confirmed credentials in the dialog and they were saved. It returns false for
        /// an empty UNC path, a cancelled dialog or any exception.
        /// </summary>
        public async Task<bool> CheckMapDrive(string strExpressDrive)
        {
            try
            {
                string sDestDriveLetter = strExpressDrive;

                // A letter that does not map to a UNC path gives an empty string here, which leads
                // to the error popup below.
                string strUNCPath = ObjUtil.LetterToUNCPath(sDestDriveLetter);

                if (string.IsNullOrEmpty(strUNCPath.Trim()))
                {
                    BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizationString("MSG_POPUP_IMG_UNC_PATH") + sDestDriveLetter, PopupType.ERROR, WindowType.MINIMAL_POPUP);
                    return false;
                }

                // An already open mapping needs no dialog; its details are saved and the method
                // returns at once.
                if (await IDUserControlLib.ViewModels.Utility.CheckMapDrive.IsOpenNetworkMapDrive(sDestDriveLetter, ObjUtil, ""))
                {
                    IDUserControlLib.ViewModels.Utility.CheckMapDrive.SaveOpenNetworkMapDriveDetails(sDestDriveLetter, strUNCPath, ObjUtil, true);
                    return true;
                }

                MapDriveDetails = new MapDriveAuthWindow(sDestDriveLetter, strUNCPath, true);
                // The dialog is owned by the main shell window, matched by its ToString text; if
                // several match the last one wins, and if none matches Owner stays unset and
                // CenterOwner has no window to centre on.
                foreach (Window window in Application.Current.Windows)
                {
                    if (window.ToString().Equals("BriveDor.Shell"))
                    {
                        MapDriveDetails.Owner = window;
                    }
                }
                MapDriveDetails.WindowStartupLocation = WindowStartupLocation.CenterOwner;

                // ShowDialog blocks until the dialog closes, so vm.Result is final when read. If
                // the DataContext is some other type, vm is null and the resulting exception makes
                // the method return false.
                MapDriveDetails.ShowDialog();
                var vm = MapDriveDetails.DataContext as IDUserControlLib.ViewModels.Folder_Selection.MapDriveAuthWindowViewModel;

                if (!vm.Result)
                    return false;

                var newUnc = vm.UNCPath;
                var newUsername = vm.Username;
                // Only the encrypted password is kept, in both the updated and the new entry.
                var newPassword = GarviNix.Utility.Util.EncryptPwd(vm.Password);
                // The dialog's letter gets a colon appended, e.g. a MapDriveLetter of Z gives
                // "Z:".
                var newDrive = $"{vm.MapDriveLetter}:";

                var file = GlobalOp.sAppPath + IBCOMMON + @"\IDMappedDrives.txt";
                // The existing entries are read into memory before the file is deleted; this order
                // matters because, between the delete and the write below, the list exists only in
                // memory.
                var entries = GarviNix.Utility.Util.ReadMapDriveEntries(ObjUtil, GlobalOp.sAppPath + IBCOMMON);
                if (System.IO.File.Exists(file))
                {
                    GarviNix.Utility.Util.Delete(false, file);
                }
                // An entry matches when its first character equals the first character of the
                // requested drive, compared case-sensitively, so "Z:" matches "Z:" but not "z:". A
                // match gets the new UNC path and credentials with Authunticate "1". Otherwise a
                // new entry is added with the dialog's letter and an empty Machine.
                var updated = GarviNix.Utility.Util.UpsertMapDriveEntry(
                    entries,
                    entry => !string.IsNullOrEmpty(entry.Drive) && sDestDriveLetter[0] == entry.Drive[0],
                    entry =>
                    {
                        entry.Unc = newUnc;
                        entry.Authunticate = "1";
                        entry.UserName = newUsername;
                        entry.Password = newPassword;
                    },
                    () => new GarviNix.Utility.MapDriveJsonEntry
                    {
                        Drive = newDrive,
                        Unc = newUnc,
                        Authunticate = "1",
                        Machine = "",
                        UserName = newUsername,
                        Password = newPassword,
                    },
                    false);

                // The list is written under sAppPath, where it was read and deleted. Both paths
                // must stay in step with ReadMapDriveEntries or the saved drive will not be found
                // on the next read.
                GarviNix.Utility.Util.WriteMapDriveEntries(ObjUtil, GlobalOp.sAppPath + IBCOMMON, updated);
                return true;
            }
            catch (Exception e)
            {
                // Any failure, including an empty drive string whose first character cannot be
                // read, ends here as false without a trace entry.
                return false;
            }
        }
        #endregion Async

        public RelayCommand SystemStateViewCommand { get; set; }

        /// <summary>
        /// Shows the system state view. If a backup is in progress, it re-selects the destination
        /// radio button from the stored selection: "Express" picks express, "Local" picks local,
        /// and any other text picks online. The VMware, SQL and Hyper-V commands repeat this
        /// pattern.
        /// </summary>
        private void SystemStateViewCommandExecute(object o)
        {
            this.CurrentChildViewModel = SystemStateViewModel.Instance;
            this.UpdateShellVisibilities();
            // The selection view model is checked for null before its flags are set; the stored
            // selection string itself is not checked.
            if (SystemStateViewModel.Instance.IsProgressTabVisible && SystemStateViewModel.Instance.OnlineLocalCloudDriveSelectionVM != null)
            {

                if (SystemStateViewModel.Instance.CurrentOnlineLocalCloudDriveSelection.Equals("Express"))
                {
                    SystemStateViewModel.Instance.OnlineLocalCloudDriveSelectionVM.IsBrivedorExpressCloudBackup = true;

                }
                else if (SystemStateViewModel.Instance.CurrentOnlineLocalCloudDriveSelection.Equals("Local"))
                {
                    SystemStateViewModel.Instance.OnlineLocalCloudDriveSelectionVM.IsLocalCloudBackup = true;
                }
                else
                {
                    SystemStateViewModel.Instance.OnlineLocalCloudDriveSelectionVM.IsOnlineCloudBackup = true;
                }
            }
        }

        /// <summary>
        /// The default of false only shows the grid and hides the popup; only
        /// CCbackupViewCommandExecute passes true, which also resets the shell's controls. Errors
        /// are logged by message only.
        /// </summary>
        private void UpdateShellVisibilities(bool isCloneComputerBackup = false)
        {
            try
            {
                this.shellViewModelInstance.IsServerGridVisible = true;
                this.shellViewModelInstance.IsServerPopupVisible = false;
                if (isCloneComputerBackup == true)
                {
                    shellViewModelInstance.ResetControls();
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in ServerBackupViewModel.UpdateShellVisibilities: " + ex.Message.ToString());
            }
        }

        public RelayCommand MSSharePointServerViewCommand { get; set; }

        /// <summary>
        /// The order of checks decides which message wins. A missing installation shows an error
        /// popup first; a stopped service then raises HandleServiceStopped. Only when both pass
        /// does the view change.
        /// </summary>
        private void MSSharePointServerViewCommandExecute(object o)
        {
            try
            {
                int IVersion = 0;
                // IVersion is filled by reference but only the boolean result is used here.
                if (!MSSharePointModel.GetSharePointVersion(ref IVersion))
                {
                    BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_SHP_INSTLD"), PopupType.ERROR, WindowType.MINIMAL_POPUP);
                    return;
                }
                if (GarviNix.Utility.Util.IsServiceStopped())
                {
                    if (null != HandleServiceStopped)
                    {
                        HandleServiceStopped(this, new EventArgs());
                    }
                    return;
                }
                CurrentChildViewModel = MSSharePointControlViewModel.GetInstance;

                // If the backup tab is active its view is refreshed; otherwise the restore page is
                // reset, so an open restore always starts clean.
                if (MSSharePointControlViewModel.GetInstance.IsMSSharePointBackupTab)
                {
                    MSSharePointControlViewModel.GetInstance.ViewMSSharePointServerBackupExecute(null);
                }
                else
                {
                    MSSharePointControlViewModel.GetInstance.MSSharePointServerRestoreVM.ResetControls();
                }
                this.UpdateShellVisibilities();
            }
            catch (Exception error)
            {
                ObjUtil.Write_UITrace("Error in ServerBackupViewodel.MSSharePointServerViewCommandExecute" + error.ToString());
            }
        }

        public bool IsVMWareBackupTabVisible
        {
            get { return isVMWareBackupTabVisible; }
            set
            {
                // The setter notifies even when the value is unchanged, so rebinding views refresh
                // on every assignment; IsVMWareRestoreTabVisible and IsLoginPageVisible behave the
                // same way.
                if (isVMWareBackupTabVisible != value)
                {
                    isVMWareBackupTabVisible = value;
                }
                RaisePropertyChanged("IsVMWareBackupTabVisible");
            }
        }

        public bool IsVMWareRestoreTabVisible
        {
            get { return isVMWareRestoreTabVisible; }
            set
            {
                if (isVMWareRestoreTabVisible != value)
                {
                    isVMWareRestoreTabVisible = value;
                }
                RaisePropertyChanged("IsVMWareRestoreTabVisible");
            }
        }

        public bool IsVMWareBackupRadioButton
        {
            get { return isVMWareBackupRadioButton; }
            set
            {
                // Only a real change is handled. Selecting backup is refused while
                // CheckServerRestoreProgress reports a restore running; in that case the field
                // stays false and no notification is raised.
                if (value != isVMWareBackupRadioButton)
                {
                    if (value && ViewModelService.Instance.CheckServerRestoreProgress())
                        return;

                    if (isVMWareBackupRadioButton != value)
                    {
                        isVMWareBackupRadioButton = value;
                        // The two radio buttons are kept opposite: setting backup true sets
                        // restore false, and setting backup false sets restore true, which also
                        // reaches VMWareViewModel through that setter.
                        IsVMWareRestoreRadioButton = !value;
                        RaisePropertyChanged("IsVMWareBackupRadioButton");
                    }
                }
            }
        }

        public bool IsVMWareRestoreRadioButton
        {
            get { return isVMWareRestoreRadioButton; }
            set
            {
                // No equality check and no restore-progress guard here: every assignment is
                // forwarded to VMWareViewModel.Instance and notified.
                isVMWareRestoreRadioButton = value;
                VMWareViewModel.Instance.IsVMWareRestoreRadioButton = value;
                RaisePropertyChanged("IsVMWareRestoreRadioButton");
            }
        }

        public bool IsLoginPageVisible
        {
            get { return isLoginPageVisible; }
            set
            {
                if (isLoginPageVisible != value)
                {
                    isLoginPageVisible = value;
                }
                RaisePropertyChanged("IsLoginPageVisible");
            }
        }

        public bool IsVMwareLoginSuccess
        {
            get { return isVMwareLoginSuccess; }
            set
            {
                // Unlike the tab visibility setters, this one and IsLoginButtonEnabled notify only
                // on an actual change.
                if (isVMwareLoginSuccess != value)
                {
                    isVMwareLoginSuccess = value;
                    RaisePropertyChanged("IsVMwareLoginSuccess");
                }
            }
        }

        public bool IsLoginButtonEnabled
        {
            get { return isLoginButtonEnabled; }
            set
            {
                if (isLoginButtonEnabled != value)
                {
                    isLoginButtonEnabled = value;
                    RaisePropertyChanged("IsLoginButtonEnabled");
                }
            }
        }

        public RelayCommand VMWareViewCommand { get; set; }

        public RelayCommand OpenVMWareBackupLoginWindowCommand { get; set; }

        public RelayCommand OpenVMWareRestoreLoginWindowCommand { get; set; }

        public RelayCommand Office365ViewCommand { get; set; }

        public bool VMWareErrorMsgShown { get; set; }

        /// <summary>
        /// A 64-bit operating system is required before anything else. If VMware is already the
        /// current child and logged in, the backup tab shows directly. Otherwise the child is
        /// switched, login data is reloaded, the error text is cleared and the dedup flag is
        /// refreshed. The login page shows unless a backup is in progress, in which case the backup
        /// tab shows and auto-login runs.
        /// </summary>
        private void VMWareViewCommandExecute(object o)
        {
            if (!GarviNix.Utility.Util.Is64BitOperatingSystem)
            {
                BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizationString("VMWARE_ALLOW_64_BIT"), PopupType.ERROR, WindowType.MINIMAL_POPUP);
                return;
            }

            if (CurrentChildViewModel is VMWareViewModel && this.IsVMwareLoginSuccess == true)
            {
                this.IsLoginPageVisible = false;
                this.IsVMWareBackupTabVisible = true;
                this.IsVMWareRestoreTabVisible = false;
                // This setter can refuse the change while a restore is in progress, so the restore
                // radio may stay selected.
                this.IsVMWareBackupRadioButton = true;
                this.UpdateShellVisibilities();
            }
            else
            {
                this.CurrentChildViewModel = VMWareViewModel.Instance;
                this.IsVMWareRestoreTabVisible = false;
                this.IsVMWareBackupRadioButton = true;
                VMWareViewModel.Instance.loadVMWareLogindata();
                VMWareViewModel.Instance.VMWareLoginErrorMessage = string.Empty;
                VMWareViewModel.Instance.VMwareBackupVM.IsDedupServerUser = UtilDedup.Instance.IsDedupServerUser(CurrentUserData.Username);
                if (VMWareViewModel.Instance.VMwareBackupVM.IsProgressTabVisible == false)
                {
                    this.IsLoginPageVisible = true;
                    this.IsVMWareBackupTabVisible = false;
                }
                else if (VMWareViewModel.Instance.VMwareBackupVM.IsProgressTabVisible == true)
                {
                    this.IsLoginPageVisible = false;
                    this.IsVMWareBackupTabVisible = true;
                    VMWareViewModel.Instance.VMwareBackupVM.ExtractIPDDetailsandAutoLogIn();
                }
                this.UpdateShellVisibilities();
            }
            // Runs after either branch, so the destination radio is re-synced whether or not the
            // view was just switched.
            if (VMWareViewModel.Instance.VMwareBackupVM.IsProgressTabVisible && VMWareViewModel.Instance.VMwareBackupVM.OnlineLocalCloudDriveSelectionVM != null)
            {
                if (VMWareViewModel.Instance.VMwareBackupVM.CurrentOnlineLocalCloudDriveSelection.Equals("Express"))
                {
                    VMWareViewModel.Instance.VMwareBackupVM.OnlineLocalCloudDriveSelectionVM.IsBrivedorExpressCloudBackup = true;
                }
                else if (VMWareViewModel.Instance.VMwareBackupVM.CurrentOnlineLocalCloudDriveSelection.Equals("Local"))
                {
                    VMWareViewModel.Instance.VMwareBackupVM.OnlineLocalCloudDriveSelectionVM.IsLocalCloudBackup = true;
                }
                else
                {
                    VMWareViewModel.Instance.VMwareBackupVM.OnlineLocalCloudDriveSelectionVM.IsOnlineCloudBackup = true;
                }
            }
        }

        /// <summary>
        /// Does nothing while a VMware restore runs. Without a backup in progress it shows the
        /// login page; with one, it shows the backup tab and auto-logs in only if not already
        /// logged in, so an existing session is not repeated.
        /// </summary>
        private void OpenVMWareBackupLoginWindow(object o)
        {
            if (VMWareViewModel.Instance.VMwareRestoreVM.IsVMWareRestoreInProgress) return;

            this.IsVMWareRestoreTabVisible = false;
            VMWareViewModel.Instance.loadVMWareLogindata();
            VMWareViewModel.Instance.VMWareLoginErrorMessage = string.Empty;
            if (VMWareViewModel.Instance.VMwareBackupVM.IsProgressTabVisible == false)
            {
                this.IsLoginPageVisible = true;
                this.IsVMWareBackupTabVisible = false;
            }
            else if (VMWareViewModel.Instance.VMwareBackupVM.IsProgressTabVisible == true)
            {
                this.IsLoginPageVisible = false;
                this.IsVMWareBackupTabVisible = true;
                if (!this.IsVMwareLoginSuccess)
                {
                    VMWareViewModel.Instance.VMwareBackupVM.ExtractIPDDetailsandAutoLogIn();
                }
            }
        }

        private void OpenVMWareRestoreLoginWindow(object o)
        {

            // Both branches end with the login page and backup tab hidden and the restore tab
            // shown; they differ only in the order the flags are set.
            if (VMWareViewModel.Instance.VMwareRestoreVM.IsVMWareRestoreInProgress == false)
            {
                this.IsLoginPageVisible = false;
                this.IsVMWareRestoreTabVisible = true;
                this.IsVMWareBackupTabVisible = false;
            }
            else
            {
                this.IsLoginPageVisible = false;
                this.IsVMWareBackupTabVisible = false;
                this.IsVMWareRestoreTabVisible = true;
            }
            // Non-dedup users restore from local storage; dedup users restore from the cloud, and
            // the cloud restore command runs immediately with a null argument.
            if (UtilDedup.Instance.IsDedupServerUser(CurrentUserData.Username) == false)
            {
                VMWareViewModel.Instance.VMwareRestoreVM.IsRestoreFromLocal = true;
                VMWareViewModel.Instance.VMwareRestoreVM.IsRestoreFromCloud = false;
                VMWareViewModel.Instance.VMwareRestoreVM.IsDedupServerUser = false;
            }
            else
            {
                VMWareViewModel.Instance.VMwareRestoreVM.IsDedupServerUser = true;
                VMWareViewModel.Instance.VMwareRestoreVM.IsRestoreFromLocal = false;
                VMWareViewModel.Instance.VMwareRestoreVM.IsRestoreFromCloud = true;
                VMWareViewModel.Instance.VMwareRestoreVM.CloudRestoreCommandExecute(null);
            }
            // After the branches above, cloud is selected whenever local is not, so one source is
            // always set.
            if (VMWareViewModel.Instance.VMwareRestoreVM.IsRestoreFromLocal == false)
            {
                VMWareViewModel.Instance.VMwareRestoreVM.IsRestoreFromCloud = true;
            }

            // Setting false passes the restore-progress guard, which only blocks true, and flips
            // the restore radio to true through the paired setter.
            this.IsVMWareBackupRadioButton = false;
        }

        #region Exchange Backup

        public RelayCommand ExchangeServerViewCommand { get; set; }

        private void ExchangeServerViewCommandExecute(object o)
        {
            // Fills the static sExchangeVersion read on the next line, so this call must come
            // first.
            ExchangeServerUtil.GetExchangeVersionInfo();
            if (ExchangeServerUtil.sExchangeVersion == 0) // Exchange is not installed
            {
                BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_EXCH_NOTINSTALLED"), PopupType.ERROR, WindowType.MINIMAL_POPUP);
                return;
            }
            CurrentChildViewModel = ExchangeServerControlViewModel.Instance;

            // The back-reference lets the child reach this singleton; the backup tab is checked on
            // every open, so the view always starts on backup.
            ExchangeServerControlViewModel.Instance.ServerBackupVM = this;
            ExchangeServerControlViewModel.Instance.IsExchangeServerBackupTabChecked = true;
            this.UpdateShellVisibilities();
        }

        #endregion Exchange Backup

        #region Office 365

        /// <summary>
        /// Requires .NET Framework 4.7 or higher; otherwise it shows a popup with a download link
        /// and stops. When Office 365 is not the current child, the static _instance is cleared so
        /// that GetInstance builds a fresh child. When it is current but not logged in, the backup
        /// and restore panes are hidden and the login screen loads. When it is logged in, only the
        /// shell flags change.
        /// </summary>
        private void Office365ViewCommandExecute(object o)
        {
            try
            {
                if (!GarviNix.Utility.Util.CheckNet47OrHigh())
                {
                    BriveDorMessageBoxForm.ShowWithHyperLink(".NET Framework 4.7 or higher must be installed for Microsoft 365 backup / restore.", PopupType.ERROR, WindowType.MINIMAL_POPUP, "Download .NET Framework", "https://dotnet.microsoft.com/en-us/download/dotnet-framework");
                    return;
                }
                // The null test adds nothing beyond the "is" test, which is already false for
                // null; either way a fresh instance is built.
                if (CurrentChildViewModel is Office365ControlViewModel == false || CurrentChildViewModel == null)
                {

                    Office365ControlViewModel._instance = null;
                    CurrentChildViewModel = Office365ControlViewModel.GetInstance;
                    this.UpdateShellVisibilities();

                }
                else if (CurrentChildViewModel is Office365ControlViewModel && Office365ControlViewModel.GetInstance.Office365LoginVM.IsLoginSuccess == false)
                {
                    Office365ControlViewModel.GetInstance.Office365BackupVM.IsOffice365BackupVisible = false;
                    Office365ControlViewModel.GetInstance.Office365RestoreVM.IsOffice365RestoreVisible = false;
                    Office365ControlViewModel.GetInstance.LoadLoginScreen();
                    this.UpdateShellVisibilities();
                }
                else
                {
                    this.UpdateShellVisibilities();
                }
            }
            catch (Exception exp)
            {
                ObjUtil.Write_UITrace("Exception in ServerBackupViewModel.Office365ViewCommandExecute" + exp.ToString());
            }
        }

        #endregion Office 365

        #region Oracle

        public RelayCommand OracleServerViewCommand { get; set; }

        private void OracleServerViewCommandExecute(object o)
        {
            try
            {
                // CheckOracleVersion shows its own error popup, so this only returns.
                if (!CheckOracleVersion())
                    return;
                // The paused-backup check runs on the current OracleServerControlViewModel
                // instance, or on one created by GetInstance here, before the branch below may
                // discard it by clearing _instance.
                OracleServerControlViewModel.GetInstance.OracleServerVM.OracleBackupProgressInstance.CheckIfPausedBackup();

                if (CurrentChildViewModel is OracleServerControlViewModel == false || CurrentChildViewModel == null)
                {

                    OracleServerControlViewModel._instance = null;
                    CurrentChildViewModel = OracleServerControlViewModel.GetInstance;
                    this.UpdateShellVisibilities();
                }
                else if (CurrentChildViewModel is OracleServerControlViewModel && OracleServerControlViewModel.GetInstance.OracleServerLoginWindowVM.IsLoginSuccess == false)
                {
                    OracleServerControlViewModel.GetInstance.OracleServerVM.IsOracleServerBackupVisible = false;
                    OracleServerControlViewModel.GetInstance.OracleServerRestoreVM.IsOracleServerRestoreVisible = false;
                    OracleServerControlViewModel.GetInstance.OracleServerLoginWindowVM.IsLoginViewVisible = true;
                    // Reassigning the same instance raises the change notification again and
                    // clears the cursor before the login window loads.
                    CurrentChildViewModel = OracleServerControlViewModel.GetInstance;
                    OracleServerControlViewModel.GetInstance.LoadLoginWindow();
                    this.UpdateShellVisibilities();
                }
                else
                {
                    this.UpdateShellVisibilities();
                }
            }
            catch (Exception exp)
            {
                ObjUtil.Write_UITrace("Exception in ServerBackupViewModel.OracleServerViewCommandExecute" + exp.ToString());
            }
        }

        /// <summary>
        /// Returns true only when the version is one of the four accepted enum values and the home
        /// path is not blank; any other version, a blank path or any exception counts as an error.
        /// The detected version is traced even when unsupported, and the error popup appears at
        /// most once.
        /// </summary>
        private bool CheckOracleVersion()
        {
            bool isError = false;
            try
            {
                oraclass obj = new oraclass();
                oraclass.OracleVersion sVersion = obj.GetOracleVersion();
                string OraclePathHome = obj.GetOraclehomepath();
                if (sVersion != oraclass.OracleVersion.ORACLE8i && sVersion != oraclass.OracleVersion.ORACLE9i && sVersion != oraclass.OracleVersion.ORACLE10g && sVersion != oraclass.OracleVersion.ORACLE11g)
                {
                    isError = true;
                }
                // A null home path would throw on Trim and land in the catch, which also counts as
                // an error.
                if (OraclePathHome.Trim() == string.Empty)
                {
                    isError = true;
                }
                ObjUtil.Write_Trace("Available Oracle version :" + sVersion.ToString());
            }
            catch (Exception ex)
            {
                ObjUtil.Write_Trace("Error in CheckOracleVersion. Reason : " + ex.ToString());
                isError = true;
            }

            if (isError)
            {
                BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_ORC_NOTINSTALLED"), PopupType.ERROR, WindowType.MINIMAL_POPUP);
            }
            return !isError;
        }

        #endregion Oracle

        #region Exchange Brick Backup

        public RelayCommand ExchangeBrickLevelViewCommand { get; set; }

        /// <summary>
        /// Follows the same steps as ExchangeServerViewCommandExecute, but switches to the
        /// brick-level child and sets its own back-reference and backup-tab flag.
        /// </summary>
        private void ExchangeBrickLevelViewCommandExecute(object o)
        {
            ExchangeServerUtil.GetExchangeVersionInfo();
            if (ExchangeServerUtil.sExchangeVersion == 0) // Exchange is not installed
            {
                BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_EXCH_NOTINSTALLED"), PopupType.ERROR, WindowType.MINIMAL_POPUP);
                return;
            }
            CurrentChildViewModel = BrickExchangeControlViewModel.Instance;

            BrickExchangeControlViewModel.Instance.ServerBackupViewModel = this;
            BrickExchangeControlViewModel.Instance.IsBrickExchangeServerBackupTabChecked = true;
            this.UpdateShellVisibilities();
        }
        #endregion Exchange Brick Backup

        #region Sql Server

        public RelayCommand SqlServerViewCommand { get; set; }

        /// <summary>
        /// The first branch handles switching in from another view or an unlogged state. Without a
        /// backup in progress, LoginSuccess is cleared, so the login page shows. With one, the
        /// login flag is kept and the backup tab shows. For example, coming from another child with
        /// LoginSuccess true and a backup running, the backup tab opens without a login. The same
        /// case with no backup running resets the flag and shows the login page.
        /// </summary>
        private void SqlServerViewCommandExecute(object o)
        {
            if (!(CurrentChildViewModel is BriveDor.ViewModels.ServerBackup.SQLServer.SqlServerControlViewModel)
            || BriveDor.ViewModels.ServerBackup.SQLServer.SqlServerControlViewModel.Instance.LoginSuccess == false)
            {
                if (!BriveDor.ViewModels.ServerBackup.SQLServer.SqlBackupViewModel.Instance.IsProgressTabVisible)
                {
                    BriveDor.ViewModels.ServerBackup.SQLServer.SqlServerControlViewModel.Instance.LoginSuccess = false;
                }
                // Both tabs are hidden first so that exactly one of backup tab or login page is
                // turned on below.
                BriveDor.ViewModels.ServerBackup.SQLServer.SqlServerControlViewModel.Instance.IsSqlBackupTabVisible = false;
                BriveDor.ViewModels.ServerBackup.SQLServer.SqlServerControlViewModel.Instance.IsSqlRestoreTabVisible = false;
                if (BriveDor.ViewModels.ServerBackup.SQLServer.SqlServerControlViewModel.Instance.LoginSuccess == false)
                {
                    if (BriveDor.ViewModels.ServerBackup.SQLServer.SqlBackupViewModel.Instance.IsProgressTabVisible)
                    {
                        BriveDor.ViewModels.ServerBackup.SQLServer.SqlServerControlViewModel.Instance.IsSqlBackupTabVisible = true;
                    }
                    else
                    {
                        BriveDor.ViewModels.ServerBackup.SQLServer.SqlServerControlViewModel.Instance.IsSqlLoginPageVisible = true;
                    }
                }
                else
                {
                    BriveDor.ViewModels.ServerBackup.SQLServer.SqlServerControlViewModel.Instance.IsSqlBackupTabVisible = true;
                }

                BriveDor.ViewModels.ServerBackup.SQLServer.SqlServerControlViewModel.Instance.SqlServerBackup = true;
                CurrentChildViewModel = BriveDor.ViewModels.ServerBackup.SQLServer.SqlServerControlViewModel.Instance;
                this.UpdateShellVisibilities();
            }
            else
            {
                // Already on the SQL view and logged in: only the backup tab stays visible, and
                // the restore tab and login page are hidden.
                BriveDor.ViewModels.ServerBackup.SQLServer.SqlServerControlViewModel.Instance.LoginSuccess = true;
                BriveDor.ViewModels.ServerBackup.SQLServer.SqlServerControlViewModel.Instance.IsSqlBackupTabVisible = true;
                BriveDor.ViewModels.ServerBackup.SQLServer.SqlServerControlViewModel.Instance.IsSqlRestoreTabVisible = false;
                BriveDor.ViewModels.ServerBackup.SQLServer.SqlServerControlViewModel.Instance.IsSqlLoginPageVisible = false;
                BriveDor.ViewModels.ServerBackup.SQLServer.SqlServerControlViewModel.Instance.SqlServerBackup = true;
                this.UpdateShellVisibilities();
            }
            if (BriveDor.ViewModels.ServerBackup.SQLServer.SqlBackupViewModel.Instance.IsProgressTabVisible && BriveDor.ViewModels.ServerBackup.SQLServer.SqlBackupViewModel.Instance.OnlineLocalCloudDriveSelectionVM != null)
            {
                if (BriveDor.ViewModels.ServerBackup.SQLServer.SqlBackupViewModel.Instance.CurrentOnlineLocalCloudDriveSelection.Equals("Express"))
                {
                    BriveDor.ViewModels.ServerBackup.SQLServer.SqlBackupViewModel.Instance.OnlineLocalCloudDriveSelectionVM.IsBrivedorExpressCloudBackup = true;
                }
                else if (BriveDor.ViewModels.ServerBackup.SQLServer.SqlBackupViewModel.Instance.CurrentOnlineLocalCloudDriveSelection.Equals("Local"))
                {
                    BriveDor.ViewModels.ServerBackup.SQLServer.SqlBackupViewModel.Instance.OnlineLocalCloudDriveSelectionVM.IsLocalCloudBackup = true;
                }
                else
                {
                    BriveDor.ViewModels.ServerBackup.SQLServer.SqlBackupViewModel.Instance.OnlineLocalCloudDriveSelectionVM.IsOnlineCloudBackup = true;
                }
            }
            // Runs on every open, whichever branch ran, so a paused SQL backup is checked each
            // time the view is shown.
            BriveDor.ViewModels.ServerBackup.SQLServer.SqlBackupViewModel.Instance.SqlProgressBackupControlInstance.CheckIfPausedBackup();
        }

        #endregion Sql Server

        #region Hyper-V Backup

        public RelayCommand HyperVViewCommand { get; set; }

        private void HyperVViewCommandExecute(object o)
        {
            // The install is detected by the two WMI namespaces, the original and "v2"; either one
            // is enough. On failure the backup tab flag is also cleared so that the tab does not
            // appear selected.
            if (!HyperVUtil.CheckIsHyperVInstalled(@"\root\virtualization") && !HyperVUtil.CheckIsHyperVInstalled(@"\root\virtualization\v2"))
            {
                BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("HYPERV_NOT_INSTALLLED"), PopupType.ERROR, WindowType.MINIMAL_POPUP);
                HyperVControlViewModel.Instance.IsHyperVBackupTabChecked = false;
                return;
            }
            CurrentChildViewModel = HyperVControlViewModel.Instance;

            HyperVControlViewModel.Instance.ServerBackupViewModel = this;
            HyperVControlViewModel.Instance.IsHyperVBackupTabChecked = true;
            // The dedup flag is true only when the online cloud destination is selected and the
            // current user is a dedup server user; any other destination clears it.
            HyperVControlViewModel.Instance.HyperVBackupVM.IsDedupServerUser = HyperVControlViewModel.Instance.HyperVBackupVM.IsOnlineCloudBackup && UtilDedup.Instance.IsDedupServerUser(CurrentUserData.Username);
            this.UpdateShellVisibilities();
            if (HyperVControlViewModel.Instance.HyperVBackupVM.IsProgressTabVisible && HyperVControlViewModel.Instance.HyperVBackupVM.OnlineLocalCloudDriveSelectionVM != null)
            {
                if (HyperVControlViewModel.Instance.HyperVBackupVM.CurrentOnlineLocalCloudDriveSelection.Equals("Express"))
                {
                    HyperVControlViewModel.Instance.HyperVBackupVM.OnlineLocalCloudDriveSelectionVM.IsBrivedorExpressCloudBackup = true;
                }
                else if (HyperVControlViewModel.Instance.HyperVBackupVM.CurrentOnlineLocalCloudDriveSelection.Equals("Local"))
                {
                    HyperVControlViewModel.Instance.HyperVBackupVM.OnlineLocalCloudDriveSelectionVM.IsLocalCloudBackup = true;
                }
                else
                {
                    HyperVControlViewModel.Instance.HyperVBackupVM.OnlineLocalCloudDriveSelectionVM.IsOnlineCloudBackup = true;
                }
            }

        }

        #endregion Hyper-V Backup

        /// <summary>
        /// Copies the shell's clone-backup visibility into the clone child, opens its selection
        /// screen, then updates the shell with isCloneComputerBackup set, which also resets the
        /// shell's controls. Any exception is caught and dropped without a trace.
        /// </summary>
        public void CCbackupViewCommandExecute()
        {
            try
            {
                CurrentChildViewModel = CCBackupViewModel.Instance;
                CCBackupViewModel.Instance.IsCloneBackupVisible = this.shellViewModelInstance.IsCloneBackupVisible;
                CCBackupViewModel.Instance.ViewSelectionScreen();

                this.UpdateShellVisibilities(isCloneComputerBackup: true);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Each helper acts only when its type is the current child, so at most one of the three
        /// does anything. The Oracle and Office 365 resets clear their login flags, so their next
        /// open command takes the branch that shows the login screen.
        /// </summary>
        public void ResetControls()
        {
            try
            {
                this.ResetOracleControls();
                this.ResetMsSharePointControls();
                this.ResetOffice365Controls();
            }
            catch (Exception ex)
            {
                ObjUtil.Write_Trace("Error in ServerBackupViewModel.ResetControls" + ex.ToString());
            }
        }

        private void ResetOffice365Controls()
        {
            if (this.CurrentChildViewModel is Office365ControlViewModel)
            {
                Office365ControlViewModel.GetInstance.Office365LoginVM.IsLoginSuccess = false;
            }
        }

        private void ResetMsSharePointControls()
        {
            if (this.CurrentChildViewModel is MSSharePointControlViewModel)
            {
                // This is the same reset that MSSharePointServerViewCommandExecute applies when
                // the restore tab is active.
                MSSharePointControlViewModel.GetInstance.MSSharePointServerRestoreVM.ResetControls();
            }
        }

        private void ResetOracleControls()
        {
            if (this.CurrentChildViewModel is OracleServerControlViewModel)
            {
                OracleServerControlViewModel.GetInstance.OracleServerLoginWindowVM.IsLoginSuccess = false;
            }
        }
    }
}
