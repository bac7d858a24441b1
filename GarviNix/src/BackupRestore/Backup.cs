/*
 * Holds the working state of one backup run and two steps that drive it. The constructor resolves
 * the data path and reads names from the application resource dictionary. SetRestGlobalParameter
 * fills an ENGINE from a StructParams, or clears it, and folds the engine's byte counters into
 * prvCumSize before zeroing them. PopulateProgress takes the engine's output log size once, then
 * reads text from the engine's saved position and passes each chunk to BackupOutputParser until
 * that position reaches the size. The shared fields carry totals, paths and the abort flag across
 * engines and calls.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.ServiceProcess;
using System.Management;
using System.Threading;
using System.Runtime.InteropServices;
using Ionic.Zip;
using GarviNix.LDB;
using GarviNix.Utility;
using GarviNix.AppResource;
using GarviNix.Service;
using GarviNix.Log;
using GarviNix.Progress;

using GarviNix.TCP;

namespace GarviNix.BackupRestore
{
    public partial class Backup
    {
        private EVSLDBOPerations objLDBOPer;

        /// <summary>
        /// Exposes OPER_STARTTIME; the getter and setter read and write that field directly, with
        /// no checks.
        /// </summary>
        public DateTime BkpStartTime
        {
            get { return OPER_STARTTIME; }
            set { OPER_STARTTIME = value; }
        }
        private string EVS_LOGIN_ERR_ENC_V_FAILED = "encryption verification failed";
        private string EVS_LOGIN_ERR_ENC_4 = "private encryption key should have minimum";
        private string EVS_LOGIN_ERR_ACC_CNL = "account has been cancelled";
        private string EVS_LOGIN_ERR_MISMATCH = "username or password mismatch";
        public string EVS_ERROR_ACC_MAINTENANCE = "account is under maintenance";

        private object WiFi_ThreadLock = new object();

        /// <summary>
        /// Passing IntPtr.Zero as the class name makes Win32 match a window by its title alone.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        static extern IntPtr FindWindow(IntPtr ZeroOnly, String lpWindowName);

        /// <summary>
        /// Returns the Win32 result, which is false when the handle could not be closed.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public static extern bool CloseHandle(IntPtr handle);

        private string ERR_OUTPUT_PARSE = "Output file parsing error.";
        private const string WIFI_ENCODE_ID = "6D8E774E749";
        private string SESSIONFILE = "", DUMPPATH = "";
        private string IBTEMP = "", APPDATA_PATH = "";
        private string EXEPATH = "", VSS_TEMP_PATH = "", IMG_THMB_DUMP_FILE_NAME = "", VIDEO_THMB_DUMP_FILE_NAME = "";
        private string IBCOMMON = "", CMD_EXE_NAME = "", IDL_EXE_PAUSE = "", APPLICATIONID = "";
        private int COMMON_RETRY_COUNT = 0, MAX_COMMON_RETRY = 300;
        private string ErrorString = "", IBWINSERVERINI = "", IBWINIDRIVEINI = "", ELMERAIDRIVE = "";

        private bool blaunchAutoPause = false;
        private string nThrottleVal = "", sTempLDBName = "";
        private DateTime OPER_STARTTIME;
        private System.Text.StringBuilder sImageFileList;
        private int nThumbnailDumpCount = 0;

        /// <summary>
        /// Sizes sImageFileList at construction, as 115 entries of this length.
        /// </summary>
        private int MAX_PATH_LEN = 1024;
        private int nIdleState_Cnt = 0;
        private bool OPER_START = false;
        private bool EVS_PROXY = false;
        private bool bRetainOutputFile = false;
        /// <summary>
        /// Running total of bytes from earlier engine runs. SetRestGlobalParameter adds each
        /// engine's dCumSize and dSyncCumSize here before zeroing them, so totals outlive engine
        /// resets.
        /// </summary>
        private long prvCumSize = 0;
        private double tEstdTime;
        private long RemainTrfSize = 0;
        private DateTime TOTAL_TRF_TIME;
        private TimeSpan TOTAL_RETRY_TIME;
        private DateTime TOTAL_PAUSE_START_TIME;
        private bool set_tot_st_time = false;
        private TimeSpan TOTAL_PAUSE_TIME;
        private bool IsNormalBackup = true;
        private long TotalCumTrfSize = 0;
        private double nTotpercentage = 0.0;

        private int nPauseCnt = 0;
        private long totalRetryTimes = 0;
        private string sWiFiSessionFile = string.Empty;
        private string sEngineALog = string.Empty;
        private string sEngineBLog = string.Empty;
        private string sEngineCLog = string.Empty;
        private string sEngineDLog = string.Empty;
        private bool bDumpImgList = false;
        public long TotBackedupSize = 0;
        List<RecordDetails> dbrecords = new List<RecordDetails>();
        private ZipFile zip = new ZipFile();
        private List<string> lstWifiFile = new List<string>();
        private CreateFileLink objFileLinkCreation = null;
        private Queue<string> WIFIZipFiles = null;
        private Thread objWifiUnZipThread = null;
        private Queue<String> WIFIWebDavFiles = null;
        private WifelmeRaThread wifelmera;
        private WifiRestoreThread wifirestore;
        private bool bOperationCompleted = false;
        private Utility.DriveConnectionType portableType;

        private System.Threading.Mutex mutex = null;
        private Random rndSpeed = new Random();
        private bool IsLinkFilesProgressReady = false;
        private Progress.ProgressData progressdata = new ProgressData();
        private long TotalSyncCountDuringBackup = 0;
        private string sTempDBName_WiFi = string.Empty;
        private string sDikImageDest = string.Empty;
        private long progressdisplaycount = 0;

        public string ClientID
        {
            set { clientid = value; }
            get { return clientid; }
        }
        public string TimeElapsed
        {
            set { timeelapsed = value; }
            get { return timeelapsed; }
        }
        private string clientid = null;
        private string timeelapsed = null;
        /// <summary>
        /// Static, so one value is shared by every Backup instance in the process.
        /// </summary>
        private static DateTime systemBackupMainStartTime;
        private string backupsetname = string.Empty;

        /// <summary>
        /// Static like systemBackupMainStartTime, so the last progress data is shared across all
        /// instances.
        /// </summary>
        private static Progress.ProgressMessage.Data lastUpdatedProgressInfo = new Progress.ProgressMessage.Data();
        private CSNamedPipeClient.NativeNamedPipeClient pipeClient = null;
        private TCPMessageDispatcher messageDispatcher = null;
        private Utility.EVSGlobals objGlobal = null;
        public bool RestartBackup { get; set; }

        public Backup()
        {
            // Any exception from a lookup is swallowed. Every field set after the failing lookup
            // keeps its "" default, and the StringBuilder allocation after the catch still runs.
            try
            {
                // The directory of the assembly's location is used with any "file:\" prefix
                // removed. A UNC location (starting with \\) makes that folder the data path.
                // Otherwise the service configuration directory is used.
                EXEPATH = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location).Replace("file:\\", "");
                if (EXEPATH.StartsWith(@"\\"))
                    APPDATA_PATH = EXEPATH;
                else
                    APPDATA_PATH = ServiceInterface.GetConfDirPath;
                // Each lookup is a separate call, so an exception here skips all the lookups that
                // follow it.
                APPLICATIONID = ResourceDictionary.Resources.GetResource("Id");
                COMMON_RETRY_COUNT = 0;
                CMD_EXE_NAME = ResourceDictionary.Resources.GetResource("CmdLineEXEName");
                IMG_THMB_DUMP_FILE_NAME = ResourceDictionary.Resources.GetResource("ImgThumbFileName");
                VIDEO_THMB_DUMP_FILE_NAME = ResourceDictionary.Resources.GetResource("VideoThumbFileName");
                IBWINSERVERINI = AppResource.ResourceDictionary.Resources.GetResource("IBWINSERVERINI");
                IBWINIDRIVEINI = AppResource.ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
                ELMERAIDRIVE = AppResource.ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
                DUMPPATH = ResourceDictionary.Resources.GetResource("DumpPath");
                IBCOMMON = AppResource.ResourceDictionary.Resources.GetResource("IBCOMMON");
                IDL_EXE_PAUSE = ResourceDictionary.Resources.GetResource("IDLE_EXE"); ;
            }
            catch
            {
            }
            // The initial capacity is 115 * 1024 = 117,760 characters. This only pre-sizes the
            // buffer and does not limit how much it can hold.
            sImageFileList = new StringBuilder(115 * MAX_PATH_LEN);
        }

        /// <summary>
        /// Set the local variables to use
        /// </summary>
        /// <param name="STRUCT_PARAM">STRUCT_PARAM where the arguments are taken</param>
        /// <param name="objEngine">objEngine object where local variables are saved</param>
        /// <param name="bSet">true - to restore local variables, false - setting default values</param>
        private bool SetRestGlobalParameter(ref Utility.GlobalType.StructParams STRUCT_PARAM, string sFilesFrom, int retryCnt, 
                                            ref Utility.GlobalType.ENGINE objEngine, bool bSet, String sOptype)
        {
            // Any exception returns false. Fields assigned before the failing line keep their new
            // values, so the engine may be left half filled.
            try
            {
                if (bSet)
                {
                    // Trim is called on the username, password and private key. A null in any of
                    // them throws, and the method returns false without copying the later fields.
                    objEngine.sUsername = STRUCT_PARAM.sUsername.Trim();
                    objEngine.sPassword = STRUCT_PARAM.sPassword.Trim();
                    objEngine.sPvtKey = STRUCT_PARAM.sPvtKey.Trim();
                    objEngine.sDestPath = STRUCT_PARAM.sDestination;
                    objEngine.opType = STRUCT_PARAM.sOpType;
                    objEngine.nTotRetryCount = 0;
                    objEngine.BACKUP_MAX_RETRY = retryCnt;
                    objEngine.sFilesFrom = sFilesFrom;
                    objEngine.sCLUCloseFile = STRUCT_PARAM.sCLUCloseFile;
                    objEngine.sBWFile = STRUCT_PARAM.sBWFile;
                    objEngine.sSourcePath = STRUCT_PARAM.sSourcePath;
                    // Status, end-of-file, error text, completion flag and read position are
                    // reset. Without this, parsing would resume from a previous run's log offset
                    // and leftover partial line.
                    objEngine.iStatus = false;
                    objEngine.bEof = false;
                    objEngine.sErrors = "";
                    objEngine.thread_complete = false;
                    objEngine.nLPrevFileLength = 0;
                    objEngine.sRemainPart = "";
                    objEngine.EVS_PROXY = STRUCT_PARAM.bProxy;
                    objEngine.sDumpPath = STRUCT_PARAM.sDumpPath;
                    objEngine.sSessionFile = STRUCT_PARAM.sSessionFile;
                    objEngine.sVSSTemp = STRUCT_PARAM.sVSSTemp;
                    objEngine.sBksetFile = STRUCT_PARAM.sBksetFile;
                    objEngine.sBksetName = STRUCT_PARAM.sBksetName;
                    objEngine.sCalledFrom = STRUCT_PARAM.sCalledFrom;
                    objEngine.bRsync = STRUCT_PARAM.bRsync;
                    objEngine.sPortNum = STRUCT_PARAM.sPortNum;
                    objEngine.sCutoffTime = STRUCT_PARAM.sCuttoffTime;
                    objEngine.bEncStorage = STRUCT_PARAM.bRsyncEncStorage;
                    objEngine.bNoLog = STRUCT_PARAM.bNoLog;
                    objEngine.sUtilityUploadType = STRUCT_PARAM.sUtilityUploadType;
                    objEngine.OpName = STRUCT_PARAM.OpName;
                    objEngine.sSSLExeName = STRUCT_PARAM.sSSLExeName;
                    objEngine.sRestoreVersion = STRUCT_PARAM.sRestoreVersion;
                    objEngine.sProfileUser = STRUCT_PARAM.sProfileUser;
                    objEngine.sAppDataPath = STRUCT_PARAM.sAppDataPath;
                    objEngine.org_loc_restore = STRUCT_PARAM.org_loc_restore;
                    // The comparison ignores case. For "search" and "recur_list" the counters stay
                    // untouched, so those operations neither add to prvCumSize nor lose their
                    // counts. A null sOptype throws here and the method returns false.
                    if (sOptype.ToLowerInvariant() != "search" && sOptype.ToLowerInvariant() != "recur_list")
                    {
                        // Example: prvCumSize 1000, dCumSize 500 and dSyncCumSize 200 give
                        // prvCumSize 1700, and both engine counters become 0.
                        prvCumSize += (objEngine.dCumSize + objEngine.dSyncCumSize);
                        objEngine.dCumSize = 0;
                        objEngine.dSyncCumSize = 0;
                    }
                    objEngine.bWiFiZipFile = STRUCT_PARAM.bWiFiZipFile;
                }
                else
                {
                    // The clear branch resets credentials, paths, retry limits and read state, and
                    // also clears no_mirror_src, which the set branch never assigns. It leaves
                    // sErrors, session, dump and proxy fields as they were.
                    objEngine.sUsername = "";
                    objEngine.sPassword = "";
                    objEngine.sPvtKey = "";
                    objEngine.sDestPath = "";
                    objEngine.nTotRetryCount = 0;
                    objEngine.BACKUP_MAX_RETRY = 0;
                    objEngine.sFilesFrom = "";
                    objEngine.sCLUCloseFile = "";
                    objEngine.sBWFile = "";
                    objEngine.sSourcePath = "";
                    objEngine.iStatus = false;
                    objEngine.bEof = false;
                    objEngine.thread_complete = false;
                    objEngine.nLPrevFileLength = 0;
                    objEngine.sRemainPart = "";
                    objEngine.opType = "";
                    objEngine.no_mirror_src = "";
                    // Same folding as in the set branch, so the bytes counted for an engine being
                    // cleared are still kept in prvCumSize.
                    if (sOptype.ToLowerInvariant() != "search" && sOptype.ToLowerInvariant() != "recur_list")
                    {
                        prvCumSize += (objEngine.dCumSize + objEngine.dSyncCumSize);
                        objEngine.dCumSize = 0;
                        objEngine.dSyncCumSize = 0;
                    }
                    objEngine.bWiFiZipFile = false;
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Parse the log file and populate progress
        /// </summary>
        /// <param name="objUtil">Util object to read from the log file</param>
        /// <param name="objEngine">objEngine object</param>
        private bool PopulateProgress(GarviNix.Utility.Util objUtil, ref Utility.GlobalType.ENGINE objEngine,
                                        long OtherEnginedCumSize, ref long hwnd, bool bEnumComplete, String backupSetName)
        {
            // sResult carries each chunk read from the log. nFileLength is the log size taken once
            // at the start.
            string sResult = string.Empty;
            string sResforSync = string.Empty;
            long nFileLength = 0;
            try
            {
                // The path is joined with no separator between APPDATA_PATH and sIBTemp, so one of
                // them must supply the backslash.
                string sLogFile = APPDATA_PATH + objEngine.sIBTemp + "\\" + objEngine.sOutputLog;
                int retryCount = 0;
                // A missing log means there is nothing to parse yet and returns true. A failure to
                // read the size is retried once after one second. A second failure leaves
                // nFileLength at 0.
                while (true)
                {
                    if (!File.Exists(sLogFile))
                        return true;
                    try
                    {
                        FileInfo fi = new FileInfo(sLogFile);
                        nFileLength = fi.Length;
                        break;
                    }
                    catch
                    {
                        if (retryCount == 0)
                        {
                            System.Threading.Thread.Sleep(1000);
                            retryCount = 1;
                            continue;
                        }
                        else
                        {
                            break;
                        }
                    }
                }

                // The body runs at least once even when nFileLength is 0, so one read is always
                // attempted once the log exists.
                do
                {
                    //read the log file
                    objUtil.ReadFilefromeNPos(ref objEngine, objUtil, out sResult);

                    // An empty read ends the loop whatever the size comparison says, so a reader
                    // that stops advancing cannot spin forever.
                    if (string.IsNullOrEmpty(sResult))
                        break;

                    //parse the log file and keep the values to show progress
                    if (!string.IsNullOrEmpty(sResult))
                        BackupOutputParser(sResult, objUtil, ref objEngine, OtherEnginedCumSize, ref hwnd, bEnumComplete, backupSetName);

                    // Cleared so that an empty next read is seen as empty rather than as the
                    // previous chunk again.
                    sResult = string.Empty;
                } while (objEngine.nLPrevFileLength < nFileLength);

                return true;
            }
            catch (Exception ex)
            {
                objUtil.WriteAbortReason(objEngine.OpName, "19");
                objGlobal.OPER_ABORT = true;
                objUtil.Write_Trace("Error in PopulateProgress - " + ex.ToString());
                return false;
            }
        }
    }
}
