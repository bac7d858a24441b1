using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Client.Forms;
using Client.Utility;
using GarviNix.AppResource;
using GarviNix.BackupRestore;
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
    /// quota, restore ...): the operation is named by GlobalOperation.OpType and described by the
    /// search and rename structures. The engine writes its XML output to sOutData in the
    /// operation's temp folder (GlobalOp.sAppPath\GlobalOp.sLocalTemp), which the callers read.
    /// A restore runs as a whole job (Backup.DoBackup) on a thread of its own and ends with
    /// Main_UI.RestoreEnd.
    /// </summary>
    public class ExecuteThread
    {
        /// <summary>Output file of the last operation, in the operation's temp folder.</summary>
        public string sOutData = string.Empty;

        /// <summary>Cancels the operation: the engine run is told to stop through OPER_CANCEL.</summary>
        public CancellationTokenSource CancelSource = new CancellationTokenSource();

        private Thread m_RestoreThread;
        private EVSGlobals m_objGlobal;

        /// <summary>
        /// Runs the operation and waits for it (a restore is started and left running). True when
        /// the engine ran to its end; sVerificationCheck then holds the engine's error text, or
        /// is empty.
        /// </summary>
        public bool ThreadInterface(GlobalOperation GlobalOp, GlobalType.SearchMethods strucSearch, GlobalType.RenameDetail strucRename, ref string sVerificationCheck, bool otherRestore = false, object param = null)
        {
            Util objUtil = new Util(GlobalOp.sLogPath, GlobalOp.sEXEPath);
            try
            {
                if (GlobalOp.OpType.Trim().ToLowerInvariant() == "restore")
                {
                    m_RestoreThread = new Thread(() => RunRestore(GlobalOp, otherRestore, param));
                    m_RestoreThread.IsBackground = true;
                    m_RestoreThread.Start();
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

        /// <summary>True while a restore started here is running.</summary>
        public bool IsAlive
        {
            get { return m_RestoreThread != null && m_RestoreThread.IsAlive; }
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
                result.errors = APIParameters.sErrors ?? string.Empty;
                GlobalOp.sErrors = result.errors;
            }
            return result;
        }

        /// <summary>
        /// The whole restore job: the restore set file GlobalOp.sBkpsetFile to GlobalOp.sDestPath
        /// (or the original place), then the window is told that it ended.
        /// </summary>
        private void RunRestore(GlobalOperation GlobalOp, bool otherRestore, object param)
        {
            Util objUtil = new Util(GlobalOp.sLogPath, GlobalOp.sEXEPath);
            try
            {
                GlobalType.StructParams STRUCT_PARAM = new GlobalType.StructParams();
                STRUCT_PARAM.sOpType = "restore";
                STRUCT_PARAM.OpName = GlobalOp.OpName;
                STRUCT_PARAM.sUsername = GlobalOp.sUsername;
                STRUCT_PARAM.sPassword = GlobalOp.sPassword;
                STRUCT_PARAM.sPvtKey = GlobalOp.sPvtKey;
                STRUCT_PARAM.sSourcePath = GlobalOp.sSourcePath;
                STRUCT_PARAM.sDestination = GlobalOp.sDestPath;
                STRUCT_PARAM.sCLUTempPath = GlobalOp.sLocalTemp;
                STRUCT_PARAM.sCLUCloseFile = GlobalOp.sTerminateFile;
                STRUCT_PARAM.sArgsFile = GlobalOp.sArgsFile;
                STRUCT_PARAM.sFilesFrom = GlobalOp.sFilesFrom;
                STRUCT_PARAM.sOutputFile = GlobalOp.sOutputLog;
                STRUCT_PARAM.sErrorFile = GlobalOp.sErrorLog;
                STRUCT_PARAM.sBWFile = GlobalOp.sBWfile;
                STRUCT_PARAM.sAppDataPath = GlobalOp.sAppPath;
                STRUCT_PARAM.sExePath = GlobalOp.sEXEPath;
                STRUCT_PARAM.sVSSTemp = GlobalOp.sVSSTempPath;
                STRUCT_PARAM.nRetryCnt = GlobalOp.nTotRetryCount;
                STRUCT_PARAM.bProxy = GlobalOp.GetProxyStatus();
                STRUCT_PARAM.sSessionFile = GlobalOp.sSessionFile;
                STRUCT_PARAM.bNoMirrorTrf = GlobalOp.bNoMirrorPath;
                STRUCT_PARAM.sNoMirrorPath = GlobalOp.sNoMirrorPath;
                STRUCT_PARAM.sBksetFile = GlobalOp.sBkpsetFile;
                STRUCT_PARAM.nAppID = GlobalOp.nPortable;
                STRUCT_PARAM.sPortablePath = GlobalOp.sPortablePath;
                STRUCT_PARAM.sCalledFrom = otherRestore ? "OtherRestore" : "MainUI";
                STRUCT_PARAM.bRsync = UserDetails.GetUserDetailsObj().bIsRsyncUser;
                STRUCT_PARAM.bRsyncEncStorage = UserDetails.GetUserDetailsObj().bRsyncEncStorage;
                STRUCT_PARAM.sPortNum = GlobalOp.sPortNum;
                STRUCT_PARAM.sSSLExeName = GlobalOp.sSSLExeName;
                STRUCT_PARAM.sRestoreVersion = GlobalOp.sRestoreVersion;
                STRUCT_PARAM.bIsLocalBackup = GlobalOp.bIsLocalBackup;
                STRUCT_PARAM.sProfileUser = Util.StripSpecialChars(GlobalOp.sprofilename ?? string.Empty);
                STRUCT_PARAM.org_loc_restore = GlobalOp.org_loc_restore;

                string sEVSErrors = string.Empty;
                GarviNix.BackupRestore.Backup objRestore = new GarviNix.BackupRestore.Backup();
                using (CancelSource.Token.Register(() => objRestore.StopBackup()))
                {
                    objRestore.DoBackup(STRUCT_PARAM, ref sEVSErrors, GlobalOp.frmHandle, GlobalOp.pWinProcess);
                }
                GlobalOp.sErrors = sEVSErrors;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("ExecuteThread.RunRestore: " + ex.ToString());
            }
            finally
            {
                Main_UI m_UIForm = (Main_UI)Application.OpenForms["Main_UI"];
                if (m_UIForm != null)
                    m_UIForm.BeginInvoke(new MethodInvoker(() => m_UIForm.RestoreEnd()));
            }
        }
    }
}
