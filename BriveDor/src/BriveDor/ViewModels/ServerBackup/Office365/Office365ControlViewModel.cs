/*
 * Coordinates the Office 365 screen. A lazily created shared instance owns the backup, restore and
 * login view models, and it passes the first two to the login view model so that view model can
 * fill both after sign-in. The two tab commands always set the Office365Backup and
 * Office365Restore flags to opposite values. Only after a successful login do they also switch
 * which inner view is visible, and a server restore in progress blocks the switch to backup.
 * GetSelectedPath shows a folder picker over the calling control's window, and LoadLoginScreen
 * resets to the backup tab and raises the login view model's OnLogin event.
 */
using System;
using BriveDor.ViewModels.BaseViewModels;
using BriveDor.ViewModels.ViewModelServices;
using System.Windows.Controls;
using IDUserControlLib.ViewModels.Commands;
using IDUserControlLib;
using IDUserControlLib.ViewModels.FolderSelection;
using System.Windows;
using System.Reflection;

namespace BriveDor.ViewModels.ServerBackup.Office365
{
    public class Office365ControlViewModel : BaseViewModel
    {
        public Office365BackupViewModel Office365BackupVM { get; set; }
        public Office365RestoreViewModel Office365RestoreVM { get; set; }
        public Office365LoginViewModel Office365LoginVM { get; set; }
        /// <summary>
        /// Tab flags; the constructor and every method here that changes them set one true and the
        /// other false.
        /// </summary>
        bool _office365Backup = false;
        public bool Office365Backup
        {
            get { return _office365Backup; }
            set { SetProperty(ref _office365Backup, value, "Office365Backup"); }
        }
        bool _office365Restore = false;
        public bool Office365Restore
        {
            get { return _office365Restore; }
            set { SetProperty(ref _office365Restore, value, "Office365Restore"); }
        }
        /// <summary>
        /// Filled on the first read of GetInstance; the public constructor does not store itself
        /// here, so only the instance GetInstance creates is the shared one.
        /// </summary>
        public static Office365ControlViewModel _instance;
        public static Office365ControlViewModel GetInstance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new Office365ControlViewModel();
                    return _instance;
                }
                else
                {
                    return _instance;
                }
            }
        }
        public RelayCommand ViewOffice365Backup { get; set; }
        public RelayCommand ViewOffice365Restore { get; set; }

        public Office365ControlViewModel()
        {
            Office365Backup = true;
            Office365Restore = false;
            Office365BackupVM = new Office365BackupViewModel();
            Office365RestoreVM = new Office365RestoreViewModel();
            // The login view model receives these same backup and restore instances so it can hand
            // them the mailbox list when the login reply arrives.
            Office365LoginVM = new Office365LoginViewModel(Office365BackupVM, Office365RestoreVM);
            ViewOffice365Backup = new RelayCommand((o) => { this.ViewOffice365BackupCommandExecute(o); }, (o) => { return true; });
            ViewOffice365Restore = new RelayCommand((o) => { this.ViewOffice365RestoreCommandExecute(o); }, (o) => { return true; });
        }

        private void ViewOffice365RestoreCommandExecute(object o)
        {
            try
            {
                Office365Backup = false;
                Office365Restore = true;
                // Before a successful login the tab flags change but the inner views keep their
                // current visibility.
                if (GetInstance.Office365LoginVM.IsLoginSuccess)
                {
                    Office365BackupVM.IsOffice365BackupVisible = false;
                    Office365RestoreVM.IsOffice365RestoreVisible = true;
                }
            }
            catch(Exception ex)
            {
                ObjUtil.Write_UITrace("Error while navigating to the Office365RestoreTab" + ex.ToString());
            }
        }
        private void ViewOffice365BackupCommandExecute(object o)
        {
            try
            {
                Office365Backup = true;
                Office365Restore = false;
                // While a server restore is running, the flags are put back on the restore tab and
                // the method returns, so the backup view does not become visible.
                if (ViewModelService.Instance.CheckServerRestoreProgress())
                {
                    Office365Backup = false;
                    Office365Restore = true;
                    return;
                }
                if (Office365LoginVM.IsLoginSuccess)
                {
                    Office365BackupVM.IsOffice365BackupVisible = true;
                    Office365RestoreVM.IsOffice365RestoreVisible = false;
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error while navigating to the Office365BackupTab" + ex.ToString());
            }
        }
        public string GetSelectedPath(string title, object obj)
        {
            try
            {
                var _Dialog = new TreeViewWindow(title, string.Empty, false, false, false, null, FolderSelectionType.ExcludeSingleSelection, true);

                UserControl oUserControl = obj as UserControl;
                _Dialog.Owner = Window.GetWindow(oUserControl);
                // The owner window is disabled while the dialog is open. obj must be a UserControl
                // hosted in a window, or Window.GetWindow or the Owner access throws and the catch
                // returns an empty string.
                _Dialog.Owner.IsEnabled = false;

                // ShowDialog returns a nullable bool; cancelling, selecting nothing or a blank
                // path all fall through to the empty string.
                if (_Dialog.ShowDialog().Value)
                {
                    if (_Dialog.CustomTree.treeView.SelectedItem != null)
                    {
                        // An item that is not a DirectoryNodeViewModel makes the cast null, so
                        // reading FullPath throws; the catch then yields an empty string.
                        string sSelectedPath = (_Dialog.CustomTree.treeView.SelectedItem as DirectoryNodeViewModel).FullPath;
                        if (!string.IsNullOrWhiteSpace(sSelectedPath))
                        {
                            return sSelectedPath;
                        }
                    }
                }
                return string.Empty;
            }
            catch (Exception ex)
            {
                // Reflection supplies the class and method names, e.g. "Location:
                // Office365ControlViewModel.GetSelectedPath. Error: ..." followed by the exception
                // text.
                string msg = "Location: " + this.GetType().Name + "." + MethodBase.GetCurrentMethod().Name + ". Error: " + ex.ToString();
                ObjUtil.Write_UITrace(msg);

                return string.Empty;
            }
        }
        public void LoadLoginScreen()
        {
            try
            {
                ObjUtil.Write_UITrace("Inside Load Login Screen");
                Office365Backup = true;
                Office365Restore = false;
                // Raises OnLogin on the shared instance's login view model; with no subscribers
                // nothing happens.
                GetInstance.Office365LoginVM.RaiseLoginScreenEvent();
                Office365BackupVM.OnlineLocalCloudDriveSelectionVM.IsOnlineCloudBackup = true;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Exception While loading login screen" + ex.ToString());
            }
        }
    }
}
