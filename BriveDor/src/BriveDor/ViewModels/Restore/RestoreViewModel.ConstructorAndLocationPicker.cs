/*
 * Builds and drives the restore screen's view model. The constructor creates the header, grid and
 * tree child view models for online, trash, snapshot, express and local restore, and subscribes to
 * events on the shared RestoreViewModelService and ViewModelService instances. It also wires
 * commands, fills the drive list and starts a drag-and-drop watcher. A dropped tree item becomes a
 * colon-joined restore item string passed to RestoreNowButtonCommandExecute. The location picker
 * validates a folder chosen in a browser dialog, then stores it in the user profile and in
 * BackupViewModelService. Three helpers switch which restore tree panel is visible.
 */
namespace BriveDor.ViewModels.Restore
{
    #region Using Directives

    using GarviNix;
    using GarviNix.Utility;
    using BriveDor.ViewModels.Backup;
    using BriveDor.ViewModels.BaseViewModels;
    using BriveDor.ViewModels.EVSOperations;
    using BriveDor.ViewModels.LoginProcess;
    using BriveDor.ViewModels.Utility;
    using BriveDor.ViewModels.ViewModelServices;
    using IDUserControlLib.ViewModels.Commands;
    using IDUserControlLib.ViewModels.MessageBoxServices;
    using IDUserControlLib.ViewModels.Utility;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Threading;
    using System.Windows;
    using TreeControls.Tree;

    #endregion Using Directives

    public partial class RestoreViewModel : BaseViewModel
    {
        #region Declaration

        /// <summary>
        /// These four flags start as true, so the grid, the Restore Now button, the collapsed
        /// left-hand state and the original-location checkbox all begin in their enabled or shown
        /// state.
        /// </summary>
        private bool isRestoreGridEnabled = true;
        private bool isRestoreNowButtonEnabled = true;
        private bool isLHSCollapsed = true;
        private bool isOriginalLocationCheckBoxVisible = true;
        /// <summary>
        /// Starts empty; the constructor adds one false entry per BackupSetType value through the
        /// LocalRestoreOptonsVisibiltyDictionary property.
        /// </summary>
        private Dictionary<BackupSetType, bool> _localRestoreOptonsVisibiltyDictionary = new Dictionary<BackupSetType, bool>();
        public string NonDedupVersionNum { get; set; } = string.Empty;
        #endregion Declaration

        #region Constructor

        /// <summary>
        /// All setup runs inside one try, so an exception at any step is logged and every later
        /// step is skipped. That includes event subscriptions, commands and drive loading.
        /// </summary>
        public RestoreViewModel()
        {
            try
            {
                // The screen starts on the online tree, and this value is handed to the common
                // header and common grid created below.
                restoreType = AuthListType.OnlineTreeview;
                // Captured before any child grid is built because each RestoreGridViewModel
                // receives it. SynchronizationContext.Current is null on a thread that has none.
                uiContext = SynchronizationContext.Current;
                // Each child view model is created only when the property is still null, so an
                // already assigned instance is kept as is.
                if (RestoreCommonHeaderVM == null)
                {
                    RestoreCommonHeaderVM = new RestoreCommonHeaderGrid(restoreType);
                }

                if (RestoreOnlineTreeVM == null)
                {
                    RestoreOnlineTreeVM = new RestoreGridViewModel(AuthListType.OnlineTreeview, uiContext);
                    // The online, express and Wimlib local trees report check changes to
                    // UpdateRestoreTreeCheckedStates and get the localized "no items" watermark.
                    RestoreOnlineTreeVM.IsRestoreTreeAnyItemIsCheckedEvent += new RestoreGridViewModel.IsRestoreTreeAnyItemIsChecked(UpdateRestoreTreeCheckedStates);
                    RestoreOnlineTreeVM.NoItemsWatermarkText = LocalizationUtility.GetLocalizationString("LBL_NOITEM");
                }

                if (RestoreCommonGrid == null)
                {
                    RestoreCommonGrid = new RestoreCommonGrid(this.ObjUtil, uiContext, restoreType);
                }

                if (RestoreTrashHeaderVM == null)
                {
                    RestoreTrashHeaderVM = new RestoreDedupTrashHeaderVM(AuthListType.TrashTreeview);
                }

                if (RestoreSnapShotHeaderVM == null)
                {
                    RestoreSnapShotHeaderVM = new SnapShotViewModel();
                }

                if (RestoreTreeVM == null)
                {
                    // The trash tree is created without the check-state subscription or watermark
                    // that the other three trees get.
                    RestoreTreeVM = new RestoreGridViewModel(AuthListType.TrashTreeview, uiContext);
                }
                if (RestoreExpressTreeVM == null)
                {
                    // Both the express tree and the Wimlib local tree are created with the
                    // LocalTreeview list type.
                    RestoreExpressTreeVM = new RestoreGridViewModel(AuthListType.LocalTreeview, uiContext);
                    RestoreExpressTreeVM.IsRestoreTreeAnyItemIsCheckedEvent += new RestoreGridViewModel.IsRestoreTreeAnyItemIsChecked(UpdateRestoreTreeCheckedStates);
                    RestoreExpressTreeVM.NoItemsWatermarkText = LocalizationUtility.GetLocalizationString("LBL_NOITEM");
                }
                if (RestoreWimlibLocalTreeVM == null)
                {
                    RestoreWimlibLocalTreeVM = new RestoreGridViewModel(AuthListType.LocalTreeview, uiContext);
                    RestoreWimlibLocalTreeVM.IsRestoreTreeAnyItemIsCheckedEvent += new RestoreGridViewModel.IsRestoreTreeAnyItemIsChecked(UpdateRestoreTreeCheckedStates);
                    RestoreWimlibLocalTreeVM.NoItemsWatermarkText = LocalizationUtility.GetLocalizationString("LBL_NOITEM");
                }

                // Makes the visible panel match the initial online restoreType.
                this.ShowOnlineTreeVisible();

                this.RestoreTypeServiceEventsRegister();
                this.SearchHeaderEventsRegister();
                // Registers this instance with the service so other components can reach it
                // through RestoreVM. A later construction would overwrite the reference.
                RestoreViewModelService.Instance.RestoreVM = this;
                IsSearchTextBoxVisible = true;
                IsRestoreOptionEnabled = true;
                IsFileBrowserButtonEnabled = true;
                DeviceRegistration.BucketCreationCompleted += new ShowPvtEncViewHandler(this.DeviceRegistration_BucketCreationComleted);
                RestoreViewModelService.Instance.IsAnyItemCheckedEventRaised += new RestoreViewModelService.IsAnyItemChecked(Instance_IsAnyItemCheckedEventRaised);
                RestoreViewModelService.Instance.SearchDeleteContext += new RestoreViewModelService.SearchDeleteFromContextMenu(SearchResultHeaderVM_DeleteEventContext);
                ViewModelService.Instance.RestoreTabOnFocus += new ViewModelService.RestoreTabOnFocusHandler(Instance_RestoreTabOnFocus);
                // Always executable. The button passes false as the second argument, while the
                // drag-drop path calls a three-argument form with IsDragDropRestore set to true.
                this.RestoreNowCommand = new RelayCommand(o => { this.RestoreNowButtonCommandExecute(o, false); }, x => true);
                this.onHelpRestoreCommand = new RelayCommand(onHelpRestoreCommandExecute);
                this.SelectRestoreLocationCommand = new RelayCommand(SelectRestoreLocationCommandExecute);
                this.LocalRestoreOptionSelectionCommand = new RelayCommand(this.RestoreOptionsSelectionHandler);
                RestoreViewModelService.Instance.HideLHSGrid += new RestoreViewModelService.HideLHSGridHandler(Instance_HideLHSGrid);
                RestoreViewModelService.Instance.ShowProgressMainGrid += new RestoreViewModelService.ShowProgressMainGridHandler(Instance_ShowProgressMainGrid);
                RestoreViewModelService.Instance.BackButtonClickEvent += new RestoreViewModelService.BackButtonHandler(Instance_BackButtonClickEvent);
                RestoreViewModelService.Instance.LocalRestoreMachineSelectionChangedEvent += new RestoreViewModelService.LocalRestoreMachineSelectionChangedHandler(Instance_LocalRestoreMachineSelectionChangedEvent);
                RestoreViewModelService.Instance.ExpandProgress += new RestoreViewModelService.RaiseExpandProgressHandler(this.Instance_ExpandProgress);
                RestoreViewModelService.Instance.GetTreeItemsCountEvent += new RestoreViewModelService.GetTreeItemsCountHandler(GetTreeItemsCountListener);
                this.IsRestoreButtonEnabled = false;
                this.SetRestoreLocationVisibility();
                // Fills DriveComboBox. The selected-drive check states for express and local are
                // refreshed only when at least one drive was found; with zero drives they are left
                // untouched.
                this.AddDrivesToCmbbox(false);
                if (DriveComboBox.Count > 0)
                {
                    UpdateExpressSelectedDriveForCheckState();
                    UpdateLocalSelectedDriveForCheckState();
                }
                TCPWork();
                // The watcher raises StartDragDropRestore with the drop target path and the
                // dragged item, handled by DragDropDriveWatcher_StartDragDropRestore.
                DragDropDriveWatcher = new Utility.WatcherSystem();
                DragDropDriveWatcher.StartDragDropRestore += new Utility.WatcherSystem.RestoreStart(DragDropDriveWatcher_StartDragDropRestore);
                // One false entry for every BackupSetType value, so a lookup by any enum value
                // finds a key.
                foreach (BackupSetType bType in Enum.GetValues(typeof(BackupSetType)))
                {
                    this.LocalRestoreOptonsVisibiltyDictionary.Add(bType, false);
                }
                ViewModelService.Instance.LocalRestoreOptionsVisibilityHandlerEvent += new ViewModelService.LocalRestoreOptionsVisibilityHandler(LocalRestoreOptionsVisibilityHandlerEvent);
                // Express options start visible; the account event handled below can hide them.
                IsExpressOptionVisible = true;
                ViewModelService.Instance.UpdateVisibilityForRalvabexAccountEvent += new ViewModelService.UpdateVisibilityForRalvabexAccount(Instance_UpdateVisibilityForRalvabexAccountEvent);
            }
            catch (Exception ex)
            {
                this.ObjUtil.Write_UITrace("Error in RestoreViewModel.RestoreViewModel: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// A true flag hides the express option and false shows it.
        /// </summary>
        private void Instance_UpdateVisibilityForRalvabexAccountEvent(bool isRalvabex)
        {
            this.IsExpressOptionVisible = !isRalvabex;
        }
        private void Instance_ExpandProgress(bool expand)
        {
            this.IsProgressExpandGridVisible = expand;
        }

       
        /// <summary>
        /// Encodes the dropped item as a colon-joined string whose layout depends on restoreType.
        /// If dragItem is not a TreeDetails, the as cast yields null, and the first member access
        /// throws into the catch. The exception is logged and no restore starts.
        /// </summary>
        private void DragDropDriveWatcher_StartDragDropRestore(string targetPath, object dragItem)
        {
            try
            {
                // Both values are set before the restore call and are not reset here afterwards.
                DragRestoreLocation = targetPath;
                IsDragDropRestore = true;
                TreeDetails treeDetails = dragItem as TreeDetails;
                string restoreItem = string.Empty;
                if (this.restoreType == AuthListType.WimlibLocalTreeview)
                {
                    // Wimlib local file example: FullPath "docs\a.txt", Size 10, Indexes "3" gives
                    // "docs\a.txt:10:3". Folders drop the size part.
                    restoreItem = treeDetails.ResType == TreeDetails.ResourceType.Files ? treeDetails.FullPath + ":" + treeDetails.Size + ":" + treeDetails.Indexes : treeDetails.FullPath + ":" + treeDetails.Indexes;
                }
                else if (this.restoreType == AuthListType.BackupsetOnlineTreeview || this.restoreType == AuthListType.LocalTreeview || this.restoreType == AuthListType.SnaphotTreeview || this.restoreType == AuthListType.TrashTreeview)
                {
                    if (treeDetails.ResType == TreeDetails.ResourceType.Files)
                    {
                        // Files in these tree types carry path, size, Wlib and the modified date
                        // as Unix seconds; folders send only the path.
                        long modifiedEPOch = Util.ConvertToUnixSeconds(treeDetails.ModifiedDate);
                        restoreItem = treeDetails.FullPath + ":" + treeDetails.Size + ":" +   treeDetails.Wlib + ":" + modifiedEPOch;
                    }
                    else
                    {
                        restoreItem = treeDetails.FullPath;
                    }
                    
                }
                else
                {
                    // Every other restore type, the online tree included, sends only the path
                    // whatever the resource type.
                    restoreItem = treeDetails.FullPath;
                }
                this.RestoreNowButtonCommandExecute(true, IsDragDropRestore, restoreItem);
            }
            catch (Exception ex)
            {
                this.ObjUtil.Write_UITrace("Error in RestoreViewModel.DragDropDriveWatcher_StartDragDropRestore : " + ex.Message);
            }
        }

        /// <summary>
        /// Async void, so callers cannot await it; the try also covers failures after each await.
        /// Steps: block during a local backup, derive a browse root, show the dialog, validate the
        /// choice, then persist it.
        /// </summary>
        private async void SelectRestoreLocationCommandExecute(object obj)
        {
            try
            {
                // The location cannot change while a local backup is still running; a warning is
                // shown and nothing else happens.
                if (!ViewModelService.GetOperationStatus.IsLocalBackupComplete)
                {
                    BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_BKPUNDERWAY"), PopupType.Warning, WindowType.NotSpecified);
                    return;
                }
                // Uses the express drive text when the express panel is visible, otherwise the
                // local drive text.
                string restoreLocation = this.IsExpressRestoreVisible ? this.ExpressDriveSelectedItem : this.DriveSelectedItem;
                string browserPath = "";
                // UNC example: "\\server\share\dir" splits into server, share, dir, giving
                // "\\server\share". Drive example: "D" gives "D:". A UNC value with fewer than two
                // segments, or a null selection, throws into the catch.
                string[] splitStr = restoreLocation.Trim('\\').Split('\\');
                if (restoreLocation.StartsWith("\\"))
                {
                    browserPath = @"\\" + splitStr[0] + "\\" + splitStr[1];
                }
                else
                {
                    browserPath = splitStr[0] + ":";
                }
                // The folder browser opens at the root derived above.
                IDUserControlLib.TreeViewWindow folderBrowser = new IDUserControlLib.TreeViewWindow(LocalizationUtility.GetLocalizedMessage("HDR_BROWSE_RESTLOCATION"), StringResources.DefaultFolderName, false, false, false, null, IDUserControlLib.ViewModels.FolderSelection.FolderSelectionType.RestoreLocation, true, null, IDUserControlLib.ViewModels.FolderSelection.FileSelectionType.None, true, browserPath);
                folderBrowser.Owner = Window.GetWindow(obj as System.Windows.Controls.UserControl);
                folderBrowser.Owner.IsEnabled = false;
                if (folderBrowser.ShowDialog().Value)
                {
                    var drive = new DriveBrowseModel();
                    DriveDetails drvdetails = null;
                    var item = folderBrowser.CustomTree.SelectedTreeItem;
                    if (item != null)
                    {
                        // Picking the network root itself, or a node directly beneath it, is
                        // rejected with an invalid-location warning.
                        if (item.IsNetworkRoot || item.Parent.IsNetworkRoot)
                        {
                            BriveDorMessageBoxForm.Show(IDUserControlLib.ViewModels.Utility.LocalizationUtility.GetLocalizationString("MSG_POPUP_BKP_INVALID_LOCATION"), IDUserControlLib.ViewModels.MessageBoxServices.PopupType.Warning, IDUserControlLib.ViewModels.MessageBoxServices.WindowType.NotSpecified);
                            return;
                        }
                        // UNC selections become a Network drive entry whose path is the full UNC
                        // path.
                        if (item != null && item.FullPath.StartsWith(@"\\"))
                        {
                            drive.DriveName = "Network";
                            drive.DriveDetail = new DriveDetails("Network", item.FullPath, DriveConnectionType.Network);
                        }
                        else
                        {
                            // Device nodes count as Network and others as Fixed. Network ones must
                            // pass CheckForNetworkDrive, otherwise the method returns without
                            // saving.
                            drive.DriveDetail = new DriveDetails(item.Name, item.FullPath, item.NodeType == IDUserControlLib.ViewModels.FolderSelection.DirectoryNodeType.Device ? DriveConnectionType.Network : DriveConnectionType.Fixed);
                            if (drive.DriveDetail.DriveConnectionType == DriveConnectionType.Network)
                            {
                                if (!await IDUserControlLib.ViewModels.Utility.CheckMapDrive.CheckForNetworkDrive(drive.DriveDetail.Path, this.ObjUtil))
                                {
                                    return;
                                }
                            }
                        }
                        drvdetails = drive.DriveDetail;
                        if (drvdetails != null)
                        {
                            // A drive-letter path must report IsReady. The not-connected warning
                            // text depends on whether the connection type is WiFi.
                            if (!drvdetails.Path.StartsWith("\\") && !new DriveInfo(drvdetails.Path).IsReady)
                            {
                                if (drvdetails.DriveConnectionType == DriveConnectionType.WiFi)
                                {
                                    BriveDorMessageBoxForm.Show(String.Format(LocalizationUtility.GetLocalizedMessage("MSG_SELECT_WIFI_NOT_CONNECTED"), drvdetails.DisplayName), IDUserControlLib.ViewModels.MessageBoxServices.PopupType.Warning, IDUserControlLib.ViewModels.MessageBoxServices.WindowType.NotSpecified);
                                }
                                else
                                {
                                    BriveDorMessageBoxForm.Show(String.Format(LocalizationUtility.GetLocalizedMessage("MSG_SELECT_DRIVE_NOT_CONNECTED"), drvdetails.DisplayName), IDUserControlLib.ViewModels.MessageBoxServices.PopupType.Warning, IDUserControlLib.ViewModels.MessageBoxServices.WindowType.NotSpecified);
                                }
                                return;
                            }
                            else if (drvdetails.Path.StartsWith("\\") && !IDUserControlLib.ViewModels.Utility.CheckMapDrive.CheckForUNCPath(drvdetails.Path, this.ObjUtil))
                            {
                                return;
                            }
                            // Write access is tested on the portable subfolder under the chosen
                            // path, not on the path itself.
                            if (!await this.ObjUtil.ChkforWriteAccess_Folder(drvdetails.Path + "\\" + Client.Utility.UserDetails.strPortablePath + "\\", true))
                            {
                                string displayPath = string.Empty;
                                if (drvdetails.DriveConnectionType == DriveConnectionType.WiFi)
                                {
                                    displayPath = drvdetails.DisplayName;
                                }
                                else
                                {
                                    // Trims trailing backslashes and colons for the message, so
                                    // "D:\" shows as "D".
                                    displayPath = drvdetails.Path.TrimEnd('\\', ':');
                                }
                                BriveDorMessageBoxForm.Show(GetMsg(LocalizationUtility.GetLocalizedMessage("MSG_PERMISSONDENIED"),displayPath ), IDUserControlLib.ViewModels.MessageBoxServices.PopupType.Warning, IDUserControlLib.ViewModels.MessageBoxServices.WindowType.NotSpecified);
                                return;
                            }
                            // Only the two local tree types require enough disk space at the
                            // portable folder.
                            if (this.restoreType == AuthListType.LocalTreeview || this.restoreType == AuthListType.WimlibLocalTreeview)
                            {
                                if (!this.ObjUtil.CheckDiskSpace(CurrentUserData.Username, drvdetails.Path + "\\" + Client.Utility.UserDetails.strPortablePath + "\\"))
                                {
                                    string displayPath = string.Empty;
                                    if (drvdetails.DriveConnectionType == DriveConnectionType.WiFi)
                                    {
                                        displayPath = drvdetails.DisplayName;
                                    }
                                    else
                                    {
                                        displayPath = drvdetails.Path.TrimEnd('\\', ':');
                                    }
                                    BriveDorMessageBoxForm.Show(GetMsg(LocalizationUtility.GetLocalizedMessage("MSG_INSUFFICIENTSPACE"), displayPath), IDUserControlLib.ViewModels.MessageBoxServices.PopupType.Warning, IDUserControlLib.ViewModels.MessageBoxServices.WindowType.NotSpecified);
                                    return;
                                }
                            }
                            // LocalTreeview stores the Portable* profile keys and the LocalBackup
                            // device info, and updates the express drive. Every other type stores
                            // the LocalPortable* keys and LocalSync device info, and updates the
                            // local drive.
                            if (this.restoreType == AuthListType.LocalTreeview)
                            {
                                // A drive-letter location is stored as its single letter, so "D:\"
                                // is stored as "D"; any other path is stored whole. Name and type
                                // are joined by a backspace character.
                                this.ObjUtil.WriteUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\", this.IBWINIDRIVEINI, this.ELMERAIDRIVE, "PortableDrive", Util.IsDriveLocation(drvdetails.Path) ? drvdetails.Path[0].ToString() : drvdetails.Path.ToString());
                                this.ObjUtil.WriteUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\", this.IBWINIDRIVEINI, this.ELMERAIDRIVE, "PortableNameAndType", string.Format("{0}\b{1}", drvdetails.DisplayName, drvdetails.DriveConnectionType));
                                this.ObjUtil.WriteUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\", this.IBWINIDRIVEINI, this.ELMERAIDRIVE, "PortableType", drvdetails.DriveConnectionType.ToString());
                                this.ObjUtil.CreateLocalDBDeviceInfo(CurrentUserData.Username, false, BackupSetType.LocalBackup);
                                if (drvdetails.DriveConnectionType == DriveConnectionType.WiFi)
                                {
                                    this.ExpressDriveSelectedItem = drvdetails.DisplayName;
                                }
                                else
                                {
                                    this.ExpressDriveSelectedItem = drvdetails.Path.TrimEnd('\\', ':');
                                }
                                // The chosen drive is also stored in BackupViewModelService,
                                // alongside the profile keys written above.
                                BackupViewModelService.Instance.SelectedExpressDrive = drvdetails;
                            }
                            else
                            {
                                this.ObjUtil.WriteUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\", this.IBWINIDRIVEINI, this.ELMERAIDRIVE, "LocalPortableDrive", Util.IsDriveLocation(drvdetails.Path) ? drvdetails.Path[0].ToString() : drvdetails.Path.ToString());
                                this.ObjUtil.WriteUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\", this.IBWINIDRIVEINI, this.ELMERAIDRIVE, "LocalPortableNameAndType", string.Format("{0}\b{1}", drvdetails.DisplayName, drvdetails.DriveConnectionType));
                                this.ObjUtil.WriteUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\", this.IBWINIDRIVEINI, this.ELMERAIDRIVE, "LocalPortableType", drvdetails.DriveConnectionType.ToString());
                                this.ObjUtil.CreateLocalDBDeviceInfo(CurrentUserData.Username, false, BackupSetType.LocalSync);
                                if (drvdetails.DriveConnectionType == DriveConnectionType.WiFi)
                                {
                                    this.DriveSelectedItem = drvdetails.DisplayName;
                                }
                                else
                                {
                                    this.DriveSelectedItem = drvdetails.Path.TrimEnd('\\', ':');
                                }
                                BackupViewModelService.Instance.SelectedLocalDrive = drvdetails;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                this.ObjUtil.Write_UITrace("Error in RestoreViewModel.SelectRestoreLocationCommandExecute: " + ex.Message);
            }
        }

        #endregion Constructor
        #region Visibility Methods
        /// <summary>
        /// Only the online panel forces the original-location checkbox visible and sets the shared
        /// online-checked flag to true.
        /// </summary>
        private void ShowOnlineTreeVisible()
        {
            this.IsRestoreOnlineVisible = true;
            this.IsRestoreLocalVisible = false;
            this.IsRestoreSnapTrashVisible = false;
            this.IsOriginalLocationCheckBoxVisible = true;
            ViewModelService.Instance.IsRestoreOnlineChecked = true;
        }

        /// <summary>
        /// Clears the shared online-checked flag but leaves the original-location checkbox
        /// visibility unchanged.
        /// </summary>
        private void ShowLocalTreeVisible()
        {
            this.IsRestoreOnlineVisible = false;
            this.IsRestoreLocalVisible = true;
            this.IsRestoreSnapTrashVisible = false;
            ViewModelService.Instance.IsRestoreOnlineChecked = false;
        }

        /// <summary>
        /// Unlike the other two helpers, this one leaves
        /// ViewModelService.Instance.IsRestoreOnlineChecked unchanged.
        /// </summary>
        private void ShowTrashSnapshotTreeVisible()
        {
            this.IsRestoreOnlineVisible = false;
            this.IsRestoreLocalVisible = false;
            this.IsRestoreSnapTrashVisible = true;
        }
        #endregion Visibility Methods
    }
}
