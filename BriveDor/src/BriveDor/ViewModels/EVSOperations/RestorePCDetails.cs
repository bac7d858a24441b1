/*
 * Builds the list of backup devices that a restore view offers in its device combo box, either
 * from local backup metadata or from the online account. The public entry point picks the source
 * from the tree type given to the constructor: local trees read a dbpaths.xml file line by line,
 * while the online tree runs a "getdevicelist" operation on a worker thread and parses its output
 * file. Both paths wrap each device id between the same fixed prefix and suffix. Both return an
 * empty list when the dedup-server flag is off; the online path returns null when the operation
 * fails.
 */
using Client.ClientEVSOperations;
using Client.Utility;
using GarviNix.AppResource;
using GarviNix.Utility;
using BriveDor.ViewModels.LoginProcess;
using BriveDor.ViewModels.Utility;
using IDUserControlLib.ViewModels.Utility;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Xml;
using ResourceDictionary = GarviNix.AppResource.ResourceDictionary;

namespace BriveDor.ViewModels.EVSOperations
{
    public class RestorePCDetails
    {
        #region Intialize

        /// <summary>
        /// Helper built from the user paths and profile captured in the constructor; used for every
        /// file, path and trace call in this class.
        /// </summary>
        private Util objUtil;
        /// <summary>
        /// These values are snapshots taken at construction, so later changes to CurrentUserData
        /// are not seen by an existing instance.
        /// </summary>
        private string AppPath = string.Empty, ExePath = string.Empty, ProfileName = string.Empty, ELMERAIDRIVE = string.Empty;
        /// <summary>
        /// Chooses the device source: the default enum value means online, and any other value
        /// means local.
        /// </summary>
        private AuthListType RestoreTreeType;

        public RestorePCDetails(AuthListType authListType)
        {
            // Copies the current user's settings before creating the helper, which needs AppPath,
            // ExePath and ProfileName.
            AppPath = CurrentUserData.AppPath;
            ExePath = CurrentUserData.ExePath;
            ProfileName = CurrentUserData.ProfileName;
            ELMERAIDRIVE = ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
            objUtil = new Util(AppPath, ExePath, ProfileName);
            RestoreTreeType = authListType;
        }
        #endregion

        #region Public Method
        /// <summary>
        /// method to get deviceList
        /// </summary>
        /// <returns>returns device list</returns>
        public async Task<ObservableCollection<ComboBoxItemDeviceID>> GetDeviceList()
        {
            // Only the default AuthListType goes online; WimlibLocalTreeview, LocalTreeview and
            // any other value take the local path.
            if (RestoreTreeType == default(AuthListType))
            {
                return await GetOnlineDevicelist();
            }
            else
            {
                return await GetLocalDevicelist();
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Method to get local devicelist
        /// </summary>
        private async Task<ObservableCollection<ComboBoxItemDeviceID>> GetLocalDevicelist()
        {
            // Created up front so the caller gets an empty list, not null, when the dedup flag is
            // off or an exception is caught.
            ObservableCollection<ComboBoxItemDeviceID> deviceIDList = new ObservableCollection<ComboBoxItemDeviceID>();
            try
            {
                if (UtilDedup.Instance.IsDedupServer)
                {
                    BackupSetType bBackupSetType = BackupSetType.None;
                    // Maps the tree type to the backup set that decides which portable drive holds
                    // the metadata; any other tree type leaves it as None.
                    if (RestoreTreeType == AuthListType.WimlibLocalTreeview)
                    {
                        bBackupSetType = BackupSetType.LocalBackupset;
                    }
                    else if (RestoreTreeType == AuthListType.LocalTreeview)
                    {
                        bBackupSetType = BackupSetType.ExchangeDBBackupSet;
                    }
                    // If the metadata file is missing it is created first, so the read below has a
                    // file to open.
                    if (!File.Exists(objUtil.GetPortableDrive(AppPath, false, bBackupSetType) + ELMERAIDRIVE + "Local\\" + CurrentUserData.Username + "\\dbpaths.xml"))
                    {
                        GlobalOperation globalOp = new GlobalOperation();
                        objUtil.CreateLocalDBDeviceInfo(globalOp.sUsername, false, bBackupSetType);
                    }
                    // The same drive and user path is built again here and converted with
                    // ConvertToWinPath before reading.
                    ReadOutputFileContentforLocalBkp(Util.ConvertToWinPath(objUtil.GetPortableDrive(AppPath, false, bBackupSetType) + ELMERAIDRIVE + "Local\\" + CurrentUserData.Username + "\\dbpaths.xml"), ref deviceIDList);

                }
            }
            catch (Exception ex)
            {
                // Errors are only traced; the caller still receives whatever entries were added
                // before the failure.
                objUtil.Write_UITrace("Error in RestorePCDetails.GetLocalDevicelist " + ex.Message.ToString());
            }
            return deviceIDList;
        }
        /// <summary>
        /// Method to read the dbpaths.xml for updating combox in Restore treeview
        /// </summary>
        /// <param name="path"></param>
        public void ReadOutputFileContentforLocalBkp(string path, ref ObservableCollection<ComboBoxItemDeviceID> deviceIDList)
        {
            try
            {
                // Paths that are not drive locations get a leading double backslash, so the reader
                // opens them as network share paths.
                if (!Util.IsDriveLocation(path))
                {
                    path = "\\\\" + path.TrimStart('\\');
                }
                using (StreamReader objStreamReader = new StreamReader(path))
                {
                    // The path variable is reused to hold each line once the stream is open; the
                    // original path is no longer needed.
                    while ((path = objStreamReader.ReadLine()) != null)
                    {
                        if (!string.IsNullOrEmpty(path))
                        {
                            // Each line holding a dbpathinfo element is parsed as its own XML
                            // document, so the file is not loaded as a whole.
                            if (path.Contains("dbpathinfo"))
                            {
                                // A line that fails to parse or lacks an attribute is skipped
                                // silently, so one bad line does not drop the other devices.
                                try
                                {
                                    XmlDocument xmlDoc = new XmlDocument();
                                    // Clearing the resolver stops the parser from fetching
                                    // external DTDs or entities named in the line.
                                    xmlDoc.XmlResolver = null;
                                    xmlDoc.LoadXml(path);

                                    // Example: deviceid="123" gives DeviceID "5c0b1234b5z"; the
                                    // online path builds ids the same way, so both lists match.
                                    string deviceId = "5c0b" + xmlDoc.SelectSingleNode("dbpathinfo").Attributes.GetNamedItem("deviceid").Value + "4b5z";
                                    string nickName = xmlDoc.SelectSingleNode("dbpathinfo").Attributes.GetNamedItem("nickname").Value;
                                    string serverRoot = xmlDoc.SelectSingleNode("dbpathinfo").Attributes.GetNamedItem("serverroot").Value;
                                    deviceIDList.Add(new ComboBoxItemDeviceID() { ServerRoot = serverRoot, DeviceID = deviceId, NickName = nickName });

                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in RestorePCDetails.ReadOutputFileContentforLocalBkp " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Method to get online devicelist
        /// </summary>
        private async Task<ObservableCollection<ComboBoxItemDeviceID>> GetOnlineDevicelist()
        {
            // Stays empty when the dedup flag is off; set to null below when the operation fails.
            ObservableCollection<ComboBoxItemDeviceID> deviceIDList = new ObservableCollection<ComboBoxItemDeviceID>();
            if (UtilDedup.Instance.IsDedupServer)
            {
                try
                {
                    GlobalOperation GlobalOp = new GlobalOperation();
                    GlobalOp.sUsername = CurrentUserData.Username;
                    GlobalOp.sPassword = CurrentUserData.Password;
                    GlobalOp.sPvtKey = CurrentUserData.PrivateKey;
                    GlobalOp.sAppPath = CurrentUserData.AppPath;
                    GlobalOp.sEXEPath = CurrentUserData.ExePath;
                    GlobalOp.OpType = "getdevicelist";
                    // One GUID suffix is shared by the args, output and error file names, so
                    // parallel calls get separate files and stay tied together.
                    Guid guid = Guid.NewGuid();
                    string path = guid.ToString();
                    string tempData = string.Empty;
                    objUtil.VerifyAndReassignFileName(GlobalOp.sAppPath, "DeviceList_Args_" + path, ".txt", out tempData);
                    GlobalOp.sArgsFile = tempData;
                    objUtil.VerifyAndReassignFileName(GlobalOp.sAppPath, "Outfile_DeviceList_" + path, ".txt", out tempData);
                    GlobalOp.sOutputLog = tempData;
                    tempData = "";
                    objUtil.VerifyAndReassignFileName(GlobalOp.sAppPath, "ErrorFile_Devicelist_" + path, ".txt", out tempData);
                    GlobalOp.sErrorLog = tempData;
                    tempData = "";
                    // The terminate file name is per user rather than per call, and is reset to
                    // "0" before the run starts.
                    objUtil.VerifyAndReassignFileName(GlobalOp.sAppPath, "devicelist_term_" + Util.CurrentUser(GlobalOp.sAppPath), ".txt", out tempData);
                    GlobalOp.sTerminateFile = tempData;
                    GlobalOp.nTotRetryCount = 4;
                    GlobalOp.pWinProcess = System.Diagnostics.Process.GetCurrentProcess();
                    GlobalOp.sLocalTemp = Util.CurrentUser(AppPath) + "\\IDTEMP";
                    GlobalOp.nPortable = UserDetails.IDRIVEAPPLICATION;
                    WriteTerminateFile(GlobalOp.sTerminateFile, "0");
                    GlobalOp.bIsLocalBackup = false;
                    GlobalOp.nTotRetryCount = 4;
                    GlobalOp.sDestPath = "//";
                    string itemPath = string.Empty;

                    CallBackResult asyncResult = new CallBackResult(GlobalOp, itemPath);
                    asyncResult.IsSuccess = true;
                    objUtil.Write_UITrace("RestorePCDetails.GetOnlineDevicelist: ");
                    ExecuteThread executeThread = new ExecuteThread();
                    GlobalType.SearchMethods strucSearch = default(GlobalType.SearchMethods);
                    GlobalType.RenameDetail strucRename = default(GlobalType.RenameDetail);
                    // Task.Run moves the operation onto a thread-pool thread, so the calling UI
                    // thread waits without blocking.
                    TaskResults tR = await Task.Run(() => { return executeThread.ThreadInterfaceAsync(GlobalOp, strucSearch, strucRename, false); });
                    // Success needs both the executed flag and an empty error string; anything
                    // else takes the else branch and returns null.
                    if (tR.isExecuted && string.IsNullOrEmpty(tR.errors))
                    {
                        string sOutTempStr = string.Empty;
                        // The output is read from the app path plus the local temp folder, using
                        // the file name executeThread set in sOutData.
                        if (!objUtil.ReadUTF8file(GlobalOp.sAppPath + GlobalOp.sLocalTemp + "\\", executeThread.sOutData, out sOutTempStr, 0))
                        {
                            deviceIDList = null;
                        }
                        // Splitting on both "\r" and "\n" while dropping empties handles CRLF and
                        // LF output alike.
                        string[] arrLines = sOutTempStr.Split(new string[] { "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries);
                        foreach (string arrLine in arrLines)
                        {
                            // Only lines that look like self-closing tags are treated as device
                            // records; headers and other text are ignored.
                            if (arrLine.StartsWith("<") && arrLine.EndsWith("/>"))
                            {
                                string sServerroot = Util.GetAttributeValue("server_root=\"", arrLine.ToString());
                                string sDeviceid = "5c0b" + Util.GetAttributeValue("device_id=\"", arrLine.ToString()) + "4b5z";
                                string sNickname = Util.GetAttributeValue("nick_name=\"", arrLine.ToString());
                                string bucketType = Util.GetAttributeValue("bucket_type=\"", arrLine.ToString());

                                // sDeviceid always holds at least the fixed prefix and suffix, so
                                // in practice a record is kept when server_root and nick_name are
                                // present.
                                if (!string.IsNullOrEmpty(sServerroot) && !string.IsNullOrEmpty(sDeviceid) && !string.IsNullOrEmpty(sNickname))
                                {
                                    // The attributes are read again from the line here, along with
                                    // the optional fields os, bucket_ctime, ip, loc and uid.
                                    deviceIDList.Add(new ComboBoxItemDeviceID()
                                    {
                                        ServerRoot = Util.GetAttributeValue("server_root=\"", arrLine),
                                        DeviceID = "5c0b" + Util.GetAttributeValue("device_id=\"", arrLine) + "4b5z",
                                        NickName = Util.GetAttributeValue("nick_name=\"", arrLine),
                                        OperatingSystem = Util.GetAttributeValue("os=\"", arrLine),
                                        BucketCreationTime = Util.GetAttributeValue("bucket_ctime=\"", arrLine),
                                        IpAddress = Util.GetAttributeValue("ip=\"", arrLine),
                                        Location = Util.GetAttributeValue("loc=\"", arrLine),
                                        UID = Util.GetAttributeValue("uid=\"", arrLine),
                                        IsDesktopBucket = bucketType == "D"
                                    });
                                }
                            }
                        }
                    }
                    else
                    {
                        // The error text is lowercased before it is compared with the localized
                        // string; on a match the user is logged off with the DeleteOrAdopted
                        // reason.
                        if (tR.errors.ToLowerInvariant() == LocalizationUtility.GetLocalizationString("EVS_LOGIN_ERR_ENC_V_FAILED"))
                        {
                            objUtil.Write_UITrace(tR.errors);
                            new AccountLogout().LogOffFromAccount(AccountLogout.LogOffAccountReason.DeleteOrAdopted);
                        }
                        // Null tells the caller that the list could not be fetched, which differs
                        // from an account with no devices.
                        deviceIDList = null;
                    }

                }
                catch (Exception ex)
                {
                    // A caught exception returns the list as it stood, which may be empty or
                    // partly filled.
                    objUtil.Write_UITrace("Error in RestorePCDetails.GetOnlineDevicelist: " + ex.Message.ToString());
                }
            }
            return deviceIDList;
        }

        /// <summary>
        /// Method to Write data to terminate file
        /// </summary>
        /// <param name="file">filename</param>
        /// <param name="data">data to be written to the file </param>
        public void WriteTerminateFile(string file, string data)
        {
            // A fresh GlobalOperation is used here only for its sAppPath, which is passed as the
            // base path to the write helper.
            GlobalOperation GlobalOp = new GlobalOperation();
            try
            {
                objUtil.WriteintoUTF8file(GlobalOp.sAppPath, file, data, true);
            }
            catch (Exception ex)
            {
                // Write failures are traced and not rethrown, so the device-list operation still
                // runs.
                objUtil.Write_UITrace("Error in RestorePCDetails.WriteTerminateFile: " + ex.Message.ToString());
            }
        }
        #endregion

    }
}
