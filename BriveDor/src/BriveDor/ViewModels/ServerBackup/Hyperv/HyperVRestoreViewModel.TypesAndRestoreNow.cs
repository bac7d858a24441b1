/*
 * Sets up and starts a Hyper-V restore for the restore view. It also declares the nested enums and
 * delegate types the view model uses. RestoreNow fills one GlobalOperation from the signed-in
 * user's data, the chosen tree type and the shared view-model services. It marks the UI busy,
 * sends a stop command over TCP and registers the ExecuteThread under the Restore operation. It
 * then awaits that thread, passing a snapshot date range only for snapshot restores. The busy
 * flags are reset only in the catch block.
 */
using System;
using System.Threading.Tasks;
using Client.ClientEVSOperations;
using Client.Utility;
using BriveDor.ViewModels.BaseViewModels;
using BriveDor.ViewModels.EVSOperations;
using BriveDor.ViewModels.TCP;
using BriveDor.ViewModels.Utility;
using BriveDor.ViewModels.ViewModelServices;
using TreeControls.Tree;
using GarviNix.Utility;
using GarviNix.TCP;

namespace BriveDor.ViewModels.ServerBackup.Hyperv
{
    public partial class HyperVRestoreViewModel : BaseViewModel, ITreeModel
    {
        private enum RestoreSourceMode
        {
            Cloud,
            Local
        }

        public enum PowerAction
        {
            PowerOffAndRestore,

            IgnoreAndContinue,
        }

        public delegate void GridViewColumnWidthHandler(TreeNode t);

        public delegate void GridViewResetHandler();

        public delegate void SnapShotViewHandler();

        public delegate void IsRestoreTreeLoadComplete(bool IsRestoreCompleted);

        public delegate void IsRestoreTreeAnyItemIsChecked(bool anyItemChecked);

        /// <summary>
        /// Start restoring process
        /// </summary>
        /// <returns>Run asynchronously</returns>
        private async Task RestoreNow()
        {
            try
            {
                string pathName = "HyperVStreamingRestoresetData";
                string commandLineUsername = string.Empty;
                // Fills commandLineUsername through ref, and the value is later passed on as
                // sSessionFile.
                Util.CreateTimeStampFile(ref commandLineUsername);

                // Stays false unless the tree is the snapshot tree. The trash branch sets it to
                // false again.
                bool isSnapShot = default(bool);
                ExecuteThread executeThread = new ExecuteThread();

                GlobalOperation globalOperation = new GlobalOperation();
                GlobalType.SearchMethods srchMethod = new GlobalType.SearchMethods();
                GlobalType.RenameDetail renameDetail = new GlobalType.RenameDetail();

                globalOperation.sUsername = CurrentUserData.Username;

                // Locks the grid and raises the in-progress flag before any setup work, so a
                // failure below must undo them in the catch block.
                ViewModelService.Instance.IsTreeLoading = false;
                ViewModelService.Instance.IsRestoreInProgress = true;
                this.IsRestoreGridEnabled = false;

                // The device ID is taken only for the online and snapshot trees. The check at 75
                // then clears it on non-dedup servers, so a device ID is sent only on dedup
                // servers.
                if (this.RestoreType.Equals(AuthListType.OnlineTreeview) || this.RestoreType.Equals(AuthListType.SnaphotTreeview))
                {
                    if (ViewModelService.Instance.SelectedDeviceInRestore != null)
                    {
                        globalOperation.deviceID = ViewModelService.Instance.SelectedDeviceInRestore.DeviceID;
                    }
                }

                if (!UtilDedup.Instance.IsDedupServer)
                {
                    globalOperation.deviceID = null;
                }

                // A non-dedup server with a version number uses that number, and every other case
                // sends "0". For example, on a dedup server with NonDedupVersionNum "3",
                // sRestoreVersion is "0" while SystemVersionRestoreNumber is still 3.
                if (!string.IsNullOrEmpty(RestoreViewModelService.Instance.RestoreVM.NonDedupVersionNum) && !UtilDedup.Instance.IsDedupServer)
                {
                    globalOperation.sRestoreVersion = RestoreViewModelService.Instance.RestoreVM.NonDedupVersionNum;
                }
                else
                {
                    globalOperation.sRestoreVersion = "0";
                }

                int systemVersion = 0;
                if (!string.IsNullOrEmpty(RestoreViewModelService.Instance.RestoreVM.NonDedupVersionNum))
                {
                    // Convert.ToInt32 throws on a non-numeric string. That exception ends in the
                    // catch block, which unlocks the grid.
                    systemVersion = Convert.ToInt32(RestoreViewModelService.Instance.RestoreVM.NonDedupVersionNum);
                }

                globalOperation.SystemVersionRestoreNumber = systemVersion;
                globalOperation.sPassword = CurrentUserData.Password;
                globalOperation.sPvtKey = CurrentUserData.PrivateKey;

                globalOperation.sSourcePath = @"/";
                globalOperation.sDestPath = this.RestoreDiskPath;
                globalOperation.nTotRetryCount = 100;

                globalOperation.OpName = "restore";
                globalOperation.OpType = "Restore";
                globalOperation.sVSSTempPath = CurrentUserData.AppPath;
                globalOperation.sLocalTemp = CurrentUserData.ProfileName + "\\" + "RestoreTemp";

                // A version restore reads the list-view restore set file. Any other restore reads
                // the Hyper-V streaming restore set file named in pathName.
                if (ViewModelService.Instance.IsVersionRestore)
                {
                    globalOperation.sBkpsetFile = ViewModelUtility.GetRestoreSetDataFileName("ListViewRestoreSet");
                }
                else
                {
                    globalOperation.sBkpsetFile = ViewModelUtility.GetRestoreSetDataFileName(pathName);
                }

                globalOperation.sPortablePath = string.Empty;
                globalOperation.sSessionFile = commandLineUsername;
                globalOperation.sPortNum = "443";
                globalOperation.bIsLocalBackup = false;
                globalOperation.IsMappedDriveBackup = false;
                globalOperation.IsImpersonationRequired = false;

                // RestoreType holds one value, so isTrashRestore and IsSnapShotRestore are never
                // both true.
                if (this.RestoreType.Equals(AuthListType.TrashTreeview))
                {
                    isSnapShot = false;
                    globalOperation.isTrashRestore = true;
                }
                else
                {
                    globalOperation.isTrashRestore = false;
                }

                if (this.RestoreType.Equals(AuthListType.SnaphotTreeview))
                {
                    globalOperation.IsSnapShotRestore = true;
                    isSnapShot = true;
                }
                else
                {
                    globalOperation.IsSnapShotRestore = false;
                }

                // Marks the operation as a VM restore only when the Hyper-V manager restore option
                // is selected.
                if (this.IsHyperManagerRestoreSelected)
                {
                    globalOperation.IsVmRestore = true;
                }
                else
                {
                    globalOperation.IsVmRestore = false;
                }

                globalOperation.IsMultiEngineBackup = true;

                // The terminate file name is per user. For a user named "user1" it becomes
                // "restore_term_user1.txt".
                globalOperation.sTerminateFile = "restore_term_" + globalOperation.sUsername + ".txt";
                globalOperation.bNoMirrorPath = true;

                EVSDBStatus dbstatus = new EVSDBStatus();
                dbstatus.UpdateFastRestoreStatus();

                // The stop command goes out over TCP before the restore thread is registered or
                // started.
                BkpRestStopCommand backupStop = new BkpRestStopCommand(globalOperation.sUsername, false, "0");
                TCPClientOperations.Instance.SendMessage(backupStop);

                // Stores the thread under OperationType.Restore before it runs, so it can be
                // looked up while the restore is active.
                CurrentUserData.SetDictionary(OperationType.Restore, executeThread);

                if (globalOperation.IsSnapShotRestore)
                {
                    // startDate.Value and SnapshotSelectedDate.Value throw if either date is
                    // unset. That exception is caught below.
                    await executeThread.ThreadInterfaceAsync(globalOperation, srchMethod, renameDetail, isSnapShot, new GlobalType.SnapshotDetail() { startDate = this.RestoreSnapShotHeaderVM.startDate.Value, endDate = RestoreViewModelService.Instance.SnapshotSelectedDate.Value });
                }
                else
                {
                    await executeThread.ThreadInterfaceAsync(globalOperation, srchMethod, renameDetail, isSnapShot, null);
                }
            }
            catch (Exception exe)
            {
                // Logs the message, then unlocks the grid and clears the in-progress flag so the
                // user can start another restore.
                this.ObjUtil.Write_UITrace("Error in RestoreGridViewModel.RestoreNow: " + exe.Message.ToString());
                this.IsRestoreGridEnabled = true;
                ViewModelService.Instance.IsRestoreInProgress = false;
            }
        }
    }
}
