/*
 * Holds the signed-in user's credentials and paths in a lazily created UserDetails instance, plus
 * static product strings read from the resource dictionary on first access. GetUserDetailsObj
 * fills the static strings, derives the application folder name from the portable resource string,
 * and sets the EXE, log and app paths; the credential fields are not filled there. GlobalOperation
 * copies those values into per-operation fields when constructed, next to defaults for the file
 * names an operation uses. The remaining classes are plain holders for completion flags and for
 * item attributes and progress values.
 */
using GarviNix;
using GarviNix.AppResource;
using GarviNix.Utility;
using Microsoft.Win32;
using System;

namespace Client.Utility
{
    public class UserDetails
    {
        /// <summary>
        /// Set by SetAppDirName from strPortable with its spaces removed, and used by
        /// GetAppDataPath to name the application data folder.
        /// </summary>
        private static string IDRIVEAPPDIR = "";
        public static int IDRIVEAPPLICATION = 1;
        public bool bLogedin;
        public bool bDeviceList;
        public static string strPortable;
        public static string strPortablePath;
        /// <summary>The password of the local backup's network (NAS) destination.</summary>
        public static string strPassword = string.Empty;
        public static string strPrefWindow;
        public static string strTrayExeName;
        public static bool IsOptimizedDB { get; set; }
        /// <summary>
        /// Created on the first call to GetUserDetailsObj and returned by every later call.
        /// </summary>
        private static UserDetails m_UserDetails;
        public string sUsername = "";
        public string sPassword = "";
        public string sSyncUsername = "";
        public string sSyncPassword = "";
        public string sPvtKey = "";
        public string sAppPath = "";
        public string sLogPath = "";
        public string sEXEPath = "";
        public string sProfilename = "";
        public string sDragDropTarget = string.Empty;
        public bool bIsRsyncUser;
        public bool bRsyncEncStorage;
        public bool bPrivateCloud;

        /// <summary>Editions of the product, as IDRIVEAPPLICATION holds them.</summary>
        public enum BriveDorApplications
        {
            BriveDor = 1,
            BriveDorOLB = 4,
            BriveDorDataVault = 5,
            BriveDorBusiness = 6
        }

        /// <summary>Who runs the program: the account's own client, or a portable drive's user.</summary>
        public enum ApplicationType
        {
            ELMERA = 1,
            ELMERAUSER = 2,
            USERADMIN = 3,
            _DRCADMIN = 4
        }

        /// <summary>Online edition, and the portable (local drive) editions.</summary>
        public enum application
        {
            Online = 1,
            Portable = 2,
            OldPortable = 3
        }

        private UserDetails()
        {
        }

        /// <summary>
        /// SetAppDirName must run before GetAppDataPath, because the data path is built from
        /// IDRIVEAPPDIR. sUsername, sPassword and the other credentials keep their initial values
        /// here until they are assigned elsewhere.
        /// </summary>
        public static UserDetails GetUserDetailsObj()
        {
            if (m_UserDetails == null)
            {
                m_UserDetails = new UserDetails();
                Client.Utility.UserDetails.strPortable = ResourceDictionary.Resources.GetResource("StrPortable");
                Client.Utility.UserDetails.strPortablePath = ResourceDictionary.Resources.GetResource("StrPortablePath");
                Client.Utility.UserDetails.strPrefWindow = Util.ProductName + " Backup Settings";
                Client.Utility.UserDetails.strTrayExeName = ResourceDictionary.Resources.GetResource("StrTrayExeName");
                Client.Utility.UserDetails.SetAppDirName();
                m_UserDetails.sEXEPath = AppDomain.CurrentDomain.BaseDirectory + "\\";
                m_UserDetails.sLogPath = m_UserDetails.GetAppDataPath();
                // The app path and the log path share the same folder.
                m_UserDetails.sAppPath = m_UserDetails.sLogPath;
                m_UserDetails.sProfilename = GarviNix.Utility.Util.GetCurrentProfilename();
            }
            return m_UserDetails;
        }

        private static void SetAppDirName()
        {
            // Removes only space characters; for example, "A B" becomes "AB".
            UserDetails.IDRIVEAPPDIR = Client.Utility.UserDetails.strPortable.Replace("\u0020", string.Empty);
        }

        /// <summary>
        /// On OS major version above 5, returns CommonApplicationData\&lt;app dir&gt;\; otherwise
        /// returns the executable's base directory. Any exception gives "".
        /// </summary>
        private string GetAppDataPath()
        {
            string str = "";
            try
            {
                if (System.Environment.OSVersion.Version.Major > 5)
                {
                    str = Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + "\\" + IDRIVEAPPDIR + "\\";
                }
                else
                {
                    str = (AppDomain.CurrentDomain.BaseDirectory + "\\");
                }
                return str;
            }
            catch
            {
                return "";
            }
        }     

    }


    public class GlobalOperation
    {
        /// <summary>The signed-in account.</summary>
        public static string CurrUser
        {
            // Reads the singleton on each access, so it reflects the current username.
            get { return UserDetails.GetUserDetailsObj().sUsername; }
        }

        /// <summary>
        /// Default names for the files an operation uses, such as the cancel, error, output and
        /// argument files.
        /// </summary>
        public String sCancelFile = "Cancel.txt";
        public string sDestPath = "";
        public string sErrorLog = "ErrorFile.txt";
        public string sErrors = "";
        public string sFilesFrom = "";
        public string sOutputLog = "OutputFile.txt";
        public string sUsername = "";
        public string sPassword = "";
        public string sPvtKey = "";
        public string sPasswordEvsEnc = "";
        public string sPvtKeyEvsEnc = "";
        public string sSyncUsername = "";
        public string sSyncPassword = "";
        public string sArgsFile = "args.txt";
        public string sBWfile = "";
        public string sSourcePath = "";
        public string OpType = "";
        public string OpName = "";
        public string sLocalTemp = string.Empty;
        public string sAppPath = "";
        public string sBackupTemp = "Backup";
        public string sTerminateFile = string.Empty;
        public string sLogPath = "";
        public string sEXEPath = "";
        public string sVSSTempPath = "";
        public string sSessionFile = "";
        public int nPortable = 1;
        public string sPortablePath = "";
        public string sNoMirrorPath = "";
        public string sBkpsetFile = "";
        public int nTotRetryCount;
        public long frmHandle;
        public System.Diagnostics.Process pWinProcess;
        public string sSSLExeName = "";
        public string sRestoreVersion = "0";
        public string Wim_Version = "";
        public string deviceID = string.Empty;
        public bool bNoMirrorPath;
        public bool bIsRelativePath;
        public string sPortNum;
        public long nFileDelCount;
        public bool bIsLocalBackup;
        public bool bIsWimlibBackup;
        public BackupSetType WimRestoreType;

        public bool isTrashRestore;
        public bool org_loc_restore;

        public bool IsSystemVersionRestore;
        public bool IsSearchRestore;
        public bool IsSnapShotRestore { get; set; }
        public bool IsImpersonationRequired { get; set; }

        /// <summary>
        /// The attribute is only metadata for designers and serializers; the property starts false
        /// because that is the default for bool.
        /// </summary>
        [System.ComponentModel.DefaultValue(false)]
        public bool IsMultiEngineBackup { get; set; }
        public bool IsMappedDriveBackup;
        public bool IsMappedDriveRestore;
        public bool IsLargeFileOperation;
        public bool IsVmRestore;
        public int SystemVersionRestoreNumber { get; set; }
        public bool IsNoStat { get; set; }
        public string sprofilename = string.Empty;

        /// <summary>
        /// The user credentials, paths, sync credentials and profile come from the UserDetails
        /// singleton, which the sign-in fills.
        /// </summary>
        public GlobalOperation()
        {
            // Each call returns the same singleton, so every field reads from one shared source;
            // sLogPath is taken from sAppPath, which holds the same value there.
            sUsername = UserDetails.GetUserDetailsObj().sUsername;
            sPassword = UserDetails.GetUserDetailsObj().sPassword;
            sPvtKey = UserDetails.GetUserDetailsObj().sPvtKey;
            sAppPath = UserDetails.GetUserDetailsObj().sAppPath;
            sLogPath = UserDetails.GetUserDetailsObj().sAppPath;
            sEXEPath = UserDetails.GetUserDetailsObj().sEXEPath;
            sSyncUsername = UserDetails.GetUserDetailsObj().sSyncUsername;
            sSyncPassword = UserDetails.GetUserDetailsObj().sSyncPassword;
            // For example, a profile that strips to "p" gives sLocalTemp "p\IDTEMP" and
            // sTerminateFile "int_termp.txt".
            sLocalTemp = Util.StripSpecialChars(Client.Utility.UserDetails.GetUserDetailsObj().sProfilename) + "\\IDTEMP";
            sTerminateFile = "int_term" + Util.StripSpecialChars(Client.Utility.UserDetails.GetUserDetailsObj().sProfilename) + ".txt";
            this.sprofilename = UserDetails.GetUserDetailsObj()?.sProfilename;
        }
        /// <summary>
        /// Builds a new Util for the current profile on each call, and reports false if the check
        /// throws.
        /// </summary>
        public bool GetProxyStatus()
        {
            Util objUtil = new Util(this.sLogPath, this.sEXEPath, Util.StripSpecialChars(Util.GetCurrentProfilename()));
            try
            {
                return objUtil.GetProxyStatus();
            }
            catch
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Every flag starts true, meaning no operation of that kind is in progress.
    /// </summary>
    public class OperationCompleteStatus
    {
        public bool IsRenameComplete = true;
        public bool IsSearchComplete = true;
        public bool IsAuthlistComplete = true;
        public bool IsDeleteComplete = true;
        public bool IsMTOComplete = true;
        public bool IsGetFldSizeComplete = true;
        public bool IsVersionHistryComplete = true;
        public bool IsGetQuotaComplete = true;
        public bool IsBWTestComplete = true;
        public bool IsSyncComplete = true;
        public bool IsReindexingComplete = true;
        public bool IsSnapshotsComplete = true;
        public bool IsGetPropertiesComplete = true;
        public bool IsRestoreFileWriteComplete = true;
        public bool IsLocalBackupComplete = true;
    }

    /// <summary>
    /// Both flags start true.
    /// </summary>
    public class RSyncOperationCompleteStatus
    {
        public bool IsSearchStopped = true;
        public bool IsDeleteStopped = true;
    }

    /// <summary>
    /// String fields start empty and counters start at zero, so a value that was never set reads as
    /// "" or 0 instead of null.
    /// </summary>
    public class AttributeDetails
    {
        public string fName = string.Empty;
        public string fBackUpsetName = string.Empty;
        public long fTotalItems = 0;
        public long fSyncFilesCount = 0;
        public long fTotalFileCount = 0;
        public long fBackedupFilesCount = 0;
        public long fRemainingFilesCount = 0;
        public string fSize = string.Empty;
        public string frestype = string.Empty;
        public string fMod_Time = string.Empty;
        public string fVersion = string.Empty;
        public string fRefId = string.Empty;
        public string fType = string.Empty;
        //For backup/restore status control
        public string fCumSize = string.Empty;
        public string fTottrfrate = string.Empty;
        public string fTrfrate = string.Empty;
        public string fTotpercentage = string.Empty;
        public string fTotelapse = string.Empty;
        public string fTotleft = string.Empty;
        public string fBkupstart = string.Empty;
        public string fDesc = string.Empty;
        public string fCount = string.Empty;
        public string DiskImageCompFiles = string.Empty;
        public string DiskImageRemFiles = string.Empty;
        public string fTotalQuota = string.Empty;
        public string fUsedQuota = string.Empty;
        public string fQuotaError = string.Empty;
        public string fUserName = string.Empty;
        public string WimIndexes = string.Empty;
        public string wlib = string.Empty;
        // Progress of a running backup or restore (the service's progress item), as the WPF
        // app's progress views read it.
        public string FileName = string.Empty;
        public string FileSize = string.Empty;
        public string FileCompletedSize = string.Empty;
        public string FileRemainingSize = string.Empty;
        public string FileTotalPercentage = string.Empty;
        public string FileTotalElapse = string.Empty;
        public string FileTotalLeft = string.Empty;
        public long FileBackedupFilesCount = 0;
        public long FileRemainingFilesCount = 0;
        public string FileTotalQuota = string.Empty;
        public string FileUsedQuota = string.Empty;
    }
}
