/*
 * Switches the restore screen between the online, local and express restore tabs and the trash
 * view. Instance_TabSelectedStatusReceived first resets the visibility and enable flags shared by
 * all tabs. It then either sets up the online tree and reloads its device list, or finds the local
 * and express backup drives, checks that they can be reached and loads their data.
 * Instance_TrashViewOpened sets the trash button label from per-user profile values, then either
 * puts the normal tabs back through Instance_TabSelectedStatusReceived or hides them and loads the
 * trash tree or list. State is shared through this view model's properties and the
 * ViewModelService, RestoreViewModelService and ShellViewModel singletons. Both handlers are async
 * void and catch every exception themselves, so callers cannot await them or see failures.
 */
using BriveDor.ViewModels.BaseViewModels;
using BriveDor.ViewModels.EVSOperations;
using BriveDor.ViewModels.Utility;
using BriveDor.ViewModels.ViewModelServices;
using IDUserControlLib.ViewModels.MessageBoxServices;
using IDUserControlLib.ViewModels.Utility;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using UtilDedup = GarviNix.Utility.UtilDedup;
using Util = GarviNix.Utility.Util;
using Client.Utility;

namespace BriveDor.ViewModels.Restore
{
    public partial class RestoreViewModel : BaseViewModel
    {
        /// <summary>
        /// Handles a tab change. isOnlineRestore picks the online branch or the local/express
        /// branch. isTabSelection false means the change did not come from the tabs themselves:
        /// search is cleared and the online device list is always fetched again.
        /// </summary>
        public async void Instance_TabSelectedStatusReceived(bool isTabSelection, bool isOnlineRestore)
        {
            try
            {
                // When none of the three restore tabs is visible, a default tab is chosen before
                // any flags are set.
                if (!IsOnlineRestoreVisible && !IsLocalRestoreVisible && !IsExpressRestoreVisible)
                {
                    SetDefaultRestoreTab();
                }

                IsRestoreSelectionVisible = true;
                IsSearchTextBoxVisible = true;
                SearchResultHeaderVM.IsVisible = false;
                RestoreCommonHeaderVM.IsCommonHeaderVisible = true;
                // Restore options stay disabled while a restore's progress grid is showing.
                IsRestoreOptionEnabled = !IsProgressGridVisible;
                IsOriginalLocationCheckBoxVisible = true;
                IsOnlineRestoreRadioButtonEnabled = true;
                IsLocalRestoreRadioButtonEnabled = true;
                IsExpressRestoreRadioButtonEnabled = true;
                // The shared tree-loading flag is cleared here only on non-dedup servers; on dedup
                // servers it is left as it was.
                if (!UtilDedup.Instance.IsDedupServer)
                {
                    ViewModelService.Instance.IsTreeLoading = false;
                }

                // An open version view is closed so it does not stay on screen over the newly
                // selected tab.
                if (RestoreCommonGrid.IsVersionUIVisible)
                {
                    RestoreCommonGrid.CloseVersionViewCOmmand.Execute(null);
                }

                // Only non-tab callers reset search; a plain tab click keeps the current keyword
                // and search visibility.
                if (!isTabSelection)
                {
                    ViewModelService.Instance.IsSearchVisible = false;
                    ShellViewModel.Instance().SearchKeyWord = string.Empty;
                }

                // Online branch: sets up the online tree, points every auth-list consumer at
                // OnlineTreeview and then reloads the device list or refreshes the tree state.
                if (isOnlineRestore)
                {
                    ShellViewModel.Instance().SearchDefaultText = LocalizationUtility.GetLocalizedMessage("LBL_MAINUI_SEARCHACCOUNT");

                    RestoreOnlineTreeVM.IsSearchGridEnabled = false;
                    IsRestoreOnlineVisible = true;
                    if (!ViewModelService.Instance.IsRestoreInProgress)
                    {
                        IsRtoEnabled = true;
                    }

                    ShowOnlineTreeVisible();
                    // Runs after ShowOnlineTreeVisible has changed the tree visibility flags.
                    SetDefaultRestoreTab();
                    // The auth list type is set on the service, the common grid, the local
                    // restoreType field and the tree VM. All four need to agree for the online
                    // tree to be the active list.
                    ViewModelService.Instance.authlistType = AuthListType.OnlineTreeview;
                    SetOnlineHeaderVisibity();
                    RestoreCommonGrid.SetAuthListType(AuthListType.OnlineTreeview);
                    restoreType = AuthListType.OnlineTreeview;
                    RestoreOnlineTreeVM.AssignTreeviewType(restoreType);
                    SetRestoreLocation();
                    RestoreTrashButtonsVisible = false;
                    RestoreCommonHeaderVM.IsOnlineRestore = true;
                    RestoreCommonHeaderVM.IsLocalRestore = false;
                    // Loading is turned on here and again below. Only the else branch further down
                    // can switch it off, when no device reload is started.
                    RestoreOnlineTreeVM.IsTreeLoading = true;
                    RestoreOnlineTreeVM.SearchResultList?.Clear();
                    RestoreOnlineTreeVM.SelectedItemsList?.Clear();

                    if (IsRestoreToOrigChecked)
                    {
                        IsRestoreLocationSettingsVisible = false;
                    }

                    if (!IsProgressGridVisible)
                    {
                        IsRestoreButtonGridVisible = true;
                    }

                    // The header flags are set to match the actual tab visibility, which replaces
                    // the fixed values set a few lines above.
                    RestoreCommonHeaderVM.IsOnlineRestore = IsOnlineRestoreVisible;
                    RestoreCommonHeaderVM.IsLocalRestore = IsLocalRestoreVisible;
                    RestoreCommonHeaderVM.IsExpressRestore = IsExpressRestoreVisible;
                    RestoreOnlineTreeVM.IsTreeLoading = true;
                    // Restore is enabled only when at least one node in the online tree is
                    // checked. With zero checked nodes, both the button and IsAnyItemChecked are
                    // false.
                    if (RestoreOnlineTreeVM._treeList.CheckedNodes.Count > 0)
                    {
                        IsRestoreButtonEnabled = true;
                        IsAnyItemChecked = true;
                    }
                    else
                    {
                        IsRestoreButtonEnabled = false;
                        IsAnyItemChecked = false;
                    }

                    if (!IsProgressGridVisible)
                    {
                        IsRestoreButtonGridVisible = true;
                    }

                    // The device list is fetched again in three cases: when not called from a tab
                    // click, on a dedup server with no machine selected, or after a
                    // move-to-original. The move-to-original flag is cleared after the fetch, so
                    // it causes only one reload.
                    if (!isTabSelection || (RestoreCommonHeaderVM.SelectedMachine == null && UtilDedup.Instance.IsDedupServer) || RestoreTrashHeaderVM.IsMoveToOriginalExecuted)
                    {
                        await RestoreCommonHeaderVM.GetDeviceList(AuthListType.OnlineTreeview);
                        if (RestoreTrashHeaderVM.IsMoveToOriginalExecuted)
                        {
                            RestoreTrashHeaderVM.IsMoveToOriginalExecuted = false;
                        }
                    }
                    else
                    {
                        // && binds tighter than ||, so the spinner stays on when IsLoading is true
                        // and the tree holds exactly one item, or when a delete is running. For
                        // example, IsLoading false, one item and no delete gives false, so loading
                        // is turned off.
                        if (IsLoading && RestoreOnlineTreeVM._treeList.Items.Count == 1 || ViewModelService.Instance.IsRestoreDeleteInProgress)//base.IsLoading
                        {
                            RestoreOnlineTreeVM.IsTreeLoading = true;
                        }
                        else
                        {
                            RestoreOnlineTreeVM.IsTreeLoading = false;
                        }

                        // When the online tab is visible and the tree holds exactly one item, the
                        // empty-list watermark is shown.
                        if (IsOnlineRestoreVisible && RestoreOnlineTreeVM._treeList.Items.Count == 1)
                        {
                            RestoreOnlineTreeVM.IsWaterMarkVisible = true;
                        }
                    }
                }
                else
                {
                    // Local/express branch. Search grids for both trees are disabled and the busy
                    // indicator is shown while drives are found and data is loaded.
                    SetRestoreLocation();
                    RestoreExpressTreeVM.IsSearchGridEnabled = false;
                    RestoreWimlibLocalTreeVM.IsSearchGridEnabled = false;
                    BusyIndicatorVisibility = true;
                    ShowLocalTreeVisible();
                    RestoreCommonHeaderVM.IsOnlineRestore = IsOnlineRestoreVisible;
                    RestoreCommonHeaderVM.IsLocalRestore = IsLocalRestoreVisible;
                    RestoreCommonHeaderVM.IsExpressRestore = IsExpressRestoreVisible;
                    RestoreCommonHeaderVM.IsAnyItemChecked = false;
                    RestoreCommonGrid.IsVersionUIVisible = false;

                    RestoreTrashButtonsVisible = false;
                    if (!IsProgressGridVisible)
                    {
                        IsRestoreButtonGridVisible = true;
                    }

                    // A trash header or snapshot view left over from an earlier view is hidden and
                    // replaced by the common header.
                    if (RestoreTrashHeaderVM.IsTrashHeaderVisible)
                    {
                        RestoreTrashHeaderVM.IsTrashHeaderVisible = false;
                        RestoreCommonHeaderVM.IsCommonHeaderVisible = true;
                    }

                    if (RestoreSnapShotHeaderVM.IsSnapshotViewVisible)
                    {
                        RestoreSnapShotHeaderVM.IsSnapshotViewVisible = false;
                        RestoreCommonHeaderVM.IsCommonHeaderVisible = true;
                    }

                    ShellViewModel.Instance().SearchDefaultText = LocalizationUtility.GetLocalizedMessage("LBL_MAINUI_SEARCHPORTABLE");
                    if (!IsProgressGridVisible)
                    {
                        IsRestoreButtonGridVisible = true;
                    }

                    // The local tree is set up only when the local tab is visible and the restore
                    // is not being managed remotely.
                    if (IsLocalRestoreVisible && !ViewModelService.Instance.IsRemoteManageRestore)
                    {
                        RestoreWimlibLocalTreeVM.IsTreeLoading = true;
                        IsOriginalLocationCheckBoxVisible = false;
                        SetRestoreLocationVisibility();
                        ViewModelService.Instance.authlistType = AuthListType.WimlibLocalTreeview;
                        RestoreCommonGrid.SetAuthListType(AuthListType.WimlibLocalTreeview);
                        RestoreViewModelService.Instance.RestoreVM.RestoreCommonHeaderVM.SetRestoreType(AuthListType.WimlibLocalTreeview);
                        restoreType = AuthListType.WimlibLocalTreeview;
                        RestoreWimlibLocalTreeVM.AssignTreeviewType(restoreType);
                        RestoreWimlibLocalTreeVM.RestoreType = restoreType;
                        RestoreWimlibLocalTreeVM.SetDefaultProperties(RestoreCommonHeaderVM.SelectedMachine, string.Empty);
                        RestoreWimlibLocalTreeVM.SearchResultList?.Clear();
                        RestoreWimlibLocalTreeVM.SelectedItemsList?.Clear();
                        var isLocationAccessable = true;
                        var isReconnected = false;
                        // The local drive is resolved again on a tab click, when no drive is
                        // chosen yet, or when the chosen drive differs from the service's
                        // LocalBackupDestination.
                        if (isTabSelection || string.IsNullOrEmpty(DriveSelectedItem) || DriveSelectedItem != ViewModelService.Instance.LocalBackupDestination)
                        {
                            // With no destination stored in the service, the drive comes from the
                            // LocalPortableDrive profile entry, or else from the system drive
                            // letter. For example, if SystemDirectory is C:\Windows\system32,
                            // Substring(0, 2) gives "C:" and TrimEnd gives "C". isReconnected
                            // marks that the drive was resolved this way.
                            if (string.IsNullOrEmpty(ViewModelService.Instance.LocalBackupDestination))
                            {
                                string LocalPortablePath = string.Empty;
                                ObjUtil.ReadUserProfile(UserDetails.GetUserDetailsObj().sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LocalPortableDrive", ref LocalPortablePath);
                                if (string.IsNullOrEmpty(LocalPortablePath))
                                {
                                    LocalPortablePath = Environment.SystemDirectory.Substring(0, 2).TrimEnd('\\', ':');
                                }

                                DriveSelectedItem = LocalPortablePath;
                                ViewModelService.Instance.LocalBackupDestination = DriveSelectedItem;
                                isReconnected = true;
                            }
                            else if (DriveSelectedItem != ViewModelService.Instance.LocalBackupDestination)
                            {
                                // The service's destination is treated as authoritative, so the
                                // view's selection is synced to it.
                                DriveSelectedItem = ViewModelService.Instance.LocalBackupDestination;
                            }
                        }

                        // When the drive cannot be reached, the tree and both WIM version lists
                        // are emptied and the watermark replaces the loading state.
                        if (!await ObjUtil.IsLocationAccessible(DriveSelectedItem))
                        {
                            isLocationAccessable = false;
                            RestoreWimlibLocalTreeVM._treeList.ClearItems();
                            RestoreViewModelService.Instance.WimVersions.Clear();
                            RestoreViewModelService.Instance.WimlibVersionList.Clear();
                            RestoreWimlibLocalTreeVM.IsTreeLoading = false;
                            RestoreWimlibLocalTreeVM.IsWaterMarkVisible = true;
                        }

                        if (isLocationAccessable)
                        {
                            ChangeLocalDataForSelectedDrive();
                        }
                        else
                        {
                            // The not-connected message appears only for a drive just read from
                            // the profile or fallback. An unreachable drive the user had already
                            // selected fails without a popup.
                            if (isReconnected)
                            {
                                BriveDorMessageBoxForm.Show(string.Format(LocalizationUtility.GetLocalizedMessage("MSG_SELECT_DRIVE_NOT_CONNECTED"), DriveSelectedItem), PopupType.Information);
                            }
                        }

                        // The local restore button depends only on checked nodes in the local
                        // tree.
                        if (RestoreWimlibLocalTreeVM._treeList.CheckedNodes.Count > 0)
                        {
                            IsRestoreButtonEnabled = true;
                            IsAnyItemChecked = true;
                        }
                        else
                        {
                            IsRestoreButtonEnabled = false;
                            IsAnyItemChecked = false;
                        }
                    }

                    // The express block is checked separately from the local block. If both
                    // visibility flags were true, its auth list type and restoreType would be the
                    // ones left in place.
                    if (IsExpressRestoreVisible)
                    {
                        RestoreExpressTreeVM.IsTreeLoading = true;
                        ViewModelService.Instance.authlistType = AuthListType.LocalTreeview;
                        RestoreCommonGrid.SetAuthListType(AuthListType.LocalTreeview);
                        RestoreViewModelService.Instance.RestoreVM.RestoreCommonHeaderVM.SetRestoreType(AuthListType.LocalTreeview);
                        restoreType = AuthListType.LocalTreeview;
                        if (!ViewModelService.Instance.IsRestoreInProgress)
                        {
                            IsRtoEnabled = true;
                        }
                        RestoreExpressTreeVM.AssignTreeviewType(restoreType);
                        RestoreExpressTreeVM.RestoreType = restoreType;
                        RestoreExpressTreeVM.SetDefaultProperties(RestoreCommonHeaderVM.SelectedMachine, string.Empty);
                        RestoreExpressTreeVM.SearchResultList?.Clear();
                        RestoreExpressTreeVM.SelectedItemsList?.Clear();

                        if (IsRestoreToOrigChecked)
                        {
                            IsRestoreLocationSettingsVisible = false;
                        }

                        bool isLocationAccessibe = true;
                        bool isExpressLocReconnected = false;
                        // Resolves the express drive the same way as the local drive, but uses the
                        // PortableDrive profile key and ExpressBackupDestination.
                        if (isTabSelection || string.IsNullOrEmpty(ExpressDriveSelectedItem) || ExpressDriveSelectedItem != ViewModelService.Instance.ExpressBackupDestination)
                        {
                            if (string.IsNullOrEmpty(ViewModelService.Instance.ExpressBackupDestination))
                            {
                                string ExpressPortablePath = string.Empty;
                                ObjUtil.ReadUserProfile(UserDetails.GetUserDetailsObj().sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PortableDrive", ref ExpressPortablePath);
                                if (string.IsNullOrEmpty(ExpressPortablePath))
                                {
                                    ExpressPortablePath = Environment.SystemDirectory.Substring(0, 2).TrimEnd('\\', ':');
                                }

                                ExpressDriveSelectedItem = ExpressPortablePath;
                                ViewModelService.Instance.ExpressBackupDestination = ExpressDriveSelectedItem;
                                isExpressLocReconnected = true;
                            }
                            else if (ExpressDriveSelectedItem != ViewModelService.Instance.ExpressBackupDestination)
                            {
                                ExpressDriveSelectedItem = ViewModelService.Instance.ExpressBackupDestination;
                            }
                        }

                        // An unreachable express drive empties the tree and shows the watermark.
                        // Unlike the local path, no version lists are cleared here.
                        if (!await ObjUtil.IsLocationAccessible(ExpressDriveSelectedItem))
                        {
                            isLocationAccessibe = false;
                            RestoreExpressTreeVM._treeList.ClearItems();
                            RestoreExpressTreeVM.IsTreeLoading = false;
                            RestoreExpressTreeVM.IsWaterMarkVisible = true;
                        }

                        if (isLocationAccessibe)
                        {
                            // The device list is fetched only after the drive has been confirmed
                            // reachable.
                            await RestoreCommonHeaderVM.GetDeviceList(AuthListType.LocalTreeview);
                        }
                        else
                        {
                            if (isExpressLocReconnected)
                            {
                                BriveDorMessageBoxForm.Show(string.Format(LocalizationUtility.GetLocalizedMessage("MSG_SELECT_DRIVE_NOT_CONNECTED"), ExpressDriveSelectedItem), PopupType.Information);
                            }
                        }
                        // Restore is also enabled when the first root node's IsChecked is anything
                        // other than false, even if no node is counted in CheckedNodes.
                        if (RestoreExpressTreeVM._treeList.CheckedNodes.Count > 0 || RestoreExpressTreeVM._treeList.Nodes[0].IsChecked != false)
                        {
                            IsRestoreButtonEnabled = true;
                            IsAnyItemChecked = true;
                        }
                        else
                        {
                            IsRestoreButtonEnabled = false;
                            IsAnyItemChecked = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is logged. Flags already changed before the failure
                // stay as they were, and callers get no error.
                ObjUtil.Write_UITrace("Error in RestoreViewModel.Instance_TabSelectedStatusReceived: " + ex.Message.ToString());
            }
        }

        #region TrashViewOpened

        /// <summary>
        /// Toggles the trash view. When ViewModelService reports trash as not visible, the normal
        /// restore UI is put back. Otherwise the restore tabs are hidden and the trash items are
        /// loaded into a tree or a flat list.
        /// </summary>
        public async void Instance_TrashViewOpened()
        {
            try
            {
                // Reads IsDedupServer from the per-user server INI. The value "1" selects the
                // empty-trash label.
                string bAcc = string.Empty;
                ObjUtil.ReadUserProfile(Util.GetLocalPath() + IBCOMMON + "\\" + CurrentUserData.Username + "\\", IBWINSERVERINI, ELMERAIDRIVE, "IsDedupServer", ref bAcc);
                if (bAcc == "1")
                {
                    ButtonContentForDedupNonDedup = LocalizationUtility.GetLocalizationString("BTN_EMPTY_TRASH");
                }
                else
                {
                    // For non-dedup servers, an IsOptimizedDB value of "1" also gives empty-trash;
                    // any other value, including empty, gives delete-permanently.
                    string isOptimized = string.Empty;
                    ObjUtil.ReadUserProfile(Util.GetLocalPath() + IBCOMMON + "\\" + CurrentUserData.Username + "\\", IBWINSERVERINI, ELMERAIDRIVE, "IsOptimizedDB", ref isOptimized);
                    ButtonContentForDedupNonDedup = isOptimized == "1" ? LocalizationUtility.GetLocalizationString("BTN_EMPTY_TRASH") : LocalizationUtility.GetLocalizationString("BTN_DELETE_PERMANENTLY");
                }

                // Sets the retrieving-data message for the grid before any branch starts loading.
                RestoreCommonGrid.RestoreMessageInfo = LocalizationUtility.GetLocalizedMessage("MSG_RETRVNG_DATA");
                SearchResultHeaderVM.IsVisible = false;
                // Trash is not visible, so the view is leaving trash: radio buttons, tree
                // context-menu items and the common header are restored, and the checked state is
                // reset.
                if (!ViewModelService.Instance.IsTrashVisible)
                {
                    IsOnlineRestoreRadioButtonEnabled = true;
                    IsLocalRestoreRadioButtonEnabled = true;
                    IsExpressRestoreRadioButtonEnabled = true;
                    RestoreTreeVM.NoItemsWatermarkText = LocalizationUtility.GetLocalizationString("LBL_NOITEM");
                    IsSearchTextBoxVisible = true;
                    RestoreCommonHeaderVM.IsCommonHeaderVisible = true;
                    RestoreTrashHeaderVM.IsTrashHeaderVisible = false;
                    RestoreTrashHeaderVM.IsNonDedupNonOptimisedDB = false;
                    IsOriginalLocationCheckBoxVisible = true;
                    RestoreCommonGrid.SetAuthListType(AuthListType.OnlineTreeview);
                    RestoreTreeVM.IsPreviousVersionCMVisible = true;
                    RestoreTreeVM.IsShareCMVisible = true;
                    RestoreTreeVM.IsFolderSizeCMVisible = true;
                    RestoreTrashButtonsVisible = false;
                    RestoreTreeVM.NonDedupTrashGridVisible = false;
                    ViewModelServices.RestoreViewModelService.Instance.SetItemChecked(false);

                    if (!UtilDedup.Instance.IsDedupServer)
                    {
                        ViewModelService.Instance.IsTreeLoading = false;
                    }
                    // Passes IsOnlineRestore as isTabSelection and always true as isOnlineRestore,
                    // so this always re-enters the online branch. The call is not awaited and
                    // returns at the handler's first await.
                    Instance_TabSelectedStatusReceived(RestoreCommonHeaderVM.IsOnlineRestore, true);
                }
                else
                {
                    // Trash is visible: tab radio buttons and restore panels are turned off so
                    // only the trash view and its buttons stay active.
                    IsOnlineRestoreRadioButtonEnabled = false;
                    IsLocalRestoreRadioButtonEnabled = false;
                    IsExpressRestoreRadioButtonEnabled = false;
                    RestoreTreeVM.NoItemsWatermarkText = LocalizationUtility.GetLocalizedMessage("MSG_NO_ITEMS");
                    IsRestoreOnlineVisible = false;
                    IsRestoreOnlineVisible = false;
                    IsRestoreLocalVisible = false;
                    IsRestoreSnapTrashVisible = true;
                    RestoreTrashButtonsVisible = true;
                    IsLoading = false;//Base.IsLoading
                    IsSearchTextBoxVisible = false;
                    RestoreCommonGrid.IsVersionUIVisible = false;

                    // Trash becomes the active auth list. The tree-loading flag is set, old tree
                    // items and pending auth-list tasks are cleared, and the checked state is
                    // reset before new trash data is loaded.
                    ViewModelService.Instance.authlistType = AuthListType.TrashTreeview;
                    ViewModelService.Instance.IsTreeLoading = true;
                    if (RestoreTreeVM != null)
                    {
                        RestoreTreeVM._treeList.ClearItems();
                    }

                    RestoreTreeVM.ClearAuthListTasks();
                    IsRestoreSelectionVisible = false;
                    RestoreCommonHeaderVM.IsCommonHeaderVisible = false;
                    RestoreTrashHeaderVM.IsTrashHeaderVisible = true;
                    IsOriginalLocationCheckBoxVisible = false;
                    restoreType = AuthListType.TrashTreeview;
                    RestoreCommonGrid.SetAuthListType(AuthListType.TrashTreeview);
                    ViewModelServices.RestoreViewModelService.Instance.SetItemChecked(false);

                    // Dedup servers and optimized databases show trash in the tree view. Any other
                    // case uses the flat non-dedup list, backed by a fresh empty collection. This
                    // check uses UtilDedup and ObjUtil.IsOptimizedDB rather than the INI strings
                    // read above.
                    if (UtilDedup.Instance.IsDedupServer || ObjUtil.IsOptimizedDB(CurrentUserData.Username))
                    {
                        RestoreTreeVM.NonDedupTrashGridVisible = false;
                        AssignTreeViewForOptimizedDB();
                    }
                    else
                    {
                        RestoreTreeVM.NonDedupTrashItems = new ObservableCollection<NonDedupFileInfo>();
                        RestoreTreeVM.NonDedupTrashGridVisible = true;
                        RestoreTreeVM.IsNondedupTrashViewEnabled = true;
                        AssignListViewForNonDedupTrash();
                    }
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in RestoreViewModel.Instance_TrashViewOpened: " + ex.Message.ToString());
            }
        }
        #endregion
    }
}
