/*
 * Drives the restore screen's search-result header actions (delete, share, leaving search), builds
 * the drive pick list from logical drives plus destinations stored in a JSON file, and saves the
 * chosen local or express drive into the per-user INI profile. It also turns TCP restore progress
 * messages into UI state. The isCollectionChanging flag is shared between AddDrivesToCmbbox and
 * LocalDriveSelectionChanged: it is set while the list is rebuilt so that the handler ignores
 * selection changes during that time. TCPWork has to run before any progress arrives, because it
 * adds the handlers. RestoreProgressResponseReceived then subscribes the VMware and Hyper-V
 * restore view models the first time their operation type appears, and passes each message on to
 * ParseProgressMessage, which locks the restore UI and fills the progress panel on the dispatcher.
 */
using Client.Utility;
using GarviNix.TCP;
using GarviNix.Utility;
using BriveDor.ViewModels.BaseViewModels;
using BriveDor.ViewModels.EVSOperations;
using BriveDor.ViewModels.ServerBackup.Hyperv;
using BriveDor.ViewModels.ServerBackup.VMWare;
using BriveDor.ViewModels.TCP;
using BriveDor.ViewModels.Utility;
using BriveDor.ViewModels.ViewModelServices;
using IDUserControlLib.ViewModels.MessageBoxServices;
using IDUserControlLib.ViewModels.Utility;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Management;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace BriveDor.ViewModels.Restore
{
    public partial class RestoreViewModel : BaseViewModel
    {
        #region initializers

        /// <summary>
        /// Deletes the checked search results. It stops early when nothing is checked, and in
        /// online mode also when IstrustedDevice returns false. After a yes/no confirmation it
        /// hands the delete to the online tree, or, in any non-online mode, to the express tree.
        /// </summary>
        private void SearchResultHeaderVM_DeleteEventContext()
        {
            try
            {
                if (!RestoreViewModelService.Instance.RestoreVM.IsAnyItemChecked)
                {
                    // Nothing is checked, so the user gets an information popup and the method
                    // returns before the device check or the confirmation dialog.
                    BriveDorMessageBoxForm.Show(IDUserControlLib.ViewModels.Utility.LocalizationUtility.GetLocalizationString("VISUALCUE_DELETE_CONTENT_FOR_FILES"),
                      PopupType.INFORMATION, WindowType.Confirm, false);
                    return;
                }
                if (ViewModelService.Instance.IsRestoreOnlineChecked)
                {
                    // Only online deletes need this check. A false result ends the method here
                    // without a confirmation dialog and without deleting anything.
                    if (!IstrustedDevice()) //must return true
                    {
                        return;
                    }
                }

                bool isConfirmed = BriveDorMessageBoxForm.ShowYesNoDialog(
                                   IDUserControlLib.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_DELETESELECTED"),
                                   PopupType.QUESTION, WindowType.Confirm);
                if (isConfirmed)
                {
                    // The mode is read again after the dialog, so the delete goes to whichever
                    // tree matches the mode at that moment.
                    if (ViewModelService.Instance.IsRestoreOnlineChecked)
                        RestoreOnlineTreeVM.DeleteSearchResultSelectedItems(true);
                    else
                        RestoreExpressTreeVM.DeleteSearchResultSelectedItems(true);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are only traced. The user sees no error and the selection is left as
                // it was.
                ObjUtil.Write_UITrace("Error in RestoreViewModel.SearchResultHeaderVM_DeleteEventContext: " + ex.Message);
            }
        }

        private void SearchResultHeaderVM_ShareEvent()
        {
            try
            {
                // Sharing is routed to the online tree only, passing no item and false, whatever
                // restore mode is active.
                RestoreOnlineTreeVM.SearchResultShareItem(null, false);
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in RestoreViewModel.SearchResultHeaderVM_ShareEvent: " + ex.Message);
            }
        }

        /// <summary>
        /// Leaves the search view and returns to browsing. If a search is still running, the user
        /// must confirm stopping it, and declining keeps the search UI as it is. Otherwise every
        /// search-related flag, text and list is reset, the active mode's tree is refreshed, and
        /// the paging lists go back to their first-page values.
        /// </summary>
        public void SearchResultHeaderVM_GoBackEvent()
        {
            try
            {
                if (!ViewModelService.GetOperationStatus.IsSearchComplete)
                {
                    bool isConfirmed = BriveDorMessageBoxForm.ShowYesNoDialog(
                                      IDUserControlLib.ViewModels.Utility.LocalizationUtility.GetLocalizationString("MSG_STOPSEARCH"),
                                      PopupType.QUESTION,
                                      WindowType.Confirm);
                    if (!isConfirmed)
                        return;

                    // If user got out of Search UI forcefully and search thread is still running, then write the search terminate file.
                    RestoreViewModelService.Instance.WriteTerminateFile("search_term_" + GarviNix.Utility.Util.CurrentUser(GlobalOp.sAppPath) + ".txt", "3");
                    // Marking the search complete means a second call skips the prompt and does
                    // not write the terminate file again.
                    ViewModelService.GetOperationStatus.IsSearchComplete = true;

                }

                RestoreViewModelService.Instance.IsVersionUIVisible = false;
                ViewModelService.Instance.IsSnapshotViewVisible = false;
                // Restores the checked state saved in previousItemCheckedState, so the browse view
                // gets back the selection it had before the search started.
                RestoreViewModelService.Instance.SetItemChecked(previousItemCheckedState);
                IsRestoreSelectionVisible = true;
                SearchText = "";
                ShellViewModel.Instance(null).SearchKeyWord = "";
                SearchResultHeaderVM.IsVisible = false;
                IsRestoreOptionEnabled = true;
                SearchResultHeaderVM.IsDeleteBtnEnabled = false;
                RestoreCommonHeaderVM.IsCommonHeaderVisible = true;
                SearchResultHeaderVM.SearchText = "";
                RestoreCommonGrid.IsVersionUIVisible = false;
                SearchResultHeaderVM.IsVisible = false;
                SearchResultHeaderVM.SearchLocation = string.Empty;
                // Only the trees of the visible mode are reset. In non-online mode the express and
                // local (wimlib) blocks are checked separately, so both run when both visibility
                // flags are true.
                if (ViewModelService.Instance.IsRestoreOnlineChecked)
                {
                    RestoreOnlineTreeVM.IsAllSearchItemSelected = false;
                    IsRestoreOnlineVisible = true;
                    ViewModelService.Instance.IsLocalBackupSet = false;
                    RestoreOnlineTreeVM.IsSearchGridEnabled = false;
                    RestoreOnlineTreeVM.ContextMenuSearchText = RestoreOnlineTreeVM.ContextMenuSearchText;
                    RestoreOnlineTreeVM.ContextMenuSearchPath = null;
                    RestoreOnlineTreeVM.SearchResultList.Clear();
                    RestoreOnlineTreeVM.SelectedItemsList.Clear();
                    // Refreshing comes after the search and selection lists are cleared, so the
                    // tree reloads without leftover search state.
                    RestoreViewModelService.Instance.RestoreVM.RestoreOnlineTreeVM.RefreshCommandExecute(null);
                }
                else
                {
                    if (IsExpressRestoreVisible)
                    {
                        RestoreExpressTreeVM.IsAllSearchItemSelected = false;
                        RestoreExpressTreeVM.IsSearchGridEnabled = false;
                        ViewModelService.Instance.IsLocalBackupSet = false;
                        RestoreExpressTreeVM.ContextMenuSearchText = RestoreExpressTreeVM.ContextMenuSearchText;
                        RestoreExpressTreeVM.ContextMenuSearchPath = null;
                        RestoreExpressTreeVM.SearchResultList.Clear();
                        RestoreExpressTreeVM.SelectedItemsList.Clear();
                        RestoreViewModelService.Instance.RestoreVM.RestoreExpressTreeVM.RefreshCommandExecute(null);
                    }
                    if (IsLocalRestoreVisible)
                    {
                        RestoreWimlibLocalTreeVM.IsAllSearchItemSelected = false;
                        RestoreWimlibLocalTreeVM.IsSearchGridEnabled = false;
                        ViewModelService.Instance.IsLocalBackupSet = false;
                        RestoreWimlibLocalTreeVM.ContextMenuSearchText = RestoreWimlibLocalTreeVM.ContextMenuSearchText;
                        RestoreWimlibLocalTreeVM.ContextMenuSearchPath = null;
                        RestoreWimlibLocalTreeVM.SearchResultList.Clear();
                        RestoreWimlibLocalTreeVM.SelectedItemsList.Clear();
                        RestoreViewModelService.Instance.RestoreVM.RestoreWimlibLocalTreeVM.RefreshCommandExecute(null);
                    }
                }
                RestoreChecked(null);
                // The three paging lists are replaced with single-element starting lists, so the
                // next search begins from its first page.
                RestoreGridViewModel.SearchPages = new List<String>() { "0" };
                RestoreGridViewModel.SearchFrestypes = new List<String>() { "" };
                RestoreGridViewModel.SearchRefIds = new List<String>() { "0" };
                // The online and express lists are cleared again here whatever the mode, so
                // switching modes later shows no stale results.
                RestoreOnlineTreeVM.SearchResultList.Clear();
                RestoreOnlineTreeVM.SelectedItemsList.Clear();
                // The empty catch lets a failure while clearing the express results pass. Without
                // it the outer catch would skip the remaining resets below.
                try
                {
                    RestoreExpressTreeVM.SearchResultList.Clear();
                }
                catch
                {
                }
                RestoreExpressTreeVM.SelectedItemsList.Clear();
                RestoreGridViewModel.SearchRefIds = new List<String>() { "0" };
                // Resets the flag so the next search session starts with no delete recorded.
                IsSearchDeleteExecuted = false;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in RestoreViewModel.SearchResultHeaderVM_GoBackEvent: " + ex.Message);
            }
        }
        /// <summary>
        /// Declared async void, so the caller cannot await it. Exceptions from GetDeviceList are
        /// not seen here. It loads devices for the current restoreType with false as the second
        /// argument.
        /// </summary>
        public async void GetDeviceList()
        {
            await RestoreCommonHeaderVM.GetDeviceList(restoreType, false);
        }
        /// <summary>
        /// Reads RESTORELOC from the profile INI. Only the exact trimmed value "1" hides the
        /// restore-location settings; any other value shows them. If the read throws, the exception
        /// is traced and the visibility keeps its previous value.
        /// </summary>
        public void SetRestoreLocationVisibility()
        {
            string retVal_RestoreLoc = string.Empty;
            try
            {
                ObjUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", ClientConstants.IBWINIDRIVEINI, ClientConstants.ELMERAIDRIVE, "RESTORELOC", ref retVal_RestoreLoc);

                if (retVal_RestoreLoc.Trim() == "1")
                {
                    IsRestoreLocationSettingsVisible = false;
                }
                else
                {
                    IsRestoreLocationSettingsVisible = true;
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in RestoreViewModel.SetRestoreLocationVisibility " + ex.Message);
            }
        }

        /// <summary>
        /// Fills the drive list with the logical drives and the backed up network locations.
        /// </summary>
        /// <param name="isWimlib"></param>
        /// <param name="isLocal"></param>
        private void AddDrivesToCmbbox(bool isWimlib = false, bool isLocal = false)
        {
            try
            {
                // While this flag is true, LocalDriveSelectionChanged does nothing, so rebuilding
                // the list writes no profile entries. The flag is reset both after a successful
                // build and in the catch.
                isCollectionChanging = true;
                // A new collection replaces the bound one rather than being cleared in place.
                DriveComboBox = new ObservableCollection<String>();
                string systemDrive = Path.GetPathRoot(Environment.SystemDirectory).Trim();

                foreach (string drive in Environment.GetLogicalDrives())
                {
                    // Only the first character of each root is kept. For example "D:\" becomes
                    // "D", which is the single-letter form that GetDriveDetailsFromDrive expects.
                    string driveLetter = drive[0].ToString();
                    DriveComboBox.Add(driveLetter);
                }
                if (DriveComboBox.Count > 0)
                {
                    DriveComboBox.OrderBy(x => x);
                }
                // Stored destinations are added as full strings after the drive letters. An
                // exception while reading the JSON lands in this method's catch, which leaves the
                // letter-only list in place.
                List<string> drives = GetBackedupNetworkLocation(isWimlib, isLocal);
                foreach (string drive in drives)
                {
                    DriveComboBox.Add(drive);
                }
                isCollectionChanging = false;
                // Cleared after the flag is reset, so no entry is preselected once the list is
                // rebuilt.
                DriveSelectedItem = null;
            }
            catch (Exception ex)
            {
                isCollectionChanging = false;
                ObjUtil.Write_Trace("Error in RestoreViewModel.AddDrivesToCmbbox: " + ex.ToString());
            }
        }
        /// <summary>
        /// Returns the destination strings stored in NetworkBackupDestination.json under the app
        /// path, and an empty list when the file is missing. It has no try block, so read or parse
        /// errors go to the caller. When both flags are true, iswimlib decides and the WimlibDest
        /// key is used.
        /// </summary>
        private List<string> GetBackedupNetworkLocation(bool iswimlib, bool islocal)
        {
            List<string> retVal = new List<string>();
            string configPath = BriveDor.ViewModels.Utility.CurrentUserData.AppPath + IBCOMMON + "\\NetworkBackupDestination.json";
            if (!File.Exists(configPath))
            {
                return retVal;
            }

            JObject configInfo;
            using (StreamReader file = File.OpenText(configPath))
            using (JsonTextReader reader = new JsonTextReader(file))
            {
                // The root must be a JSON object. Any other root makes this cast throw an
                // InvalidCastException, which goes to the caller.
                configInfo = (JObject)JToken.ReadFrom(reader);

            }
            string key = "";
            if (iswimlib)
            {
                key = "WimlibDest";
            }
            else if (islocal)
            {
                key = "ExpressDest";
            }
            JToken value;
            if (configInfo.TryGetValue(key, out value))
            {
                // Only an array value is used; a string or object under the key gives an empty
                // list. The items are converted with ToObject<List<string>>.
                if (value is JArray)
                {
                    foreach (string item in (value as JArray).ToObject<List<string>>())
                    {
                        retVal.Add(item);
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Handles a change in the local drive list, but only when the list is not being rebuilt.
        /// The stored LocalPortableDrive is read as the fallback selection. If the chosen drive is
        /// not ready, the user is told and the fallback is selected again. Otherwise the drive is
        /// saved to the profile and published to the shared service, and
        /// ChangeLocalDataForSelectedDrive loads data for it.
        /// </summary>
        private void LocalDriveSelectionChanged(object obj)
        {
            try
            {
                if (!isCollectionChanging)
                {
                    string userSpecifiicPortableDrive = "";
                    ObjUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LocalPortableDrive", ref userSpecifiicPortableDrive);

                    string SelectedDrive = DriveSelectedItem.ToString();

                    if (userSpecifiicPortableDrive.Length == 0)
                    {
                        // With no stored drive, the fallback is the system drive letter. For
                        // example "C:\Windows\system32" takes "C:", and trimming ':' leaves "C".
                        userSpecifiicPortableDrive = Environment.SystemDirectory.Substring(0, 2).TrimEnd(new char[] { '\\', ':' });
                    }

                    // check if selected drive is present
                    if (Util.IsDriveLocation(SelectedDrive))
                    {
                        // IsReady can block on a slow or disconnected drive, so it runs on a
                        // separate task instead of directly on the UI thread.
                        DriveInfo curr_drive = new DriveInfo(SelectedDrive);
                        Task<bool> isDriveReadyTask = new Task<bool>(() => { return curr_drive.IsReady; });
                        isDriveReadyTask.Start();

                        // Pumping the dispatcher at Background priority keeps the UI processing
                        // its queue while this loop waits for the readiness task to finish.
                        while (!isDriveReadyTask.IsCompleted)
                        {
                            Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() => { })); // executes following code last  
                        }

                        if (!isDriveReadyTask.Result)
                        {
                            string message = string.Format(IDUserControlLib.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_SELECT_DRIVE_NOT_CONNECTED"), curr_drive.Name);
                            BriveDorMessageBoxForm.Show(message, PopupType.INFORMATION, WindowType.Confirm, false);
                            DriveSelectedItem = DriveComboBox[DriveComboBox.IndexOf(userSpecifiicPortableDrive)];
                            return;
                        }
                    }

                    // The raw selection is stored first. For entries that do not start with a
                    // backslash it is overwritten just below by the letter taken from the drive
                    // details.
                    ObjUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LocalPortableDrive", SelectedDrive);

                    // Entries that begin with a backslash skip the drive-details step and keep
                    // only the raw value stored above.
                    if (SelectedDrive != null && !SelectedDrive.StartsWith(@"\"))
                    {
                        DriveDetails driveDetails = GetDriveDetailsFromDrive(SelectedDrive);

                        // Path is the letter followed by ":", so its first character is the letter
                        // again. For example "E" gives Path "E:", and "E" is stored.
                        ObjUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LocalPortableDrive", driveDetails.Path[0].ToString());
                        // The name-and-type entry is written under the log path, not the app path.
                        // It joins the display name and the connection type with the U+0008
                        // character, for example "RemovableDisk [E]", then U+0008, then
                        // "EXTERNAL".
                        ObjUtil.WriteUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LocalPortableNameAndType", string.Format("{0}\u0008{1}", driveDetails.DisplayName,
                                                                                     driveDetails.DriveConnectionType));
                        ObjUtil.WriteUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LocalPortableType", driveDetails.DriveConnectionType.ToString());

                    }
                    // The destination is published only after the profile writes.
                    // ChangeLocalDataForSelectedDrive then loads data for the drive just saved.
                    ViewModelService.Instance.LocalBackupDestination = SelectedDrive;

                    ChangeLocalDataForSelectedDrive();
                }

            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in RestoreViewModel.LocalDriveSelectionChanged: " + ex.Message);
            }
        }

        /// <summary>
        /// Saves the express drive under CurrentUserData.AppPath with no readiness check. The
        /// shared express destination is updated only while the restore tab is selected. When the
        /// express view is visible, the device list is reloaded for the local tree view with true
        /// as the second argument. Because the method is async void, callers cannot await the
        /// reload.
        /// </summary>
        private async void ExpressDriveSelectionChanged(string value)
        {

            ObjUtil.WriteUserProfile(BriveDor.ViewModels.Utility.CurrentUserData.AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PortableDrive", value);
            if (ViewModelService.Instance.IsRestoreTabSelected)
            {
                ViewModelService.Instance.ExpressBackupDestination = value;
            }

            if (IsExpressRestoreVisible)
            {
                await RestoreCommonHeaderVM.GetDeviceList(AuthListType.LocalTreeview, true);
            }
        }

        /// <summary>
        /// Turns a single drive letter into display details by way of DriveInfo.DriveType. Fixed
        /// gives "Local Disk" and LOCAL, Network gives "NetworkDrive" and NETWORK, and Removable
        /// gives "RemovableDisk" and EXTERNAL. Any other type (CD-ROM, RAM, unknown) keeps an empty
        /// name and LOCAL. If DriveInfo rejects the name, the error is traced and null is returned.
        /// </summary>
        public DriveDetails GetDriveDetailsFromDrive(string drive)
        {
            try
            {
                string driveDisplayName = "";
                DriveConnectionType driveConnectionType = DriveConnectionType.LOCAL;
                DriveInfo driveInfo = new DriveInfo(drive);
                switch (driveInfo.DriveType)
                {
                    case DriveType.Fixed:
                        driveDisplayName = "Local Disk"; driveConnectionType = DriveConnectionType.LOCAL;
                        break;
                    case DriveType.Network:
                        driveDisplayName = "NetworkDrive"; driveConnectionType = DriveConnectionType.NETWORK;
                        break;
                    case DriveType.Removable:
                        driveDisplayName = "RemovableDisk"; driveConnectionType = DriveConnectionType.EXTERNAL;
                        break;
                }

                // For example, removable drive "E" gives DisplayName "RemovableDisk [E]" and Path
                // "E:". An unmatched type gives " [E]".
                return new DriveDetails(string.Format("{0} [{1}]", driveDisplayName, drive), drive + ":", driveConnectionType);
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in RestoreViewModel.GetDriveDetailsFromDrive: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Handles a change in the express drive list. Unlike the local handler it has no
        /// isCollectionChanging guard, and it tests for a leading backslash rather than calling
        /// Util.IsDriveLocation. If the drive is not ready, the user is told and the stored or
        /// system drive is selected again. Otherwise the drive is saved and published, the express
        /// tree is refreshed, and a BlockStats request for the drive goes over TCP.
        /// </summary>
        private void ExpDriveSelectionChanged(object obj)
        {
            try
            {
                string userSpecifiicPortableDrive = "";
                ObjUtil.ReadUserProfile(Client.Utility.UserDetails.GetUserDetailsObj().sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PortableDrive", ref userSpecifiicPortableDrive);

                string SelectedDrive = ExpressDriveSelectedItem.ToString();

                if (userSpecifiicPortableDrive.Length == 0)
                {
                    // Same fallback as the local handler: for example "C:\Windows\system32" gives
                    // "C".
                    userSpecifiicPortableDrive = Environment.SystemDirectory.Substring(0, 2).TrimEnd(new char[] { '\\', ':' });
                }

                // check if selected drive is present
                if (!SelectedDrive.StartsWith(@"\"))
                {
                    DriveInfo curr_drive = new DriveInfo(SelectedDrive);
                    // Checks readiness on a task, pumping the dispatcher until it finishes, as in
                    // the local handler.
                    Task<bool> isDriveReadyTask = new Task<bool>(() => { return curr_drive.IsReady; });
                    isDriveReadyTask.Start();

                    while (!isDriveReadyTask.IsCompleted)
                    {
                        Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() => { })); // executes following code last  
                    }

                    if (!isDriveReadyTask.Result)
                    {
                        string message = string.Format(IDUserControlLib.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_SELECT_DRIVE_NOT_CONNECTED"), curr_drive.Name);
                        BriveDorMessageBoxForm.Show(message, PopupType.INFORMATION, WindowType.Confirm, false);
                        ExpressDriveSelectedItem = DriveComboBox[DriveComboBox.IndexOf(userSpecifiicPortableDrive)];
                        return;
                    }
                }

                ObjUtil.WriteUserProfile(Client.Utility.UserDetails.GetUserDetailsObj().sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PortableDrive", SelectedDrive);
                // The destination is published before the drive details are written, unlike the
                // local handler, which publishes after.
                ViewModelService.Instance.ExpressBackupDestination = SelectedDrive;

                if (!SelectedDrive.StartsWith(@"\"))
                {
                    DriveDetails driveDetails = GetDriveDetailsFromDrive(SelectedDrive);

                    // The first character of Path is the drive letter, for example "F:" gives "F".
                    // This rewrites PortableDrive with that letter under GlobalOp.sAppPath.
                    ObjUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PortableDrive", driveDetails.Path[0].ToString());
                    ObjUtil.WriteUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PortableNameAndType", string.Format("{0}\u0008{1}", driveDetails.DisplayName,
                                                                                     driveDetails.DriveConnectionType));
                    ObjUtil.WriteUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PortableType", driveDetails.DriveConnectionType.ToString());
                }

                // The tree reloads for the new destination, then a BlockStats command carrying the
                // selected drive is sent with IsProfileSpecific set to false.
                RestoreExpressTreeVM.RefreshCommandExecute(null);
                TCPCommand blockStatsCommand = new TCPCommand(Commands.BlockStats, SelectedDrive);
                blockStatsCommand.IsProfileSpecific = false;
                TCPClientWrapper.Instance.SendMessage(blockStatsCommand);
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in RestoreViewModel.LocalDriveSelectionChanged: " + ex.Message);
            }
        }

        /// <summary>
        /// Copies the stored PortableDrive into ExpressSelectedDriveForCheckState and appends
        /// "_fromConstructor", for example "E" becomes "E_fromConstructor". Any exception is
        /// swallowed and the property keeps its previous value.
        /// </summary>
        private void UpdateExpressSelectedDriveForCheckState()
        {
            try
            {
                string defaultMessageText = string.Empty;
                ObjUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PortableDrive", ref defaultMessageText);

                const string fromConstructorConfirm = "_fromConstructor";
                ExpressSelectedDriveForCheckState = defaultMessageText + fromConstructorConfirm;
            }
            catch
            { }
        }

        /// <summary>
        /// Same as the express version, but it reads LocalPortableDrive into
        /// LocalSelectedInfoForCheckState, for example "D" becomes "D_fromConstructor".
        /// </summary>
        private void UpdateLocalSelectedDriveForCheckState()
        {
            try
            {
                string defaultMessageText = string.Empty;
                ObjUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LocalPortableDrive", ref defaultMessageText);

                const string fromConstructorConfirm = "_fromConstructor";
                LocalSelectedInfoForCheckState = defaultMessageText + fromConstructorConfirm;
            }
            catch
            { }
        }

        /// <summary>
        /// Fills a single placeholder in source. A format string that uses index {1} or higher
        /// throws a FormatException.
        /// </summary>
        public static string GetMsg(string source, string value)
        {
            return string.Format(source, value);
        }

        /// <summary>
        /// Actions are enabled only when something is checked and the tree holds more than its root
        /// node. For example, isChecked true with only the root present disables the header, the
        /// shared view model and the restore button together.
        /// </summary>
        private void Instance_IsAnyItemCheckedEventRaised(bool isChecked)
        {
            restoreCommonHeaderVM.IsAnyItemChecked = isChecked && !IsOnlyRootNodePresent;
            RestoreViewModelService.Instance.RestoreVM.IsAnyItemChecked = isChecked && !IsOnlyRootNodePresent;
            IsRestoreButtonEnabled = !IsOnlyRootNodePresent && isChecked;
        }

        private void Instance_HideLHSGrid(bool showLHS)
        {
            // The flag is inverted: showLHS true expands the left-hand grid.
            IsLHSCollapsed = !showLHS;
        }

        private void Instance_ShowProgressMainGrid(bool showProgress)
        {
            // The progress grid and its expanded grid are shown together, and the restore button
            // grid always takes the opposite state.
            IsProgressGridVisible = showProgress;
            IsProgressExpandGridVisible = showProgress;
            IsRestoreButtonGridVisible = !showProgress;
        }

        private void TCPWork()
        {
            try
            {
                // Each call adds another subscription, so calling this twice would run both
                // handlers twice for every message.
                TCPClientOperations.Instance.RestoreProgressResponseReceived += RestoreProgressResponseReceived;
                TCPClientOperations.Instance.RestoreCompletedMessageReceived += RestoreCompletedMessageReceived;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in RestoreViewModel.TCPWork: " + ex.Message);
            }
        }

        /// <summary>
        /// parses and fills restore progress details based on operation.
        /// </summary>
        private void RestoreProgressResponseReceived(object sender, ProgressResponse e)
        {
            try
            {
                // Any progress message, of any type, marks a restore as running in the shared
                // service.
                if (!ViewModelService.Instance.IsRestoreInProgress)
                {
                    ViewModelService.Instance.IsRestoreInProgress = true;
                }
                // Double-checked subscription. The outer test avoids taking the lock on later
                // messages, and the inner test under the lock stops two concurrent first messages
                // from subscribing twice. The message that triggered it is forwarded by hand,
                // because the new handlers were not yet subscribed when it was raised.
                if (e != null && e.OpType == OpType.VM_Restore && !VMWareViewModel.Instance.VMwareRestoreVM.isVMWareRestoreProgressSubScribed)
                {
                    lock (VMWareViewModel.signleTonLockObj)
                    {
                        if (!VMWareViewModel.Instance.VMwareRestoreVM.isVMWareRestoreProgressSubScribed)
                        {
                            TCPClientOperations.Instance.RestoreProgressResponseReceived += VMWareViewModel.Instance.VMwareRestoreVM.RestoreProgressResponseReceived;
                            TCPClientOperations.Instance.RestoreCompletedMessageReceived += VMWareViewModel.Instance.VMwareRestoreVM.RestoreCompletedMessageReceived;
                            VMWareViewModel.Instance.VMwareRestoreVM.isVMWareRestoreProgressSubScribed = true;
                            VMWareViewModel.Instance.VMwareRestoreVM.RestoreProgressResponseReceived(sender, e);
                        }
                    }
                }
                // Same pattern for the Hyper-V restore view model. Here the trigger is the
                // HyperV_Backup operation type.
                if (e != null && e.OpType == OpType.HyperV_Backup && !HyperVControlViewModel.Instance.HyperVRestoreVM.IsHyperVRestoreProgressSubScribed)
                {
                    lock (HyperVControlViewModel.signleTonLockObj)
                    {
                        if (!HyperVControlViewModel.Instance.HyperVRestoreVM.IsHyperVRestoreProgressSubScribed)
                        {
                            TCPClientOperations.Instance.RestoreProgressResponseReceived += HyperVControlViewModel.Instance.HyperVRestoreVM.RestoreProgressResponseReceived;
                            TCPClientOperations.Instance.RestoreCompletedMessageReceived += HyperVControlViewModel.Instance.HyperVRestoreVM.RestoreCompletedMessageReceived;
                            HyperVControlViewModel.Instance.HyperVRestoreVM.IsHyperVRestoreProgressSubScribed = true;
                            HyperVControlViewModel.Instance.HyperVRestoreVM.RestoreProgressResponseReceived(sender, e);
                        }
                    }
                }
                // The profile name is recorded and the progress grid is shown before parsing, so
                // the panel appears even if parsing then returns no attributes.
                ViewModelService.Instance.Restrunningforprofile = e.ProfileName;
                IsProgressGridVisible = true;
                IsRestoreButtonGridVisible = false;
                ParseProgressMessage(e);
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in RestoreViewModel.RestoreProgressResponseReceived: " + ex.Message);
            }
        }

        /// <summary>
        /// Splits Contents on "::", so for example "a::b::c" becomes three fields, and builds
        /// attributes with the "restore" parser mode. When the result is null, or the progress view
        /// reports paused, only the profile name is recorded. Otherwise the trees and options are
        /// locked, and the progress panel is filled only when credentials exist and login
        /// initialisation has finished.
        /// </summary>
        private void ParseProgressMessage(ProgressResponse response)
        {
            try
            {
                ViewModelService.Instance.Restrunningforprofile = response.ProfileName;

                String[] stringSeparators = new String[] { "::" };
                string[] words = response.Contents.Split(stringSeparators, StringSplitOptions.None);

                AttributeDetails attributes = ProgressParser.GetAttributeDetailsFromXml(words, "restore");

                if (attributes != null && !RestoreProgressViewModel.Instance.IsBackupPaused)
                {
                    IsRestoreOptionEnabled = false;
                    RestoreOnlineTreeVM.Istreeenabled = false;
                    RestoreExpressTreeVM.Istreeenabled = false;
                    RestoreTreeVM.Istreeenabled = false;
                    IsFileBrowserButtonEnabled = false;
                    ViewModelService.Instance.IsRestoreInProgress = true;
                    // ModuleStr stays empty, so FillProgressDetails always receives an empty
                    // module string from here.
                    string ModuleStr = string.Empty;
                    if (CurrentUserData.Username != null && CurrentUserData.Password != null && LoginInitializationsDone)
                    {
                        // Invoke runs the block on the UI thread and waits for it, since these
                        // messages can arrive from the TCP side.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            string description = string.Empty;
                            // The checks run in order and the first match wins. For example
                            // "Default_Trash" is labelled online because "Default" is tested
                            // before "_Trash". A name matching none of them gives an empty
                            // description and changes no visibility flag.
                            if (attributes.fBackUpsetName.Contains("Default") || attributes.fBackUpsetName.Contains("StreamingRestoresetData"))
                            {
                                description = IDUserControlLib.ViewModels.Utility.LocalizationUtility.GetLocalizationString("LBL_BKTYPE_ONLINE");
                                IsOnlineRestoreVisible = true;
                            }
                            else if (attributes.fBackUpsetName.Contains("Local"))
                            {
                                description = IDUserControlLib.ViewModels.Utility.LocalizationUtility.GetLocalizationString("LBL_BKTYPE_LOCAL");
                                IsLocalRestoreVisible = true;
                            }
                            else if (attributes.fBackUpsetName.Contains("Express"))
                            {
                                description = IDUserControlLib.ViewModels.Utility.LocalizationUtility.GetLocalizationString("LBL_BKTYPE_EXPRESS");
                                IsExpressRestoreVisible = true;
                            }
                            else if (attributes.fBackUpsetName.Contains("_Trash"))
                            {
                                description = IDUserControlLib.ViewModels.Utility.LocalizationUtility.GetLocalizationString("LBL_BKTYPE_TRASH");
                            }
                            else if (attributes.fBackUpsetName.Contains("_Snapshot"))
                            {
                                description = IDUserControlLib.ViewModels.Utility.LocalizationUtility.GetLocalizationString("LBL_BKTYPE_ONLINE");
                            }
                            RestoreProgressViewModel.Instance.FillProgressDetails(attributes, ModuleStr, description);
                        });
                    }

                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in RestoreViewModel.ParseProgressMessage: " + ex.Message);
            }
        }

        #endregion initializers
    }
}
