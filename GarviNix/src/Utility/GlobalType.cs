using System;
using System.Collections.Generic;

namespace GarviNix.Utility
{
    /// <summary>
    /// Holds only the nested types and, being static, has no instances; every struct below is
    /// copied whole on assignment or when passed by value.
    /// </summary>
    public static class GlobalType
    {
        /// <summary>
        /// Application ids as they arrive in StructParams.nAppID.
        /// </summary>
        public enum APPLICATIONID
        {
            Express_Sync = 4
        }

        /// <summary>
        /// Application ids as EVSGlobals.IDRIVEAPPLICATION holds them.
        /// </summary>
        public static class EvsApplication
        {
            public const int ELMERA = 1;
        }

        /// <summary>
        /// Per-run engine state. A default instance has null strings and sets, false flags and zero
        /// counts. Copies of this struct still share the same two HashSet objects, because those
        /// fields hold references.
        /// </summary>
        public struct ENGINE
        {
            //username and backupsetname is set in driver
            public string sUsername;                                                       // Username for server
            public string sPassword;                                                       // Pwd for server authenticate

            public string sPvtKey;                                                         // Key for encrypt, if encrypt type user
            public string sFilesFrom;                                                      // File list container name

            //inside engine methods
            public string sCLUCloseFile;                                                   // File name contains client lock status
            public string sArgsFile;                                                       // Arguments file, engine reads this and gets all arguments
            public string sSourcePath;                                                     // Source path
            public string sDestPath;                                                       // Destination path
            public string sErrorLog;                                                       // Error File name
            public string sErrors;                                                         // Path to error file
            public string sOutputLog;                                                      // Output log file name
            public string sVSSTemp;                                                        // Temp path for VSS generated files
            public int iRetrycount;                                                       // Retry count for set the pnl value
            public bool iStatus;                                                          // For set the value of pnl backuprestore cursor file transferrunning
            //to show the file transfer rate
            public bool bEof;
            public long nLPrevFileLength;
            public string sRemainPart;

            //BackupCumulativeProgress
            public double dLastCount;
            /// <summary>
            /// This is a long while dLastCount is a double; moving a double into it needs a cast
            /// that drops the fraction, so 1536.9 becomes 1536.
            /// </summary>
            public long dCumSize;
            //SyncCumulativeProgress
            public long dSyncCumSize;

            //timer settimation
            public double nTenthBlockTransfer;

            //for retry 
            public int nTotRetryCount;

            /// <summary>
            /// Plain field with no locking or volatile here; a thread that polls its own copy of
            /// the struct never sees an update made to another copy.
            /// </summary>
            public bool thread_complete;

            public string opType;                                                          // Operations type like backup,restore, list..etc
            public string sBWFile;                                                         // Bandwidth settings
            public bool bProxy;                                                           // For proxy

            public string sSessionFile;                                                   // Session file name
            public string sDumpPath;                                                       // Dump path like temp
            public string sIBTemp;                                                         // IB temp used for compare protocol
            public string no_mirror_src;                                                   // No mirror path
            public int BACKUP_MAX_RETRY;                                                  // Max retry for backup 
            public bool EVS_PROXY;                                                        // Assign true, if using EVS proxy
            public string sBksetFile;                                                      // Backupset file which is set from driver
            public string sBksetName;                                                      // Backupset name for authorization
            public string sCalledFrom;                                                     // Called from where? flow name
            public bool bMappedDrive;                                                     // Set true or false , if backup type set as normal
            public bool bRsync;                                                           // Set rsyn flag, if backup type set as passive / rsync
            public string sPortNum;                                                        // Port number
            public string sCutoffTime;                                                     // Cut off time
            public bool bEncStorage;
            public bool bNoLog;
            public string sUtilityUploadType;
            public string OpName;                                                          // Operation name, use to specify the restore operation
            public string sSSLExeName;                                                    // SSL arguments exe name, 0R Not
            public string sRestoreVersion;                                                // Restore version used for snapshot backup list
            public bool bIsLocalBackup;
            public bool bEncryptFilePath;                                                  // Encrypted file path
            public string sProfileUser;
            public bool org_loc_restore;
            public bool bWiFiZipFile;                                                      // WiFi Zip File
            /// <summary>
            /// These private fields are reachable only through the properties below. Setting a
            /// property on a struct value returned from a method, property or indexer does not
            /// compile, and setting it on a local copy changes only that copy.
            /// </summary>
            private bool _IsDedupServer;                                                  // Is Dedup Server
            private bool _IsDedupUser;                                                     // Is Dedup User
            public string sExePath;                                                        // Exe path that contains module or application
            public string clientId;                                                        // Device id
            public string sAppDataPath;                                                    // AppData Path
            /// <summary>
            /// This is stored apart from bMappedDrive, so setting one leaves the other as it was.
            /// </summary>
            private bool _IsMappedDriveBackup;                                            // Is mapped drive backup. Note its similar to bMappedDrive
            private bool _isEmbMappedDrive;                                               // Embeded mapped drive
            private bool _IsImpersonationRequired;                                        // Mapped drive impersonation required , if user logon not admin
            private bool _IsSyncFilesProgressReady;
            /// <summary>
            /// Null until assigned. Add returns false for an entry already present, so each entry
            /// is held once.
            /// </summary>
            public HashSet<string> HSH_SUC_ERR;                                          // Hashset contains file entries empty and unexpected varation file size entries
            /// <summary>
            /// The default string comparison is case-sensitive, so entries differing only in case
            /// count as different and both are kept.
            /// </summary>
            public HashSet<string> HSH_SYNC_UNIQUE;                                      // This hashset, used to remove duplicates while sending sync files progress update
            public bool isopenfile;                                                       // Is openfile backup or not
            public bool isnewcygwin;                                                       // Is new cygwin
            public bool isnewopenfilebackup;                                               // Is new openfile type backup
            public bool IsDedupServer { get { return _IsDedupServer; } set { _IsDedupServer = value; } }
            public bool IsDedupUser { get { return _IsDedupUser; } set { _IsDedupUser = value; } }
            public bool IsMappedDriveBackup { get { return _IsMappedDriveBackup; } set { _IsMappedDriveBackup = value; } }
            public bool isEmbMappedDrive { get { return _isEmbMappedDrive; } set { _isEmbMappedDrive = value; } }
            public bool IsImpersonationRequired { get { return _IsImpersonationRequired; } set { _IsImpersonationRequired = value; } }
            public bool IsSyncFilesProgressReady { get { return _IsSyncFilesProgressReady; } set { _IsSyncFilesProgressReady = value; } }
        }

        /// <summary>
        /// Operation parameters. Nothing ties this to ENGINE: values move across field by field,
        /// and some counterparts carry different names (sDestination and sDestPath, nRetryCnt and
        /// iRetrycount, sCuttoffTime and sCutoffTime, deviceId and clientId).
        /// </summary>
        public struct StructParams
        {
            public string sOpType;                                                         // method type passed eg:backup,delete,auth,copy...
            public string sUsername;                                                       // username
            public string sPassword;                                                       // password
            public string sPvtKey;                                                         // pvt key
            public string sSourcePath;                                                     // source path
            public string sDestination;                                                    // destination path
            public string sCLUTempPath;
            public string sCLUCloseFile;                                                   // clu file
            public string sArgsFile;                                                       // argument file,containg all following args
            public string sFilesFrom;                                                      // file name contain file container name
            public string sOutputFile;                                                     // prog file name
            public string sErrorFile;                                                      //error file
            public string sBWFile;                                                         //bandwith file
            public string strEVSTemp;                                                      //not req
            public string sAppDataPath;                                                    //not req
            public string sExePath;                                                        //app path
            public string sVSSTemp;                                                        //vss temp
            public int nRetryCnt;                                                         //retry count
            public bool bProxy;                                                           // Required for EVS Proxy
            public string sSessionFile;                                                   //session file name
            public string sDumpPath;                                                       // dump path
            public bool bNoMirrorTrf;                                                     // no mirror trans name
            public string sBksetFile;                                                      // Backupset file
            public int nAppID;                                                            // app id DB=2
            public string sPortablePath;                                                   // portable path cache
            public string sBksetName;                                                      // backupset name for authorization
            public string sCalledFrom;                                                     // called from who, eg:AccountInfo
            public bool bRsync;                                                           // Rsync flag for passive
            public string sNoMirrorPath;                                                   // no mirror path
            public bool bRsyncEncStorage;
            public string sPortNum;                                                        // Port number
            public string sCuttoffTime;                                                    // Cutt off time 
            public bool bNoLog;                                                           // No log
            public bool bDisableVSS;                                                      // disable vss flag
            public string sUtilityUploadType;
            public string OpName;                                                          // operation name to call specific operation eg:Full Restore
            public string sSSLExeName;                                                    // Not req
            public bool bNoArchive;                                                       //no archive
            public string sRestoreVersion;                                                // restore version
            public bool bIsLocalBackup;                                                   // local file backup
            /// <summary>
            /// As in ENGINE, these private fields change only through their properties, and a
            /// setter call on a non-variable copy does not compile.
            /// </summary>
            private bool _IsMappedDriveBackup;                                            // Mapped drive backup
            private bool _isEmbMappedDrive;                                               // emb mapped drive
            public string sProfileUser;
            public bool org_loc_restore;
            public bool bWiFiZipFile;
            public string deviceId;                                                       // device id of the user who is doing backup / restore
            private string _DeviceName;
            public bool isTrashRestore;
            private bool _IsSnapshotRestore;
            private bool _IsDedupServer;
            private bool _IsDedupUser;
            /// <summary>
            /// Start and end dates are held here as text; turning them into DateTime, as
            /// SnapshotDetail stores them, needs parsing that fails on null or malformed input.
            /// </summary>
            private string _StartDate;
            private string _EndDate;
            private bool _bMultiEngine;
            private bool _IsImpersonationRequired;
            private string _UncMappedDrive;
            private bool _IsNetUseSuccessfull;
            public bool IsMappedDriveBackup { get { return _IsMappedDriveBackup; } set { _IsMappedDriveBackup = value; } }
            public bool isEmbMappedDrive { get { return _isEmbMappedDrive; } set { _isEmbMappedDrive = value; } }
            public string DeviceName { get { return _DeviceName; } set { _DeviceName = value; } }
            public bool IsSnapshotRestore { get { return _IsSnapshotRestore; } set { _IsSnapshotRestore = value; } }
            public bool IsDedupServer { get { return _IsDedupServer; } set { _IsDedupServer = value; } }
            public bool IsDedupUser { get { return _IsDedupUser; } set { _IsDedupUser = value; } }
            public string StartDate { get { return _StartDate; } set { _StartDate = value; } }
            public string EndDate { get { return _EndDate; } set { _EndDate = value; } }
            public bool bMultiEngine { get { return _bMultiEngine; } set { _bMultiEngine = value; } }
            public bool IsImpersonationRequired { get { return _IsImpersonationRequired; } set { _IsImpersonationRequired = value; } }
            public string UncMappedDrive { get { return _UncMappedDrive; } set { _UncMappedDrive = value; } }
            public bool IsNetUseSuccessfull { get { return _IsNetUseSuccessfull; } set { _IsNetUseSuccessfull = value; } }
        }

        /// <summary>
        /// Unlike the structs here, this is a class, so instances are shared by reference. Every
        /// field starts as an empty string, not null.
        /// </summary>
        public class MappedDriveInfo
        {
            public string drive = string.Empty;
            public string unc = string.Empty;
            public string authunticate = string.Empty;
            public string machine = string.Empty;
            public string username = string.Empty;
            public string password = string.Empty;
        }

        /// <summary>
        /// Every value, including codes and flags, is kept as a string, so checks compare text such
        /// as "1", and an unset field is null rather than "0".
        /// </summary>
        public struct AccountDetails
        {
            public string strAccType;                                                      //1     on standard and 2  on premium
            public string strMessage;                                                      //message if error
            public string strDesc;                                                         //pvt key status
            public string strConfigstatus;                                                 //configuring status ON / OFF
            public string strConfigtype;                                                   //config type Passive / Push

            public string strAppserver;                                                    // app serv
            public string strJspserver;                                                    // jsp serv
            public string strWebServer;                                                    // web serv

            public string stmpChkAccount;                                                  // tmp acc

            public string strServer0;                                                      //server status for pvt
            public string strServer1;
            public string strServer2;
            public string strServer3;
            public string strServer4;

            public string strReadonly;                                                     // read only

            public string strTotQuota;                                                     //total alloc quota
            public string strAccStatus;                                                    // Account status, 1 active, 2 Inviting, 0 not active/verified
            public string strPlan;                                                         //if strPlanSpecial is not null, we are using this field
            public string ecomstat;
            public string strEVSServerIP;                                                  //evs server ip
            public string strEVSWebServerIP;                                               //evs web server ip
            public string strEVSSubAccount;
            public string strEVSMainAccName;                                               //evs main acc name if its sub account
            public string strEVSUsedQuota;                                                 //evs used quota of the sub account
            public string strMappedSyncUser;                                               //if this is the sub account which we are login, then main acc name else sub acc na
            public string strMappedSyncUserPwd;                                            //sync password if you use this login by username + this pwd
            public string strSyncPNS;                                                      //the EVS sub account users opp acc

            public string strPlanType;                                                     //Plan type evs
            public string strNotifyServer;                                                 //Notify server dedup Server
            public string strNotifyServerIP;                                               //Notify server ip
            public string strParentNotifyServerIP;                                         //Parent Notify server ip
            public string strParentNotifyServer;                                           //Parent Notify server name

            public string strPlanSpecial;
            public string strsubacc_enc_flag;

            public string strAccBlocked;                                                   //If acc blocked this will be 1, else 0
            public string strEVSPort;                                                      //evs server port
            public string strWEBPort;                                                      //web manager port http, normaly would be 80
            public string strDataCenter;                                                   //data center name where the acc is in
            public string strPvtWebServerIP;                                               //web server ip for the account
            public string dedupserver;

            /// <summary>
            /// These HTTPS fields parallel the notify-server fields above; each of the two sets is
            /// filled and read on its own.
            /// </summary>
            public string strNotifyServerHttps;                                            //Notify server dedup Server
            public string strNotifyServerIPHttps;                                          //Notify server ip
            public string strParentNotifyServerIPHttps;                                    //Parent Notify server ip
            public string strParentNotifyServerHttps;                                      //Parent Notify server name
            public string UseHttps;                                                        // to show if used https connection
            public string strConfigCheck;                                                  //Configregflag
        }

        public struct LocalDatabase
        {
            public string sMasterDBPath;                                                   //DB master path = DOU temp
            public string sMainDBName;                                                     //locations_server_os
            public string sEncMethod;                                                      //4 enc method
            public string sEncPWD;                                                         //4 enc pwd
            public string sHomeDirPath;                                                    //User name
        }

        /// <summary>
        /// Independent flags, all false by default; nothing here prevents several from being set at
        /// once.
        /// </summary>
        public struct OperationTypes
        {
            public bool backup;                                                            //Normal Backup
            public bool restore;                                                           //full restore / normal restore
            public bool authlist;                                                          //list tempfile; similar to ls--for respective user
            public bool authlist_trash;                                                    //trashlist
            public bool recur_list;                                                        //listclean
            public bool search;                                                            //search
            public bool delete;                                                            //delete
            public bool mto;                                                               //move to trash
            public bool createdir;                                                         //create dir
            public bool rename;                                                            //Rename
            public bool versions;                                                          //get the version files and index files of a file
            public bool dft;                                                               //download file
            public bool bandwidth_up;                                                      //set upload bandwidth
            public bool bandwidth_dn;                                                      //set download bandwidth
            public bool getfoldersize;
            public bool emptyTrash;                                                        //empty dir
            public bool snapshot;                                                          //snapshot note execute after the backup, note only one snapshot maintain at a ti
            public bool getquotasize;
            public bool getquotasizefrom;
            public bool stringencodepswd;
            public bool stringencodekey;
            public bool stringencodersynckey;                                              //string encode rsync key
            public bool stringencodeuname;                                                 //string encode user name
            public bool getsessionID;                                                      //session id of a restore
            public bool snapshots;
            public bool exists;
            public bool download;
            public bool property;
            public bool reindex;
            public bool createfilelink;
            public bool getIndexes;
            public bool getDeviceList;
            public bool syncCheck;
            public bool getLastIndex;
            public bool getDBType;
        }

        /// <summary>
        /// Sizes, percentages and counts are carried as text, so arithmetic needs parsing first;
        /// int.Parse on an unset (null) field throws ArgumentNullException.
        /// </summary>
        public struct Progress
        {
            public string size;
            public string tottrf_sz;
            public string tot_sz;
            public string per;
            public string rate_trf;

            public string fname;
            public string mod_time;
            public string ver;
            public string in_trash;
            public string folder_size;
            public string files_count;
            public string quota_used;
            public string op;
            public string tot_items_deleted;
            public string op_end;
            public string checksum;
        }
        public struct RenameDetail
        {
            public string sOldName;
            public string sNewName;
        }

        //For schedule backups
        public struct Scheduledval
        {
            /// <summary>
            /// Every schedule value, including times, flags and the password, is a string; an unset
            /// one is null.
            /// </summary>
            public string recordno;
            public string BackupsetName;
            public string Nexttransfer;
            public string Actualtransfer;
            public string destination;
            public string Frequency;
            public string Type;
            public string AutoZip;
            public string Mailto;
            public string Ccto;
            public string hostname;
            public string Attachlog;
            public string EncOption;
            public string Mirroring;
            public string mailnoti;
            public string username;
            public string Password;
            public string Datesort;
            public string deletefile;
            public string ScheduledForDay;
            public string CuttOffTime;
            public string ProfileUser;
            public string Drive;
        }
        //For AWS search backups
        public struct SearchMethods
        {
            public bool search;
            public bool Snapshot;
            public bool setcase;
            public bool Trash;

            /// <summary>
            /// Limit is a separate flag; the two bounds below default to zero, and nothing here
            /// ties them to it.
            /// </summary>
            public bool Limit;
            public long nMaxLimit;
            public long nStartVal;

            //for aws test restore
            public bool restore;
            public int verRestore;

            public bool delete;

            public bool snapshotSize;

            /// <summary>Kind of the last result of the page before (paged search), and whether
            /// the search runs again after a delete.</summary>
            public string frestype;
            public bool fromsearchdelete;
        }
        /// <summary>
        /// An unset field here holds DateTime.MinValue rather than null, unlike the string pair in
        /// SnapshotDetails.
        /// </summary>
        public struct SnapshotDetail
        {
            public DateTime startDate;
            public DateTime endDate;
        }
        public struct SnapshotDetails
        {
            public string startDate;
            public string endDate;
        }
        //For AWS xml parser
        public struct XMLTag
        {
            public string tagName;
            public string tagValue;
        }
    }
}
