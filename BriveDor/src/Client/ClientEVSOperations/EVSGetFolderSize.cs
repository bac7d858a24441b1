/*
 * Works out the size and file count of a restore folder, shows them in a message box and returns
 * the formatted size. The constructor stores the path, globals and backup flag and reads three
 * resource strings that are later used to find the profile file. cont_GetFolderSizeAsync turns the
 * path into slash form and fills a GlobalOperation for a "getsize" job. It then takes one of two
 * routes. If IsWimFolder is set, it finds the local backup folder from the user profile, checks
 * the encryption key hash and runs a wimlib size command on a background task; otherwise it runs
 * the job through ExecuteThread, using snapshot settings when IsSnapshot is set, and parses tagged
 * lines from the output file. Exceptions are logged and the FolderSize field is returned either
 * way.
 */
using System;
using System.IO;
using System.Linq;
using System.Diagnostics;
using Client.Utility;
using System.Threading.Tasks;
using GarviNix;
using GarviNix.Utility;
using IDUserControlLib.ViewModels.Utility;
using BriveDor.ViewModels.ViewModelServices;
using IDUserControlLib.ViewModels.MessageBoxServices;
using BriveDor.ViewModels.LoginProcess;
using static GarviNix.Utility.Util;
using AppResource = GarviNix.AppResource;


namespace Client.ClientEVSOperations
{
    class EVSGetFolderSize
    {
        /// <summary>
        /// Selects the wimlib route in cont_GetFolderSizeAsync; it is only read there, so it must
        /// be set before the call.
        /// </summary>
        public bool IsWimFolder = false;
        /// <summary>
        /// Rewritten in place by cont_GetFolderSizeAsync, so after a call it holds the
        /// slash-delimited form rather than the path passed to the constructor.
        /// </summary>
        private string m_sPath;
        private GarviNix.Utility.EVSGlobals objGlobal;
        /// <summary>
        /// These three resource values are read once in the constructor and joined with the log
        /// path to locate the profile file read in the wimlib route.
        /// </summary>
        private string IBWINIDRIVEINI = "";
        private string ELMERAIDRIVE = "";
        private string IBCOMMON = "";
        private bool m_IsLocalBackup;
        /// <summary>
        /// Result fields; FolderSize is the return value and stays "" when no route reaches a
        /// result on a first call.
        /// </summary>
        private string FolderSize = "";
        private string fCount = "";
        /// <summary>
        /// Only written to the trace log by the wimlib route.
        /// </summary>
        public string Indexes = "";
        /// <summary>
        /// Holds the localization key of the message last shown, so a caller can see whether the
        /// folder or the device-quota text was used.
        /// </summary>
        public string messageKey = "";
        public bool IsSnapshot = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="EVSGetFolderSize"/> class.
        /// </summary>
        /// <param name="path">Input Path</param>
        /// <param name="objGlobalParam">Global parameter</param>
        /// <param name="isLocalBackup">if set to <c>true</c> [is local backup].</param>
        public EVSGetFolderSize(string path, EVSGlobals objGlobalParam, bool isLocalBackup,bool isSnapshot = false)
        {
            objGlobal = objGlobalParam;
            m_sPath = path;
            m_IsLocalBackup = isLocalBackup;
            IsSnapshot = isSnapshot;
            IBWINIDRIVEINI = AppResource.ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
            ELMERAIDRIVE = AppResource.ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
            IBCOMMON = AppResource.ResourceDictionary.Resources.GetResource("IBCOMMON");
        }

        /// <summary>
        /// Gets the folder size.
        /// </summary>
        /// <param name="showMsgbox">if set to <c>true</c> the root folder is reported as device quota.</param>
        /// <returns></returns>
        public async Task<string> cont_GetFolderSizeAsync(bool showMsgbox = false)
        {
            string sFetch = "";
            string[] sArr = null;

            string folderSizeMessage = LocalizationUtility.GetLocalizedMessage("MSG_CALC_FOLDER_SIZE");

            GarviNix.Utility.GlobalType.SearchMethods strucSearch = new GarviNix.Utility.GlobalType.SearchMethods();
            GarviNix.Utility.GlobalType.RenameDetail strucRename = new GarviNix.Utility.GlobalType.RenameDetail();
            Client.Utility.Parser objParser = new Client.Utility.Parser();
            ExecuteThread m_threadExecute = new ExecuteThread();
            Client.Utility.GlobalOperation m_GlobalOp = new Client.Utility.GlobalOperation();
            // Shared helper for tracing, profile reads and output-file reads, built from the
            // operation's log and exe paths and the stripped profile name.
            GarviNix.Utility.Util objUtil = new GarviNix.Utility.Util(m_GlobalOp.sLogPath, m_GlobalOp.sEXEPath, GarviNix.Utility.Util.StripSpecialChars(GarviNix.Utility.Util.GetCurrentProfilename()));

            try
            {
                // 1st Argument : Replace network path \ to /
                m_sPath = m_sPath.Replace("\\", "/");

                // With "C:\\Data" the replace gives "C:/Data", then "/C:/Data", then "/C:/Data/";
                // an empty path becomes "/", which is the value the device-quota checks compare
                // against.
                if (!m_sPath.StartsWith("/"))
                {
                    m_sPath = "/" + m_sPath;
                }

                if (!m_sPath.EndsWith("/"))
                {
                    m_sPath = m_sPath + "/";
                }

                // 1st Argument ends here...

                m_GlobalOp.OpType = "getsize";
                // Argument, terminate, output and error file names identify this job; the snapshot
                // branch overrides them.
                m_GlobalOp.sArgsFile = "GetSize_Args.txt";
                m_GlobalOp.sSourcePath = m_sPath;
                m_GlobalOp.nTotRetryCount = 4;
                m_GlobalOp.frmHandle = 0;
                m_GlobalOp.pWinProcess = Process.GetCurrentProcess();
                // The terminate file name carries the current user, so each user gets a separate
                // file.
                m_GlobalOp.sTerminateFile = "GetSize_term_" + GarviNix.Utility.Util.CurrentUser(m_GlobalOp.sLogPath) + ".txt";
                m_GlobalOp.sLocalTemp = GarviNix.Utility.Util.CurrentUser(m_GlobalOp.sLogPath) + "\\IDTEMP";
                m_GlobalOp.sOutputLog = "OutputFile_GetFolderSize.txt";
                m_GlobalOp.sErrorLog = "ErrorFile_GetFolderSize.txt";
                m_GlobalOp.deviceID = objGlobal.DeviceId;
                m_GlobalOp.bIsLocalBackup = m_IsLocalBackup;

                //For Portable
                if (UserDetails.IDRIVEAPPLICATION == (int)UserDetails.application.Portable || UserDetails.IDRIVEAPPLICATION == (int)UserDetails.application.OldPortable || m_IsLocalBackup)
                {
                    // Portable installs and local backups also get the portable mode and a
                    // portable path that ends with the user name and a backslash.
                    m_GlobalOp.nPortable = UserDetails.IDRIVEAPPLICATION;
                    m_GlobalOp.sPortablePath = objUtil.GetPortablePath(BriveDor.ViewModels.Utility.CurrentUserData.AppPath, GarviNix.Utility.BackupSetType.FILE) + m_GlobalOp.sUsername + @"\";
                }

                objUtil.Write_UITrace("EVSGetFolderSize.cont_GetFolderSizeAsync: ");
                if (IsWimFolder)
                {
                    GarviNix.Wimlib.WimLibSizeCommand sizecommand;

                    // Drive colons become separators and doubled slashes collapse, e.g.
                    // "/C:/Data/" becomes "/C//Data/" and then "/C/Data/".
                    m_sPath = m_sPath.Replace(':', '/');
                    m_sPath = m_sPath.Replace("//", "/");
                    string dID = string.Empty;
                    try
                    {
                        // dID is the server root on a dedup server and the device ID otherwise; it
                        // stays empty when no device is selected or the lookup throws, since that
                        // exception is swallowed.
                        if (ViewModelService.Instance.SelectedDeviceInRestore != null)
                        {
                            if (UtilDedup.Instance.IsDedupServer)
                                dID = ViewModelService.Instance.SelectedDeviceInRestore.ServerRoot;
                            else
                                dID = ViewModelService.Instance.SelectedDeviceInRestore.DeviceID;
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                    string localPath = string.Empty;
                    try
                    {
                        string folder = "BriveDorLocal";
                        string localPortableDrivePath = string.Empty;
                        string localPortableDriveName = string.Empty;
                        // Both values come from the profile file in the IBCOMMON folder under the
                        // log path and are parsed together into the drive type and path.
                        objUtil.ReadUserProfile(m_GlobalOp.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LocalPortableDrive", ref localPortableDrivePath);
                        objUtil.ReadUserProfile(m_GlobalOp.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LocalPortableNameAndType", ref localPortableDriveName);
                        GarviNix.Utility.DriveDetails bkplocation = GarviNix.Utility.DriveDetails.ParseDriveString(localPortableDrivePath, localPortableDriveName);
                        if (bkplocation.DriveConnectionType == GarviNix.Utility.DriveConnectionType.LocalDrive)
                        {
                            // For a local drive the stored path is reduced to its letter, so "E\\"
                            // becomes "E:\\BriveDorLocal\\".
                            localPath = string.Format(@"{0}:\{1}\", bkplocation.Path.Trim(new char[] { '\\' }), folder);
                        }
                        else if (bkplocation.Path.StartsWith("\\") && bkplocation.DriveConnectionType == GarviNix.Utility.DriveConnectionType.Shared)
                        {

                            // For a shared path starting with a backslash, a drive location gets
                            // only ":\\" appended; any other share gets the BriveDorLocal folder
                            // appended.
                            localPath = Util.IsDriveLocation(bkplocation.Path) ? bkplocation.Path + ":\\" : bkplocation.Path + "\\" + folder + "\\";
                        }
                        else
                        {
                            // Any other drive type is trimmed of backslashes and treated as a
                            // drive letter, e.g. "F" gives "F:\\BriveDorLocal\\".
                            localPath = bkplocation.Path.Trim(new char[] { '\\' }) + ":\\" + folder + "\\";
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                    localPath = Path.Combine(localPath, "Local", m_GlobalOp.sUsername, dID) + "\\";
                    // Working folder handed to the key check and the size command.
                    var outputPath = Path.Combine(m_GlobalOp.sAppPath, objUtil.IBCOMMON, m_GlobalOp.sUsername, "idwtemp");
                    var wimlibConfigHelper = new GarviNix.Wimlib.WimlibConfigHelper(localPath, objUtil, RestoreViewModelService.Instance.SelectedWimRestoreOption);

                    // When the key hash check fails, no size command runs: the message shows "0"
                    // for both size and count and the current FolderSize is returned.
                    if (!wimlibConfigHelper.VerifyHashForEncKey(outputPath))
                    {
                        messageKey = "MSG_FOLDERSIZANDCOUNT";
                        if (showMsgbox && m_sPath == "/")
                        {
                            messageKey = "MSG_DEVICE_QUOTA";
                        }
                        BriveDorMessageBoxForm.Show(Util.GetMsg(LocalizationUtility.GetLocalizedMessage(messageKey), "0", "0"), PopupType.InfoMessage);
                        return (FolderSize);
                    }
                    GarviNix.Wimlib.WimFileConfigInfo info = wimlibConfigHelper.GetSelectedWimFileInfo(RestoreViewModelService.Instance.SelectedWimVersion);
                    objUtil.Write_Trace("Local indexes for size command : " + this.Indexes);
                    // When the reference list holds two or more entries, its order is reversed
                    // before it is passed to the size command.
                    var reflst = wimlibConfigHelper.GetRefWims(RestoreViewModelService.Instance.SelectedWimVersion);
                    if (reflst.Count > 1)
                    {
                        reflst.Reverse();
                    }
                    sizecommand = new GarviNix.Wimlib.WimLibSizeCommand(info.WimFilePath, outputPath, reflst);
                    // The command runs on a thread-pool task over every index ("all") and the
                    // normalized m_sPath; the earlier "" assignment is overwritten straight away.
                    var sizetask = Task.Run(() =>
                    {
                        sizecommand.Curr_index = "all";
                        sizecommand.FolderPath = "";
                        sizecommand.FolderPath = this.m_sPath;
                        sizecommand.Execute();
                    });
                    // Polls every 100 ms, then awaits the finished task so an exception thrown
                    // inside Execute reaches the outer catch before the totals are read below.
                    while (!sizetask.IsCompleted)
                    {
                        await Task.Delay(100);
                    }
                    await sizetask;
                    // Totals are read only after the task has completed, so they reflect the whole
                    // run.
                    this.FolderSize = GarviNix.Utility.Util.FormatSize(sizecommand.TotalFolderSize);
                    this.fCount = Convert.ToString(sizecommand.TotalFilesCount);
                    objUtil.Write_Trace("Local folder size calculated : " + this.FolderSize);
                    // Notifies the view-model service that the size result is ready, before the
                    // message box is shown.
                    BriveDor.ViewModels.ViewModelServices.ViewModelService.Instance.GetFolderSizeLoaded();
                    messageKey = "MSG_FOLDERSIZANDCOUNT";

                    // Only the root path with showMsgbox set switches to the device-quota text;
                    // every other case uses the folder size-and-count text.
                    if (showMsgbox && m_sPath == "/")
                    {
                        messageKey = "MSG_DEVICE_QUOTA";
                    }
                    IDUserControlLib.ViewModels.MessageBoxServices.BriveDorMessageBoxForm.Show(Util.GetMsg(LocalizationUtility.GetLocalizedMessage(messageKey), FolderSize, fCount), PopupType.InfoMessage);
                    sizecommand = null;
                    sizetask = null;

                }
                else
                {
                    // Stays null unless IsSnapshot is set, so a plain size job passes no snapshot
                    // detail to the thread interface.
                    object snapshotstruct = null;
                    if (IsSnapshot)
                    {
                        // A snapshot run replaces the operation type and every file name set
                        // earlier, and places the terminate file inside the user's IDTEMP folder.
                        m_GlobalOp.OpType = "snap-shot";
                        m_GlobalOp.sArgsFile = "Snapshot_Args_GetFolderSize.txt";
                        m_GlobalOp.sTerminateFile = GarviNix.Utility.Util.CurrentUser(m_GlobalOp.sLogPath) + @"\IDTEMP\Snapshot_GetFolderSize_term_" + GarviNix.Utility.Util.CurrentUser(m_GlobalOp.sLogPath) + ".txt";
                        m_GlobalOp.sLocalTemp = GarviNix.Utility.Util.CurrentUser(m_GlobalOp.sLogPath) + "\\IDTEMP";
                        m_GlobalOp.sOutputLog = "OutputFile_Snapshot_GetFolderSize.txt";
                        m_GlobalOp.sErrorLog = "ErrorFile_Snapshot_GetFolderSize.txt";
                        strucSearch.snapshotSize = true;
                        // The snapshot range runs from 1 January 1980 up to the date selected in
                        // the restore view.
                        snapshotstruct = new GarviNix.Utility.GlobalType.SnapshotDetail { startDate = new DateTime(1980, 1, 1), endDate = (DateTime)RestoreViewModelService.Instance.SnapshotSelectedDate };
                    }

                    // The job runs on a thread-pool task; it counts as a success only if it
                    // reports isExecuted with an empty error string.
                    TaskResults taskResult = await Task.Run(() => m_threadExecute.ThreadInterfaceAsync(m_GlobalOp, strucSearch, strucRename, false, snapshotstruct));

                    if (taskResult.isExecuted == true && string.IsNullOrEmpty(taskResult.errors))
                    {
                        string dataOut = "";
                        AttributeDetails attribute = new AttributeDetails();
                        // Output is read from the app path plus the local temp folder, using the
                        // file name the executor reports in sOutData; empty content skips parsing
                        // and the message.
                        if (objUtil.ReadUTF8file(m_GlobalOp.sAppPath + "\\" + m_GlobalOp.sLocalTemp + "\\", m_threadExecute.sOutData, ref dataOut, 0) == true && dataOut != "")
                        {
                            // Splitting on both '\n' and '\r' leaves empty entries between CR LF
                            // pairs; those are skipped below. Output with no line break gives a
                            // single entry and is not parsed.
                            sArr = dataOut.Split(new Char[] { '\n', '\r' });

                            if (sArr.Length > 1)
                            {
                                for (long i = 0; i <= sArr.Length - 1; i++)
                                {
                                    if (sArr[i] != "")
                                    {
                                        sFetch = sArr[i];
                                        // Any text before the first '<' is dropped, so "x <a
                                        // .../>" becomes "<a .../>"; only lines that start with
                                        // '<' and end with "/>" are parsed.
                                        int j = sFetch.IndexOf('<');
                                        if (j > 0)
                                            sFetch = sFetch.Substring(j);
                                        if (sFetch.StartsWith("<") && sFetch.EndsWith("/>"))
                                        {
                                            if (objParser.XMLParser(m_GlobalOp, sFetch, ref attribute, "") == true)
                                            {
                                                // Each parsed line overwrites the earlier values, so
                                                // the last non-empty size and count win.
                                                if (attribute.fSize != "")
                                                    FolderSize = attribute.fSize;

                                                if (attribute.fCount != "")
                                                    fCount = attribute.fCount;
                                            }
                                        }
                                    }
                                }
                            }

                            // A value such as "1024 Bytes" is reduced to "1024", converted to
                            // int64 and formatted. If the result is not a number, long.Parse
                            // throws, the outer catch logs it and no message is shown.
                            string sizeStr = FolderSize.Replace("Bytes", "").Trim();
                            FolderSize = GarviNix.Utility.Util.FormatSize(long.Parse(GarviNix.Utility.Util.ConvertToType("int64", sizeStr)));
                            // Clears the loading flag on the restore tree view models once the
                            // size is known.
                            RestoreViewModelService.Instance.RestoreVM.RestoreOnlineTreeVM.IsTreeLoading = false;
                            RestoreViewModelService.Instance.RestoreVM.RestoreExpressTreeVM.IsTreeLoading = false;
                            RestoreViewModelService.Instance.RestoreVM.RestoreExpressTreeVM.IsTreeLoading = false;
                            RestoreViewModelService.Instance.RestoreVM.RestoreTreeVM.IsTreeLoading = false;

                            messageKey = "MSG_FOLDERSIZANDCOUNT";
                            if (showMsgbox && m_sPath == "/")
                            {
                                messageKey = "MSG_DEVICE_QUOTA";
                            }
                            IDUserControlLib.ViewModels.MessageBoxServices.BriveDorMessageBoxForm.Show(Util.GetMsg(LocalizationUtility.GetLocalizedMessage(messageKey), FolderSize, fCount), PopupType.InfoMessage);

                        }
                    }
                    else
                    {
                        // Failed jobs are logged; if the lowercased error matches the localized
                        // EVS_LOGIN_ERR_ENC_V_FAILED string, the private key view is raised
                        // through Logout.
                        if (taskResult.errors != "")
                        {
                            objUtil.Write_UITrace(taskResult.errors);
                            if (taskResult.errors.ToLowerInvariant() == LocalizationUtility.GetLocalizationString("EVS_LOGIN_ERR_ENC_V_FAILED"))
                            {
                                Logout logout = new Logout();
                                logout.RaiseShowPvtKeyView();
                            }
                        }
                    }
                }
            }
            catch (Exception s)
            {
                // Every exception on either route ends here and is only traced, so callers get no
                // exception and must rely on the returned string.
                objUtil.Write_UITrace("Error in EVSGetFolderSize.cont_GetFolderSizeAsync: " + s.Message.ToString());
            }
            // Returns the formatted size, or the field's earlier value ("" on a first call) when
            // no result was produced.
            return this.FolderSize;
        }

    }
}
