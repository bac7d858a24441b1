/*
 * Handles the end of a restore and the setup that follows a successful login. When a restore
 * result arrives, RestoreCompletedMessageReceived resets progress and buttons, then passes non-VM
 * results to OnRestoreCompleted, which shows the summary popup and can open the restored folder.
 * It then clears search state and reacts to known failure texts by logging off or asking for the
 * private key. Instance_LoginStatusReceived resets the child header, tree and grid view models and
 * attaches the tree handlers from TreeCommonEventsRegister. The load-completed handler then
 * enables or disables the root node and trash buttons according to the current restoreType, with
 * much state shared through singletons such as ViewModelService and RestoreViewModelService.
 */
using GarviNix;
using GarviNix.Log;
using GarviNix.TCP;
using GarviNix.Utility;
using BriveDor.ViewModels.BaseViewModels;
using BriveDor.ViewModels.EVSOperations;
using BriveDor.ViewModels.LoginProcess;
using BriveDor.ViewModels.ServerBackup;
using BriveDor.ViewModels.ServerBackup.Hyperv;
using BriveDor.ViewModels.ServerBackup.VMWare;
using BriveDor.ViewModels.Utility;
using BriveDor.ViewModels.ViewModelServices;
using IDUserControlLib.ViewModels.Commands;
using IDUserControlLib.ViewModels.MessageBoxServices;
using IDUserControlLib.ViewModels.Utility;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Management;
using System.Runtime.CompilerServices;
using System.Windows;
using TreeControls.Tree;
using Application = System.Windows.Application;

namespace BriveDor.ViewModels.Restore
{
    public partial class RestoreViewModel : BaseViewModel
    {
        #region Event Handler

        /// <summary>
        /// Event is fired to handle the completion of restore operation.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">BackupRestoreResult instance.</param>
        private void RestoreCompletedMessageReceived(Object sender, BackupRestoreResult e)
        {
            // Every step runs inside one try block, so an exception stops all steps after it
            // (including the failure handling at the end); it is only written to the UI trace.
            try
            {
                // Clears the profile marker for a running restore and flags the activity log for
                // an update, so the activity tab can drop the finished restore's log data.
                ViewModelService.Instance.Restrunningforprofile = string.Empty;
                ViewModelService.Instance.IsActivityLogUpdateRequested = true;//This is added to enable clearing log data on activity tab when restore completed
                #region[Reset Restore VM properties]
                IsProgressGridVisible = false;
                RestoreProgressViewModel.Instance.ProgressValue = 0;
                RestoreProgressViewModel.Instance.ProgressPercentage = "0%";

                IsRestoreButtonGridVisible = true;
                // The restore option is only re-enabled when neither search results nor the
                // version view is showing. For example, with the search header visible and the
                // version UI hidden, (!true && !false) gives false.
                IsRestoreOptionEnabled = (!SearchResultHeaderVM.IsVisible && !RestoreCommonGrid.IsVersionUIVisible);

                // While search results are shown, the search list views of the online, express and
                // Wimlib local trees are re-enabled. The snapshot/trash tree's list view is not
                // touched here.
                if (SearchResultHeaderVM.IsVisible)
                {
                    RestoreViewModelService.Instance.RestoreVM.RestoreOnlineTreeVM.IsSearchListViewEnabled = true;
                    RestoreViewModelService.Instance.RestoreVM.RestoreExpressTreeVM.IsSearchListViewEnabled = true;
                    RestoreViewModelService.Instance.RestoreVM.RestoreWimlibLocalTreeVM.IsSearchListViewEnabled = true;
                }

                // An open version view is closed through its command, and then the tree check
                // states are reverted.
                if (RestoreCommonGrid.IsVersionUIVisible)
                {
                    RestoreCommonGrid.CloseVersionViewCOmmand.Execute(null);
                    UpdateRestoreTreeCheckedStates(true);
                }

                RestoreTrashHeaderVM.IsTrashBackButtonEnabled = true;
                IsRestoreGridEnabled = true;
                IsFileBrowserButtonEnabled = true;

                // Both the progress timer and the elapsed-time timer are stopped, so the cleared
                // progress display is not updated again.
                RestoreProgressViewModel.Instance.StopTimer();
                RestoreProgressViewModel.Instance.StopElapsedTimer();
                #endregion[Reset Restore VM properties]
                #region[Reset moss,hyperv unchecked items if they are encryted]
                // Results with OpType "VMRestore" skip OnRestoreCompleted completely. That means
                // no summary popup, and IsRestoreInProgress and IsRemoteManageRestore are not
                // reset by this handler.
                if (!e.OpType.Equals("VMRestore"))
                {
                    // Starts as a plain restore and is overwritten by the VMware check and then
                    // the Hyper-V check. If both are subscribed, HyperV wins because it is
                    // assigned last. OnRestoreCompleted tests this value with HasFlag when
                    // choosing the folder to open.
                    RestoreType subscribedRestores = RestoreType.Restore;

                    /*virtual restore can't be performed when moss or hyper-v is performing a restore 
                     * so ensuring restore type either moss or hyer-v and flag is updated  */
                    if (VMWareViewModel.Instance.VMwareRestoreVM.isVMWareRestoreProgressSubScribed)
                    {
                        // Turns off the VMware progress controls that were showing this restore
                        // before the summary is handled.
                        VMWareViewModel.Instance.VMwareRestoreVM.DisableVmwareProgressControls();
                        subscribedRestores = RestoreType.VMware;
                    }
                    if (HyperVControlViewModel.Instance.HyperVRestoreVM.IsHyperVRestoreProgressSubScribed)
                    {
                        HyperVControlViewModel.Instance.HyperVRestoreVM.DisableHyperVProgressControls();
                        subscribedRestores = RestoreType.HyperV;
                    }

                    // Runs before the drag-drop fields are cleared further down, because it reads
                    // IsDragDropRestore and DragRestoreLocation to choose the folder to open.
                    OnRestoreCompleted(e, subscribedRestores);
                }

                //Revert checkbox state to initial state
                if (RestoreOnlineTreeVM._treeList.Root.IsChecked == true || RestoreWimlibLocalTreeVM._treeList.Root.IsChecked == true || RestoreExpressTreeVM._treeList.Root.IsChecked == true)
                {
                    // If the root of any of the three trees is fully checked, the check states are
                    // reverted so the user starts the next selection from scratch.
                    UpdateRestoreTreeCheckedStates(true);
                }
                #endregion[Reset moss,hyperv unchecked items if they are encryted]
                // Drag-drop state is cleared only after OnRestoreCompleted has used it, so the
                // next restore goes back to the normal RestoreLocation.
                IsDragDropRestore = false;
                DragRestoreLocation = string.Empty;
                RestoreCommonHeaderVM.IsRestoreHeaderEnabled = true;

                // Reports to the shared service that the server restore has stopped, with an empty
                // message.
                ViewModelService.Instance.ServerRestoreStartStopStatus(false, "");
                // Ends any search that is in progress on all four tree view models, not only the
                // one for the current restoreType.
                RestoreViewModelService.Instance.RestoreVM.RestoreTreeVM.IsSearchInProgress = false;
                RestoreViewModelService.Instance.RestoreVM.RestoreOnlineTreeVM.IsSearchInProgress = false;
                RestoreViewModelService.Instance.RestoreVM.RestoreWimlibLocalTreeVM.IsSearchInProgress = false;
                RestoreViewModelService.Instance.RestoreVM.RestoreExpressTreeVM.IsSearchInProgress = false;
                // When search results are visible, the saved restore set is overwritten with an
                // empty list. The file name follows restoreType: LocalTreeview uses
                // "LocalRestoreSet", WimlibLocalTreeview uses "WLocalRestoreSet", and every other
                // type uses "RestoresetData".
                if (RestoreViewModelService.Instance.RestoreVM.SearchResultHeaderVM.IsVisible)
                {
                    string setdataFileName = "RestoresetData";
                    if (restoreType == AuthListType.LocalTreeview)
                    {
                        setdataFileName = "LocalRestoreSet";
                    }
                    else if (restoreType == AuthListType.WimlibLocalTreeview)
                    {
                        setdataFileName = "WLocalRestoreSet";
                    }

                    ViewModelUtility.WriteRestoreSetData(new List<string>(), setdataFileName);
                }
                // Sets the stop button's content state back to its default of true for the next
                // restore.
                RestoreProgressViewModel.Instance.StopButtonContent = true;

                #region[Error Handling]
                // Failure texts are tested in order and the first match wins. The first test is
                // case-sensitive; the device-deleted tests lower-case the text first; the
                // cancellation test is a case-insensitive comparison of the whole string against
                // two texts.
                if (!e.Result)
                {
                    if (e.Errors.Contains("replaced by another computer"))
                    {
                        ObjUtil.Write_UITrace("Restore failed, logging off from account due to invalid device-id");
                        // An invalid device id logs the user off with reason DeleteOrAdopted and
                        // sends a remote-manage stop command for the current user and profile.
                        var objRestoreLogout = new AccountLogout();
                        objRestoreLogout.LogOffFromAccount(AccountLogout.LogOffAccountReason.DeleteOrAdopted);
                        TCPClientWrapper.Instance.SendMessage(new RemoteManageStopCommand(CurrentUserData.Username, CurrentUserData.ProfileName));
                    }
                    else if (e.Errors.ToLowerInvariant().Contains("device deleted from account") || e.Errors.ToLowerInvariant().Contains("device deleted or removed from account"))
                    {
                        ObjUtil.Write_UITrace("Restore failed and logging off from account due to the device deleted from account");
                        // Sync is stopped before logoff here, unlike the device-replaced case.
                        ViewModelService.Instance.RaiseStopSync();
                        var objRestoreLogout = new AccountLogout();
                        objRestoreLogout.LogOffFromAccount(AccountLogout.LogOffAccountReason.CloudDelete);
                        TCPClientWrapper.Instance.SendMessage(new RemoteManageStopCommand(CurrentUserData.Username, CurrentUserData.ProfileName));
                    }
                    else if (e.Errors.ToLowerInvariant() == LocalizationUtility.GetLocalizationString("EVS_LOGIN_ERR_ENC_V_FAILED"))
                    {
                        BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_PVTKEYVERIFICATIONFAILED"), PopupType.ErrorMessage, WindowType.Pop);
                        ObjUtil.Write_UITrace("Restore failed and logging off from account due to private key verification failure");
                        var objRestoreLogout = new AccountLogout();
                        objRestoreLogout.RaiseShowPvtKeyView();
                    }
                    else if (string.Compare(e.Errors, "account has been cancelled", true) == 0 || string.Compare(e.Errors, LocalizationUtility.GetLocalizationString("MSG_LOG_ACT_CANCELLED"), true) == 0)
                    {
                        var objRestoreLogout = new AccountLogout();
                        objRestoreLogout.LogOffFromAccount(AccountLogout.LogOffAccountReason.AccountCANCELLED);
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Exceptions are swallowed, so a fault in one reset step never reaches the message
                // source.
                ObjUtil.Write_UITrace("Error in RestoreViewModel.RestoreCompletedMessageReceived: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// function is to perform all task which are to be handled when restore gets completed.
        /// </summary>
        /// <param name="backupRestoreResult"></param>
        /// <param name="subscribedRestores"></param>
        private void OnRestoreCompleted(BackupRestoreResult backupRestoreResult, RestoreType subscribedRestores)
        {
            // Any exception, including one from the popup calls, is only traced;
            // IsRestoreInProgress and the profile marker then stay as they were.
            try
            {
                #region [RestoreCompleted stuff]
                ViewModelService.Instance.IsRemoteManageRestore = false;
                // The summary popup is only shown while logged in. IsRemoteManageRestore above and
                // the two resets at the end run either way.
                if (ViewModelService.Instance.LoginStatus)
                {
                    // displayBackupSummary acts as a one-shot gate: it is cleared before any work,
                    // so at most one summary popup appears per gated completion, even if reading
                    // the file fails.
                    if (backupRestoreResult.Result && displayBackupSummary)
                    {
                        displayBackupSummary = false;
                        string sumFile = "";
                        // The session summary path is built from the app path, IBCOMMON, the
                        // result's profile name, the Session\Restore folder and the result's
                        // session file name.
                        sumFile = CurrentUserData.AppPath + IBCOMMON + @"\" + backupRestoreResult.ProfileName + @"\Session\Restore\" + backupRestoreResult.SessionFile;
                        if (File.Exists(sumFile))
                        {
                            string summary = LogManager.Instance.GetLogSummarySection(sumFile);
                            // Removes square brackets and leading or trailing NUL characters from
                            // the summary section. For example, "[Files restored: 5]\0" becomes
                            // "Files restored: 5". An empty result shows no popup.
                            summary = summary.Replace("[", string.Empty).Replace("]", string.Empty).Trim('\0');
                            if (!string.IsNullOrEmpty(summary) && backupRestoreResult.Result)
                            {
                                PopupResult poupResult = PopupResult.OK;
                                bool showLocateButton = true;

                                // For a VMware virtual-disk restore, its progress state is reset
                                // on the WPF dispatcher, and Invoke blocks until that is done.
                                // This only happens on this success path with a non-empty summary.
                                if (VMWareViewModel.Instance.VMwareRestoreVM.IsVirtualDiskRestoreSelected)
                                {
                                    Application.Current.Dispatcher.Invoke(() =>
                                    {
                                        VMWareViewModel.Instance.VMwareRestoreVM.isVMWareRestoreProgressSubScribed = false;
                                        VMWareViewModel.Instance.VMwareRestoreVM.IsRestoreProgressTextVisible = false;
                                        VMWareViewModel.Instance.VMwareRestoreVM.IsVMWareRestoreInProgress = false;
                                        VMWareViewModel.Instance.VMwareRestoreVM.IsRestoreProgressTabVisible = false;
                                        if (VMWareViewModel.Instance.VMwareRestoreVM.IsSnapshotViewVisible)
                                        {
                                            VMWareViewModel.Instance.VMwareRestoreVM.IsSnapshotBackButtonEnabled = true;
                                        }
                                        VMWareViewModel.Instance.VMwareRestoreVM.VmwareRestoreProgressInstance.IsElapsedTimeVisible = false;
                                        VMWareViewModel.Instance.VMwareRestoreVM.VmwareRestoreProgressInstance.ProgressReset(true);
                                        VMWareViewModel.Instance.VMwareRestoreVM.VmwareRestoreProgressInstance.HeaderText = string.Empty;
                                        ViewModelService.Instance.ServerRestoreStartStopStatus(false, "");
                                    });
                                }
                                // Same reset for a Hyper-V virtual-disk restore, again only on the
                                // success path with a non-empty summary.
                                if (HyperVControlViewModel.Instance.HyperVRestoreVM.IsVirtualDiskRestoreSelected)
                                {
                                    Application.Current.Dispatcher.Invoke(() =>
                                    {
                                        HyperVControlViewModel.Instance.HyperVRestoreVM.IsHyperVRestoreProgressSubScribed = false;
                                        HyperVControlViewModel.Instance.HyperVRestoreVM.IsHyperVRestorePregressTextVisible = false;
                                        HyperVControlViewModel.Instance.HyperVRestoreVM.IsRestoreProgressTabVisible = false;
                                        if (HyperVControlViewModel.Instance.HyperVRestoreVM.IsSnapshotViewVisible)
                                        {
                                            HyperVControlViewModel.Instance.HyperVRestoreVM.IsSnapshotBackButtonEnabled = true;
                                        }
                                        HyperVControlViewModel.Instance.HyperVRestoreVM.HyperVRestoreProgressInstance.IsElapsedTimeVisible = false;
                                        HyperVControlViewModel.Instance.HyperVRestoreVM.HyperVRestoreProgressInstance.ProgressReset(true);
                                        HyperVControlViewModel.Instance.HyperVRestoreVM.HyperVRestoreProgressInstance.HeaderText = string.Empty;
                                        ViewModelService.Instance.ServerRestoreStartStopStatus(false, "");
                                    });
                                }

                                // When restoring to the original location, the Locate button is
                                // offered only for the Wimlib local tree. Every other restore
                                // location always offers it.
                                if (RestoreCommonGrid.IsRestoreToOrigChecked)
                                {
                                    if (restoreType == AuthListType.WimlibLocalTreeview)
                                    {
                                        // uiContext.Send runs the popup on the captured UI context
                                        // synchronously, so poupResult holds the user's choice
                                        // before the next line runs.
                                        uiContext.Send(x => poupResult = BriveDorMessageBoxForm.ShowRestoreSummary(summary, PopupType.InfoMessage, WindowType.Pop, showLocateButton, false), null);
                                    }
                                    else
                                    {
                                        uiContext.Send(x => poupResult = BriveDorMessageBoxForm.ShowRestoreSummary(summary, PopupType.InfoMessage, WindowType.Pop, false, false), null);
                                    }
                                }
                                else
                                {
                                    uiContext.Send(x => poupResult = BriveDorMessageBoxForm.ShowRestoreSummary(summary, PopupType.InfoMessage, WindowType.Pop, showLocateButton, false), null);
                                }
                                if (poupResult == PopupResult.ViewLog)
                                {
                                    // Choosing View Log only sets a shared flag that other code
                                    // reads; nothing is opened here.
                                    ViewModelService.Instance.IsViewLogClicked = true;
                                }
                                if ((poupResult == PopupResult.Locate) && showLocateButton)
                                {
                                    try
                                    {
                                        // The folder to open starts as the drag-drop target or the
                                        // chosen restore location. It is replaced by the VMware or
                                        // Hyper-V disk path when that virtual-disk restore is
                                        // selected and subscribedRestores carries the matching
                                        // flag. Hyper-V is checked last, so it wins if both match.
                                        var loc = !IsDragDropRestore ? RestoreLocation : DragRestoreLocation;
                                        if (VMWareViewModel.Instance.VMwareRestoreVM.IsVirtualDiskRestoreSelected && subscribedRestores.HasFlag(RestoreType.VMware))
                                        {
                                            loc = VMWareViewModel.Instance.VMwareRestoreVM.RestoreDiskPath;
                                        }
                                        if (HyperVControlViewModel.Instance.HyperVRestoreVM.IsVirtualDiskRestoreSelected && subscribedRestores.HasFlag(RestoreType.HyperV))
                                        {
                                            loc = HyperVControlViewModel.Instance.HyperVRestoreVM.RestoreDiskPath;
                                        }
                                        // Only an existing directory is passed to Process.Start;
                                        // an empty or missing path shows the invalid-path popup
                                        // instead.
                                        if (!string.IsNullOrEmpty(loc) && Directory.Exists(loc))
                                        {
                                            Process.Start(loc);
                                        }
                                        else
                                        {
                                            BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizationString("MSG_POPUP_RST_INVALID_PATH"), PopupType.ErrorMessage, WindowType.Pop);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        // Has its own try block, so a failure while opening the
                                        // folder does not skip the in-progress reset at the end of
                                        // the method.
                                        ObjUtil.Write_UITrace("Error in RestoreViewModel.OnRestoreCompleted" + ex.Message.ToString());
                                    }
                                }
                            }
                        }
                        displayBackupSummary = false;
                    }
                    // Failure path: shows the summary without the Locate button. It cannot run
                    // after the success branch, because both need displayBackupSummary and the
                    // success branch clears it.
                    if (!backupRestoreResult.Result && displayBackupSummary)
                    {
                        displayBackupSummary = false;
                        string sumFile = "";
                        sumFile = CurrentUserData.AppPath + IBCOMMON + @"\" + backupRestoreResult.ProfileName + @"\Session\Restore\" + backupRestoreResult.SessionFile;
                        if (File.Exists(sumFile))
                        {
                            string summary = LogManager.Instance.GetLogSummarySection(sumFile);
                            summary = summary.Replace("[", string.Empty).Replace("]", string.Empty).Trim('\0');
                            if (!string.IsNullOrEmpty(summary) && !backupRestoreResult.Result)
                            {
                                PopupResult poupResult = PopupResult.OK;
                                uiContext.Send(x => poupResult = BriveDorMessageBoxForm.ShowRestoreSummary(summary, PopupType.InfoMessage, WindowType.Pop, false, false), null);
                                if (poupResult == PopupResult.ViewLog)
                                {
                                    ViewModelService.Instance.IsViewLogClicked = true;
                                }
                            }
                        }
                        displayBackupSummary = false;
                    }
                }
                // Marks the restore as finished in the shared service whether or not a summary was
                // shown.
                ViewModelService.Instance.IsRestoreInProgress = false;
                ViewModelService.Instance.Restrunningforprofile = "";

                #endregion
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in RestoreViewModel.OnRestoreCompleted: " + ex.Message.ToString());
            }
        }
        #endregion



        #region PropertyChanged Event Handler

        /// <summary>
        /// Acts only when the login succeeded; a false status leaves the restore view model
        /// untouched.
        /// </summary>
        private void Instance_LoginStatusReceived(bool status)
        {
            if (status)
            {
                try
                {
                    IsOnlineRestoreVisible = true;
                    // Clears the selected online device id and gives the header an empty device
                    // list, so the new session's devices are loaded from scratch.
                    RestoreViewModelService.Instance.RestoreVM.RestoreCommonHeaderVM.OnlineSelectedMachineDeviceID = "";
                    new Client.Utility.GlobalOperation();
                    RestoreViewModelService.Instance.RestoreVM.IsRestoreGridEnabled = true;
                    RestoreCommonHeaderVM.RestoreDeviceList = new System.Collections.ObjectModel.ObservableCollection<ComboBoxItemDeviceID>();
                    // Each child view model is reset for its own tree type: online for the header,
                    // online tree and grid, local for the express tree, and trash for the trash
                    // header and the shared RestoreTreeVM.
                    RestoreCommonHeaderVM.ResetProperties(AuthListType.OnlineTreeview);
                    RestoreOnlineTreeVM.ResetProperties(AuthListType.OnlineTreeview);
                    RestoreExpressTreeVM.ResetProperties(AuthListType.LocalTreeview);
                    RestoreCommonGrid.ResetProperties(AuthListType.OnlineTreeview);
                    RestoreTrashHeaderVM.ResetProperties(AuthListType.TrashTreeview);
                    RestoreTreeVM.ResetProperties(AuthListType.TrashTreeview);

                    SearchResultHeaderVM.ResetProperties();

                    IsRestoreToOrigChecked = false;

                    SetRestoreLocationVisibility();
                    // Resets the service's any-item-checked state to false. The tree handlers
                    // attached next update it when items are checked.
                    RestoreViewModelService.Instance.SetItemChecked(false);
                    TreeCommonEventsRegister();
                    // The grid's View Log click is forwarded through
                    // RestoreCommonGrid_IsViewLogClickRaised to this view model's own event.
                    RestoreCommonGrid.IsViewLogClickRaised += RestoreCommonGrid_IsViewLogClickRaised;
                    RestoreCommonHeaderVM.IsCommonHeaderVisible = true;
                    RestoreTrashHeaderVM.IsTrashHeaderVisible = false;
                }
                catch (Exception ex)
                {
                    ObjUtil.Write_UITrace("Error in RestoreViewModel.Instance_LoginStatusReceived: " + ex.Message.ToString());
                    ObjUtil.Write_UITrace("exception on restore object creation" + ex.Message);
                }
                finally
                {
                    // Set in finally, so later code sees login initialization as done even if one
                    // of the resets threw.
                    LoginInitializationsDone = true;
                }
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Register online and local tree events based on the restore type sent as parameter
        /// </summary>
        void TreeCommonEventsRegister()
        {

            // The same two handlers are attached to all four tree view models. The load handler
            // then uses restoreType to decide which tree's items to inspect.
            RestoreOnlineTreeVM.IsRestoreTreeLoadCompleted += RestoreTreeVM_IsRestoreTreeLoadCompleted;
            RestoreOnlineTreeVM.IsRestoreTreeAnyItemIsCheckedEvent += RestoreTreeVM_IsRestoreTreeAnyItemIsCheckedEvent;

            RestoreExpressTreeVM.IsRestoreTreeAnyItemIsCheckedEvent += RestoreTreeVM_IsRestoreTreeAnyItemIsCheckedEvent;
            RestoreExpressTreeVM.IsRestoreTreeLoadCompleted += RestoreTreeVM_IsRestoreTreeLoadCompleted;

            RestoreWimlibLocalTreeVM.IsRestoreTreeAnyItemIsCheckedEvent += RestoreTreeVM_IsRestoreTreeAnyItemIsCheckedEvent;
            RestoreWimlibLocalTreeVM.IsRestoreTreeLoadCompleted += RestoreTreeVM_IsRestoreTreeLoadCompleted;

            RestoreTreeVM.IsRestoreTreeLoadCompleted += RestoreTreeVM_IsRestoreTreeLoadCompleted;
            RestoreTreeVM.IsRestoreTreeAnyItemIsCheckedEvent += RestoreTreeVM_IsRestoreTreeAnyItemIsCheckedEvent;
        }

        private void RestoreCommonGrid_IsViewLogClickRaised()
        {
            try
            {
                // Raises this view model's IsViewLogClickRaised synchronously on the captured UI
                // context; if nothing is subscribed, nothing happens.
                uiContext.Send(x =>
                {
                    IsViewLogClickRaised?.Invoke();
                }, null);
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in RestoreViewModel.RestoreCommonGrid_IsViewLogClickRaised: " + ex.Message.ToString());
            }
        }

        private void RestoreTreeVM_IsRestoreTreeAnyItemIsCheckedEvent(bool anyItemChecked)
        {
            // Passes any tree's checked state on to the shared service, so the last tree to report
            // decides the value.
            RestoreViewModelService.Instance.SetItemChecked(anyItemChecked);
        }

        private void RestoreTreeVM_IsRestoreTreeLoadCompleted(bool IsRestoreTreeLoadCompleted)
        {
            // The busy indicator's visibility is set straight from the reported load flag.
            BusyIndicatorVisibility = IsRestoreTreeLoadCompleted;
            // Each branch picks the tree for the current restoreType. A single item means only the
            // root node is present, so the root is disabled and IsOnlyRootNodePresent is set. More
            // than one item re-enables the root. Zero items enable nothing but still clear
            // IsOnlyRootNodePresent.
            if (restoreType.Equals(AuthListType.OnlineTreeview))
            {
                if (RestoreOnlineTreeVM._treeList.Items.Count == 1)
                {
                    ((TreeNode)RestoreOnlineTreeVM._treeList.Items[0]).IsEnabled = false;
                    IsOnlyRootNodePresent = true;
                }
                else
                {
                    if (RestoreOnlineTreeVM._treeList.Items.Count > 1)
                        ((TreeNode)RestoreOnlineTreeVM._treeList.Items[0]).IsEnabled = true;
                    IsOnlyRootNodePresent = false;
                }

            }
            else if (restoreType.Equals(AuthListType.LocalTreeview))
            {
                if (RestoreExpressTreeVM._treeList.Items.Count == 1)
                {
                    ((TreeNode)RestoreExpressTreeVM._treeList.Items[0]).IsEnabled = false;
                    IsOnlyRootNodePresent = true;
                }
                else
                {
                    if (RestoreExpressTreeVM._treeList.Items.Count > 1)
                        ((TreeNode)RestoreExpressTreeVM._treeList.Items[0]).IsEnabled = true;
                    IsOnlyRootNodePresent = false;
                }
            }
            else if (restoreType.Equals(AuthListType.WimlibLocalTreeview))
            {
                if (RestoreWimlibLocalTreeVM._treeList.Items.Count == 1)
                {
                    ((TreeNode)RestoreWimlibLocalTreeVM._treeList.Items[0]).IsEnabled = false;
                    IsOnlyRootNodePresent = true;
                }
                else
                {
                    if (RestoreWimlibLocalTreeVM._treeList.Items.Count > 1)
                        ((TreeNode)RestoreWimlibLocalTreeVM._treeList.Items[0]).IsEnabled = true;
                    IsOnlyRootNodePresent = false;
                }
            }
            else if (restoreType.Equals(AuthListType.SnaphotTreeview))
            {
                if (RestoreTreeVM._treeList.Items.Count == 1)
                {
                    ((TreeNode)RestoreTreeVM._treeList.Items[0]).IsEnabled = false;
                    IsOnlyRootNodePresent = true;
                }
                else
                {
                    if (RestoreTreeVM._treeList.Items.Count > 1)
                        ((TreeNode)RestoreTreeVM._treeList.Items[0]).IsEnabled = true;
                    IsOnlyRootNodePresent = false;
                }
            }
            else if (restoreType.Equals(AuthListType.TrashTreeview))
            {
                if (RestoreTreeVM._treeList.Items.Count == 1)
                {
                    ((TreeNode)RestoreTreeVM._treeList.Items[0]).IsEnabled = false;
                    IsOnlyRootNodePresent = true;
                }
                else
                {
                    if (RestoreTreeVM._treeList.Items.Count > 1)
                        ((TreeNode)RestoreTreeVM._treeList.Items[0]).IsEnabled = true;
                    IsOnlyRootNodePresent = false;
                }

                string DedupServerFlag = string.Empty;
                // Reads the IsDedupServer and IsOptimizedDB keys from the user's server INI
                // profile; a key set to "1" counts as on.
                ObjUtil.ReadUserProfile(GarviNix.Utility.Util.GetLocalPath() + IBCOMMON + @"\" + CurrentUserData.Username + @"\", IBWINSERVERINI, ELMERAIDRIVE, "IsDedupServer", ref DedupServerFlag);
                string OptimisedDB = string.Empty;
                ObjUtil.ReadUserProfile(GarviNix.Utility.Util.GetLocalPath() + IBCOMMON + @"\" + CurrentUserData.Username + @"\", IBWINSERVERINI, ELMERAIDRIVE, "IsOptimizedDB", ref OptimisedDB);

                // With real trash items (Count > 1), the Empty Trash and Put Back buttons are
                // enabled only if either flag is "1". Otherwise they keep their current state.
                if (RestoreTreeVM._treeList.Items.Count > 1)
                {
                    if (DedupServerFlag == "1" || OptimisedDB == "1")
                    {
                        RestoreViewModelService.Instance.RestoreVM.IsEmptyTrashButtonEnabled = true;
                        RestoreViewModelService.Instance.RestoreVM.IsPutBackButtonEnabled = true;
                    }
                }
                else if (RestoreViewModelService.Instance.RestoreVM.RestoreTreeVM.NonDedupTrashItems != null && RestoreViewModelService.Instance.RestoreVM.RestoreTreeVM.NonDedupTrashItems.Count > 0)
                {
                    RestoreViewModelService.Instance.RestoreVM.IsEmptyTrashButtonEnabled = true;
                    RestoreViewModelService.Instance.RestoreVM.IsPutBackButtonEnabled = true;
                }
                else
                {
                    RestoreViewModelService.Instance.RestoreVM.IsEmptyTrashButtonEnabled = false;
                    RestoreViewModelService.Instance.RestoreVM.IsPutBackButtonEnabled = false;
                }
            }
        }
        #endregion

        /// <summary>
        /// Created on first read around ExpDriveSelectionChanged and cached in its field. The
        /// setter can replace it, and a null value is rebuilt on the next read.
        /// </summary>
        public RelayCommand ExpDriveSelectionChangedCommand
        {
            get
            {
                if (expDriveSelectionChangedCommand == null)
                    expDriveSelectionChangedCommand = new RelayCommand(ExpDriveSelectionChanged);
                return expDriveSelectionChangedCommand;
            }
            set { expDriveSelectionChangedCommand = value; }
        }

        /// <summary>
        /// Created on first read around LocalDriveSelectionChanged and cached in the
        /// localDriveSelectionChanged field. The setter can replace it.
        /// </summary>
        public RelayCommand LocalDriveSelectionChangedCommand
        {
            get
            {
                if (localDriveSelectionChanged == null)
                    localDriveSelectionChanged = new RelayCommand(LocalDriveSelectionChanged);
                return localDriveSelectionChanged;
            }
            set { localDriveSelectionChanged = value; }
        }
    }
}
