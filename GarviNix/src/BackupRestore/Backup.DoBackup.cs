using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using GarviNix.AppResource;
using GarviNix.LDB;
using GarviNix.MFTEnumeration;
using GarviNix.TCP;
using GarviNix.Utility;

namespace GarviNix.BackupRestore
{
    /// <summary>
    /// The entry point of a backup or restore job (DoBackup): it sets up the job, lets the
    /// enumeration thread dump the set into file lists, runs the engines on them until all are
    /// done (BackupOperation), and records the outcome for the client, the tray and the e-mail
    /// report.
    /// </summary>
    public partial class Backup
    {
        private const string FILE_SYEP_FWD = "/";
        private const string FILE_SYEP_BWD = "\\";
        private const string FILE_SYEP_UNC = "\\\\";
        private const string ENG_OP_BACKUP = "backup";
        private const string ENG_OP_RESTORE = "restore";
        private const string IBMACHINEBACKUP = "IBMachineBackup";
        private const string IBMACHINEBKSETLOCAL = "IBMachineBkset[Local]";
        private const string IBVER_EXTN = "_IBVER";

        /// <summary>Result codes of the session summary (WriteToXMLFile).</summary>
        private const int JOB_FAILED = 0;
        private const int JOB_SUCCESS = 1;
        private const int JOB_TERMINATION = 2;

        /// <summary>Abort reasons (as SendMail reads them): cancelled by the user, nothing to do.</summary>
        private const string ABORT_CANCELLED = "4";
        private const string ABORT_NO_FILES = "10";

        /// <summary>
        /// Runs the job described by STRUCT_PARAM (sOpType "backup" or "restore") to its end.
        /// True when it completed without abort or cancel; sEVSErrors then holds the engine
        /// errors met on the way, otherwise the reason it stopped.
        /// </summary>
        public bool DoBackup(GlobalType.StructParams STRUCT_PARAM, ref string sEVSErrors, long hwnd, Process pWinProcess = null)
        {
            if (!string.IsNullOrEmpty(STRUCT_PARAM.sAppDataPath))
                APPDATA_PATH = STRUCT_PARAM.sAppDataPath;
            if (!string.IsNullOrEmpty(STRUCT_PARAM.sExePath))
                EXEPATH = STRUCT_PARAM.sExePath;
            if (string.IsNullOrEmpty(STRUCT_PARAM.OpName))
                STRUCT_PARAM.OpName = STRUCT_PARAM.sOpType;
            // A job read from the client's command XML lacks these; InitializeStructParams'
            // defaults stand for them.
            if (STRUCT_PARAM.sUtilityUploadType == null)
                STRUCT_PARAM.sUtilityUploadType = "0";
            if (STRUCT_PARAM.sSSLExeName == null)
                STRUCT_PARAM.sSSLExeName = string.Empty;

            Util objUtil = new Util(APPDATA_PATH, EXEPATH, STRUCT_PARAM.sProfileUser);
            objGlobal = new EVSGlobals();
            // The AI assistants' data folders, as they are now, for the walk and the restore.
            AiAssistantProviderBootstrapper.RegisterAll();
            foreach (string provider in AiAssistantPathScanner.GetRegisteredProviderNames())
                AiAssistantPathScanner.RefreshFolders(provider);
            messageDispatcher = new ServiceMessageDispatcher();
            string sOpType = (STRUCT_PARAM.sOpType ?? string.Empty).ToLowerInvariant();
            bool bEmptySet = false;

            GlobalType.ENGINE objEngineA = new GlobalType.ENGINE();
            GlobalType.ENGINE objEngineB = new GlobalType.ENGINE();
            GlobalType.ENGINE objEngineC = new GlobalType.ENGINE();
            GlobalType.ENGINE objEngineD = new GlobalType.ENGINE();

            try
            {
                SESSIONFILE = STRUCT_PARAM.sSessionFile;
                IBTEMP = string.IsNullOrEmpty(STRUCT_PARAM.sCLUTempPath) ? STRUCT_PARAM.sProfileUser + "\\IDTEMP" : STRUCT_PARAM.sCLUTempPath;
                if (string.IsNullOrEmpty(STRUCT_PARAM.sDumpPath))
                    STRUCT_PARAM.sDumpPath = DUMPPATH;
                else
                    DUMPPATH = STRUCT_PARAM.sDumpPath;

                backupsetname = STRUCT_PARAM.sBksetName;
                objGlobal.BackupSetName = STRUCT_PARAM.sBksetName;
                objGlobal.DeviceId = STRUCT_PARAM.deviceId ?? string.Empty;
                objGlobal.DeviceName = STRUCT_PARAM.DeviceName ?? string.Empty;
                objGlobal.NO_MIRROR_TRF = STRUCT_PARAM.bNoMirrorTrf;
                objGlobal.sPortablePath = STRUCT_PARAM.sPortablePath ?? string.Empty;
                int nAppId;
                if (int.TryParse(APPLICATIONID, out nAppId))
                    objGlobal.IDRIVEAPPLICATION = nAppId;

                OPER_STARTTIME = DateTime.Now;
                TOTAL_TRF_TIME = DateTime.Now;
                OPER_START = true;
                IsNormalBackup = false;
                prvCumSize = 0;
                TotalCumTrfSize = 0;
                COMMON_RETRY_COUNT = 0;

                if (!InitializeDoBackup(ref objUtil, sOpType, IBTEMP))
                    return false;
                Util.CreateDirStructure(APPDATA_PATH + IBTEMP + "\\" + DUMPPATH + "\\");
                objUtil.WriteUserProfile(APPDATA_PATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "ErrMsg", string.Empty);
                if (!STRUCT_PARAM.bNoLog)
                    DisplayLogHeader(STRUCT_PARAM, objUtil);

                PrepareEngine(ref STRUCT_PARAM, ref objEngineA);
                PrepareEngine(ref STRUCT_PARAM, ref objEngineB);
                PrepareEngine(ref STRUCT_PARAM, ref objEngineC);
                PrepareEngine(ref STRUCT_PARAM, ref objEngineD);

                GlobalType.OperationTypes strucOptType = new GlobalType.OperationTypes();
                GlobalType.SearchMethods strucSearch = new GlobalType.SearchMethods();
                GlobalType.RenameDetail strucRename = new GlobalType.RenameDetail();
                EVSOperations objExecute = new EVSOperations(APPDATA_PATH, EXEPATH, STRUCT_PARAM.bRsync);
                objExecute.InitializeOpStruct(sOpType, ref strucOptType);
                EVSError objEVSError = new EVSError(APPDATA_PATH, EXEPATH);
                BackupThread objBThreadA = new BackupThread(APPDATA_PATH, EXEPATH);
                BackupThread objBThreadB = new BackupThread(APPDATA_PATH, EXEPATH);
                BackupThread objBThreadC = new BackupThread(APPDATA_PATH, EXEPATH);
                BackupThread objBThreadD = new BackupThread(APPDATA_PATH, EXEPATH);
                if (STRUCT_PARAM.IsDedupServer && STRUCT_PARAM.IsDedupUser && sOpType == ENG_OP_BACKUP)
                    objFileLinkCreation = new CreateFileLink(APPDATA_PATH, EXEPATH, objGlobal, objExecute);

                EnumWorker objEnumThread = new EnumWorker(APPDATA_PATH, EXEPATH);
                long fileDumpIndex = 0;
                long fileCurrentIndex = 0;
                List<string> LstIndexFile = new List<string>();

                // A local backup to a Wi-Fi storage device sends its small files there in batches
                // through the device's web storage (WifelmeRaThread).
                if (STRUCT_PARAM.bIsLocalBackup && sOpType == ENG_OP_BACKUP && (STRUCT_PARAM.sDestination ?? string.Empty).Length >= 3)
                {
                    objUtil.GetDriveFormat(STRUCT_PARAM.sDestination.Substring(0, 3));
                    portableType = objUtil.PortableDriveType;
                }
                if (portableType == DriveConnectionType.WifiMap)
                {
                    Util.CreateTimeStampFile(ref sWiFiSessionFile);
                    wifelmera = new WifelmeRaThread(STRUCT_PARAM, objGlobal, objUtil.GetCompName(STRUCT_PARAM.sUsername));
                    wifelmera.WifiFileBackupProgress += wifelmera_WifiFileBackupProgress;
                    wifelmera.StartUnZiptoWifiDiskThread();
                }

                if (EnumerateBackupSet(sOpType, objUtil, objEnumThread, strucSearch, strucRename, strucOptType, objExecute, objEngineA, ref hwnd))
                {
                    BackupOperation(objEnumThread, ref objBThreadA, ref objBThreadB, ref objBThreadC, ref objBThreadD, objUtil,
                                    ref objEngineA, ref objEngineB, ref objEngineC, ref objEngineD, ref fileDumpIndex, ref fileCurrentIndex,
                                    ref LstIndexFile, strucSearch, strucRename, strucOptType, ref objExecute, ref STRUCT_PARAM, hwnd,
                                    ref objEVSError, pWinProcess, false, false);
                    if (wifelmera != null && objEnumThread.IsEThZipFile && !objGlobal.OPER_ABORT && !objGlobal.OPER_CANCEL)
                    {
                        if (dbrecords.Count > 0)
                            FlushPendingDBRecords(objUtil, objEngineA);
                        fileDumpIndex = 0;
                        fileCurrentIndex = 0;
                        BackupOperation(objEnumThread, ref objBThreadA, ref objBThreadB, ref objBThreadC, ref objBThreadD, objUtil,
                                        ref objEngineA, ref objEngineB, ref objEngineC, ref objEngineD, ref fileDumpIndex, ref fileCurrentIndex,
                                        ref LstIndexFile, strucSearch, strucRename, strucOptType, ref objExecute, ref STRUCT_PARAM, hwnd,
                                        ref objEVSError, pWinProcess, false, true);
                        // The last batch, smaller than the ones the parser hands on.
                        SaveZipFile(APPDATA_PATH + IBCOMMON + "\\" + objEngineA.sUsername + "\\WiFiZip\\" + objUtil.GetCompName(objEngineA.sUsername) + "\\",
                                    APPDATA_PATH + objEngineA.sIBTemp + "\\WiFiOutLog\\", objEngineA, new List<RecordDetails>(dbrecords));
                        dbrecords.Clear();
                    }
                }
                else if (!objGlobal.OPER_CANCEL && (objEnumThread.IsEThEmptySet || (objEnumThread.IsThreadComplete && objGlobal.TotalFileCnt == 0)))
                {
                    bEmptySet = true;
                }
                if (wifelmera != null)
                {
                    wifelmera.Stop = true;
                    while (wifelmera.IsUnzipthreadRunning())
                        System.Threading.Thread.Sleep(100);
                }

                if (dbrecords.Count > 0)
                    FlushPendingDBRecords(objUtil, objEngineA);
            }
            catch (Exception ex)
            {
                objGlobal.OPER_ABORT = true;
                objUtil.WriteAbortReason(STRUCT_PARAM.OpName, "3");
                objUtil.Write_Trace("Error in DoBackup - " + ex.ToString());
            }

            return FinishJob(objUtil, ref STRUCT_PARAM, ref sEVSErrors, bEmptySet, objEngineA, objEngineB, objEngineC, objEngineD);
        }

        /// <summary>
        /// Gives an engine slot the job's settings, ready for its first file list.
        /// </summary>
        private void PrepareEngine(ref GlobalType.StructParams STRUCT_PARAM, ref GlobalType.ENGINE objEngine)
        {
            InitializeEngineParams(ref objEngine);
            objEngine.sIBTemp = IBTEMP;
            objEngine.sAppDataPath = APPDATA_PATH;
            objEngine.sExePath = EXEPATH;
            objEngine.bIsLocalBackup = STRUCT_PARAM.bIsLocalBackup;
            objEngine.IsDedupServer = STRUCT_PARAM.IsDedupServer;
            objEngine.IsDedupUser = STRUCT_PARAM.IsDedupUser;
            objEngine.IsMappedDriveBackup = STRUCT_PARAM.IsMappedDriveBackup;
            objEngine.isEmbMappedDrive = STRUCT_PARAM.isEmbMappedDrive;
            objEngine.IsImpersonationRequired = STRUCT_PARAM.IsImpersonationRequired;
            objEngine.clientId = ClientID;
            SetRestGlobalParameter(ref STRUCT_PARAM, string.Empty, STRUCT_PARAM.nRetryCnt, ref objEngine, true, STRUCT_PARAM.sOpType);
            // Ready for a file list: ExecuteBackupThreads starts an engine only at end of output.
            objEngine.bEof = true;
        }

        /// <summary>
        /// Hands the records parsed since the last full batch of 1000 to the local database, the
        /// way BackupOutputParser does for full batches.
        /// </summary>
        private void FlushPendingDBRecords(Util objUtil, GlobalType.ENGINE objEngine)
        {
            try
            {
                if (objEngine.opType.ToLowerInvariant() != ENG_OP_BACKUP)
                    return;
                string mpc = dbrecords.Select(item => item.MPCName).FirstOrDefault();
                if (objEngine.bIsLocalBackup)
                {
                    DBInsert dbinsert = new DBInsert(objEngine.sUsername, objEngine.sProfileUser, DedupUtility.DBOpType.LOCALDB_INSERT, string.Empty, objEngine.bIsLocalBackup,
                                                     objEngine.sBksetName, new List<RecordDetails>(dbrecords), false, false, mpc, objEngine.sUtilityUploadType == "6");
                    dbinsert.BkpStatus = "0";
                    ManageDBWrapper.Instance.EnqueueRequest(dbinsert);
                }
                else if (objUtil.GetBackupsetType(objEngine.sBksetName, objEngine.sUsername) == BackupSetType.Default ||
                         (UtilDedup.Instance.IsDedupServerUser(objEngine.sUsername) && objEngine.OpName == "cdp"))
                {
                    string sSetName = objEngine.OpName == "cdp" ? "Default BackupSet_" + objEngine.sProfileUser : objEngine.sBksetName;
                    string dumpFilePath = Util.GetLocalPath() + string.Format(@"\IBCOMMON\{0}\{1}\Backup\{2}.txt", objEngine.sUsername, objEngine.sProfileUser, Guid.NewGuid());
                    CreateBackupDumpFile(dumpFilePath, dbrecords);
                    MainDatabaseOperations.Instance.Insert(new FileFoundEventArgs { BackupSetId = DedupUtility.GetBkpSetID(objEngine.sBksetName), BackupSetName = sSetName, DumpFilePath = dumpFilePath,
                        ProfileName = objEngine.sProfileUser, UserName = objEngine.sUsername, IsCDPRequest = false, IsCleanupInsert = true, DeleteDumpFile = false, MPCName = mpc });
                    ServerOperationsManager.Instance.UpdateBackupStatusByDumpFile(sSetName, objEngine.sUsername, objEngine.sProfileUser, dumpFilePath, "0");
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in FlushPendingDBRecords - " + ex.ToString());
            }
            finally
            {
                dbrecords.Clear();
            }
        }

        /// <summary>
        /// What the tray's backup-error notification reads (Preferences.CheckforBackupError): a
        /// failed backup sets Notify_Err, the time of the first failure since the last success
        /// (DateFailed), the reason's keyword (Notifymsg; none for an engine's error) and the user
        /// in NotifyUsers; a successful one clears Notify_Err and dates LastSuccBkp_Noti.
        /// </summary>
        private void RecordForNotification(Util objUtil, string user, string setName, bool bSuccess, bool bEmptySet)
        {
            string now = DateTime.Now.ToString("yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture);
            if (bSuccess)
            {
                objUtil.WriteUserServerProfile("Notify_Err", "0", user);
                objUtil.WriteUserServerProfile("LastSuccBkp_Noti", now, user);
                return;
            }
            string failed = string.Empty, users = string.Empty;
            objUtil.ReadUserServerProfile(user, "Notify_Err", ref failed);
            if (failed != "1")
                objUtil.WriteUserServerProfile("DateFailed", now, user);
            objUtil.WriteUserServerProfile("Notify_Err", "1", user);
            objUtil.WriteUserServerProfile("Notifymsg", bEmptySet ? "NOBACUPSETDATA_" + setName : string.Empty, user);
            objUtil.ReadUserProfile(APPDATA_PATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "NotifyUsers", ref users);
            if (!users.Split(new[] { "<<" }, StringSplitOptions.RemoveEmptyEntries).Any(name => string.Equals(name.Trim(), user, StringComparison.OrdinalIgnoreCase)))
                objUtil.WriteUserProfile(APPDATA_PATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "NotifyUsers", users + "<<" + user);
        }

        /// <summary>
        /// Records the outcome: the reason a job stopped (abort reason, ErrMsg for the tray, the
        /// session log), the counts the tray and the e-mail report read, and the session summary.
        /// </summary>
        private bool FinishJob(Util objUtil, ref GlobalType.StructParams STRUCT_PARAM, ref string sEVSErrors, bool bEmptySet,
                               GlobalType.ENGINE objEngineA, GlobalType.ENGINE objEngineB, GlobalType.ENGINE objEngineC, GlobalType.ENGINE objEngineD)
        {
            bool bRestore = (STRUCT_PARAM.sOpType ?? string.Empty).ToLowerInvariant() == ENG_OP_RESTORE;
            string sSessionLog = "\\" + STRUCT_PARAM.sProfileUser + "\\Session\\" + STRUCT_PARAM.sOpType + "\\" + STRUCT_PARAM.sSessionFile;
            int nStatus = JOB_SUCCESS;
            string sReason = string.Empty;
            try
            {
                if (bEmptySet)
                {
                    nStatus = JOB_FAILED;
                    sReason = bRestore ? MKeys.MSG_RST_ERR_NO_FILES : MKeys.MSG_BKP_ERR_NO_FILES;
                    objUtil.WriteAbortReason(STRUCT_PARAM.OpName, ABORT_NO_FILES);
                    objUtil.WriteUserProfile(APPDATA_PATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "ErrMsg", bRestore ? "NORESTORESETDATA" : "NOBACUPSETDATA");
                }
                else if (objGlobal.OPER_CANCEL)
                {
                    nStatus = JOB_TERMINATION;
                    sReason = MKeys.MSG_LOG_OP_CANCELLED_BY_USER;
                    objUtil.WriteAbortReason(STRUCT_PARAM.OpName, ABORT_CANCELLED);
                    objUtil.WriteUserProfile(APPDATA_PATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "ErrMsg", bRestore ? "OPRCANCEL_RST" : "OPRCANCEL");
                }
                else if (objGlobal.OPER_ABORT)
                {
                    nStatus = JOB_FAILED;
                }

                List<string> lstErrors = new List<string> { objEngineA.sErrors, objEngineB.sErrors, objEngineC.sErrors, objEngineD.sErrors }
                    .Where(error => !string.IsNullOrEmpty(error)).Distinct().ToList();
                sEVSErrors = sReason != string.Empty ? sReason : string.Join(Environment.NewLine, lstErrors);
                // Each file the engines refused (a "rsync: " line of their error logs; a fatal error
                // says "rsync error:") is a failed file.
                objGlobal.TotalFileCnt_Err += lstErrors.SelectMany(error => error.Split('\n')).Select(line => line.Trim()).Where(line => line.StartsWith("rsync: ")).Distinct().Count();
                if (sReason != string.Empty && !STRUCT_PARAM.bNoLog)
                    objUtil.Write_Log(sSessionLog, sReason, 2);
                // A restore lists no files before it runs: the files it considered are those it went through.
                if (bRestore && objGlobal.TotalFileCnt == 0)
                    objGlobal.TotalFileCnt = objGlobal.TotalFileCnt_Succ + objGlobal.TotalFileCnt_Sync + objGlobal.TotalFileCnt_Err;
                if (!STRUCT_PARAM.bNoLog)
                {
                    // The summary the log ends with (the window shows it): end time and counts.
                    objUtil.Write_Log(sSessionLog, bRestore ? MKeys.REST_OPSUMMARY : MKeys.BKP_OPSUMMARY);
                    objUtil.Write_Log(sSessionLog, MKeys.MSG_LOG_END_TIME + " " + DateTime.Now.ToString());
                    objUtil.Write_Log(sSessionLog, (bRestore ? MKeys.MSG_LOG_FILES_CONSIDERED_FOR_REST : MKeys.MSG_LOG_FILES_CONSIDERED_FOR_BKP) + " " + objGlobal.TotalFileCnt);
                    objUtil.Write_Log(sSessionLog, (bRestore ? MKeys.MSG_LOG_FILES_ALREADY_PRESENT_IN_REST_LOC : STRUCT_PARAM.bIsLocalBackup ? MKeys.MSG_LOG_FILES_ALREADY_PRESENT_IN_DEVICE : MKeys.MSG_LOG_FILES_ALREADY_PRESENT_IN_ACCT) + " " + objGlobal.TotalFileCnt_Sync);
                    objUtil.Write_Log(sSessionLog, (bRestore ? MKeys.MSG_LOG_FILES_REST_NOW : MKeys.MSG_LOG_FILES_BKDUP_NOW) + " " + objGlobal.TotalFileCnt_Succ);
                    objUtil.Write_Log(sSessionLog, (bRestore ? MKeys.MSG_LOG_FILES_FAILED_TO_REST : MKeys.MSG_LOG_FILES_FAILED_TO_BKP) + " " + objGlobal.TotalFileCnt_Err);
                }

                string sIni = APPDATA_PATH + IBCOMMON + "\\";
                objUtil.WriteUserProfile(sIni, IBWINIDRIVEINI, ELMERAIDRIVE, "CONSIDERCNT", objGlobal.TotalFileCnt.ToString());
                objUtil.WriteUserProfile(sIni, IBWINIDRIVEINI, ELMERAIDRIVE, "BACKEDUPCNT", objGlobal.TotalFileCnt_Succ.ToString());
                objUtil.WriteUserProfile(sIni, IBWINIDRIVEINI, ELMERAIDRIVE, "SYNCCNT", objGlobal.TotalFileCnt_Sync.ToString());
                objUtil.WriteUserProfile(sIni, IBWINIDRIVEINI, ELMERAIDRIVE, "ERRORCNT", objGlobal.TotalFileCnt_Err.ToString());
                objUtil.WriteUserProfile(sIni, IBWINIDRIVEINI, ELMERAIDRIVE, "NORMALBACKUP", IsNormalBackup ? "1" : "0");
                objUtil.WriteUserProfile(sIni, IBWINIDRIVEINI, ELMERAIDRIVE, "Sch_File_Dir_Not_Found", objGlobal.FILE_FOLDER_NOT_FOUND ? "1" : "0");
                objUtil.WriteUserProfile(sIni, IBWINIDRIVEINI, ELMERAIDRIVE, "Sch_Perm_Deny", objGlobal.PERMISSION_DENIED ? "1" : "0");
                objUtil.WriteUserProfile(sIni, IBWINIDRIVEINI, ELMERAIDRIVE, "SessionFile", STRUCT_PARAM.sSessionFile);
                // The set's size, which the e-mail report of a backup gives.
                if (!bRestore)
                    objUtil.WriteUserProfile(sIni + STRUCT_PARAM.sUsername + "\\", IBWINSERVERINI, ELMERAIDRIVE, "BKPSETSIZE", objGlobal.TotalBkSetSize.ToString());

                if (!bRestore && nStatus != JOB_TERMINATION)
                    RecordForNotification(objUtil, STRUCT_PARAM.sUsername, STRUCT_PARAM.sBksetName, nStatus == JOB_SUCCESS, bEmptySet);

                if (!STRUCT_PARAM.bNoLog)
                {
                    objUtil.WriteToXMLFile(OPER_STARTTIME, DateTime.Now, STRUCT_PARAM.sUsername, STRUCT_PARAM.sSessionFile, nStatus, objGlobal.TotalFileCnt,
                                           objGlobal.TotalFileCnt_Succ, objGlobal.TotalFileCnt_Sync, objGlobal.TotalFileCnt_Err, STRUCT_PARAM.sOpType,
                                           STRUCT_PARAM.sBksetName, bRestore, STRUCT_PARAM.bIsLocalBackup, STRUCT_PARAM.sSourcePath, STRUCT_PARAM.sDestination);
                }
                TimeElapsed = DateTime.Now.Subtract(OPER_STARTTIME).ToString(@"hh\:mm\:ss");
                TotBackedupSize = prvCumSize + objEngineA.dCumSize + objEngineB.dCumSize + objEngineC.dCumSize + objEngineD.dCumSize;
                objUtil.Write_Trace(string.Format("{0} of {1} ended: considered {2}, done {3}, in sync {4}, failed {5}, status {6}", STRUCT_PARAM.sOpType,
                    STRUCT_PARAM.sBksetName, objGlobal.TotalFileCnt, objGlobal.TotalFileCnt_Succ, objGlobal.TotalFileCnt_Sync, objGlobal.TotalFileCnt_Err, nStatus));
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in FinishJob - " + ex.ToString());
            }
            if (bRestore && nStatus == JOB_SUCCESS && STRUCT_PARAM.org_loc_restore)
                FixRestoredAiAssistantPaths(objUtil, STRUCT_PARAM);
            OPER_START = false;
            return nStatus == JOB_SUCCESS;
        }

        /// <summary>
        /// After a restore to the original place, each AI assistant whose data came back fixes the
        /// paths in it that name the machine it was backed up from.
        /// </summary>
        private void FixRestoredAiAssistantPaths(Util objUtil, GlobalType.StructParams STRUCT_PARAM)
        {
            List<string> items = new List<string>();
            objUtil.ReadBackupSetData(STRUCT_PARAM.sUsername, string.Empty, ref items, STRUCT_PARAM.sBksetFile, true);
            foreach (string provider in AiAssistantPathScanner.GetRegisteredProviderNames())
            {
                AiAssistantPathScanner.RefreshFolders(provider);
                if (items.Any(item => AiAssistantPathScanner.IsAiAssistantPath(provider, item) || AiAssistantPathScanner.IsAncestorOfAiAssistantPath(provider, item)))
                    AiAssistantPathScanner.PostRestoreExecute(provider);
            }
        }
    }
}
