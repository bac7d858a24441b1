/*
 * Lets the settings screen edit file exclusions, open help pages, add and remove network paths,
 * and check credentials for mapped drives and UNC shares. Exclusions are saved on a thread-pool
 * thread, which rewrites the exclusion JSON and then notifies the service over TCP. Mapped-drive
 * checks are asynchronous: the command is sent over TCP, waitingForResponse is set, and
 * Instance_MessageReceived handles the reply, with a 180-second fallback that re-enables the
 * button. UNC checks run on a worker thread while the calling thread polls and pumps messages.
 * arrMapDetails and arrUNCDetails are read and written at the same index as the selected entry in
 * Drives and SharePaths, and both checks share NetUseCommandStatusTimer.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using GarviNix;
using GarviNix.AppResource;
using GarviNix.TCP;
using GarviNix.Utility;
using BriveDor.ViewModels.BaseViewModels;
using BriveDor.ViewModels.ViewModelServices;
using IDUserControlLib;
using IDUserControlLib.ViewModels.MessageBoxServices;
using IDUserControlLib.ViewModels.Utility;
using IDUserControlLib.Views.Windows;
using IDUserControlLib.Views.Windows.NetworkPathBox;
using BriveDor.ViewModels.Utility;
using Client.Utility;
using IDUserControlLib.ViewModels.FolderSelection;
using BriveDor.ViewModels.TCP;
using Newtonsoft.Json;
using MapDetails = GarviNix.Utility.MapDetails;
using ResourceDictionary = GarviNix.AppResource.ResourceDictionary;

#endregion

namespace BriveDor.ViewModels.Settings
{
    public partial class SettingsViewModel : BaseViewModel
    {
        #region Helper Functions
        /// <summary>
        /// Shows a modal file-and-folder tree picker owned by the window that hosts
        /// ExclusionsUserControl. It returns the FullPath of the selected item only when the dialog
        /// result is true and an item is selected. Otherwise it returns an empty string, and it
        /// also returns an empty string after any exception, which is logged.
        /// </summary>
        private string GetExclusions()
        {
            string selectedExclusion = string.Empty;
            try
            {
                var treeWindow = new TreeViewWindow(LocalizationUtility.GetLocalizationString("MSG_SELECT_EXCLUDE_FILES"), "", false, true, false, null, FolderSelectionType.FileAndFolderSelect_BackupWindow);
                treeWindow.Owner = System.Windows.Window.GetWindow(ExclusionsUserControl);
                // Disables the owner window so the settings UI cannot take input behind the
                // picker.
                treeWindow.Owner.IsEnabled = false;
                treeWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                if (treeWindow.ShowDialog().Value)
                {
                    if (treeWindow.CustomTree.SelectedTreeItem != null)
                    {
                        selectedExclusion = treeWindow.CustomTree.SelectedTreeItem.FullPath;
                    }
                }
            }
            catch (Exception ex)
            {
                // The trace names the runtime type and the current method, for example "Location:
                // SettingsViewModel.GetExclusions. Error: …".
                string sMessage = "Location: " + GetType().Name + "." + MethodBase.GetCurrentMethod().Name + ". Error: " + ex.ToString();
                ObjUtil.Write_UITrace(sMessage);
            }
            return selectedExclusion;
        }

        /// <summary>
        /// Reports whether the exclusion list differs from the snapshot taken at load or at the
        /// last save. A null ExcludeItems counts as changed, and any exception is logged and
        /// reported as unchanged.
        /// </summary>
        private bool IsExcludeDataChanged()
        {
            try
            {
                // The check is on counts plus a set difference of FileName in both directions.
                // Initial {a,b} against current {a,c} has equal counts, but the first Except gives
                // {b}, so the result is true. Initial {a,a,b} against {a,b,b} has equal counts and
                // both differences empty, so the result is false.
                if (ExcludeItems == null || InitialExcludeItems.Count() != ExcludeItems.Count() || ((InitialExcludeItems.Select(x => x.FileName).Except(ExcludeItems.Select(x => x.FileName))).Count() > 0) || ((ExcludeItems.Select(x => x.FileName).Except(InitialExcludeItems.Select(x => x.FileName))).Count() > 0))
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in Settings.IsExcludeDataChanged : " + ex.Message);

            }
            return false;
        }

        /// <summary>
        /// Rewrites the exclusion JSON with three buckets: default, propagated and user. For
        /// example, with current names {A,B,C}, non-editable defaults {A,X} and propagated {C}, the
        /// default bucket is {A}, the common set is {A,C} and the user bucket is {B}. It returns
        /// false after any logged exception, and in that case the snapshot and the TCP notice at
        /// the end are skipped.
        /// </summary>
        private bool SaveExcludes()
        {
            // Starts empty, so a missing file, an empty file or a file without the propagated key
            // still produces an empty propagated bucket.
            HashSet<string> propagateDefaultExcludedPaths = new HashSet<string>();
            try
            {
                var excludeFilePath = Util.GetAppDataPath() + "\\" + IBCOMMON + "\\" + ClientConstants.EXCLUDEJSONFILE;
                if (File.Exists(excludeFilePath))
                {
                    var fileContent = File.ReadAllText(excludeFilePath, Encoding.UTF8);
                    if (!string.IsNullOrEmpty(fileContent))
                    {
                        // Expects a JSON object whose keys map to string arrays. Any other shape
                        // throws and ends in the catch before the file is rewritten.
                        var deserializedList = JsonConvert.DeserializeObject<Dictionary<string, HashSet<string>>>(fileContent);
                        if (deserializedList != null)
                        {
                            if (deserializedList.ContainsKey(ClientConstants.PROPAGATEDEXCLUDEITEMSKEY))
                                propagateDefaultExcludedPaths = deserializedList[ClientConstants.PROPAGATEDEXCLUDEITEMSKEY];
                        }
                    }
                }
                // Deletes a file under GlobalOp.sLogPath whose name is built from the literal
                // "IBCOMMON" and the exclude file name. This is a different path from
                // excludeFilePath, which is overwritten further down.
                Util.Delete(false, GlobalOp.sLogPath + "IBCOMMON" + ClientConstants.EXCLUDEJSONFILE);

                Dictionary<string, HashSet<string>> Excludedpaths = new Dictionary<string, HashSet<string>>();
                var nonEditableItems = ObjUtil.GetDefaultExcludeItems()[ClientConstants.NONEDITABLEDEFAULTEXCLUDEITEMSKEY];
                // The HashSet collapses duplicate FileName values. Intersect, Union and Except
                // below are deferred, so they run when each result is copied into a new HashSet.
                var fileNames = new HashSet<string>(ExcludeItems.Select(x => x.FileName));
                var commonItemsForDefault = fileNames.Intersect(nonEditableItems);
                // Common excluded items are default items + propagated items
                var commonItems = commonItemsForDefault.Union(propagateDefaultExcludedPaths);
                // User excluded items are filenames except common items
                var userExcludedItems = fileNames.Except(commonItems);
                // Intersect never returns null, so the default bucket is always written, possibly
                // as an empty set.
                if (commonItemsForDefault != null)
                    Excludedpaths.Add(ClientConstants.DEFAULTEXCLUDEITEMSKEY, new HashSet<string>(commonItemsForDefault));
                // Writes back the propagated set read at the start unchanged, which keeps entries
                // this screen does not edit through the rewrite.
                if (propagateDefaultExcludedPaths != null)
                    Excludedpaths.Add(ClientConstants.PROPAGATEDEXCLUDEITEMSKEY, new HashSet<string>(propagateDefaultExcludedPaths));
                if (userExcludedItems != null)
                    Excludedpaths.Add(ClientConstants.USEREXCLUDEITEMSKEY, new HashSet<string>(userExcludedItems));
                var serializedList = JsonConvert.SerializeObject(Excludedpaths);
                SecureFile.WriteAllText(excludeFilePath, serializedList.ToString());
                // Takes a new snapshot so IsExcludeDataChanged reports false until the user edits
                // the list again.
                InitialExcludeItems = new ObservableCollection<SettingsModel>(ExcludeItems);
                TCPClientOperations.Instance.SendMessage(new RemoteManageSettingsCommand(GlobalOp.sUsername, Util.GetCurrentProfilename(), string.Empty, string.Empty, string.Empty, false));
            }
            catch (Exception e)
            {
                ObjUtil.Write_UITrace("Error in Settings.SaveExcludes: " + e.Message);
                return false;
            }
            return true;

        }

        /// <summary>
        /// Awaits SaveExcludes on a thread-pool thread so the UI stays responsive. After that it
        /// sends REFRESHEXCLUDEDITEM, reloads the in-process exclusion lists, flags a backup-set
        /// refresh, and sends a restart-backup message. The follow-up steps run whatever
        /// SaveExcludes returns. Exceptions are logged and not rethrown.
        /// </summary>
        private async Task SaveExcludeData(string strUserName)
        {
            try
            {
                int iOperation = 1;
                GlobalOperation objOperation = new GlobalOperation();
                if (iOperation != 0)
                {
                    // Task.Run keeps the file read and write off the UI thread. The await means
                    // the notifications below go out only after the file has been written or the
                    // save has failed.
                    await Task.Run(() => SaveExcludes());
                    TCPClientOperations.Instance.SendMessage(new TCPCommand(Commands.REFRESHEXCLUDEDITEM, string.Empty));
                    GarviNix.MFTEnumeration.ExcludedItems.Instance.RefreshExcludedItemsLists();
                    // In case of Dedup Server don't refresh backupSet. We don't depend on client backupset to perform Dedup backup
                    if (!UtilDedup.Instance.IsDedupServer)
                        ViewModelService.Instance.IsBackupSetRefreshRequested = true;
                    // Builds an XML item carrying the user name and the fixed operation type. For
                    // user "u1" it gives <item username="u1" optype="backup"/>.
                    string option = string.Format("<item username=\"{0}\" optype=\"{1}\"/>", strUserName, "backup");
                    // For a Windows login "u1" this gives "Default BackupSet_u1".
                    var packageName = string.Format("{0}_{1}", "Default BackupSet", Environment.UserName);

                    TCPClientWrapper.Instance.SendMessage(new RestartBackupMessage(false, objOperation.sUsername, Environment.UserName, packageName, option));
                }
            }
            catch (Exception e)
            {
                ObjUtil.Write_UITrace("Error in Settings.SaveExcludeData: " + e.Message);
            }
        }
        #endregion

        #region VerifyNow Methods
        /// <summary>
        /// Returns true, after showing an info popup, only when strUserName is a dedup-server user
        /// and a backup is running for that user. Every other case returns false, including a
        /// logged exception.
        /// </summary>
        public bool CheckAndShowBackupRunningMessage()
        {
            bool isBkpRunning = false;
            try
            {
                bool isBackupRunning = Util.IsBackupRunning(strUserName);
                bool isDedupServer = UtilDedup.Instance.IsDedupServerUser(strUserName);
                GlobalOperation objOperation = new GlobalOperation();
                if (isDedupServer)
                {
                    if (isBackupRunning)
                    {
                        BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizationString("LBL_SETTINGS_VERIFYNOW_POPUP_BKP"), PopupType.Info, WindowType.MessageBox);
                        isBkpRunning = true;
                    }
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in Settings.ShowBackupRunningMessage: " + ex.Message);
            }
            return isBkpRunning;
        }
        /// <summary>
        /// Maps the command parameter "helpB1" to "helpB6" onto a resource key and opens HelpURL
        /// followed by that resource value. It opens nothing when either part is empty or the
        /// parameter matches none of the six. A null or non-string parameter makes str null, and
        /// the resulting exception is swallowed.
        /// </summary>
        protected void OnHelpSettingsCommandExecute(object o)
        {
            string str = o as string;
            try
            {
                if (str.Equals("helpB1"))
                {
                    if (!string.IsNullOrEmpty(ResourceDictionary.Resources.GetResource("HelpSettingsLink")) && !string.IsNullOrEmpty(Util.HelpURL))
                    {
                        Util.OpenHelpUrl(Util.HelpURL + ResourceDictionary.Resources.GetResource("HelpSettingsLink"));
                    }
                }
                else if (str.Equals("helpB2"))
                {
                    if (!string.IsNullOrEmpty(ResourceDictionary.Resources.GetResource("HelpExclusionsLink")) && !string.IsNullOrEmpty(Util.HelpURL))
                    {
                        Util.OpenHelpUrl(Util.HelpURL + ResourceDictionary.Resources.GetResource("HelpExclusionsLink"));
                    }
                }
                else if (str.Equals("helpB3"))
                {
                    if (!string.IsNullOrEmpty(ResourceDictionary.Resources.GetResource("HelpArchiveCleanLink")) && !string.IsNullOrEmpty(Util.HelpURL))
                    {
                        Util.OpenHelpUrl(Util.HelpURL + ResourceDictionary.Resources.GetResource("HelpArchiveCleanLink"));
                    }
                }
                else if (str.Equals("helpB4"))
                {
                    if (!string.IsNullOrEmpty(ResourceDictionary.Resources.GetResource("HelpBandwidthThrottleLink")) && !string.IsNullOrEmpty(Util.HelpURL))
                    {
                        Util.OpenHelpUrl(Util.HelpURL + ResourceDictionary.Resources.GetResource("HelpBandwidthThrottleLink"));
                    }
                }
                else if (str.Equals("helpB5"))
                {
                    if (!string.IsNullOrEmpty(ResourceDictionary.Resources.GetResource("HelpMappedDriveLink")) && !string.IsNullOrEmpty(Util.HelpURL))
                    {
                        Util.OpenHelpUrl(Util.HelpURL + ResourceDictionary.Resources.GetResource("HelpMappedDriveLink"));
                    }
                }
                else if (str.Equals("helpB6"))
                {
                    if (!string.IsNullOrEmpty(ResourceDictionary.Resources.GetResource("HelpCpuThrottleLink")) && !string.IsNullOrEmpty(Util.HelpURL))
                    {
                        Util.OpenHelpUrl(Util.HelpURL + ResourceDictionary.Resources.GetResource("HelpCpuThrottleLink"));
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Runs the mapped-drive check from a key press. The command parameter is not read, so null
        /// is passed.
        /// </summary>
        public void HandleKeyDown()
        {

            VerifyConnectionCommandExecute(null);
        }
        /// <summary>
        /// Checks the selected mapped drive and its credentials, stores the user name and password
        /// in the matching arrMapDetails entry, and sends VerifyMapConnectionCommand over TCP. The
        /// result arrives later in Instance_MessageReceived. The button is re-enabled by that
        /// handler or by the 180-second fallback.
        /// </summary>
        private void VerifyConnectionCommandExecute(object obj)
        {
            try
            {
                bool isCredentialsSpecified = true;
                // FindIndex gives -1 when no drive is selected or SelectedDrive is not in Drives.
                // That case re-enables the button, shows a popup and returns.
                var driveIndex = Drives.ToList().FindIndex(x => x == SelectedDrive);
                if (driveIndex == -1)
                {
                    IsConnectionVerifyEnabled = true;
                    BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizationString("MSG_POPUP_DRIVE_CANNOT_BE_EMPTY"), PopupType.Info, WindowType.MessageBox);
                    return;
                }
                MapDetails mapItem = arrMapDetails[driveIndex];
                mapItem.username = UserName;
                // The entry takes the password backing field. The Password property is then set
                // from the same field so the checks below read the value the user typed.
                mapItem.Password = password;
                Password = password;
                arrMapDetails[driveIndex] = mapItem;
                // The order of checks decides which field gets focus. An empty user name wins over
                // an empty password, and those cases return at once. The last two cases fall
                // through to the clear-and-refocus step below.
                if (string.IsNullOrEmpty(UserName) && string.IsNullOrEmpty(Password))
                {
                    uiContext.Send(x => BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizationString("LBL_UNAME_PWD_EMPTY_MSG"), PopupType.Info, WindowType.MessageBox), null);
                    FocusUserName?.Invoke();
                    return;
                }
                else if (string.IsNullOrEmpty(UserName))
                {
                    uiContext.Send(x => BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizationString("LBL_UNAME_EMPTY_MSG"), PopupType.Info, WindowType.MessageBox), null);
                    FocusUserName?.Invoke();
                    return;
                }
                else if (string.IsNullOrEmpty(Password))
                {
                    uiContext.Send(x => BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_ENTER_PWD"), PopupType.Info, WindowType.MessageBox), null);
                    FocusPassword?.Invoke();
                    return;
                }
                else if (string.IsNullOrEmpty(Password?.Trim()))
                {
                    uiContext.Send(x => BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizationString("LBL_UNAME_PWD_WRONG_MSG"), PopupType.Info, WindowType.MessageBox), null);
                    isCredentialsSpecified = false;
                }
                else if (UserName.Trim().StartsWith("\\") || UserName.Trim().EndsWith("\\"))
                {
                    uiContext.Send(x => BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizationString("LBL_UNAME_PWD_WRONG_MSG"), PopupType.Info, WindowType.MessageBox), null);
                    isCredentialsSpecified = false;
                }
                // On a rejected format, the password is cleared in the entry, the property and the
                // field, the user name is kept, and focus moves to the password box.
                if (!isCredentialsSpecified)
                {
                    var currmapItem = arrMapDetails[Drives.IndexOf(SelectedDrive)];
                    currmapItem.Password = Password = password = "";
                    currmapItem.username = UserName;
                    arrMapDetails[Drives.IndexOf(SelectedDrive)] = currmapItem;
                    FocusPassword?.Invoke();
                    return;
                }
                // Stopped again in Instance_MessageReceived when the matching response arrives.
                NetUseCommandStatusTimer.Enabled = true;
                NetUseCommandStatusTimer.Start();

                // Makes sure the drive letter ends with a colon, so "Z" is sent as "Z:" and "Z:"
                // is sent unchanged.
                TCPClientWrapper.Instance.SendMessage(new VerifyMapConnectionCommand(mapItem.driveletter.EndsWith(":") ? mapItem.driveletter : mapItem.driveletter + ":", mapItem.sharepath, mapItem.username, mapItem.Password, mapItem.authenticate, ""));
                IsConnectionVerifyEnabled = false;
                // Only while this flag is true does Instance_MessageReceived handle a
                // VerifyMapConnectionResponse. It clears the flag on the first one, so later
                // duplicates are ignored.
                waitingForResponse = true;
                ConnectingLabelVisible = true;
                // Fallback after 180 × 1000 ms: re-enables the button even if no response came. It
                // does not clear waitingForResponse, so a late response is still handled.
                new Task(async () =>
                {
                    await Task.Delay(180 * 1000);
                    EnableVerifyConnBtn();
                }).Start();
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in Settings.VerifyConnectionCommandExecute: " + ex.Message);
            }
        }

        /// <summary>
        /// Checks UNC share credentials the same way as mapped drives, but in-process through
        /// DedupEngineUtility.VerifyUNCConnection on a worker thread. Meanwhile this thread polls
        /// every 100 ms and pumps WinForms messages. The loop ends when the worker finishes, when
        /// waitingForUNCDriveResponse is cleared elsewhere, or when the MapTrmn.txt file appears.
        /// </summary>
        internal void NetworkVerifyConnectionCommandExecute(object obj)
        {
            try
            {

                // Removes any termination file left from an earlier run so it cannot end this
                // check at once.
                Util.DeleteFileEx(ObjUtil.APPDATA_PATH + IBCOMMON + "\\MapTrmn.txt");
                bool isCredentialsSpecified = true;
                var UNCIndex = SharePaths.ToList().FindIndex(x => x == SelectedUNCPath);
                if (UNCIndex == -1)
                {
                    IsNetworkConnectionVerifyEnabled = true;
                    BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizationString("MSG_POPUP_DRIVE_CANNOT_BE_EMPTY"), PopupType.Info, WindowType.MessageBox);
                    return;
                }
                MapDetails mapItem = arrUNCDetails[UNCIndex];
                mapItem.username = NetworkUserName;
                // The entry takes the current NetworkPassword property before the property is
                // reloaded from the networkpassword field.
                mapItem.Password = NetworkPassword;
                NetworkPassword = networkpassword;
                arrUNCDetails[UNCIndex] = mapItem;
                if (string.IsNullOrEmpty(NetworkUserName) && string.IsNullOrEmpty(NetworkPassword))
                {
                    uiContext.Send(x => BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizationString("LBL_UNAME_PWD_EMPTY_MSG"), PopupType.Info, WindowType.MessageBox), null);
                    FocusNetworkUserName?.Invoke();
                    return;
                }
                else if (string.IsNullOrEmpty(NetworkUserName))
                {
                    uiContext.Send(x => BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizationString("LBL_UNAME_EMPTY_MSG"), PopupType.Info, WindowType.MessageBox), null);
                    FocusNetworkUserName?.Invoke();
                    return;
                }
                else if (string.IsNullOrEmpty(NetworkPassword))
                {
                    uiContext.Send(x => BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_ENTER_PWD"), PopupType.Info, WindowType.MessageBox), null);
                    FocusNetworkPassword?.Invoke();
                    return;
                }
                else if (string.IsNullOrEmpty(NetworkPassword?.Trim()))
                {
                    uiContext.Send(x => BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizationString("LBL_UNAME_PWD_WRONG_MSG"), PopupType.Info, WindowType.MessageBox), null);
                    isCredentialsSpecified = false;
                }
                else if (NetworkUserName.Trim().StartsWith("\\") || NetworkUserName.Trim().EndsWith("\\"))
                {
                    uiContext.Send(x => BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizationString("LBL_UNAME_PWD_WRONG_MSG"), PopupType.Info, WindowType.MessageBox), null);
                    isCredentialsSpecified = false;
                }
                if (!isCredentialsSpecified)
                {
                    var currmapItem = arrUNCDetails[SharePaths.IndexOf(SelectedUNCPath)];
                    currmapItem.Password = NetworkPassword = networkpassword = "";
                    currmapItem.username = NetworkUserName;
                    arrUNCDetails[SharePaths.IndexOf(SelectedUNCPath)] = currmapItem;

                    FocusNetworkPassword?.Invoke();
                    return;
                }
                NetUseCommandStatusTimer.Enabled = true;
                NetUseCommandStatusTimer.Start();
                // result and listError are written by the worker lambda and read only after the
                // polling loop.
                string listError = "", szProcessWiseErrorList = string.Empty;
                bool result = false;
                bool bConnect = false;

                IsNetworkConnectionVerifyEnabled = false;
                waitingForUNCDriveResponse = true;
                NetworkConnectingLabelVisible = true;

                Thread verifyConnectionThread = new Thread(() =>
                {
                    result = DedupEngineUtility.VerifyUNCConnection(ref listError, ref szProcessWiseErrorList, mapItem.sharepath, mapItem.username, mapItem.Password);
                });
                verifyConnectionThread.Start();
                // Sleep plus DoEvents keeps the window repainting and responsive while the worker
                // blocks. It also lets other code clear waitingForUNCDriveResponse, which stops
                // the loop.
                while (verifyConnectionThread.IsAlive && waitingForUNCDriveResponse == true)
                {
                    // When the termination file appears, the method returns early and skips the
                    // label, timer and button reset below. The worker thread keeps running, and
                    // its result is not used here.
                    if (File.Exists(ObjUtil.APPDATA_PATH + IBCOMMON + "\\MapTrmn.txt"))
                    {
                        ObjUtil.Write_UITrace("CredentialsForNetwork: Constants.MapTerminationFile File Exists terminating thread");
                        bConnect = true;
                        break;
                    }
                    else
                    {
                        System.Threading.Thread.Sleep(100);
                        System.Windows.Forms.Application.DoEvents();
                    }
                }
                if (bConnect)
                {
                    Thread.Sleep(100);
                    System.Windows.Forms.Application.DoEvents();
                    return;
                }
                else
                {
                    NetworkConnectingLabelVisible = false;
                    NetUseCommandStatusTimer.Enabled = false;
                    NetUseCommandStatusTimer.Stop();
                    // On success, saves the share through NetworkWindowViewModel with type
                    // "Network" and then persists the network drive list.
                    if (result && waitingForUNCDriveResponse)
                    {
                        waitingForUNCDriveResponse = false;
                        uiContext.Send(x => BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizationString("MSG_POPUP_SETTINGS_MAPDRIVE_CONNECTED"), PopupType.Info, WindowType.MessageBox), null);
                        var networkPathSummary = new NetworkWindowViewModel();
                        networkPathSummary.SaveMapDetails(mapItem.sharepath, mapItem.username, mapItem.Password, "Network", false);
                        SaveNetworkDriveDetails();
                    }
                    else if (waitingForUNCDriveResponse)
                    {
                        waitingForUNCDriveResponse = false;
                        // A non-empty error is shown after a new line and the localized reason
                        // label. When there is no error text, the localized no-connection message
                        // is used instead.
                        string err = ObjUtil.GetErrorByPriority(new List<string> { listError });
                        if (!string.IsNullOrEmpty(err))
                        {
                            err = Environment.NewLine + LocalizationUtility.GetLocalizationString("MSG_EMAIL_REASON") + err;
                        }
                        else
                        {
                            err = LocalizationUtility.GetLocalizationString("MSG_NO_CONNECTION");
                        }
                        uiContext.Send(x => BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizationString("MSG_POPUP_SETTINGS_MAPDRIVE_TAKE_TOO_LONG") + err, PopupType.Info, WindowType.MessageBox), null);
                        var currmapItem = arrUNCDetails[SharePaths.IndexOf(SelectedUNCPath)];
                        currmapItem.Password = NetworkPassword = networkpassword = "";
                        currmapItem.username = NetworkUserName;
                        arrUNCDetails[SharePaths.IndexOf(SelectedUNCPath)] = currmapItem;
                    }
                }
                // Reached after success, failure or an external cancel, but not after the
                // termination-file return.
                IsNetworkConnectionVerifyEnabled = true;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in Settings.VerifyConnectionCommandExecute: " + ex.Message);
            }
        }
        #endregion
        #region AddNetworkCommand Logics
        /// <summary>
        /// Opens the add-network-path dialog owned by the main shell window, which is found by its
        /// type name "BriveDor.Shell". The share list is reloaded only if the dialog reports
        /// success. If no such window exists, Owner is null and the exception is swallowed.
        /// </summary>
        private void AddNetworkDriveCommandExecute(object obj)
        {
            try
            {
                VerifyNetworkPathWindow verifyNetworkPathWindow = new VerifyNetworkPathWindow(true, "");
                // If more than one window reports "BriveDor.Shell", the last one in
                // Application.Current.Windows becomes the owner.
                foreach (Window win in System.Windows.Application.Current.Windows)
                {
                    if (win.ToString().Equals("BriveDor.Shell"))
                    {
                        verifyNetworkPathWindow.Owner = win;
                    }
                }
                verifyNetworkPathWindow.Owner.IsEnabled = false;
                verifyNetworkPathWindow.Topmost = true;
                verifyNetworkPathWindow.ShowDialog();
                if (verifyNetworkPathWindow.status)
                {
                    LoadNetworkDriveDetails();
                }
            }
            catch (Exception e)
            {
            }
        }

        #endregion
        #region RemoveNetworkCommand Logics
        /// <summary>
        /// Asks for confirmation before removing the selected share. Before showing the dialog it
        /// hooks PreProcessInput so one Return key press is swallowed. On Yes, the path gets a
        /// trailing backslash, so "\\srv\share" becomes "\\srv\share\", then the path is removed
        /// and the list reloaded.
        /// </summary>
        private void RemoveNetworkDriveCommandExecute(Object obj)
        {
            try
            {
                InputManager.Current.PreProcessInput += new PreProcessInputEventHandler(PreProcessInputHandler);
                var result = BriveDorMessageBoxForm.ShowYesNoDialog(LocalizationUtility.GetLocalizationString("MSG_REMOVE_NW_PATH_POPUP"), PopupType.Delete, WindowType.MessageBox);
                if (result)
                {
                    string dir = SelectedUNCPath;
                    if (!string.IsNullOrEmpty(dir) && !dir.EndsWith(@"\"))
                    {
                        dir = dir + @"\";
                    }
                    DirectoryHelper.RemoveNetworkPath(dir);
                    LoadNetworkDriveDetails();
                }
            }
            catch (Exception e)
            {
                ObjUtil.Write_UITrace("Error in SettingsViewModel.RemoveNetworkDriveCommandExecute: " + e.ToString());
            }
        }

        /// <summary>
        /// Marks the first Return key event as handled so no control acts on it, then unhooks
        /// itself. The new delegate matches the registered one because delegate equality compares
        /// target and method.
        /// </summary>
        private void PreProcessInputHandler(object sender, PreProcessInputEventArgs e)
        {
            System.Windows.Input.KeyEventArgs keyEventArgs = e.StagingItem.Input as System.Windows.Input.KeyEventArgs;
            if (keyEventArgs != null &&
                  keyEventArgs.Key == Key.Return)
            {
                keyEventArgs.Handled = true;
                InputManager.Current.PreProcessInput -= new PreProcessInputEventHandler(PreProcessInputHandler);
            }
        }
        /// <summary>
        /// The remove command is enabled only when at least one share path exists and neither a
        /// backup nor a restore is in progress.
        /// </summary>
        private bool RemoveNetworkDriveCommandCanExecute(object obj)
        {
            return (SharePaths != null && SharePaths.Count > 0 && !ViewModelService.Instance.IsBackupInProgress && !ViewModelService.Instance.IsRestoreInProgress) ? true : false;
        }
        #endregion

        #region LockSettings Commands
        /// <summary>
        /// Reads the USERNAME value from the IBCOMMON profile file under the app path and passes it
        /// to LockSettings. szTmp starts empty, so an empty string is passed if nothing is read
        /// into it.
        /// </summary>
        private void Instance_UpdateSettingsforLock()
        {
            try
            {
                string szTmp = string.Empty;
                ObjUtil.ReadUserProfile(GlobalOp.sAppPath + @"IBCOMMON\", ClientConstants.IBWINIDRIVEINI, ClientConstants.ELMERAIDRIVE, ClientConstants.USERNAME, ref szTmp);
                LockSettings(szTmp);
            }
            catch (Exception e)
            {
                ObjUtil.Write_UITrace("Error in Settings.Instance_UpdateSettingsforLock: " + e.Message);
            }
        }

        /// <summary>
        /// Handles two kinds of TCP message. A VerifyMapConnectionResponse is used only while
        /// waitingForResponse is set. On success the drive details are saved; on failure the
        /// password is cleared and focus returns to the password box. Either way the button is
        /// re-enabled. REDIRECTTOPREF selects the settings tab and maximizes the window only when
        /// login has succeeded. Exceptions go to both the TCP server log and the UI trace.
        /// </summary>
        private void Instance_MessageReceived(object sender, TCPMessage message)
        {
            try
            {
                if (message is VerifyMapConnectionResponse && waitingForResponse == true)
                {
                    // Clearing the flag first means a second response for the same request is
                    // ignored.
                    waitingForResponse = false;
                    NetUseCommandStatusTimer.Enabled = false;
                    NetUseCommandStatusTimer.Stop();

                    var response = message as VerifyMapConnectionResponse;
                    if (response != null)
                    {
                        if (response.IsSuccess)
                        {
                            ConnectingLabelVisible = false;
                            uiContext.Send(x => BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizationString("MSG_POPUP_SETTINGS_MAPDRIVE_CONNECTED"), PopupType.Info, WindowType.MessageBox), null);
                            SaveMapDriveDetails();
                            ViewModelService.Instance.RaiseWarningMessageVisibility();
                        }
                        else
                        {
                            string err = response.Error.Trim();
                            err = ObjUtil.GetErrorByPriority(new List<string> { err });
                            if (!string.IsNullOrEmpty(err))
                            {
                                // An error of "Access denied" becomes a new line, the localized
                                // reason label, then ": Access denied". That text fills the
                                // placeholder in the connection-failed message.
                                err = Environment.NewLine + LocalizationUtility.GetLocalizationString("MSG_REASON") + ": " + err;
                            }
                            else
                            {
                                err = LocalizationUtility.GetLocalizationString("MSG_UNABLE_TO_CONNECT_VALUE");
                            }
                            ConnectingLabelVisible = false;
                            uiContext.Send(x => BriveDorMessageBoxForm.Show(string.Format(LocalizationUtility.GetLocalizationString("MSG_POPUP_SETTINGS_MAPDRIVE_CONN_FAIL_REASON"), err), PopupType.Info, WindowType.MessageBox), null);
                            // Same reset as a rejected format in VerifyConnectionCommandExecute:
                            // the stored password is cleared at the selected drive's index, and
                            // the user name is kept.
                            var currmapItem = arrMapDetails[Drives.IndexOf(SelectedDrive)];
                            currmapItem.Password = Password = password = "";
                            currmapItem.username = UserName;
                            arrMapDetails[Drives.IndexOf(SelectedDrive)] = currmapItem;
                            FocusPassword?.Invoke();
                        }
                        EnableVerifyConnBtn();
                    }
                }
                else if (message is TCPCommand && (message as TCPCommand).Command == Commands.REDIRECTTOPREF)
                {
                    ShellViewModel shellViewModel = ShellViewModel.Instance();
                    if (shellViewModel.IsLoginSuccessful)
                    {
                        shellViewModel.IsSettingsTabSelected = true;
                        shellViewModel.InvokeWindowMaximizeStateEvent();
                    }
                }
            }
            catch (Exception e)
            {
                TCPServer.WriteLog("MapDriveSettingsControl message received exception :" + e.ToString() + Environment.NewLine);
                ObjUtil.Write_UITrace("Error in Settings.Instance_MessageReceived: " + e.Message);
            }
        }

        /// <summary>
        /// Re-enables the verify button only while a drive is still selected, and otherwise leaves
        /// it as it is. It is called by the response handler and by the 180-second fallback task,
        /// so it can run twice for one request.
        /// </summary>
        private void EnableVerifyConnBtn()
        {
            try
            {
                var driveIndex = Drives.ToList().FindIndex(x => x == SelectedDrive);
                if (driveIndex != -1)
                {
                    IsConnectionVerifyEnabled = true;
                }
            }
            catch (Exception e)
            {
                ObjUtil.Write_UITrace("Error in Settings.EnableVerifyConnBtn: " + e.Message);
            }
        }
        #endregion
    }
}
