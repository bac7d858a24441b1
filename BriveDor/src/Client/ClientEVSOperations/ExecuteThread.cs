using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Linq;
using Client.Forms;
using Client.Utility;
using GarviNix.AppResource;
using GarviNix.BackupRestore;
using GarviNix.TCP;
using GarviNix.Utility;

namespace Client.ClientEVSOperations
{
    /// <summary>
    /// Result of one engine operation run through ThreadInterfaceAsync: whether the engine ran to
    /// its end, and the engine's error text (empty when none).
    /// </summary>
    public struct TaskResults
    {
        public bool isExecuted;
        public string errors;
    }

    /// <summary>
    /// Runs one operation of the engine for the client (list, search, rename, delete, size,
    /// quota ...): the operation is named by GlobalOperation.OpType and described by the search
    /// and rename structures. The engine writes its XML output to sOutData in the operation's
    /// temp folder (GlobalOp.sAppPath\GlobalOp.sLocalTemp), which the callers read. A restore is
    /// a whole job that the service runs.
    /// </summary>
    public class ExecuteThread
    {
        /// <summary>Output file of the last operation, in the operation's temp folder.</summary>
        public string sOutData = string.Empty;

        public delegate void AuthListOutputHandler(Dictionary<string, string> authlist, bool bNeedDateTimeConversiontoLocal = false);

        /// <summary>
        /// One entry of a listing the engine writes to its standard output (auth-list, device
        /// list, snapshot): the attributes of its &lt;item .../&gt; line by name.
        /// </summary>
        public event AuthListOutputHandler AuthListOutputReceived;

        /// <summary>Cancels the operation: the engine run is told to stop through OPER_CANCEL.</summary>
        public CancellationTokenSource CancelSource = new CancellationTokenSource();

        private EVSGlobals m_objGlobal;

        /// <summary>
        /// Runs the operation and waits for it (a restore or backup is handed to the service). True when
        /// the engine ran to its end; sVerificationCheck then holds the engine's error text, or
        /// is empty.
        /// </summary>
        public bool ThreadInterface(GlobalOperation GlobalOp, GlobalType.SearchMethods strucSearch, GlobalType.RenameDetail strucRename, ref string sVerificationCheck, bool otherRestore = false, object param = null)
        {
            Util objUtil = new Util(GlobalOp.sLogPath, GlobalOp.sEXEPath);
            try
            {
                string opType = GlobalOp.OpType.Trim().ToLowerInvariant();
                // The window's backup (its current set); a backup without the window (the WPF
                // grid's) names its set below.
                if (opType == "restore" || (opType == "backup" && Application.OpenForms["Main_UI"] != null))
                {
                    RunRestore(GlobalOp, otherRestore, param);
                    return true;
                }
                // A backup of a set (sBkpsetFile: its item file) goes to the service too, as the
                // window's Backup now hands it on, with the set's name.
                if (GlobalOp.OpType.Trim().ToLowerInvariant() == "backup")
                {
                    string set = objUtil.GetBackupsetFilename(System.IO.Path.GetFileNameWithoutExtension(GlobalOp.sBkpsetFile.Replace('\\', '/')), GlobalOp.sUsername, true);
                    TCPClientWrapper.Instance.SendMessage(new ApplicationCommand("MAINUI", ApplicationCommands.Backup, GetCommandXml(GlobalOp, "backup", GlobalOp.OpName, set), Process.GetCurrentProcess().Id, set));
                    return true;
                }

                TaskResults result = Execute(GlobalOp, strucSearch, strucRename, param);
                sVerificationCheck = result.errors;
                return result.isExecuted;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("ExecuteThread.ThreadInterface: " + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// ThreadInterface for callers that wait on a task: the same run, its outcome returned as
        /// TaskResults.
        /// </summary>
        public Task<TaskResults> ThreadInterfaceAsync(GlobalOperation GlobalOp, GlobalType.SearchMethods strucSearch, GlobalType.RenameDetail strucRename, bool otherRestore = false, object param = null)
        {
            return Task.Run(() =>
            {
                string sErrors = string.Empty;
                TaskResults result = new TaskResults();
                result.isExecuted = ThreadInterface(GlobalOp, strucSearch, strucRename, ref sErrors, otherRestore, param);
                result.errors = sErrors ?? string.Empty;
                return result;
            });
        }

        private TaskResults Execute(GlobalOperation GlobalOp, GlobalType.SearchMethods strucSearch, GlobalType.RenameDetail strucRename, object param)
        {
            TaskResults result = new TaskResults();
            result.errors = string.Empty;
            EVSOperations objEVS = new EVSOperations(GlobalOp.sAppPath, GlobalOp.sEXEPath, UserDetails.GetUserDetailsObj().bIsRsyncUser);
            GlobalType.OperationTypes strucOptType = new GlobalType.OperationTypes();
            objEVS.InitializeOpStruct(GlobalOp.OpType, ref strucOptType);

            m_objGlobal = new EVSGlobals();
            m_objGlobal.sPortablePath = GlobalOp.sPortablePath;
            m_objGlobal.IDRIVEAPPLICATION = GlobalOp.nPortable;
            m_objGlobal.DeviceId = GlobalOp.deviceID;
            using (CancelSource.Token.Register(() => m_objGlobal.OPER_CANCEL = true))
            {
                objEVS.AuthListOutputReceived += OnEngineOutputLine;
                sOutData = GlobalOp.sOutputLog;
                EVSAPIParameters APIParameters = new EVSAPIParameters();
                APIParameters.IntialiseEVSAPIParameters(m_objGlobal, strucOptType, strucSearch, strucRename, GlobalOp.sUsername, GlobalOp.sPassword,
                    GlobalOp.sTerminateFile, GlobalOp.sFilesFrom, GlobalOp.sSourcePath, GlobalOp.sOutputLog, GlobalOp.sErrorLog, GlobalOp.sCancelFile,
                    GlobalOp.sArgsFile, GlobalOp.sDestPath, GlobalOp.sLocalTemp, strucRename.sNewName ?? string.Empty, GlobalOp.sErrors, GlobalOp.sPvtKey,
                    Math.Max(1, GlobalOp.nTotRetryCount), GlobalOp.GetProxyStatus(), GlobalOp.frmHandle, false, GlobalOp.sSessionFile, string.Empty,
                    GlobalOp.OpType.ToLowerInvariant(), UserDetails.GetUserDetailsObj().bIsRsyncUser, GlobalOp.sPortNum, string.Empty,
                    UserDetails.GetUserDetailsObj().bRsyncEncStorage, string.Empty, GlobalOp.sSSLExeName, 0, GlobalOp.bIsLocalBackup,
                    Util.StripSpecialChars(GlobalOp.sprofilename ?? string.Empty), GlobalOp.org_loc_restore,
                    UtilDedup.Instance.IsDedupServerUser(GlobalOp.sUsername), UtilDedup.Instance.IsDedupServerEnabledUser(GlobalOp.sUsername),
                    GlobalOp.IsImpersonationRequired, string.Empty, GlobalOp.IsMappedDriveBackup);
                APIParameters.OpName = GlobalOp.OpName;
                APIParameters.deviceId = GlobalOp.deviceID;
                result.isExecuted = objEVS.EVS_API_EXECUTE(APIParameters, string.Empty, GlobalOp.deviceID, string.Empty, param);
                // A dedup account's listing goes to the output file (EVSLaunch names one for it): its
                // entries reach the listeners as those on standard output do.
                string listed = GlobalOp.sAppPath + GlobalOp.sLocalTemp + "\\" + GlobalOp.sOutputLog;
                if (strucOptType.authlist && APIParameters.IsDedupServer && System.IO.File.Exists(listed))
                    foreach (string line in System.IO.File.ReadAllLines(listed))
                        OnEngineOutputLine(line);
                // A snapshot's listing is in its output file (only the auth list's comes on
                // standard output), its entries without the closing count.
                string output = string.Empty;
                if (strucOptType.snapshot && new Util(GlobalOp.sLogPath, GlobalOp.sEXEPath).ReadUTF8file(GlobalOp.sAppPath + "\\" + GlobalOp.sLocalTemp + "\\", GlobalOp.sOutputLog, ref output, 0))
                    foreach (string line in output.Split('\n'))
                        if (!line.Contains("<item items_count="))
                            OnEngineOutputLine(line);
                result.errors = APIParameters.sErrors ?? string.Empty;
                GlobalOp.sErrors = result.errors;
            }
            return result;
        }

        /// <summary>
        /// Names the operation's files in the temp folder (arguments, stop file, output, errors,
        /// list of items) after the operation, and sets the retry count.
        /// </summary>
        public static void PrepareFiles(GlobalOperation GlobalOp, Util objUtil, string sName)
        {
            string fileName = string.Empty;
            objUtil.VerifyAndReassignFileName(GlobalOp.sAppPath, sName + "_Args", ".txt", ref fileName);
            GlobalOp.sArgsFile = fileName;
            fileName = string.Empty;
            objUtil.VerifyAndReassignFileName(GlobalOp.sAppPath, sName + "_term_" + Util.CurrentUser(GlobalOp.sAppPath), ".txt", ref fileName);
            GlobalOp.sTerminateFile = fileName;
            fileName = string.Empty;
            objUtil.VerifyAndReassignFileName(GlobalOp.sAppPath, "OutputFile_" + sName, ".txt", ref fileName);
            GlobalOp.sOutputLog = fileName;
            fileName = string.Empty;
            objUtil.VerifyAndReassignFileName(GlobalOp.sAppPath, "ErrorFile_" + sName, ".txt", ref fileName);
            GlobalOp.sErrorLog = fileName;
            fileName = string.Empty;
            objUtil.VerifyAndReassignFileName(GlobalOp.sAppPath, sName + "File", ".txt", ref fileName);
            GlobalOp.sFilesFrom = fileName;
            GlobalOp.nTotRetryCount = 4;
            GlobalOp.pWinProcess = Process.GetCurrentProcess();
        }

        private void OnEngineOutputLine(string line)
        {
            if (AuthListOutputReceived == null || line == null || !line.TrimStart().StartsWith("<item"))
                return;
            try
            {
                XElement item = XElement.Parse(line.Trim());
                Dictionary<string, string> attributes = new Dictionary<string, string>();
                foreach (XAttribute attribute in item.Attributes())
                    attributes[attribute.Name.LocalName] = attribute.Value;
                AuthListOutputReceived(attributes);
            }
            catch (Exception)
            {
                // A line that is no complete item (a partial write) carries no entry.
            }
        }

        /// <summary>
        /// The whole restore or backup job goes to the service (ApplicationCommands.Restore or
        /// Backup, a backup of the window's current set), which runs it and reports its progress
        /// and its end (ProgressResponse, BackupRestoreResult) to the window; the window is told
        /// here only when the job could not be handed on.
        /// </summary>
        private void RunRestore(GlobalOperation GlobalOp, bool otherRestore, object param)
        {
            Util objUtil = new Util(GlobalOp.sLogPath, GlobalOp.sEXEPath);
            Main_UI m_UIForm = (Main_UI)Application.OpenForms["Main_UI"];
            bool bBackup = GlobalOp.OpType.Trim().ToLowerInvariant() == "backup";
            try
            {
                GlobalType.SnapshotDetail? snapshot = param as GlobalType.SnapshotDetail?;
                if (bBackup)
                {
                    string sBackupSet = m_UIForm.m_CurrentBackupSet;
                    string sBackup = GetCommandXml(GlobalOp, "backup", GlobalOp.OpName, sBackupSet);
                    TCPClientWrapper.Instance.SendMessage(new ApplicationCommand("MAINUI", ApplicationCommands.Backup, sBackup, Process.GetCurrentProcess().Id, sBackupSet));
                    return;
                }
                string sCommand = GetCommandXml(GlobalOp, "restore", GlobalOp.OpName, string.Empty, snapshot);
                TCPClientWrapper.Instance.SendMessage(new ApplicationCommand("MAINUI", ApplicationCommands.Restore, sCommand, Process.GetCurrentProcess().Id));
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("ExecuteThread.RunRestore: " + ex.ToString());
                if (m_UIForm != null)
                    m_UIForm.BeginInvoke(new MethodInvoker(() => { if (bBackup) m_UIForm.BackupEnd(); else m_UIForm.RestoreEnd(); }));
            }
        }

        /// <summary>
        /// The job description the service reads for a backup or restore (one Command element,
        /// one child per job parameter; ServerOperationsManager.GetBackupData).
        /// </summary>
        public static string GetCommandXml(GlobalOperation GlobalOp, string sOpType, string sOpName, string sBkpSetName, GlobalType.SnapshotDetail? snapshot = null)
        {
            UserDetails user = UserDetails.GetUserDetailsObj();
            Dictionary<string, string> values = new Dictionary<string, string>();
            values["UserName"] = GlobalOp.sUsername;
            values["Password"] = GlobalOp.sPassword;
            values["PvtKey"] = GlobalOp.sPvtKey;
            values["SourcePath"] = GlobalOp.sSourcePath;
            values["Destination"] = GlobalOp.sDestPath;
            values["RetryCount"] = GlobalOp.nTotRetryCount.ToString();
            values["CLUTempPath"] = GlobalOp.sLocalTemp;
            values["Optype"] = sOpType;
            values["OpName"] = sOpName ?? string.Empty;
            values["bProxy"] = GlobalOp.GetProxyStatus().ToString();
            values["CLUCloseFile"] = GlobalOp.sTerminateFile;
            values["AppDataPath"] = GlobalOp.sAppPath;
            values["ExePath"] = GlobalOp.sEXEPath;
            values["VSSTemp"] = GlobalOp.sVSSTempPath;
            values["BWFile"] = GlobalOp.sBWfile;
            values["AppID"] = GlobalOp.nPortable.ToString();
            values["PortablePath"] = GlobalOp.sPortablePath;
            values["SessionFile"] = GlobalOp.sSessionFile;
            values["RSync"] = user.bIsRsyncUser.ToString();
            values["PortNum"] = GlobalOp.sPortNum ?? string.Empty;
            values["BksetFile"] = GlobalOp.sBkpsetFile;
            values["CuttoffTime"] = string.Empty;
            values["RestoreVersion"] = GlobalOp.sRestoreVersion;
            values["IsLocalBackup"] = GlobalOp.bIsLocalBackup.ToString();
            values["IsMappedDriveBackup"] = GlobalOp.IsMappedDriveBackup.ToString();
            values["ProfileUser"] = Util.StripSpecialChars(GlobalOp.sprofilename ?? string.Empty);
            values["NoMirrorTrf"] = GlobalOp.bNoMirrorPath.ToString();
            values["IsOrgLocRestore"] = GlobalOp.org_loc_restore.ToString();
            values["BkpSetName"] = sBkpSetName;
            values["RSyncEncStorage"] = user.bRsyncEncStorage.ToString();
            values["deviceId"] = GlobalOp.deviceID;
            values["isTrashRestore"] = GlobalOp.isTrashRestore.ToString();
            values["IsSnapshotRestore"] = GlobalOp.IsSnapShotRestore.ToString();
            values["IsDedupServer"] = UtilDedup.Instance.IsDedupServerUser(GlobalOp.sUsername).ToString();
            values["IsDedupUser"] = UtilDedup.Instance.IsDedupServerEnabledUser(GlobalOp.sUsername).ToString();
            values["DeviceName"] = string.Empty;
            values["SnapshotStartDate"] = snapshot.HasValue ? snapshot.Value.startDate.ToString("s") : string.Empty;
            values["SnapshotEndDate"] = snapshot.HasValue ? snapshot.Value.endDate.ToString("s") : string.Empty;
            values["IsImpersonationRequired"] = GlobalOp.IsImpersonationRequired.ToString();
            values["IsMultiEngine"] = GlobalOp.IsMultiEngineBackup.ToString();

            XElement command = new XElement("Command");
            foreach (KeyValuePair<string, string> pair in values)
                command.Add(new XElement(pair.Key, pair.Value ?? string.Empty));
            return command.ToString(SaveOptions.DisableFormatting);
        }
    }
}
