/*
 * Defines callback delegates and a private restore-source enum for the VMware restore view model,
 * plus two async methods that talk to the backup engine through a GlobalOperation and an
 * ExecuteThread. RestorePCDetails runs a "getdevicelist" operation on a background thread on dedup
 * servers, reads the engine's UTF-8 output file and turns each self-closing tag line into a
 * ComboBoxItemDeviceID, sorted by nickname with the current PC moved to the top. StartRestore
 * first makes sure VDDK is available for vSphere or local restores, then writes a fresh
 * Streaming_Restore.ini and a restore-set data file describing the target. It then fills a
 * GlobalOperation and awaits ExecuteThread.ThreadInterfaceAsync, passing a snapshot date range
 * only for snapshot restores. Both methods read credentials and paths from CurrentUserData and set
 * flags on the shared ViewModelService.Instance.
 */
#region Namespaces

using Client;
using ClientEVSOperations = Client.ClientEVSOperations;
using GarviNix;
using GarviNix.Utility;
using BriveDor.ViewModels.BaseViewModels;
using BriveDor.ViewModels.EVSOperations;
using BriveDor.ViewModels.TCP;
using BriveDor.ViewModels.Utility;
using BriveDor.ViewModels.ViewModelServices;
using IDUserControlLib.ViewModels.MessageBoxServices;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using TreeControls.Tree;
using System.Windows;

#endregion Namespaces

namespace BriveDor.ViewModels.ServerBackup.VMWare
{
    public partial class VMwareRestoreViewModel : BaseViewModel, ITreeModel
    {
        #region Delegates

        public delegate void AddChildrenToTreeViewHandler();

        public delegate void GridViewColumnWidthHandler(TreeNode t);

        public delegate void GridViewResetHandler();

        public delegate void IsRestoreTreeAnyItemIsChecked(bool anyItemChecked);

        public delegate void IsRestoreTreeLoadComplete(bool IsRestoreCompleted);

        public delegate void SnapShotViewHandler();

        #endregion Delegates

        #region Enumerations

        /// <summary>
        /// Names the two places a restore can read from; it is declared here but not used in this
        /// part of the class.
        /// </summary>
        private enum RestoreSourceMode
        {
            Cloud,
            Local
        }

        #endregion Enumerations

        #region Methods

        /// <summary>
        /// Only dedup servers are queried; otherwise the empty collection is returned. A failed
        /// command yields null, and an exception is logged and the collection is returned as it
        /// stood when the exception was thrown.
        /// </summary>
        private async Task<ObservableCollection<ComboBoxItemDeviceID>> RestorePCDetails()
        {
            ObservableCollection<ComboBoxItemDeviceID> DeviceList = new ObservableCollection<ComboBoxItemDeviceID>();
            if (UtilDedup.Instance.IsDedupServer)
            {
                Client.Utility.GlobalOperation GlobalOp = new Client.Utility.GlobalOperation();
                ClientEVSOperations.ExecuteThread executeThread = new ClientEVSOperations.ExecuteThread();
                GlobalType.SearchMethods strucSearch = new GlobalType.SearchMethods();
                GlobalType.RenameDetail strucRename = new GlobalType.RenameDetail();
                try
                {
                    GlobalOp.sUsername = CurrentUserData.Username;
                    GlobalOp.sPassword = CurrentUserData.Password;
                    GlobalOp.sPvtKey = CurrentUserData.PrivateKey;
                    GlobalOp.sAppPath = CurrentUserData.AppPath;
                    GlobalOp.sEXEPath = CurrentUserData.ExePath;

                    // The engine reads its instructions from this GlobalOperation, so the
                    // operation type and the file paths below must be set before GetDeviceList
                    // runs.
                    GlobalOp.OpType = "getdevicelist";
                    // One GUID is shared by the args, output and error file names, so files from
                    // separate calls of this method do not collide. The terminate file is named by
                    // user instead.
                    string strGUID = Guid.NewGuid().ToString();

                    string szFileName = string.Empty;
                    // VerifyAndReassignFileName fills szFileName through its ref argument, built
                    // from the app path, the base name and the ".txt" extension.
                    objUtil.VerifyAndReassignFileName(GlobalOp.sAppPath, "DeviceList_Args_" + strGUID, ".txt", ref szFileName);
                    GlobalOp.sArgsFile = szFileName;

                    objUtil.VerifyAndReassignFileName(GlobalOp.sAppPath, "Outfile_DeviceList_" + strGUID, ".txt", ref szFileName);
                    GlobalOp.sOutputLog = szFileName;

                    szFileName = "";
                    objUtil.VerifyAndReassignFileName(GlobalOp.sAppPath, "ErrorFile_Devicelist_" + strGUID, ".txt", ref szFileName);
                    GlobalOp.sErrorLog = szFileName;

                    szFileName = "";
                    objUtil.VerifyAndReassignFileName(GlobalOp.sAppPath, "devicelist_term_" + Util.CurrentUser(GlobalOp.sAppPath), ".txt", ref szFileName);
                    GlobalOp.sTerminateFile = szFileName;
                    GlobalOp.nTotRetryCount = 4;
                    GlobalOp.pWinProcess = Process.GetCurrentProcess();
                    GlobalOp.sLocalTemp = Util.CurrentUser(AppPath) + @"\" + @"IDTEMP";
                    GlobalOp.nPortable = Client.Utility.UserDetails.IDRIVEAPPLICATION;
                    // The terminate file is written with "0" before the operation is started.
                    WriteTerminateFile(GlobalOp.sTerminateFile, "0");

                    GlobalOp.bIsLocalBackup = false;
                    GlobalOp.nTotRetryCount = 4;
                    GlobalOp.sDestPath = @"//";

                    string szMessage = string.Empty;
                    EVSOperations.CallBackResult CallBackRestul = new EVSOperations.CallBackResult(GlobalOp, szMessage);
                    CallBackRestul.IsSuccess = true;

                    // Task.Run keeps the blocking device-list call off the calling thread, and the
                    // await resumes here with its TaskResults.
                    ClientEVSOperations.TaskResults resultSet = await Task.Run(() => GetDeviceList(GlobalOp, executeThread, strucSearch, strucRename));
                    // Success needs both an executed command and an empty error string. Anything
                    // else falls to the else branch, which returns null.
                    if (resultSet.isExecuted && string.IsNullOrEmpty(resultSet.errors))
                    {
                        string szOutputContent = string.Empty;
                        // The output file name comes from executeThread.sOutData and is looked up
                        // under the app path plus the local temp folder plus a backslash.
                        bool bRet = objUtil.ReadUTF8file(GlobalOp.sAppPath + GlobalOp.sLocalTemp + @"\", executeThread.sOutData, ref szOutputContent, 0);
                        if (bRet == false)
                        {
                            DeviceList = null;
                        }
                        // Splitting on "\r" and "\n" with RemoveEmptyEntries handles both CRLF and
                        // LF output without producing blank entries.
                        var newLines = szOutputContent.Split(new string[] { "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries);
                        foreach (var strdevice in newLines)
                        {
                            // Only lines that start with "<" and end with "/>" are read as device
                            // entries. Headers and any other text lines are ignored.
                            if (strdevice.StartsWith("<") && strdevice.EndsWith("/>"))
                            {
                                string strServerRoot = Util.GetAttributeValue("server_root=\"", strdevice.ToString());
                                // The device_id attribute is wrapped in a fixed prefix and suffix.
                                // That is the form compared against CurrentUserData.DeviceId
                                // below.
                                string strDeviceID = "5c0b" + Util.GetAttributeValue("device_id=\"", strdevice.ToString()) + "4b5z";
                                string strNickName = Util.GetAttributeValue("nick_name=\"", strdevice.ToString());
                                string bucketType = Util.GetAttributeValue("bucket_type=\"", strdevice.ToString());
                                // Because of the added prefix and suffix, strDeviceID is never
                                // empty. In practice this check only drops lines missing
                                // server_root or nick_name.
                                if (!string.IsNullOrEmpty(strServerRoot) && !string.IsNullOrEmpty(strDeviceID) && !string.IsNullOrEmpty(strNickName))
                                {
                                    // The attributes are read again from the line for the new
                                    // item. A bucket_type of "D" marks a desktop bucket, and any
                                    // other or missing value leaves it false.
                                    DeviceList.Add(new ComboBoxItemDeviceID()
                                    {
                                        ServerRoot = Util.GetAttributeValue("server_root=\"", strdevice)
                                       ,
                                        DeviceID = "5c0b" + Util.GetAttributeValue("device_id=\"", strdevice) + "4b5z"
                                       ,
                                        NickName = Util.GetAttributeValue("nick_name=\"", strdevice)
                                       ,
                                        OperatingSystem = Util.GetAttributeValue("os=\"", strdevice)
                                       ,
                                        BucketCreationTime = Util.GetAttributeValue("bucket_ctime=\"", strdevice)
                                       ,
                                        IpAddress = Util.GetAttributeValue("ip=\"", strdevice)
                                       ,
                                        Location = Util.GetAttributeValue("loc=\"", strdevice)
                                       ,
                                        UID = Util.GetAttributeValue("uid=\"", strdevice),
                                        IsDesktopBucket = bucketType == "D"
                                    });
                                }
                            }
                        }

                        if (DeviceList != null && DeviceList.Any())
                        {
                            ObservableCollection<ComboBoxItemDeviceID> sortedList = DeviceList;
                            // Sorts ascending by nickname into a new collection, which replaces
                            // DeviceList.
                            DeviceList = new ObservableCollection<ComboBoxItemDeviceID>(sortedList.OrderBy(x => x.NickName));
                            // The entry for this machine is moved to the front and gets thisPC
                            // appended to its nickname. For example, a sorted list [Alpha, Beta,
                            // Gamma] with Gamma as the current device becomes [Gamma+thisPC,
                            // Alpha, Beta].
                            var obj = DeviceList.Where(x => x.DeviceID == CurrentUserData.DeviceId);
                            if (obj.Any())
                            {
                                ComboBoxItemDeviceID selectedObject = obj.FirstOrDefault();
                                DeviceList.Remove(selectedObject);
                                selectedObject.NickName += thisPC;
                                DeviceList.Insert(0, selectedObject);
                            }
                            if (ObjUtil.CheckforMobileOnlyAcc(CurrentUserData.Username) && !obj.Any())
                            {
                            }
                        }
                    }
                    else
                    {
                        objUtil.WriteTrace("[DeviceList] DeviceList command failure");
                        CallBackRestul.IsSuccess = false;
                        // The error text is compared in lower case, so any casing of "encryption
                        // verification failed" sets the shared private-key failure flag.
                        if (resultSet.errors.ToLowerInvariant() == "encryption verification failed")
                        {
                            ViewModelService.Instance.IsPrivateKeyAuthenticationFailed = true;
                        }
                        DeviceList = null;
                    }
                    CallBackRestul = null;
                }
                catch (Exception ex)
                {
                    objUtil.WriteTrace("Error in RestorePCDetails.GetOnlineDevicelist: " + ex.Message.ToString());
                }
            }
            return DeviceList;
        }

        /// <summary>
        /// async void means callers cannot await this or see its exceptions. Every failure is
        /// handled by the catch below, which logs it and clears IsRestoreInProgress.
        /// </summary>
        private async void StartRestore()
        {
            try
            {
                // VDDK is needed only when restoring to a vSphere host or restoring from local. If
                // it cannot be made ready, the snapshot back button is re-enabled and the restore
                // stops before any flag or file is touched.
                if (IsVSphereRestoreSelected || IsRestoreFromLocal)
                {
                    if (!DownLoadVddkIfRequired())
                    {
                        if (IsSnapshotViewVisible)
                        {
                            IsSnapshotBackButtonEnabled = true;
                        }
                        BriveDorMessageBoxForm.Show("Could not start VDDK service while downloading or unzipping. Try again.", PopupType.ErrorMessage);
                        return;
                    }
                }
                // The in-progress flag is raised before setup begins. In this method it is lowered
                // again only in the catch block.
                ViewModelService.Instance.IsRestoreInProgress = true;
                string desPath = RestoreDiskPath;
                string restoreSetData = "VMwareStreamingRestoresetData";
                string currTime = "";
                // CreateTimeStampFile returns its timestamp through currTime, which is later
                // passed to the engine as the session file.
                Util.CreateTimeStampFile(ref currTime);
                bool IsSnapshot = false;
                ClientEVSOperations.ExecuteThread executeThread = new ClientEVSOperations.ExecuteThread();
                Client.Utility.GlobalOperation GlobalOp = new Client.Utility.GlobalOperation();
                GlobalType.SearchMethods strucSearch = new GlobalType.SearchMethods();
                GlobalType.RenameDetail strucRename = new GlobalType.RenameDetail();
                GlobalOp.sUsername = CurrentUserData.Username;
                ViewModelService.Instance.IsTreeLoading = false;
                // The previous Streaming_Restore.ini is deleted so that keys from an earlier
                // restore, such as old VM name mappings, are not carried into this one.
                string streamingLocalFilePath = ViewModelUtility.GetStreamingFilePath("Streaming_Restore.ini");
                if (File.Exists(streamingLocalFilePath))
                {
                    SecureFile.Delete(streamingLocalFilePath);
                }
                // In snapshot view, both the backup-set file name and the restore-set data name
                // switch to "ListViewRestoreSet". The data written below and the file the engine
                // reads then refer to the same set.
                if (IsSnapshotViewVisible)
                {
                    GlobalOp.IsSnapShotRestore = true;
                    IsSnapshot = true;
                    GlobalOp.sBkpsetFile = ViewModelUtility.GetRestoreSetDataFileName("ListViewRestoreSet");
                    restoreSetData = "ListViewRestoreSet";
                }
                else
                {
                    GlobalOp.IsSnapShotRestore = false;
                    GlobalOp.sBkpsetFile = ViewModelUtility.GetRestoreSetDataFileName(restoreSetData);
                }
                if (IsVSphereRestoreSelected)
                {
                    ViewModelUtility.WriteRestoreSetData(SearchSelectedVms, restoreSetData);
                    objUtil.WritePrivateProfileString("StreamingRestore", "type", "vm", streamingLocalFilePath);
                    // For an ESXi host the destination is the host address. For vCenter it is the
                    // ESXi host chosen for the restore, which is also written as targethost. Other
                    // host types leave both subtype and sDestPath unset here.
                    if (VMwarehostType == Util.VMwareHostType.Esxi)
                    {
                        objUtil.WritePrivateProfileString("StreamingRestore", "subtype", "Esxi", streamingLocalFilePath);
                        GlobalOp.sDestPath = VMWareIPAdress;
                    }
                    else if (VMwarehostType == Util.VMwareHostType.VCenter)
                    {
                        objUtil.WritePrivateProfileString("StreamingRestore", "subtype", "Vcenter", streamingLocalFilePath);
                        objUtil.WritePrivateProfileString("StreamingRestore", "targethost", SelectedEsxiHostForRestore, streamingLocalFilePath);
                        GlobalOp.sDestPath = SelectedEsxiHostForRestore;
                    }

                    objUtil.WritePrivateProfileString("StreamingRestore", "ipaddress", VMWareIPAdress, streamingLocalFilePath);
                    objUtil.WritePrivateProfileString("StreamingRestore", "user", VMWareUserName, streamingLocalFilePath);
                    objUtil.WritePrivateProfileString("StreamingRestore", "password", VMWarePassword, streamingLocalFilePath);
                    objUtil.WritePrivateProfileString("StreamingRestore", "port", VMWarePort, streamingLocalFilePath);
                    objUtil.WritePrivateProfileString("StreamingRestore", "datastore", SelectedDataStoreForRestore, streamingLocalFilePath);
                    // Each selected VM adds a key named by its machine name whose value is the new
                    // VM name. Two VMs with the same machine name would write the same key.
                    foreach (VMDisplayModel data in SelectedVMs)
                    {
                        objUtil.WritePrivateProfileString("StreamingRestore", data.MachineName, data.NewVMName, streamingLocalFilePath);
                    }
                    // These four settings are written as the text of the values, for example
                    // "True" or "False" for booleans.
                    objUtil.WritePrivateProfileString("Settings", "powerOffAndContinue", RestoreSettings.powerOffAndContinue.ToString(), streamingLocalFilePath);
                    objUtil.WritePrivateProfileString("Settings", "IgnoreAndContinue", RestoreSettings.ignoreAndContinuePoweredOnVM.ToString(), streamingLocalFilePath);
                    objUtil.WritePrivateProfileString("Settings", "PowerOnAfterRestore", PowerOnAfterRestore.ToString(), streamingLocalFilePath);
                    objUtil.WritePrivateProfileString("Settings", "OverWriteExistingVM", OverWriteExistingVM.ToString(), streamingLocalFilePath);
                    GlobalOp.IsVmRestore = true;
                }
                else
                {
                    // Virtual-disk restores write the restore set from GetRestoreSetList and use
                    // the disk path and extension as destination and subtype.
                    ViewModelUtility.WriteRestoreSetData(GetRestoreSetList(), restoreSetData);
                    objUtil.WritePrivateProfileString("StreamingRestore", "type", "virtualdisk", streamingLocalFilePath);
                    objUtil.WritePrivateProfileString("StreamingRestore", "destination", RestoreDiskPath, streamingLocalFilePath);
                    objUtil.WritePrivateProfileString("StreamingRestore", "subtype", RestoreDiskExtension, streamingLocalFilePath);
                    // For ".img" the subtype key is written a second time with "raw" after the
                    // extension.
                    if (RestoreDiskExtension == ".img")
                    {
                        objUtil.WritePrivateProfileString("StreamingRestore", "subtype", "raw", streamingLocalFilePath);
                    }
                    GlobalOp.IsVmRestore = false;
                }

                // A device is passed only for online or snapshot tree restores, and only when one
                // has been selected.
                if (RestoreType.Equals(AuthListType.OnlineTreeview) || RestoreType.Equals(AuthListType.SnaphotTreeview))
                {
                    if (ViewModelService.Instance.SelectedDeviceInRestore != null)
                    {
                        GlobalOp.deviceID = ViewModelService.Instance.SelectedDeviceInRestore.DeviceID;
                    }
                }
                // Non-dedup servers never get a device ID, even if one was set just above.
                if (!UtilDedup.Instance.IsDedupServer)
                    GlobalOp.deviceID = null;
                // Only a non-dedup server with a version number uses it as the restore version.
                // Every other case sends "0".
                if (!string.IsNullOrEmpty(RestoreViewModelService.Instance.RestoreVM.NonDedupVersionNum) && !UtilDedup.Instance.IsDedupServer)
                {
                    GlobalOp.sRestoreVersion = RestoreViewModelService.Instance.RestoreVM.NonDedupVersionNum;
                }
                else
                {
                    GlobalOp.sRestoreVersion = "0";
                }
                int SystemVersionRestoreNumber = 0;
                if (!string.IsNullOrEmpty(RestoreViewModelService.Instance.RestoreVM.NonDedupVersionNum))
                {
                    // Convert.ToInt32 throws on non-numeric text. That exception ends up in the
                    // catch, which abandons the restore.
                    SystemVersionRestoreNumber = Convert.ToInt32(RestoreViewModelService.Instance.RestoreVM.NonDedupVersionNum);
                }

                GlobalOp.SystemVersionRestoreNumber = SystemVersionRestoreNumber;
                GlobalOp.sPassword = CurrentUserData.Password;
                GlobalOp.sPvtKey = CurrentUserData.PrivateKey;
                GlobalOp.sSourcePath = "/";

                // vSphere restores already set sDestPath from the host above. Other restores use
                // the disk path captured at the start of the method.
                if (!IsVSphereRestoreSelected)
                {
                    GlobalOp.sDestPath = desPath;
                }
                GlobalOp.nTotRetryCount = 100;
                GlobalOp.OpName = "restore";
                GlobalOp.OpType = "Restore";
                GlobalOp.sVSSTempPath = CurrentUserData.AppPath;
                GlobalOp.sLocalTemp = CurrentUserData.ProfileName + @"\" + @"RestoreTemp";
                GlobalOp.sPortablePath = "";
                GlobalOp.sSessionFile = currTime;
                GlobalOp.sPortNum = "443";
                GlobalOp.bIsLocalBackup = false;
                GlobalOp.IsMappedDriveBackup = false;
                GlobalOp.IsImpersonationRequired = false;
                GlobalOp.isTrashRestore = false;
                GlobalOp.IsMultiEngineBackup = true;
                // The terminate file name is built from the user name alone, so every restore for
                // the same user uses the same file.
                GlobalOp.sTerminateFile = "restore_term_" + GlobalOp.sUsername + ".txt";
                GlobalOp.bNoMirrorPath = true;
                EVSDBStatus evsDBSTATUS = new EVSDBStatus();
                evsDBSTATUS.UpdateFastRestoreStatus();

                // A stop command for this user is sent before the new restore starts.
                // executeThread is then registered under OperationType.Restore so it can be found
                // by operation type.
                TCPClientOperations.Instance.SendMessage(new GarviNix.TCP.BkpRestStopCommand(GlobalOp.sUsername, false, "0"));
                CurrentUserData.SetDictionary(OperationType.Restore, executeThread);
                if (GlobalOp.IsSnapShotRestore)
                {
                    // Casting to DateTime throws if either value is null. The range runs from the
                    // header view model's start date to the snapshot date selected in the restore
                    // service.
                    GlobalType.SnapshotDetail snapshot = new GlobalType.SnapshotDetail
                    {
                        startDate = (DateTime)RestoreSnapShotHeaderVM.startDate,
                        endDate = (DateTime)RestoreViewModelService.Instance.SnapshotSelectedDate,
                    };
                    await executeThread.ThreadInterfaceAsync(GlobalOp, strucSearch, strucRename, IsSnapshot, snapshot);
                }
                else
                {
                    await executeThread.ThreadInterfaceAsync(GlobalOp, strucSearch, strucRename, IsSnapshot, null);
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in RestoreGridViewModel.RestoreNow: " + ex.Message.ToString());
                ViewModelService.Instance.IsRestoreInProgress = false;
            }
        }

        #endregion Methods
    }
}
