/*
 * Lets the user choose where restored files go and decides which restore views and local restore
 * options are shown. ChangeRestoreLocation checks a folder picked in a drive-browse dialog and
 * writes it to RestoreDestination.txt under the app path. SetRestoreLocation reads that file back,
 * or falls back to the Documents folder. The snapshot, trash and online handlers switch the header
 * view models and the tree between view types through the shared restoreType field. For local
 * restore, the device's backed-up types from WimlibConfigHelper either pick the single option
 * directly or fill LocalRestoreOptonsVisibiltyDictionary for the options panel.
 */
using GarviNix;
using GarviNix.Utility;
using BriveDor.ViewModels.BaseViewModels;
using BriveDor.ViewModels.EVSOperations;
using BriveDor.ViewModels.Utility;
using BriveDor.ViewModels.ViewModelServices;
using IDUserControlLib;
using IDUserControlLib.ViewModels.Commands;
using IDUserControlLib.ViewModels.FolderSelection;
using BriveDorModels.DiskImage;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using GarviNix.Wimlib;
using LocalizationUtility = IDUserControlLib.ViewModels.Utility.LocalizationUtility;

namespace BriveDor.ViewModels.Restore
{
    public partial class RestoreViewModel : BaseViewModel
    {
        #region Commands

        /// <summary>
        /// Built on first read, so the command exists even if nothing assigned it. Its parameter is
        /// passed on to ChangeRestoreLocation, which needs the hosting UserControl. Assigning null
        /// makes the next read build a fresh command.
        /// </summary>
        public RelayCommand ChangeRestoreLocationCommand
        {
            get
            {
                if (changeRestoreLocationCommand == null)
                {
                    changeRestoreLocationCommand =
                        new RelayCommand(async (obj) => await ChangeRestoreLocation(obj));
                }
                return changeRestoreLocationCommand;
            }
            set { changeRestoreLocationCommand = value; }
        }

        public RelayCommand onHelpRestoreCommand { get; set; }

        public RelayCommand SelectRestoreLocationCommand { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Shows a drive-browse dialog and keeps the pick only after two checks. A network root or
        /// a direct child of one is refused with a message. So is a folder that fails the
        /// write-access check. In either case RestoreLocation keeps its old value. A passing,
        /// non-blank path becomes RestoreLocation and is also saved to RestoreDestination.txt,
        /// which SetRestoreLocation reads later. Any exception is logged with its full text and not
        /// rethrown, so the command caller never sees it.
        /// </summary>
        private async Task ChangeRestoreLocation(object obj)
        {   
            try
            {           
                TreeViewWindow objChange = new TreeViewWindow(LocalizationUtility.GetLocalizedMessage("MSG_WHERE_RESTORE"), "", false, false, false, null, FolderSelectionType.DriveBrowse_Restore, false, null, FileSelectionType.PositiveSelectionFilter, true, "");
                // The owner window is looked up from this control, so the parameter is expected to
                // be a UserControl that sits inside a window.
                userControl = obj as UserControl;
                objChange.Owner = Window.GetWindow(userControl);
                // Disabling the owner stops the main window from taking input while the dialog is
                // open.
                objChange.Owner.IsEnabled = false;

                // Only a confirmed dialog carries on. Cancelling leaves the current destination
                // unchanged.
                if ((bool)objChange.ShowDialog())      
                {
                    if (objChange.CustomTree.SelectedTreeItem != null)
                    {
                        var treeItem = objChange.CustomTree.SelectedTreeItem;
                        // Only the network root and its direct children are blocked. For example,
                        // a folder two levels below a network root reaches the access check.
                        if (treeItem.IsNetworkRoot || treeItem.Parent.IsNetworkRoot)
                        {
                            IDUserControlLib.ViewModels.MessageBoxServices.BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizationString("MSG_POPUP_REST_INVALID_LOCATION"), IDUserControlLib.ViewModels.MessageBoxServices.PopupType.InformationMessage, IDUserControlLib.ViewModels.MessageBoxServices.WindowType.ConfirmationPopup);
                            return;
                        }

                        string selectedPath = treeItem.FullPath;
                        // The access check is awaited before anything is assigned, so a folder
                        // that fails it never becomes the destination, even briefly.
                        bool hasAccess = await ObjUtil.ChkforWriteAccess_Folder(selectedPath, true);
                        if (!hasAccess)
                        {
                            IDUserControlLib.ViewModels.MessageBoxServices.BriveDorMessageBoxForm.Show(GetMsg(LocalizationUtility.GetLocalizedMessage("MSG_PERMISSONDENIED"), selectedPath), IDUserControlLib.ViewModels.MessageBoxServices.PopupType.InformationMessage, IDUserControlLib.ViewModels.MessageBoxServices.WindowType.ConfirmationPopup);                            
                            return;
                        }

                        // A blank path is ignored silently, and the previous destination stays in
                        // effect.
                        if (!string.IsNullOrWhiteSpace(selectedPath))
                        {
                            RestoreLocation = selectedPath;
                            // Written as Unicode text. This is the same file that
                            // SetRestoreLocation reads at startup of the restore view.
                            ObjUtil.WriteFile(GlobalOp.sAppPath + IBCOMMON + "\\", "RestoreDestination.txt", RestoreLocation, System.Text.Encoding.Unicode);                        
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // ex is concatenated whole, so the log gets the exception type, message and stack
                // trace, not just the message.
                var buffer = "Location: " + GetType().Name + "." + MethodBase.GetCurrentMethod().Name + ". Error: " + ex;
                ObjUtil.Write_UITrace($"Error in RestoreViewModel.ChangeRestoreLocation: {buffer}");
            }
        }


        /// <summary>
        /// Puts the tabs back to online, with exactly one of the three visibility flags set to
        /// true. Any exception from the setters is swallowed.
        /// </summary>
        public void SetDefaultRestoreTab()
        {
            try
            {
                IsOnlineRestoreVisible = true;
                IsLocalRestoreVisible = false;
                IsExpressRestoreVisible = false;
            }
            catch { }
        }

        /// <summary>
        /// Passes true as the first argument only while the online view is visible. The second
        /// argument is always false here, while Instance_SnapShotViewClosed passes true.
        /// </summary>
        private void RestoreChecked(object obj)
        {
            if (IsOnlineRestoreVisible)
                Instance_TabSelectedStatusReceived(true, false);
            else
                Instance_TabSelectedStatusReceived(false, false);
        }

        public bool IsRestoreSelectionVisible
        {
            get
            {
                return isRestoreSelectionVisible;
            }

            set
            {
                isRestoreSelectionVisible = value;
                RaisePropertyChanged("IsRestoreSelectionVisible");
            }
        }

        /// <summary>
        /// Setting true also sets the shared service's IsLocalRestoreOptionsVisible to false.
        /// Setting false leaves the service flag as it was. The change notification is raised after
        /// the service update.
        /// </summary>
        public bool IsRestoreOnlineVisible
        {
            get
            {
                return isRestoreOnlineVisible;
            }

            set
            {
                isRestoreOnlineVisible = value;

                if (value)
                    ViewModelServices.ViewModelService.Instance.IsLocalRestoreOptionsVisible = !isRestoreOnlineVisible;
                RaisePropertyChanged("IsRestoreOnlineVisible");

            }
        }

        public bool IsRestoreLocalVisible
        {
            get
            {
                return isRestoreLocalVisible;
            }

            set
            {
                isRestoreLocalVisible = value;
                RaisePropertyChanged("IsRestoreLocalVisible");
            }
        }

        /// <summary>
        /// Unlike the neighbouring setters, this one notifies only when the value actually changes,
        /// so setting the same value again raises nothing.
        /// </summary>
        public bool IsRestoreSnapTrashVisible
        {
            get
            {
                return restoreSnapTrashVisible;
            }

            set
            {
                if (restoreSnapTrashVisible != value)
                {
                    restoreSnapTrashVisible = value;
                    RaisePropertyChanged("IsRestoreSnapTrashVisible");
                }
            }
        }

        public bool RestoreTrashButtonsVisible
        {
            get
            {
                return restoreTrashButtonsVisible;
            }

            set
            {
                restoreTrashButtonsVisible = value;
                RaisePropertyChanged("RestoreTrashButtonsVisible");
            }
        }
        /// <summary>
        /// Undoes the snapshot view. The snapshot and trash headers are hidden, the common header
        /// and search box come back, and the non-dedup trash grid is hidden. The tab is then
        /// re-selected from the header's IsOnlineRestore, with the second argument true.
        /// </summary>
        private void Instance_SnapShotViewClosed()
        {
            IsSearchTextBoxVisible = true;
            RestoreSnapShotHeaderVM.IsSnapshotViewVisible = false;
            RestoreCommonHeaderVM.IsCommonHeaderVisible = true;
            RestoreTrashHeaderVM.IsTrashHeaderVisible = false;
            RestoreTreeVM.NonDedupTrashGridVisible = false;
            Instance_TabSelectedStatusReceived(RestoreCommonHeaderVM.IsOnlineRestore, true);
        }

        /// <summary>
        /// OpenSnapShotsView decides everything. When it returns true, only the watermark text
        /// changes. When it returns false, the radio buttons, search box and the online/local views
        /// are turned off. The tree is then cleared and reloaded as a snapshot tree for the
        /// header's selected machine. Errors are logged by message only.
        /// </summary>
        private void Instance_SnapShotViewOpened()
        {
            try
            {
                RestoreTreeVM.NoItemsWatermarkText = LocalizationUtility.GetLocalizationString("LBL_NOITEM");
                var currentView = RestoreSnapShotHeaderVM.OpenSnapShotsView();
                if (!currentView) { 
                    ViewModelService.Instance.authlistType = AuthListType.SnaphotTreeview;
                    IsOnlineRestoreRadioButtonEnabled = false;
                    IsLocalRestoreRadioButtonEnabled = false;
                    IsExpressRestoreRadioButtonEnabled = false;
                    IsSearchTextBoxVisible = false;
                    IsRestoreOnlineVisible = false;
                    IsRestoreSelectionVisible = false;
                    RestoreTreeVM.NonDedupTrashGridVisible = false;
                    RestoreSnapShotHeaderVM.IsSnapshotViewVisible = true;
                    IsRestoreOnlineVisible = false;
                    IsRestoreLocalVisible = false;
                    IsRestoreSnapTrashVisible = true;
                    if (RestoreTreeVM != null)
                    {
                        RestoreTreeVM._treeList.ClearItems();
                    }
                    RestoreTreeVM.ClearAuthListTasks();
                    // The common grid is switched to the snapshot list type as well, so grid and
                    // tree agree on the view type.
                    RestoreCommonGrid.SetAuthListType(AuthListType.SnaphotTreeview);
                    RestoreCommonHeaderVM.IsCommonHeaderVisible = false;
                    RestoreTrashHeaderVM.IsTrashHeaderVisible = false;
                    RestoreCommonGrid.IsVersionUIVisible = false;
                    RestoreTrashHeaderVM.IsNonDedupNonOptimisedDB = false;
                    RestoreTreeVM.IsPreviousVersionCMVisible = false;
                    RestoreTreeVM.IsShareCMVisible = false;
                    RestoreTreeVM.IsSearchCMVisible = false;
                    // restoreType is updated before the tree is loaded. After this,
                    // UpdateRestoreTreeCheckedStates matches none of its three types and writes no
                    // restore-set file. Instance_RestoreTabOnFocus also skips its local DB update.
                    restoreType = AuthListType.SnaphotTreeview;
                    // Same load order as AssignTreeViewForOptimizedDB. The tree type is assigned,
                    // RestoreType is set, defaults are applied for the selected machine with an
                    // empty second argument, and then UpdateTreeView runs.
                    RestoreTreeVM.AssignTreeviewType(restoreType);
                    RestoreTreeVM.RestoreType = restoreType;
                    RestoreTreeVM.SetDefaultProperties(RestoreCommonHeaderVM.SelectedMachine, "");
                    RestoreTreeVM.UpdateTreeView();
                    // The Restore button starts disabled on entering the snapshot view.
                    IsRestoreButtonEnabled = false;
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in RestoreViewModel.Instance_SnapShotViewOpened: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Hides the online view and marks the tree as loading, then leaves building the trash list
        /// to the trash header view model.
        /// </summary>
        private void AssignListViewForNonDedupTrash()
        {
            IsRestoreOnlineVisible = false;
            RestoreTreeVM.IsTreeLoading = true;
            RestoreTrashHeaderVM.AssignListViewForNonDedupTrash();
        }

        /// <summary>
        /// Shows the trash header and reloads the tree using whatever restoreType currently holds.
        /// It then hides the previous-version, share, search, folder-size and recreate-DB context
        /// items and clears the move-to-original flag.
        /// </summary>
        private void AssignTreeViewForOptimizedDB()
        {
            try
            {
                RestoreTrashHeaderVM.IsTrashHeaderVisible = true;
                RestoreTreeVM.AssignTreeviewType(restoreType);
                RestoreTreeVM.RestoreType = restoreType;
                RestoreTreeVM.SetDefaultProperties(RestoreCommonHeaderVM.SelectedMachine, "");
                RestoreTreeVM.UpdateTreeView();

                RestoreTreeVM.IsPreviousVersionCMVisible = false;
                RestoreTreeVM.IsShareCMVisible = false;
                RestoreTreeVM.IsSearchCMVisible = false;
                RestoreTreeVM.IsFolderSizeCMVisible = false;
                RestoreTreeVM.IsRecreateDBVisible = false;
                RestoreTrashHeaderVM.IsMoveToOriginalExecuted = false;

            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in RestoreViewModel.AssignTreeViewForOptimizedDB: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Saves the current restore list for restoreType into a named restore-set file.
        /// OnlineTreeview writes RestoresetData, LocalTreeview writes LocalRestoreSet and
        /// WimlibLocalTreeview writes WLocalRestoreSet. Any other type, such as the snapshot tree,
        /// writes nothing. The three ifs are independent, but only one can match a given value.
        /// </summary>
        private void UpdateRestoreTreeCheckedStates(bool CheckStates)
        {
            try
            {
                if (restoreType == AuthListType.OnlineTreeview)
                {
                    var buffer = ViewModelServices.RestoreViewModelService.Instance.GetRestroreList(AuthListType.OnlineTreeview);
                    var fileName = "RestoresetData";
                    ViewModelUtility.WriteRestoreSetData(buffer, fileName);
                }

                if (restoreType == AuthListType.LocalTreeview)
                {
                    var buffer = ViewModelServices.RestoreViewModelService.Instance.GetRestroreList(AuthListType.LocalTreeview);
                    var fileName = "LocalRestoreSet";
                    ViewModelUtility.WriteRestoreSetData(buffer, fileName);
                }

                if (restoreType == AuthListType.WimlibLocalTreeview)
                {
                    var buffer = ViewModelServices.RestoreViewModelService.Instance.GetRestroreList(AuthListType.WimlibLocalTreeview);
                    var fileName = "WLocalRestoreSet";
                    ViewModelUtility.WriteRestoreSetData(buffer, fileName);
                }

            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in RestoreViewModel.UpdateRestoreTreeCheckedStates: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Uses the saved destination text as it is, with no trimming or existence check. If the
        /// file yields empty text, the user's Documents folder (SpecialFolder.Personal) is used and
        /// written back, so the file has content next time. Errors are logged and RestoreLocation
        /// keeps whatever value it had.
        /// </summary>
        private void SetRestoreLocation()
        {
            try
            {
                string fileContent = "";
                ObjUtil.Read_File(GlobalOp.sAppPath + IBCOMMON + "\\", "RestoreDestination.txt", ref fileContent);

                if (fileContent != "")
                    RestoreLocation = fileContent;
                else
                {
                    RestoreLocation = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                    ObjUtil.WriteFile(GlobalOp.sAppPath + IBCOMMON + "\\", "RestoreDestination.txt", RestoreLocation, System.Text.Encoding.Unicode);
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in RestoreViewModel.SetRestoreLocation: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Built on first read. The string parameter of the command is passed straight to
        /// ExecuteSearch.
        /// </summary>
        public RelayCommand<string> SearchCommand
        {
            get
            {
                if (_searchCommand == null)
                {
                    _searchCommand = new RelayCommand<string>((s) => this.ExecuteSearch(s));
                }
                return _searchCommand;
            }
            set { _searchCommand = value; }
        }

        #region Stop Process
        public RelayCommand StopProgressCommand { get; set; }
        #endregion

        /// <summary>
        /// Leaves only the common header visible. The trash and snapshot headers are hidden.
        /// </summary>
        private void SetOnlineHeaderVisibity()
        {
            RestoreTrashHeaderVM.IsTrashHeaderVisible = false;
            RestoreCommonHeaderVM.IsCommonHeaderVisible = true;
            RestoreSnapShotHeaderVM.IsSnapshotViewVisible = false; 
        }


        /// <summary>
        /// For the two local tree types, the local DB XML is updated first. The path is the sync
        /// portable path plus the user name and a trailing backslash, and the update uses the
        /// device's server root and computer name. The device list is then refreshed for every
        /// type. Its result is not awaited here, so this method can return before the list has
        /// loaded.
        /// </summary>
        private void Instance_RestoreTabOnFocus()
        {
            string Username = CurrentUserData.Username;
            if (restoreType == AuthListType.WimlibLocalTreeview || restoreType == AuthListType.LocalTreeview)
            {
                string LocalSyncPath = ObjUtil.GetPortablePath(ObjUtil.APPDATA_PATH, BackupSetType.Sync) + Username + "\\";

                ObjUtil.UpdateMPCNameInLocalDBXML(ObjUtil.GetDeviceInfo(Username).ServerRoot, LocalSyncPath, Username, ObjUtil.GetCompName(Username));
            }

            RestoreCommonHeaderVM.GetDeviceList(restoreType, true);
        }

        public BriveDor.ViewModels.Utility.WatcherSystem DragDropDriveWatcher { get; internal set; }

        #region search
        public string SearchText
        {
            get
            {
                return _searchText;
            }

            set
            {
                _searchText = value;
                RaisePropertyChanged("SearchText");

            }
        }
        public bool IsSearchTextBoxVisible
        {
            get
            {
                return _isSearchTextBoxVisible;
            }
            set
            {
                _isSearchTextBoxVisible = value;
                RaisePropertyChanged("IsSearchTextBoxVisible");
            }
        }

        #endregion
        #endregion

        #region Hypev
        /// <summary>
        /// Any machine change in the local restore options recomputes which backup-set options are
        /// offered.
        /// </summary>
        private void Instance_LocalRestoreMachineSelectionChangedEvent(ComboBoxItemDeviceID localRestoreOptionsSelectedMachine)
        {
            SetRestoreOptionsVisibilty();
        }
        /// <summary>
        /// Copies the flag raised by the event onto this view model's property.
        /// </summary>
        private void LocalRestoreOptionsVisibilityHandlerEvent(bool isLocalRestoreOptionsVisible)
        {
            IsLocalRestoreOptionsVisible = isLocalRestoreOptionsVisible;
        }

        /// <summary>
        /// Reopens the options panel and syncs LocalRestoreOptionsSelectedDevice to the header's
        /// SelectedMachine. The flags are rebuilt only when that device is not null. Otherwise the
        /// panel shows the flags left from before.
        /// </summary>
        private async void Instance_BackButtonClickEvent(bool isBackButtonClicked)
        {
            IsLocalRestoreOptionsVisible = true;
            RestoreCommonHeaderVM.LocalRestoreOptionsSelectedDevice =  RestoreCommonHeaderVM.SelectedMachine;
            if (RestoreCommonHeaderVM.LocalRestoreOptionsSelectedDevice != null)
            {
                // Backed-up types are looked up by ServerRoot on a dedup server and by DeviceID
                // otherwise. The later methods use the same rule.
                var backSetTypesOutput = RestoreCommonHeaderVM.IsDedupServer ? WimlibConfigHelper.GetBackedupTypes(RestoreCommonHeaderVM.LocalRestoreOptionsSelectedDevice.ServerRoot) : WimlibConfigHelper.GetBackedupTypes(RestoreCommonHeaderVM.LocalRestoreOptionsSelectedDevice.DeviceID);
                SetLocalRestoreOptionsVisibility(backSetTypesOutput);
            }
        }

        /// <summary>
        /// Acts only when the parameter is a BackupSetType, and ignores anything else. It hides the
        /// panel, records the choice and switches the search placeholder to the portable search
        /// text. It also turns off RTO and the original-location checkbox through the service's
        /// RestoreVM.
        /// </summary>
        private void RestoreOptionsSelectionHandler(object parameter)
        {
            if (parameter is BackupSetType restoreType)
            {
                IsLocalRestoreOptionsVisible = false;
                SelectedRestoreOption = restoreType;
                ShellViewModel.Instance().SearchDefaultText = IDUserControlLib.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("LBL_MAINUI_SEARCHPORTABLE");
                ViewModelServices.RestoreViewModelService.Instance.RestoreVM.IsRtoEnabled = false;
                ViewModelServices.RestoreViewModelService.Instance.RestoreVM.IsOriginalLocationCheckBoxVisible = false;
            }
        }
        /// <summary>
        /// Falls back to SelectedMachine when no options device is set. If both are null, the
        /// lookup throws and the catch logs the full exception.
        /// </summary>
        private void SetRestoreOptionsVisibilty()
        {
            try
            {
                List<BackupSetType> backSetTypesOutput = new List<BackupSetType>();
                if (RestoreCommonHeaderVM.LocalRestoreOptionsSelectedDevice == null)
                {
                    RestoreCommonHeaderVM.LocalRestoreOptionsSelectedDevice = RestoreCommonHeaderVM.SelectedMachine;
                }

                backSetTypesOutput = RestoreCommonHeaderVM.IsDedupServer ? WimlibConfigHelper.GetBackedupTypes(RestoreCommonHeaderVM.LocalRestoreOptionsSelectedDevice.ServerRoot) : WimlibConfigHelper.GetBackedupTypes(RestoreCommonHeaderVM.LocalRestoreOptionsSelectedDevice.DeviceID);
                SetLocalRestoreOptionsVisibility(backSetTypesOutput);
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace(string.Format("Error in {0}.{1}. Error : {2}.", GetType().Name, MethodBase.GetCurrentMethod().Name, ex));
            }
        }
        /// <summary>
        /// After this runs, every BackupSetType value is a key in the dictionary with the value
        /// false. Missing keys are added, and existing keys are cleared.
        /// </summary>
        private void ResetLocalRestoreOptionsVisibilty()
        {
            try
            {
                foreach (BackupSetType type in Enum.GetValues(typeof(BackupSetType)))
                {
                    if (!LocalRestoreOptonsVisibiltyDictionary.ContainsKey(type))
                    {
                        LocalRestoreOptonsVisibiltyDictionary.Add(type, false);
                    }
                    else
                    {
                        LocalRestoreOptonsVisibiltyDictionary[type] = false;
                    }
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in RestoreViewModel.ResetLocalRestoreOptionsVisibilty: " + ex.Message.ToString());
            }
        }
        /// <summary>
        /// Resetting first makes sure that types from a previously selected device do not stay
        /// visible. Each returned type is then set to true. Types without a key are skipped, which
        /// cannot happen after the reset. A change notification is raised once per item, so an
        /// empty list raises none. RTO and Restore Now are still enabled in that case.
        /// </summary>
        private void SetLocalRestoreOptionsVisibility(List<BackupSetType> backSetTypesOutput)
        {
            ResetLocalRestoreOptionsVisibilty();
            try
            {
                foreach (var item in backSetTypesOutput)
                {
                    if (LocalRestoreOptonsVisibiltyDictionary.ContainsKey(item))
                    {
                        LocalRestoreOptonsVisibiltyDictionary[item] = true;
                    }
                    RaisePropertyChanged("LocalRestoreOptonsVisibiltyDictionary");
                }

                // These flags are set on the service's RestoreVM instance, not on this object.
                ViewModelServices.RestoreViewModelService.Instance.RestoreVM.IsRtoEnabled = true;
                ViewModelServices.RestoreViewModelService.Instance.RestoreVM.IsRestoreNowButtonEnabled = true;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in RestoreViewModel.SetLocalRestoreOptionsVisibility: " + ex.Message.ToString());
            }
        }
        /// <summary>
        /// Forces the Drive option and rebuilds the local DB device info for the current user as
        /// Sync. The Wimlib local device list is reloaded only while the local view is visible.
        /// Failures in the awaited calls are logged.
        /// </summary>
        async private void ChangeLocalDataForSelectedDrive()
        {
            try
            {
                SelectedRestoreOption = BackupSetType.Drive;
                await ObjUtil.CreateLocalDBDeviceInfo(CurrentUserData.Username, false, BackupSetType.Sync);
                if (IsLocalRestoreVisible)
                {
                    await RestoreCommonHeaderVM.GetDeviceList(AuthListType.WimlibLocalTreeview, false);
                }

            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in RestoreViewModel.ChangeLocalDataForSelectedDrive: " + ex.Message.ToString());
            }
        }
        /// <summary>
        /// Chooses between the options panel and a direct pick, based on the device's backed-up
        /// type count. If the panel is showing and there is one type, that type is selected and the
        /// panel and back button are hidden. If the panel is showing and there are several, the
        /// flags are refreshed. If the panel is hidden and there are several, the panel, flags and
        /// back button are shown. If the panel is hidden and there are zero or one, index 0 is
        /// taken. With zero types that throws, and the catch logs it.
        /// </summary>
        private void SetLocalRestoreOptionsVisibilityBasedOnDriveChange()
        {
            try
            {
                if (RestoreCommonHeaderVM.LocalRestoreOptionsSelectedDevice == null)
                {
                    RestoreCommonHeaderVM.LocalRestoreOptionsSelectedDevice = RestoreCommonHeaderVM.SelectedMachine;
                }

                if (RestoreCommonHeaderVM.LocalRestoreOptionsSelectedDevice != null)
                {
                    var backSetTypesOutput = RestoreCommonHeaderVM.IsDedupServer ? WimlibConfigHelper.GetBackedupTypes(RestoreCommonHeaderVM.LocalRestoreOptionsSelectedDevice.ServerRoot) : WimlibConfigHelper.GetBackedupTypes(RestoreCommonHeaderVM.LocalRestoreOptionsSelectedDevice.DeviceID);
                    if (IsLocalRestoreOptionsVisible)
                    {
                        if (backSetTypesOutput.Count == 1)
                        {
                            IsLocalRestoreOptionsVisible = false;
                            SelectedRestoreOption = backSetTypesOutput[0];
                            RestoreCommonHeaderVM.IsRestoreBackButtonVisible = false;
                        }
                        else
                        {
                            SetLocalRestoreOptionsVisibility(backSetTypesOutput);
                        }
                    }
                    else
                    {
                        // The back button is hidden first and turned back on only in the
                        // several-types branch.
                        RestoreCommonHeaderVM.IsRestoreBackButtonVisible = false;
                        if (backSetTypesOutput.Count > 1)
                        {
                            IsLocalRestoreOptionsVisible = true;
                            SetLocalRestoreOptionsVisibility(backSetTypesOutput);
                            RestoreCommonHeaderVM.IsRestoreBackButtonVisible = true;
                        }
                        else
                        {
                            SelectedRestoreOption = backSetTypesOutput[0];
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace(string.Format("Error in {0}.{1}. Error : {2}.", GetType().Name, MethodBase.GetCurrentMethod().Name, ex));
            }
        }
        /// <summary>
        /// Refreshes the device list and falls back to SelectedMachine when no options device is
        /// set. In both branches, the backed-up type count of LocalRestoreOptionsSelectedDevice
        /// decides the result. Exactly one type is selected directly, with the panel and back
        /// button hidden. Any other count, zero included, shows the panel and back button. With
        /// zero types, every flag in the dictionary stays false.
        /// </summary>
        private void CheckLocalRestoreOptionsVisibilty()
        {
            try
            {
                GetDeviceList();
                if (RestoreCommonHeaderVM.LocalRestoreOptionsSelectedDevice == null)
                {
                    RestoreCommonHeaderVM.LocalRestoreOptionsSelectedDevice = RestoreCommonHeaderVM.SelectedMachine;
                }
                List<BackupSetType> backSetTypesOutput = new List<BackupSetType>();
                if (RestoreCommonHeaderVM.RestoreMachineList.Count == 1)
                {
                    var backupSet = restoreCommonHeaderVM.RestoreMachineList[0];
                    backSetTypesOutput = RestoreCommonHeaderVM.IsDedupServer ? WimlibConfigHelper.GetBackedupTypes(RestoreCommonHeaderVM.LocalRestoreOptionsSelectedDevice.ServerRoot) : WimlibConfigHelper.GetBackedupTypes(RestoreCommonHeaderVM.LocalRestoreOptionsSelectedDevice.DeviceID);
                    if (backSetTypesOutput.Count == 1)
                    {
                        IsLocalRestoreOptionsVisible = false;
                        SelectedRestoreOption = backSetTypesOutput[0];
                        RestoreCommonHeaderVM.IsRestoreBackButtonVisible = false;
                    }
                    else
                    {
                        IsLocalRestoreOptionsVisible = true;
                        RestoreCommonHeaderVM.IsRestoreBackButtonVisible = true;
                        SetLocalRestoreOptionsVisibility(backSetTypesOutput);
                    }

                }
                else
                {
                    backSetTypesOutput = RestoreCommonHeaderVM.IsDedupServer ? WimlibConfigHelper.GetBackedupTypes(RestoreCommonHeaderVM.LocalRestoreOptionsSelectedDevice.ServerRoot) : WimlibConfigHelper.GetBackedupTypes(RestoreCommonHeaderVM.LocalRestoreOptionsSelectedDevice.DeviceID);
                    if (backSetTypesOutput.Count == 1)
                    {
                        IsLocalRestoreOptionsVisible = false;
                        SelectedRestoreOption = backSetTypesOutput[0];
                        RestoreCommonHeaderVM.IsRestoreBackButtonVisible = false;

                    }
                    else
                    {
                        RestoreCommonHeaderVM.IsRestoreBackButtonVisible = true;
                        IsLocalRestoreOptionsVisible = true;
                        backSetTypesOutput = RestoreCommonHeaderVM.IsDedupServer ? WimlibConfigHelper.GetBackedupTypes(RestoreCommonHeaderVM.LocalRestoreOptionsSelectedDevice.ServerRoot) : WimlibConfigHelper.GetBackedupTypes(RestoreCommonHeaderVM.LocalRestoreOptionsSelectedDevice.DeviceID);
                        SetLocalRestoreOptionsVisibility(backSetTypesOutput);
                    }
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in RestoreViewModel.CheckLocalRestoreOptionsVisibilty: " + ex.Message.ToString());
            }
        }
        #endregion

        /// <summary>
        /// Reports the item count for the online tree only. Every other type returns 0, and so does
        /// any exception after it is logged.
        /// </summary>
        private int GetTreeItemsCountListener(AuthListType type)
        {
            try
            {
                return type == AuthListType.OnlineTreeview ? RestoreOnlineTreeVM._treeList.Items.Count : 0;
            }
            catch (Exception ex)
            {
                this.ObjUtil.Write_UITrace("Error in RestoreViewModel GetTreeItemsCountListener :  " + ex.Message);
                return 0;
            }
        }
    }
}
