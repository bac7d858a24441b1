/*
 * Starts a backup on the user's request and checks first that it can run. BackupNowCommandExecute
 * is the entry point. It reads the user name, opens the selection dialog when the backup set is
 * empty and unlocked, then runs a series of guards: the service is running, no other backup is
 * underway, the destination drive is reachable and has credentials, and the folder is writable.
 * Any failed guard returns early, usually after a message box, so LaunchBackup is reached only
 * when all guards pass. BackupNow builds the operation parameters for the chosen backup type and
 * runs them on an ExecuteThread. ModifyBackupSetExecute merges a tree-view selection into the
 * backup set.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Client.ClientEVSOperations;
using Client.Utility;
using GarviNix.Utility;
using BriveDor.ViewModels.BaseViewModels;
using BriveDor.ViewModels.Utility;
using BriveDor.ViewModels.ViewModelServices;
using IDUserControlLib;
using IDUserControlLib.ViewModels.Folder_Selection;
using IDUserControlLib.ViewModels.MessageBoxServices;
using IDUserControlLib.ViewModels.Utility;
using IDUserControlLib.Views.Windows.NetworkPathBox;

namespace BriveDor.ViewModels.Backup
{
    public partial class BackupGridViewModel : BaseViewModel
    {
        /// <summary>
        /// Builds one GlobalOperation for the current BackupType, stamps it with a new session file
        /// and awaits its run on a fresh ExecuteThread. Any exception is caught below and written
        /// only to the UI trace.
        /// </summary>
        private async void BackupNow(object parameter)
        {
            try
            {
                string backupSessionFile = "";
                // The session file name is filled in through ref before any branch, so whichever
                // branch builds the parameters gets the same timestamp file.
                Util.CreateTimeStampFile(ref backupSessionFile);
                var thread1 = new ExecuteThread();
                // This default object is passed on as is, with no session file set, if BackupType
                // matches none of the four names checked below.
                Client.Utility.GlobalOperation gBkpOp = new Client.Utility.GlobalOperation();
                GlobalType.SearchMethods searchMethods = new GlobalType.SearchMethods();
                GlobalType.RenameDetail renameDetail = new GlobalType.RenameDetail();

                // Upper-casing with the invariant culture makes the match case-insensitive. MAPPED
                // takes the online parameter set here and is then adjusted by the next check.
                if (BackupType.ToUpper(CultureInfo.InvariantCulture) == "ONLINE" || BackupType.ToUpper(CultureInfo.InvariantCulture) == "MAPPED")
                {
                    gBkpOp = GetOnlineBackupParameters();
                    gBkpOp.sSessionFile = backupSessionFile;

                }
                // Placed after the online block so that IsNoStat lands on the mapped parameters
                // just built; it applies only when the dedup server flag is set.
                if (BackupType.ToUpper(CultureInfo.InvariantCulture) == "MAPPED" && UtilDedup.Instance.IsDedupServer)
                {
                    gBkpOp.IsNoStat = true;
                }

                // LOCAL and EXPRESS never overlap with ONLINE or MAPPED, so at most one of the two
                // builder branches replaces gBkpOp.
                if ((BackupType.ToUpper(CultureInfo.InvariantCulture) == "LOCAL") ||
                    (BackupType.ToUpper(CultureInfo.InvariantCulture) == "EXPRESS"))
                {
                    gBkpOp = GetLocalBackupParameters();
                    gBkpOp.sSessionFile = backupSessionFile;
                }
                // The thread is stored under OperationType.Backup before the await, so the entry
                // exists for the whole run.
                CurrentUserData.SetDictionary(OperationType.Backup,thread1);

                await thread1.ThreadInterfaceAsync(gBkpOp, searchMethods, renameDetail, false);
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace($"Error in {nameof(BackupGridViewModel)}.{nameof(BackupNow)}{ex.Message}");
            }
        }

        ///// <summary>
        ///// This function is called on Backup Now command execute.Required checks are done and then backup is performed
        ///// </summary>
        private async void BackupNowCommandExecute(object obj)
        {
            try
            {
                string userName = string.Empty;
                // The user name comes from the profile under the log path. It is used later for
                // the dedup profile path and the running-backup check.
                ObjUtil.ReadUserProfile(string.Concat(GlobalOp.sLogPath, IBCOMMON, @"\"), IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref userName);

                // With no items and an unlocked set, the user is first asked to choose files. The
                // result is then judged by the SelectedTreeViewItems check below.
                if (Items.Count <= 0 && !IsBackupContentLocked)
                {
                    ModifyBackupSetExecute(obj);
                }

                // If nothing is selected, the command ends here with no message.
                if (SelectedTreeViewItems.Count > 0)
                {
                    // A stopped service raises HandleServiceStopped for a listener to handle, and
                    // nothing else runs.
                    if (Util.IsServiceStopped())
                    {
                        HandleServiceStopped?.Invoke(this, new EventArgs());
                        return;
                    }

                    #region Server Backup
                    if (UtilDedup.Instance.IsDedupServer)
                    {
                        string deviceId = string.Empty;
                        string serverRoot = string.Empty;
                        // Retry to get the Device ID and Server Root up to five times
                        for (int retryCount = 0; retryCount < 5; retryCount++)
                        {
                            // Both values are reread on each pass. The loop ends as soon as both
                            // are non-empty, otherwise it waits one second. Thread.Sleep blocks
                            // the calling thread, so five misses cost about five seconds, and
                            // execution then continues with whatever values were read.
                            ObjUtil.ReadUserProfile(string.Concat(GlobalOp.sAppPath, IBCOMMON, @"\", userName, @"\"), IBWINSERVERINI, ELMERAIDRIVE, "DeviceId", ref deviceId);
                            ObjUtil.ReadUserProfile(string.Concat(GlobalOp.sAppPath, IBCOMMON, @"\", userName, @"\"), IBWINSERVERINI, ELMERAIDRIVE, "ServerRoot", ref serverRoot);
                            if (!string.IsNullOrEmpty(deviceId) && !string.IsNullOrEmpty(serverRoot))
                                break;
                            else
                                Thread.Sleep(1000);
                        }
                    }
                    #endregion

                    ObjUtil.Write_UITrace($"Started in BackupNowCommandExecute : {backupSetName}");

                    // The same "underway" message serves both the disk image check and the
                    // running-backup check.
                    string backupUnderwayMsg = LocalizationUtility.GetLocalizedMessage("MSG_BKPUNDERWAY");

                    // A running disk image executable blocks this backup unless bDiskImageRunning
                    // is true.
                    if (Util.IsExeRunning(this.IBID_DISKIMAGEBACKUPEXE) && this.bDiskImageRunning == false)
                    {
                        BriveDorMessageBoxForm.Show(backupUnderwayMsg, PopupType.INFO, WindowType.Main);
                        return;
                    }

                    // For a backup that is already running, the profile's backuptype decides.
                    // CDP_UNDERWAY is ended by writing "3" to SCH_TERM_FILE and logging an abort
                    // reason, and this backup then goes ahead. Any other mode stops here with the
                    // message.
                    if (Util.IsBackupRunning(userName))
                    {
                        var backmode = string.Empty;
                        ObjUtil.ReadUserProfile(string.Concat(GlobalOp.sAppPath, IBCOMMON, @"\", CurrentUserData.Username, @"\"), IBWINSERVERINI, ELMERAIDRIVE, "backuptype", ref backmode);
                        if (backmode == "CDP_UNDERWAY")
                        {
                            ObjUtil.WriteintoUTF8file(GlobalOp.sAppPath, SCH_TERM_FILE, "3", true);
                            ObjUtil.WriteAbortReason("schbackup", "36");
                        }
                        else
                        {
                            BriveDorMessageBoxForm.Show(backupUnderwayMsg, PopupType.INFO, WindowType.Main);
                            return;
                        }
                    }

                    // Destination checks apply only to LOCAL and EXPRESS. ONLINE skips straight to
                    // UpdateBackupDestination and the launch.
                    if (BackupControlType == Util.BackupControlType.LOCAL || BackupControlType == Util.BackupControlType.EXPRESS)
                    {
                        DriveDetails driveDetails;
                        if (BackupControlType == Util.BackupControlType.LOCAL)
                            driveDetails = BackupViewModelService.Instance.SelectedLocalDrive;
                        else
                            driveDetails = BackupViewModelService.Instance.SelectedExpressDrive;

                        bool isDriveLocationCheck = false;
                        string driveLocationCheck = string.Empty;
                        string strUNCPath = string.Empty;

                        //check if drive is unc path or not. if unc path then go to auth process
                        if (
                            Util.IsDriveLocation(driveDetails.Path) &&
                            driveDetails.DriveConnectionType == DriveConnectionType.NetworkDrive
                            )
                        {
                            // This marks a network drive addressed by a drive location, and
                            // strUNCPath receives the share it maps to. The flag chooses both the
                            // credential lookup mode and which login dialog is shown below.
                            isDriveLocationCheck = true;
                            driveLocationCheck = driveDetails.Path;
                            strUNCPath = ObjUtil.GetUNCPath(driveLocationCheck);
                            if (!string.IsNullOrEmpty(strUNCPath))
                            {
                                // The connection test uses the first character of the path plus a
                                // colon, so "T:\Data" is tested as "T:". The empty block means a
                                // connected drive simply continues.
                                if (CheckMapDrive.IsNetworkDriveConnected(Convert.ToString(driveDetails.Path[0]) + ":")) { }
                                else
                                {
                                    BriveDorMessageBoxForm.Show(String.Format(LocalizationUtility.GetLocalizedMessage("MSG_BACKUP_DRIVE_NOT_CONNECTED"),
                                    driveDetails.DisplayName), PopupType.INFO, WindowType.Main);
                                    return;
                                }
                            }
                        }

                        if (driveDetails.DriveConnectionType == DriveConnectionType.NetworkDrive)
                        {
                            // With no network available, no credential or path check is attempted.
                            if (!GarviNix.Utility.NetworkManager.NetworkManager.IsAvailable)
                            {
                                BriveDorMessageBoxForm.Show(Util.GetMsg("Connection cannot be established to unc path.",
                                    driveDetails.DisplayName), PopupType.INFO, WindowType.Main);
                                return;
                            }

                            // When no mapping was resolved, the path itself is used as the share,
                            // for example a plain \\server\share destination.
                            if (string.IsNullOrEmpty(strUNCPath))
                            {
                                strUNCPath = driveDetails.Path;
                            }

                            //as per vault by adding : in the drive name.
                            //issue identified when drive path is mapped to folder path eg: T:\SomeActiveDirectoryFolder
                            if (isDriveLocationCheck)
                            {
                                // For a drive root, strips any trailing backslashes and colons, then
                                // appends one colon, so a root like "T:\" becomes "T:". A path with a
                                // folder after the drive letter is left as it is. The stored credentials
                                // are looked up by this drive-letter form, not by the folder path.
                                if (driveDetails.Path.TrimEnd('\\', ':').Length == 1)
                                    driveDetails.Path = string.Concat(driveDetails.Path.TrimEnd('\\', ':'), ":");
                            }

                            // Stored credentials are looked up first by the full UNC path.
                            var MapsInformation = ObjUtil.ReadMapInformation(driveLocationCheck, strUNCPath, isDriveLocationCheck, true);
                            //IS 217 : if its null, then try to apply with root folder wherein username/cred exists
                            if (MapsInformation == null)
                            {
                                // The fallback key is the first UNC segment. For
                                // "\\srv\share\dir", trimming and splitting yields "srv", so
                                // credentials saved for the server root can serve any share on it.
                                MapsInformation = ObjUtil.ReadMapInformation(driveLocationCheck, strUNCPath.Trim('\\').Split('\\')[0], isDriveLocationCheck, true);
                            }

                            // A missing record, or an empty user name or password, sends the user
                            // to a login dialog. Complete credentials skip the prompt.
                            if (MapsInformation == null || string.IsNullOrEmpty(MapsInformation.UserName) || string.IsNullOrEmpty(MapsInformation.Password))
                            {
                                // A plain network path is verified through
                                // VerifyNetworkPathWindow. If its status is false, the failure is
                                // traced and the backup stops.
                                if (!isDriveLocationCheck)
                                {
                                    VerifyNetworkPathWindow objNetworkPathWindow = new VerifyNetworkPathWindow(false, driveDetails.Path)
                                    {
                                        Topmost = true
                                    };
                                    objNetworkPathWindow.ShowDialog();

                                    if (!objNetworkPathWindow.status)
                                    {
                                        ObjUtil.Write_UITrace(" Could not connect to the server: " + driveDetails.Path);
                                        return;
                                    }
                                }
                                else
                                {

                                    // A mapped drive gets MapDriveAuthWindow instead, owned by the
                                    // window whose ToString text equals "BriveDor.Shell". That
                                    // owner is disabled while the dialog is open, so the dialog
                                    // opens centred on it.
                                    MapDriveAuthWindow objNetworkPathWindow = new MapDriveAuthWindow(driveLocationCheck, strUNCPath, false);
                                    foreach (Window current in System.Windows.Application.Current.Windows)
                                    {
                                        if (current.ToString().Equals("BriveDor.Shell"))
                                        {
                                            objNetworkPathWindow.Owner = current;
                                            objNetworkPathWindow.Owner.IsEnabled = false;
                                        }
                                    }

                                    objNetworkPathWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                                    objNetworkPathWindow.ShowDialog();
                                    // The outcome is read from the dialog's view model Result;
                                    // false ends the command.
                                    if (!(objNetworkPathWindow.DataContext as MapDriveAuthWindowViewModel).Result)
                                    {
                                        return;
                                    }
                                }
                            }
                        }

                        // Runs after authentication so the credentials are in place before
                        // probing. Reachability is checked with the timeout argument 4000.
                        if (driveDetails.DriveConnectionType == DriveConnectionType.NetworkDrive && !await ObjUtil.CheckDirectoryFoundAsync(driveDetails.Path, 4000))
                        {
                            BriveDorMessageBoxForm.Show(String.Format(LocalizationUtility.GetLocalizedMessage("MSG_BACKUP_DRIVE_NOT_CONNECTED"),
                                driveDetails.DisplayName), PopupType.INFO, WindowType.Main);
                            return;

                        }

                        else if (driveDetails.DriveConnectionType != DriveConnectionType.NetworkDrive && new DriveInfo(driveDetails.Path).IsReady == false)
                        {
                            // A local drive that is not ready gets a message by kind: SD cards get
                            // the Wi-Fi message, all others the drive-not-connected message.
                            if (driveDetails.DriveConnectionType == DriveConnectionType.SDCard)
                            {
                                BriveDorMessageBoxForm.Show(String.Format(LocalizationUtility.GetLocalizedMessage("MSG_BACKUP_WIFI_NOT_CONNECTED"),
                                    driveDetails.DisplayName), PopupType.INFO, WindowType.Main);
                            }
                            else
                            {
                                BriveDorMessageBoxForm.Show(String.Format(LocalizationUtility.GetLocalizedMessage("MSG_BACKUP_DRIVE_NOT_CONNECTED"),
                                    driveDetails.DisplayName), PopupType.INFO, WindowType.Main);
                            }

                            return;
                        }

                        ObjUtil.Write_UITrace("Before ChkforWriteAccess_Folder Backup Destination path: " + driveDetails.Path + "\\" +
                            UserDetails.strPortablePath + "\\");

                        // A destination starting with a backslash is a UNC path. Its server and
                        // share are split out and checked through the net use helper. A failure
                        // shows a fixed English message and stops.
                        string backupDrive = driveDetails.Path;

                        //check if destination path / drive path is connected via corp network or not, if not then show the popup Message

                        if (backupDrive.StartsWith(@"\"))
                        {
                            string strServerName = string.Empty;
                            string strShareFolder = string.Empty;
                            List<string> pLstPasswordInNetUse = new List<string>();
                            string strUNCIp = string.Empty;

                            ObjUtil.GetUNCPath(driveDetails.Path, ref strServerName,
                                             ref strShareFolder, false);
                            ObjUtil.Write_Trace("AddNetworkDrives.Unc path " + backupDrive + " - " + strServerName + " - " + strShareFolder);

                            // Trailing backslashes are trimmed so "\\srv\share\" is checked as
                            // "\\srv\share".
                            if (!ObjUtil.CheckNetUseCommand(backupDrive.TrimEnd('\\'), strServerName, strShareFolder, ref pLstPasswordInNetUse, ref strUNCIp))
                            {
                                BriveDorMessageBoxForm.Show(backupDrive + " is not connected .Please check the network connection and try again.",
                                    PopupType.INFO, WindowType.Main);
                                return;
                            }
                        }


                        // Write access is tested on the user's portable folder under the drive,
                        // e.g. "E:" + "\" + strPortablePath + "\", not on the drive root.
                        if (await ObjUtil.ChkforWriteAccess_Folder(driveDetails.Path + "\\" + UserDetails.strPortablePath + "\\", true) == true)
                        {
                            if (driveDetails.DriveConnectionType == DriveConnectionType.SDCard)
                            {
                                // The value starts as "0", and only a value of "1" turns on the
                                // check for a running scheduled Wi-Fi backup.
                                string wifelmeRaSchedule = "0";
                                ObjUtil.ReadUserProfile(string.Concat(GlobalOp.sAppPath, IBCOMMON, @"\"), IBWINIDRIVEINI, ELMERAIDRIVE, "WifelmeRaSch", ref wifelmeRaSchedule);
                                if (wifelmeRaSchedule == "1")
                                {
                                    // If the background or service executable is running, the user
                                    // is asked. Yes writes "3" to SCH_TERM_FILE and continues,
                                    // while No cancels this backup.
                                    if (Util.IsExeRunning(GarviNix.AppResource.ResourceDictionary.Resources.GetResource("BackgroundExe")) ||
                                        Util.IsExeRunning(GarviNix.AppResource.ResourceDictionary.Resources.GetResource("ServiceExe")))
                                    {
                                        if (BriveDorMessageBoxForm.ShowYesNoDialog(LocalizationUtility.GetLocalizedMessage("MSG_WIFI_SCH_IN_PROG"), PopupType.QUESTION, WindowType.Main))
                                        {
                                            ObjUtil.WriteintoUTF8file(GlobalOp.sAppPath, SCH_TERM_FILE, "3", true);
                                        }
                                        else
                                        {
                                            return;
                                        }
                                    }
                                }

                            }
                            // The backup file lists are refreshed, and the checked path becomes
                            // backupDestinationPath for LaunchBackup.
                            UpdateBackupFiles(false);
                            backupDestinationPath = driveDetails.Path;
                            driveDetails = null;
                        }
                        else
                        {
                            BriveDorMessageBoxForm.Show(
                                Util.GetMsg(LocalizationUtility.GetLocalizedMessage("MSG_PERMISSONDENIED"), driveDetails.DisplayName), PopupType.INFO, WindowType.Main);
                            return;
                        }
                    }

                    // For ONLINE, the destination field is refreshed here instead of through the
                    // drive checks above.
                    if (BackupControlType == Util.BackupControlType.ONLINE)
                    {
                        UpdateBackupDestination();
                    }
                    // LaunchBackup gets the path recorded at the drive step for LOCAL or EXPRESS.
                    // For ONLINE it gets the field's value after UpdateBackupDestination.
                    LaunchBackup(backupDestinationPath, false);
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace($"Error in {nameof(BackupGridViewModel)}.{nameof(BackupNowCommandExecute)}{ex.Message}");
            }
        }

        /// <summary>
        /// Shows the given tree-view dialog modally over the window that holds the calling control.
        /// On confirmation it compares the selection before and after and applies the change.
        /// AddNetworkItemstoBackupset may veto the change, in which case the items are not updated.
        /// </summary>
        private async void ModifyBackupSetExecute(object obj, TreeViewWindow treeViewWindow)
        {
            try
            {
                string title = LocalizationUtility.GetLocalizedMessage("LBLSELECTFILESFORBKP");
                UserControl view = obj as UserControl;
                // obj is expected to be a UserControl; Window.GetWindow finds the window that
                // hosts it, and that window is disabled while the dialog is shown.
                treeViewWindow.Owner = Window.GetWindow(view);
                treeViewWindow.Owner.IsEnabled = false;

                List<String> oldSelectedItemList = new List<string>();

                if (SelectedTreeViewItems != null)
                {
                    // The current selection is copied with duplicates removed before the dialog
                    // opens, so the comparison uses the pre-dialog state.
                    oldSelectedItemList = SelectedTreeViewItems.Distinct().ToList();
                }

                // GetValueOrDefault turns a null dialog result into false, so closing the dialog
                // counts as cancel.
                if (treeViewWindow.ShowDialog().GetValueOrDefault())
                {
                    List<String> newSelectedItemList = new List<string>();

                    if (treeViewWindow.SelectedItems != null)
                    {
                        // The dialog's new selection is deduplicated the same way, so repeated
                        // paths do not count as changes.
                        newSelectedItemList = treeViewWindow.SelectedItems.Distinct().ToList();
                    }

                    if (!AddNetworkItemstoBackupset(oldSelectedItemList, newSelectedItemList, treeViewWindow))
                    {
                        return;
                    }

                    // Unlike BackupNow, this comparison is case-sensitive: only the exact text
                    // "local" passes false, and every other BackupType passes true.
                    InternalUpdateItems(BackupType != "local");
                }
            }
            catch (Exception e1)
            {
                ObjUtil.Write_UITrace("Error in BackupGridViewModel.ModifyBackupSetExecute " + e1.Message);
                // The second trace entry adds the full exception text, including the stack trace,
                // after the short message above.
                string lError = "Location: " + GetType().Name + "." + MethodBase.GetCurrentMethod().Name + ". Error: " + e1.ToString();
                ObjUtil.Write_UITrace(lError);
            }
        }
    }
}
