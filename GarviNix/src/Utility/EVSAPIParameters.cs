/*
 * Gathers every setting one API operation needs into a single object: the shared EVSGlobals state,
 * three GlobalType values, credentials, log, cancel, argument and session file paths, a retry
 * count and many mode flags. Callers fill it through one of two IntialiseEVSAPIParameters
 * overloads, or by setting members directly. Each overload copies its arguments into the matching
 * members and does nothing else. Only the longer overload sets IsEnumFromDB, OpName and
 * isEmbMappedDrive, so after the shorter one those keep whatever value they already had. Neither
 * overload sets backupSetName, deviceId, DeviceName or fileIndexNumber.
 */
using GarviNix.Utility;

namespace GarviNix.Utility
{
    public partial class EVSAPIParameters
    {
        /// <summary>
        /// Holds the caller's EVSGlobals by reference, so flags and counters written through it are
        /// seen by every other holder of that same instance.
        /// </summary>
        public EVSGlobals objGlobal;
        public GlobalType.OperationTypes strucOptType;
        public GlobalType.SearchMethods strucSearch;
        public GlobalType.RenameDetail strucRename;
        /// <summary>
        /// A plain public field, unlike the properties below; both initialisers fill it from their
        /// sEVSErrors argument.
        /// </summary>
        public string sErrors;
       
        #region Class Properties
        
        public string sUsername
        {
            get;
            set;
        }
        
        public string sPassword
        {
            get;
            set;
        }
        
        public string terminateFile
        {
            get;
            set;
        }
        
        public string sFilesFrom
        {
            get;
            set;
        }
        
        public string sSourcePath
        {
            get;
            set;
        }
        
        public string sOutputLog
        {
            get;
            set;
        }
        
        public string sErrorLog
        {
            get;
            set;
        }
        
        public string sBWFile
        {
            get;
            set;
        }
        
        public string sArgsFile
        {
            get;
            set;
        }
        
        public string sCancelFile
        {
            get;
            set;
        }
        
        public string sDestination
        {
            get;
            set;
        }
        
        public string strIBTemp
        {
            get;
            set;
        }
        
        public string strNewDirName
        {
            get;
            set;
        }
        
        public string sPrivatekey
        {
            get;
            set;
        }
        
        /// <summary>
        /// Copied as given with no range check, so zero or a negative count is stored unchanged.
        /// </summary>
        public int nRetryCnt
        {
            get;
            set;
        }
        
        public bool bUseProxy
        {
            get;
            set;
        }
        
        public long hwnd
        {
            get;
            set;
        }

        public bool bSimpleExecute
        {
            get;
            set;
        }

        public string sSessionFile
        {
            get;
            set;
        }

        public string sCurrentSrcPath
        {
            get;
            set;
        }

        /// <summary>
        /// A string kept beside the enum strucOptType. The initialisers fill the two from different
        /// arguments (OpType and opType), so nothing forces them to agree.
        /// </summary>
        public string opType
        {
            get;
            set;
        }

        public bool bIsRsync
        {
            get;
            set;
        }

        public string sPortNum
        {
            get;
            set;
        }

        public string sCutOffTime
        {
            get;
            set;
        }

        public bool bEncStorage
        {
            get;
            set;
        }

        public string sUtilityUploadType
        {
            get;
            set;
        }

        /// <summary>
        /// IsDedupServer and IsDedupUser are public fields rather than properties; both
        /// initialisers set them from required arguments.
        /// </summary>
        public bool IsDedupServer;

        public bool IsDedupUser;

        public string sSSLExeName
        {
            get;
            set;
        }

        public int nOlderVersionNo
        {
            get;
            set;
        }

        public bool bIsLocalBackup
        {
            get;
            set;
        }

        public string sProfileUser
        {
            get;
            set;
        }

        public bool org_loc_restore
        {
            get;
            set;
        }

        public string backupSetName
        {
            get;
            set;
        }

        public string deviceId
        {
            get;
            set;
        }

        public string ServerRoot
        {
            get;
            set;
        }

        public string DeviceName
        {
            get;
            set;
        }

        public string fileIndexNumber
        {
            get;
            set;
        }

        public bool IsMappedDrivebackup
        {
            get;
            set;
        }

        public string OpName
        {
            get;
            set;
        }

        public bool IsImpersonationRequired
        {
            get;
            set;
        }

        public bool IsOptimizedDB
        {
            get;
            set;
        }

        public bool IsOpenFileBackup
        {
            get;
            set;
        } 
        
        public bool isEmbMappedDrive
        {
            get;
            set;
        }

        #endregion  //Class Properties.

        /// <summary>
        /// Starts true on a new object, and the shorter overload leaves it that way; storing false
        /// takes the longer overload or a direct assignment.
        /// </summary>
        public bool IsEnumFromDB = true;

        #region Method Region
        

        /// <summary>
        /// Shorter initialiser: 38 required arguments ending with isImpersonationRequired, then
        /// optional serverRoot, isMappedDriveBackup, isOptimizedDB, backupsetName and
        /// openfilebackup. A positional call with exactly 38 arguments binds here, because the
        /// other overload needs 39. With 39 arguments, a string in last place binds here as
        /// serverRoot. A bool in last place binds to the longer overload instead, where the 38th
        /// bool then means isEnumFromDB rather than isImpersonationRequired.
        /// </summary>
        public void IntialiseEVSAPIParameters(EVSGlobals globalObj,GlobalType.OperationTypes opType, GlobalType.SearchMethods serach, GlobalType.RenameDetail rename,
              string username, string password, string sTerminateFile, string sFilesFrom,
            string tempSourcePath, string sOutputLog, string sErrorLog, string sCancelFile, string sArgsFile,
            string sDestPath, string sLocalTemp, string newDirectoryName, string sEVSErrors, string sPvtKey,
            int nTotRetryCount, bool UseProxy, long hwnd, bool simpleExecute, string sessionFile, string currentSrcPath, string OpType, bool isRsyncUser, string sPortNum,
            string cutOffTime,bool encStorgae ,string utilityType,string sSSLExeName, int olderVersionNumber, bool bIsLocalBackup,string sProfileUser, bool org_loc_restore, bool isDedupServer, bool isDedupUser, bool isImpersonationRequired, string serverRoot = "",
             bool isMappedDriveBackup = false, bool isOptimizedDB = false, string backupsetName = "", bool openfilebackup=false)
        {
            // Each argument is copied straight across; strings are neither trimmed nor checked, so
            // null or empty values pass through unchanged.
            objGlobal = globalObj;

            strucOptType = opType;
            strucSearch = serach;
            strucRename = rename;

            sUsername = username;
            sPassword = password;
            terminateFile = sTerminateFile;
            // this. is needed wherever a parameter has the same name as the member; without it the
            // assignment would write the parameter to itself.
            this.sFilesFrom = sFilesFrom;
            sSourcePath = tempSourcePath;
            this.sOutputLog = sOutputLog;
            this.sErrorLog = sErrorLog;
            sBWFile = sCancelFile;
            this.sArgsFile = sArgsFile;
            this.sCancelFile = sCancelFile;
            sDestination = sDestPath;
            strIBTemp = sLocalTemp;
            strNewDirName = newDirectoryName;
            sErrors = sEVSErrors;
            sPrivatekey = sPvtKey;
            nRetryCnt = nTotRetryCount;
            bUseProxy = UseProxy;
            this.hwnd = hwnd;
            bSimpleExecute = simpleExecute;
            sSessionFile = sessionFile;
            sCurrentSrcPath = currentSrcPath;
            this.opType = OpType;
            bIsRsync = isRsyncUser;
            this.sPortNum = sPortNum;
            sCutOffTime = cutOffTime;
            bEncStorage = encStorgae;
            sUtilityUploadType = utilityType;
            this.sSSLExeName = sSSLExeName;
            nOlderVersionNo = olderVersionNumber;
            this.bIsLocalBackup = bIsLocalBackup;
            this.sProfileUser = sProfileUser;
            this.org_loc_restore = org_loc_restore;
            IsDedupServer = isDedupServer;
            IsDedupUser = isDedupUser; 
            // serverRoot defaults to an empty string in both overloads, so ServerRoot ends up
            // empty, not null, when the caller omits it.
            ServerRoot = serverRoot;
            IsMappedDrivebackup = isMappedDriveBackup;
            IsImpersonationRequired = isImpersonationRequired;
            IsOptimizedDB = isOptimizedDB;
            IsOpenFileBackup = openfilebackup;
        }

        /// <summary>
        /// Longer initialiser: it adds the required isEnumFromDB before isImpersonationRequired,
        /// adds optional opName and isEmbMappedDrive, and moves openfilebackup to the first
        /// optional place. Because of that move, a positional 40th bool means openfilebackup here
        /// but isMappedDriveBackup in the shorter overload.
        /// </summary>
        public void IntialiseEVSAPIParameters(EVSGlobals globalObj, GlobalType.OperationTypes opType, GlobalType.SearchMethods serach, GlobalType.RenameDetail rename,
            string username, string password, string sTerminateFile, string sFilesFrom,
            string tempSourcePath, string sOutputLog, string sErrorLog, string sCancelFile, string sArgsFile,
            string sDestPath, string sLocalTemp, string newDirectoryName, string sEVSErrors, string sPvtKey,
            int nTotRetryCount, bool UseProxy, long hwnd, bool simpleExecute, string sessionFile, string currentSrcPath, string OpType, bool isRsyncUser, string sPortNum,
            string cutOffTime, bool encStorgae, string utilityType, string sSSLExeName, int olderVersionNumber, bool bIsLocalBackup, string sProfileUser, bool org_loc_restore,
            bool isDedupServer, bool isDedupUser, bool isEnumFromDB, bool isImpersonationRequired, bool openfilebackup = false,
            string serverRoot = "",
             bool isMappedDriveBackup = false, bool isOptimizedDB = false, string opName="" , bool isEmbMappedDrive = false)
        {
            objGlobal = globalObj;

            strucOptType = opType;
            strucSearch = serach;
            strucRename = rename;

            sUsername = username;
            sPassword = password;
            terminateFile = sTerminateFile;
            this.sFilesFrom = sFilesFrom;
            sSourcePath = tempSourcePath;
            this.sOutputLog = sOutputLog;
            this.sErrorLog = sErrorLog;
            sBWFile = sCancelFile;
            this.sArgsFile = sArgsFile;
            this.sCancelFile = sCancelFile;
            sDestination = sDestPath;
            strIBTemp = sLocalTemp;
            strNewDirName = newDirectoryName;
            sErrors = sEVSErrors;
            sPrivatekey = sPvtKey;
            nRetryCnt = nTotRetryCount;
            bUseProxy = UseProxy;
            this.hwnd = hwnd;
            bSimpleExecute = simpleExecute;
            sSessionFile = sessionFile;
            sCurrentSrcPath = currentSrcPath;
            this.opType = OpType;
            bIsRsync = isRsyncUser;
            this.sPortNum = sPortNum;
            sCutOffTime = cutOffTime;
            bEncStorage = encStorgae;
            sUtilityUploadType = utilityType;
            this.sSSLExeName = sSSLExeName;
            nOlderVersionNo = olderVersionNumber;
            this.bIsLocalBackup = bIsLocalBackup;
            this.sProfileUser = sProfileUser;
            this.org_loc_restore = org_loc_restore;
            IsDedupServer = isDedupServer;
            IsDedupUser = isDedupUser;
            // The one assignment that makes IsEnumFromDB follow the caller rather than the field's
            // true default.
            IsEnumFromDB = isEnumFromDB;
            ServerRoot = serverRoot;
            IsMappedDrivebackup = isMappedDriveBackup;
            IsImpersonationRequired = isImpersonationRequired;
            IsOptimizedDB = isOptimizedDB;
            IsOpenFileBackup = openfilebackup;
            // opName defaults to an empty string, so OpName becomes empty rather than null when
            // the caller omits it.
            OpName = opName;
            this.isEmbMappedDrive = isEmbMappedDrive;
        }
        #endregion
    }
}
