using System;
using System.Threading;
using GarviNix.Utility;

namespace GarviNix.BackupRestore
{
    /// <summary>
    /// One engine slot of a backup or restore (Backup runs up to four: A to D). LaunchThread runs
    /// the engine on the slot's current file list on a thread of its own; Backup polls
    /// THREAD_ENGINE_STATUS (engine running) and THREAD_ENGINE_COMPLETE (run ended, error log
    /// ready) while it reads the output log.
    /// </summary>
    public class BackupThread
    {
        public bool THREAD_ENGINE_STATUS = false;
        public bool THREAD_ENGINE_COMPLETE = false;

        private Thread engineThread = null;
        private string APPDATA_PATH = string.Empty;
        private string EXEPATH = string.Empty;

        public BackupThread(string sAppPath, string sExePath)
        {
            APPDATA_PATH = sAppPath;
            EXEPATH = sExePath;
        }

        /// <summary>
        /// True while the engine thread of this slot is alive.
        /// </summary>
        public bool GetBackupThreadStatus()
        {
            return engineThread != null && engineThread.IsAlive;
        }

        /// <summary>
        /// Starts the engine for objEngine's file list. The slot counts as running from this call
        /// on, so a caller waiting for THREAD_ENGINE_STATUS cannot miss a short run.
        /// </summary>
        public void LaunchThread(EVSOperations objExecute, EVSGlobals objGlobal, GlobalType.ENGINE objEngine, GlobalType.OperationTypes strucOptType,
                                 GlobalType.SearchMethods strucSearch, GlobalType.RenameDetail strucRename, bool isopenfilebackup)
        {
            THREAD_ENGINE_COMPLETE = false;
            THREAD_ENGINE_STATUS = true;
            engineThread = new Thread(() => RunEngine(objExecute, objGlobal, objEngine, strucOptType, strucSearch, strucRename, isopenfilebackup));
            engineThread.IsBackground = true;
            engineThread.Start();
        }

        private void RunEngine(EVSOperations objExecute, EVSGlobals objGlobal, GlobalType.ENGINE objEngine, GlobalType.OperationTypes strucOptType,
                               GlobalType.SearchMethods strucSearch, GlobalType.RenameDetail strucRename, bool isopenfilebackup)
        {
            Util objUtil = new Util(APPDATA_PATH, EXEPATH, objEngine.sProfileUser);
            try
            {
                string sServerRoot = objEngine.IsDedupServer ? objUtil.GetDeviceInfo(objEngine.sUsername).ServerRoot : string.Empty;
                EVSAPIParameters APIParameters = new EVSAPIParameters();
                APIParameters.IntialiseEVSAPIParameters(objGlobal, strucOptType, strucSearch, strucRename, objEngine.sUsername, objEngine.sPassword,
                    objEngine.sCLUCloseFile, objEngine.sFilesFrom, objEngine.sSourcePath, objEngine.sOutputLog, objEngine.sErrorLog, objEngine.sBWFile,
                    objEngine.sArgsFile, objEngine.sDestPath, objEngine.sIBTemp, string.Empty, string.Empty, objEngine.sPvtKey, objEngine.BACKUP_MAX_RETRY,
                    objEngine.EVS_PROXY, 0, true, objEngine.sSessionFile, objEngine.no_mirror_src, objEngine.opType, objEngine.bRsync, objEngine.sPortNum,
                    objEngine.sCutoffTime, objEngine.bEncStorage, objEngine.sUtilityUploadType, objEngine.sSSLExeName, 0, objEngine.bIsLocalBackup,
                    objEngine.sProfileUser, objEngine.org_loc_restore, objEngine.IsDedupServer, objEngine.IsDedupUser, true, objEngine.IsImpersonationRequired,
                    isopenfilebackup, sServerRoot, objEngine.IsMappedDriveBackup, false, objEngine.OpName, objEngine.isEmbMappedDrive);
                APIParameters.backupSetName = objEngine.sBksetName;
                APIParameters.deviceId = objGlobal.DeviceId;

                objExecute.EVS_API_EXECUTE(APIParameters, objEngine.sBksetName, objGlobal.DeviceId, string.Empty, null);
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in BackupThread.RunEngine - " + ex.ToString());
            }
            finally
            {
                THREAD_ENGINE_COMPLETE = true;
                THREAD_ENGINE_STATUS = false;
            }
        }
    }
}
